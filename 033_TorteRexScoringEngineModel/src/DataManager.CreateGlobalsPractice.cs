/*
 * Builds one new settings, lookup, GPS, passing or practice-result entity from its arguments and
 * stores it in one of two ways, the same in every method here. When the caller passes a context,
 * the object is only added to it, so several creations can be grouped and written together by that
 * caller's later save. When no context is passed, the method opens its own context, adds the
 * object, saves at once and disposes the context before returning. In both cases the returned
 * object is the very instance that was added. Arguments are not validated; values reach the entity
 * as given, apart from one generated GUID and one null-aware conversion.
 */
namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// Copies six track-director values onto a new FlagtronicsSetting. The port name, IP
        /// address and URL parameters are nullable, so any of them may be stored as null; nothing
        /// here requires the one matching the connection type to be filled.
        /// </summary>
        public FlagtronicsSetting CreateFlagtronicsSetting(bool trackDirectorIsOn, Enums.TrackDirectorConnectionType trackDirectorConnectionType, string? trackDirectorPortName, string? trackDirectorIPAddress, string? trackDirectorURL, bool trackDirectorIsReadOnly, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new FlagtronicsSetting
            {
                TrackDirectorIsOn = trackDirectorIsOn,
                TrackDirectorConnectionType = trackDirectorConnectionType,
                TrackDirectorPortName = trackDirectorPortName,
                TrackDirectorIPAddress = trackDirectorIPAddress,
                TrackDirectorURL = trackDirectorURL,
                TrackDirectorIsReadOnly = trackDirectorIsReadOnly
            };

#pragma warning disable CS0618
            // With a caller-supplied context only Add runs here and no save happens, so the row is
            // written only when the caller saves that context. If the caller throws the context
            // away unsaved, the returned object never reaches the store.
            if (transactionDbContext != null)
                transactionDbContext.FlagtronicsSettings.Add(item);
            else
            {
                // This local differs from the parameter only in letter case (DB against Db), so it
                // is a separate variable. The using declaration disposes it at the end of the else
                // block, after SaveChanges has run or when SaveChanges throws.
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.FlagtronicsSettings.Add(item);
                // Saving here makes the call self-contained: once the method returns without an
                // exception the row has been written. A failed save throws out of the method, so
                // no object is returned in that case.
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            // The caller gets the same object that was added, whichever path was taken.
            return item;
        }

        /// <summary>
        /// Unlike the settings creators, this one takes the ID from the caller, so the caller
        /// chooses the key. No lookup is made for an existing frequency with that ID before the
        /// object is added.
        /// </summary>
        public FPVFrequency CreateFPVFrequency(long ID, string band, long channel, long frequency, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new FPVFrequency
            {
                ID = ID,
                Band = band,
                Channel = channel,
                Frequency = frequency
            };

#pragma warning disable CS0618
            // A shared context lets a caller add a whole set of frequencies and write them with a
            // single save of its own.
            if (transactionDbContext != null)
                transactionDbContext.FPVFrequencies.Add(item);
            else
            {
                // Without a context, each frequency costs its own context, save and dispose.
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.FPVFrequencies.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            // The returned object carries exactly the ID, band, channel and frequency that were
            // passed in.
            return item;
        }

        /// <summary>
        /// Every argument except the context is copied to the GeneralSetting property of the same
        /// name, one to one. Long runs of neighbouring parameters share a type (bool, string, long
        /// and several enums), so a positional call with two of them swapped still compiles and
        /// silently stores the wrong values; named arguments at call sites keep the mapping
        /// checkable.
        /// </summary>
        public GeneralSetting CreateGeneralSetting(bool isChildDatabase, long? lastTrackLID, long? lastEventLID, long? lastRoundLID, long? lastRaceLID, Enums.RoundType? lastRoundType, Enums.HeatSeedingType? lastHeatSeedingType, bool applySmartCapitalization, Enums.SearchBehaviorType driverSearchBehaviorType, Enums.SwitchRoundBehavior switchRoundBehavior, Enums.DragLaneType dragLaneType, Enums.DriverDisplayType driverDisplayType, Enums.VehicleType vehicleType, Enums.NameDisplayOrder nameDisplayOrder, string practiceRoundName, string practiceRoundAbbreviation, string seedingRoundName, string seedingRoundAbbreviation, string qualifyingRoundName, string qualifyingRoundAbbreviation, string superPoleRoundName, string superPoleRoundAbbreviation, string lastChanceQualifierRoundName, string lastChanceQualifierRoundAbbreviation, string mainRoundName, string mainRoundAbbreviation, Enums.LadderMainDisplayType ladderMainDisplayType, Enums.DateDisplayType dateDisplayType, Enums.TimeDisplayType timeDisplayType, Enums.TemperatureDisplayType temperatureDisplayType, TimingEngine.Enums.MeasurementUnitType measurementUnitType, bool isClearDuplicateTransponderNumbersWhenAddingNew, bool isPromptBeforeClearingDuplicateTransponderNumbers, bool isStartNextRaceVisible, bool isOneKeyManualNumbersAllowedOnRaceScreen, bool isOneKeyManualNumPadAllowedOnRaceScreen, long displayZoom, long heartbeatTimerIntervalMilliseconds, bool isLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive, bool isLiveRecalculationOutOfOrderPassingNumberTriggerActive, long liveRecalculationOutOfOrderTriggerLimitMilliseconds, bool isFinishRaceDecoderRetrievalActive, bool isFinishRaceDecoderRetrievalAlertDisplayActive, bool isFinishRaceDecoderRetrievalRecalculateIfFoundActive, long saveRecordsTimerIntervalSeconds, ScoringEngineDbContext? transactionDbContext = null)
        {
            // The Last… track, event, round and race IDs and the last round and heat-seeding types
            // are nullable and stored as null when passed null. Every round name and abbreviation
            // string is stored unchanged, with no trimming or capitalization applied here.
            var item = new GeneralSetting
            {
                IsChildDatabase = isChildDatabase,
                LastTrackLID = lastTrackLID,
                LastEventLID = lastEventLID,
                LastRoundLID = lastRoundLID,
                LastRaceLID = lastRaceLID,
                LastRoundType = lastRoundType,
                LastHeatSeedingType = lastHeatSeedingType,
                ApplySmartCapitalization = applySmartCapitalization,
                DriverSearchBehaviorType = driverSearchBehaviorType,
                SwitchRoundBehavior = switchRoundBehavior,
                DragLaneType = dragLaneType,
                DriverDisplayType = driverDisplayType,
                VehicleType = vehicleType,
                NameDisplayOrder = nameDisplayOrder,
                PracticeRoundName = practiceRoundName,
                PracticeRoundAbbreviation = practiceRoundAbbreviation,
                SeedingRoundName = seedingRoundName,
                SeedingRoundAbbreviation = seedingRoundAbbreviation,
                QualifyingRoundName = qualifyingRoundName,
                QualifyingRoundAbbreviation = qualifyingRoundAbbreviation,
                SuperPoleRoundName = superPoleRoundName,
                SuperPoleRoundAbbreviation = superPoleRoundAbbreviation,
                LastChanceQualifierRoundName = lastChanceQualifierRoundName,
                LastChanceQualifierRoundAbbreviation = lastChanceQualifierRoundAbbreviation,
                MainRoundName = mainRoundName,
                MainRoundAbbreviation = mainRoundAbbreviation,
                LadderMainDisplayType = ladderMainDisplayType,
                DateDisplayType = dateDisplayType,
                TimeDisplayType = timeDisplayType,
                TemperatureDisplayType = temperatureDisplayType,
                MeasurementUnitType = measurementUnitType,
                IsClearDuplicateTransponderNumbersWhenAddingNew = isClearDuplicateTransponderNumbersWhenAddingNew,
                IsPromptBeforeClearingDuplicateTransponderNumbers = isPromptBeforeClearingDuplicateTransponderNumbers,
                IsStartNextRaceVisible = isStartNextRaceVisible,
                IsOneKeyManualNumbersAllowedOnRaceScreen = isOneKeyManualNumbersAllowedOnRaceScreen,
                IsOneKeyManualNumPadAllowedOnRaceScreen = isOneKeyManualNumPadAllowedOnRaceScreen,
                DisplayZoom = displayZoom,
                HeartbeatTimerIntervalMilliseconds = heartbeatTimerIntervalMilliseconds,
                IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive = isLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive,
                IsLiveRecalculationOutOfOrderPassingNumberTriggerActive = isLiveRecalculationOutOfOrderPassingNumberTriggerActive,
                LiveRecalculationOutOfOrderTriggerLimitMilliseconds = liveRecalculationOutOfOrderTriggerLimitMilliseconds,
                IsFinishRaceDecoderRetrievalActive = isFinishRaceDecoderRetrievalActive,
                IsFinishRaceDecoderRetrievalAlertDisplayActive = isFinishRaceDecoderRetrievalAlertDisplayActive,
                IsFinishRaceDecoderRetrievalRecalculateIfFoundActive = isFinishRaceDecoderRetrievalRecalculateIfFoundActive,
                SaveRecordsTimerIntervalSeconds = saveRecordsTimerIntervalSeconds
            };

#pragma warning disable CS0618
            // Passing a context lets this settings row be created in the same unit of work as
            // other rows and committed with them by the caller's save.
            if (transactionDbContext != null)
                transactionDbContext.GeneralSettings.Add(item);
            else
            {
                // Same self-contained path as the other creators: open, add, save, dispose.
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.GeneralSettings.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            // The returned GeneralSetting is the added instance, so later edits to it are tracked
            // only while it belongs to a live context.
            return item;
        }

        /// <summary>
        /// Creates a chassis manufacturer entry from an active flag, a name and a software edition.
        /// No ID is passed, unlike the race class, category and track type creators, so the key is
        /// not chosen by the caller.
        /// </summary>
        public GlobalChassisManufacturer CreateGlobalChassisManufacturer(bool isActive, string name, Enums.SoftwareEdition softwareEdition, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new GlobalChassisManufacturer
            {
                IsActive = isActive,
                Name = name,
                SoftwareEdition = softwareEdition
            };

#pragma warning disable CS0618
            // The object goes into the GlobalChassisManufacturers set, kept apart from the general
            // manufacturer list built by the next method.
            if (transactionDbContext != null)
                transactionDbContext.GlobalChassisManufacturers.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.GlobalChassisManufacturers.Add(item);
                // The name is written as given; this method does not check for another entry with
                // the same name.
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Takes the same three values as the chassis manufacturer creator, but the object is added
        /// to GlobalManufacturers, so the two lists are filled independently.
        /// </summary>
        public GlobalManufacturer CreateGlobalManufacturer(bool isActive, string name, Enums.SoftwareEdition softwareEdition, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new GlobalManufacturer
            {
                IsActive = isActive,
                Name = name,
                SoftwareEdition = softwareEdition
            };

#pragma warning disable CS0618
            // With a caller context, nothing is written until that context is saved.
            if (transactionDbContext != null)
                transactionDbContext.GlobalManufacturers.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.GlobalManufacturers.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Takes both its own ID and the ID of its category from the caller. The category ID is
        /// stored as given; nothing here checks that a category with that ID exists or is active.
        /// </summary>
        public GlobalRaceClass CreateGlobalRaceClass(long ID, bool isActive, string name, long globalRaceClassCategoryID, Enums.SoftwareEdition softwareEdition, long orderNumber, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new GlobalRaceClass
            {
                ID = ID,
                IsActive = isActive,
                Name = name,
                GlobalRaceClassCategoryID = globalRaceClassCategoryID,
                SoftwareEdition = softwareEdition,
                OrderNumber = orderNumber
            };

#pragma warning disable CS0618
            // Adding a class and its category to one caller-supplied context lets both reach the
            // store in a single save.
            if (transactionDbContext != null)
                transactionDbContext.GlobalRaceClasses.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.GlobalRaceClasses.Add(item);
                // In this path the class is saved on its own, separately from any category created
                // in another call.
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Creates a race class category with a caller-chosen ID and an OrderNumber stored as
        /// given; no check is made that the order number is unique among categories.
        /// </summary>
        public GlobalRaceClassCategory CreateGlobalRaceClassCategory(long ID, bool isActive, string name, Enums.SoftwareEdition softwareEdition, long orderNumber, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new GlobalRaceClassCategory
            {
                ID = ID,
                IsActive = isActive,
                Name = name,
                SoftwareEdition = softwareEdition,
                OrderNumber = orderNumber
            };

#pragma warning disable CS0618
            // Grouping this call with the race classes that point at the new category is possible
            // by passing one shared context to all of them.
            if (transactionDbContext != null)
                transactionDbContext.GlobalRaceClassCategories.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.GlobalRaceClassCategories.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Same shape as the category creator: caller-chosen ID, active flag, name, software
        /// edition and an order number stored unchecked.
        /// </summary>
        public GlobalTrackType CreateGlobalTrackType(long ID, bool isActive, string name, Enums.SoftwareEdition softwareEdition, long orderNumber, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new GlobalTrackType
            {
                ID = ID,
                IsActive = isActive,
                Name = name,
                SoftwareEdition = softwareEdition,
                OrderNumber = orderNumber
            };

#pragma warning disable CS0618
            // With a shared context the new track type is only added, not saved.
            if (transactionDbContext != null)
                transactionDbContext.GlobalTrackTypes.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.GlobalTrackTypes.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Stores one GPS fix for a transponder with three time values side by side: the decoder's
        /// own microseconds, the adjustment recorded for it, and a microsecondsUTC value. All three
        /// are stored as passed; none is computed from the others here. Speed is a double here,
        /// while the speed fields on PracticeSession are decimal.
        /// </summary>
        public GPSRecord CreateGPSRecord(long transponderNumber, long decoderMicroseconds, long decoderMicrosecondsUTCAdjustment, long microsecondsUTC, double latitude, double longitude, double speedKPH, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new GPSRecord
            {
                TransponderNumber = transponderNumber,
                DecoderMicroseconds = decoderMicroseconds,
                DecoderMicrosecondsUTCAdjustment = decoderMicrosecondsUTCAdjustment,
                MicrosecondsUTC = microsecondsUTC,
                Latitude = latitude,
                Longitude = longitude,
                SpeedKPH = speedKPH
            };

#pragma warning disable CS0618
            // Without a context each fix costs its own context and save; batching many fixes
            // through one caller context writes them with one save.
            if (transactionDbContext != null)
                transactionDbContext.GPSRecords.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.GPSRecords.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Creates a GPS settings row from two flags only; both are stored as passed.
        /// </summary>
        public GPSSetting CreateGPSSetting(bool isFlagColorSyncedWithRace, bool isAutomaticX2LinkMapSync, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new GPSSetting
            {
                IsFlagColorSyncedWithRace = isFlagColorSyncedWithRace,
                IsAutomaticX2LinkMapSync = isAutomaticX2LinkMapSync
            };

#pragma warning disable CS0618
            // A caller context defers the write to the caller's save.
            if (transactionDbContext != null)
                transactionDbContext.GPSSettings.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.GPSSettings.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Creates a light settings row holding a lanes flag and a start light type taken from the
        /// timing engine's LightType enum.
        /// </summary>
        public LightSetting CreateLightSetting(bool isStartLightForAllLanes, TimingEngine.Enums.LightType startLightType, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new LightSetting
            {
                IsStartLightForAllLanes = isStartLightForAllLanes,
                StartLightType = startLightType
            };

#pragma warning disable CS0618
            // As elsewhere, a passed context receives only the Add.
            if (transactionDbContext != null)
                transactionDbContext.LightSettings.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.LightSettings.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Creates the CalneVo integration settings. The API key parameter is nullable and is
        /// stored exactly as given, including null; no check ties it to the integration flag.
        /// </summary>
        public CalneVoSetting CreateCalneVoSetting(bool isIntegrationOn, string? apiKey, bool isImportingTransponders, bool isImportingRounds, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new CalneVoSetting
            {
                IsIntegrationOn = isIntegrationOn,
                APIKey = apiKey,
                IsImportingTransponders = isImportingTransponders,
                IsImportingRounds = isImportingRounds
            };

#pragma warning disable CS0618
            // When the caller's context is used, the settings row stays unsaved until that context
            // is saved.
            if (transactionDbContext != null)
                transactionDbContext.CalneVoSettings.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.CalneVoSettings.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Records one detection with its line-role flags, the sector, split, segment, pit lane,
        /// joker lane and speed trap order numbers around it, and the transponder, timing and
        /// signal data reported with it. The nullable decoder time, adjustment and hardware
        /// readings may each be null independently; microsecondsUTC and receivedDateTimeUTC are
        /// always required. The DateTime is stored unchanged, with its Kind neither checked nor
        /// converted here.
        /// </summary>
        public PassingRecord CreatePassingRecord(TimingEngine.Enums.PassingRecordType type, long decoderOrderNumber, bool isStagingLine, bool isStartTrigger, bool isSixtyFootLine, bool isMidLine, bool isHoleShot, bool isLapCounter, bool isFinishLine, long sectorOrderNumberBefore, long sectorOrderNumberAfter, long splitOrderNumberBefore, long splitOrderNumberAfter, long? segmentOrderNumberBefore, long? segmentOrderNumberAfter, bool isJokerLaneTrigger, long? jokerLaneOrderNumber, long? pitLaneOrderNumberBefore, long? pitLaneOrderNumberAfter, long? speedTrapOrderNumberBefore, long? speedTrapOrderNumberAfter, long? speedTrapBeforeLengthMeters, long? decoderMicroseconds, long? decoderMicrosecondsUTCAdjustment, long microsecondsUTC, DateTime receivedDateTimeUTC, long? manualNumber, bool isForced, TimingEngine.Enums.TransponderType? transponderType, long? transponderNumber, long? carID, long? videoFrequency, long? laneNumber, long? passingNumber, long? numberOfHits, long? signalStrength, decimal? voltage, long? temperatureCelcius, string? rawRecordData, ScoringEngineDbContext? transactionDbContext = null)
        {
            // Only SpeedTrapBeforeLengthMeters is transformed: a long? argument becomes a decimal
            // property. The null check is needed because a null long? boxes to a null object and
            // Convert.ToDecimal returns 0 for a null object, so a missing length would otherwise
            // be saved as 0 instead of null. A value of 50 becomes 50m.
            var item = new PassingRecord
            {
                Type = type,
                DecoderOrderNumber = decoderOrderNumber,
                IsStagingLine = isStagingLine,
                IsStartTrigger = isStartTrigger,
                IsSixtyFootLine = isSixtyFootLine,
                IsMidLine = isMidLine,
                IsHoleShot = isHoleShot,
                IsLapCounter = isLapCounter,
                IsFinishLine = isFinishLine,
                SectorOrderNumberBefore = sectorOrderNumberBefore,
                SectorOrderNumberAfter = sectorOrderNumberAfter,
                SplitOrderNumberBefore = splitOrderNumberBefore,
                SplitOrderNumberAfter = splitOrderNumberAfter,
                SegmentOrderNumberBefore = segmentOrderNumberBefore,
                SegmentOrderNumberAfter = segmentOrderNumberAfter,
                IsJokerLaneTrigger = isJokerLaneTrigger,
                JokerLaneOrderNumber = jokerLaneOrderNumber,
                PitLaneOrderNumberBefore = pitLaneOrderNumberBefore,
                PitLaneOrderNumberAfter = pitLaneOrderNumberAfter,
                SpeedTrapOrderNumberBefore = speedTrapOrderNumberBefore,
                SpeedTrapOrderNumberAfter = speedTrapOrderNumberAfter,
                SpeedTrapBeforeLengthMeters = speedTrapBeforeLengthMeters == null ? null : Convert.ToDecimal(speedTrapBeforeLengthMeters),
                DecoderMicroseconds = decoderMicroseconds,
                DecoderMicrosecondsUTCAdjustment = decoderMicrosecondsUTCAdjustment,
                MicrosecondsUTC = microsecondsUTC,
                ReceivedDateTimeUTC = receivedDateTimeUTC,
                ManualNumber = manualNumber,
                IsForced = isForced,
                TransponderType = transponderType,
                TransponderNumber = transponderNumber,
                CarID = carID,
                VideoFrequency = videoFrequency,
                LaneNumber = laneNumber,
                PassingNumber = passingNumber,
                NumberOfHits = numberOfHits,
                SignalStrength = signalStrength,
                Voltage = voltage,
                TemperatureCelcius = temperatureCelcius,
                RawRecordData = rawRecordData
            };

#pragma warning disable CS0618
            // Passing records added through a caller context can be written in one batch by the
            // caller's save.
            if (transactionDbContext != null)
                transactionDbContext.PassingRecords.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.PassingRecords.Add(item);
                // In this path every passing record is written at once, one save per call.
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Creates the practice camera settings: a switching flag, nullable trigger folder and idle
        /// camera, a trigger type, a decimal seed lap time in seconds and a whole-number follow
        /// time in seconds, all stored as given.
        /// </summary>
        public PracticeCameraSetting CreatePracticeCameraSetting(bool isCameraSwitching, string? triggerFileFolder, string? idleCamera, Enums.CameraSwitchTriggerType cameraSwitchTriggerType, decimal seedLapSeconds, long followDriverSeconds, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new PracticeCameraSetting
            {
                IsCameraSwitching = isCameraSwitching,
                TriggerFileFolder = triggerFileFolder,
                IdleCamera = idleCamera,
                CameraSwitchTriggerType = cameraSwitchTriggerType,
                SeedLapSeconds = seedLapSeconds,
                FollowDriverSeconds = followDriverSeconds
            };

#pragma warning disable CS0618
            // A caller context allows this parent row and its switch rows to be added together.
            if (transactionDbContext != null)
                transactionDbContext.PracticeCameraSettings.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.PracticeCameraSettings.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Creates one camera switch rule belonging to a practice camera setting through
        /// practiceCameraSettingLID. The from and to percentages, the order number and the sector
        /// number are stored with no range or ordering checks, so a pair such as 80 and 20 is
        /// accepted unchanged.
        /// </summary>
        public PracticeCameraSwitchSetting CreatePracticeCameraSwitchSetting(long practiceCameraSettingLID, long orderNumber, string cameraName, long fromPercent, long toPercent, long sectorNumber, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new PracticeCameraSwitchSetting
            {
                PracticeCameraSettingLID = practiceCameraSettingLID,
                OrderNumber = orderNumber,
                CameraName = cameraName,
                FromPercent = fromPercent,
                ToPercent = toPercent,
                SectorNumber = sectorNumber
            };

#pragma warning disable CS0618
            // Nothing here confirms that the referenced practice camera setting exists; adding
            // both to one caller context is the way to write them in a single save.
            if (transactionDbContext != null)
                transactionDbContext.PracticeCameraSwitchSettings.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.PracticeCameraSwitchSettings.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Creates a joker-lane passage for the practice session named by practiceSessionLID. The
        /// edited and valid flags, the time, the joker lane number and the lap number all come from
        /// the caller; none is derived here.
        /// </summary>
        public PracticeJokerLane CreatePracticeJokerLane(long practiceSessionLID, bool isEdited, bool isValid, long microsecondsUTC, long jokerLaneNumber, long lapNumber, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new PracticeJokerLane
            {
                PracticeSessionLID = practiceSessionLID,
                IsEdited = isEdited,
                IsValid = isValid,
                MicrosecondsUTC = microsecondsUTC,
                JokerLaneNumber = jokerLaneNumber,
                LapNumber = lapNumber
            };

#pragma warning disable CS0618
            // With a caller context, joker-lane rows for a session can be added alongside its laps
            // and written together.
            if (transactionDbContext != null)
                transactionDbContext.PracticeJokerLanes.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.PracticeJokerLanes.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Creates one practice lap for a session. Lap time, elapsed time, pace laps and pace total
        /// are stored as passed; this method does not compute any of them from each other or from
        /// microsecondsUTC, so keeping them consistent is left to the caller. Signal strength and
        /// race-line speed are nullable.
        /// </summary>
        public PracticeLap CreatePracticeLap(long practiceSessionLID, bool isEdited, TimingEngine.Enums.PassingRecordType lapType, bool isForced, bool isValid, bool isBreakout, bool isJokerLaneLap, bool isPitLaneLap, long microsecondsUTC, long? signalStrength, long lapNumber, decimal lapTimeSeconds, decimal elapsedTimeSeconds, long paceLaps, decimal paceTotalTimeSeconds, decimal? raceLineKPH, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new PracticeLap
            {
                PracticeSessionLID = practiceSessionLID,
                IsEdited = isEdited,
                LapType = lapType,
                IsForced = isForced,
                IsValid = isValid,
                IsBreakout = isBreakout,
                IsJokerLaneLap = isJokerLaneLap,
                IsPitLaneLap = isPitLaneLap,
                MicrosecondsUTC = microsecondsUTC,
                SignalStrength = signalStrength,
                LapNumber = lapNumber,
                LapTimeSeconds = lapTimeSeconds,
                ElapsedTimeSeconds = elapsedTimeSeconds,
                PaceLaps = paceLaps,
                PaceTotalTimeSeconds = paceTotalTimeSeconds,
                RaceLineKPH = raceLineKPH
            };

#pragma warning disable CS0618
            // Laps added through a shared context appear in the store only after the caller's
            // save.
            if (transactionDbContext != null)
                transactionDbContext.PracticeLaps.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.PracticeLaps.Add(item);
                // Here each lap is saved on its own, separately from the session or other laps.
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Creates one pit stop for a session, with its number, duration in seconds and the start
        /// and finish lap numbers, all stored unchecked; a finish lap lower than the start lap is
        /// not rejected here.
        /// </summary>
        public PracticePitStop CreatePracticePitStop(long practiceSessionLID, bool isEdited, bool isValid, long microsecondsUTC, long pitStopNumber, decimal pitStopTimeSeconds, long lapNumberStart, long lapNumberFinish, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new PracticePitStop
            {
                PracticeSessionLID = practiceSessionLID,
                IsEdited = isEdited,
                IsValid = isValid,
                MicrosecondsUTC = microsecondsUTC,
                PitStopNumber = pitStopNumber,
                PitStopTimeSeconds = pitStopTimeSeconds,
                LapNumberStart = lapNumberStart,
                LapNumberFinish = lapNumberFinish
            };

#pragma warning disable CS0618
            // Pit stops share the session-child pattern: only added when the caller supplies the
            // context.
            if (transactionDbContext != null)
                transactionDbContext.PracticePitStops.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.PracticePitStops.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Same field layout as the pit stop creator, but for a sector time, and the object is
        /// added to PracticeSectors instead.
        /// </summary>
        public PracticeSector CreatePracticeSector(long practiceSessionLID, bool isEdited, bool isValid, long microsecondsUTC, long sectorNumber, decimal sectorTimeSeconds, long lapNumberStart, long lapNumberFinish, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new PracticeSector
            {
                PracticeSessionLID = practiceSessionLID,
                IsEdited = isEdited,
                IsValid = isValid,
                MicrosecondsUTC = microsecondsUTC,
                SectorNumber = sectorNumber,
                SectorTimeSeconds = sectorTimeSeconds,
                LapNumberStart = lapNumberStart,
                LapNumberFinish = lapNumberFinish
            };

#pragma warning disable CS0618
            // A caller context lets all sectors of a lap be written with one save.
            if (transactionDbContext != null)
                transactionDbContext.PracticeSectors.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.PracticeSectors.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            return item;
        }

        /// <summary>
        /// Creates a practice session row carrying the setup (track, optional event, transponder or
        /// car identity, class, start type, lap mode, limits) together with its results and
        /// statistics. Results such as completed laps, fastest laps, averages, consistency and
        /// final positions are passed in, not computed; the nullable ones stay null when passed
        /// null.
        /// </summary>
        public PracticeSession CreatePracticeSession(bool isActive, bool isPrivate, long trackLID, long? eventLID, TimingEngine.Enums.TransponderType? transponderType, long? transponderNumber, long? carID, long? videoFrequency, long? driverLID, long? raceClassLID, long startMicrosecondsUTC, long? dragRaceStartMicrosecondsUTC, long endMicrosecondsUTC, TimingEngine.Enums.StartType startType, TimingEngine.Enums.LapMode lapMode, decimal minimumLapTimeSeconds, decimal maximumLapTimeSeconds, long paceTimeMinutes, bool isLapLimit, long lapLimitCount, bool isSpeedTrapMaximumEnabled, decimal speedTrapMaximumSpeedKPH, bool isGPSSpeedDisqualifyEnabled, decimal gpsSpeedDisqualifyKPH, bool isDisqualified, bool isFalseStart, bool isComplete, long? finalPositionOverall, long? finalPositionInClass, decimal? dialInTime, decimal? reactionTime, decimal? sixtyFootTime, decimal? midElapsedTime, decimal? finalElapsedTime, long completedLaps, decimal completedTime, decimal? fastestLap, decimal? secondFastestLap, decimal? thirdFastestLap, decimal? averageLap, decimal? top5Average, decimal? top10Average, decimal? top15Average, decimal? top2Consecutive, decimal? top3Consecutive, decimal? standardDeviation, decimal? consistencyPercent, long jokerLanePassedCount, decimal? fastestSpeedTrapKPH, decimal? fastestRaceLineKPH, decimal? lastVoltage, long? lastTemperatureCelcius, bool isEdited, ScoringEngineDbContext? transactionDbContext = null)
        {
            // GUID is the only value not taken from the arguments: Guid.NewGuid gives each call a
            // fresh identifier, so two sessions created with identical arguments still differ in
            // GUID, and a caller cannot choose it.
            var item = new PracticeSession
            {
                GUID = Guid.NewGuid(),
                IsActive = isActive,
                IsPrivate = isPrivate,
                TrackLID = trackLID,
                EventLID = eventLID,
                TransponderType = transponderType,
                TransponderNumber = transponderNumber,
                CarID = carID,
                VideoFrequency = videoFrequency,
                DriverLID = driverLID,
                RaceClassLID = raceClassLID,
                StartMicrosecondsUTC = startMicrosecondsUTC,
                DragRaceStartMicrosecondsUTC = dragRaceStartMicrosecondsUTC,
                EndMicrosecondsUTC = endMicrosecondsUTC,
                StartType = startType,
                LapMode = lapMode,
                MinimumLapTimeSeconds = minimumLapTimeSeconds,
                MaximumLapTimeSeconds = maximumLapTimeSeconds,
                PaceTimeMinutes = paceTimeMinutes,
                IsLapLimit = isLapLimit,
                LapLimitCount = lapLimitCount,
                IsSpeedTrapMaximumEnabled = isSpeedTrapMaximumEnabled,
                SpeedTrapMaximumSpeedKPH = speedTrapMaximumSpeedKPH,
                IsGPSSpeedDisqualifyEnabled = isGPSSpeedDisqualifyEnabled,
                GPSSpeedDisqualifyKPH = gpsSpeedDisqualifyKPH,
                IsDisqualified = isDisqualified,
                IsFalseStart = isFalseStart,
                IsComplete = isComplete,
                FinalPositionOverall = finalPositionOverall,
                FinalPositionInClass = finalPositionInClass,
                DialInTime = dialInTime,
                ReactionTime = reactionTime,
                SixtyFootTime = sixtyFootTime,
                MidElapsedTime = midElapsedTime,
                FinalElapsedTime = finalElapsedTime,
                CompletedLaps = completedLaps,
                CompletedTime = completedTime,
                FastestLap = fastestLap,
                SecondFastestLap = secondFastestLap,
                ThirdFastestLap = thirdFastestLap,
                AverageLap = averageLap,
                Top5Average = top5Average,
                Top10Average = top10Average,
                Top15Average = top15Average,
                Top2Consecutive = top2Consecutive,
                Top3Consecutive = top3Consecutive,
                StandardDeviation = standardDeviation,
                ConsistencyPercent = consistencyPercent,
                JokerLanePassedCount = jokerLanePassedCount,
                FastestSpeedTrapKPH = fastestSpeedTrapKPH,
                FastestRaceLineKPH = fastestRaceLineKPH,
                LastVoltage = lastVoltage,
                LastTemperatureCelcius = lastTemperatureCelcius,
                IsEdited = isEdited
            };

#pragma warning disable CS0618
            // Child rows such as laps, sectors and pit stops point at the session by its LID, so a
            // caller adding them in the same context needs that key to be known when they are
            // linked.
            if (transactionDbContext != null)
                transactionDbContext.PracticeSessions.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.PracticeSessions.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            // The returned session carries the generated GUID, which callers can read straight
            // away.
            return item;
        }

        /// <summary>
        /// Creates one timeline entry for a session. Flag type, light type and lane number are all
        /// nullable, so an entry may carry a flag, a light, both or neither; nothing here requires
        /// either one.
        /// </summary>
        public PracticeSessionTimelineRecord CreatePracticeSessionTimelineRecord(long practiceSessionLID, TimingEngine.Enums.FlagType? flagType, TimingEngine.Enums.LightType? lightType, long? laneNumber, long microsecondsUTC, ScoringEngineDbContext? transactionDbContext = null)
        {
            var item = new PracticeSessionTimelineRecord
            {
                PracticeSessionLID = practiceSessionLID,
                FlagType = flagType,
                LightType = lightType,
                LaneNumber = laneNumber,
                MicrosecondsUTC = microsecondsUTC
            };

#pragma warning disable CS0618
            // As with the other session children, a caller context defers the write to the
            // caller's save.
            if (transactionDbContext != null)
                transactionDbContext.PracticeSessionTimelineRecords.Add(item);
            else
            {
                using var transactionDBContext = CreateScoringEngineDBContext();
                transactionDBContext.PracticeSessionTimelineRecords.Add(item);
                transactionDBContext.SaveChanges();
            }
#pragma warning restore CS0618    

            // The returned entry is the instance that was added, holding the values passed in.
            return item;
        }
    }
}
