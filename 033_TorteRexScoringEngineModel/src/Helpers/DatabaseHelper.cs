/*
 * Creates a scoring database file by copying a database image embedded in the model assembly, then
 * fills each settings table that has no row with default values chosen by software edition.
 * EnsureCreated does nothing and reports success when the file already exists. Otherwise it copies
 * the image and calls the path-based EnsureSettingsCreated, which builds a DataManager, passes it
 * to the seeding overload and clears the SQLite connection pool afterwards. The seeding overload
 * reads each setting first and creates it only when the read returns null, so running it again
 * adds no rows and keeps any values already stored. The static trigger flags are exposed through
 * read-only getters.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.Model;


namespace TorteRex.ScoringEngine.Model.Helpers
{
    public static partial class DatabaseHelper
    {
        private const String ASSEMBLY_NAME = "TorteRex.ScoringEngine.Model";
        /// <summary>
        /// Prefix for manifest resource names; it ends in a dot so a script file name can be
        /// appended directly to form a full resource name.
        /// </summary>
        private const String SCRIPT_RESOURCE_LOCATION = "TorteRex.ScoringEngine.Model.Scripts.";
        /// <summary>
        /// Each trigger flag starts false and has only a getter below, so code outside this class
        /// can read the flags but cannot set them.
        /// </summary>
        private static Boolean _isFixFPVFrequencyOrderNumberingTriggered = false;
        private static Boolean _isResyncCloudTriggered = false;
        private static Boolean _isResyncCloudTrackDecodersTriggered = false;
        private static Boolean _isResyncCloudRacesTriggered = false;
        private static Boolean _isResyncCloudTopQualifyingListsTriggered = false;
        private static Boolean _isResyncCloudRaceResultsTriggered = false;
        private static Boolean _isMeasurementUnitsToMetersTriggered = false;

        /// <summary>
        /// Each Is...Triggered property returns its backing static field as it stands, with no
        /// locking around the read.
        /// </summary>
        public static Boolean IsFixFPVFrequencyOrderNumberingTriggered
        {
            get
            {
                return _isFixFPVFrequencyOrderNumberingTriggered;
            }
        }

        public static Boolean IsResyncCloudTriggered
        {
            get
            {
                return _isResyncCloudTriggered;
            }
        }

        public static Boolean IsResyncCloudTrackDecodersTriggered
        {
            get
            {
                return _isResyncCloudTrackDecodersTriggered;
            }
        }

        public static Boolean IsResyncCloudRacesTriggered
        {
            get
            {
                return _isResyncCloudRacesTriggered;
            }
        }

        public static Boolean IsResyncCloudTopQualifyingListsTriggered
        {
            get
            {
                return _isResyncCloudTopQualifyingListsTriggered;
            }
        }

        public static Boolean IsResyncCloudRaceResultsTriggered
        {
            get
            {
                return _isResyncCloudRaceResultsTriggered;
            }
        }

        public static Boolean IsMeasurementUnitsToMetersTriggered
        {
            get
            {
                return _isMeasurementUnitsToMetersTriggered;
            }
        }

        /// <summary>
        /// Returns true when the file exists or was created and seeded, and false on any failure.
        /// isChildDatabase and driverDisplayType are used only by the general setting row.
        /// softwareEdition picks edition-specific defaults in several tables.
        /// </summary>
        public static Boolean EnsureCreated(String directoryName, String databaseFileName, SoftwareEdition softwareEdition, Boolean isChildDatabase, DriverDisplayType driverDisplayType)
        {
            // An existing file counts as success even if it is empty or lacks settings rows. It is
            // never overwritten, and this path does no seeding, so seeding an older file needs a
            // separate call to EnsureSettingsCreated.
            if (File.Exists(Path.Combine(directoryName, databaseFileName)))
            {
                return true;
            }

            // Every failure, from creating the directory through seeding settings, is reduced to
            // false with no detail. A failure after the copy removes the new file where it can, so
            // the next call creates and seeds it again.
            try
            {
                if (!Directory.Exists(directoryName))
                {
                    // CreateDirectory also creates any missing parent folders in directoryName.
                    Directory.CreateDirectory(directoryName);
                }

                // The embedded image is looked up by its full manifest resource name, and a null
                // stream means no resource has that name.
                using (Stream? databaseStream = DatabaseHelper.GetModelAssembly().GetManifestResourceStream("TorteRex.ScoringEngine.Model.Database.ScoringEngine.db"))
                {
                    if (databaseStream == null)
                    {
                        // Throwing here sends a missing resource into the catch below, so the
                        // caller sees false. No file has been written yet at this point.
                        throw new Exception("Database resource TorteRex.ScoringEngine.Model.Database.ScoringEngine.db not found");
                    }

                    // File.OpenWrite creates the file. The existence check above means no older
                    // content is opened here.
                    using (Stream fileStream = File.OpenWrite(Path.Combine(directoryName, databaseFileName)))
                    {
                        // Both using blocks close before seeding starts, so the copied bytes are
                        // flushed and the file handle is released before DataManager opens the
                        // same file.
                        databaseStream.CopyTo(fileStream);
                    }
                }

                // Seeding runs only for a newly copied file. If it throws, the catch removes the
                // half-seeded file, so a later call starts again from a fresh copy.
                DatabaseHelper.EnsureSettingsCreated(directoryName, databaseFileName, softwareEdition, isChildDatabase, driverDisplayType);

                return true;
            }
            catch (Exception)
            {
                // The cleanup delete has its own empty catch, so a second failure, such as a file
                // still in use, cannot escape. The method still returns false, and the partial
                // file may stay on disk.
                try
                {
                    File.Delete(Path.Combine(directoryName, databaseFileName));
                }
                catch (Exception)
                {
                }

                return false;
            }
        }

        /// <summary>
        /// Builds its own data manager for the file and clears the connection pool when seeding
        /// ends, also when seeding throws, so no connection stays open on the file.
        /// </summary>
        public static void EnsureSettingsCreated(String directoryName, String databaseFileName, SoftwareEdition softwareEdition, Boolean isChildDatabase, DriverDisplayType driverDisplayType)
        {
            DataManager dataManager = new DataManager(directoryName, databaseFileName);
            try
            {
                DatabaseHelper.EnsureSettingsCreated(dataManager, softwareEdition, isChildDatabase, driverDisplayType);
            }
            finally
            {
                dataManager.ClearSqliteConnectionPool();
            }
        }

        /// <summary>
        /// Every block follows the same get-then-create pattern, so only missing settings are
        /// added. A database that already holds, say, a general setting keeps it untouched even
        /// when softwareEdition would pick other values. A database with no settings at all gets a
        /// default row in every table.
        /// </summary>
        public static void EnsureSettingsCreated(DataManager dataManager, SoftwareEdition softwareEdition, Boolean isChildDatabase, DriverDisplayType driverDisplayType)
        {
            if (dataManager.GetCalneVoSetting() == null)
            {
                dataManager.CreateCalneVoSetting(false, null, true, true, null);
            }

            if (dataManager.GetAnnouncerSetting() == null)
            {
                // Races announce car numbers with phonetic names by default. Only the FPV edition
                // switches to transponder video frequency with phonetic names.
                RaceInformationRaceOrderAnnouncedType raceInformationRaceOrderAnnouncedType = RaceInformationRaceOrderAnnouncedType.CarNumbersAndPhoneticNames;

                if (softwareEdition == SoftwareEdition.FPV)
                {
                    raceInformationRaceOrderAnnouncedType = RaceInformationRaceOrderAnnouncedType.TransponderVideoFrequencyAndPhoneticNames;
                }

                dataManager.CreateAnnouncerSetting(true, 100, null, 0, true, false, 5, false, true, PracticeDriverCheckInType.PhoneticNameOrUnknown, false, PracticeDriverAnnouncedEachLapType.PhoneticNameOrUnknown, true, false, true, true, JokerLaneAnnouncementType.Joker, false, 1, false, RaceInformationAnnouncementType.RaceNumberClassNameHeatNumber, false, raceInformationRaceOrderAnnouncedType, true, RaceDriverCheckInType.PhoneticName, false, true, 5, true, false, 10, 5, true, true, false, 1, false, false, 1, false, 10, false, false, true, JokerLaneAnnouncementType.Joker, false, 3, 1, 45, false, false, false, false, RaceLapTrafficAnnouncedType.PhoneticName, false, 3, false, 2, false, false, 10, false, 1, false, false, false, false, String.Empty, false, String.Empty, false, String.Empty, null);
            }

            if (dataManager.GetBroadcastSetting() == null)
            {
                // Only FIM passes true as the second argument. Every other edition, including
                // values not listed, gets the same row: true, false, 1000.
                switch (softwareEdition)
                {
                    case SoftwareEdition.DRONE:
                        {
                            dataManager.CreateBroadcastSetting(true, false, 1000, null);
                            break;
                        }
                    case SoftwareEdition.FIM:
                        {
                            dataManager.CreateBroadcastSetting(true, true, 1000, null);
                            break;
                        }
                    case SoftwareEdition.FPV:
                    case SoftwareEdition.KART:
                    case SoftwareEdition.MOTO:
                    case SoftwareEdition.RC:
                    case SoftwareEdition.SCALEDRAG:
                    case SoftwareEdition.DRAG:
                    default:
                        {
                            dataManager.CreateBroadcastSetting(true, false, 1000, null);
                            break;
                        }
                }
            }

            if (dataManager.GetAlvedorBroadcastSetting() == null)
            {
                dataManager.CreateAlvedorBroadcastSetting(true, 1, true, false, false, null, null);
            }

            if (dataManager.GetDataSetting() == null)
            {
                // The Desktop path is resolved for the account running the seeding when the row is
                // created and is stored as a fixed string, so a later change of user or folder
                // does not update it.
                dataManager.CreateDataSetting(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), null);
            }

            if (dataManager.GetDeviceCenterSetting() == null)
            {
                dataManager.CreateDeviceCenterSetting(false, true, 1, 1, "TorteRex", 1, true, 30, false, 50001, false, 50003, 1, 20, 30, 20, 40, 15, 40, 40, 60, 60, false, null, false, null, false, null, 0.0M, 13000, false, DeviceCenter.LorreFen.Objects.Enums.LorreFenOutputLocationType.Poll, 1, null, "torterex.json", 3, false, null, 0, 4000, 30000, null);
            }

            if (dataManager.GetFlagtronicsSetting() == null)
            {
                dataManager.CreateFlagtronicsSetting(false, TrackDirectorConnectionType.Ethernet, null, null, null, true, null);
            }

            if (dataManager.GetGeneralSetting() == null)
            {
                // The seven calls differ only in VehicleType and MeasurementUnitType. DRONE, MOTO,
                // RC and unlisted editions use Car and Miles, FPV uses Drone and Miles, FIM uses
                // Bike and Miles, KART uses Kart and Miles, and SCALEDRAG and DRAG use Car and
                // Inches. The default label sits beside RC, and its position among the cases does
                // not change which values reach it.
                switch (softwareEdition)
                {
                    case SoftwareEdition.DRONE:
                        {
                            dataManager.CreateGeneralSetting(isChildDatabase, null, null, null, null, null, null, true, SearchBehaviorType.Find, SwitchRoundBehavior.SameRace, DragLaneType.LeftRight, driverDisplayType, VehicleType.Car, NameDisplayOrder.NicknameOtherwiseFirstLast, "Practice", "P", "Seeding", "S", "Qualifying", "Q", "Super Pole", "SP", "Last Chance Qualifier", "LCQ", "Main", "M", LadderMainDisplayType.OddEven, DateDisplayType.MonthDayYear, TimeDisplayType.AMPM, TemperatureDisplayType.Fahrenheit, TimingEngine.Enums.MeasurementUnitType.Miles, false, false, false, false, false, 10, 500, false, false, 10000, false, false, false, 15, null);
                            break;
                        }
                    case SoftwareEdition.FPV:
                        {
                            dataManager.CreateGeneralSetting(isChildDatabase, null, null, null, null, null, null, true, SearchBehaviorType.Find, SwitchRoundBehavior.SameRace, DragLaneType.LeftRight, driverDisplayType, VehicleType.Drone, NameDisplayOrder.NicknameOtherwiseFirstLast, "Practice", "P", "Seeding", "S", "Qualifying", "Q", "Super Pole", "SP", "Last Chance Qualifier", "LCQ", "Main", "M", LadderMainDisplayType.OddEven, DateDisplayType.MonthDayYear, TimeDisplayType.AMPM, TemperatureDisplayType.Fahrenheit, TimingEngine.Enums.MeasurementUnitType.Miles, false, false, false, false, false, 10, 500, false, false, 10000, false, false, false, 15, null);
                            break;
                        }
                    case SoftwareEdition.FIM:
                        {
                            dataManager.CreateGeneralSetting(isChildDatabase, null, null, null, null, null, null, true, SearchBehaviorType.Find, SwitchRoundBehavior.SameRace, DragLaneType.LeftRight, driverDisplayType, VehicleType.Bike, NameDisplayOrder.NicknameOtherwiseFirstLast, "Practice", "P", "Seeding", "S", "Qualifying", "Q", "Super Pole", "SP", "Last Chance Qualifier", "LCQ", "Main", "M", LadderMainDisplayType.OddEven, DateDisplayType.MonthDayYear, TimeDisplayType.AMPM, TemperatureDisplayType.Fahrenheit, TimingEngine.Enums.MeasurementUnitType.Miles, false, false, false, false, false, 10, 500, false, false, 10000, false, false, false, 15, null);
                            break;
                        }
                    case SoftwareEdition.KART:
                        {
                            dataManager.CreateGeneralSetting(isChildDatabase, null, null, null, null, null, null, true, SearchBehaviorType.Find, SwitchRoundBehavior.SameRace, DragLaneType.LeftRight, driverDisplayType, VehicleType.Kart, NameDisplayOrder.NicknameOtherwiseFirstLast, "Practice", "P", "Seeding", "S", "Qualifying", "Q", "Super Pole", "SP", "Last Chance Qualifier", "LCQ", "Main", "M", LadderMainDisplayType.OddEven, DateDisplayType.MonthDayYear, TimeDisplayType.AMPM, TemperatureDisplayType.Fahrenheit, TimingEngine.Enums.MeasurementUnitType.Miles, false, false, false, false, false, 10, 500, false, false, 10000, false, false, false, 15, null);
                            break;
                        }
                    case SoftwareEdition.MOTO:
                        {
                            dataManager.CreateGeneralSetting(isChildDatabase, null, null, null, null, null, null, true, SearchBehaviorType.Find, SwitchRoundBehavior.SameRace, DragLaneType.LeftRight, driverDisplayType, VehicleType.Car, NameDisplayOrder.NicknameOtherwiseFirstLast, "Practice", "P", "Seeding", "S", "Qualifying", "Q", "Super Pole", "SP", "Last Chance Qualifier", "LCQ", "Main", "M", LadderMainDisplayType.OddEven, DateDisplayType.MonthDayYear, TimeDisplayType.AMPM, TemperatureDisplayType.Fahrenheit, TimingEngine.Enums.MeasurementUnitType.Miles, false, false, false, false, false, 10, 500, false, false, 10000, false, false, false, 15, null);
                            break;
                        }
                    case SoftwareEdition.RC:
                    default:
                        {
                            dataManager.CreateGeneralSetting(isChildDatabase, null, null, null, null, null, null, true, SearchBehaviorType.Find, SwitchRoundBehavior.SameRace, DragLaneType.LeftRight, driverDisplayType, VehicleType.Car, NameDisplayOrder.NicknameOtherwiseFirstLast, "Practice", "P", "Seeding", "S", "Qualifying", "Q", "Super Pole", "SP", "Last Chance Qualifier", "LCQ", "Main", "M", LadderMainDisplayType.OddEven, DateDisplayType.MonthDayYear, TimeDisplayType.AMPM, TemperatureDisplayType.Fahrenheit, TimingEngine.Enums.MeasurementUnitType.Miles, false, false, false, false, false, 10, 500, false, false, 10000, false, false, false, 15, null);
                            break;
                        }
                    case SoftwareEdition.SCALEDRAG:
                        {
                            dataManager.CreateGeneralSetting(isChildDatabase, null, null, null, null, null, null, true, SearchBehaviorType.Find, SwitchRoundBehavior.SameRace, DragLaneType.LeftRight, driverDisplayType, VehicleType.Car, NameDisplayOrder.NicknameOtherwiseFirstLast, "Practice", "P", "Seeding", "S", "Qualifying", "Q", "Super Pole", "SP", "Last Chance Qualifier", "LCQ", "Main", "M", LadderMainDisplayType.OddEven, DateDisplayType.MonthDayYear, TimeDisplayType.AMPM, TemperatureDisplayType.Fahrenheit, TimingEngine.Enums.MeasurementUnitType.Inches, false, false, false, false, false, 10, 500, false, false, 10000, false, false, false, 15, null);
                            break;
                        }
                    case SoftwareEdition.DRAG:
                        {
                            dataManager.CreateGeneralSetting(isChildDatabase, null, null, null, null, null, null, true, SearchBehaviorType.Find, SwitchRoundBehavior.SameRace, DragLaneType.LeftRight, driverDisplayType, VehicleType.Car, NameDisplayOrder.NicknameOtherwiseFirstLast, "Practice", "P", "Seeding", "S", "Qualifying", "Q", "Super Pole", "SP", "Last Chance Qualifier", "LCQ", "Main", "M", LadderMainDisplayType.OddEven, DateDisplayType.MonthDayYear, TimeDisplayType.AMPM, TemperatureDisplayType.Fahrenheit, TimingEngine.Enums.MeasurementUnitType.Inches, false, false, false, false, false, 10, 500, false, false, 10000, false, false, false, 15, null);
                            break;
                        }
                }
            }

            if (dataManager.GetGPSSetting() == null)
            {
                dataManager.CreateGPSSetting(true, true, null);
            }

            if (dataManager.GetX2Setting() == null)
            {
                dataManager.CreateX2Setting(false, null, null, null, true, true, false, null, null, null, false, true, true, null);
            }

            if (dataManager.GetPracticeSetting() == null)
            {
                // Most editions get a waterfall start shown as cards. SCALEDRAG and DRAG instead
                // get a time-trial start with the drag-race display, and every other argument
                // stays the same.
                TimingEngine.Enums.StartType startType = TimingEngine.Enums.StartType.Waterfall;
                PracticeDisplayMode practiceDisplayMode = PracticeDisplayMode.Cards;

                if (softwareEdition == SoftwareEdition.SCALEDRAG || softwareEdition == SoftwareEdition.DRAG)
                {
                    startType = TimingEngine.Enums.StartType.TimeTrial;
                    practiceDisplayMode = PracticeDisplayMode.DragRace;
                }

                dataManager.CreatePracticeSetting(false, 300, 120, false, startType, TimingEngine.Enums.LapMode.Historical, 0M, 300M, false, 100M, false, 99M, 5, 5, practiceDisplayMode, false, 1, DisplayBoxType.LastLap, DisplayBoxType.FastestLap, DisplayBoxType.AverageLap, true, 300, false, 5, null);
            }

            // The setting is kept in a variable because a newly created camera setting supplies
            // the LID that both switch rows below are linked to.
            PracticeCameraSetting practiceCameraSetting = dataManager.GetPracticeCameraSetting();

            if (practiceCameraSetting == null)
            {
                // The two switch rows are created only together with a new camera setting. An
                // existing camera setting that has no switch rows gets none here. Camera1 covers 0
                // to 50 and Camera2 covers 50 to 100, so the two ranges meet at 50.
                practiceCameraSetting = dataManager.CreatePracticeCameraSetting(false, null, "IdleCamera", CameraSwitchTriggerType.AverageLap, 15.0M, 60, null);
                dataManager.CreatePracticeCameraSwitchSetting(practiceCameraSetting.LID, 1, "Camera1", 0, 50, 1, null);
                dataManager.CreatePracticeCameraSwitchSetting(practiceCameraSetting.LID, 2, "Camera2", 50, 100, 1, null);
            }

            if (dataManager.GetRaceSetting() == null)
            {
                dataManager.CreateRaceSetting(RaceTool.None, RaceTool.None, null);
            }

            if (dataManager.GetTimingColorSetting() == null)
            {
                // Colors are passed as "#RRGGBB" hex strings, for example "#008000" and "#FF0000",
                // which sit next to the numbers 1 and 2.
                dataManager.CreateTimingColorSetting(1, "#008000", 2, "#FF0000", "#DD7777", "#FFFF00", "#FF9999", "#FFA500", "#90EE90", "#FFC0CB", "#90EE90", "#FFDF00", "#FFDF00", "#66FF00", "#F88FFF", "#F88FFF", "#FF9900", "#FFFF00", "#D3D3D3", null);
            }

            if (dataManager.GetTimingColumnSetting() == null)
            {
                // RC and any unlisted edition share the lap-based column defaults; only the drag
                // editions use their own layout.
                switch (softwareEdition)
                {
                    case SoftwareEdition.DRONE:
                    case SoftwareEdition.FPV:
                    case SoftwareEdition.FIM:
                    case SoftwareEdition.KART:
                    case SoftwareEdition.MOTO:
                    case SoftwareEdition.RC:
                    default:
                        {
                            // Lap-based layout: the arguments pair column numbers 0 to 92 with
                            // booleans. This layout turns on more of the later columns than the
                            // drag layout does, for example 66 to 70 and 75 to 78.
                            dataManager.CreateTimingColumnSetting(false, 0, 1, true, 2, 3, 4, false, 5, false, 6, false, 7, false, 8, true, 9, true, 10, false, 11, false, 12, false, 13, false, 14, false, 15, false, 16, true, false, 17, false, false, 18, false, 19, true, 20, false, 21, false, 22, false, 23, false, 24, false, 25, false, 26, false, 27, false, 28, false, 29, false, 30, false, 31, false, 32, false, 33, false, 34, false, 35, false, 36, false, 37, false, 38, false, 39, false, 40, false, 41, false, 42, false, 43, false, 44, false, 45, false, 46, false, 47, false, 48, false, 49, false, 50, false, 51, false, 52, false, 53, false, 54, false, 55, false, 56, false, 57, false, 58, false, 59, false, 60, false, 61, false, 62, false, 63, false, 64, false, 65, false, 66, true, 67, true, 68, true, 69, true, 70, true, 71, false, 72, true, 73, true, 74, false, 75, true, 76, true, 77, true, 78, true, 79, false, 80, false, 81, false, 82, false, 83, false, 84, false, 85, false, 86, false, 87, false, 88, false, 89, false, 90, false, 91, false, 92, true, false, true, null);
                            break;
                        }
                    case SoftwareEdition.SCALEDRAG:
                    case SoftwareEdition.DRAG:
                        {
                            // Drag layout: the same argument shape as the lap-based call, with
                            // true mostly around columns 9 to 14 and 20 to 21, and false for every
                            // later column. The next-to-last boolean is false here, where the
                            // lap-based call passes true.
                            dataManager.CreateTimingColumnSetting(false, 0, 1, false, 2, 3, 4, false, 5, false, 6, false, 7, false, 8, false, 9, true, 10, true, 11, true, 12, true, 13, true, 14, true, 15, false, 16, false, false, 17, false, false, 18, false, 19, false, 20, true, 21, true, 22, false, 23, false, 24, false, 25, false, 26, false, 27, false, 28, false, 29, false, 30, false, 31, false, 32, false, 33, false, 34, false, 35, false, 36, false, 37, false, 38, false, 39, false, 40, false, 41, false, 42, false, 43, false, 44, false, 45, false, 46, false, 47, false, 48, false, 49, false, 50, false, 51, false, 52, false, 53, false, 54, false, 55, false, 56, false, 57, false, 58, false, 59, false, 60, false, 61, false, 62, false, 63, false, 64, false, 65, false, 66, false, 67, false, 68, false, 69, false, 70, false, 71, false, 72, false, 73, false, 74, false, 75, false, 76, false, 77, false, 78, false, 79, false, 80, false, 81, false, 82, false, 83, false, 84, false, 85, false, 86, false, 87, false, 88, false, 89, false, 90, false, 91, false, 92, true, false, false, null);
                            break;
                        }
                }
            }

            // Follows the same pattern as the practice camera, keeping the result for its LID.
            // CreateRaceCameraSetting takes one argument fewer than the practice version and has
            // no value matching the 60 passed there.
            RaceCameraSetting raceCameraSetting = dataManager.GetRaceCameraSetting();

            if (raceCameraSetting == null)
            {
                raceCameraSetting = dataManager.CreateRaceCameraSetting(false, null, "IdleCamera", CameraSwitchTriggerType.AverageLap, 15.0M, null);
                dataManager.CreateRaceCameraSwitchSetting(raceCameraSetting.LID, 1, "Camera1", 0, 50, 1, null);
                dataManager.CreateRaceCameraSwitchSetting(raceCameraSetting.LID, 2, "Camera2", 50, 100, 1, null);
            }

            if (dataManager.GetFlagSetting() == null)
            {
                // FIM, KART and MOTO get true. DRONE, FPV, RC, the drag editions and any unlisted
                // edition get false.
                switch (softwareEdition)
                {
                    case SoftwareEdition.DRONE:
                    case SoftwareEdition.FPV:
                    case SoftwareEdition.RC:
                    case SoftwareEdition.SCALEDRAG:
                    case SoftwareEdition.DRAG:
                    default:
                        {
                            dataManager.CreateFlagSetting(false, null);
                            break;
                        }
                    case SoftwareEdition.FIM:
                    case SoftwareEdition.KART:
                    case SoftwareEdition.MOTO:
                        {
                            dataManager.CreateFlagSetting(true, null);
                            break;
                        }
                }
            }

            if (dataManager.GetLightSetting() == null)
            {
                // Only SCALEDRAG and DRAG turn the setting on. Every edition stores DragCode as
                // the light type, so the first argument alone tells the two cases apart.
                switch (softwareEdition)
                {
                    case SoftwareEdition.SCALEDRAG:
                    case SoftwareEdition.DRAG:
                        {
                            dataManager.CreateLightSetting(true, TimingEngine.Enums.LightType.DragCode, null);
                            break;
                        }
                    case SoftwareEdition.DRONE:
                    case SoftwareEdition.FPV:
                    case SoftwareEdition.FIM:
                    case SoftwareEdition.KART:
                    case SoftwareEdition.MOTO:
                    case SoftwareEdition.RC:
                    default:
                        {
                            dataManager.CreateLightSetting(false, TimingEngine.Enums.LightType.DragCode, null);
                            break;
                        }
                }
            }

            if (dataManager.GetReportSetting() == null)
            {
                // There are three variants. FIM, KART and MOTO differ from the default only in the
                // boolean after the four statistics, false instead of true. The drag editions keep
                // that boolean true but replace the four statistics with top speed, second top
                // speed, second elapsed time and second reaction.
                switch (softwareEdition)
                {
                    case SoftwareEdition.DRONE:
                    case SoftwareEdition.FPV:
                    case SoftwareEdition.RC:
                    default:
                        {
                            dataManager.CreateReportSetting(true, false, TorteRex.Reporting.Objects.Enums.LineupReportType.CarNumberVideoFrequency, false, false, TimingEngine.Enums.TransponderType.VideoFrequency, true, true, TorteRex.Reporting.Objects.Enums.StagingReportType.CarNumberVideoFrequency, false, false, false, false, TimingEngine.Enums.StatisticType.AverageLap, TimingEngine.Enums.StatisticType.FastestLap, TimingEngine.Enums.StatisticType.AverageConsistency, TimingEngine.Enums.StatisticType.ConsecutiveLapsTotalTime, true, true, true, 10, true, true, true, TorteRex.Reporting.Objects.Enums.DragRaceResultFirstRowDisplayType.Bracket, null);
                            break;
                        }
                    case SoftwareEdition.FIM:
                    case SoftwareEdition.KART:
                    case SoftwareEdition.MOTO:
                        {
                            dataManager.CreateReportSetting(true, false, TorteRex.Reporting.Objects.Enums.LineupReportType.CarNumberVideoFrequency, false, false, TimingEngine.Enums.TransponderType.VideoFrequency, true, true, TorteRex.Reporting.Objects.Enums.StagingReportType.CarNumberVideoFrequency, false, false, false, false, TimingEngine.Enums.StatisticType.AverageLap, TimingEngine.Enums.StatisticType.FastestLap, TimingEngine.Enums.StatisticType.AverageConsistency, TimingEngine.Enums.StatisticType.ConsecutiveLapsTotalTime, false, true, true, 10, true, true, true, TorteRex.Reporting.Objects.Enums.DragRaceResultFirstRowDisplayType.Bracket, null);
                            break;
                        }
                    case SoftwareEdition.SCALEDRAG:
                    case SoftwareEdition.DRAG:
                        {
                            dataManager.CreateReportSetting(true, false, TorteRex.Reporting.Objects.Enums.LineupReportType.CarNumberVideoFrequency, false, false, TimingEngine.Enums.TransponderType.VideoFrequency, true, true, TorteRex.Reporting.Objects.Enums.StagingReportType.CarNumberVideoFrequency, false, false, false, false, TimingEngine.Enums.StatisticType.TopSpeed, TimingEngine.Enums.StatisticType.TopSpeed2, TimingEngine.Enums.StatisticType.ElapsedTime2, TimingEngine.Enums.StatisticType.Reaction2, true, true, true, 10, true, true, true, TorteRex.Reporting.Objects.Enums.DragRaceResultFirstRowDisplayType.Bracket, null);
                            break;
                        }
                }
            }

            if (dataManager.GetPrinterSetting() == null)
            {
                dataManager.CreatePrinterSetting(null, 1, PrinterPageSize.Letter, null, 0, PrinterPageSize.Letter, null, 0, false, false, false, false, false, true, true, false, false, false, null);
            }

            if (dataManager.GetArchiveSetting() == null)
            {
                // The same Documents\TorteRex folder is given for all four archive locations. It
                // is built from the user's Documents folder at creation time, and nothing here
                // creates the folder.
                String documentsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TorteRex");

                dataManager.CreateArchiveSetting(false, false, false, true, true, false, documentsPath, false, documentsPath, false, documentsPath, false, documentsPath, null);
            }

            if (dataManager.GetSMSSetting() == null)
            {
                dataManager.CreateSMSSetting(true, true, true, true, true, null);
            }

            if (dataManager.GetSoundSetting() == null)
            {
                // All sound paths are built from the process working directory at the time of
                // seeding, not from the assembly location. A process started from another folder
                // stores paths under that folder, and the stored strings are not updated later.
                String exclamationSoundLocation = Path.Combine(Environment.CurrentDirectory, "Sounds", "InvalidLap.wav");
                String jokerSoundLocation = Path.Combine(Environment.CurrentDirectory, "Sounds", "JokerLaneCrossed.wav");
                String countdownSoundLocationNotScaled = Path.Combine(Environment.CurrentDirectory, "Sounds", "CountdownToStart.wav");
                // The countdown sound is turned off only for SCALEDRAG, and DRAG keeps it on. The
                // variable's name notwithstanding, nothing else uses it.
                Boolean useCountdownSound = !(softwareEdition == SoftwareEdition.SCALEDRAG);
                String startSoundLocation = Path.Combine(Environment.CurrentDirectory, "Sounds", "StartOfTheRace.wav");
                String cueSoundLocation = Path.Combine(Environment.CurrentDirectory, "Sounds", "LapCrossed.wav");
                String leaderCueSoundLocation = Path.Combine(Environment.CurrentDirectory, "Sounds", "LapCrossedAsLeader.wav");
                String finishSoundLocation = Path.Combine(Environment.CurrentDirectory, "Sounds", "EndOfTheRace.wav");

                // The same few files fill many slots. exclamationSoundLocation appears four times
                // and cueSoundLocation five times, each slot with its own enable flag. Only a few
                // flags are true, so most sounds start disabled even though every path is set.
                dataManager.CreateSoundSetting(true, 100, 0, false, startSoundLocation, false, finishSoundLocation, false, cueSoundLocation, false, exclamationSoundLocation, false, jokerSoundLocation, false, exclamationSoundLocation, true, countdownSoundLocationNotScaled, useCountdownSound, startSoundLocation, false, cueSoundLocation, false, leaderCueSoundLocation, false, leaderCueSoundLocation, false, 1, cueSoundLocation, false, cueSoundLocation, true, cueSoundLocation, false, exclamationSoundLocation, false, jokerSoundLocation, false, exclamationSoundLocation, true, startSoundLocation, false, null, false, null, true, finishSoundLocation, false, null, false, null, false, null, null);
            }
        }
    }
}
