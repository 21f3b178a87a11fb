/*
 * Builds settings, reference and result records for the scoring engine and stores each one through
 * the data context. Each of the seven Create methods copies its arguments into a new entity and
 * then takes one of two paths. If the caller passes a context, the entity is only added to that
 * context and nothing is saved. Otherwise the method opens its own context, adds the entity, saves
 * at once and disposes the context. The returned object is always the same instance that was
 * added, so callers keep a reference to what was staged or saved. None of the methods validate or
 * derive values from their arguments; Track is the only one that fills a field the caller does not
 * supply, its GUID.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;
using TorteRex.ScoringEngine.Model.Enums;
using Microsoft.Data.Sqlite;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// Stores a driver's standing in one class of one series. The three points totals and the
        /// adjustment are written exactly as passed. The method does not compute
        /// PointsEventsTotalAfterAdjustments from the other figures, so the caller must supply
        /// totals that agree. For example, passing 120, -5, 10 and 200 stores 200 as the
        /// after-adjustment total. Nullable arguments such as region, skill level and the two
        /// manufacturer IDs are stored as null when omitted. The tie-breaker text is kept only as a
        /// display string.
        /// </summary>
        public SeriesResult CreateSeriesResult(long seriesLID, long driverLID, long raceClassLID, Region? region, FENNELIXSkillLevel? fennelixSkillLevel, bool fennelixIsYoungJunior, bool fennelixIsJunior, bool fennelixIsMasters, string permanentNumber, string primaryColor, string secondaryColor, long? globalManufacturerID, long? globalChassisManufacturerID, bool isActive, long position, decimal pointsEventsTotalBeforeAdjustments, decimal pointsSeriesAdjustment, decimal pointsEventsTotalAdjustments, decimal pointsEventsTotalAfterAdjustments, string pointsSeriesAdjustmentNotes, string tieBreakerDisplay, ScoringEngineDbContext transactionDbContext = null)
        {
            // The initializer only builds an object in memory. No context tracks it until one of
            // the Add calls below, so returning early here would persist nothing.
            SeriesResult newSeriesResult = new SeriesResult()
            {
                SeriesLID = seriesLID,
                DriverLID = driverLID,
                RaceClassLID = raceClassLID,
                Region = region,
                FENNELIXSkillLevel = fennelixSkillLevel,
                FENNELIXIsYoungJunior = fennelixIsYoungJunior,
                FENNELIXIsJunior = fennelixIsJunior,
                FENNELIXIsMasters = fennelixIsMasters,
                PermanentNumber = permanentNumber,
                PrimaryColor = primaryColor,
                SecondaryColor = secondaryColor,
                GlobalManufacturerID = globalManufacturerID,
                GlobalChassisManufacturerID = globalChassisManufacturerID,
                IsActive = isActive,
                Position = position,
                PointsEventsTotalBeforeAdjustments = pointsEventsTotalBeforeAdjustments,
                PointsSeriesAdjustment = pointsSeriesAdjustment,
                PointsEventsTotalAdjustments = pointsEventsTotalAdjustments,
                PointsEventsTotalAfterAdjustments = pointsEventsTotalAfterAdjustments,
                PointsSeriesAdjustmentNotes = pointsSeriesAdjustmentNotes,
                TieBreakerDisplay = tieBreakerDisplay
            };

            // A supplied context means the caller owns the unit of work. The row is written only
            // when that caller later calls SaveChanges, together with whatever else it has staged.
            // If the caller never saves, or disposes the context first, no row is created, even
            // though this method has already returned the object.
            if (transactionDbContext != null)
            {
                // Add only marks the entity for insertion. Key values the store generates are not
                // known yet, so code that reads them from the returned object must wait until the
                // caller has saved.
                transactionDbContext.SeriesResults.Add(newSeriesResult);
            }
            else
            {
                // The using block disposes this context as soon as the save finishes or throws.
                // The returned entity therefore outlives the context that inserted it and is no
                // longer tracked by any live context.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    // In this branch the entity goes into a fresh context that holds nothing else,
                    // so the save below inserts only this row.
                    dbContext.SeriesResults.Add(newSeriesResult);
                    // A failed save throws out of the method, so no object is returned. The
                    // context is still disposed on the way out.
                    dbContext.SaveChanges();
                }
            }

            // On the self-saving path this instance already carries any store-generated values set
            // during SaveChanges. On the caller-context path it reflects only what was passed in.
            return newSeriesResult;
        }

        /// <summary>
        /// Holds the five on/off switches for automatic text messages: after a practice session
        /// finishes or is edited, on bump-ups, and after a race finishes or is edited. The flags
        /// are independent and copied verbatim, so any combination, including all false, is stored
        /// as given.
        /// </summary>
        public SMSSetting CreateSMSSetting(bool isAutomaticSMSOnPracticeSessionFinish, bool isAutomaticSMSOnPracticeSessionEditSave, bool isAutomaticSMSOnBumpUps, bool isAutomaticSMSOnRaceFinish, bool isAutomaticSMSOnRaceEditSave, ScoringEngineDbContext transactionDbContext = null)
        {
            // Only the five flags are set. Any other members of SMSSetting keep whatever defaults
            // the type gives them.
            SMSSetting newSMSSetting = new SMSSetting()
            {
                IsAutomaticSMSOnPracticeSessionFinish = isAutomaticSMSOnPracticeSessionFinish,
                IsAutomaticSMSOnPracticeSessionEditSave = isAutomaticSMSOnPracticeSessionEditSave,
                IsAutomaticSMSOnBumpUps = isAutomaticSMSOnBumpUps,
                IsAutomaticSMSOnRaceFinish = isAutomaticSMSOnRaceFinish,
                IsAutomaticSMSOnRaceEditSave = isAutomaticSMSOnRaceEditSave
            };

            // The same two-path choice as the other factories applies here: stage on the caller's
            // context, or insert immediately through a private one.
            if (transactionDbContext != null)
            {
                // Staged only. The settings row exists in the store only after the owning context
                // is saved.
                transactionDbContext.SMSSettings.Add(newSMSSetting);
            }
            else
            {
                // A short-lived context isolates this insert from any other pending work. It also
                // means the insert cannot be rolled back together with the caller's other changes.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    // Marks the settings row for insertion in the private context.
                    dbContext.SMSSettings.Add(newSMSSetting);
                    // Writes the row now. Any exception from the store propagates to the caller
                    // unchanged.
                    dbContext.SaveChanges();
                }
            }

            // The caller gets back the same tracked-or-saved instance, not a copy read back from
            // the store.
            return newSMSSetting;
        }

        /// <summary>
        /// Stores sound behaviour. The first three values are the master switch, volume and
        /// balance. Most of the rest come as pairs of an enable flag and the file path to play.
        /// Volume, balance and the decoder number are copied without any range check. The paths are
        /// stored as text; nothing here checks that a file exists. A disabled sound keeps its path,
        /// so turning it back on later can reuse the stored file.
        /// </summary>
        public SoundSetting CreateSoundSetting(bool isEnabled, long volume, long balance, bool practiceSoundsControlledPracticeStart, string practiceSoundsControlledPracticeStartFilePath, bool practiceSoundsControlledPracticeFinish, string practiceSoundsControlledPracticeFinishFilePath, bool practiceSoundsLapCrossed, string practiceSoundsLapCrossedFilePath, bool practiceSoundsInvalidLap, string practiceSoundsInvalidLapFilePath, bool practiceSoundsJokerLaneCrossed, string practiceSoundsJokerLaneCrossedFilePath, bool practiceSoundsGPSSpeedDisqualify, string practiceSoundsGPSSpeedDisqualifyFilePath, bool raceSoundsCountdownToStart, string raceSoundsCountdownToStartFilePath, bool raceSoundsStartOfTheRace, string raceSoundsStartOfTheRaceFilePath, bool raceSoundsLapCrossed, string raceSoundsLapCrossedFilePath, bool raceSoundsLapCrossedAsLeader, string raceSoundsLapCrossedAsLeaderFilePath, bool raceSoundsLapCrossedAsLeaderWithTQ, string raceSoundsLapCrossedAsLeaderWithTQFilePath, bool raceSoundsDecoderNumberCrossed, long raceSoundsDecoderNumber, string raceSoundsDecoderNumberCrossedFilePath, bool raceSoundsPhotocellDetected, string raceSoundsPhotocellDetectedFilePath, bool raceSoundsUnknownTransponder, string raceSoundsUnknownTransponderFilePath, bool raceSoundsInvalidLap, string raceSoundsInvalidLapFilePath, bool raceSoundsJokerLaneCrossed, string raceSoundsJokerLaneCrossedFilePath, bool raceSoundsGPSSpeedDisqualify, string raceSoundsGPSSpeedDisqualifyFilePath, bool raceSoundsGreenFlag, string raceSoundsGreenFlagFilePath, bool raceSoundsYellowFlag, string raceSoundsYellowFlagFilePath, bool raceSoundsRedFlag, string raceSoundsRedFlagFilePath, bool raceSoundsEndOfTheRace, string raceSoundsEndOfTheRaceFilePath, bool customSounds1, string customSounds1FilePath, bool customSounds2, string customSounds2FilePath, bool customSounds3, string customSounds3FilePath, ScoringEngineDbContext transactionDbContext = null)
        {
            // RaceSoundsDecoderNumber is the one value here that is neither a flag nor a path. It
            // sits between the decoder-crossed flag and its file path, so a caller passing
            // positional arguments must keep that order or the long and the string will not line
            // up.
            SoundSetting newSoundSetting = new SoundSetting()
            {
                IsEnabled = isEnabled,
                Volume = volume,
                Balance = balance,
                PracticeSoundsControlledPracticeStart = practiceSoundsControlledPracticeStart,
                PracticeSoundsControlledPracticeStartFilePath = practiceSoundsControlledPracticeStartFilePath,
                PracticeSoundsControlledPracticeFinish = practiceSoundsControlledPracticeFinish,
                PracticeSoundsControlledPracticeFinishFilePath = practiceSoundsControlledPracticeFinishFilePath,
                PracticeSoundsLapCrossed = practiceSoundsLapCrossed,
                PracticeSoundsLapCrossedFilePath = practiceSoundsLapCrossedFilePath,
                PracticeSoundsInvalidLap = practiceSoundsInvalidLap,
                PracticeSoundsInvalidLapFilePath = practiceSoundsInvalidLapFilePath,
                PracticeSoundsJokerLaneCrossed = practiceSoundsJokerLaneCrossed,
                PracticeSoundsJokerLaneCrossedFilePath = practiceSoundsJokerLaneCrossedFilePath,
                PracticeSoundsGPSSpeedDisqualify = practiceSoundsGPSSpeedDisqualify,
                PracticeSoundsGPSSpeedDisqualifyFilePath = practiceSoundsGPSSpeedDisqualifyFilePath,
                RaceSoundsCountdownToStart = raceSoundsCountdownToStart,
                RaceSoundsCountdownToStartFilePath = raceSoundsCountdownToStartFilePath,
                RaceSoundsStartOfTheRace = raceSoundsStartOfTheRace,
                RaceSoundsStartOfTheRaceFilePath = raceSoundsStartOfTheRaceFilePath,
                RaceSoundsLapCrossed = raceSoundsLapCrossed,
                RaceSoundsLapCrossedFilePath = raceSoundsLapCrossedFilePath,
                RaceSoundsLapCrossedAsLeader = raceSoundsLapCrossedAsLeader,
                RaceSoundsLapCrossedAsLeaderFilePath = raceSoundsLapCrossedAsLeaderFilePath,
                RaceSoundsLapCrossedAsLeaderWithTQ = raceSoundsLapCrossedAsLeaderWithTQ,
                RaceSoundsLapCrossedAsLeaderWithTQFilePath = raceSoundsLapCrossedAsLeaderWithTQFilePath,
                RaceSoundsDecoderNumberCrossed = raceSoundsDecoderNumberCrossed,
                RaceSoundsDecoderNumber = raceSoundsDecoderNumber,
                RaceSoundsDecoderNumberCrossedFilePath = raceSoundsDecoderNumberCrossedFilePath,
                RaceSoundsPhotocellDetected = raceSoundsPhotocellDetected,
                RaceSoundsPhotocellDetectedFilePath = raceSoundsPhotocellDetectedFilePath,
                RaceSoundsUnknownTransponder = raceSoundsUnknownTransponder,
                RaceSoundsUnknownTransponderFilePath = raceSoundsUnknownTransponderFilePath,
                RaceSoundsInvalidLap = raceSoundsInvalidLap,
                RaceSoundsInvalidLapFilePath = raceSoundsInvalidLapFilePath,
                RaceSoundsJokerLaneCrossed = raceSoundsJokerLaneCrossed,
                RaceSoundsJokerLaneCrossedFilePath = raceSoundsJokerLaneCrossedFilePath,
                RaceSoundsGPSSpeedDisqualify = raceSoundsGPSSpeedDisqualify,
                RaceSoundsGPSSpeedDisqualifyFilePath = raceSoundsGPSSpeedDisqualifyFilePath,
                RaceSoundsGreenFlag = raceSoundsGreenFlag,
                RaceSoundsGreenFlagFilePath = raceSoundsGreenFlagFilePath,
                RaceSoundsYellowFlag = raceSoundsYellowFlag,
                RaceSoundsYellowFlagFilePath = raceSoundsYellowFlagFilePath,
                RaceSoundsRedFlag = raceSoundsRedFlag,
                RaceSoundsRedFlagFilePath = raceSoundsRedFlagFilePath,
                RaceSoundsEndOfTheRace = raceSoundsEndOfTheRace,
                RaceSoundsEndOfTheRaceFilePath = raceSoundsEndOfTheRaceFilePath,
                CustomSounds1 = customSounds1,
                CustomSounds1FilePath = customSounds1FilePath,
                CustomSounds2 = customSounds2,
                CustomSounds2FilePath = customSounds2FilePath,
                CustomSounds3 = customSounds3,
                CustomSounds3FilePath = customSounds3FilePath
            };

            // Chooses between deferred and immediate persistence, as in the other Create methods
            // in this class.
            if (transactionDbContext != null)
            {
                // On this path the sound settings join the caller's pending changes and are saved,
                // or discarded, with them.
                transactionDbContext.SoundSettings.Add(newSoundSetting);
            }
            else
            {
                // The private context is created per call. Calling this method repeatedly without
                // a context therefore produces one save per sound settings row.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    // Marks the new sound settings for insertion.
                    dbContext.SoundSettings.Add(newSoundSetting);
                    // Commits the single insert before the context is disposed.
                    dbContext.SaveChanges();
                }
            }

            // The instance returned here can be handed straight to UI or playback code. Its paths
            // are exactly the strings the caller passed in.
            return newSoundSetting;
        }

        /// <summary>
        /// Creates a state or province record whose ID is chosen by the caller, not generated,
        /// along with its name, abbreviation, country code and an optional sort value. A null sort
        /// is stored as null rather than defaulted. No check ties the abbreviation or country code
        /// to any other record.
        /// </summary>
        public State CreateState(long ID, string name, string abbreviation, string countryCode, long? sort, ScoringEngineDbContext transactionDbContext = null)
        {
            // The caller-supplied ID is placed on the entity before it is added, so the insert
            // uses that value.
            State newState = new State()
            {
                ID = ID,
                Name = name,
                Abbreviation = abbreviation,
                CountryCode = countryCode,
                Sort = sort
            };

            // As elsewhere, a non-null context defers the write to whoever owns that context.
            if (transactionDbContext != null)
            {
                // Staged only. The state is not queryable from other contexts until the owner
                // saves.
                transactionDbContext.States.Add(newState);
            }
            else
            {
                // This context lives only for this insert.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    // Marks the state for insertion in the private context.
                    dbContext.States.Add(newState);
                    // Saves immediately. If the store rejects the row, the exception reaches the
                    // caller and the context is still disposed.
                    dbContext.SaveChanges();
                }
            }

            // Returns the instance with the ID the caller gave, whichever path was taken.
            return newState;
        }

        /// <summary>
        /// Stores the colour scheme for the timing display. The first four values describe two
        /// chase-group thresholds, each a number of seconds paired with its own colour. The
        /// remaining strings colour individual timing states such as lap crossed, invalid lap or
        /// race complete. The colours are plain strings whose format is not checked. The method
        /// does not enforce any relationship between the two second values; for instance, 5 and 2
        /// are stored as given.
        /// </summary>
        public TimingColorSetting CreateTimingColorSetting(long chaseGroupingsFirstSeconds, string chaseGroupingsFirstColor, long chaseGroupingsSecondSeconds, string chaseGroupingsSecondColor, string colorNotCheckedIn, string colorLapCrossed, string colorInvalidLap, string colorExceededTime, string colorLastLapFastest, string colorLastLapBad, string colorFastestLapOfRace, string colorSectorActive, string colorSegmentActive, string colorJokerLaneActive, string colorPitLaneActive, string colorSpeedTrapActive, string colorFinalLap, string colorLapCrossedForFinish, string colorRaceComplete, ScoringEngineDbContext transactionDbContext = null)
        {
            // Every colour is assigned directly from its argument. A null or empty string is
            // persisted as such, and how it renders is up to the code that reads the setting.
            TimingColorSetting newTimingColorSetting = new TimingColorSetting()
            {
                ChaseGroupingsFirstSeconds = chaseGroupingsFirstSeconds,
                ChaseGroupingsFirstColor = chaseGroupingsFirstColor,
                ChaseGroupingsSecondSeconds = chaseGroupingsSecondSeconds,
                ChaseGroupingsSecondColor = chaseGroupingsSecondColor,
                ColorNotCheckedIn = colorNotCheckedIn,
                ColorLapCrossed = colorLapCrossed,
                ColorInvalidLap = colorInvalidLap,
                ColorExceededTime = colorExceededTime,
                ColorLastLapFastest = colorLastLapFastest,
                ColorLastLapBad = colorLastLapBad,
                ColorFastestLapOfRace = colorFastestLapOfRace,
                ColorSectorActive = colorSectorActive,
                ColorSegmentActive = colorSegmentActive,
                ColorJokerLaneActive = colorJokerLaneActive,
                ColorPitLaneActive = colorPitLaneActive,
                ColorSpeedTrapActive = colorSpeedTrapActive,
                ColorFinalLap = colorFinalLap,
                ColorLapCrossedForFinish = colorLapCrossedForFinish,
                ColorRaceComplete = colorRaceComplete
            };

            // Deferred or immediate save, following the same rule as the other factories.
            if (transactionDbContext != null)
            {
                // The colour settings are staged on the caller's context and written when that
                // context saves.
                transactionDbContext.TimingColorSettings.Add(newTimingColorSetting);
            }
            else
            {
                // A private context is used only when no transaction context was supplied.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    // Marks the colour settings for insertion.
                    dbContext.TimingColorSettings.Add(newTimingColorSetting);
                    // Persists the colour settings before returning.
                    dbContext.SaveChanges();
                }
            }

            // The returned object holds the exact strings and second counts supplied.
            return newTimingColorSetting;
        }

        /// <summary>
        /// Stores which timing-grid columns are shown and their positions. Most columns take a
        /// Visible flag followed by an OrderNumber. Position, car number and permanent car number
        /// take only an order number, because this method exposes no visibility switch for them.
        /// Laps and adjustment laps add a third ButtonsVisible flag. The three Details values are
        /// visibility flags with no order number. Order numbers are neither checked for uniqueness
        /// nor renumbered. If two columns both get order 3, both are stored with 3, and their
        /// relative order is left to the code that lays out the grid.
        /// </summary>
        public TimingColumnSetting CreateTimingColumnSetting(bool queueStartCheckboxVisible, long queueStartCheckboxOrderNumber, long positionOrderNumber, bool transPaceVisible, long transPaceOrderNumber, long carNumberOrderNumber, long permanentCarNumberOrderNumber, bool driverPictureVisible, long driverPictureOrderNumber, bool manufacturerVisible, long manufacturerOrderNumber, bool chassisManufacturerVisible, long chassisManufacturerOrderNumber, bool countryFlagVisible, long countryFlagOrderNumber, bool groupingsVisible, long groupingsOrderNumber, bool driverNameVisible, long driverNameOrderNumber, bool dialInTimeVisible, long dialInTimeOrderNumber, bool reactionTimeVisible, long reactionTimeOrderNumber, bool sixtyFootTimeVisible, long sixtyFootTimeOrderNumber, bool midElapsedTimeVisible, long midElapsedTimeOrderNumber, bool finalElapsedTimeVisible, long finalElapsedTimeOrderNumber, bool holeShotTimeVisible, long holeShotTimeOrderNumber, bool lapsVisible, bool lapsButtonsVisible, long lapsOrderNumber, bool adjustmentLapsVisible, bool adjustmentLapsButtonsVisible, long adjustmentLapsOrderNumber, bool adjustmentTimeVisible, long adjustmentTimeOrderNumber, bool lapTimeVisible, long lapTimeOrderNumber, bool speedVisible, long speedOrderNumber, bool gpsSpeedVisible, long gpsSpeedOrderNumber, bool raceLineVisible, long raceLineOrderNumber, bool sector1Visible, long sector1OrderNumber, bool sector2Visible, long sector2OrderNumber, bool sector3Visible, long sector3OrderNumber, bool sector4Visible, long sector4OrderNumber, bool sector5Visible, long sector5OrderNumber, bool sector6Visible, long sector6OrderNumber, bool sector7Visible, long sector7OrderNumber, bool sector8Visible, long sector8OrderNumber, bool sector9Visible, long sector9OrderNumber, bool sector10Visible, long sector10OrderNumber, bool sector11Visible, long sector11OrderNumber, bool sector12Visible, long sector12OrderNumber, bool sector13Visible, long sector13OrderNumber, bool sector14Visible, long sector14OrderNumber, bool sector15Visible, long sector15OrderNumber, bool sector16Visible, long sector16OrderNumber, bool sector17Visible, long sector17OrderNumber, bool sector18Visible, long sector18OrderNumber, bool sector19Visible, long sector19OrderNumber, bool sector20Visible, long sector20OrderNumber, bool segment1Visible, long segment1OrderNumber, bool segment2Visible, long segment2OrderNumber, bool segment3Visible, long segment3OrderNumber, bool segment4Visible, long segment4OrderNumber, bool segment5Visible, long segment5OrderNumber, bool segment6Visible, long segment6OrderNumber, bool segment7Visible, long segment7OrderNumber, bool segment8Visible, long segment8OrderNumber, bool segment9Visible, long segment9OrderNumber, bool segment10Visible, long segment10OrderNumber, bool segment11Visible, long segment11OrderNumber, bool segment12Visible, long segment12OrderNumber, bool segment13Visible, long segment13OrderNumber, bool segment14Visible, long segment14OrderNumber, bool segment15Visible, long segment15OrderNumber, bool segment16Visible, long segment16OrderNumber, bool segment17Visible, long segment17OrderNumber, bool segment18Visible, long segment18OrderNumber, bool segment19Visible, long segment19OrderNumber, bool segment20Visible, long segment20OrderNumber, bool jokerLaneVisible, long jokerLaneOrderNumber, bool pitTimeVisible, long pitTimeOrderNumber, bool pitLastVisible, long pitLastOrderNumber, bool paceVisible, long paceOrderNumber, bool behindLeadVisible, long behindLeadOrderNumber, bool behindNextVisible, long behindNextOrderNumber, bool timeVisible, long timeOrderNumber, bool clockUpVisible, long clockUpOrderNumber, bool clockDownVisible, long clockDownOrderNumber, bool averageVisible, long averageOrderNumber, bool fastVisible, long fastOrderNumber, bool top2ConsecutiveVisible, long top2ConsecutiveOrderNumber, bool top3ConsecutiveVisible, long top3ConsecutiveOrderNumber, bool liveEQPVisible, long liveEQPOrderNumber, bool startEQPVisible, long startEQPOrderNumber, bool transponderInfoVisible, long transponderInfoOrderNumber, bool top5AverageVisible, long top5AverageOrderNumber, bool top10AverageVisible, long top10AverageOrderNumber, bool top15AverageVisible, long top15AverageOrderNumber, bool sectorOrderNumberVisible, long sectorOrderNumberOrderNumber, bool sectorTimeSinceLastLapVisible, long sectorTimeSinceLastLapOrderNumber, bool timePlusSectorTimeSinceLastLapVisible, long timePlusSectorTimeSinceLastLapOrderNumber, bool splitOrderNumberVisible, long splitOrderNumberOrderNumber, bool splitTimeSinceLastLapVisible, long splitTimeSinceLastLapOrderNumber, bool timePlusSplitTimeSinceLastLapVisible, long timePlusSplitTimeSinceLastLapOrderNumber, bool startPositionVisible, long startPositionOrderNumber, bool estimatedFinishDateTimeVisible, long estimatedFinishDateTimeOrderNumber, bool positionsChangedVisible, long positionsChangedOrderNumber, bool chargedYellowsVisible, long chargedYellowsOrderNumber, bool detailsClassVisible, bool detailsPersonalBestVisible, bool detailsLapsVisible, ScoringEngineDbContext transactionDbContext = null)
        {
            // The twenty sector and twenty segment columns are assigned one by one from matching
            // numbered arguments. With this many same-typed positional parameters, a caller that
            // shifts one argument moves every later value into the wrong column, and the compiler
            // cannot catch it.
            TimingColumnSetting newTimingColumnSetting = new TimingColumnSetting()
            {
                QueueStartCheckboxVisible = queueStartCheckboxVisible,
                QueueStartCheckboxOrderNumber = queueStartCheckboxOrderNumber,
                PositionOrderNumber = positionOrderNumber,
                TransPaceVisible = transPaceVisible,
                TransPaceOrderNumber = transPaceOrderNumber,
                CarNumberOrderNumber = carNumberOrderNumber,
                PermanentCarNumberOrderNumber = permanentCarNumberOrderNumber,
                DriverPictureVisible = driverPictureVisible,
                DriverPictureOrderNumber = driverPictureOrderNumber,
                ManufacturerVisible = manufacturerVisible,
                ManufacturerOrderNumber = manufacturerOrderNumber,
                ChassisManufacturerVisible = chassisManufacturerVisible,
                ChassisManufacturerOrderNumber = chassisManufacturerOrderNumber,
                CountryFlagVisible = countryFlagVisible,
                CountryFlagOrderNumber = countryFlagOrderNumber,
                GroupingsVisible = groupingsVisible,
                GroupingsOrderNumber = groupingsOrderNumber,
                DriverNameVisible = driverNameVisible,
                DriverNameOrderNumber = driverNameOrderNumber,
                DialInTimeVisible = dialInTimeVisible,
                DialInTimeOrderNumber = dialInTimeOrderNumber,
                ReactionTimeVisible = reactionTimeVisible,
                ReactionTimeOrderNumber = reactionTimeOrderNumber,
                SixtyFootTimeVisible = sixtyFootTimeVisible,
                SixtyFootTimeOrderNumber = sixtyFootTimeOrderNumber,
                MidElapsedTimeVisible = midElapsedTimeVisible,
                MidElapsedTimeOrderNumber = midElapsedTimeOrderNumber,
                FinalElapsedTimeVisible = finalElapsedTimeVisible,
                FinalElapsedTimeOrderNumber = finalElapsedTimeOrderNumber,
                HoleShotTimeVisible = holeShotTimeVisible,
                HoleShotTimeOrderNumber = holeShotTimeOrderNumber,
                LapsVisible = lapsVisible,
                LapsButtonsVisible = lapsButtonsVisible,
                LapsOrderNumber = lapsOrderNumber,
                AdjustmentLapsVisible = adjustmentLapsVisible,
                AdjustmentLapsButtonsVisible = adjustmentLapsButtonsVisible,
                AdjustmentLapsOrderNumber = adjustmentLapsOrderNumber,
                AdjustmentTimeVisible = adjustmentTimeVisible,
                AdjustmentTimeOrderNumber = adjustmentTimeOrderNumber,
                LapTimeVisible = lapTimeVisible,
                LapTimeOrderNumber = lapTimeOrderNumber,
                SpeedVisible = speedVisible,
                SpeedOrderNumber = speedOrderNumber,
                GPSSpeedVisible = gpsSpeedVisible,
                GPSSpeedOrderNumber = gpsSpeedOrderNumber,
                RaceLineVisible = raceLineVisible,
                RaceLineOrderNumber = raceLineOrderNumber,
                Sector1Visible = sector1Visible,
                Sector1OrderNumber = sector1OrderNumber,
                Sector2Visible = sector2Visible,
                Sector2OrderNumber = sector2OrderNumber,
                Sector3Visible = sector3Visible,
                Sector3OrderNumber = sector3OrderNumber,
                Sector4Visible = sector4Visible,
                Sector4OrderNumber = sector4OrderNumber,
                Sector5Visible = sector5Visible,
                Sector5OrderNumber = sector5OrderNumber,
                Sector6Visible = sector6Visible,
                Sector6OrderNumber = sector6OrderNumber,
                Sector7Visible = sector7Visible,
                Sector7OrderNumber = sector7OrderNumber,
                Sector8Visible = sector8Visible,
                Sector8OrderNumber = sector8OrderNumber,
                Sector9Visible = sector9Visible,
                Sector9OrderNumber = sector9OrderNumber,
                Sector10Visible = sector10Visible,
                Sector10OrderNumber = sector10OrderNumber,
                Sector11Visible = sector11Visible,
                Sector11OrderNumber = sector11OrderNumber,
                Sector12Visible = sector12Visible,
                Sector12OrderNumber = sector12OrderNumber,
                Sector13Visible = sector13Visible,
                Sector13OrderNumber = sector13OrderNumber,
                Sector14Visible = sector14Visible,
                Sector14OrderNumber = sector14OrderNumber,
                Sector15Visible = sector15Visible,
                Sector15OrderNumber = sector15OrderNumber,
                Sector16Visible = sector16Visible,
                Sector16OrderNumber = sector16OrderNumber,
                Sector17Visible = sector17Visible,
                Sector17OrderNumber = sector17OrderNumber,
                Sector18Visible = sector18Visible,
                Sector18OrderNumber = sector18OrderNumber,
                Sector19Visible = sector19Visible,
                Sector19OrderNumber = sector19OrderNumber,
                Sector20Visible = sector20Visible,
                Sector20OrderNumber = sector20OrderNumber,
                Segment1Visible = segment1Visible,
                Segment1OrderNumber = segment1OrderNumber,
                Segment2Visible = segment2Visible,
                Segment2OrderNumber = segment2OrderNumber,
                Segment3Visible = segment3Visible,
                Segment3OrderNumber = segment3OrderNumber,
                Segment4Visible = segment4Visible,
                Segment4OrderNumber = segment4OrderNumber,
                Segment5Visible = segment5Visible,
                Segment5OrderNumber = segment5OrderNumber,
                Segment6Visible = segment6Visible,
                Segment6OrderNumber = segment6OrderNumber,
                Segment7Visible = segment7Visible,
                Segment7OrderNumber = segment7OrderNumber,
                Segment8Visible = segment8Visible,
                Segment8OrderNumber = segment8OrderNumber,
                Segment9Visible = segment9Visible,
                Segment9OrderNumber = segment9OrderNumber,
                Segment10Visible = segment10Visible,
                Segment10OrderNumber = segment10OrderNumber,
                Segment11Visible = segment11Visible,
                Segment11OrderNumber = segment11OrderNumber,
                Segment12Visible = segment12Visible,
                Segment12OrderNumber = segment12OrderNumber,
                Segment13Visible = segment13Visible,
                Segment13OrderNumber = segment13OrderNumber,
                Segment14Visible = segment14Visible,
                Segment14OrderNumber = segment14OrderNumber,
                Segment15Visible = segment15Visible,
                Segment15OrderNumber = segment15OrderNumber,
                Segment16Visible = segment16Visible,
                Segment16OrderNumber = segment16OrderNumber,
                Segment17Visible = segment17Visible,
                Segment17OrderNumber = segment17OrderNumber,
                Segment18Visible = segment18Visible,
                Segment18OrderNumber = segment18OrderNumber,
                Segment19Visible = segment19Visible,
                Segment19OrderNumber = segment19OrderNumber,
                Segment20Visible = segment20Visible,
                Segment20OrderNumber = segment20OrderNumber,
                JokerLaneVisible = jokerLaneVisible,
                JokerLaneOrderNumber = jokerLaneOrderNumber,
                PitTimeVisible = pitTimeVisible,
                PitTimeOrderNumber = pitTimeOrderNumber,
                PitLastVisible = pitLastVisible,
                PitLastOrderNumber = pitLastOrderNumber,
                PaceVisible = paceVisible,
                PaceOrderNumber = paceOrderNumber,
                BehindLeadVisible = behindLeadVisible,
                BehindLeadOrderNumber = behindLeadOrderNumber,
                BehindNextVisible = behindNextVisible,
                BehindNextOrderNumber = behindNextOrderNumber,
                TimeVisible = timeVisible,
                TimeOrderNumber = timeOrderNumber,
                ClockUpVisible = clockUpVisible,
                ClockUpOrderNumber = clockUpOrderNumber,
                ClockDownVisible = clockDownVisible,
                ClockDownOrderNumber = clockDownOrderNumber,
                AverageVisible = averageVisible,
                AverageOrderNumber = averageOrderNumber,
                FastVisible = fastVisible,
                FastOrderNumber = fastOrderNumber,
                Top2ConsecutiveVisible = top2ConsecutiveVisible,
                Top2ConsecutiveOrderNumber = top2ConsecutiveOrderNumber,
                Top3ConsecutiveVisible = top3ConsecutiveVisible,
                Top3ConsecutiveOrderNumber = top3ConsecutiveOrderNumber,
                LiveEQPVisible = liveEQPVisible,
                LiveEQPOrderNumber = liveEQPOrderNumber,
                StartEQPVisible = startEQPVisible,
                StartEQPOrderNumber = startEQPOrderNumber,
                TransponderInfoVisible = transponderInfoVisible,
                TransponderInfoOrderNumber = transponderInfoOrderNumber,
                Top5AverageVisible = top5AverageVisible,
                Top5AverageOrderNumber = top5AverageOrderNumber,
                Top10AverageVisible = top10AverageVisible,
                Top10AverageOrderNumber = top10AverageOrderNumber,
                Top15AverageVisible = top15AverageVisible,
                Top15AverageOrderNumber = top15AverageOrderNumber,
                SectorOrderNumberVisible = sectorOrderNumberVisible,
                SectorOrderNumberOrderNumber = sectorOrderNumberOrderNumber,
                SectorTimeSinceLastLapVisible = sectorTimeSinceLastLapVisible,
                SectorTimeSinceLastLapOrderNumber = sectorTimeSinceLastLapOrderNumber,
                TimePlusSectorTimeSinceLastLapVisible = timePlusSectorTimeSinceLastLapVisible,
                TimePlusSectorTimeSinceLastLapOrderNumber = timePlusSectorTimeSinceLastLapOrderNumber,
                SplitOrderNumberVisible = splitOrderNumberVisible,
                SplitOrderNumberOrderNumber = splitOrderNumberOrderNumber,
                SplitTimeSinceLastLapVisible = splitTimeSinceLastLapVisible,
                SplitTimeSinceLastLapOrderNumber = splitTimeSinceLastLapOrderNumber,
                TimePlusSplitTimeSinceLastLapVisible = timePlusSplitTimeSinceLastLapVisible,
                TimePlusSplitTimeSinceLastLapOrderNumber = timePlusSplitTimeSinceLastLapOrderNumber,
                StartPositionVisible = startPositionVisible,
                StartPositionOrderNumber = startPositionOrderNumber,
                EstimatedFinishDateTimeVisible = estimatedFinishDateTimeVisible,
                EstimatedFinishDateTimeOrderNumber = estimatedFinishDateTimeOrderNumber,
                PositionsChangedVisible = positionsChangedVisible,
                PositionsChangedOrderNumber = positionsChangedOrderNumber,
                ChargedYellowsVisible = chargedYellowsVisible,
                ChargedYellowsOrderNumber = chargedYellowsOrderNumber,
                DetailsClassVisible = detailsClassVisible,
                DetailsPersonalBestVisible = detailsPersonalBestVisible,
                DetailsLapsVisible = detailsLapsVisible
            };

            // With a caller context the column layout is saved together with the caller's other
            // changes. Without one it is saved on its own right away.
            if (transactionDbContext != null)
            {
                // Staged on the caller's context. Nothing is written until that context's
                // SaveChanges runs.
                transactionDbContext.TimingColumnSettings.Add(newTimingColumnSetting);
            }
            else
            {
                // The private context exists only for this single insert and is disposed right
                // after it.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    // Marks the column settings for insertion.
                    dbContext.TimingColumnSettings.Add(newTimingColumnSetting);
                    // Commits the column settings. A store error propagates and nothing is
                    // returned.
                    dbContext.SaveChanges();
                }
            }

            // The instance returned carries every flag and order number exactly as passed,
            // including any duplicated orders.
            return newTimingColumnSetting;
        }

        /// <summary>
        /// Creates a track record and gives it a new GUID. The other values are copied as given:
        /// the active flag, name, time-zone ID string, optional global track type, the date of the
        /// last layout change and the length in metres. The time-zone ID is not resolved or checked
        /// here. The DateTime is stored without conversion, so its Kind and time zone are whatever
        /// the caller used.
        /// </summary>
        public Track CreateTrack(bool isActive, string name, string timeZoneID, long? globalTrackTypeID, DateTime lastLayoutChangeDate, decimal lengthMeters, ScoringEngineDbContext transactionDbContext = null)
        {
            // Guid.NewGuid runs on every call, so two tracks created with identical arguments
            // still get distinct GUIDs. Callers cannot choose the GUID through this method.
            Track newTrack = new Track()
            {
                GUID = Guid.NewGuid(),
                IsActive = isActive,
                Name = name,
                TimeZoneID = timeZoneID,
                GlobalTrackTypeID = globalTrackTypeID,
                LastLayoutChangeDate = lastLayoutChangeDate,
                LengthMeters = lengthMeters
            };

            // The choice between the caller's context and a private one works as in the other
            // Create methods.
            if (transactionDbContext != null)
            {
                // The GUID already exists on the staged object, so callers can use it to link
                // other staged records before anything is saved. Store-generated keys, by
                // contrast, wait for the save.
                transactionDbContext.Tracks.Add(newTrack);
            }
            else
            {
                // Opened only when the caller supplied no context, and disposed right after the
                // save.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
                {
                    // Marks the new track for insertion.
                    dbContext.Tracks.Add(newTrack);
                    // Saves the track immediately, along with its freshly generated GUID.
                    dbContext.SaveChanges();
                }
            }

            // Returns the track with its generated GUID, so the caller can read the identity from
            // the returned object without querying the store.
            return newTrack;
        }
    }
}
