/*
 * Prepares and runs step-by-step upgrades of a SQLite scoring engine database. Before upgrading, a
 * caller can check that the drive holding the database has room, and can copy the file to a backup
 * folder. The backup name can carry a time stamp and the schema version read through DataManager.
 * Two one-off data fixes renumber FPV frequency order numbers per event and convert stored lengths
 * from feet to meters. Each UpgradeDatabaseVersionNToVersionN+1 method runs one embedded SQL
 * script, then moves SystemVersion.Database from N to N+1, so the steps are chained in ascending
 * order.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.Model.Helpers
{
    public static partial class DatabaseHelper
    {
        #region Database Upgrade Methodes

        /// <summary>
        /// <para>Checks if hard drive has 3 times as much free space as the database 
        /// file has bytes.</para>
        /// <para>Database file has to be in [fromDirectoryName] folder.</para>
        /// </summary>
        public static bool CheckHardDriveSpaceBeforeUpgrade
            (
            string fromDirectoryName, 
            string databaseFileName
            )
            {
            // Any exception yields false, not only a lack of space. For example, FileInfo.Length
            // throws when the file is missing, and DriveInfo throws on a bad root. A caller
            // therefore cannot tell "too little room" apart from "could not check".
            try
            {
            // The database file is expected directly inside fromDirectoryName. The size read below
            // is that file's length in bytes.
            var sqliteDatabaseFileName = Path.Combine
                (
                fromDirectoryName,
                databaseFileName
                );
            var fileInfo = new FileInfo(sqliteDatabaseFileName);
            var databaseFileSizeBytes = fileInfo.Length;
                
            // Free space is measured on the drive that holds fromDirectoryName, the source folder.
            // It is not measured on the folder a backup may later be written to.
            var driveInfo = new DriveInfo(Path.GetPathRoot(fromDirectoryName));

            // Worked example: a 200 MB database needs at least 600 MB available to pass. With 599
            // MB free the method returns false, and with exactly 600 MB it returns true.
            if(driveInfo.AvailableFreeSpace < (databaseFileSizeBytes * 3))
                {
                return false;
                }

            return true;
            }
            catch
                {
                return false;
                }
            }

        /// <summary>
        /// <para>Creates a backup of the database file from the [fromDirectoryName] folder
        /// in the [toDirectoryName] folder.</para>
        /// <para>The timestamp will be the current date and time.</para>
        /// </summary>
        public static bool CreateBackup
            (
            string fromDirectoryName, 
            string databaseFileName, 
            string toDirectoryName,
            bool stampDateTimePlusVersion
            )
            {
            // Every failure inside, including one raised by DataManager while reading the version,
            // is swallowed and reported only as false.
            try
                {
                var sqliteDatabaseFileName = Path.Combine
                    (
                    fromDirectoryName,
                    databaseFileName
                    );

                //check if database exist before backup
                var exists = File.Exists(sqliteDatabaseFileName);
                // When the source file is missing, the method returns false before the target
                // folder is created and before any DataManager is opened.
                if(!exists)
                    {
                    return false;
                    }

                // File.Copy does not create missing folders, so the backup folder is ensured
                // first.
                DatabaseHelper.EnsureFolderCreated(toDirectoryName);

                // When stampDateTimePlusVersion is false the timestamp stays empty. For
                // "Scoring.db" the backup is then named "Scoring.bak", and each such backup
                // replaces the previous one.
                var timestamp = String.Empty;

                if(stampDateTimePlusVersion)
                    {
                    // Adds "-" plus the local time as year, month, day, hour, minute and second.
                    // The hour uses hh, the 12-hour clock, and tt appends the AM/PM designator, so
                    // morning and afternoon times with the same digits still differ.
                    timestamp += String.Format
                        (
                        "-{0}",
                        DateTime.Now.ToString("yyyyMMddhhmmsstt")
                        );

                    // A DataManager is opened on the source database itself so the schema version
                    // recorded in that file goes into the name.
                    var dataManager = new DataManager(fromDirectoryName, databaseFileName);

                    var systemVersion = dataManager.GetSystemVersion();

                    // The SQLite connection pool is cleared after the version is read and before
                    // File.Copy runs below, so pooled connections from this read are released
                    // first.
                    dataManager.ClearSqliteConnectionPool();

                    // Adds "-v" plus the SystemVersion.Database value; a database at version 12
                    // gets "-v12" after the time part.
                    timestamp += String.Format
                        (
                        "-v{0}",
                        systemVersion.Database
                        );
                    }

                // The last three characters of the file name are dropped before the suffix and
                // ".bak" are added. "Scoring.db" becomes "Scoring" and, with the stamp,
                // "Scoring-<time>-v12.bak". A name shorter than three characters makes Substring
                // throw, which ends in false.
                var backupFileName =
                    String.Format
                        (
                        "{0}{1}.bak",
                        databaseFileName.Substring(0, databaseFileName.Length - 3),
                        timestamp
                        );

                // Overwrite is true, so a backup with the same name replaces the existing one.
                // This happens when no stamp is used, or when two stamped backups fall in the same
                // second at the same version.
                File.Copy
                    (
                    Path.Combine(fromDirectoryName, databaseFileName),
                    Path.Combine(toDirectoryName, backupFileName),
                    true
                    );

                // True means the copy finished; the copied bytes are not checked against the
                // source.
                return true;
                }
            catch
                {
                return false;
                }
            }

        /// <summary>
        /// Creates a directory for any folder path provided.
        /// </summary>
        public static void EnsureFolderCreated(string directoryName)
            {
            // CreateDirectory also creates any missing parent folders. When the folder already
            // exists, nothing is changed.
            if(!Directory.Exists(directoryName))
                {
                Directory.CreateDirectory(directoryName);
                }
            }

        /// <summary>
        /// Renumbers the FPV frequencies for each event under the event's LID, to make sure that 
        /// there is not a gap in the numbering. Gaps don't restict functionality but the frequency
        /// selection list in the Events edit page looks strange if the order is 2,4,5,9 
        /// (other than being more eay to follow and debug if the order is 1,2,3,4).
        /// </summary>
        public static void FixFPVFrequencyOrderNumbering(DataManager dataManager)
            {
            //get all FPV frequencies
            var frequencies = dataManager.GetEventFPVFrequencies();

            //get distinct event LIDs from the frequencies
            var eventLIDs = frequencies.Select(x => x.EventLID).Distinct().ToList();

            // One context is shared by all updates for all events and saved once at the end, so
            // every renumbering is written by a single SaveChanges call.
            using(var db = dataManager.CreateScoringEngineDBContext())
                {
                //renumber the frequencies per each event
                foreach(var eventLID in eventLIDs)
                    {
                    // Filtering and sorting run in memory over the list already fetched. OrderBy
                    // is stable, so frequencies with equal order numbers keep the order in which
                    // they were returned.
                    var eventListFreqs = frequencies
                        .Where(x => x.EventLID == eventLID)
                        .ToList()
                        .OrderBy(x => x.OrderNumber)
                        .ToList();

                    // The counter restarts at 1 for every event. An event whose frequencies were
                    // numbered 2, 4, 5, 9 ends up with 1, 2, 3, 4.
                    var counter = 1;

                    foreach(var eventListFreq in eventListFreqs)
                        {
                        // Every frequency is rewritten, even one whose number is already correct,
                        // such as an event already numbered 1, 2, 3.
                        eventListFreq.OrderNumber = counter;

                        // The shared context created above is passed in, and its SaveChanges
                        // follows the loops.
                        dataManager.UpdateEventFPVFrequency(eventListFreq, db);

                        counter++;
                    }
                    }

                // With no frequencies, eventLIDs is empty, no updates are made and SaveChanges
                // runs with nothing to write.
                db.SaveChanges();
                }
            }

        /// <summary>
        /// <para>This will convert all track length and section length values to meters if the 
        /// user hasn't made a Measurement Unit Type change to meters from the app interface.</para>
        /// </summary>
        public static void FixMeasurementUnitsToMeters(DataManager dataManager)
            {
            //If the user has already change the units to MeasurementUnitType.Meters 
            //from the management process don't need to fix again.
            if(dataManager.GetGeneralSetting().MeasurementUnitType == 
                TimingEngine.Enums.MeasurementUnitType.Meters)
                {
                // Returns early when the setting is already Meters, so values that were converted
                // through that setting are not multiplied again here.
                return;
                }

            // This method does not set MeasurementUnitType itself. While the setting stays on
            // another value, each call multiplies the stored lengths again.
            var tracks = dataManager.GetTracks();

            foreach(var track in tracks)
                {
                // 0.3048 is the number of meters in one foot. A track stored as 100 becomes 30.48,
                // and a second call would turn that into 9.290304.
                track.LengthMeters = track.LengthMeters
                    * 0.3048m;

                // Each track is saved with its own UpdateTrack call, so tracks already updated
                // keep the new value if a later update throws.
                dataManager.UpdateTrack(track);
                }

            var trackDecoders = dataManager.GetTrackDecoders();

            foreach(var trackDecoder in trackDecoders)
                {
                // The speed trap "before" length on each track decoder is converted with the same
                // feet-to-meters factor as the track lengths above.
                trackDecoder.SpeedTrapBeforeLengthMeters = 
                    trackDecoder.SpeedTrapBeforeLengthMeters
                    * 0.3048m;

                // Like the tracks, each decoder is saved one at a time; an exception here leaves
                // earlier decoders converted and later ones unchanged.
                dataManager.UpdateTrackDecoder(trackDecoder);
                }
            }

        #endregion

        #region Upgrade

        private static Assembly GetModelAssembly()
            {
            // Loads the assembly whose name is held in ASSEMBLY_NAME. The embedded SQL upgrade
            // scripts are read from it.
            return Assembly.Load(ASSEMBLY_NAME);
            }

        /// <summary>
        /// Reads one embedded SQL script as text and runs it on the database through the given
        /// DataManager. It has no catch of its own, so any failure reaches the calling upgrade
        /// step.
        /// </summary>
        private static void ExecuteSQLScriptResource
            (DataManager dataManager, string sqlScriptFileName)
            {
            string sql = String.Empty;

            var assembly = GetModelAssembly();

            // The resource name is the plain concatenation of SCRIPT_RESOURCE_LOCATION and the
            // file name, with no separator added here. Any separator must therefore already be
            // part of the constant.
            var path = SCRIPT_RESOURCE_LOCATION + sqlScriptFileName;

            // GetManifestResourceStream returns null when no resource has that name. The
            // StreamReader constructor then throws ArgumentNullException, which the upgrade step
            // catches and logs.
            using(Stream stream = assembly.GetManifestResourceStream(path))
                using(StreamReader reader = new StreamReader(stream))
                    {
                    // The whole script is read into one string, so every statement in it goes to
                    // the database in the single call below.
                    sql = reader.ReadToEnd();
                    }

            // The script runs before the version number is changed, so a script that throws leaves
            // SystemVersion.Database at its old value.
            dataManager.ExecuteSQLCommand(sql);
            }

        // Each step to upgrade the database version one step at a time is here.

        public static bool UpgradeDatabaseVersion1ToVersion2(DataManager dataManager)
            {
            // Runs the version 1 to 2 script, then records version 2. Both calls sit in one try,
            // so an exception from either one is logged and turned into false.
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version1ToVersion2.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 2 WHERE Database = 1;";

                // The WHERE clause only matches a database at version 1. On a database at any
                // other version this statement changes no row and still returns normally.
                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                // The full exception text and the database file name go to Logger.LogAndSend
                // before false is returned; the exception is not rethrown.
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 1 to Version 2 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                // False tells the caller to stop the chain here. The version then still reads 1
                // unless the script succeeded and only the version update failed.
                return false;
                }
            }

        /// <summary>
        /// Same pattern for 2 to 3: run Version2ToVersion3.sql, then set Database to 3 only where
        /// it is 2, logging and returning false on any exception.
        /// </summary>
        public static bool UpgradeDatabaseVersion2ToVersion3(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version2ToVersion3.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 3 WHERE Database = 2;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 2 to Version 3 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 3 to 4: the embedded Version3ToVersion4.sql runs first, and the version moves to 4
        /// only on a row still at 3.
        /// </summary>
        public static bool UpgradeDatabaseVersion3ToVersion4(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version3ToVersion4.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 4 WHERE Database = 3;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 3 to Version 4 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 4 to 5. The version update happens only after the script call returns without
        /// throwing, so a failed script keeps the database marked as version 4.
        /// </summary>
        public static bool UpgradeDatabaseVersion4ToVersion5(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version4ToVersion5.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 5 WHERE Database = 4;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 4 to Version 5 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 5 to 6 follows the same order: script first, then a version bump limited to rows at
        /// 5, with failures logged under the file name.
        /// </summary>
        public static bool UpgradeDatabaseVersion5ToVersion6(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version5ToVersion6.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 6 WHERE Database = 5;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 5 to Version 6 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 6 to 7. Calling it on a database that is not at version 6 still runs the script.
        /// The guarded UPDATE then leaves the version as it was.
        /// </summary>
        public static bool UpgradeDatabaseVersion6ToVersion7(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version6ToVersion7.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 7 WHERE Database = 6;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 6 to Version 7 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 7 to 8: runs Version7ToVersion8.sql and marks the database as version 8. Any
        /// exception is logged with its full text and reported as false.
        /// </summary>
        public static bool UpgradeDatabaseVersion7ToVersion8(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version7ToVersion8.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 8 WHERE Database = 7;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 7 to Version 8 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 8 to 9. The log title names both versions, which tells which step in the chain
        /// failed.
        /// </summary>
        public static bool UpgradeDatabaseVersion8ToVersion9(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version8ToVersion9.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 9 WHERE Database = 8;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 8 to Version 9 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 9 to 10: the script and version bump are two separate commands. A throw from the
        /// second leaves the script's changes applied with the version still at 9.
        /// </summary>
        public static bool UpgradeDatabaseVersion9ToVersion10(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version9ToVersion10.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 10 WHERE Database = 9;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 9 to Version 10 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 10 to 11. Its script resource must be embedded as Version10ToVersion11.sql under
        /// SCRIPT_RESOURCE_LOCATION, or reading it fails and false is returned.
        /// </summary>
        public static bool UpgradeDatabaseVersion10ToVersion11(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version10ToVersion11.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 11 WHERE Database = 10;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 10 to Version 11 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 11 to 12: same script-then-version sequence, with the version set to 12 only where
        /// it is 11.
        /// </summary>
        public static bool UpgradeDatabaseVersion11ToVersion12(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version11ToVersion12.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 12 WHERE Database = 11;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 11 to Version 12 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 12 to 13. Errors are logged and sent with the DataManager's database file name,
        /// then false is returned.
        /// </summary>
        public static bool UpgradeDatabaseVersion12ToVersion13(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version12ToVersion13.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 13 WHERE Database = 12;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 12 to Version 13 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 13 to 14: runs Version13ToVersion14.sql, then records version 14 on a database
        /// currently at 13.
        /// </summary>
        public static bool UpgradeDatabaseVersion13ToVersion14(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version13ToVersion14.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 14 WHERE Database = 13;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 13 to Version 14 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 14 to 15. True is returned only after both the script and the version update ran
        /// without an exception.
        /// </summary>
        public static bool UpgradeDatabaseVersion14ToVersion15(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version14ToVersion15.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 15 WHERE Database = 14;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 14 to Version 15 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 15 to 16: script, then a version bump guarded by Database = 15 so it cannot move
        /// any other version.
        /// </summary>
        public static bool UpgradeDatabaseVersion15ToVersion16(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version15ToVersion16.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 16 WHERE Database = 15;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 15 to Version 16 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 16 to 17. Like every step here, it touches only the SQL in its own script plus the
        /// single SystemVersion row at 16.
        /// </summary>
        public static bool UpgradeDatabaseVersion16ToVersion17(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version16ToVersion17.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 17 WHERE Database = 16;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 16 to Version 17 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 17 to 18: runs the embedded Version17ToVersion18.sql. It then sets Database to 18
        /// where it is 17, logging and returning false on failure.
        /// </summary>
        public static bool UpgradeDatabaseVersion17ToVersion18(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version17ToVersion18.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 18 WHERE Database = 17;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 17 to Version 18 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 18 to 19. Failure output is the full exception string, stack trace included, from
        /// ex.ToString().
        /// </summary>
        public static bool UpgradeDatabaseVersion18ToVersion19(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version18ToVersion19.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 19 WHERE Database = 18;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 18 to Version 19 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 19 to 20: same order of script then version number. A failure at either point ends
        /// the step with false.
        /// </summary>
        public static bool UpgradeDatabaseVersion19ToVersion20(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version19ToVersion20.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 20 WHERE Database = 19;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 19 to Version 20 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 20 to 21. The version moves to 21 only on a database whose version row still reads
        /// 20.
        /// </summary>
        public static bool UpgradeDatabaseVersion20ToVersion21(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version20ToVersion21.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 21 WHERE Database = 20;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 20 to Version 21 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 21 to 22: runs Version21ToVersion22.sql, then records version 22, logging any
        /// exception with the database file name.
        /// </summary>
        public static bool UpgradeDatabaseVersion21ToVersion22(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version21ToVersion22.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 22 WHERE Database = 21;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 21 to Version 22 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 22 to 23. A missing embedded script surfaces as an exception from the reader and is
        /// reported as false here.
        /// </summary>
        public static bool UpgradeDatabaseVersion22ToVersion23(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version22ToVersion23.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 23 WHERE Database = 22;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 22 to Version 23 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 23 to 24: script first, then the guarded version bump from 23 to 24.
        /// </summary>
        public static bool UpgradeDatabaseVersion23ToVersion24(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version23ToVersion24.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 24 WHERE Database = 23;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 23 to Version 24 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 24 to 25. As with the others, the exception is not rethrown; the caller sees only
        /// the false result.
        /// </summary>
        public static bool UpgradeDatabaseVersion24ToVersion25(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version24ToVersion25.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 25 WHERE Database = 24;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 24 to Version 25 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 25 to 26: runs Version25ToVersion26.sql and sets Database to 26 where it is 25.
        /// </summary>
        public static bool UpgradeDatabaseVersion25ToVersion26(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version25ToVersion26.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 26 WHERE Database = 25;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 25 to Version 26 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 26 to 27. The version bump is a separate statement after the script, limited to the
        /// row at 26.
        /// </summary>
        public static bool UpgradeDatabaseVersion26ToVersion27(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version26ToVersion27.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 27 WHERE Database = 26;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 26 to Version 27 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 27 to 28: same script-then-version pattern, with logging and false on any
        /// exception.
        /// </summary>
        public static bool UpgradeDatabaseVersion27ToVersion28(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version27ToVersion28.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 28 WHERE Database = 27;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 27 to Version 28 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 28 to 29. Running it twice on the same database re-runs its script. The second
        /// UPDATE matches no row, because the version is already 29.
        /// </summary>
        public static bool UpgradeDatabaseVersion28ToVersion29(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version28ToVersion29.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 29 WHERE Database = 28;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 28 to Version 29 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 29 to 30: runs Version29ToVersion30.sql, then records version 30 on a database at
        /// 29.
        /// </summary>
        public static bool UpgradeDatabaseVersion29ToVersion30(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version29ToVersion30.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 30 WHERE Database = 29;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 29 to Version 30 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 30 to 31. Failures are logged under a title naming versions 30 and 31 together with
        /// the database file name.
        /// </summary>
        public static bool UpgradeDatabaseVersion30ToVersion31(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version30ToVersion31.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 31 WHERE Database = 30;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 30 to Version 31 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 31 to 32: script, then a version update matched only by Database = 31.
        /// </summary>
        public static bool UpgradeDatabaseVersion31ToVersion32(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version31ToVersion32.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 32 WHERE Database = 31;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 31 to Version 32 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 32 to 33. True only after both commands complete; any exception yields a log entry
        /// and false.
        /// </summary>
        public static bool UpgradeDatabaseVersion32ToVersion33(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version32ToVersion33.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 33 WHERE Database = 32;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 32 to Version 33 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 33 to 34: runs the embedded Version33ToVersion34.sql and moves the version from 33
        /// to 34.
        /// </summary>
        public static bool UpgradeDatabaseVersion33ToVersion34(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version33ToVersion34.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 34 WHERE Database = 33;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 33 to Version 34 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 34 to 35. The script runs before the version bump, so a throwing script leaves the
        /// database marked as 34.
        /// </summary>
        public static bool UpgradeDatabaseVersion34ToVersion35(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version34ToVersion35.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 35 WHERE Database = 34;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 34 to Version 35 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 35 to 36: same pattern, setting Database to 36 only where it is 35.
        /// </summary>
        public static bool UpgradeDatabaseVersion35ToVersion36(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version35ToVersion36.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 36 WHERE Database = 35;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 35 to Version 36 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 36 to 37. Its script must exist as Version36ToVersion37.sql in the model assembly's
        /// resources.
        /// </summary>
        public static bool UpgradeDatabaseVersion36ToVersion37(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version36ToVersion37.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 37 WHERE Database = 36;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 36 to Version 37 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 37 to 38: runs the script, then records version 38, logging and returning false on
        /// failure.
        /// </summary>
        public static bool UpgradeDatabaseVersion37ToVersion38(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version37ToVersion38.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 38 WHERE Database = 37;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 37 to Version 38 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 38 to 39. The version update is guarded by Database = 38 and changes no row at any
        /// other version.
        /// </summary>
        public static bool UpgradeDatabaseVersion38ToVersion39(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version38ToVersion39.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 39 WHERE Database = 38;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 38 to Version 39 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 39 to 40: script then version bump, with the full exception text logged on any
        /// error.
        /// </summary>
        public static bool UpgradeDatabaseVersion39ToVersion40(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version39ToVersion40.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 40 WHERE Database = 39;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 39 to Version 40 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 40 to 41. Runs Version40ToVersion41.sql and moves SystemVersion.Database from 40 to
        /// 41.
        /// </summary>
        public static bool UpgradeDatabaseVersion40ToVersion41(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version40ToVersion41.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 41 WHERE Database = 40;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 40 to Version 41 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        /// <summary>
        /// Step 41 to 42, the highest step in this group: runs Version41ToVersion42.sql and records
        /// version 42. Failure is logged and returned as false like the earlier steps.
        /// </summary>
        public static bool UpgradeDatabaseVersion41ToVersion42(DataManager dataManager)
            {
            try
                {
                ExecuteSQLScriptResource(dataManager, "Version41ToVersion42.sql");

                var sqlUpgradeCommand =
                "UPDATE SystemVersion SET Database = 42 WHERE Database = 41;";

                dataManager.ExecuteSQLCommand(sqlUpgradeCommand);

                return true;
                }
            catch(Exception ex)
                {
                Logger.LogAndSend
                    (
                    "Upgrade Database Version 41 to Version 42 Error",
                    ex.ToString(),
                    databaseFileName: dataManager.DatabaseFileName
                    );

                return false;
                }
            }

        #endregion
        }
    }
