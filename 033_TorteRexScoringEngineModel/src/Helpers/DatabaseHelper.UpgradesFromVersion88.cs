/*
 * Moves a scoring database's schema forward one version at a time, from version 88 up to version
 * 134. Every step method runs the SQL script resource named for its step, then rewrites the
 * Database value in the SystemVersion table from the old number to the new one, and returns true.
 * Any exception in either stage is caught, logged with the database file name and turned into
 * false, so callers learn of a failure only through the return value. A few steps also take the
 * software edition and run edition-specific scripts. The 127-to-128 step also sets a shared static
 * flag.
 */
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model.Enums;
using System;
using System.IO.Compression;
using System.Security.Cryptography;

namespace TorteRex.ScoringEngine.Model.Helpers
{
    public static partial class DatabaseHelper
    {
        /// <summary>
        /// Upgrades a version 88 database to 89. The script runs first and the version number is
        /// written only after it returns. If the script throws, the UPDATE is never reached and the
        /// stored version still reads 88, so the step can be seen as not done.
        /// </summary>
        public static bool UpgradeDatabaseVersion88ToVersion89(DataManager dataManager)
        {
            // Catching Exception means no throw escapes this step. A caller chaining steps has to
            // check the bool result before it runs the 89-to-90 step.
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version88ToVersion89.sql");

                string sqlScript;

                // The WHERE filter makes the bump conditional: only a row still holding 88 becomes
                // 89. A row holding any other version is left unchanged.
                sqlScript = "UPDATE SystemVersion SET Database = 89 WHERE Database = 88;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                // dataManager is read again here to name the database file in the log. A null
                // dataManager would therefore throw from inside the catch instead of returning
                // false.
                Logger.LogAndSend("Upgrade Database Version 88 to Version 89 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 89 to 90. Traced: a database reading 89 runs Version89ToVersion90.sql, then
        /// the UPDATE matches 89 and stores 90. Calling it again would run the script again, but
        /// the UPDATE would find no row still at 89.
        /// </summary>
        public static bool UpgradeDatabaseVersion89ToVersion90(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version89ToVersion90.sql");

                string sqlScript;

                sqlScript = "UPDATE SystemVersion SET Database = 90 WHERE Database = 89;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                // The log title carries both version numbers, and exception.ToString adds the
                // exception type, message and stack trace. A failed step can therefore be told
                // apart from the others in the log.
                Logger.LogAndSend("Upgrade Database Version 89 to Version 90 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 90 to 91, in the same two stages. A true result only means both calls finished
        /// without throwing; this method does not look at how many rows the UPDATE changed.
        /// </summary>
        public static bool UpgradeDatabaseVersion90ToVersion91(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version90ToVersion91.sql");

                string sqlScript;

                // Written after the script so that the stored version never claims 91 while the
                // 90-to-91 script has failed.
                sqlScript = "UPDATE SystemVersion SET Database = 91 WHERE Database = 90;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 90 to Version 91 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 91 to 92. The script name follows the pattern "Version", old number, "To",
        /// "Version", new number, ".sql". For example 91 and 92 give Version91ToVersion92.sql,
        /// which ExecuteSQLScriptResource is asked to run.
        /// </summary>
        public static bool UpgradeDatabaseVersion91ToVersion92(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version91ToVersion92.sql");

                string sqlScript;

                sqlScript = "UPDATE SystemVersion SET Database = 92 WHERE Database = 91;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                // On failure the version stays at 91, and false tells the caller not to go on to
                // the 92-to-93 step.
                Logger.LogAndSend("Upgrade Database Version 91 to Version 92 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 92 to 93. The two stages are separate calls on dataManager, and this method
        /// does nothing itself to group them into one unit of work.
        /// </summary>
        public static bool UpgradeDatabaseVersion92ToVersion93(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version92ToVersion93.sql");

                string sqlScript;

                // A database at 92 becomes 93. One already at 93 or higher is not matched and
                // keeps its value.
                sqlScript = $"UPDATE SystemVersion SET Database = 93 WHERE Database = 92;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 92 to Version 93 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 93 to 94: runs Version93ToVersion94.sql, then changes the stored 93 to 94. If
        /// either call throws, the method logs and returns false.
        /// </summary>
        public static bool UpgradeDatabaseVersion93ToVersion94(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version93ToVersion94.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 94 WHERE Database = 93;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 93 to Version 94 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 94 to 95. Each step moves exactly one version because of the WHERE filter, so
        /// a database at 94 needs this step before the 95-to-96 step can match it.
        /// </summary>
        public static bool UpgradeDatabaseVersion94ToVersion95(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version94ToVersion95.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 95 WHERE Database = 94;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 94 to Version 95 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 95 to 96. Traced: Version95ToVersion96.sql runs against the database in
        /// dataManager, then 95 is replaced by 96 and true is returned.
        /// </summary>
        public static bool UpgradeDatabaseVersion95ToVersion96(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version95ToVersion96.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 96 WHERE Database = 95;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                // Only this log call runs on failure. The exception is not rethrown, so the
                // caller's own try blocks never see it.
                Logger.LogAndSend("Upgrade Database Version 95 to Version 96 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 96 to 97, in the same script-then-version order as the steps around it.
        /// </summary>
        public static bool UpgradeDatabaseVersion96ToVersion97(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version96ToVersion97.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 97 WHERE Database = 96;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 96 to Version 97 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 97 to 98. After it succeeds, the next step also needs the software edition,
        /// not only the DataManager.
        /// </summary>
        public static bool UpgradeDatabaseVersion97ToVersion98(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version97ToVersion98.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 98 WHERE Database = 97;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 97 to Version 98 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 98 to 99, the first step here that depends on the edition. It runs three
        /// stages: the common Version98ToVersion99.sql for every edition, then at most one edition
        /// script, then the version bump. A throw in any stage skips the rest and returns false.
        /// </summary>
        public static bool UpgradeDatabaseVersion98ToVersion99(DataManager dataManager, SoftwareEdition softwareEdition)
        {
            try
            {
                // The common script runs before the edition switch, so each edition script runs
                // against a database that the shared 98-to-99 changes have already reached.
                ExecuteSQLScriptResource(dataManager, "Version98ToVersion99.sql");

                // 2 - Edition Specific Update
                switch (softwareEdition)
                {
                    // RC gets its own extra script on top of the common one.
                    case SoftwareEdition.RC:
                        ExecuteSQLScriptResource(dataManager, "Version98ToVersion99RCUpdate.sql");
                        break;
                    // FPV gets its own extra script, chosen the same way as RC's.
                    case SoftwareEdition.FPV:
                        ExecuteSQLScriptResource(dataManager, "Version98ToVersion99FPVUpdate.sql");
                        break;
                    // MS gets its own extra script. The switch has no default, so any other
                    // edition value, such as MX, runs only the common script and still moves to
                    // 99.
                    case SoftwareEdition.MS:
                        ExecuteSQLScriptResource(dataManager, "Version98ToVersion99MSUpdate.sql");
                        break;
                }

                string sqlScript;

                // Written last, after the edition script, so a failing RC, FPV or MS script leaves
                // the stored version at 98.
                sqlScript = $"UPDATE SystemVersion SET Database = 99 WHERE Database = 98;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 98 to Version 99 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 99 to 100, with no edition parameter, so every edition takes the same path. A
        /// database at 99 runs Version99ToVersion100.sql and is then set to 100.
        /// </summary>
        public static bool UpgradeDatabaseVersion99ToVersion100(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version99ToVersion100.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 100 WHERE Database = 99;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 99 to Version 100 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 100 to 101: common script, then the conditional bump from 100 to 101.
        /// </summary>
        public static bool UpgradeDatabaseVersion100ToVersion101(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version100ToVersion101.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 101 WHERE Database = 100;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 100 to Version 101 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 101 to 102. The UPDATE text names both versions, so it cannot touch a database
        /// at any version other than 101.
        /// </summary>
        public static bool UpgradeDatabaseVersion101ToVersion102(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version101ToVersion102.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 102 WHERE Database = 101;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 101 to Version 102 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 102 to 103, following the same script-then-version pattern with a logged false
        /// on failure.
        /// </summary>
        public static bool UpgradeDatabaseVersion102ToVersion103(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version102ToVersion103.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 103 WHERE Database = 102;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 102 to Version 103 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 103 to 104. Traced: Version103ToVersion104.sql runs, the row holding 103
        /// becomes 104, and true comes back.
        /// </summary>
        public static bool UpgradeDatabaseVersion103ToVersion104(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version103ToVersion104.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 104 WHERE Database = 103;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 103 to Version 104 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 104 to 105. An exception from either the script or the UPDATE is logged under
        /// the title naming 104 and 105.
        /// </summary>
        public static bool UpgradeDatabaseVersion104ToVersion105(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version104ToVersion105.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 105 WHERE Database = 104;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 104 to Version 105 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 105 to 106, using one script and one conditional version update.
        /// </summary>
        public static bool UpgradeDatabaseVersion105ToVersion106(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version105ToVersion106.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 106 WHERE Database = 105;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 105 to Version 106 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 106 to 107. If the script throws, the version stays at 106 and the method
        /// returns false.
        /// </summary>
        public static bool UpgradeDatabaseVersion106ToVersion107(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version106ToVersion107.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 107 WHERE Database = 106;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 106 to Version 107 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 107 to 108. After it succeeds, the next step also takes the software edition.
        /// </summary>
        public static bool UpgradeDatabaseVersion107ToVersion108(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version107ToVersion108.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 108 WHERE Database = 107;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 107 to Version 108 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 108 to 109. The common script runs first for every edition. Then RC and FPV
        /// each pick one of two extra scripts by operating-system bitness, and the version bump
        /// comes last. With no default case, MS, MX and any other edition value run only the common
        /// script.
        /// </summary>
        public static bool UpgradeDatabaseVersion108ToVersion109(DataManager dataManager, SoftwareEdition softwareEdition)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version108ToVersion109.sql");

                switch (softwareEdition)
                {
                    case SoftwareEdition.RC:
                        // Environment.Is64BitOperatingSystem reports the operating system's
                        // bitness, not the process's. For example, a 32-bit process on a 64-bit OS
                        // still takes the x64 branch here.
                        if (Environment.Is64BitOperatingSystem)
                        {
                            ExecuteSQLScriptResource(dataManager, "Version108ToVersion109RCx64Update.sql");
                        }
                        else
                        {
                            // Reached by RC on a 32-bit operating system. Exactly one of the two
                            // RC scripts runs, never both.
                            ExecuteSQLScriptResource(dataManager, "Version108ToVersion109RCx32Update.sql");
                        }
                        break;
                    case SoftwareEdition.FPV:
                        // FPV makes the same x64 or x32 choice as RC but with its own pair of
                        // scripts. For example, FPV on a 64-bit OS runs the common script, then
                        // Version108ToVersion109FPVx64Update.sql, then the bump to 109.
                        if (Environment.Is64BitOperatingSystem)
                        {
                            ExecuteSQLScriptResource(dataManager, "Version108ToVersion109FPVx64Update.sql");
                        }
                        else
                        {
                            ExecuteSQLScriptResource(dataManager, "Version108ToVersion109FPVx32Update.sql");
                        }
                        break;
                }

                string sqlScript;

                // Placed after the switch, so a failing bitness-specific script leaves the stored
                // version at 108.
                sqlScript = $"UPDATE SystemVersion SET Database = 109 WHERE Database = 108;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 108 to Version 109 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 109 to 110, back to the single-script form with no edition parameter.
        /// </summary>
        public static bool UpgradeDatabaseVersion109ToVersion110(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version109ToVersion110.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 110 WHERE Database = 109;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 109 to Version 110 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 110 to 111: the script, then the conditional bump from 110 to 111.
        /// </summary>
        public static bool UpgradeDatabaseVersion110ToVersion111(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version110ToVersion111.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 111 WHERE Database = 110;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 110 to Version 111 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 111 to 112. true means both the script and the UPDATE returned without
        /// throwing.
        /// </summary>
        public static bool UpgradeDatabaseVersion111ToVersion112(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version111ToVersion112.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 112 WHERE Database = 111;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 111 to Version 112 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 112 to 113, in the same two stages, logged and returning false on any
        /// exception.
        /// </summary>
        public static bool UpgradeDatabaseVersion112ToVersion113(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version112ToVersion113.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 113 WHERE Database = 112;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 112 to Version 113 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 113 to 114. A database that is not at 113 keeps its version after the UPDATE.
        /// </summary>
        public static bool UpgradeDatabaseVersion113ToVersion114(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version113ToVersion114.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 114 WHERE Database = 113;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 113 to Version 114 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 114 to 115, one script followed by the version bump.
        /// </summary>
        public static bool UpgradeDatabaseVersion114ToVersion115(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version114ToVersion115.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 115 WHERE Database = 114;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 114 to Version 115 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 115 to 116. Traced: Version115ToVersion116.sql runs, then 115 is rewritten as
        /// 116.
        /// </summary>
        public static bool UpgradeDatabaseVersion115ToVersion116(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version115ToVersion116.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 116 WHERE Database = 115;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 115 to Version 116 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 116 to 117, with the same failure handling: log with the file name, return
        /// false.
        /// </summary>
        public static bool UpgradeDatabaseVersion116ToVersion117(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version116ToVersion117.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 117 WHERE Database = 116;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 116 to Version 117 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 117 to 118, running the matching script and then moving the stored version
        /// from 117 to 118.
        /// </summary>
        public static bool UpgradeDatabaseVersion117ToVersion118(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version117ToVersion118.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 118 WHERE Database = 117;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 117 to Version 118 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 118 to 119. If the script fails, the version is not touched and stays 118.
        /// </summary>
        public static bool UpgradeDatabaseVersion118ToVersion119(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version118ToVersion119.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 119 WHERE Database = 118;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 118 to Version 119 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 119 to 120, following the common script-then-version order.
        /// </summary>
        public static bool UpgradeDatabaseVersion119ToVersion120(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version119ToVersion120.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 120 WHERE Database = 119;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 119 to Version 120 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 120 to 121, one script and one conditional update.
        /// </summary>
        public static bool UpgradeDatabaseVersion120ToVersion121(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version120ToVersion121.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 121 WHERE Database = 120;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 120 to Version 121 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 121 to 122. After it succeeds, the next step takes the software edition.
        /// </summary>
        public static bool UpgradeDatabaseVersion121ToVersion122(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version121ToVersion122.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 122 WHERE Database = 121;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 121 to Version 122 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 122 to 123. Unlike the 98-to-99 step, the edition script here runs before the
        /// common script. For example, FPV runs Version122ToVersion123FPVUpdate.sql, then
        /// Version122ToVersion123.sql, then the bump, while every other edition runs only the
        /// common script and the bump.
        /// </summary>
        public static bool UpgradeDatabaseVersion122ToVersion123(DataManager dataManager, SoftwareEdition softwareEdition)
        {
            try
            {
                // Only FPV is tested, so RC, MS, MX and any other value skip straight to the
                // common script.
                if (softwareEdition == SoftwareEdition.FPV)
                {
                    ExecuteSQLScriptResource(dataManager, "Version122ToVersion123FPVUpdate.sql");
                }

                // Runs after the FPV script when that one applies. If the FPV script throws, this
                // script never runs and the version stays at 122.
                ExecuteSQLScriptResource(dataManager, "Version122ToVersion123.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 123 WHERE Database = 122;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 122 to Version 123 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 123 to 124, with a single script and no edition parameter.
        /// </summary>
        public static bool UpgradeDatabaseVersion123ToVersion124(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version123ToVersion124.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 124 WHERE Database = 123;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 123 to Version 124 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 124 to 125: script, then the conditional bump from 124 to 125.
        /// </summary>
        public static bool UpgradeDatabaseVersion124ToVersion125(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version124ToVersion125.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 125 WHERE Database = 124;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 124 to Version 125 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 125 to 126, logged under its own title if either stage throws.
        /// </summary>
        public static bool UpgradeDatabaseVersion125ToVersion126(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version125ToVersion126.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 126 WHERE Database = 125;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 125 to Version 126 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 126 to 127. After it succeeds, the next step also sets a static flag.
        /// </summary>
        public static bool UpgradeDatabaseVersion126ToVersion127(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version126ToVersion127.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 127 WHERE Database = 126;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 126 to Version 127 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 127 to 128. Besides the usual script and version bump, it sets the static
        /// _isMeasurementUnitsToMetersTriggered field. The method itself converts no values; it
        /// only records in that field that the conversion is due.
        /// </summary>
        public static bool UpgradeDatabaseVersion127ToVersion128(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version127ToVersion128.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 128 WHERE Database = 127;";

                dataManager.ExecuteSQLCommand(sqlScript);

                // convert Measurement Units to Meters
                _isMeasurementUnitsToMetersTriggered = true;

                // The flag is set only after both SQL stages succeed. If either throws, control
                // jumps to the catch and the flag keeps its earlier value. Because the class is
                // static, the flag is shared by every caller in the process, and this method only
                // ever sets it to true.
                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 127 to Version 128 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 128 to 129. As in the 122-to-123 step, the edition script comes first. Only MX
        /// has one here, so MX runs two scripts before the bump and every other edition runs one.
        /// </summary>
        public static bool UpgradeDatabaseVersion128ToVersion129(DataManager dataManager, SoftwareEdition softwareEdition)
        {
            try
            {
                // MX is tested on its own, so MS, RC and FPV skip the extra script at this step.
                if (softwareEdition == SoftwareEdition.MX)
                {
                    ExecuteSQLScriptResource(dataManager, "Version128ToVersion129MXUpdate.sql");
                }

                // Common script for every edition. For MX it runs after
                // Version128ToVersion129MXUpdate.sql has already succeeded.
                ExecuteSQLScriptResource(dataManager, "Version128ToVersion129.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 129 WHERE Database = 128;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 128 to Version 129 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 129 to 130, back to one script and no edition parameter.
        /// </summary>
        public static bool UpgradeDatabaseVersion129ToVersion130(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version129ToVersion130.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 130 WHERE Database = 129;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 129 to Version 130 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 130 to 131: the matching script, then the stored 130 becomes 131.
        /// </summary>
        public static bool UpgradeDatabaseVersion130ToVersion131(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version130ToVersion131.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 131 WHERE Database = 130;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 130 to Version 131 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 131 to 132. If the script throws, the stored version stays at 131 and the
        /// result is false.
        /// </summary>
        public static bool UpgradeDatabaseVersion131ToVersion132(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version131ToVersion132.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 132 WHERE Database = 131;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 131 to Version 132 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 132 to 133, in the same two stages with logged failure handling.
        /// </summary>
        public static bool UpgradeDatabaseVersion132ToVersion133(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version132ToVersion133.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 133 WHERE Database = 132;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogAndSend("Upgrade Database Version 132 to Version 133 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }

        /// <summary>
        /// Step from 133 to 134, the highest version these methods reach. Traced:
        /// Version133ToVersion134.sql runs, then the row holding 133 becomes 134 and true is
        /// returned.
        /// </summary>
        public static bool UpgradeDatabaseVersion133ToVersion134(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version133ToVersion134.sql");

                string sqlScript;

                sqlScript = $"UPDATE SystemVersion SET Database = 134 WHERE Database = 133;";

                dataManager.ExecuteSQLCommand(sqlScript);

                return true;
            }
            catch (Exception exception)
            {
                // The log title names 133 and 134. The database file name comes from dataManager,
                // as in every other step.
                Logger.LogAndSend("Upgrade Database Version 133 to Version 134 Error", exception.ToString(), databaseFileName: dataManager.DatabaseFileName);
                return false;
            }
        }
    }
}
