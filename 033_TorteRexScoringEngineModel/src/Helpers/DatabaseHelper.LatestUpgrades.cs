/*
 * Steps a database forward one schema version at a time, from 305 through 327, and builds SQL text
 * for event scoring rules. Each upgrade method runs an embedded SQL script through
 * ExecuteSQLScriptResource, vacuums the database, then raises the SystemVersion row by exactly one
 * version and returns true. Any exception is logged with the database file name and turned into
 * false. The 312-to-313 step also runs generated SQL and creates cloud sync records for active
 * events before its script. The private generators only return INSERT, UPDATE and DELETE
 * statements as concatenated strings of points rules per event and round type; they run nothing
 * themselves.
 */
using System;
using System.Text;

namespace TorteRex.ScoringEngine.Model.Helpers;

public static partial class DatabaseHelper
{
    /// <summary>
    /// Runs the 305-to-306 step. The caller sees only a bool, so a false result means the exception
    /// text went to the log rather than up the stack.
    /// </summary>
    public static bool UpgradeDatabaseVersion305ToVersion306(DataManager dataManager)
    {
        try
        {
            // The script runs before the version write, so if it throws, the catch is reached with
            // SystemVersion still at 305 and the step can be started again from the same version.
            ExecuteSQLScriptResource(dataManager, "Version305ToVersion306.sql");
            // Vacuum runs after the script and before the version write, so a failure here also
            // skips the version write.
            dataManager.VacuumDatabase();
            // The WHERE clause ties the write to the expected starting version. If the row is not
            // at 305, this UPDATE changes nothing and the method still returns true.
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 306 WHERE Database = 305;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            // Logs the full exception text, stack included, with the database file name. Every
            // upgrade step here passes the two null arguments and the log file name the same way.
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 305 to Version 306 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            // The exception is swallowed, so the caller must check this value before starting the
            // next step.
            return false;
        }
    }

    /// <summary>
    /// Same sequence as the 305 upgrade, moving 306 to 307. Only the script name, the version
    /// numbers and the log title differ.
    /// </summary>
    public static bool UpgradeDatabaseVersion306ToVersion307(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version306ToVersion307.sql");
            dataManager.VacuumDatabase();
            // Guarded on 306, so a database already past this step keeps its current version
            // number.
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 307 WHERE Database = 306;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 306 to Version 307 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 307 to 308. Run it only after the 306-to-307 step has left the row at 307; otherwise
    /// the version write matches no row.
    /// </summary>
    public static bool UpgradeDatabaseVersion307ToVersion308(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version307ToVersion308.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 308 WHERE Database = 307;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 307 to Version 308 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 308 to 309. The log title names both versions, so a logged failure can be traced to
    /// this step.
    /// </summary>
    public static bool UpgradeDatabaseVersion308ToVersion309(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version308ToVersion309.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 309 WHERE Database = 308;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 308 to Version 309 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 309 to 310. Returns true only after the script, the vacuum and the version write have
    /// all finished without throwing.
    /// </summary>
    public static bool UpgradeDatabaseVersion309ToVersion310(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version309ToVersion310.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 310 WHERE Database = 309;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 309 to Version 310 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 310 to 311, in the same script, vacuum, version-write order.
    /// </summary>
    public static bool UpgradeDatabaseVersion310ToVersion311(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version310ToVersion311.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 311 WHERE Database = 310;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 310 to Version 311 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 311 to 312. Of the steps here, only the next one, to 313, does extra data work before
    /// its script.
    /// </summary>
    public static bool UpgradeDatabaseVersion311ToVersion312(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version311ToVersion312.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 312 WHERE Database = 311;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 311 to Version 312 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 312 to 313. It first runs two generated statements and creates cloud sync records for
    /// active events, all before the schema script, and only then writes the new version.
    /// </summary>
    public static bool UpgradeDatabaseVersion312ToVersion313(DataManager dataManager)
    {
        try
        {
            // These data statements run against the schema as it stands at 312, before the
            // 312-to-313 script is applied, so they see tables and columns in their pre-script
            // shape.
            var generateEventTimeZoneIDForTrackTimeZoneIDNullSQL = GenerateEventTimeZoneIDForTrackTimeZoneIDNullSQLForVersion313();
            dataManager.ExecuteSQLCommand(generateEventTimeZoneIDForTrackTimeZoneIDNullSQL);

            var generateEventCloudSyncForAllEventsSQL = GenerateEventCloudSyncForAllEventsForVersion313();
            dataManager.ExecuteSQLCommand(generateEventCloudSyncForAllEventsSQL);

            // Cloud sync records come only from the events returned as active at this point.
            // Events not in this list get none from this step.
            var events = dataManager.GetEventsActive();
            dataManager.CreateCloudSyncsByEvents(events);

            // The script runs only after the generated SQL and the cloud sync creation succeed. A
            // throw in any earlier step reaches the catch with the version still at 312.
            ExecuteSQLScriptResource(dataManager, "Version312ToVersion313.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 313 WHERE Database = 312;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 312 to Version 313 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 313 to 314, back to the plain pattern of script, vacuum and version write.
    /// </summary>
    public static bool UpgradeDatabaseVersion313ToVersion314(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version313ToVersion314.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 314 WHERE Database = 313;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 313 to Version 314 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 314 to 315. An exception from the script, the vacuum or the version write ends in the
    /// same log entry and a false result.
    /// </summary>
    public static bool UpgradeDatabaseVersion314ToVersion315(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version314ToVersion315.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 315 WHERE Database = 314;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 314 to Version 315 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 315 to 316. The version is written only after the vacuum, so a vacuum failure leaves
    /// 315 recorded even though the script has already run.
    /// </summary>
    public static bool UpgradeDatabaseVersion315ToVersion316(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version315ToVersion316.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 316 WHERE Database = 315;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 315 to Version 316 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 316 to 317 with the shared script, vacuum, version-write sequence.
    /// </summary>
    public static bool UpgradeDatabaseVersion316ToVersion317(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version316ToVersion317.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 317 WHERE Database = 316;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 316 to Version 317 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 317 to 318. The returned bool is the caller's only sign of failure.
    /// </summary>
    public static bool UpgradeDatabaseVersion317ToVersion318(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version317ToVersion318.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 318 WHERE Database = 317;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 317 to Version 318 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 318 to 319. It starts only from a row already at 318.
    /// </summary>
    public static bool UpgradeDatabaseVersion318ToVersion319(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version318ToVersion319.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 319 WHERE Database = 318;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 318 to Version 319 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 319 to 320 with the shared sequence.
    /// </summary>
    public static bool UpgradeDatabaseVersion319ToVersion320(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version319ToVersion320.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 320 WHERE Database = 319;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 319 to Version 320 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 320 to 321 with the shared sequence.
    /// </summary>
    public static bool UpgradeDatabaseVersion320ToVersion321(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version320ToVersion321.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 321 WHERE Database = 320;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 320 to Version 321 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 321 to 322 with the shared sequence.
    /// </summary>
    public static bool UpgradeDatabaseVersion321ToVersion322(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version321ToVersion322.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 322 WHERE Database = 321;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 321 to Version 322 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 322 to 323 with the shared sequence.
    /// </summary>
    public static bool UpgradeDatabaseVersion322ToVersion323(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version322ToVersion323.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 323 WHERE Database = 322;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 322 to Version 323 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 323 to 324 with the shared sequence.
    /// </summary>
    public static bool UpgradeDatabaseVersion323ToVersion324(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version323ToVersion324.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 324 WHERE Database = 323;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 323 to Version 324 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 324 to 325 with the shared sequence.
    /// </summary>
    public static bool UpgradeDatabaseVersion324ToVersion325(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version324ToVersion325.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 325 WHERE Database = 324;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 324 to Version 325 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 325 to 326 with the shared sequence.
    /// </summary>
    public static bool UpgradeDatabaseVersion325ToVersion326(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version325ToVersion326.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 326 WHERE Database = 325;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 325 to Version 326 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Moves 326 to 327, the highest version any method here writes. The log title and the WHERE
    /// guard both name 326.
    /// </summary>
    public static bool UpgradeDatabaseVersion326ToVersion327(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version326ToVersion327.sql");
            dataManager.VacuumDatabase();
            var updateDatabaseVersionCommand = @"UPDATE SystemVersion SET Database = 327 WHERE Database = 326;";
            dataManager.ExecuteSQLCommand(updateDatabaseVersionCommand);

            return true;
        }
        catch (Exception ex)
        {
            Logging.Logger.LogAndSend(
                "Upgrade Database Version 326 to Version 327 Error",
                ex.ToString(),
                dataManager.DatabaseFileName,
                null,
                null,
                "ErrorLog.txt");
            return false;
        }
    }

    /// <summary>
    /// Builds one string of SQL statements that seed point rules and position points for a single
    /// event. The event type, the main seeding type and the super pole flag decide which round
    /// types get rows. For example, a single-day event with super pole and any other seeding type
    /// gets only super pole rows and main round rows.
    /// </summary>
    private static string GenerateEventRoundTypeRecordSQLForVersion138(
        long trackEventLID,
        long eventTypeID,
        long mainSeedingTypeID,
        long pointsRuleSortTypeID,
        long pointsRuleForFirst,
        long pointsRuleBonusForFirst,
        long pointsRuleIncrementValue,
        long pointsRuleStopIncrementingAtPosition,
        long pointsRuleDidNotFinishPenalty,
        long pointsRuleDisqualificationPenalty,
        long pointsRuleBonusPerLap,
        long pointsRuleBonusForJokerLane,
        bool isUsingSuperPole)
    {
        var sb = new StringBuilder();

        // Cup series events return before any branch, so they get no rows at all, not even super
        // pole or main rows.
        if (eventTypeID == (long)Constants.EventTypes.CupSeries)
            return sb.ToString();

        // Non-points events get fixed rules that ignore the event's own points settings, except
        // that the position points still take the event's sort type.
        if (eventTypeID == (long)Constants.EventTypes.NonPointsEvent)
        {
            // Overwrites this event's MainSeedingTypeID with a fixed value before the rule
            // inserts. The value is written straight into the statement text.
            sb.Append($@"UPDATE [Event] SET MainSeedingTypeID = 6 WHERE LID = {trackEventLID};");
            // Qualifying rule with sort type 1, no-position points 999, both replacements disabled
            // with value 999, and zero lap and joker-lane adjustments.
            sb.Append(GenerateEventRoundTypePointRulesSQLForVersion138(
                trackEventLID,
                (long)Constants.RoundTypes.Qualifying,
                1,
                999,
                false,
                999,
                false,
                999,
                0,
                0));
            // Position points 1 through 999, starting at 1 with bonus and increment 1. A sort type
            // other than HighLow gives 1, 2, 3 ... 999; HighLow gives 1, 0, -1 ... -997.
            sb.Append(GenerateEventRoundTypePositionPointsSQLForVersion138(
                trackEventLID,
                (long)Constants.RoundTypes.Qualifying,
                pointsRuleSortTypeID,
                1,
                1,
                1,
                999));
            // Practice gets the same fixed rule and position table as qualifying above.
            sb.Append(GenerateEventRoundTypePointRulesSQLForVersion138(
                trackEventLID,
                (long)Constants.RoundTypes.Practice,
                1,
                999,
                false,
                999,
                false,
                999,
                0,
                0));
            sb.Append(GenerateEventRoundTypePositionPointsSQLForVersion138(
                trackEventLID,
                (long)Constants.RoundTypes.Practice,
                pointsRuleSortTypeID,
                1,
                1,
                1,
                999));
        }
        else if (mainSeedingTypeID == (long)Constants.MainSeedingTypes.BasedOnLapsWithQualifyingLast
            || mainSeedingTypeID == (long)Constants.MainSeedingTypes.BestRelativeLapTimeWithQualifyingLast)
        {
            // Only the two seeding types with qualifying last take the event's own rules here,
            // with both replacements enabled and 999 no-position points. Points events with any
            // other seeding type get no qualifying or practice rows.
            sb.Append(GenerateEventRoundTypePointRulesSQLForVersion138(
                trackEventLID,
                (long)Constants.RoundTypes.Qualifying,
                pointsRuleSortTypeID,
                999,
                true,
                pointsRuleDidNotFinishPenalty,
                true,
                pointsRuleDisqualificationPenalty,
                pointsRuleBonusPerLap,
                pointsRuleBonusForJokerLane));
            sb.Append(GenerateEventRoundTypePositionPointsSQLForVersion138(
                trackEventLID,
                (long)Constants.RoundTypes.Qualifying,
                pointsRuleSortTypeID,
                pointsRuleForFirst,
                pointsRuleBonusForFirst,
                pointsRuleIncrementValue,
                pointsRuleStopIncrementingAtPosition));
            sb.Append(GenerateEventRoundTypePointRulesSQLForVersion138(
                trackEventLID,
                (long)Constants.RoundTypes.Practice,
                pointsRuleSortTypeID,
                999,
                true,
                pointsRuleDidNotFinishPenalty,
                true,
                pointsRuleDisqualificationPenalty,
                pointsRuleBonusPerLap,
                pointsRuleBonusForJokerLane));
            // Practice gets the same position table as qualifying, built from the same event
            // settings.
            sb.Append(GenerateEventRoundTypePositionPointsSQLForVersion138(
                trackEventLID,
                (long)Constants.RoundTypes.Practice,
                pointsRuleSortTypeID,
                pointsRuleForFirst,
                pointsRuleBonusForFirst,
                pointsRuleIncrementValue,
                pointsRuleStopIncrementingAtPosition));
        }

        // Super pole rows depend only on the flag. They are added after either branch, or for an
        // event that took neither.
        if (isUsingSuperPole == true)
        {
            sb.Append(GenerateEventRoundTypePointRulesSQLForVersion138(
                trackEventLID,
                (long)Constants.RoundTypes.SuperPole,
                pointsRuleSortTypeID,
                999,
                true,
                pointsRuleDidNotFinishPenalty,
                true,
                pointsRuleDisqualificationPenalty,
                pointsRuleBonusPerLap,
                pointsRuleBonusForJokerLane));
            sb.Append(GenerateEventRoundTypePositionPointsSQLForVersion138(
                trackEventLID,
                (long)Constants.RoundTypes.SuperPole,
                pointsRuleSortTypeID,
                pointsRuleForFirst,
                pointsRuleBonusForFirst,
                pointsRuleIncrementValue,
                pointsRuleStopIncrementingAtPosition));
        }

        // Single-day events also get a main round rule and a fixed 1-to-100 position table,
        // whatever the event's own points settings are.
        if (eventTypeID == (long)Constants.EventTypes.SingleDayEvent)
        {
            sb.Append(GenerateEventRoundTypePointRulesSQLForVersion138(
                trackEventLID,
                (long)Constants.RoundTypes.Main,
                1,
                999,
                false,
                0,
                false,
                0,
                0,
                0));
            sb.Append(GenerateEventPositionPointsForMainRoundSQLForVersion138(trackEventLID));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Returns one INSERT for EventRoundTypePointRule, with every value written straight into the
    /// SQL text. The bools become 1 or 0 because the statement holds only numeric literals; for
    /// example, true, 5, false and 999 appear as 1, 5, 0 and 999 in the VALUES list.
    /// </summary>
    private static StringBuilder GenerateEventRoundTypePointRulesSQLForVersion138(
        long trackEventLID,
        long roundTypeID,
        long sortTypeID,
        long noPositionPoints,
        bool isNoLapsInRaceReplacementEnabled,
        long noLapsInRaceReplacement,
        bool isDisqualificationReplacementEnabled,
        long disqualificationReplacement,
        long eachValidLapAdjustment,
        long eachJokerLaneLapAdjustment)
    {
        var sb = new StringBuilder();

        sb.Append(string.Format(
            "INSERT INTO [EventRoundTypePointRule] (EventLID, RoundTypeID, SortTypeID, NoPositionPoints, IsNoLapsInRaceReplacementEnabled, NoLapsInRaceReplacement, IsDisqualificationReplacementEnabled, DisqualificationReplacement, EachValidLapAdjustment, EachJokerLaneLapAdjustment) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9});",
            trackEventLID,
            roundTypeID,
            sortTypeID,
            noPositionPoints,
            isNoLapsInRaceReplacementEnabled == true ? 1 : 0,
            noLapsInRaceReplacement,
            isDisqualificationReplacementEnabled == true ? 1 : 0,
            disqualificationReplacement,
            eachValidLapAdjustment,
            eachJokerLaneLapAdjustment));

        return sb;
    }

    /// <summary>
    /// Writes one row per position, from 1 up to pointsRuleStopIncrementingAtPosition. A stop value
    /// below 1 yields an empty builder. nextPosition holds the running points value, not a
    /// position.
    /// </summary>
    private static StringBuilder GenerateEventRoundTypePositionPointsSQLForVersion138(
        long trackEventLID,
        long roundTypeID,
        long sortTypeID,
        long pointsRuleForFirst,
        long pointsRuleBonusForFirst,
        long pointsRuleIncrementValue,
        long pointsRuleStopIncrementingAtPosition)
    {
        var sb = new StringBuilder();
        long nextPosition = 0;

        for (int position = 1; position <= pointsRuleStopIncrementingAtPosition; position++)
        {
            if (position == 1)
            {
                // Position 1 sets the starting points to the points for first, with no sign change
                // for HighLow.
                nextPosition = pointsRuleForFirst;
                sb.Append(string.Format(
                    "INSERT INTO [EventRoundTypePositionPoint] (EventLID, RoundTypeID, Position, Points) VALUES ({0}, {1}, {2}, {3});",
                    trackEventLID,
                    roundTypeID,
                    1.ToString(),
                    nextPosition));
            }
            else if (position == 2)
            {
                // Position 2 adds the bonus for first instead of the increment, and HighLow flips
                // its sign so points fall as positions rise. For example, first 10, bonus 3,
                // increment 2 and stop 4 give 10, 13, 15, 17, or 10, 7, 5, 3 for HighLow.
                var bonusForFirst = sortTypeID == (long)Constants.SortTypes.HighLow ? (-1 * pointsRuleBonusForFirst) : pointsRuleBonusForFirst;
                nextPosition += bonusForFirst;

                sb.Append(string.Format(
                    "INSERT INTO [EventRoundTypePositionPoint] (EventLID, RoundTypeID, Position, Points) VALUES ({0}, {1}, {2}, {3});",
                    trackEventLID,
                    roundTypeID,
                    2.ToString(),
                    nextPosition));
            }
            else
            {
                // Every position from 3 on moves by the increment, with its sign chosen the same
                // way as the bonus.
                var incrementValue = sortTypeID == (long)Constants.SortTypes.HighLow ? (-1 * pointsRuleIncrementValue) : pointsRuleIncrementValue;
                nextPosition += incrementValue;

                sb.Append(string.Format(
                    "INSERT INTO [EventRoundTypePositionPoint] (EventLID, RoundTypeID, Position, Points) VALUES ({0}, {1}, {2}, {3});",
                    trackEventLID,
                    roundTypeID,
                    position.ToString(),
                    nextPosition));
            }
        }

        return sb;
    }

    /// <summary>
    /// Main round rows give each position from 1 to 100 points equal to the position, so position 1
    /// gets 1 and position 100 gets 100. No row is written for positions past 100.
    /// </summary>
    private static StringBuilder GenerateEventPositionPointsForMainRoundSQLForVersion138(long trackEventLID)
    {
        var sb = new StringBuilder();

        for (int position = 1; position <= 100; position++)
        {
            sb.Append(string.Format(
                "INSERT INTO [EventRoundTypePositionPoint] (EventLID, RoundTypeID, Position, Points) VALUES ({0}, {1}, {2}, {3});",
                trackEventLID,
                (long)Constants.RoundTypes.Main,
                position,
                position));
        }

        return sb;
    }

    /// <summary>
    /// Unlike the 138 builder, only non-points events produce SQL here; every other event type
    /// returns an empty string.
    /// </summary>
    private static string GenerateEventRoundTypeRecordSQLForVersion146(
        long trackEventLID,
        long eventTypeID)
    {
        var sb = new StringBuilder();

        if (eventTypeID == (long)Constants.EventTypes.NonPointsEvent)
        {
            sb.Append($@"UPDATE [Event] SET MainSeedingTypeID = 6 WHERE LID = {trackEventLID};");
            // The deletes come before the inserts, so running the result replaces the event's
            // existing rule and position rows for all round types instead of adding duplicates.
            sb.Append($@"DELETE FROM [EventRoundTypePointRule] WHERE EventLID = {trackEventLID};");
            sb.Append($@"DELETE FROM [EventRoundTypePositionPoint] WHERE EventLID = {trackEventLID};");
            sb.Append(GenerateEventRoundTypePointRulesSQLForVersion146(
                trackEventLID,
                (long)Constants.RoundTypes.Qualifying,
                1,
                999,
                false,
                999,
                false,
                999,
                0,
                0));
            // The sort type here is fixed at 1 instead of taken from the event, so the position
            // table no longer depends on the event's sort setting.
            sb.Append(GenerateEventRoundTypePositionPointsSQLForVersion146(
                trackEventLID,
                (long)Constants.RoundTypes.Qualifying,
                1,
                1,
                1,
                1,
                999));
            sb.Append(GenerateEventRoundTypePointRulesSQLForVersion146(
                trackEventLID,
                (long)Constants.RoundTypes.Practice,
                1,
                999,
                false,
                999,
                false,
                999,
                0,
                0));
            sb.Append(GenerateEventRoundTypePositionPointsSQLForVersion146(
                trackEventLID,
                (long)Constants.RoundTypes.Practice,
                1,
                1,
                1,
                1,
                999));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Produces the same INSERT text as the 138 point-rule builder, so both generators write rows
    /// of the same shape and value order.
    /// </summary>
    private static StringBuilder GenerateEventRoundTypePointRulesSQLForVersion146(
        long trackEventLID,
        long roundTypeID,
        long sortTypeID,
        long noPositionPoints,
        bool isNoLapsInRaceReplacementEnabled,
        long noLapsInRaceReplacement,
        bool isDisqualificationReplacementEnabled,
        long disqualificationReplacement,
        long eachValidLapAdjustment,
        long eachJokerLaneLapAdjustment)
    {
        var sb = new StringBuilder();

        sb.Append(string.Format(
            "INSERT INTO [EventRoundTypePointRule] (EventLID, RoundTypeID, SortTypeID, NoPositionPoints, IsNoLapsInRaceReplacementEnabled, NoLapsInRaceReplacement, IsDisqualificationReplacementEnabled, DisqualificationReplacement, EachValidLapAdjustment, EachJokerLaneLapAdjustment) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9});",
            trackEventLID,
            roundTypeID,
            sortTypeID,
            noPositionPoints,
            isNoLapsInRaceReplacementEnabled == true ? 1 : 0,
            noLapsInRaceReplacement,
            isDisqualificationReplacementEnabled == true ? 1 : 0,
            disqualificationReplacement,
            eachValidLapAdjustment,
            eachJokerLaneLapAdjustment));

        return sb;
    }
}
