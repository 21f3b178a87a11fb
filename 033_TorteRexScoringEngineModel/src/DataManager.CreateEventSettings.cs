/*
 * Creates and stores the per-event configuration rows for the scoring engine: race class settings
 * with their main and split sub-settings, registrations, time tables with their detailed items,
 * and the broadcast and flag settings. Every method follows one pattern. It copies each argument
 * into a new entity through an object initializer, then either adds the entity to a
 * caller-supplied transactionDbContext or opens a context of its own, adds the entity, saves and
 * disposes the context. With a supplied context nothing is written until the caller saves, so
 * several creations can commit together. Without one, each call writes immediately and on its own.
 * No method reads existing rows or checks its arguments, so duplicates, ranges and the order of
 * related rows are left to the caller and the database.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using Microsoft.EntityFrameworkCore;
using System;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        #region EventRaceClassSetting
        /// <summary>
        /// Builds one EventRaceClassSetting with one property per parameter. The same group of
        /// fields repeats for the practice, seeding, qualifying, super pole, last chance qualifier
        /// and main rounds. The main group takes no number-of-drivers or length seconds/laps
        /// arguments; those arrive as the mainDefault values, next to the main type, ladder seeding
        /// order and bump-up defaults. Most delay, lap-time and speed values are Decimal, while
        /// counts and round lengths are long. Nothing is range-checked: startDelayRandomFromSeconds
        /// 5 with startDelayRandomToSeconds 2 is stored as 5 and 2.
        /// </summary>
        public EventRaceClassSetting
            CreateEventRaceClassSetting(long eventLID, long raceClassLID, long orderNumber, CountdownAudioType countdownAudioType, long countdownTicks, Decimal countdownTickDelaySeconds, bool isStartDelayRandom, Decimal startDelayRandomFromSeconds, Decimal startDelayRandomToSeconds, Decimal startDelaySeconds, LapMode lapMode, Decimal minimumLapTimeSeconds, Decimal maximumLapTimeSeconds, HeadsUpFirstLapType headsUpFirstLapType, Decimal headsUpFirstLapAlternativeMinimumLapTimeSeconds, bool isHeadsUpHoleShotTimeCalculated, bool isClockPausedUnderCaution, bool isPassingAllowedDuringYellowFlag, bool isPassingAllowedDuringRedFlag, bool isStaggeredStartFirstLapAllowedInStatistics, bool isHeadsUpFirstLapAllowedInStatistics, bool isCautionLapsAllowedInStatistics, bool isBrokenDetectionEnabled, decimal brokenAfterMultiplier, bool isAutoCompleteEnabled, bool isAutoIsDidNotStart, bool isAutoIsDidNotFinish, StartType practiceStartType, bool isPracticeForcedStart, bool isPracticeMultipleTranspondersAllowed, LengthType practiceLengthType, long practiceNumberOfDriversPerRace, long practiceLengthSeconds, long practiceLengthLaps, bool isPracticeLapLimit, long practiceLapLimitCount, bool isPracticeAllowLapsAfterTimeExpires, long practiceAllowLapsAfterTimeExpiresCount, bool isPracticeFinalLapAfterLeaderFinishes, RaceClassSortingType practiceRaceClassSortingType, bool isPracticeUsingFinishRaceClassSorting, RaceClassSortingType practiceFinishRaceClassSortingType, SortingType practiceSortingType, bool isPracticeUsingFinishSorting, SortingType practiceFinishSortingType, StartType seedingStartType, bool isSeedingForcedStart, bool isSeedingMultipleTranspondersAllowed, LengthType seedingLengthType, long seedingNumberOfDriversPerRace, long seedingLengthSeconds, long seedingLengthLaps, bool isSeedingLapLimit, long seedingLapLimitCount, bool isSeedingAllowLapsAfterTimeExpires, long seedingAllowLapsAfterTimeExpiresCount, bool isSeedingFinalLapAfterLeaderFinishes, RaceClassSortingType seedingRaceClassSortingType, bool isSeedingUsingFinishRaceClassSorting, RaceClassSortingType seedingFinishRaceClassSortingType, SortingType seedingSortingType, bool isSeedingUsingFinishSorting, SortingType seedingFinishSortingType, StartType qualifyingStartType, bool isQualifyingForcedStart, bool isQualifyingMultipleTranspondersAllowed, LengthType qualifyingLengthType, long qualifyingNumberOfDriversPerRace, long qualifyingLengthSeconds, long qualifyingLengthLaps, bool isQualifyingLapLimit, long qualifyingLapLimitCount, bool isQualifyingAllowLapsAfterTimeExpires, long qualifyingAllowLapsAfterTimeExpiresCount, bool isQualifyingFinalLapAfterLeaderFinishes, RaceClassSortingType qualifyingRaceClassSortingType, bool isQualifyingUsingFinishRaceClassSorting, RaceClassSortingType qualifyingFinishRaceClassSortingType, SortingType qualifyingSortingType, bool isQualifyingUsingFinishSorting, SortingType qualifyingFinishSortingType, StartType superPoleStartType, bool isSuperPoleForcedStart, bool isSuperPoleMultipleTranspondersAllowed, LengthType superPoleLengthType, long superPoleNumberOfDriversPerRace, long superPoleLengthSeconds, long superPoleLengthLaps, bool isSuperPoleLapLimit, long superPoleLapLimitCount, bool isSuperPoleAllowLapsAfterTimeExpires, long superPoleAllowLapsAfterTimeExpiresCount, bool isSuperPoleFinalLapAfterLeaderFinishes, RaceClassSortingType superPoleRaceClassSortingType, bool isSuperPoleUsingFinishRaceClassSorting, RaceClassSortingType superPoleFinishRaceClassSortingType, SortingType superPoleSortingType, bool isSuperPoleUsingFinishSorting, SortingType superPoleFinishSortingType, StartType lastChanceQualifierStartType, bool isLastChanceQualifierForcedStart, bool isLastChanceQualifierMultipleTranspondersAllowed, LengthType lastChanceQualifierLengthType, long lastChanceQualifierNumberOfDriversPerRace, long lastChanceQualifierLengthSeconds, long lastChanceQualifierLengthLaps, bool isLastChanceQualifierLapLimit, long lastChanceQualifierLapLimitCount, bool isLastChanceQualifierAllowLapsAfterTimeExpires, long lastChanceQualifierAllowLapsAfterTimeExpiresCount, bool isLastChanceQualifierFinalLapAfterLeaderFinishes, RaceClassSortingType lastChanceQualifierRaceClassSortingType, bool isLastChanceQualifierUsingFinishRaceClassSorting, RaceClassSortingType lastChanceQualifierFinishRaceClassSortingType, SortingType lastChanceQualifierSortingType, bool isLastChanceQualifierUsingFinishSorting, SortingType lastChanceQualifierFinishSortingType, StartType mainStartType, bool isMainForcedStart, bool isMainMultipleTranspondersAllowed, LengthType mainLengthType, bool isMainLapLimit, long mainLapLimitCount, bool isMainAllowLapsAfterTimeExpires, long mainAllowLapsAfterTimeExpiresCount, bool isMainFinalLapAfterLeaderFinishes, RaceClassSortingType mainRaceClassSortingType, bool isMainUsingFinishRaceClassSorting, RaceClassSortingType mainFinishRaceClassSortingType, SortingType mainSortingType, bool isMainUsingFinishSorting, SortingType mainFinishSortingType, MainType mainType, MainLadderFinalSeedingOrder mainLadderFinalSeedingOrder, long mainDefaultNumberOfMains, long mainDefaultNumberOfDrivers, long mainDefaultMainLengthSeconds, long mainDefaultMainLengthLaps, long mainDefaultNumberOfBumpUps, BumpUpsType mainDefaultBumpUpsType, BracketType bracketType, long bracketNumberOfInitialRaces, long bracketNumberOfDriversPerRace, bool isStaggeredStartCalloutAnnounced, Decimal staggeredStartCalloutDelayBeforeStartSeconds, StaggeredStartCalloutAudioType staggeredStartCalloutAudioType, Decimal staggeredStartCalloutDelayBetweenDriversSeconds, StaggeredFirstPassingAudioType staggeredFirstPassingAudioType, SplitEnforcementType splitEnforcementType, bool isOnlyCountSectorsAfterHoleshot, bool isJokerLaneCountedImmediately, long jokerLaneMaximumCountsPerLap, Decimal jokerLaneMinimumLapTimeSeconds, bool isInvalidAfterJokerLane, long invalidAfterJokerLaneCount, bool allowJokerLaneLapAsFastestLap, Decimal pitLaneMinimumTimeSeconds, long pitLaneFinishLineTimeoutSeconds, bool isSpeedTrapMaximumEnabled, Decimal speedTrapMaximumSpeedKPH, bool isGPSSpeedDisqualifyEnabled, Decimal gpsSpeedDisqualifyKPH, ScoringEngineDbContext? transactionDbContext = null)
        {
            // The initializer is a field-for-field copy. Adding a setting means adding both a
            // parameter and its assignment here; a property left out of this list keeps whatever
            // default EventRaceClassSetting gives it.
            var dbObj = new EventRaceClassSetting()
            {
                EventLID = eventLID,
                RaceClassLID = raceClassLID,
                OrderNumber = orderNumber,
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
                PracticeStartType = practiceStartType,
                IsPracticeForcedStart = isPracticeForcedStart,
                IsPracticeMultipleTranspondersAllowed = isPracticeMultipleTranspondersAllowed,
                PracticeLengthType = practiceLengthType,
                PracticeNumberOfDriversPerRace = practiceNumberOfDriversPerRace,
                PracticeLengthSeconds = practiceLengthSeconds,
                PracticeLengthLaps = practiceLengthLaps,
                IsPracticeLapLimit = isPracticeLapLimit,
                PracticeLapLimitCount = practiceLapLimitCount,
                IsPracticeAllowLapsAfterTimeExpires = isPracticeAllowLapsAfterTimeExpires,
                PracticeAllowLapsAfterTimeExpiresCount = practiceAllowLapsAfterTimeExpiresCount,
                IsPracticeFinalLapAfterLeaderFinishes = isPracticeFinalLapAfterLeaderFinishes,
                PracticeRaceClassSortingType = practiceRaceClassSortingType,
                IsPracticeUsingFinishRaceClassSorting = isPracticeUsingFinishRaceClassSorting,
                PracticeFinishRaceClassSortingType = practiceFinishRaceClassSortingType,
                PracticeSortingType = practiceSortingType,
                IsPracticeUsingFinishSorting = isPracticeUsingFinishSorting,
                PracticeFinishSortingType = practiceFinishSortingType,
                SeedingStartType = seedingStartType,
                IsSeedingForcedStart = isSeedingForcedStart,
                IsSeedingMultipleTranspondersAllowed = isSeedingMultipleTranspondersAllowed,
                SeedingLengthType = seedingLengthType,
                SeedingNumberOfDriversPerRace = seedingNumberOfDriversPerRace,
                SeedingLengthSeconds = seedingLengthSeconds,
                SeedingLengthLaps = seedingLengthLaps,
                IsSeedingLapLimit = isSeedingLapLimit,
                SeedingLapLimitCount = seedingLapLimitCount,
                IsSeedingAllowLapsAfterTimeExpires = isSeedingAllowLapsAfterTimeExpires,
                SeedingAllowLapsAfterTimeExpiresCount = seedingAllowLapsAfterTimeExpiresCount,
                IsSeedingFinalLapAfterLeaderFinishes = isSeedingFinalLapAfterLeaderFinishes,
                SeedingRaceClassSortingType = seedingRaceClassSortingType,
                IsSeedingUsingFinishRaceClassSorting = isSeedingUsingFinishRaceClassSorting,
                SeedingFinishRaceClassSortingType = seedingFinishRaceClassSortingType,
                SeedingSortingType = seedingSortingType,
                IsSeedingUsingFinishSorting = isSeedingUsingFinishSorting,
                SeedingFinishSortingType = seedingFinishSortingType,
                QualifyingStartType = qualifyingStartType,
                IsQualifyingForcedStart = isQualifyingForcedStart,
                IsQualifyingMultipleTranspondersAllowed = isQualifyingMultipleTranspondersAllowed,
                QualifyingLengthType = qualifyingLengthType,
                QualifyingNumberOfDriversPerRace = qualifyingNumberOfDriversPerRace,
                QualifyingLengthSeconds = qualifyingLengthSeconds,
                QualifyingLengthLaps = qualifyingLengthLaps,
                IsQualifyingLapLimit = isQualifyingLapLimit,
                QualifyingLapLimitCount = qualifyingLapLimitCount,
                IsQualifyingAllowLapsAfterTimeExpires = isQualifyingAllowLapsAfterTimeExpires,
                QualifyingAllowLapsAfterTimeExpiresCount = qualifyingAllowLapsAfterTimeExpiresCount,
                IsQualifyingFinalLapAfterLeaderFinishes = isQualifyingFinalLapAfterLeaderFinishes,
                QualifyingRaceClassSortingType = qualifyingRaceClassSortingType,
                IsQualifyingUsingFinishRaceClassSorting = isQualifyingUsingFinishRaceClassSorting,
                QualifyingFinishRaceClassSortingType = qualifyingFinishRaceClassSortingType,
                QualifyingSortingType = qualifyingSortingType,
                IsQualifyingUsingFinishSorting = isQualifyingUsingFinishSorting,
                QualifyingFinishSortingType = qualifyingFinishSortingType,
                SuperPoleStartType = superPoleStartType,
                IsSuperPoleForcedStart = isSuperPoleForcedStart,
                IsSuperPoleMultipleTranspondersAllowed = isSuperPoleMultipleTranspondersAllowed,
                SuperPoleLengthType = superPoleLengthType,
                SuperPoleNumberOfDriversPerRace = superPoleNumberOfDriversPerRace,
                SuperPoleLengthSeconds = superPoleLengthSeconds,
                SuperPoleLengthLaps = superPoleLengthLaps,
                IsSuperPoleLapLimit = isSuperPoleLapLimit,
                SuperPoleLapLimitCount = superPoleLapLimitCount,
                IsSuperPoleAllowLapsAfterTimeExpires = isSuperPoleAllowLapsAfterTimeExpires,
                SuperPoleAllowLapsAfterTimeExpiresCount = superPoleAllowLapsAfterTimeExpiresCount,
                IsSuperPoleFinalLapAfterLeaderFinishes = isSuperPoleFinalLapAfterLeaderFinishes,
                SuperPoleRaceClassSortingType = superPoleRaceClassSortingType,
                IsSuperPoleUsingFinishRaceClassSorting = isSuperPoleUsingFinishRaceClassSorting,
                SuperPoleFinishRaceClassSortingType = superPoleFinishRaceClassSortingType,
                SuperPoleSortingType = superPoleSortingType,
                IsSuperPoleUsingFinishSorting = isSuperPoleUsingFinishSorting,
                SuperPoleFinishSortingType = superPoleFinishSortingType,
                LastChanceQualifierStartType = lastChanceQualifierStartType,
                IsLastChanceQualifierForcedStart = isLastChanceQualifierForcedStart,
                IsLastChanceQualifierMultipleTranspondersAllowed = isLastChanceQualifierMultipleTranspondersAllowed,
                LastChanceQualifierLengthType = lastChanceQualifierLengthType,
                LastChanceQualifierNumberOfDriversPerRace = lastChanceQualifierNumberOfDriversPerRace,
                LastChanceQualifierLengthSeconds = lastChanceQualifierLengthSeconds,
                LastChanceQualifierLengthLaps = lastChanceQualifierLengthLaps,
                IsLastChanceQualifierLapLimit = isLastChanceQualifierLapLimit,
                LastChanceQualifierLapLimitCount = lastChanceQualifierLapLimitCount,
                IsLastChanceQualifierAllowLapsAfterTimeExpires = isLastChanceQualifierAllowLapsAfterTimeExpires,
                LastChanceQualifierAllowLapsAfterTimeExpiresCount = lastChanceQualifierAllowLapsAfterTimeExpiresCount,
                IsLastChanceQualifierFinalLapAfterLeaderFinishes = isLastChanceQualifierFinalLapAfterLeaderFinishes,
                LastChanceQualifierRaceClassSortingType = lastChanceQualifierRaceClassSortingType,
                IsLastChanceQualifierUsingFinishRaceClassSorting = isLastChanceQualifierUsingFinishRaceClassSorting,
                LastChanceQualifierFinishRaceClassSortingType = lastChanceQualifierFinishRaceClassSortingType,
                LastChanceQualifierSortingType= lastChanceQualifierSortingType,
                IsLastChanceQualifierUsingFinishSorting = isLastChanceQualifierUsingFinishSorting,
                LastChanceQualifierFinishSortingType = lastChanceQualifierFinishSortingType,
                MainStartType = mainStartType,
                IsMainForcedStart = isMainForcedStart,
                IsMainMultipleTranspondersAllowed = isMainMultipleTranspondersAllowed,
                MainLengthType = mainLengthType,
                IsMainLapLimit = isMainLapLimit,
                MainLapLimitCount = mainLapLimitCount,
                IsMainAllowLapsAfterTimeExpires = isMainAllowLapsAfterTimeExpires,
                MainAllowLapsAfterTimeExpiresCount = mainAllowLapsAfterTimeExpiresCount,
                IsMainFinalLapAfterLeaderFinishes = isMainFinalLapAfterLeaderFinishes,
                MainRaceClassSortingType = mainRaceClassSortingType,
                IsMainUsingFinishRaceClassSorting = isMainUsingFinishRaceClassSorting,
                MainFinishRaceClassSortingType = mainFinishRaceClassSortingType,
                MainSortingType = mainSortingType,
                IsMainUsingFinishSorting = isMainUsingFinishSorting,
                MainFinishSortingType = mainFinishSortingType,
                MainType = mainType,
                MainLadderFinalSeedingOrder = mainLadderFinalSeedingOrder,
                MainDefaultNumberOfMains = mainDefaultNumberOfMains,
                MainDefaultNumberOfDrivers = mainDefaultNumberOfDrivers,
                MainDefaultMainLengthSeconds = mainDefaultMainLengthSeconds,
                MainDefaultMainLengthLaps = mainDefaultMainLengthLaps,
                MainDefaultNumberOfBumpUps = mainDefaultNumberOfBumpUps,
                MainDefaultBumpUpsType = mainDefaultBumpUpsType,
                BracketType = bracketType,
                BracketNumberOfInitialRaces = bracketNumberOfInitialRaces,
                BracketNumberOfDriversPerRace = bracketNumberOfDriversPerRace,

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
                GPSSpeedDisqualifyKPH = gpsSpeedDisqualifyKPH

            };

			// A supplied context makes this row part of the caller's unit of work; a null one
			// makes the call save by itself. For example, creating a setting and three split
			// settings through one context tracks four rows and writes none until that context's
			// SaveChanges. Four calls without a context open four contexts that each save at once,
			// so if the third call throws, the first two have already been saved by their own
			// calls.
			if (transactionDbContext != null)
			{
				// Only Add, with no SaveChanges: the row is tracked as Added and reaches the
				// database when the owner of transactionDbContext saves, and that owner also
				// disposes the context. Any database error for this row comes from that later
				// save, not from this call.
				transactionDbContext.EventRaceClassSettings.Add(dbObj);
			}
			else
			{
				// A short-lived context from CreateScoringEngineDBContext; the using block
				// disposes it even when SaveChanges throws.
				using (var db = CreateScoringEngineDBContext())
				{
					db.EventRaceClassSettings.Add(dbObj);

					// This save commits the row before the context is disposed. Errors reported by
					// the database are thrown from here to the caller, with no retry or cleanup.
					db.SaveChanges();
				}
			}

			// Returns the same instance that was added. After the own-context path its context is
			// already disposed, so the object is no longer tracked. After the transaction path it
			// is still tracked, unsaved, by the caller's context.
			return dbObj;
        }
        #endregion EventRaceClassSetting
        #region EventRaceClassMainSetting
        #region "GETTING"
        #endregion "GETTING"
        #region "CREATING"
        /// <summary>
        /// Creates one main row under the race class setting given by eventRaceClassSettingLID.
        /// ladderFraction is the only nullable numeric argument and is stored as null when the
        /// caller passes null. letter is copied as given, with no trimming or validation.
        /// numberOfMains, numberOfDrivers, lengths and bump-ups are not compared with the parent
        /// setting's mainDefault values, so a main may differ freely from those defaults.
        /// </summary>
        public EventRaceClassMainSetting
            CreateEventRaceClassMainSetting(long eventRaceClassSettingLID, long numberOfMains, string letter, long? ladderFraction, long ladderAdditionalNumberOfBumpUps, long numberOfDrivers, long mainLengthSeconds, long mainLengthLaps, long numberOfBumpUps, BumpUpsType bumpUpsType, ScoringEngineDbContext? transactionDbContext = null)
        {
            // Each property comes straight from one argument; nothing is derived. Two calls with
            // the same letter for the same parent add two rows unless the database refuses the
            // second.
            var dbObj = new EventRaceClassMainSetting()
            {
                EventRaceClassSettingLID = eventRaceClassSettingLID,
                NumberOfMains = numberOfMains,
                Letter = letter,
                LadderFraction = ladderFraction,
                LadderAdditionalNumberOfBumpUps = ladderAdditionalNumberOfBumpUps,
                NumberOfDrivers = numberOfDrivers,
                MainLengthSeconds = mainLengthSeconds,
                MainLengthLaps = mainLengthLaps,
                NumberOfBumpUps = numberOfBumpUps,
                BumpUpsType = bumpUpsType
			};

			// Same choice as the other creators: join the caller's context, or save on a private
			// one.
			if (transactionDbContext != null)
			{
				// Left unsaved here. If the parent setting was also added to this context, the
				// caller's single SaveChanges writes both.
				transactionDbContext.EventRaceClassMainSettings.Add(dbObj);
			}
			else
			{
				// Private context, disposed when the block ends.
				using (var db = CreateScoringEngineDBContext())
				{
					// Tracks only this new row, because the fresh context holds nothing else.
					db.EventRaceClassMainSettings.Add(dbObj);

					// Writes this one row now; rows pending in any other context are unaffected.
					db.SaveChanges();
				}
			}

			// The returned main setting is detached once the private context is gone, or still
			// pending in the caller's context.
			return dbObj;
        }
        #endregion "CREATING"
        #endregion EventRaceClassMainSetting
        #region EventRaceClassSplitSetting
        #region "GETTING"
        #endregion "GETTING"
        #region "CREATING"
        /// <summary>
        /// Creates one split row for a race class setting: a sectorNumber plus two decimal minimum
        /// lap-to-sector times in seconds, one named for the first lap. sectorNumber is not checked
        /// against existing rows. Two calls with sectorNumber 2 for the same
        /// eventRaceClassSettingLID add two rows unless a database constraint rejects the second.
        /// The two minimums are not compared with each other, so either may be the larger.
        /// </summary>
        public EventRaceClassSplitSetting CreateEventRaceClassSplitSetting(long eventRaceClassSettingLID, long sectorNumber, decimal firstLapMinimumLapToSectorTimeSeconds, decimal minimumLapToSectorTimeSeconds, ScoringEngineDbContext? transactionDbContext = null)
        {
            // Plain copy of the four values; no sector count from the parent setting limits
            // sectorNumber here.
            var dbObj = new EventRaceClassSplitSetting()
            {
                EventRaceClassSettingLID = eventRaceClassSettingLID,
                SectorNumber = sectorNumber,
                FirstLapMinimumLapToSectorTimeSeconds = firstLapMinimumLapToSectorTimeSeconds,
                MinimumLapToSectorTimeSeconds = minimumLapToSectorTimeSeconds
			};

			// A null transactionDbContext selects the immediate-save path below.
			if (transactionDbContext != null)
			{
				// Pending until the caller saves, so several sectors added this way commit or fail
				// together.
				transactionDbContext.EventRaceClassSplitSettings.Add(dbObj);
			}
			else
			{
				// New context just for this split row.
				using (var db = CreateScoringEngineDBContext())
				{
					// Add marks the row for insertion in this private context only.
					db.EventRaceClassSplitSettings.Add(dbObj);

					// Each split saved this way is its own write; creating five sectors without a
					// shared context performs five separate saves.
					db.SaveChanges();
				}
			}

			// Same instance in both paths; callers reusing it later must attach it to a context
			// themselves.
			return dbObj;
        }
        #endregion "CREATING"
        #endregion
        #region EventRegistration
        #region "GETTING"
        #endregion GETTING
        #region "CREATING"
        /// <summary>
        /// Creates one registration tying an event, a race class and a driver together. The flags
        /// (pre-registered, alternate, registered, late, paid and the three FENNELIX booleans) are
        /// always supplied. The descriptive fields are nullable and stored as null when absent.
        /// Both DateTime? values are stored exactly as passed. No time is stamped here, so a caller
        /// that wants a local registration time must supply it.
        /// </summary>
        public EventRegistration CreateEventRegistration(long eventLID, long raceClassLID, long driverLID, bool isPreRegistered, long? onlineRegistrationID, bool isAlternate, bool isRegistered, DateTime? onlineRegisteredDateTime, DateTime? localRegisteredDateTime, bool isLate, bool isPaid, long? pillNumber, string? registrationNumber, Region? region, FENNELIXSkillLevel? fennelixSkillLevel, bool fennelixIsYoungJunior, bool fennelixIsJunior, bool fennelixIsMasters, string? frameNumber, string? tireNumber, string? additionalInfo, string? teamName, string? permanentNumber, string? primaryColor, string? secondaryColor, long? globalManufacturerID, long? globalChassisManufacturerID, string? modelName, long? modelYear, string? hometown, string? sponsors, ScoringEngineDbContext? transactionDbContext = null)
        {
            // No duplicate check: calling twice with the same eventLID, raceClassLID and driverLID
            // adds a second row unless the database refuses it. Strings such as colors, numbers
            // and sponsors are copied without trimming or parsing.
            var dbObj = new EventRegistration()
            {
                EventLID = eventLID,
                RaceClassLID = raceClassLID,
                DriverLID = driverLID,
                IsPreRegistered = isPreRegistered,
                OnlineRegistrationID = onlineRegistrationID,
                IsAlternate = isAlternate,
                IsRegistered = isRegistered,
                OnlineRegisteredDateTime = onlineRegisteredDateTime,
                LocalRegisteredDateTime = localRegisteredDateTime,
                IsLate = isLate,
                IsPaid = isPaid,
                PillNumber = pillNumber,
                RegistrationNumber = registrationNumber,
                Region = region,
                FENNELIXSkillLevel = fennelixSkillLevel,
                FENNELIXIsYoungJunior = fennelixIsYoungJunior,
                FENNELIXIsJunior = fennelixIsJunior,
                FENNELIXIsMasters = fennelixIsMasters,
                FrameNumber = frameNumber,
                TireNumber = tireNumber,
                AdditionalInfo = additionalInfo,
                TeamName = teamName,
                PermanentNumber = permanentNumber,
                PrimaryColor = primaryColor,
                SecondaryColor = secondaryColor,
                GlobalManufacturerID = globalManufacturerID,
                GlobalChassisManufacturerID = globalChassisManufacturerID,
                ModelName = modelName,
                ModelYear = modelYear,
                Hometown = hometown,
                Sponsors = sponsors
            };

			// A supplied context lets a registration be created together with related rows in one
			// save.
			if (transactionDbContext != null)
			{
				// Not written yet; the caller's SaveChanges inserts it.
				transactionDbContext.EventRegistrations.Add(dbObj);
			}
			else
			{
				// Own context for a standalone registration.
				using (var db = CreateScoringEngineDBContext())
				{
					// The registration is the only entity this context will insert.
					db.EventRegistrations.Add(dbObj);

					// Any rejection by the database, such as a key that does not match a stored
					// row, is thrown from this save.
					db.SaveChanges();
				}
			}

			// Returns the registration with the argument values it was built from.
			return dbObj;
        }
        #endregion "CREATING"
        #endregion EventRegistration
        #region EventTimeTable
        #region "GETTING"
        #endregion GETTING
        #region "CREATING"
        /// <summary>
        /// Creates the time table header for an event. typeID is a plain long, not an enum, and is
        /// stored unchanged. Each automatic behavior has a flag and, where it needs one, a
        /// whole-second long. For example, isAutomaticNextRace true with
        /// automaticNextRaceDelaySeconds 30 stores both values, and with the flag false the 30 is
        /// still stored. The flag and its seconds value are never reconciled here.
        /// </summary>
        public EventTimeTable CreateEventTimeTable(long eventLID, long typeID, bool isAutomaticNextRace, long automaticNextRaceDelaySeconds, bool isAutomaticStartRaceCountdown, long automaticStartRaceCountdownSeconds, bool isAutomaticStartRace, bool isAutomaticFinishRaceWhenAllDriversFinished, bool isAutomaticFinishRaceWhenTimerLapsExpire, long automaticFinishRaceWhenTimerLapsExpireSeconds, string? printCaption, ScoringEngineDbContext? transactionDbContext = null)
        {
            // printCaption is the only nullable value and is stored as null when not given; all
            // other fields are required arguments.
            var dbObj = new EventTimeTable()
            {
                EventLID = eventLID,
                TypeID = typeID,
                IsAutomaticNextRace = isAutomaticNextRace,
                AutomaticNextRaceDelaySeconds = automaticNextRaceDelaySeconds,
                IsAutomaticStartRaceCountdown = isAutomaticStartRaceCountdown,
                AutomaticStartRaceCountdownSeconds = automaticStartRaceCountdownSeconds,
                IsAutomaticStartRace = isAutomaticStartRace,
                IsAutomaticFinishRaceWhenAllDriversFinished = isAutomaticFinishRaceWhenAllDriversFinished,
                IsAutomaticFinishRaceWhenTimerLapsExpire = isAutomaticFinishRaceWhenTimerLapsExpire,
                AutomaticFinishRaceWhenTimerLapsExpireSeconds = automaticFinishRaceWhenTimerLapsExpireSeconds,
                PrintCaption = printCaption
            };

			// Transactional path when a context is passed, immediate save otherwise.
			if (transactionDbContext != null)
			{
				// Added only; detailed items created through the same context can be saved
				// together with this header in one call.
				transactionDbContext.EventTimeTables.Add(dbObj);
			}
			else
			{
				// Standalone path with a context this method owns.
				using (var db = CreateScoringEngineDBContext())
				{
					// Tracks the header alone.
					db.EventTimeTables.Add(dbObj);

					// The header is written by this save.
					db.SaveChanges();
				}
			}

			// Callers pass the header's key on to CreateEventTimeTableDetailedItem as
			// eventTimeTableLID.
			return dbObj;
        }
        #endregion "CREATING"
        #endregion EventTimeTable
        #region EventTimeTableDetailedItem
        #region "CREATING"
        /// <summary>
        /// Creates one scheduled item inside a time table. startDateTime is required and stored as
        /// given, with no time zone conversion. No end time is computed: a 09:00 start with
        /// durationSeconds 900 stores only those two values, and 09:15 is never written. roundType,
        /// roundTypeOrderNumber and raceOrderNumber are each nullable and may be null
        /// independently. orderNumber is not checked against existing items, so two items may share
        /// a number.
        /// </summary>
        public EventTimeTableDetailedItem CreateEventTimeTableDetailedItem(long eventTimeTableLID, long orderNumber, DateTime startDateTime, EventTimeTableItemType eventTimeTableItemType, long durationSeconds, RoundType? roundType, long? roundTypeOrderNumber, long? raceOrderNumber, string? notes, ScoringEngineDbContext? transactionDbContext = null)
        {
            // The item type enum and the nullable round fields are copied unchanged; this method
            // does not check that they agree with one another.
            var dbObj = new EventTimeTableDetailedItem()
            {
                EventTimeTableLID = eventTimeTableLID,
                OrderNumber = orderNumber,
                StartDateTime = startDateTime,
                EventTimeTableItemType = eventTimeTableItemType,
                DurationSeconds = durationSeconds,
                RoundType = roundType,
                RoundTypeOrderNumber = roundTypeOrderNumber,
                RaceOrderNumber = raceOrderNumber,
                Notes = notes
            };

			// Joins the caller's context when one is passed.
			if (transactionDbContext != null)
			{
				// Pending until the caller saves, so adding a whole schedule of items this way
				// writes them all at once.
				transactionDbContext.EventTimeTableDetailedItems.Add(dbObj);
			}
			else
			{
				// Otherwise a private context for this single item.
				using (var db = CreateScoringEngineDBContext())
				{
					// Only this item is added.
					db.EventTimeTableDetailedItems.Add(dbObj);

					// One save per item on this path; a schedule of twenty items makes twenty
					// separate writes.
					db.SaveChanges();
				}
			}

			// Returns the item object.
			return dbObj;
        }
        #endregion "CREATING"
        #endregion EventTimeTableDetailedItem
        #region AlvedorBroadcastSetting
        /// <summary>
        /// Creates one broadcast settings row from an auto-start flag, a refresh interval in whole
        /// seconds, three sync or output flags and an optional folder. It takes no event or other
        /// parent key. The folder is not checked for existence or created here. A refreshSeconds of
        /// 0 or a negative value is stored as passed.
        /// </summary>
        public AlvedorBroadcastSetting CreateAlvedorBroadcastSetting(bool isAutoStart, long refreshSeconds, bool isAlvedorDataverseSyncEnabled, bool isTorteRexCloudSyncEnabled, bool isLocalFileCreationEnabled, string? localFileCreationFolder, ScoringEngineDbContext? transactionDbContext = null)
        {
            // Each call adds a new row rather than updating one, so calling twice leaves two
            // broadcast setting rows.
            var dbObj = new AlvedorBroadcastSetting()
            {
                IsAutoStart = isAutoStart,
                RefreshSeconds = refreshSeconds,
                IsAlvedorDataverseSyncEnabled = isAlvedorDataverseSyncEnabled,
                IsTorteRexCloudSyncEnabled = isTorteRexCloudSyncEnabled,
                IsLocalFileCreationEnabled = isLocalFileCreationEnabled,
                LocalFileCreationFolder = localFileCreationFolder
            };

			// Transaction context takes precedence when supplied.
			if (transactionDbContext != null)
			{
				// Added without saving; the caller commits it.
				transactionDbContext.AlvedorBroadcastSettings.Add(dbObj);
			}
			else
			{
				// Own context for an immediate write.
				using (var db = CreateScoringEngineDBContext())
				{
					// The new settings row is the only insert here.
					db.AlvedorBroadcastSettings.Add(dbObj);

					// Commits the new broadcast settings before the context is disposed.
					db.SaveChanges();
				}
			}

			// Returns the settings instance.
			return dbObj;
        }

        #endregion AlvedorBroadcastSetting

        #region FlagSetting
        /// <summary>
        /// The smallest creator: one boolean and no parent key. Like the others, it inserts a new
        /// row on every call instead of updating an existing one.
        /// </summary>
        public FlagSetting CreateFlagSetting(bool isFlagOptionsVisible, ScoringEngineDbContext? transactionDbContext = null)
        {
            // Only IsFlagOptionsVisible is set; any other FlagSetting properties keep their type
            // defaults.
            var dbObj = new FlagSetting()
            {
                IsFlagOptionsVisible = isFlagOptionsVisible
            };

			// Same two-path choice as every creator above.
			if (transactionDbContext != null)
			{
				// Tracked in the caller's context until it saves.
				transactionDbContext.FlagSettings.Add(dbObj);
			}
			else
			{
				// Private context when no transaction is supplied.
				using (var db = CreateScoringEngineDBContext())
				{
					// Queues the single flag setting row in the private context.
					db.FlagSettings.Add(dbObj);

					// Writes the flag setting immediately.
					db.SaveChanges();
				}
			}

			// Returns the flag setting object after the chosen path completes.
			return dbObj;
		}
		#endregion FlagSetting

	}
}
