/*
 * Upgrades a SQLite-backed database one version at a time, from 173 up to 213, with one static
 * step per version. Every step first runs a named SQL script resource through
 * ExecuteSQLScriptResource. A few steps also patch rows: 173 to 174 deletes early timeline flags
 * and renumbers rounds, and 188 to 189 inserts missing start flags. Every step then raises the
 * Database number in SystemVersion, but only where it still holds the previous number, so the
 * steps only take effect when called in ascending order. Each step returns true on success, or
 * logs the exception through LogAndSend and returns false.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using TorteRex.ScoringEngine.Model.Enums;
using static TorteRex.Logging.Logger;

namespace TorteRex.ScoringEngine.Model.Helpers
{
    public static partial class DatabaseHelper
    {
        /// <summary>
        /// Moves the database from 173 to 174 in five stages, in this order: the version script,
        /// removal of timeline flags recorded before each complete race started, renumbering of one
        /// round type within each event, a vacuum, and the version bump. Returns true once all of
        /// them ran, or false after logging if any of them threw.
        /// </summary>
        public static bool UpgradeDatabaseVersion173ToVersion174(DataManager dataManager)
        {
            // Any exception from the script, the queries or the batches lands in the catch, which
            // logs it with the database file name and returns false; this method rolls nothing
            // back itself, so statements that already ran stay as they left the database.
            try
            {
                // Runs before the row queries below, so they read the tables as the script leaves
                // them.
                ExecuteSQLScriptResource(dataManager, "Version173ToVersion174.sql");

                // Collects one DELETE per qualifying race and sends them all as a single batch
                // after the scan, so the Race rows being read are not changed mid-loop.
                StringBuilder raceSB = new();
                // The Race table is read in full once; the filtering happens in memory, row by
                // row.
                foreach (DataRow race in dataManager.ExecuteSQLCommandPlusReturnResults("SELECT * FROM [Race];").Rows)
                {
                    // A race qualifies only when IsComplete converts to true and a start time is
                    // stored; the DBNull test keeps Convert.ToDateTime from being handed a missing
                    // value.
                    if (Convert.ToBoolean(race["IsComplete"]) && race["StartPCDateTime"] != null &&
                        race["StartPCDateTime"] != DBNull.Value)
                    {
                        var startPcDateTime = Convert.ToDateTime(race["StartPCDateTime"]);

                        // For example, a complete race with LID 12 and a start of 10:00 gets a
                        // statement removing its flags at 09:58 or any time before 10:00, while a
                        // flag at 10:05 stays; LID and time go straight into the SQL text, the
                        // time as whatever literal DateTimeToSQLString produces.
                        raceSB.Append(
                            $"DELETE FROM [RaceTimelineFlag] WHERE RaceLID = {race["LID"]} AND PCDateTime < {SQLiteHelper.DateTimeToSQLString(startPcDateTime)};");
                    }
                }

                //Execute Race SQL Statement
                dataManager.ExecuteSQLCommand(raceSB.ToString());

                // Second batch, holding one UPDATE per matching round, executed only after every
                // event has been walked.
                StringBuilder roundSB = new();
                // Events and rounds are each queried once, and rounds are matched to their event
                // in memory instead of with a query per event.
                var events = dataManager.ExecuteSQLCommandPlusReturnResults("SELECT * FROM [Event];");
                // Only active rounds with TypeID 7 are renumbered; every other round keeps its
                // current TypeOrderNumber.
                var trackRounds = dataManager.ExecuteSQLCommandPlusReturnResults(
                        "SELECT * FROM [Round] WHERE IsActive = 1 AND TypeID = 7;")
                    .AsEnumerable();

                foreach (DataRow trackEvent in events.Rows)
                {
                    //Get the Rounds
                    var trackRoundsInEvent = trackRounds
                        .Where(x => Convert.ToInt32(x["EventLID"]) == Convert.ToInt32(trackEvent["LID"])).ToList();
                    // Events without a matching round add nothing to the batch.
                    if (trackRoundsInEvent.Count == 0) continue;

                    // OrderBy is a stable sort, so rounds that share an OrderNumber keep the order
                    // in which the query returned them.
                    trackRoundsInEvent = trackRoundsInEvent.OrderBy(x => Convert.ToInt32(x["OrderNumber"])).ToList();

                    // Numbers the sorted rounds from 1 within each event: rounds with OrderNumber
                    // 3, 1 and 8 get TypeOrderNumber 2, 1 and 3, and the count starts again at 1
                    // for the next event.
                    for (int i = 0; i < trackRoundsInEvent.Count; i++)
                    {
                        roundSB.Append(
                            $"UPDATE [Round] SET TypeOrderNumber = {i + 1} WHERE LID = {trackRoundsInEvent[i]["LID"]};");
                    }
                }

                //Execute Round SQL Statement
                dataManager.ExecuteSQLCommand(roundSB.ToString());

                //Execute Vacuum Database Statement
                dataManager.VacuumDatabase();

                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 174 WHERE Database = 173;";
                // The WHERE clause only matches a row that still holds 173; if the row holds
                // anything else, nothing changes and the method still returns true.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 173 to Version 174 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }
        /// <summary>
        /// Script-only step from 174 to 175: it runs the script, then bumps the version.
        /// </summary>
        public static bool UpgradeDatabaseVersion174ToVersion175(DataManager dataManager)
        {
            try
            {
                // If this call throws, the version update below is skipped, so the database still
                // reports 174 and the method returns false.
                ExecuteSQLScriptResource(dataManager, "Version174ToVersion175.sql");

                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 175 WHERE Database = 174;";
                // Matches only a SystemVersion row at 174, so this step takes effect only after
                // the 173 to 174 step has succeeded.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 174 to Version 175 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }
        /// <summary>
        /// Script-only step from 175 to 176, with the same return contract: true after both calls,
        /// false after logging.
        /// </summary>
        public static bool UpgradeDatabaseVersion175ToVersion176(DataManager dataManager)
        {
            try
            {
                // Any failure in the script leaves the version at 175, so the step can be
                // attempted again from that state.
                ExecuteSQLScriptResource(dataManager, "Version175ToVersion176.sql");

                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 176 WHERE Database = 175;";
                // Raises the version to 176 only from 175; a database at any other number is left
                // as it is, yet true is still returned.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 175 to Version 176 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

        /// <summary>
        /// Script-only step from 176 to 177.
        /// </summary>
        public static bool UpgradeDatabaseVersion176ToVersion177(DataManager dataManager)
        {
            try
            {
                // The script has to finish without throwing before the version row is touched.
                ExecuteSQLScriptResource(dataManager, "Version176ToVersion177.sql");
                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 177 WHERE Database = 176;";
                // The 176 condition makes a repeated call harmless for the version row once it
                // reads 177, since the WHERE clause then matches nothing.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 176 to Version 177 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }
        /// <summary>
        /// Step from 177 to 178 that runs a shared script and then, depending on softwareEdition,
        /// at most one edition-specific script, before the version bump.
        /// </summary>
        public static bool UpgradeDatabaseVersion177ToVersion178(DataManager dataManager, SoftwareEdition softwareEdition)
        {
            // Failure of either script reaches the same catch and returns false, with the version
            // still at 177.
            try
            {
                // The shared script runs first, so each edition script runs against the tables as
                // it leaves them.
                ExecuteSQLScriptResource(dataManager, "Version177ToVersion178.sql");

                // There is no default branch: any edition value other than the five listed gets
                // only the shared script and still moves to 178.
                switch (softwareEdition)
                {
                    // RCMS and Applied fall through to the same case, so both run the RCMS script.
                    case SoftwareEdition.RCMS:
                    case SoftwareEdition.Applied:
                        ExecuteSQLScriptResource(dataManager, "Version177ToVersion178RCMS.sql");
                        break;
                    // FPV runs its own script.
                    case SoftwareEdition.FPV:
                        ExecuteSQLScriptResource(dataManager, "Version177ToVersion178FPV.sql");
                        break;
                    // KART runs its own script.
                    case SoftwareEdition.KART:
                        ExecuteSQLScriptResource(dataManager, "Version177ToVersion178KART.sql");
                        break;
                    // MX runs its own script.
                    case SoftwareEdition.MX:
                        ExecuteSQLScriptResource(dataManager, "Version177ToVersion178MX.sql");
                        break;
                }

                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 178 WHERE Database = 177;";
                // Reached only after the shared script and any edition script have both finished.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 177 to Version 178 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

        /// <summary>
        /// Script-only step from 178 to 179.
        /// </summary>
        public static bool UpgradeDatabaseVersion178ToVersion179(DataManager dataManager)
        {
            try
            {
                // A throw here skips the version update below and returns false from the catch.
                ExecuteSQLScriptResource(dataManager, "Version178ToVersion179.sql");
                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 179 WHERE Database = 178;";
                // Matches only the 178 row, so the step follows the 177 to 178 step.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 179 to Version 178 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

        /// <summary>
        /// Script-only step from 179 to 180.
        /// </summary>
        public static bool UpgradeDatabaseVersion179ToVersion180(DataManager dataManager)
        {
            try
            {
                // Runs before the version update, so a partly failed script never leaves the
                // version reading 180.
                ExecuteSQLScriptResource(dataManager, "Version179ToVersion180.sql");
                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 180 WHERE Database = 179;";
                // The version moves to 180 only from 179.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 179 to Version 180 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

        /// <summary>
        /// Script-only step from 180 to 181.
        /// </summary>
        public static bool UpgradeDatabaseVersion180ToVersion181(DataManager dataManager)
        {
            try
            {
                // An exception from the script reaches the catch, which logs the 180 to 181
                // message and returns false.
                ExecuteSQLScriptResource(dataManager, "Version180ToVersion181.sql");
                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 181 WHERE Database = 180;";
                // The update matches nothing unless the version is exactly 180.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 180 to Version 181 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

        /// <summary>
        /// Script-only step from 181 to 182.
        /// </summary>
        public static bool UpgradeDatabaseVersion181ToVersion182(DataManager dataManager)
        {
            try
            {
                // The version update below runs only if this call returns normally.
                ExecuteSQLScriptResource(dataManager, "Version181ToVersion182.sql");
                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 182 WHERE Database = 181;";
                // Raises 181 to 182; any other stored value is left unchanged and true is returned
                // anyway.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 181 to Version 182 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

        /// <summary>
        /// Script-only step from 182 to 183.
        /// </summary>
        public static bool UpgradeDatabaseVersion182ToVersion183(DataManager dataManager)
        {
            try
            {
                // A failure here leaves the database reporting 182.
                ExecuteSQLScriptResource(dataManager, "Version182ToVersion183.sql");
                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 183 WHERE Database = 182;";
                // Conditional on the row holding 182.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 182 to Version 183 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

        /// <summary>
        /// Script-only step from 183 to 184.
        /// </summary>
        public static bool UpgradeDatabaseVersion183ToVersion184(DataManager dataManager)
        {
            try
            {
                // The script result is not inspected; only an exception counts as failure and
                // stops the step.
                ExecuteSQLScriptResource(dataManager, "Version183ToVersion184.sql");
                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 184 WHERE Database = 183;";
                // Moves 183 to 184.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 183 to Version 184 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

        /// <summary>
        /// Script-only step from 184 to 185.
        /// </summary>
        public static bool UpgradeDatabaseVersion184ToVersion185(DataManager dataManager)
        {
            try
            {
                // Must complete before the version bump, which depends on it not throwing.
                ExecuteSQLScriptResource(dataManager, "Version184ToVersion185.sql");
                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 185 WHERE Database = 184;";
                // Updates only a row at 184.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 184 to Version 185 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

        /// <summary>
        /// Script-only step from 185 to 186.
        /// </summary>
        public static bool UpgradeDatabaseVersion185ToVersion186(DataManager dataManager)
        {
            try
            {
                // Throwing here returns false and keeps the version at 185.
                ExecuteSQLScriptResource(dataManager, "Version185ToVersion186.sql");
                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 186 WHERE Database = 185;";
                // Moves 185 to 186 and nothing else.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 185 to Version 186 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

        /// <summary>
        /// Script-only step from 186 to 187.
        /// </summary>
        public static bool UpgradeDatabaseVersion186ToVersion187(DataManager dataManager)
        {
            try
            {
                // Runs first; the version is bumped only after it returns.
                ExecuteSQLScriptResource(dataManager, "Version186ToVersion187.sql");
                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 187 WHERE Database = 186;";
                // The WHERE clause ties this update to a database at 186.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 186 to Version 187 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

        /// <summary>
        /// Script-only step from 187 to 188.
        /// </summary>
        public static bool UpgradeDatabaseVersion187ToVersion188(DataManager dataManager)
        {
            try
            {
                // A failure leaves the version at 187 and returns false.
                ExecuteSQLScriptResource(dataManager, "Version187ToVersion188.sql");
                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 188 WHERE Database = 187;";
                // Moves 187 to 188.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 187 to Version 188 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

        /// <summary>
        /// Step from 188 to 189: after the script, it adds a timeline flag at the start time of
        /// each active race that has a start time but no flag at exactly that moment, then bumps
        /// the version.
        /// </summary>
        public static bool UpgradeDatabaseVersion188ToVersion189(DataManager dataManager)
        {
            // Any exception, including a failed cast of a column value, is caught, logged and
            // turned into false before the version changes.
            try
            {
                // The script runs before the two table reads, so they see the tables as it leaves
                // them.
                ExecuteSQLScriptResource(dataManager, "Version188ToVersion189.sql");
                // Both tables are read once, before any insert; the flag snapshot is not refreshed
                // during the loop, which is enough because each race adds at most one row.
                var race = dataManager.ExecuteSQLCommandPlusReturnResults("SELECT * FROM [Race];");
                var raceTimelineFlag =
                    dataManager.ExecuteSQLCommandPlusReturnResults("SELECT * FROM [RaceTimelineFlag];");

                // Collects the INSERT statements so they go out in one batch after the scan.
                StringBuilder raceTimelineFlagSB = new();
                foreach (DataRow row in race.Rows)
                {
                    // The DBNull test comes first and && short-circuits, so IsActive is converted
                    // only for races that have a start time.
                    if (row["StartPCDateTime"] != DBNull.Value && Convert.ToBoolean(row["IsActive"]))
                    {
                        // Scans the whole flag snapshot for each race, looking for a flag with the
                        // same RaceLID and the same time; FirstOrDefault returning null means no
                        // such flag exists, so the work grows with races times flags.
                        if (raceTimelineFlag.AsEnumerable().Where(x =>
                            {
                                // Race IDs are compared as Int32 values from both tables.
                                if (Convert.ToInt32(x["RaceLID"]) == Convert.ToInt32(row["LID"]))
                                {
                                    // Both times go through StringToDateTimeNullable, so the match
                                    // compares DateTime values rather than raw text; the direct
                                    // string casts expect text in both columns, and a DBNull
                                    // PCDateTime would make the cast throw into the catch.
                                    return SQLiteHelper.StringToDateTimeNullable((string)x["PCDateTime"]) ==
                                           SQLiteHelper.StringToDateTimeNullable((string)row["StartPCDateTime"]);
                                }
                                else
                                {
                                    // Flags of other races never count as a match.
                                    return false;
                                }
                            }).FirstOrDefault() == null)
                        {
                            // For example, active race LID 5 with a start of 10:00 and no flag at
                            // 10:00 gets the row (5, 1, 1, 10:00); if a flag for race 5 at 10:00
                            // already exists, nothing is added. FlagTypeID and IsValidLapAllowed
                            // are always 1, and the time is parsed with DateTime.Parse and then
                            // written with DateTimeToSQLString.
                            raceTimelineFlagSB.Append(
                                $"INSERT INTO [RaceTimelineFlag] (RaceLID, FlagTypeID, IsValidLapAllowed, PCDateTime) VALUES ({row["LID"]}, 1, 1, {SQLiteHelper.DateTimeToSQLString(DateTime.Parse((string)row["StartPCDateTime"]))});");
                        }
                    }
                }

                // All inserts are sent together only after every race has been checked against the
                // unchanged snapshot.
                dataManager.ExecuteSQLCommand(raceTimelineFlagSB.ToString());

                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 189 WHERE Database = 188;";
                // Runs only after the insert batch returned, so the version reads 189 only once
                // the missing flags are in.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 188 to Version 189 Error", ex.ToString(),
                    dataManager.DatabaseFileName);
                //Error
                return false;
            }
        }

        /// <summary>
        /// Script-only step from 189 to 190.
        /// </summary>
        public static bool UpgradeDatabaseVersion189ToVersion190(DataManager dataManager)
        {
            try
            {
                // If the script throws, the version stays at 189.
                ExecuteSQLScriptResource(dataManager, "Version189ToVersion190.sql");

                //Update the database version
                string strSQLStatement = "UPDATE SystemVersion SET Database = 190 WHERE Database = 189;";
                // Moves 189 to 190.
                dataManager.ExecuteSQLCommand(strSQLStatement);

                //Success
                return true;
            }
            catch (Exception ex)
            {
                //Log exception
                LogAndSend("Upgrade Database Version 189 to Version 190 Error", ex.ToString(),
                    dataManager.DatabaseFileName);

                //Error
                return false;
            }
        }

    /// <summary>
    /// Script-only step from 190 to 191.
    /// </summary>
    public static bool UpgradeDatabaseVersion190ToVersion191(DataManager dataManager)
    {
        try
        {
            // The version update below depends on this call returning normally.
            ExecuteSQLScriptResource(dataManager, "Version190ToVersion191.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 191 WHERE Database = 190;";
            // Matches only a row at 190.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 190 to Version 191 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 191 to 192.
    /// </summary>
    public static bool UpgradeDatabaseVersion191ToVersion192(DataManager dataManager)
    {
        try
        {
            // A failure returns false from the catch and keeps 191.
            ExecuteSQLScriptResource(dataManager, "Version191ToVersion192.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 192 WHERE Database = 191;";
            // Moves 191 to 192.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 191 to Version 192 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 192 to 193.
    /// </summary>
    public static bool UpgradeDatabaseVersion192ToVersion193(DataManager dataManager)
    {
        try
        {
            // Runs before the version bump so that the recorded version reflects the applied
            // script.
            ExecuteSQLScriptResource(dataManager, "Version192ToVersion193.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 193 WHERE Database = 192;";
            // Updates only when the row holds 192.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 192 to Version 193 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 193 to 194.
    /// </summary>
    public static bool UpgradeDatabaseVersion193ToVersion194(DataManager dataManager)
    {
        try
        {
            // An exception here skips the version update.
            ExecuteSQLScriptResource(dataManager, "Version193ToVersion194.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 194 WHERE Database = 193;";
            // Moves 193 to 194.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 193 to Version 194 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 194 to 195.
    /// </summary>
    public static bool UpgradeDatabaseVersion194ToVersion195(DataManager dataManager)
    {
        try
        {
            // Failure leaves the database at 194.
            ExecuteSQLScriptResource(dataManager, "Version194ToVersion195.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 195 WHERE Database = 194;";
            // Conditional on the row holding 194.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 194 to Version 195 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 195 to 196.
    /// </summary>
    public static bool UpgradeDatabaseVersion195ToVersion196(DataManager dataManager)
    {
        try
        {
            // Must succeed before the version moves.
            ExecuteSQLScriptResource(dataManager, "Version195ToVersion196.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 196 WHERE Database = 195;";
            // Moves 195 to 196.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 195 to Version 196 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }

    /// <summary>
    /// Script-only step from 196 to 197.
    /// </summary>
    public static bool UpgradeDatabaseVersion196ToVersion197(DataManager dataManager)
    {
        try
        {
            // A throw here goes straight to the catch below.
            ExecuteSQLScriptResource(dataManager, "Version196ToVersion197.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 197 WHERE Database = 196;";
            // Raises only a row at 196.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            // Reached only when the script and the version update both returned without throwing.
            return true;
        }
        catch (Exception ex)
        {
            // Logs the full exception text from ToString together with the database file name; the
            // exception is not rethrown.
            LogAndSend("Upgrade Database Version 196 to Version 197 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            // False is the only failure signal the caller receives from this step.
            return false;
        }
    }

    /// <summary>
    /// Script-only step from 197 to 198.
    /// </summary>
    public static bool UpgradeDatabaseVersion197ToVersion198(DataManager dataManager)
    {
        try
        {
            // Failure keeps the version at 197 and returns false.
            ExecuteSQLScriptResource(dataManager, "Version197ToVersion198.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 198 WHERE Database = 197;";
            // Moves 197 to 198.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 197 to Version 198 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }

    /// <summary>
    /// Script-only step from 198 to 199.
    /// </summary>
    public static bool UpgradeDatabaseVersion198ToVersion199(DataManager dataManager)
    {
        try
        {
            // The version update depends on this call not throwing.
            ExecuteSQLScriptResource(dataManager, "Version198ToVersion199.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 199 WHERE Database = 198;";
            // Matches only a row at 198.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 198 to Version 199 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 199 to 200.
    /// </summary>
    public static bool UpgradeDatabaseVersion199ToVersion200(DataManager dataManager)
    {
        try
        {
            // A throw leaves the version at 199.
            ExecuteSQLScriptResource(dataManager, "Version199ToVersion200.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 200 WHERE Database = 199;";
            // Moves 199 to 200.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 199 to Version 200 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 200 to 201.
    /// </summary>
    public static bool UpgradeDatabaseVersion200ToVersion201(DataManager dataManager)
    {
        try
        {
            // Runs before the bump so that a failed script is never recorded as applied.
            ExecuteSQLScriptResource(dataManager, "Version200ToVersion201.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 201 WHERE Database = 200;";
            // Updates only when the row holds 200.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 200 to Version 201 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 201 to 202.
    /// </summary>
    public static bool UpgradeDatabaseVersion201ToVersion202(DataManager dataManager)
    {
        try
        {
            // An exception here returns false and keeps 201.
            ExecuteSQLScriptResource(dataManager, "Version201ToVersion202.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 202 WHERE Database = 201;";
            // Moves 201 to 202.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 201 to Version 202 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 202 to 203.
    /// </summary>
    public static bool UpgradeDatabaseVersion202ToVersion203(DataManager dataManager)
    {
        try
        {
            // Must return normally before the version update runs.
            ExecuteSQLScriptResource(dataManager, "Version202ToVersion203.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 203 WHERE Database = 202;";
            // Matches only a row at 202.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 202 to Version 203 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 203 to 204.
    /// </summary>
    public static bool UpgradeDatabaseVersion203ToVersion204(DataManager dataManager)
    {
        try
        {
            // Failure leaves the version at 203.
            ExecuteSQLScriptResource(dataManager, "Version203ToVersion204.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 204 WHERE Database = 203;";
            // Moves 203 to 204.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 203 to Version 204 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 204 to 205.
    /// </summary>
    public static bool UpgradeDatabaseVersion204ToVersion205(DataManager dataManager)
    {
        try
        {
            // A throw skips the version bump and returns false.
            ExecuteSQLScriptResource(dataManager, "Version204ToVersion205.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 205 WHERE Database = 204;";
            // Conditional on the row holding 204.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 204 to Version 205 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 205 to 206.
    /// </summary>
    public static bool UpgradeDatabaseVersion205ToVersion206(DataManager dataManager)
    {
        try
        {
            // If this fails, the version remains 205.
            ExecuteSQLScriptResource(dataManager, "Version205ToVersion206.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 206 WHERE Database = 205;";
            // Moves 205 to 206.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 205 to Version 206 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 206 to 207.
    /// </summary>
    public static bool UpgradeDatabaseVersion206ToVersion207(DataManager dataManager)
    {
        try
        {
            // The version update below depends on this call succeeding.
            ExecuteSQLScriptResource(dataManager, "Version206ToVersion207.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 207 WHERE Database = 206;";
            // Updates only a row at 206.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 206 to Version 207 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 207 to 208.
    /// </summary>
    public static bool UpgradeDatabaseVersion207ToVersion208(DataManager dataManager)
    {
        try
        {
            // An exception keeps the version at 207.
            ExecuteSQLScriptResource(dataManager, "Version207ToVersion208.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 208 WHERE Database = 207;";
            // Moves 207 to 208.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 207 to Version 208 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 208 to 209.
    /// </summary>
    public static bool UpgradeDatabaseVersion208ToVersion209(DataManager dataManager)
    {
        try
        {
            // Runs before the version bump; a failure returns false from the catch.
            ExecuteSQLScriptResource(dataManager, "Version208ToVersion209.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 209 WHERE Database = 208;";
            // Matches only a row at 208.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 208 to Version 209 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 209 to 210.
    /// </summary>
    public static bool UpgradeDatabaseVersion209ToVersion210(DataManager dataManager)
    {
        try
        {
            // A throw leaves the version at 209.
            ExecuteSQLScriptResource(dataManager, "Version209ToVersion210.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 210 WHERE Database = 209;";
            // Moves 209 to 210.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 209 to Version 210 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 210 to 211.
    /// </summary>
    public static bool UpgradeDatabaseVersion210ToVersion211(DataManager dataManager)
    {
        try
        {
            // The version moves only after this returns normally.
            ExecuteSQLScriptResource(dataManager, "Version210ToVersion211.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 211 WHERE Database = 210;";
            // Conditional on the row holding 210.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 210 to Version 211 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
    /// <summary>
    /// Script-only step from 211 to 212.
    /// </summary>
    public static bool UpgradeDatabaseVersion211ToVersion212(DataManager dataManager)
    {
        try
        {
            // Failure returns false and keeps 211.
            ExecuteSQLScriptResource(dataManager, "Version211ToVersion212.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 212 WHERE Database = 211;";
            // Moves 211 to 212.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 211 to Version 212 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }

    /// <summary>
    /// Last step here, from 212 to 213: it runs the script, bumps the version, and then raises the
    /// static cloud-race resync flag.
    /// </summary>
    public static bool UpgradeDatabaseVersion212ToVersion213(DataManager dataManager)
    {
        try
        {
            // If the script throws, neither the version nor the flag changes.
            ExecuteSQLScriptResource(dataManager, "Version212ToVersion213.sql");

            //Update the database version
            string strSQLStatement = "UPDATE SystemVersion SET Database = 213 WHERE Database = 212;";
            // Matches only a row at 212.
            dataManager.ExecuteSQLCommand(strSQLStatement);

            // Set only after the script and the version update both succeeded, because the catch
            // path never reaches this line; no other step in this file sets the flag.
            _isResyncCloudRacesTriggered = true;

            //Success
            return true;
        }
        catch (Exception ex)
        {
            //Log exception
            LogAndSend("Upgrade Database Version 212 to Version 213 Error", ex.ToString(),
                dataManager.DatabaseFileName);

            //Error
            return false;
        }
    }
}
}
