/*
 * Creates the database file on disk from an embedded copy, fills in default rows for each settings
 * group, and upgrades the schema one version at a time. EnsureCreated copies the embedded .db
 * resource only when no file exists yet. EnsureSettingsCreated creates only the settings groups
 * that DataManager reports as missing. EnsureUpdated loops while DataManager says the version is
 * out of date. Each pass backs up the file, reads SystemVersion.Database and calls the matching
 * step method. Each step method runs an embedded SQL script and then raises the stored version by
 * one, and returns false on failure, which ends the loop.
 */
using TorteRex.RaceVision.Model.Enums;
using TorteRex.Logging;
using System;
using System.IO;
using System.Reflection;

namespace TorteRex.RaceVision.Model.Helpers
{
    public static class DatabaseHelper
    {
        /// <summary>
        /// Assembly name that GetModelAssembly loads, and from which both the database file and the
        /// SQL scripts are read as manifest resources.
        /// </summary>
        private const string ASSEMBLY_NAME = "TorteRex.RaceVision.Model";

        /// <summary>
        /// Prefix for script resource names. For example, "Version1ToVersion2.sql" becomes
        /// "TorteRex.RaceVision.Model.Scripts.Version1ToVersion2.sql".
        /// </summary>
        private const string SCRIPT_RESOURCE_LOCATION = "TorteRex.RaceVision.Model.Scripts.";

        /// <summary>
        /// Returns true at once if the file exists. Otherwise it copies the embedded database into
        /// place. Any failure returns false rather than throwing.
        /// </summary>
        public static bool EnsureCreated(string directoryName, string databaseFileName)
        {
            // An existing file counts as created whatever it holds. Its content and version are
            // left for EnsureUpdated to deal with.
            if (File.Exists(Path.Combine(directoryName, databaseFileName)))
            {
                return true;
            }

            try
            {
                if (!Directory.Exists(directoryName))
                {
                    // File.OpenWrite throws when the folder is missing, so the folder must exist
                    // before the copy.
                    Directory.CreateDirectory(directoryName);
                }

                var modelAssembly = GetModelAssembly();

                using (var resourceStream = modelAssembly.GetManifestResourceStream("TorteRex.RaceVision.Model.Database.RaceVision.db"))
                {
                    // GetManifestResourceStream returns null for an unknown name. Throwing here
                    // sends control to the catch, so the method returns false.
                    if (resourceStream == null)
                    {
                        throw new Exception($"Database resource TorteRex.RaceVision.Model.Database.RaceVision.db not found");
                    }

                    // The file was absent at the check above, so OpenWrite creates it new and the
                    // copy fills it from the start.
                    using (var fileStream = File.OpenWrite(Path.Combine(directoryName, databaseFileName)))
                    {
                        resourceStream.CopyTo(fileStream);
                    }
                }

                return true;
            }
            catch
            {
                // A copy that fails part way leaves no incomplete file for the next call to accept.
                try
                {
                    // A failed delete is swallowed, so the method still reports false instead of
                    // throwing.
                    File.Delete(Path.Combine(directoryName, databaseFileName));
                }
                catch
                {
                }

                return false;
            }
        }

        /// <summary>
        /// Each of the seven settings groups is checked on its own. Only a group whose getter
        /// returns null gets a row, and existing rows are never overwritten, so repeated calls add
        /// nothing. Exceptions from DataManager are not caught here. All arguments are positional,
        /// so their meaning comes from the parameter order of each Create method.
        /// </summary>
        public static void EnsureSettingsCreated(DataManager dataManager)
        {
            if (dataManager.GetGeneralSetting() == null)
            {
                // The colors here are eight-digit hex strings with alpha first, for example
                // "#FF1D8FB8".
                dataManager.CreateGeneralSetting(
                    RaceVisionMode.PracticeRace,
                    false,
                    null,
                    LogoPosition.None,
                    LogoAlignment.Center,
                    "#FF1D8FB8",
                    "#FFFFFFFF",
                    "#FF1D8FB8",
                    "#FFFFFFFF",
                    10,
                    null);
            }

            if (dataManager.GetPitTimingSetting() == null)
            {
                dataManager.CreatePitTimingSetting(
                    10,
                    10,
                    null);
            }

            if (dataManager.GetPracticeSetting() == null)
            {
                dataManager.CreatePracticeSetting(
                    PracticeDisplayMode.Cards,
                    1,
                    false,
                    30,
                    10,
                    null);
            }

            if (dataManager.GetRaceSetting() == null)
            {
                dataManager.CreateRaceSetting(
                    true,
                    true,
                    30,
                    10,
                    null);
            }

            if (dataManager.GetServiceSetting() == null)
            {
                dataManager.CreateServiceSetting(
                    null,
                    null,
                    false,
                    60,
                    false,
                    null);
            }

            if (dataManager.GetTimingColorSetting() == null)
            {
                // Unlike the general setting, most colors here are six-digit hex strings with no
                // alpha part.
                dataManager.CreateTimingColorSetting(
                    1,
                    "#008000",
                    2,
                    "#FF0000",
                    "#FFFFFF",
                    "#DD7777",
                    "#FFFF00",
                    "#FF9999",
                    "#FFA500",
                    "#90EE90",
                    "#FFC0CB",
                    "#90EE90",
                    "#FFDF00",
                    "#FFDF00",
                    "#66FF00",
                    "#F88FFF",
                    "#FF9900",
                    "#FFFF00",
                    "#D3D3D3",
                    null);
            }

            if (dataManager.GetTimingColumnSetting() == null)
            {
                // The numbers 0 through 75 appear in order, and each has a bool after it except 1
                // and 2. Two more bools and a null follow the last pair. Because the call is
                // positional, adding or removing one value shifts every later argument.
                dataManager.CreateTimingColumnSetting(
                    0, true,
                    1,
                    2,
                    3, false,
                    4, false,
                    5, false,
                    6, false,
                    7, true,
                    8, true,
                    9, true,
                    10, true,
                    11, false,
                    12, false,
                    13, false,
                    14, false,
                    15, false,
                    16, false,
                    17, false,
                    18, false,
                    19, false,
                    20, false,
                    21, false,
                    22, false,
                    23, false,
                    24, false,
                    25, false,
                    26, false,
                    27, false,
                    28, false,
                    29, false,
                    30, false,
                    31, false,
                    32, false,
                    33, false,
                    34, false,
                    35, false,
                    36, false,
                    37, false,
                    38, false,
                    39, false,
                    40, false,
                    41, false,
                    42, false,
                    43, false,
                    44, false,
                    45, false,
                    46, false,
                    47, false,
                    48, false,
                    49, false,
                    50, false,
                    51, false,
                    52, false,
                    53, false,
                    54, false,
                    55, false,
                    56, true,
                    57, true,
                    58, true,
                    59, true,
                    60, true,
                    61, false,
                    62, true,
                    63, true,
                    64, false,
                    65, true,
                    66, true,
                    67, true,
                    68, true,
                    69, false,
                    70, false,
                    71, false,
                    72, false,
                    73, false,
                    74, false,
                    75, true,
                    false,
                    true,
                    null);
            }
        }
        
        /// <summary>
        /// The loop checks the version again after every step, and each successful step raises it
        /// by one. For example, a version 3 database takes five passes through steps 3, 4, 5, 6 and
        /// 7 to reach 8. Exceptions from IsDatabaseVersionOutOfDate happen outside the try and so
        /// reach the caller.
        /// </summary>
        public static bool EnsureUpdated(DataManager dataManager)
        {
            while (dataManager.IsDatabaseVersionOutOfDate())
            {
                try
                {
                    // A backup is taken before every step, so each version passed through leaves
                    // its own copy tagged with its version. The result is not checked, so a failed
                    // backup does not stop the upgrade.
                    CreateBackup(dataManager);

                    // The version is read again on every pass because the previous step has just
                    // changed it.
                    var systemVersion = dataManager.GetSystemVersion();

                    bool upgradeSuccessful = false;

                    switch (systemVersion.Database)
                    {
                        case 1:
                        {
                            upgradeSuccessful = UpgradeDatabaseVersion1ToVersion2(dataManager);

                            break;
                        }
                        case 2:
                        {
                            upgradeSuccessful = UpgradeDatabaseVersion2ToVersion3(dataManager);

                            break;
                        }
                        case 3:
                        {
                            upgradeSuccessful = UpgradeDatabaseVersion3ToVersion4(dataManager);

                            break;
                        }
                        case 4:
                        {
                            upgradeSuccessful = UpgradeDatabaseVersion4ToVersion5(dataManager);

                            break;
                        }
                        case 5:
                        {
                            upgradeSuccessful = UpgradeDatabaseVersion5ToVersion6(dataManager);

                            break;
                        }
                        case 6:
                        {
                            upgradeSuccessful = UpgradeDatabaseVersion6ToVersion7(dataManager);

                            break;
                        }
                        case 7:
                        {
                            upgradeSuccessful = UpgradeDatabaseVersion7ToVersion8(dataManager);

                            break;
                        }
                        default:
                        {
                            upgradeSuccessful = true;

                            break;
                        }
                    }

                    // A failed step stops the whole upgrade at the current version. Steps that
                    // already succeeded stay applied.
                    if (!upgradeSuccessful)
                    {
                        return false; 
                    }
                }
                catch
                {
                    // Exceptions here, for example from GetSystemVersion, return false without
                    // being logged. Only the step methods log their own failures.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the live database into a Backups subfolder, adding a time stamp and the current
        /// version to the name. Returns false if the file is missing or any step throws.
        /// </summary>
        public static bool CreateBackup(DataManager dataManager)
        {
            try
            {
                if (!File.Exists(Path.Combine(dataManager.DirectoryName, dataManager.DatabaseFileName)))
                {
                    return false;
                }

                EnsureBackupFolderCreated(dataManager.DirectoryName);

                var backupFileNameSuffix = string.Empty;

                // The format uses hh, a 12-hour clock, with tt for the current culture's AM/PM
                // designator. Two backups made in the same second get the same name, and the later
                // one replaces the earlier.
                backupFileNameSuffix += $"-{DateTime.Now:yyyyMMddhhmmsstt}";

                var systemVersion = dataManager.GetSystemVersion();

                backupFileNameSuffix += $"-v{systemVersion.Database}";

                // The last three characters are cut off so the suffix goes before the extension.
                // For example, "RaceVision.db" at version 3 becomes
                // "RaceVision-<timestamp>-v3.db". A file name shorter than three characters
                // throws, which makes the method return false.
                var backupFileName = $"{dataManager.DatabaseFileName.Substring(0, dataManager.DatabaseFileName.Length - 3)}{backupFileNameSuffix}.db";
                
                // The final argument, true, lets File.Copy overwrite an existing backup with the
                // same name.
                File.Copy(Path.Combine(dataManager.DirectoryName, dataManager.DatabaseFileName), Path.Combine(Path.Combine(dataManager.DirectoryName, "Backups"), backupFileName), true);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Safe to call on every backup. The folder is created only the first time.
        /// </summary>
        public static void EnsureBackupFolderCreated(string directoryName)
        {
            if(!Directory.Exists(Path.Combine(directoryName, "Backups")))
            {
                Directory.CreateDirectory(Path.Combine(directoryName, "Backups"));
            }
        }

        static Assembly GetModelAssembly()
        {
            // The assembly is looked up by its name on every call; no reference to it is kept.
            return Assembly.Load(ASSEMBLY_NAME);
        }

        /// <summary>
        /// Reads the whole script into one string and hands it to DataManager as a single command.
        /// If the resource is missing, the null stream makes the StreamReader constructor throw,
        /// and the calling step method catches that.
        /// </summary>
        static void ExecuteSQLScriptResource(DataManager dataManager, string sqlScriptFileName)
        {
            var sql = string.Empty;

            var modelAssembly = GetModelAssembly();

            string resourceLocation = SCRIPT_RESOURCE_LOCATION + sqlScriptFileName;

            using (Stream resourceStream = modelAssembly.GetManifestResourceStream(resourceLocation))
            using (StreamReader streamReader = new StreamReader(resourceStream))
            {
                sql = streamReader.ReadToEnd();
            }

            // Runs only after the resource streams are disposed, so no file handles stay open
            // while the SQL executes.
            dataManager.ExecuteSQLCommand(sql);
        }

        /// <summary>
        /// Each step runs its script and then sets the version. It returns true only when both
        /// commands complete. Any exception is logged and turned into false, which EnsureUpdated
        /// treats as a stop.
        /// </summary>
        public static bool UpgradeDatabaseVersion1ToVersion2(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version1ToVersion2.sql");

                // The WHERE clause matches only a row still at version 1, so running this again
                // after the version has changed updates nothing.
                var sql = $"UPDATE SystemVersion SET Database = 2 WHERE Database = 1;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (System.Exception ex)
            {
                // The full exception text goes to the logger, because EnsureUpdated passes on only
                // a false result.
                Logger.LogAndSend("Upgrade Database Version 1 to Version 2 Error", ex.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Same steps as the previous method, moving from version 2 to version 3.
        /// </summary>
        public static bool UpgradeDatabaseVersion2ToVersion3(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version2ToVersion3.sql");

                var sql = $"UPDATE SystemVersion SET Database = 3 WHERE Database = 2;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (System.Exception ex)
            {
                Logger.LogAndSend("Upgrade Database Version 2 to Version 3 Error", ex.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Moves from version 3 to version 4 using the matching script.
        /// </summary>
        public static bool UpgradeDatabaseVersion3ToVersion4(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version3ToVersion4.sql");

                var sql = $"UPDATE SystemVersion SET Database = 4 WHERE Database = 3;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (System.Exception ex)
            {
                Logger.LogAndSend("Upgrade Database Version 3 to Version 4 Error", ex.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }
        /// <summary>
        /// Moves from version 4 to version 5. The version bump runs only if the script does not
        /// throw.
        /// </summary>
        public static bool UpgradeDatabaseVersion4ToVersion5(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version4ToVersion5.sql");

                var sql = $"UPDATE SystemVersion SET Database = 5 WHERE Database = 4;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (System.Exception ex)
            {
                Logger.LogAndSend("Upgrade Database Version 4 to Version 5 Error", ex.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Moves from version 5 to version 6.
        /// </summary>
        public static bool UpgradeDatabaseVersion5ToVersion6(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version5ToVersion6.sql");

                var sql = $"UPDATE SystemVersion SET Database = 6 WHERE Database = 5;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (System.Exception ex)
            {
                Logger.LogAndSend("Upgrade Database Version 5 to Version 6 Error", ex.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Moves from version 6 to version 7.
        /// </summary>
        public static bool UpgradeDatabaseVersion6ToVersion7(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version6ToVersion7.sql");

                var sql = $"UPDATE SystemVersion SET Database = 7 WHERE Database = 6;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (System.Exception ex)
            {
                Logger.LogAndSend("Upgrade Database Version 6 to Version 7 Error", ex.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// This is the last step the switch in EnsureUpdated calls. On success the stored version
        /// reads 8.
        /// </summary>
        public static bool UpgradeDatabaseVersion7ToVersion8(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, "Version7ToVersion8.sql");

                var sql = $"UPDATE SystemVersion SET Database = 8 WHERE Database = 7;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (System.Exception ex)
            {
                Logger.LogAndSend("Upgrade Database Version 7 to Version 8 Error", ex.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }
    }
}
