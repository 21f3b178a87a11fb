/*
 * Moves a database forward one schema version at a time, from 134 through 173, with one public
 * method per step. Each step hands one or more named SQL script resources to
 * ExecuteSQLScriptResource, then rewrites the SystemVersion row from the old number to the new one
 * through ExecuteSQLCommand, all on the same DataManager. A few steps choose extra scripts by
 * SoftwareEdition. Three steps read Event or Series rows and execute SQL generated for each row
 * between their scripts. Every step catches its own exceptions, reports them through
 * Logger.LogAndSend with the database file name, and returns false instead of throwing.
 */
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model.Enums;
using System.Data;
using System.Runtime.CompilerServices;

namespace TorteRex.ScoringEngine.Model.Helpers;

public static partial class DatabaseHelper
{
    #region Upgrade Functions

    /// <summary>
    /// Upgrades Database Version 134 to Version 135
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion134ToVersion135(DataManager dataManager, SoftwareEdition softwareEdition)
    {
        // All work sits in one try block, so an exception from the edition script or the version
        // write lands in the catch. Only KART, MX, MS and FPV run the NotRC script. Any other
        // edition value, RC included, skips it, while the version write below runs for every
        // edition.
        try
        {
            // Not RC
            if (softwareEdition == SoftwareEdition.KART || softwareEdition == SoftwareEdition.MX || softwareEdition == SoftwareEdition.MS || softwareEdition == SoftwareEdition.FPV)
                ExecuteSQLScriptResource(dataManager, "Version134ToVersion135NotRCUpdate.sql");
            
            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 135 WHERE Database = 134;";
            // The WHERE clause pins this to a database at 134. At any other number the edition
            // script above may still have run, but this UPDATE changes no rows.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            // ex.ToString carries the exception type, message and stack trace, and the file name
            // ties the failure to the database this step was run against.
            Logger.LogAndSend("Upgrade Database Version 134 to Version 135 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            // False is the only failure signal. Because the version write is the last statement in
            // the try, a failure before it leaves SystemVersion at 134.
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 135 to Version 136
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion135ToVersion136(DataManager dataManager)
    {
        // The script runs first and the version write last, so an exception from
        // Version135ToVersion136.sql skips the bump and the database still reads 135.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version135ToVersion136.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 136 WHERE Database = 135;";
            // Each step matches only its own predecessor. These methods therefore have to be
            // applied in ascending order, one per version, for the row to climb from 134 to the
            // newest number.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            // Exceptions stop here and never reach the caller. The log title names both versions,
            // so the failed step can be told apart from its neighbours.
            Logger.LogAndSend("Upgrade Database Version 135 to Version 136 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 136 to Version 137
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion136ToVersion137(DataManager dataManager)
    {
        // This step takes no SoftwareEdition, so every edition runs the same
        // Version136ToVersion137.sql before the bump to 137.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version136ToVersion137.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 137 WHERE Database = 136;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 136 to Version 137 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            // This method does no rollback of its own. If the version write throws after the
            // script succeeded, the script's changes stay while the version still reads 136.
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 137 to Version 138
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion137ToVersion138(DataManager dataManager)
    {
        // Runs in three phases before the version write: the Before script, SQL generated for each
        // Event row, then the After script. Rows are read only after the Before script, so the
        // SELECT sees the Event table as that script left it. A failure in any phase jumps to the
        // catch, leaving the version at 137 and the later phases unrun.
        try
        {
            // Execute SQL To Update Series Tables
            ExecuteSQLScriptResource(dataManager, "Version137ToVersion138BeforePointGeneration.sql");

            // Get List of Events
            DataTable dtEvents = dataManager.ExecuteSQLCommandPlusReturnResults("SELECT * FROM [Event];");

            // Generate Event Point SQL
            foreach (DataRow drEvent in dtEvents.Rows)
            {
                // Each points-rule column is converted with Convert.ToInt64 and IsUsingSuperPole
                // with Convert.ToBoolean. A DBNull in any of them throws, which ends the loop,
                // skips the remaining events and the After script, and returns false.
                string sqlCommand = GenerateEventRoundTypeRecordSQLForVersion138(Convert.ToInt64(drEvent["LID"]),
                        Convert.ToInt64(drEvent["TypeID"]), Convert.ToInt64(drEvent["MainSeedingTypeID"]), Convert.ToInt64(drEvent["PointsRuleSortTypeID"]),
                        Convert.ToInt64(drEvent["PointsRuleForFirst"]), Convert.ToInt64(drEvent["PointsRuleBonusForFirst"]), Convert.ToInt64(drEvent["PointsRuleIncrementValue"]),
                        Convert.ToInt64(drEvent["PointsRuleStopIncrementingAtPosition"]), Convert.ToInt64(drEvent["PointsRuleDidNotFinishPenalty"]), Convert.ToInt64(drEvent["PointsRuleDisqualificationPenalty"]),
                        Convert.ToInt64(drEvent["PointsRuleBonusPerLap"]), Convert.ToInt64(drEvent["PointsRuleBonusForJokerLane"]), Convert.ToBoolean(drEvent["IsUsingSuperPole"]));
                // Each event's command runs as soon as it is built, in the row order the SELECT
                // returned. Three events mean three commands; an empty Event table runs none, and
                // the After script still follows.
                dataManager.ExecuteSQLCommand(sqlCommand);
            }

            // Execute SQL To Update Series Tables
            ExecuteSQLScriptResource(dataManager, "Version137ToVersion138AfterPointGeneration.sql");

            // Update Version
            string sqlCommandVersion = "UPDATE SystemVersion SET Database = 138 WHERE Database = 137;";
            // The bump to 138 follows the After script, so it is written only once every phase has
            // finished.
            dataManager.ExecuteSQLCommand(sqlCommandVersion);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 137 to Version 138 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 138 to Version 139
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion138ToVersion139(DataManager dataManager)
    {
        // Runs Version138ToVersion139.sql and then the bump to 139. The resource name is a plain
        // string, so a misspelled name is not caught at compile time.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version138ToVersion139.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 139 WHERE Database = 138;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            // The logged title, the script name and the two numbers in the UPDATE all name 138 and
            // 139. When a step is copied to make a new one, all of them have to move together.
            Logger.LogAndSend("Upgrade Database Version 138 to Version 139 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 139 to Version 140
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion139ToVersion140(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version139ToVersion140.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 140 WHERE Database = 139;";
            // Running this step on a database already at 140 runs Version139ToVersion140.sql
            // again, while this UPDATE matches no row and leaves the version as it was.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 139 to Version 140 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 140 to Version 141
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion140ToVersion141(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version140ToVersion141.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 141 WHERE Database = 140;";
            // The SQL text is a fixed literal with no parameters. It takes effect only if a
            // SystemVersion row holds 140 in its Database column.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 140 to Version 141 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 141 to Version 142
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion141ToVersion142(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version141ToVersion142.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 142 WHERE Database = 141;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            // A false return means this step did not complete. Nothing in this method retries it
            // or moves on to the next step.
            Logger.LogAndSend("Upgrade Database Version 141 to Version 142 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 142 to Version 143
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion142ToVersion143(DataManager dataManager)
    {
        // Because the script precedes the bump, a database that failed here still reads 142, so
        // running this step again starts from the same script.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version142ToVersion143.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 143 WHERE Database = 142;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 142 to Version 143 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 143 to Version 144
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion143ToVersion144(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version143ToVersion144.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 144 WHERE Database = 143;";
            // Changes only rows whose Database value is 143; rows holding any other number are
            // left untouched.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 143 to Version 144 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 144 to Version 145
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion144ToVersion145(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version144ToVersion145.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 145 WHERE Database = 144;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            // The logged file name comes from the same DataManager that ran the script, so the log
            // entry points at the database this step touched.
            Logger.LogAndSend("Upgrade Database Version 144 to Version 145 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 145 to Version 146
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion145ToVersion146(DataManager dataManager)
    {
        // After its script, this step reads every Event row and runs one generated command per
        // event, built from only LID and TypeID. Unlike the 138 step, no script follows the
        // generated SQL.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version145ToVersion146.sql");

            // Get List of Events
            DataTable dtEvents = dataManager.ExecuteSQLCommandPlusReturnResults("SELECT * FROM [Event];");

            // Generate Event Point SQL
            foreach (DataRow drEvent in dtEvents.Rows)
            {
                // Convert.ToInt64 throws on DBNull in LID or TypeID, which ends the loop through
                // the catch with the version still at 145.
                string sqlCommand = GenerateEventRoundTypeRecordSQLForVersion146(Convert.ToInt64(drEvent["LID"]), Convert.ToInt64(drEvent["TypeID"]));
                // Commands run one at a time. If a later one fails, the commands already run for
                // earlier events are not undone by this method.
                dataManager.ExecuteSQLCommand(sqlCommand);
            }

            // Update Version
            string sqlCommandVersion = "UPDATE SystemVersion SET Database = 146 WHERE Database = 145;";
            // Written only after every event's command ran, so a stored 146 implies the loop
            // reached its end.
            dataManager.ExecuteSQLCommand(sqlCommandVersion);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 145 to Version 146 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 146 to Version 147
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion146ToVersion147(DataManager dataManager)
    {
        // No edition parameter here, so the script applies to every edition alike.
        // Edition-specific steps such as 134 to 135 take SoftwareEdition explicitly.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version146ToVersion147.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 147 WHERE Database = 146;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 146 to Version 147 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 147 to Version 148
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion147ToVersion148(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version147ToVersion148.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 148 WHERE Database = 147;";
            // Matches only a row at 147. Called out of order on a newer database, the script still
            // runs but the version does not move.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 147 to Version 148 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 148 to Version 149
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion148ToVersion149(DataManager dataManager)
    {
        // One script, then the bump from 148 to 149, both inside the same try, so a failure in
        // either one yields false.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version148ToVersion149.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 149 WHERE Database = 148;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            // The exception text is logged whole rather than just its message, so inner exceptions
            // raised while the script ran are kept.
            Logger.LogAndSend("Upgrade Database Version 148 to Version 149 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 149 to Version 150
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion149ToVersion150(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version149ToVersion150.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 150 WHERE Database = 149;";
            // The bump to 150 is issued as a separate command after the script, not as part of
            // Version149ToVersion150.sql.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 149 to Version 150 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 150 to Version 151
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion150ToVersion151(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version150ToVersion151.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 151 WHERE Database = 150;";
            // Success is reported only after this UPDATE returns without throwing. A script that
            // threw never reaches it.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 150 to Version 151 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 151 to Version 152
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion151ToVersion152(DataManager dataManager)
    {
        // Same order as every plain step: Version151ToVersion152.sql first, then the version
        // change, so the script always runs against a database still marked 151.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version151ToVersion152.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 152 WHERE Database = 151;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 151 to Version 152 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            // With false returned, SystemVersion stays at 151 unless the failure came from the
            // UPDATE itself, which still leaves the row unchanged.
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 152 to Version 153
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion152ToVersion153(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version152ToVersion153.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 153 WHERE Database = 152;";
            // Moves 152 to 153; the next step, 153 to 154, is the only one whose WHERE clause
            // matches the value written here.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 152 to Version 153 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 153 to Version 154
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion153ToVersion154(DataManager dataManager, SoftwareEdition softwareEdition)
    {
        // The general script runs for every edition first. Only the RC edition then gets
        // Version153ToVersion154RCUpdate.sql, so the RC script always runs after the general
        // script's changes.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version153ToVersion154.sql");

            // RC
            if (softwareEdition == SoftwareEdition.RC)
                ExecuteSQLScriptResource(dataManager, "Version153ToVersion154RCUpdate.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 154 WHERE Database = 153;";
            // Every edition reaches this bump to 154 once its scripts succeed, whether or not the
            // RC script ran.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 153 to Version 154 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 154 to Version 155
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion154ToVersion155(DataManager dataManager)
    {
        // Edition-independent step: one script for all editions, then the version change from 154
        // to 155.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version154ToVersion155.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 155 WHERE Database = 154;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 154 to Version 155 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 155 to Version 156
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion155ToVersion156(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version155ToVersion156.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 156 WHERE Database = 155;";
            // The number written here, 156, is what the next step's WHERE clause looks for, so the
            // two literals must stay in step.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 155 to Version 156 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 156 to Version 157
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion156ToVersion157(DataManager dataManager, SoftwareEdition softwareEdition)
    {
        // Three script stages run in a fixed order: Before for all editions, at most one
        // edition-specific script, then After for all. The version moves to 157 only after all of
        // them have run.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version156ToVersion157Before.sql");

            // Specific
            switch (softwareEdition)
            {
                // Each of the five listed editions picks the script carrying its own suffix. An
                // edition value outside these cases matches nothing, runs no specific script and
                // goes on to the After script without error.
                case SoftwareEdition.RC: ExecuteSQLScriptResource(dataManager, "Version156ToVersion157RC.sql"); break;
                case SoftwareEdition.FPV: ExecuteSQLScriptResource(dataManager, "Version156ToVersion157FPV.sql"); break;
                case SoftwareEdition.MX: ExecuteSQLScriptResource(dataManager, "Version156ToVersion157MX.sql"); break;
                case SoftwareEdition.KART: ExecuteSQLScriptResource(dataManager, "Version156ToVersion157KART.sql"); break;
                case SoftwareEdition.MS: ExecuteSQLScriptResource(dataManager, "Version156ToVersion157MS.sql"); break;
            }

            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version156ToVersion157After.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 157 WHERE Database = 156;";
            // Reached for every edition once the Before, specific and After scripts have run,
            // moving the row from 156 to 157.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 156 to Version 157 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 157 to Version 158
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion157ToVersion158(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version157ToVersion158.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 158 WHERE Database = 157;";
            // A database left at 157 by an earlier failure can be passed through this step again;
            // the WHERE clause still matches it.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 157 to Version 158 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 158 to Version 159
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion158ToVersion159(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version158ToVersion159.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 159 WHERE Database = 158;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            // The title string names both versions so a logged failure can be traced to this step
            // without reading the stack trace.
            Logger.LogAndSend("Upgrade Database Version 158 to Version 159 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 159 to Version 160
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion159ToVersion160(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version159ToVersion160.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 160 WHERE Database = 159;";
            // Moves 159 to 160, the starting point the edition-aware step below expects.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 159 to Version 160 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 160 to Version 161
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion160ToVersion161(DataManager dataManager, SoftwareEdition softwareEdition)
    {
        // The general script runs for every edition. The MXKARTMS script follows only for MX, KART
        // and MS, so RC and FPV get the first script alone.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version160ToVersion161.sql");

            // Execute SQL To Update Tables
            if (softwareEdition == SoftwareEdition.MX || softwareEdition == SoftwareEdition.KART || softwareEdition == SoftwareEdition.MS)
                ExecuteSQLScriptResource(dataManager, "Version160ToVersion161MXKARTMS.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 161 WHERE Database = 160;";
            // Bumps 160 to 161 for every edition once those scripts have run.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 160 to Version 161 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 161 to Version 162
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion161ToVersion162(DataManager dataManager)
    {
        // No edition branching here; Version161ToVersion162.sql runs the same way whatever edition
        // produced the database.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version161ToVersion162.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 162 WHERE Database = 161;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 161 to Version 162 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 162 to Version 163
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion162ToVersion163(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version162ToVersion163.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 163 WHERE Database = 162;";
            // If this UPDATE throws, the script's changes are already applied but the version
            // still reads 162, since this method does no rollback.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 162 to Version 163 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 163 to Version 164
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion163ToVersion164(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version163ToVersion164.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 164 WHERE Database = 163;";
            // Moves 163 to 164. A database at 164 then goes to the series points step, which
            // depends on this number to match.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 163 to Version 164 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 164 to Version 165
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion164ToVersion165(DataManager dataManager)
    {
        // Brackets generated SQL between a Before and an After script like the 138 step, but
        // iterates Series rows instead of Event rows. A failure anywhere keeps the version at 164.
        try
        {
            // Execute SQL To Update Series Tables
            ExecuteSQLScriptResource(dataManager, "Version164ToVersion165BeforePointGeneration.sql");

            // Get List of Series
            DataTable dtSeries = dataManager.ExecuteSQLCommandPlusReturnResults("SELECT * FROM [Series];");

            // Generate Series Point SQL
            foreach (DataRow drSeries in dtSeries.Rows)
            {
                // Qualifying
                string sqlCommandQualifying = GenerateSeriesPointTypePositionPointsSQLForVersion165(Convert.ToInt64(drSeries["LID"]), 1, Convert.ToInt64(drSeries["QualifyingPointsForFirst"]), 
                        Convert.ToInt64(drSeries["QualifyingPointsBonusForFirst"]), Convert.ToInt64(drSeries["QualifyingPointsBonusForSecond"]), Convert.ToInt64(drSeries["QualifyingPointsBonusForThird"]),
                        Convert.ToInt64(drSeries["QualifyingPointsDecreasePerPosition"]), Convert.ToInt64(drSeries["QualifyingPointsNoPointsAfterPlace"]));
                // Each series yields two commands: type 1 built from the Qualifying columns, then
                // type 2 from the Position columns. Four series therefore give eight commands,
                // qualifying then main for each in turn.
                dataManager.ExecuteSQLCommand(sqlCommandQualifying);

                // Main
                string sqlCommandMain = GenerateSeriesPointTypePositionPointsSQLForVersion165(Convert.ToInt64(drSeries["LID"]), 2, Convert.ToInt64(drSeries["PositionPointsForFirst"]),
                        Convert.ToInt64(drSeries["PositionPointsBonusForFirst"]), Convert.ToInt64(drSeries["PositionPointsBonusForSecond"]), Convert.ToInt64(drSeries["PositionPointsBonusForThird"]),
                        Convert.ToInt64(drSeries["PositionPointsDecreasePerPosition"]), Convert.ToInt64(drSeries["PositionPointsNoPointsAfterPlace"]));
                // The main command runs only once the same series' qualifying command has
                // succeeded. A DBNull in any converted column throws and ends the whole loop
                // through the catch.
                dataManager.ExecuteSQLCommand(sqlCommandMain);
            }

            // Execute SQL To Update Series Tables
            ExecuteSQLScriptResource(dataManager, "Version164ToVersion165AfterPointGeneration.sql");

            // Update Version
            string sqlCommandVersion = "UPDATE SystemVersion SET Database = 165 WHERE Database = 164;";
            // Written after the After script, so 165 means every series' commands and both scripts
            // completed.
            dataManager.ExecuteSQLCommand(sqlCommandVersion);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 164 to Version 165 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 165 to Version 166
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion165ToVersion166(DataManager dataManager)
    {
        // Plain step again after the generated-SQL step: one script, then the bump from 165 to
        // 166.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version165ToVersion166.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 166 WHERE Database = 165;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 165 to Version 166 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 166 to Version 167
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion166ToVersion167(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version166ToVersion167.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 167 WHERE Database = 166;";
            // The WHERE clause makes this write match only a database that has come through the
            // 165 to 166 step.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 166 to Version 167 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 167 to Version 168
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion167ToVersion168(DataManager dataManager)
    {
        // Version167ToVersion168.sql is looked up by name at run time, so renaming that resource
        // without changing this string makes the step fail and return false.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version167ToVersion168.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 168 WHERE Database = 167;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 167 to Version 168 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 168 to Version 169
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion168ToVersion169(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version168ToVersion169.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 169 WHERE Database = 168;";
            // Moves 168 to 169; a database at any other number is left as it is by this statement.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 168 to Version 169 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 169 to Version 170
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion169ToVersion170(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version169ToVersion170.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 170 WHERE Database = 169;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            // The database file name from the DataManager is logged alongside the error, the same
            // as in every other step.
            Logger.LogAndSend("Upgrade Database Version 169 to Version 170 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 170 to Version 171
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion170ToVersion171(DataManager dataManager)
    {
        // Shape shared by every edition-independent step: script, version write, then true; any
        // exception skips straight to the catch.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version170ToVersion171.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 171 WHERE Database = 170;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 170 to Version 171 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 171 to Version 172
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion171ToVersion172(DataManager dataManager)
    {
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version171ToVersion172.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 172 WHERE Database = 171;";
            // Bumps 171 to 172. The script above has already run by this point, so a failure here
            // leaves the schema changed but the number unchanged.
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 171 to Version 172 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Upgrades Database Version 172 to Version 173
    /// </summary>
    /// <returns>Success</returns>
    public static bool UpgradeDatabaseVersion172ToVersion173(DataManager dataManager)
    {
        // Last step here: Version172ToVersion173.sql and the move to 173. A further step would
        // need to match Database = 173 in its own UPDATE.
        try
        {
            // Execute SQL To Update Tables
            ExecuteSQLScriptResource(dataManager, "Version172ToVersion173.sql");

            // Update Version
            string sqlCommand = "UPDATE SystemVersion SET Database = 173 WHERE Database = 172;";
            dataManager.ExecuteSQLCommand(sqlCommand);

            // Success
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 172 to Version 173 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            // False leaves the database at 172, so running this step again starts from its script.
            return false;
        }
    }
    #endregion
}
