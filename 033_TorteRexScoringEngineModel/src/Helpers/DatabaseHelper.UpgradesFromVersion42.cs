/*
 * Walks an existing database forward one version at a time, from 42 up to 88, with each method
 * covering a single step. A step runs its named SQL script through ExecuteSQLScriptResource, then
 * changes the SystemVersion row from the old number to the new one, and returns true. If anything
 * throws, the step logs the exception through Logger.LogAndSend to ErrorLog.txt and returns false.
 * Three steps also take the software edition and run extra edition scripts; one of them also
 * chooses by operating system bitness. Some steps raise static flags in shared DatabaseHelper
 * state, and nothing here clears them.
 */
using System;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.Model.Helpers
{
    public static partial class DatabaseHelper
    {

        /// <summary>
        /// Step 42 to 43: runs Version42ToVersion43.sql, then moves the stored version to 43.
        /// Returns true only when both calls finish without throwing. It does not first check that
        /// the database is at 42, so the caller decides which step applies.
        /// </summary>
        public static bool UpgradeDatabaseVersion42ToVersion43(DataManager dataManager)
        {
            try
            {
                // The script runs before the version change, so the number is raised only after
                // the script has run without throwing. If the script throws, the UPDATE below is
                // skipped and the row still reads 42.
                ExecuteSQLScriptResource(dataManager, "Version42ToVersion43.sql");

                // The WHERE clause makes the change conditional: a row holding 42 becomes 43. A
                // row holding any other number, say 45, is left alone, so running this step on the
                // wrong database never moves its version backwards.
                var s = "UPDATE SystemVersion SET Database = 43 WHERE Database = 42;";
                dataManager.ExecuteSQLCommand(s);

                // Reached only when neither call threw. Nothing here checks how many rows the
                // UPDATE changed, so true does not by itself prove the row moved from 42.
                return true;

            }
            catch (Exception e)
            {
                // Catches every exception from the script or the UPDATE and sends its ToString
                // text, with message and stack trace, plus the database file name to the logger
                // with ErrorLog.txt. It then returns false instead of rethrowing. dataManager must
                // not be null, because reading DatabaseFileName here would then throw from inside
                // the handler.
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 42 to Version 43 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 43 to 44, the same two calls as the step above: Version43ToVersion44.sql, then the
        /// row moves from 43 to 44.
        /// </summary>
        public static bool UpgradeDatabaseVersion43ToVersion44(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version43ToVersion44.sql");

                // Each step rewrites only its own starting number. A database at 43 reaches 45 by
                // calling this step and then the 44 to 45 step, in that order.
                var s = "UPDATE SystemVersion SET Database = 44 WHERE Database = 43;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 43 to Version 44 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 44 to 45: runs Version44ToVersion45.sql, then changes the row from 44 to 45.
        /// </summary>
        public static bool UpgradeDatabaseVersion44ToVersion45(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version44ToVersion45.sql");

                var s = "UPDATE SystemVersion SET Database = 45 WHERE Database = 44;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                // The first argument names the step (44 to 45), which tells failures from
                // different steps apart in the log.
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 44 to Version 45 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 45 to 46 with Version45ToVersion46.sql; it has no flags and no edition logic.
        /// </summary>
        public static bool UpgradeDatabaseVersion45ToVersion46(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version45ToVersion46.sql");

                var s = "UPDATE SystemVersion SET Database = 46 WHERE Database = 45;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 45 to Version 46 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 46 to 47 with Version46ToVersion47.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion46ToVersion47(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version46ToVersion47.sql");

                var s = "UPDATE SystemVersion SET Database = 47 WHERE Database = 46;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 46 to Version 47 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 47 to 48. Unlike the steps before it, a successful run also sets
        /// _isResyncCloudTriggered.
        /// </summary>
        public static bool UpgradeDatabaseVersion47ToVersion48(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version47ToVersion48.sql");

                var s = "UPDATE SystemVersion SET Database = 48 WHERE Database = 47;";
                dataManager.ExecuteSQLCommand(s);

                // Set only after both the script and the version UPDATE succeed, so a failed step
                // leaves the flag as it was. The field is static DatabaseHelper state, so it keeps
                // its value after this method returns.
                _isResyncCloudTriggered = true;

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 47 to Version 48 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 48 to 49 with Version48ToVersion49.sql. It sets the same _isResyncCloudTriggered
        /// flag as the 47 to 48 step.
        /// </summary>
        public static bool UpgradeDatabaseVersion48ToVersion49(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version48ToVersion49.sql");

                var s = "UPDATE SystemVersion SET Database = 49 WHERE Database = 48;";
                dataManager.ExecuteSQLCommand(s);

                // A database walked from 47 through 49 assigns the flag twice. Either step alone
                // is enough to leave it true, and the second assignment changes nothing.
                _isResyncCloudTriggered = true;

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 48 to Version 49 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 49 to 50 with Version49ToVersion50.sql; it raises no flags.
        /// </summary>
        public static bool UpgradeDatabaseVersion49ToVersion50(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version49ToVersion50.sql");

                var s = "UPDATE SystemVersion SET Database = 50 WHERE Database = 49;";
                // A row at 49 becomes 50; at any other value the statement matches nothing.
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 49 to Version 50 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 50 to 51 with Version50ToVersion51.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion50ToVersion51(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version50ToVersion51.sql");

                var s = "UPDATE SystemVersion SET Database = 51 WHERE Database = 50;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 50 to Version 51 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 51 to 52 with Version51ToVersion52.sql. A database at 50 reaches 52 by calling the
        /// 50 to 51 step and then this one.
        /// </summary>
        public static bool UpgradeDatabaseVersion51ToVersion52(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version51ToVersion52.sql");

                var s = "UPDATE SystemVersion SET Database = 52 WHERE Database = 51;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 51 to Version 52 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 52 to 53 with Version52ToVersion53.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion52ToVersion53(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version52ToVersion53.sql");

                var s = "UPDATE SystemVersion SET Database = 53 WHERE Database = 52;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 52 to Version 53 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 53 to 54 with Version53ToVersion54.sql. It is the last plain step before the
        /// edition-dependent 54 to 55 step.
        /// </summary>
        public static bool UpgradeDatabaseVersion53ToVersion54(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version53ToVersion54.sql");

                var s = "UPDATE SystemVersion SET Database = 54 WHERE Database = 53;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 53 to Version 54 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 54 to 55, the first step that depends on the software edition. An RC or FPV
        /// database gets its own extra script before the common Version54ToVersion55.sql. Any other
        /// edition gets only the common script.
        /// </summary>
        public static bool UpgradeDatabaseVersion54ToVersion55(DataManager dataManager, SoftwareEdition softwareEdition)
        {
            try
            {
                // Specific changes to a RC/FPV database, require an additional SQLScript file to be run, before the standard upgrade script
                switch (softwareEdition)
                {
                    // RC example: runs Version54ToVersion55RCUpdate.sql, then the common script,
                    // then the change from 54 to 55.
                    case SoftwareEdition.RC:
                        ExecuteSQLScriptResource(dataManager, "Version54ToVersion55RCUpdate.sql");
                        break;
                    // FPV gets Version54ToVersion55FPVUpdate.sql instead; an edition never runs
                    // both extra scripts.
                    case SoftwareEdition.FPV:
                        ExecuteSQLScriptResource(dataManager, "Version54ToVersion55FPVUpdate.sql");
                        break;
                    // Any other SoftwareEdition value goes straight to the common script, and no
                    // exception is raised for it.
                    default:
                        break;
                }

                // Runs for every edition, after any edition script. If the edition script threw,
                // this line is skipped and the row stays at 54.
                ExecuteSQLScriptResource(dataManager, "Version54ToVersion55.sql");

                var s = "UPDATE SystemVersion SET Database = 55 WHERE Database = 54;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 54 to Version 55 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 55 to 56 with Version55ToVersion56.sql. It takes no edition parameter, so every
        /// edition runs the same script.
        /// </summary>
        public static bool UpgradeDatabaseVersion55ToVersion56(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version55ToVersion56.sql");

                var s = "UPDATE SystemVersion SET Database = 56 WHERE Database = 55;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 55 to Version 56 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 56 to 57. Only the FPV edition gets an extra script, and it runs before the common
        /// one. RC and every other edition get just Version56ToVersion57.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion56ToVersion57(DataManager dataManager, SoftwareEdition softwareEdition)
        {
            try
            {
                // Specific changes to a FPV database, require an additional SQLScript file to be run, before the standard upgrade script
                if (softwareEdition == SoftwareEdition.FPV)
                {
                    ExecuteSQLScriptResource(dataManager, "Version56ToVersion57FPVUpdate.sql");
                }

                // For FPV this is reached only after the extra script succeeded. An exception from
                // that script jumps to the catch, so neither the common script nor the change to
                // 57 runs.
                ExecuteSQLScriptResource(dataManager, "Version56ToVersion57.sql");

                var s = "UPDATE SystemVersion SET Database = 57 WHERE Database = 56;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 56 to Version 57 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 57 to 58 with Version57ToVersion58.sql; no edition parameter, unlike the step
        /// before it.
        /// </summary>
        public static bool UpgradeDatabaseVersion57ToVersion58(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version57ToVersion58.sql");

                var s = "UPDATE SystemVersion SET Database = 58 WHERE Database = 57;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 57 to Version 58 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 58 to 59 with Version58ToVersion59.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion58ToVersion59(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version58ToVersion59.sql");

                var s = "UPDATE SystemVersion SET Database = 59 WHERE Database = 58;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 58 to Version 59 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 59 to 60 with Version59ToVersion60.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion59ToVersion60(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version59ToVersion60.sql");

                var s = "UPDATE SystemVersion SET Database = 60 WHERE Database = 59;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 59 to Version 60 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 60 to 61 with Version60ToVersion61.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion60ToVersion61(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version60ToVersion61.sql");

                var s = "UPDATE SystemVersion SET Database = 61 WHERE Database = 60;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 60 to Version 61 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 61 to 62 with Version61ToVersion62.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion61ToVersion62(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version61ToVersion62.sql");

                var s = "UPDATE SystemVersion SET Database = 62 WHERE Database = 61;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 61 to Version 62 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 62 to 63 with Version62ToVersion63.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion62ToVersion63(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version62ToVersion63.sql");

                var s = "UPDATE SystemVersion SET Database = 63 WHERE Database = 62;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 62 to Version 63 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 63 to 64 with Version63ToVersion64.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion63ToVersion64(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version63ToVersion64.sql");

                var s = "UPDATE SystemVersion SET Database = 64 WHERE Database = 63;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 63 to Version 64 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 64 to 65 with Version64ToVersion65.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion64ToVersion65(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version64ToVersion65.sql");

                var s = "UPDATE SystemVersion SET Database = 65 WHERE Database = 64;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 64 to Version 65 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 65 to 66 with Version65ToVersion66.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion65ToVersion66(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version65ToVersion66.sql");

                var s = "UPDATE SystemVersion SET Database = 66 WHERE Database = 65;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 65 to Version 66 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 66 to 67 with Version66ToVersion67.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion66ToVersion67(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version66ToVersion67.sql");

                var s = "UPDATE SystemVersion SET Database = 67 WHERE Database = 66;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 66 to Version 67 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 67 to 68 with Version67ToVersion68.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion67ToVersion68(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version67ToVersion68.sql");

                var s = "UPDATE SystemVersion SET Database = 68 WHERE Database = 67;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 67 to Version 68 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 68 to 69 with Version68ToVersion69.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion68ToVersion69(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version68ToVersion69.sql");

                var s = "UPDATE SystemVersion SET Database = 69 WHERE Database = 68;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 68 to Version 69 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 69 to 70 with Version69ToVersion70.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion69ToVersion70(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version69ToVersion70.sql");

                var s = "UPDATE SystemVersion SET Database = 70 WHERE Database = 69;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 69 to Version 70 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 70 to 71. A successful run sets _isResyncCloudRacesTriggered, a separate flag from
        /// the one set by the 47 to 48 and 48 to 49 steps.
        /// </summary>
        public static bool UpgradeDatabaseVersion70ToVersion71(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version70ToVersion71.sql");

                var s = "UPDATE SystemVersion SET Database = 71 WHERE Database = 70;";
                dataManager.ExecuteSQLCommand(s);

                // Raised only after the version row has moved to 71. If the script or the UPDATE
                // throws, control goes to the catch and this line is skipped.
                _isResyncCloudRacesTriggered = true;

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 70 to Version 71 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 71 to 72 with Version71ToVersion72.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion71ToVersion72(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version71ToVersion72.sql");

                var s = "UPDATE SystemVersion SET Database = 72 WHERE Database = 71;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 71 to Version 72 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 72 to 73 with Version72ToVersion73.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion72ToVersion73(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version72ToVersion73.sql");

                var s = "UPDATE SystemVersion SET Database = 73 WHERE Database = 72;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 72 to Version 73 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 73 to 74 with Version73ToVersion74.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion73ToVersion74(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version73ToVersion74.sql");

                var s = "UPDATE SystemVersion SET Database = 74 WHERE Database = 73;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 73 to Version 74 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 74 to 75. On success it sets two flags, _isResyncCloudTopQualifyingListsTriggered
        /// and _isResyncCloudRaceResultsTriggered.
        /// </summary>
        public static bool UpgradeDatabaseVersion74ToVersion75(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version74ToVersion75.sql");

                var s = "UPDATE SystemVersion SET Database = 75 WHERE Database = 74;";
                dataManager.ExecuteSQLCommand(s);

                // Both assignments come after the UPDATE and before the return. So either both
                // flags are raised, or, if an earlier call threw, neither is.
                _isResyncCloudTopQualifyingListsTriggered = true;
                _isResyncCloudRaceResultsTriggered = true;

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 74 to Version 75 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 75 to 76 with Version75ToVersion76.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion75ToVersion76(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version75ToVersion76.sql");

                var s = "UPDATE SystemVersion SET Database = 76 WHERE Database = 75;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 75 to Version 76 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 76 to 77 with Version76ToVersion77.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion76ToVersion77(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version76ToVersion77.sql");

                var s = "UPDATE SystemVersion SET Database = 77 WHERE Database = 76;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 76 to Version 77 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 77 to 78 with Version77ToVersion78.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion77ToVersion78(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version77ToVersion78.sql");

                var s = "UPDATE SystemVersion SET Database = 78 WHERE Database = 77;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 77 to Version 78 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 78 to 79. A successful run sets _isResyncCloudTrackDecodersTriggered.
        /// </summary>
        public static bool UpgradeDatabaseVersion78ToVersion79(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version78ToVersion79.sql");

                var s = "UPDATE SystemVersion SET Database = 79 WHERE Database = 78;";
                dataManager.ExecuteSQLCommand(s);

                // Like the other flags in this file, it is assigned only after the row has moved,
                // here to 79.
                _isResyncCloudTrackDecodersTriggered = true;

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 78 to Version 79 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 79 to 80 with Version79ToVersion80.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion79ToVersion80(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version79ToVersion80.sql");

                var s = "UPDATE SystemVersion SET Database = 80 WHERE Database = 79;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 79 to Version 80 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 80 to 81 with Version80ToVersion81.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion80ToVersion81(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version80ToVersion81.sql");

                var s = "UPDATE SystemVersion SET Database = 81 WHERE Database = 80;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 80 to Version 81 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 81 to 82 with Version81ToVersion82.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion81ToVersion82(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version81ToVersion82.sql");

                var s = "UPDATE SystemVersion SET Database = 82 WHERE Database = 81;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 81 to Version 82 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 82 to 83 reverses the order used by the 54 to 55 and 56 to 57 steps. The common
        /// Version82ToVersion83.sql runs first, then an edition script chosen by edition and by
        /// whether the operating system is 64-bit. Other editions run only the common script.
        /// Success also sets _isFixFPVFrequencyOrderNumberingTriggered for every edition.
        /// </summary>
        public static bool UpgradeDatabaseVersion82ToVersion83(DataManager dataManager, SoftwareEdition softwareEdition)
        {
            try
            {
                // Must run before the edition script below. If it throws, no edition script runs
                // and the row stays at 82.
                ExecuteSQLScriptResource(dataManager, "Version82ToVersion83.sql");

                // Specific changes to a RC/FPV database, require an additional SQLScript file to be run, after the standard upgrade script
                switch (softwareEdition)
                {
                    case SoftwareEdition.RC:
                        // Environment.Is64BitOperatingSystem reports on the operating system, not
                        // the running process, so a 32-bit process on a 64-bit system still takes
                        // the x64 script. Example: RC on a 32-bit system runs
                        // Version82ToVersion83RCx32Update.sql.
                        if (!Environment.Is64BitOperatingSystem)
                        {
                            ExecuteSQLScriptResource(dataManager, "Version82ToVersion83RCx32Update.sql");
                        }
                        else
                        {
                            ExecuteSQLScriptResource(dataManager, "Version82ToVersion83RCx64Update.sql");
                        }
                        break;
                    case SoftwareEdition.FPV:
                        // FPV makes the same choice: a 64-bit system runs
                        // Version82ToVersion83FPVx64Update.sql, and a 32-bit one runs the x32
                        // file.
                        if (!Environment.Is64BitOperatingSystem)
                        {
                            ExecuteSQLScriptResource(dataManager, "Version82ToVersion83FPVx32Update.sql");
                        }
                        else
                        {
                            ExecuteSQLScriptResource(dataManager, "Version82ToVersion83FPVx64Update.sql");
                        }
                        break;
                    // Editions other than RC and FPV add no script here.
                    default:
                        break;
                }

                // The change to 83 waits for both scripts. A failing edition script therefore
                // leaves the row at 82, even though the common script has already run.
                var s = "UPDATE SystemVersion SET Database = 83 WHERE Database = 82;";
                dataManager.ExecuteSQLCommand(s);

                // Set whatever softwareEdition is, RC included, because no check comes before it.
                _isFixFPVFrequencyOrderNumberingTriggered = true;

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 82 to Version 83 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 83 to 84 with Version83ToVersion84.sql. Like the step before it, success sets
        /// _isFixFPVFrequencyOrderNumberingTriggered.
        /// </summary>
        public static bool UpgradeDatabaseVersion83ToVersion84(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version83ToVersion84.sql");

                var s = "UPDATE SystemVersion SET Database = 84 WHERE Database = 83;";
                dataManager.ExecuteSQLCommand(s);

                // A database upgraded from 82 to 84 in one run passes both assignments. One that
                // starts at 83 relies on this assignment alone.
                _isFixFPVFrequencyOrderNumberingTriggered = true;

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 83 to Version 84 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 84 to 85 with Version84ToVersion85.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion84ToVersion85(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version84ToVersion85.sql");

                var s = "UPDATE SystemVersion SET Database = 85 WHERE Database = 84;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 84 to Version 85 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 85 to 86 with Version85ToVersion86.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion85ToVersion86(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version85ToVersion86.sql");

                var s = "UPDATE SystemVersion SET Database = 86 WHERE Database = 85;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 85 to Version 86 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 86 to 87 with Version86ToVersion87.sql.
        /// </summary>
        public static bool UpgradeDatabaseVersion86ToVersion87(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version86ToVersion87.sql");

                var s = "UPDATE SystemVersion SET Database = 87 WHERE Database = 86;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 86 to Version 87 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Step 87 to 88, the last step here. After it succeeds, the row reads 88.
        /// </summary>
        public static bool UpgradeDatabaseVersion87ToVersion88(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version87ToVersion88.sql");

                // A database that started at 42 and passed every step in order ends here, with 46
                // single-version changes behind it.
                var s = "UPDATE SystemVersion SET Database = 88 WHERE Database = 87;";
                dataManager.ExecuteSQLCommand(s);

                return true;

            }
            catch (Exception e)
            {
                TorteRex.Logging.Logger.LogAndSend("Upgrade Database Version 87 to Version 88 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }
    }
}
