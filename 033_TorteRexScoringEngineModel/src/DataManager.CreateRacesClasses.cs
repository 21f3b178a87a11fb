/*
 * Builds scoring-engine entities from the values passed in and adds each one to an Entity
 * Framework Core context. The entities covered are practice settings, speed traps, printer
 * settings, races, race adjustments, camera settings, race classes and class default settings.
 * Every method uses the same two-way pattern. When the caller supplies transactionDbContext, the
 * new entity is only added to that context and nothing is written, so the caller chooses when
 * SaveChanges runs and can group several creations into one save. Otherwise the method opens its
 * own context through CreateScoringEngineDBContext, adds the entity, saves at once and disposes
 * the context. Each method returns the object it built, so callers can read values filled in on
 * save or link child rows such as camera switch or default split settings, which take their
 * parent's LID as a parameter.
 */
using System;
using Microsoft.EntityFrameworkCore;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        #region PracticeSetting

        /// <summary>
        /// Copies every argument straight into a new PracticeSetting with no validation. Values
        /// such as a minimum lap time above the maximum, a zero session length or a negative rows
        /// count are stored exactly as given. transactionDbContext defaults to null, so a plain
        /// call always takes the self-saving path.
        /// </summary>
        public PracticeSetting CreatePracticeSetting(bool isRunningControlledPractice, long sessionLengthSeconds, long sessionSwitchLengthSeconds, bool isClosePracticeSessionsWhenSwitchEnds, TorteRex.TimingEngine.Enums.StartType startType, TorteRex.TimingEngine.Enums.LapMode lapMode, decimal minimumLapTimeSeconds, decimal maximumLapTimeSeconds, bool isSpeedTrapMaximumEnabled, decimal speedTrapMaximumSpeedKPH, bool isGPSSpeedDisqualifyEnabled, decimal gpsSpeedDisqualifyKPH, long paceTimeMinutes, long exceededTimeMinutes, PracticeDisplayMode practiceDisplayMode, bool isUsingPermanentCarNumbers, long rowsDisplayed, DisplayBoxType displayBox1Type, DisplayBoxType displayBox2Type, DisplayBoxType displayBox3Type, bool isDriverIdleClose, long driverIdleCloseSeconds, bool isLapLimit, long lapLimitCount, ScoringEngineDbContext transactionDbContext = null)
        {
            // The object is built in full before any context sees it, so the context tracks it in
            // the Added state with all of these values already set.
            PracticeSetting practiceSetting = new PracticeSetting()
            {
                IsRunningControlledPractice = isRunningControlledPractice,
                SessionLengthSeconds = sessionLengthSeconds,
                SessionSwitchLengthSeconds = sessionSwitchLengthSeconds,
                IsClosePracticeSessionsWhenSwitchEnds = isClosePracticeSessionsWhenSwitchEnds,
                StartType = startType,
                LapMode = lapMode,
                MinimumLapTimeSeconds = minimumLapTimeSeconds,
                MaximumLapTimeSeconds = maximumLapTimeSeconds,
                IsSpeedTrapMaximumEnabled = isSpeedTrapMaximumEnabled,
                SpeedTrapMaximumSpeedKPH = speedTrapMaximumSpeedKPH,
                IsGPSSpeedDisqualifyEnabled = isGPSSpeedDisqualifyEnabled,
                GPSSpeedDisqualifyKPH = gpsSpeedDisqualifyKPH,
                PaceTimeMinutes = paceTimeMinutes,
                ExceededTimeMinutes = exceededTimeMinutes,
                PracticeDisplayMode = practiceDisplayMode,
                IsUsingPermanentCarNumbers = isUsingPermanentCarNumbers,
                RowsDisplayed = rowsDisplayed,
                DisplayBox1Type = displayBox1Type,
                DisplayBox2Type = displayBox2Type,
                DisplayBox3Type = displayBox3Type,
                IsDriverIdleClose = isDriverIdleClose,
                DriverIdleCloseSeconds = driverIdleCloseSeconds,
                IsLapLimit = isLapLimit,
                LapLimitCount = lapLimitCount,
            };

            // A non-null context means the caller owns the unit of work. The entity is only
            // tracked here, and it is written or discarded together with whatever else is pending
            // in that context when the caller saves or drops it.
            if (transactionDbContext != null)
            {
                // No SaveChanges in this branch. If the caller never saves the shared context,
                // this practice setting is never persisted, even though the method has returned
                // it.
                transactionDbContext.PracticeSettings.Add(practiceSetting);

            }
            else
            {
                // The using block disposes this short-lived context right after the save. The
                // returned entity is then no longer tracked by any context, so changing it later
                // needs a context that attaches or updates it.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    dbContext.PracticeSettings.Add(practiceSetting);

                    // The fresh context holds only this entity, so this save writes just the one
                    // row. If it throws, the exception leaves the method, the context is still
                    // disposed and nothing is returned.
                    dbContext.SaveChanges();
                }
            }

            // In the transaction path this is returned before any save, so values the database
            // assigns when saving are not present yet. In the self-saving path they have been
            // filled in by the save above.
            return practiceSetting;
        }

        #endregion

        #region PracticeSpeedTrap

        /// <summary>
        /// Records one speed-trap reading linked to a practice session through practiceSessionLID.
        /// The lap range, speed and microsecond timestamp are stored as passed, with no check that
        /// lapNumberStart is not after lapNumberFinish or that the speed is positive. The isEdited
        /// and isValid flags are taken from the caller rather than derived here.
        /// </summary>
        public PracticeSpeedTrap CreatePracticeSpeedTrap(long practiceSessionLID, bool isEdited, bool isValid, long microsecondsUTC, long speedTrapNumber, decimal speedTrapKPH, long lapNumberStart, long lapNumberFinish, ScoringEngineDbContext transactionDbContext = null)
        {
            // MicrosecondsUTC is a long count taken as given, and nothing here converts or checks
            // its time base.
            PracticeSpeedTrap practiceSpeedTrap = new PracticeSpeedTrap()
            {
                PracticeSessionLID = practiceSessionLID,
                IsEdited = isEdited,
                IsValid = isValid,
                MicrosecondsUTC = microsecondsUTC,
                SpeedTrapNumber = speedTrapNumber,
                SpeedTrapKPH = speedTrapKPH,
                LapNumberStart = lapNumberStart,
                LapNumberFinish = lapNumberFinish,
            };

            // Passing the shared context lets a batch of speed-trap readings go in with one save,
            // instead of opening and saving a new context for each reading as the else branch
            // does.
            if (transactionDbContext != null)
            {
                transactionDbContext.PracticeSpeedTraps.Add(practiceSpeedTrap);

            }
            else
            {
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    dbContext.PracticeSpeedTraps.Add(practiceSpeedTrap);

                    // Each call without a shared context costs one context creation and one
                    // database write.
                    dbContext.SaveChanges();
                }
            }

            // The same instance that was added is returned, so later changes to it are seen by the
            // shared context while that context still tracks it.
            return practiceSpeedTrap;
        }

        #endregion

        #region PrinterSetting

        // Printer Settings

        public PrinterSetting CreatePrinterSetting(string primaryPrinter, long primaryPrinterNumberOfCopies, PrinterPageSize primaryPrinterPageSize, string secondaryPrinter, long secondaryPrinterNumberOfCopies, PrinterPageSize secondaryPrinterPageSize, string receiptPrinter, long receiptPrinterNumberOfCopies, bool isUsingMinimumInk, bool isPracticeSessionAutoPrinting, bool isCompletedControlledPracticeSessionAutoPrinting, bool isLineupCreationAutoPrinting, bool isLineupBumpUpsAutoPrinting, bool isRaceResultAutoPrinting, bool isRaceResultEditorAutoPrinting, bool isReceiptPracticeSessionAutoPrinting, bool isReceiptRaceResultAutoPrinting, bool isReceiptSpeedTrapAlertAutoPrinting, ScoringEngineDbContext transactionDbContext = null)
        {
            // Printer names are stored as given, including null or empty strings. Copy counts and
            // the many auto-print flags are also stored without range checks, so a copy count of
            // zero or below is kept as is. Primary and secondary printers each carry a page size,
            // while the receipt printer has only a name and a copy count.
            PrinterSetting printerSetting = new PrinterSetting()
            {
                PrimaryPrinter = primaryPrinter,
                PrimaryPrinterNumberOfCopies = primaryPrinterNumberOfCopies,
                PrimaryPrinterPageSize = primaryPrinterPageSize,
                SecondaryPrinter = secondaryPrinter,
                SecondaryPrinterNumberOfCopies = secondaryPrinterNumberOfCopies,
                SecondaryPrinterPageSize = secondaryPrinterPageSize,
                ReceiptPrinter = receiptPrinter,
                ReceiptPrinterNumberOfCopies = receiptPrinterNumberOfCopies,
                IsUsingMinimumInk = isUsingMinimumInk,
                IsPracticeSessionAutoPrinting = isPracticeSessionAutoPrinting,
                IsCompletedControlledPracticeSessionAutoPrinting = isCompletedControlledPracticeSessionAutoPrinting,
                IsLineupCreationAutoPrinting = isLineupCreationAutoPrinting,
                IsLineupBumpUpsAutoPrinting = isLineupBumpUpsAutoPrinting,
                IsRaceResultAutoPrinting = isRaceResultAutoPrinting,
                IsRaceResultEditorAutoPrinting = isRaceResultEditorAutoPrinting,
                IsReceiptPracticeSessionAutoPrinting = isReceiptPracticeSessionAutoPrinting,
                IsReceiptRaceResultAutoPrinting = isReceiptRaceResultAutoPrinting,
                IsReceiptSpeedTrapAlertAutoPrinting = isReceiptSpeedTrapAlertAutoPrinting,
            };

            // As in the other factories, a shared context only gets the row added and leaves
            // saving to its owner.
            if (transactionDbContext != null)
            {
                transactionDbContext.PrinterSettings.Add(printerSetting);
            }
            else
            {
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    dbContext.PrinterSettings.Add(printerSetting);

                    // The save happens before the using block ends, so the settings row is written
                    // even though the context is disposed right after.
                    dbContext.SaveChanges();
                }
            }

            return printerSetting;
        }

        #endregion

        #region Race

        // Races

        public Race CreateRace(bool isActive, string name, string information, string color, bool isGridTopSeedAlone, bool isGridNewRowOnClassChange, long gridNumberPerRow, long gridNumberRowIncrementor, StagingRowOrderType stagingRowOrderType, RaceType type, string mainLetter, long? mainNumber, long multiMainCount, long? mainLadderFraction, bool? mainLadderIsOdd, BracketRoundType? bracketRoundType, long? bracketRoundOrderNumber, long? bracketRaceOrderNumber, BracketRoundType? bracketWinnersNextBracketRoundType, long? bracketWinnersNextBracketRoundOrderNumber, long? bracketWinnersNextBracketRaceOrderNumber, BracketRoundType? bracketLosersNextBracketRoundType, long? bracketLosersNextBracketRoundOrderNumber, long? bracketLosersNextBracketRaceOrderNumber, long roundLID, long raceClassLID, long orderNumber, long raceClassOrderNumber, long raceClassTotalNumber, bool isComplete, bool isOfficial, DateTime? officialUTCDateTime, string officialSignature, long? splitCount, long? sectorCount, long? segmentCount, TorteRex.TimingEngine.Enums.LapMode? lapMode, decimal? minimumLapTimeSeconds, decimal? maximumLapTimeSeconds, TorteRex.TimingEngine.Enums.HeadsUpFirstLapType? headsUpFirstLapType, long? headsUpFirstLapAlternativeMinimumLapTimeSeconds, bool? isHeadsUpHoleShotTimeCalculated, bool? isClockPausedUnderCaution, bool? isPasingAllowedDuringYellowFlag, bool? isPassingAllowedDuringRedFlag, bool? isStaggeredStartFirstLapAllowedInStatistics, bool? isHeadsUpFirstLapAllowedInStatistics, bool? isCautionLapsAllowedInStatistics, bool? isAutoCompleteEnabled, bool? isAutoIsDidNotStart, bool? isAutoIsDidNotFinish, bool? isLapLimit, long? lapLimitCount, bool? isAllowLapsAfterTimeExpires, long? allowLapsAfterTimeExpiresCount, bool? isFinalLapAfterLeaderFinishes, TorteRex.TimingEngine.Enums.SplitEnforcementType? splitEnforcementType, bool? isOnlyCountSectorsAfterHoleshot, bool? isJokerLaneCountedImmediately, long? jokerLaneMaximumCountsPerLap, bool? isInvalidAfterJokerLane, long? invalidAfterJokerLaneCount, bool? allowJokerLaneLapAsFastestLap, decimal? pitLaneMinimumTimeSeconds, long? pitLaneFinishLineTimeoutSeconds, bool? isSpeedTrapMaximumEnabled, decimal? speedTrapMaximumSpeedKPH, bool? isGPSSpeedDisqualifyEnabled, decimal? gpsSpeedDisqualifyKPH, TorteRex.TimingEngine.Enums.RaceClassSortingType? raceClassSortingType, bool? isUsingFinishRaceClassSorting, TorteRex.TimingEngine.Enums.RaceClassSortingType? finishRaceClassSortingType, TorteRex.TimingEngine.Enums.SortingType? sortingType, bool? isUsingFinishSorting, TorteRex.TimingEngine.Enums.SortingType? finishSortingType, TorteRex.TimingEngine.Enums.StartType? startType, bool? isForcedStart, TorteRex.TimingEngine.Enums.LengthType? lengthType, bool? isMultipleTranspondersAllowed, long? lengthSeconds, long? lengthLaps, bool isStartPreTriggered, long? startMicrosecondsUTC, long? cautionMicroseconds, long? endMicrosecondsUTC, string notes, DateTime? resultsLastUpdatedDateTimeUTC, ScoringEngineDbContext transactionDbContext = null)
        {
            // Race and RaceClass are the only entities in this group that carry a GUID. Here it is
            // always a new Guid.NewGuid() value, so two races built from identical arguments still
            // differ by GUID. The many nullable settings are copied across as they are, so a null
            // argument leaves that setting null on the stored race. Order numbers, bracket links
            // and timing fields are not checked against each other or against other races.
            Race race = new Race()
            {
                GUID = Guid.NewGuid(),
                IsActive = isActive,
                Name = name,
                Information = information,
                Color = color,
                IsGridTopSeedAlone = isGridTopSeedAlone,
                IsGridNewRowOnClassChange = isGridNewRowOnClassChange,
                GridNumberPerRow = gridNumberPerRow,
                GridNumberRowIncrementor = gridNumberRowIncrementor,
                StagingRowOrderType = stagingRowOrderType,
                Type = type,
                MainLetter = mainLetter,
                MainNumber = mainNumber,
                MultiMainCount = multiMainCount,
                MainLadderFraction = mainLadderFraction,
                MainLadderIsOdd = mainLadderIsOdd,
                BracketRoundType = bracketRoundType,
                BracketRoundOrderNumber = bracketRoundOrderNumber,
                BracketRaceOrderNumber = bracketRaceOrderNumber,
                BracketWinnersNextBracketRoundType = bracketWinnersNextBracketRoundType,
                BracketWinnersNextBracketRoundOrderNumber = bracketWinnersNextBracketRoundOrderNumber,
                BracketWinnersNextBracketRaceOrderNumber = bracketWinnersNextBracketRaceOrderNumber,
                BracketLosersNextBracketRoundType = bracketLosersNextBracketRoundType,
                BracketLosersNextBracketRoundOrderNumber = bracketLosersNextBracketRoundOrderNumber,
                BracketLosersNextBracketRaceOrderNumber = bracketLosersNextBracketRaceOrderNumber,
                RoundLID = roundLID,
                RaceClassLID = raceClassLID,
                OrderNumber = orderNumber,
                RaceClassOrderNumber = raceClassOrderNumber,
                RaceClassTotalNumber = raceClassTotalNumber,
                IsComplete = isComplete,
                IsOfficial = isOfficial,
                OfficialUTCDateTime = officialUTCDateTime,
                OfficialSignature = officialSignature,
                SplitCount = splitCount,
                SectorCount = sectorCount,
                SegmentCount = segmentCount,
                LapMode = lapMode,
                MinimumLapTimeSeconds = minimumLapTimeSeconds,
                MaximumLapTimeSeconds = maximumLapTimeSeconds,
                HeadsUpFirstLapType = headsUpFirstLapType,
                HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = headsUpFirstLapAlternativeMinimumLapTimeSeconds,
                IsHeadsUpHoleShotTimeCalculated = isHeadsUpHoleShotTimeCalculated,
                IsClockPausedUnderCaution = isClockPausedUnderCaution,
                IsPassingAllowedDuringYellowFlag = isPasingAllowedDuringYellowFlag,
                IsPassingAllowedDuringRedFlag = isPassingAllowedDuringRedFlag,
                IsStaggeredStartFirstLapAllowedInStatistics = isStaggeredStartFirstLapAllowedInStatistics,
                IsHeadsUpFirstLapAllowedInStatistics = isHeadsUpFirstLapAllowedInStatistics,
                IsCautionLapsAllowedInStatistics = isCautionLapsAllowedInStatistics,
                IsAutoCompleteEnabled = isAutoCompleteEnabled,
                IsAutoIsDidNotStart = isAutoIsDidNotStart,
                IsAutoIsDidNotFinish = isAutoIsDidNotFinish,
                IsLapLimit = isLapLimit,
                LapLimitCount = lapLimitCount,
                IsAllowLapsAfterTimeExpires = isAllowLapsAfterTimeExpires,
                AllowLapsAfterTimeExpiresCount = allowLapsAfterTimeExpiresCount,
                IsFinalLapAfterLeaderFinishes = isFinalLapAfterLeaderFinishes,
                SplitEnforcementType = splitEnforcementType,
                IsOnlyCountSectorsAfterHoleshot = isOnlyCountSectorsAfterHoleshot,
                IsJokerLaneCountedImmediately = isJokerLaneCountedImmediately,
                JokerLaneMaximumCountsPerLap = jokerLaneMaximumCountsPerLap,
                IsInvalidAfterJokerLane = isInvalidAfterJokerLane,
                InvalidAfterJokerLaneCount = invalidAfterJokerLaneCount,
                AllowJokerLaneLapAsFastestLap = allowJokerLaneLapAsFastestLap,
                PitLaneMinimumTimeSeconds = pitLaneMinimumTimeSeconds,
                PitLaneFinishLineTimeoutSeconds = pitLaneFinishLineTimeoutSeconds,
                IsSpeedTrapMaximumEnabled = isSpeedTrapMaximumEnabled,
                SpeedTrapMaximumSpeedKPH = speedTrapMaximumSpeedKPH,
                IsGPSSpeedDisqualifyEnabled = isGPSSpeedDisqualifyEnabled,
                GPSSpeedDisqualifyKPH = gpsSpeedDisqualifyKPH,
                RaceClassSortingType = raceClassSortingType,
                IsUsingFinishRaceClassSorting = isUsingFinishRaceClassSorting,
                FinishRaceClassSortingType = finishRaceClassSortingType,
                SortingType = sortingType,
                IsUsingFinishSorting = isUsingFinishSorting,
                FinishSortingType = finishSortingType,
                StartType = startType,
                IsForcedStart = isForcedStart,
                LengthType = lengthType,
                IsMultipleTranspondersAllowed = isMultipleTranspondersAllowed,
                LengthSeconds = lengthSeconds,
                LengthLaps = lengthLaps,
                IsStartPreTriggered = isStartPreTriggered,
                StartMicrosecondsUTC = startMicrosecondsUTC,
                CautionMicroseconds = cautionMicroseconds,
                EndMicrosecondsUTC = endMicrosecondsUTC,
                Notes = notes,
                ResultsLastUpdatedDateTimeUTC = resultsLastUpdatedDateTimeUTC,
            };

            // Creating many races, for example a full set for a round, can share one
            // transactionDbContext so that either all of them or none are saved together.
            if (transactionDbContext != null)
            {
                // Only tracked at this point. In this branch RoundLID and RaceClassLID are not
                // checked against existing rows here, so any conflict surfaces when the caller
                // saves.
                transactionDbContext.Races.Add(race);
            }
            else
            {
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    dbContext.Races.Add(race);

                    // Writes the race with its new GUID in a single save. A foreign-key or
                    // constraint failure throws from here and no race is returned.
                    dbContext.SaveChanges();
                }
            }

            // Callers get back the object carrying the GUID made above, which can identify the
            // race before the database has assigned anything else.
            return race;
        }

        #endregion

        #region RaceAdjustment

        // Race Adjustments

        public RaceAdjustment CreateRaceAdjustment(long raceEntryLID, TorteRex.TimingEngine.Enums.AdjustmentType adjustmentType, TorteRex.TimingEngine.Enums.AdjustmentFieldType adjustmentFieldType, long longNumber, decimal? decimalNumber, string notes, DateTime dateTimeUTC, ScoringEngineDbContext transactionDbContext = null)
        {
            // Adds one adjustment to the race entry given by raceEntryLID. longNumber is always
            // stored, while decimalNumber may be null, so a caller can set either one or both
            // depending on the adjustment field type. dateTimeUTC is stored as passed, with no
            // conversion of its DateTimeKind.
            RaceAdjustment raceAdjustment = new RaceAdjustment()
            {
                RaceEntryLID = raceEntryLID,
                AdjustmentType = adjustmentType,
                AdjustmentFieldType = adjustmentFieldType,
                LongNumber = longNumber,
                DecimalNumber = decimalNumber,
                Notes = notes,
                DateTimeUTC = dateTimeUTC,
            };

            // Shared-context callers can save several adjustments for one entry in one
            // SaveChanges.
            if (transactionDbContext != null)
            {
                transactionDbContext.RaceAdjustments.Add(raceAdjustment);
            }
            else
            {
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    dbContext.RaceAdjustments.Add(raceAdjustment);

                    // Each standalone adjustment is saved on its own, so a failure here does not
                    // undo adjustments created by earlier calls.
                    dbContext.SaveChanges();
                }
            }

            return raceAdjustment;
        }

        #endregion

        #region RaceCameraSetting

        // Race Camera Setting

        public RaceCameraSetting CreateRaceCameraSetting(bool isCameraSwitching, string triggerFileFolder, string idleCamera, CameraSwitchTriggerType cameraSwitchTriggerType, decimal seedLapSeconds, ScoringEngineDbContext transactionDbContext = null)
        {
            // Builds the top-level camera setting. Its switch rows are created separately by
            // CreateRaceCameraSwitchSetting and point back to it by LID. triggerFileFolder and
            // idleCamera are stored as plain strings without checking that they exist or are
            // non-empty. seedLapSeconds is stored as given.
            RaceCameraSetting raceCameraSetting = new RaceCameraSetting()
            {
                IsCameraSwitching = isCameraSwitching,
                TriggerFileFolder = triggerFileFolder,
                IdleCamera = idleCamera,
                CameraSwitchTriggerType = cameraSwitchTriggerType,
                SeedLapSeconds = seedLapSeconds,
            };

            // To create a camera setting and its switch rows in one save, the caller needs a
            // shared context together with a way to know this setting's LID before saving.
            if (transactionDbContext != null)
            {
                transactionDbContext.RaceCameraSettings.Add(raceCameraSetting);
            }
            else
            {
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    dbContext.RaceCameraSettings.Add(raceCameraSetting);

                    // After this save returns, the setting's LID can be read from the returned
                    // object and passed to CreateRaceCameraSwitchSetting.
                    dbContext.SaveChanges();
                }
            }

            return raceCameraSetting;
        }

        /// <summary>
        /// Each switch row belongs to the camera setting named by raceCameraSettingLID, and
        /// orderNumber sets its place among that setting's rows. fromPercent and toPercent are
        /// stored without checking that they fall in 0 to 100, that from is below to, or that
        /// ranges of sibling rows do not overlap. Duplicate order numbers are not rejected here.
        /// </summary>
        public RaceCameraSwitchSetting CreateRaceCameraSwitchSetting(long raceCameraSettingLID, long orderNumber, string cameraName, long fromPercent, long toPercent, long sectorNumber, ScoringEngineDbContext transactionDbContext = null)
        {
            RaceCameraSwitchSetting raceCameraSwitchSetting = new RaceCameraSwitchSetting()
            {
                RaceCameraSettingLID = raceCameraSettingLID,
                OrderNumber = orderNumber,
                CameraName = cameraName,
                FromPercent = fromPercent,
                ToPercent = toPercent,
                SectorNumber = sectorNumber,
            };

            // A shared context lets all switch rows for one camera setting be added and then saved
            // together.
            if (transactionDbContext != null)
            {
                transactionDbContext.RaceCameraSwitchSettings.Add(raceCameraSwitchSetting);
            }
            else
            {
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    dbContext.RaceCameraSwitchSettings.Add(raceCameraSwitchSetting);

                    // The row is written only if raceCameraSettingLID satisfies whatever
                    // constraints the database enforces; otherwise this call throws.
                    dbContext.SaveChanges();
                }
            }

            return raceCameraSwitchSetting;
        }

        #endregion

        #region RaceClass

        // Race Classes

        public RaceClass CreateRaceClass(bool isActive, string name, string abbreviation, string color, string notes, long globalRaceClassCategoryID, long? globalRaceClassID, long? importID = null, ScoringEngineDbContext transactionDbContext = null)
        {
            // Convenience overload that passes null for the id and a new GUID, then delegates to
            // the full overload. Saving and the handling of transactionDbContext are therefore
            // identical in both. importID keeps its default of null unless the caller sets it.
            return CreateRaceClass(null, Guid.NewGuid(), isActive, name, abbreviation, color, notes, globalRaceClassCategoryID, globalRaceClassID, importID, transactionDbContext);
        }

        /// <summary>
        /// Full overload in which the caller supplies both id and GUID. A null id leaves ID null on
        /// the entity. A non-null id is written straight into ID, and any clash with an existing
        /// row shows up only when the context is saved. The GUID is used exactly as passed, with no
        /// new one generated.
        /// </summary>
        public RaceClass CreateRaceClass(long? id, Guid guid, bool isActive, string name, string abbreviation, string color, string notes, long globalRaceClassCategoryID, long? globalRaceClassID, long? importID = null, ScoringEngineDbContext transactionDbContext = null)
        {
            RaceClass raceClass = new RaceClass()
            {
                ID = id,
                GUID = guid,
                IsActive = isActive,
                Name = name,
                Abbreviation = abbreviation,
                Color = color,
                Notes = notes,
                GlobalRaceClassCategoryID = globalRaceClassCategoryID,
                GlobalRaceClassID = globalRaceClassID,
                ImportID = importID,
            };

            // When the shared context is used, the class and any rows created for it, such as its
            // default settings, can be saved in one step by the caller.
            if (transactionDbContext != null)
            {
                transactionDbContext.RaceClasses.Add(raceClass);

            }
            else
            {
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    dbContext.RaceClasses.Add(raceClass);

                    // Saving here writes the class at once, so its values can be read from the
                    // returned object and passed to CreateRaceClassDefaultSetting as raceClassLID.
                    dbContext.SaveChanges();
                }
            }

            // Both overloads return this same instance, whichever path saved or tracked it.
            return raceClass;
        }

        #endregion

        #region RaceClassDefaultSetting

        // Race Class Default Settings

        public RaceClassDefaultSetting CreateRaceClassDefaultSetting(long raceClassLID, CountdownAudioType countdownAudioType, long countdownTicks, decimal countdownTickDelaySeconds, bool isStartDelayRandom, decimal startDelayRandomFromSeconds, decimal startDelayRandomToSeconds, decimal startDelaySeconds, TorteRex.TimingEngine.Enums.LapMode lapMode, decimal minimumLapTimeSeconds, decimal maximumLapTimeSeconds, TorteRex.TimingEngine.Enums.HeadsUpFirstLapType headsUpFirstLapType, decimal headsUpFirstLapAlternativeMinimumLapTimeSeconds, bool isHeadsUpHoleShotTimeCalculated, bool isClockPausedUnderCaution, bool isPassingAllowedDuringYellowFlag, bool isPassingAllowedDuringRedFlag, bool isStaggeredStartFirstLapAllowedInStatistics, bool isHeadsUpFirstLapAllowedInStatistics, bool isCautionLapsAllowedInStatistics, bool isBrokenDetectionEnabled, decimal brokenAfterMultiplier, bool isAutoCompleteEnabled, bool isAutoIsDidNotStart, bool isAutoIsDidNotFinish, bool isStaggeredStartCalloutAnnounced, decimal staggeredStartCalloutDelayBeforeStartSeconds, StaggeredStartCalloutAudioType staggeredStartCalloutAudioType, decimal staggeredStartCalloutDelayBetweenDriversSeconds, StaggeredFirstPassingAudioType staggeredFirstPassingAudioType, TorteRex.TimingEngine.Enums.SplitEnforcementType splitEnforcementType, bool isOnlyCountSectorsAfterHoleshot, bool isJokerLaneCountedImmediately, long jokerLaneMaximumCountsPerLap, decimal jokerLaneMinimumLapTimeSeconds, bool isInvalidAfterJokerLane, long invalidAfterJokerLaneCount, bool allowJokerLaneLapAsFastestLap, decimal pitLaneMinimumTimeSeconds, long pitLaneFinishLineTimeoutSeconds, bool isSpeedTrapMaximumEnabled, decimal speedTrapMaximumSpeedKPH, bool isGPSSpeedDisqualifyEnabled, decimal gpsSpeedDisqualifyKPH, ScoringEngineDbContext transactionDbContext = null)
        {
            // Holds the default settings for the race class given by raceClassLID. Unlike
            // CreateRace, every setting parameter here is non-nullable, so callers must give a
            // concrete value for each one. The random start-delay bounds are stored without
            // checking that the from value is not greater than the to value. The same applies to
            // the minimum and maximum lap times and to counts and multipliers, which can be zero
            // or negative.
            RaceClassDefaultSetting raceClassDefaultSetting = new RaceClassDefaultSetting()
            {
                RaceClassLID = raceClassLID,
                CountdownAudioType = countdownAudioType,
                CountdownTicks = countdownTicks,
                CountdownTickDelaySeconds = countdownTickDelaySeconds,
                IsStartDelayRandom = isStartDelayRandom,
                StartDelayRandomFromSeconds = startDelayRandomFromSeconds,
                StartDelayRandomToSeconds = startDelayRandomToSeconds,
                StartDelaySeconds = startDelaySeconds,
                LapMode = lapMode,
                MinimumLapTimeSeconds = minimumLapTimeSeconds,
                MaximumLapTimeSeconds = maximumLapTimeSeconds,
                HeadsUpFirstLapType = headsUpFirstLapType,
                HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = headsUpFirstLapAlternativeMinimumLapTimeSeconds,
                IsHeadsUpHoleShotTimeCalculated = isHeadsUpHoleShotTimeCalculated,
                IsClockPausedUnderCaution = isClockPausedUnderCaution,
                IsPassingAllowedDuringYellowFlag = isPassingAllowedDuringYellowFlag,
                IsPassingAllowedDuringRedFlag = isPassingAllowedDuringRedFlag,
                IsStaggeredStartFirstLapAllowedInStatistics = isStaggeredStartFirstLapAllowedInStatistics,
                IsHeadsUpFirstLapAllowedInStatistics = isHeadsUpFirstLapAllowedInStatistics,
                IsCautionLapsAllowedInStatistics = isCautionLapsAllowedInStatistics,
                IsBrokenDetectionEnabled = isBrokenDetectionEnabled,
                BrokenAfterMultiplier = brokenAfterMultiplier,
                IsAutoCompleteEnabled = isAutoCompleteEnabled,
                IsAutoIsDidNotStart = isAutoIsDidNotStart,
                IsAutoIsDidNotFinish = isAutoIsDidNotFinish,
                IsStaggeredStartCalloutAnnounced = isStaggeredStartCalloutAnnounced,
                StaggeredStartCalloutDelayBeforeStartSeconds = staggeredStartCalloutDelayBeforeStartSeconds,
                StaggeredStartCalloutAudioType = staggeredStartCalloutAudioType,
                StaggeredStartCalloutDelayBetweenDriversSeconds = staggeredStartCalloutDelayBetweenDriversSeconds,
                StaggeredFirstPassingAudioType = staggeredFirstPassingAudioType,
                SplitEnforcementType = splitEnforcementType,
                IsOnlyCountSectorsAfterHoleshot = isOnlyCountSectorsAfterHoleshot,
                IsJokerLaneCountedImmediately = isJokerLaneCountedImmediately,
                JokerLaneMaximumCountsPerLap = jokerLaneMaximumCountsPerLap,
                JokerLaneMinimumLapTimeSeconds = jokerLaneMinimumLapTimeSeconds,
                IsInvalidAfterJokerLane = isInvalidAfterJokerLane,
                InvalidAfterJokerLaneCount = invalidAfterJokerLaneCount,
                AllowJokerLaneLapAsFastestLap = allowJokerLaneLapAsFastestLap,
                PitLaneMinimumTimeSeconds = pitLaneMinimumTimeSeconds,
                PitLaneFinishLineTimeoutSeconds = pitLaneFinishLineTimeoutSeconds,
                IsSpeedTrapMaximumEnabled = isSpeedTrapMaximumEnabled,
                SpeedTrapMaximumSpeedKPH = speedTrapMaximumSpeedKPH,
                IsGPSSpeedDisqualifyEnabled = isGPSSpeedDisqualifyEnabled,
                GPSSpeedDisqualifyKPH = gpsSpeedDisqualifyKPH,
            };

            // A shared context lets the default setting and its split rows, created by
            // CreateRaceClassDefaultSplitSetting, be saved together.
            if (transactionDbContext != null)
            {
                transactionDbContext.RaceClassDefaultSettings.Add(raceClassDefaultSetting);
            }
            else
            {
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    dbContext.RaceClassDefaultSettings.Add(raceClassDefaultSetting);

                    // Standalone saving writes this row alone. Split rows added later need this
                    // row's LID from the returned object.
                    dbContext.SaveChanges();
                }
            }

            // The returned object is what callers read to link split rows and other records to
            // these defaults.
            return raceClassDefaultSetting;
        }
        /// <summary>
        /// Adds one per-sector lap-to-sector minimum for the default setting given by
        /// raceClassDefaultSettingLID. It keeps a separate minimum for the first lap and for later
        /// laps. sectorNumber is not checked for range or for duplicates within the same default
        /// setting, and both times are stored as given.
        /// </summary>
        public RaceClassDefaultSplitSetting CreateRaceClassDefaultSplitSetting(long raceClassDefaultSettingLID, long sectorNumber, decimal firstLapMinimumLapToSectorTimeSeconds, decimal minimumLapToSectorTimeSeconds, ScoringEngineDbContext transactionDbContext = null)
        {
            RaceClassDefaultSplitSetting raceClassDefaultSplitSetting = new RaceClassDefaultSplitSetting()
            {
                RaceClassDefaultSettingLID = raceClassDefaultSettingLID,
                SectorNumber = sectorNumber,
                FirstLapMinimumLapToSectorTimeSeconds = firstLapMinimumLapToSectorTimeSeconds,
                MinimumLapToSectorTimeSeconds = minimumLapToSectorTimeSeconds,
            };

            // Several split rows for one default setting can share this context and be saved in
            // one call by the owner.
            if (transactionDbContext != null)
            {
                transactionDbContext.RaceClassDefaultSplitSettings.Add(raceClassDefaultSplitSetting);
            }
            else
            {
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    dbContext.RaceClassDefaultSplitSettings.Add(raceClassDefaultSplitSetting);

                    // Like every other standalone path in this group, this save writes one row and
                    // throws if the database rejects the parent LID or a constraint.
                    dbContext.SaveChanges();
                }
            }

            // As elsewhere, database-assigned values on this object are present only once a save
            // has run.
            return raceClassDefaultSplitSetting;
        }

        #endregion
    }
}
