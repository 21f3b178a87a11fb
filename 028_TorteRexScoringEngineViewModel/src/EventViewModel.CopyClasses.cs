/*
 * Copies per-race-class configuration from one event into another, in two modes, each gated by its
 * own flag on the view model. The first mode creates a new EventRaceClassSetting in the new event
 * for each setting the data manager returns for the old event, then clones that setting's main
 * rows and split rows under the new setting. The second mode keeps the new event's existing
 * settings. It overwrites their values from the old setting with the same RaceClassLID, then
 * replaces their main and split rows by deleting the current ones and recreating copies of the old
 * ones. Child rows are written through a short-lived ScoringEngineDbContext per race class, saved
 * once at the end of each block. A null event or a cleared flag makes either method return early
 * without any signal, and neither method returns a value.
 */
namespace TorteRex.ScoringEngine.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;
    using TorteRex.ScoringEngine.Model;
    using TorteRex.ScoringEngine.Model.Enums;

    public partial class EventViewModel
    {


        /// <summary>
        /// Builds a complete copy of the old event's race class settings inside the new event. It
        /// reads the old event's settings through the same data manager query that the
        /// selected-class copy uses. For each one, it creates a new setting owned by newEvent.LID
        /// with the same RaceClassLID and every setting value, then re-creates that setting's main
        /// rows and split rows under the new setting's LID. It is a no-op unless both events are
        /// present and IsCopyEventAllClassesWithSettings is true.
        /// </summary>
        private void CopyEventAllClassesWithSettings(Event oldEvent, Event newEvent)
        {
            // A missing source event ends the method silently, before any query runs, so the
            // caller gets the same result as a successful copy of an event with no classes.
            if (oldEvent == null)
            {
                return;
            }

            // newEvent.LID becomes the owner of every created setting, so a missing target event
            // must stop the copy before the first create call would dereference it.
            if (newEvent == null)
            {
                return;
            }

            // The option flag is tested after both null guards, so with the option off the old
            // event is never queried and nothing is written.
            if (this.IsCopyEventAllClassesWithSettings == false)
            {
                return;
            }

            // Kopírování všech EventRaceClassSetting
            List<EventRaceClassSetting> oldEventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsRaceClassIsActiveByEventLID(oldEvent.LID);
            // The order number is assigned from a local counter, not copied from the old setting.
            // The new settings are numbered 1, 2, 3… in the order the query returns them. For
            // example, three returned settings become order numbers 1, 2 and 3, whatever numbers
            // they carried in the old event.
            long newEventRaceClassSettingOrderNumber = 1;
            // If the old event has no settings returned by the query, the loop body never runs: no
            // setting is created and no database context is opened.
            foreach (EventRaceClassSetting oldEventRaceClassSetting in oldEventRaceClassSettings)
            {
                // The arguments follow the old setting's properties one for one, from countdown,
                // start delay and lap limits through each session type's start, length, lap-limit
                // and sorting values, then mains, brackets, staggered-start callouts, splits,
                // joker lane, pit lane and speed limits. Only the owning event key is replaced
                // with newEvent.LID and the order number with the counter. The finish-sorting
                // fields of each session are passed here too. The final argument is null, while
                // the child-row creations below pass an explicit context.
                EventRaceClassSetting newEventRaceClassSetting = ScoringEngineGlobal.DataManager.CreateEventRaceClassSetting(
                        newEvent.LID,
                        oldEventRaceClassSetting.RaceClassLID,
                        newEventRaceClassSettingOrderNumber,
                        oldEventRaceClassSetting.CountdownAudioType,
                        oldEventRaceClassSetting.CountdownTicks,
                        oldEventRaceClassSetting.CountdownTickDelaySeconds,
                        oldEventRaceClassSetting.IsStartDelayRandom,
                        oldEventRaceClassSetting.StartDelayRandomFromSeconds,
                        oldEventRaceClassSetting.StartDelayRandomToSeconds,
                        oldEventRaceClassSetting.StartDelaySeconds,
                        oldEventRaceClassSetting.LapMode,
                        oldEventRaceClassSetting.MinimumLapTimeSeconds,
                        oldEventRaceClassSetting.MaximumLapTimeSeconds,
                        oldEventRaceClassSetting.HeadsUpFirstLapType,
                        oldEventRaceClassSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds,
                        oldEventRaceClassSetting.IsHeadsUpHoleShotTimeCalculated,
                        oldEventRaceClassSetting.IsClockPausedUnderCaution,
                        oldEventRaceClassSetting.IsPassingAllowedDuringYellowFlag,
                        oldEventRaceClassSetting.IsPassingAllowedDuringRedFlag,
                        oldEventRaceClassSetting.IsStaggeredStartFirstLapAllowedInStatistics,
                        oldEventRaceClassSetting.IsHeadsUpFirstLapAllowedInStatistics,
                        oldEventRaceClassSetting.IsCautionLapsAllowedInStatistics,
                        oldEventRaceClassSetting.IsBrokenDetectionEnabled,
                        oldEventRaceClassSetting.BrokenAfterMultiplier,
                        oldEventRaceClassSetting.IsAutoCompleteEnabled,
                        oldEventRaceClassSetting.IsAutoIsDidNotStart,
                        oldEventRaceClassSetting.IsAutoIsDidNotFinish,
                        oldEventRaceClassSetting.PracticeStartType,
                        oldEventRaceClassSetting.IsPracticeForcedStart,
                        oldEventRaceClassSetting.IsPracticeMultipleTranspondersAllowed,
                        oldEventRaceClassSetting.PracticeLengthType,
                        oldEventRaceClassSetting.PracticeNumberOfDriversPerRace,
                        oldEventRaceClassSetting.PracticeLengthSeconds,
                        oldEventRaceClassSetting.PracticeLengthLaps,
                        oldEventRaceClassSetting.IsPracticeLapLimit,
                        oldEventRaceClassSetting.PracticeLapLimitCount,
                        oldEventRaceClassSetting.IsPracticeAllowLapsAfterTimeExpires,
                        oldEventRaceClassSetting.PracticeAllowLapsAfterTimeExpiresCount,
                        oldEventRaceClassSetting.IsPracticeFinalLapAfterLeaderFinishes,
                        oldEventRaceClassSetting.PracticeRaceClassSortingType,
                        oldEventRaceClassSetting.IsPracticeUsingFinishRaceClassSorting,
                        oldEventRaceClassSetting.PracticeFinishRaceClassSortingType,
                        oldEventRaceClassSetting.PracticeSortingType,
                        oldEventRaceClassSetting.IsPracticeUsingFinishSorting,
                        oldEventRaceClassSetting.PracticeFinishSortingType,
                        oldEventRaceClassSetting.SeedingStartType,
                        oldEventRaceClassSetting.IsSeedingForcedStart,
                        oldEventRaceClassSetting.IsSeedingMultipleTranspondersAllowed,
                        oldEventRaceClassSetting.SeedingLengthType,
                        oldEventRaceClassSetting.SeedingNumberOfDriversPerRace,
                        oldEventRaceClassSetting.SeedingLengthSeconds,
                        oldEventRaceClassSetting.SeedingLengthLaps,
                        oldEventRaceClassSetting.IsSeedingLapLimit,
                        oldEventRaceClassSetting.SeedingLapLimitCount,
                        oldEventRaceClassSetting.IsSeedingAllowLapsAfterTimeExpires,
                        oldEventRaceClassSetting.SeedingAllowLapsAfterTimeExpiresCount,
                        oldEventRaceClassSetting.IsSeedingFinalLapAfterLeaderFinishes,
                        oldEventRaceClassSetting.SeedingRaceClassSortingType,
                        oldEventRaceClassSetting.IsSeedingUsingFinishRaceClassSorting,
                        oldEventRaceClassSetting.SeedingFinishRaceClassSortingType,
                        oldEventRaceClassSetting.SeedingSortingType,
                        oldEventRaceClassSetting.IsSeedingUsingFinishSorting,
                        oldEventRaceClassSetting.SeedingFinishSortingType,
                        oldEventRaceClassSetting.QualifyingStartType,
                        oldEventRaceClassSetting.IsQualifyingForcedStart,
                        oldEventRaceClassSetting.IsQualifyingMultipleTranspondersAllowed,
                        oldEventRaceClassSetting.QualifyingLengthType,
                        oldEventRaceClassSetting.QualifyingNumberOfDriversPerRace,
                        oldEventRaceClassSetting.QualifyingLengthSeconds,
                        oldEventRaceClassSetting.QualifyingLengthLaps,
                        oldEventRaceClassSetting.IsQualifyingLapLimit,
                        oldEventRaceClassSetting.QualifyingLapLimitCount,
                        oldEventRaceClassSetting.IsQualifyingAllowLapsAfterTimeExpires,
                        oldEventRaceClassSetting.QualifyingAllowLapsAfterTimeExpiresCount,
                        oldEventRaceClassSetting.IsQualifyingFinalLapAfterLeaderFinishes,
                        oldEventRaceClassSetting.QualifyingRaceClassSortingType,
                        oldEventRaceClassSetting.IsQualifyingUsingFinishRaceClassSorting,
                        oldEventRaceClassSetting.QualifyingFinishRaceClassSortingType,
                        oldEventRaceClassSetting.QualifyingSortingType,
                        oldEventRaceClassSetting.IsQualifyingUsingFinishSorting,
                        oldEventRaceClassSetting.QualifyingFinishSortingType,
                        oldEventRaceClassSetting.SuperPoleStartType,
                        oldEventRaceClassSetting.IsSuperPoleForcedStart,
                        oldEventRaceClassSetting.IsSuperPoleMultipleTranspondersAllowed,
                        oldEventRaceClassSetting.SuperPoleLengthType,
                        oldEventRaceClassSetting.SuperPoleNumberOfDriversPerRace,
                        oldEventRaceClassSetting.SuperPoleLengthSeconds,
                        oldEventRaceClassSetting.SuperPoleLengthLaps,
                        oldEventRaceClassSetting.IsSuperPoleLapLimit,
                        oldEventRaceClassSetting.SuperPoleLapLimitCount,
                        oldEventRaceClassSetting.IsSuperPoleAllowLapsAfterTimeExpires,
                        oldEventRaceClassSetting.SuperPoleAllowLapsAfterTimeExpiresCount,
                        oldEventRaceClassSetting.IsSuperPoleFinalLapAfterLeaderFinishes,
                        oldEventRaceClassSetting.SuperPoleRaceClassSortingType,
                        oldEventRaceClassSetting.IsSuperPoleUsingFinishRaceClassSorting,
                        oldEventRaceClassSetting.SuperPoleFinishRaceClassSortingType,
                        oldEventRaceClassSetting.SuperPoleSortingType,
                        oldEventRaceClassSetting.IsSuperPoleUsingFinishSorting,
                        oldEventRaceClassSetting.SuperPoleFinishSortingType,
                        oldEventRaceClassSetting.LastChanceQualifierStartType,
                        oldEventRaceClassSetting.IsLastChanceQualifierForcedStart,
                        oldEventRaceClassSetting.IsLastChanceQualifierMultipleTranspondersAllowed,
                        oldEventRaceClassSetting.LastChanceQualifierLengthType,
                        oldEventRaceClassSetting.LastChanceQualifierNumberOfDriversPerRace,
                        oldEventRaceClassSetting.LastChanceQualifierLengthSeconds,
                        oldEventRaceClassSetting.LastChanceQualifierLengthLaps,
                        oldEventRaceClassSetting.IsLastChanceQualifierLapLimit,
                        oldEventRaceClassSetting.LastChanceQualifierLapLimitCount,
                        oldEventRaceClassSetting.IsLastChanceQualifierAllowLapsAfterTimeExpires,
                        oldEventRaceClassSetting.LastChanceQualifierAllowLapsAfterTimeExpiresCount,
                        oldEventRaceClassSetting.IsLastChanceQualifierFinalLapAfterLeaderFinishes,
                        oldEventRaceClassSetting.LastChanceQualifierRaceClassSortingType,
                        oldEventRaceClassSetting.IsLastChanceQualifierUsingFinishRaceClassSorting,
                        oldEventRaceClassSetting.LastChanceQualifierFinishRaceClassSortingType,
                        oldEventRaceClassSetting.LastChanceQualifierSortingType,
                        oldEventRaceClassSetting.IsLastChanceQualifierUsingFinishSorting,
                        oldEventRaceClassSetting.LastChanceQualifierFinishSortingType,
                        oldEventRaceClassSetting.MainStartType,
                        oldEventRaceClassSetting.IsMainForcedStart,
                        oldEventRaceClassSetting.IsMainMultipleTranspondersAllowed,
                        oldEventRaceClassSetting.MainLengthType,
                        oldEventRaceClassSetting.IsMainLapLimit,
                        oldEventRaceClassSetting.MainLapLimitCount,
                        oldEventRaceClassSetting.IsMainAllowLapsAfterTimeExpires,
                        oldEventRaceClassSetting.MainAllowLapsAfterTimeExpiresCount,
                        oldEventRaceClassSetting.IsMainFinalLapAfterLeaderFinishes,
                        oldEventRaceClassSetting.MainRaceClassSortingType,
                        oldEventRaceClassSetting.IsMainUsingFinishRaceClassSorting,
                        oldEventRaceClassSetting.MainFinishRaceClassSortingType,
                        oldEventRaceClassSetting.MainSortingType,
                        oldEventRaceClassSetting.IsMainUsingFinishSorting,
                        oldEventRaceClassSetting.MainFinishSortingType,
                        oldEventRaceClassSetting.MainType,
                        oldEventRaceClassSetting.MainLadderFinalSeedingOrder,
                        oldEventRaceClassSetting.MainDefaultNumberOfMains,
                        oldEventRaceClassSetting.MainDefaultNumberOfDrivers,
                        oldEventRaceClassSetting.MainDefaultMainLengthSeconds,
                        oldEventRaceClassSetting.MainDefaultMainLengthLaps,
                        oldEventRaceClassSetting.MainDefaultNumberOfBumpUps,
                        oldEventRaceClassSetting.MainDefaultBumpUpsType,
                        oldEventRaceClassSetting.BracketType,
                        oldEventRaceClassSetting.BracketNumberOfInitialRaces,
                        oldEventRaceClassSetting.BracketNumberOfDriversPerRace,
                        oldEventRaceClassSetting.IsStaggeredStartCalloutAnnounced,
                        oldEventRaceClassSetting.StaggeredStartCalloutDelayBeforeStartSeconds,
                        oldEventRaceClassSetting.StaggeredStartCalloutAudioType,
                        oldEventRaceClassSetting.StaggeredStartCalloutDelayBetweenDriversSeconds,
                        oldEventRaceClassSetting.StaggeredFirstPassingAudioType,
                        oldEventRaceClassSetting.SplitEnforcementType,
                        oldEventRaceClassSetting.IsOnlyCountSectorsAfterHoleshot,
                        oldEventRaceClassSetting.IsJokerLaneCountedImmediately,
                        oldEventRaceClassSetting.JokerLaneMaximumCountsPerLap,
                        oldEventRaceClassSetting.JokerLaneMinimumLapTimeSeconds,
                        oldEventRaceClassSetting.IsInvalidAfterJokerLane,
                        oldEventRaceClassSetting.InvalidAfterJokerLaneCount,
                        oldEventRaceClassSetting.AllowJokerLaneLapAsFastestLap,
                        oldEventRaceClassSetting.PitLaneMinimumTimeSeconds,
                        oldEventRaceClassSetting.PitLaneFinishLineTimeoutSeconds,
                        oldEventRaceClassSetting.IsSpeedTrapMaximumEnabled,
                        oldEventRaceClassSetting.SpeedTrapMaximumSpeedKPH,
                        oldEventRaceClassSetting.IsGPSSpeedDisqualifyEnabled,
                        oldEventRaceClassSetting.GPSSpeedDisqualifyKPH,
                        null);
                // The increment comes after the create call, so the first created setting receives
                // 1 and each later one receives the next whole number.
                newEventRaceClassSettingOrderNumber++;
                // One context is opened per race class and disposed when the block ends. The main
                // rows and split rows of this class are added through it together and saved in a
                // single call.
                using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    // Kopírování všech EventRaceClassMainSettings
                    List<EventRaceClassMainSetting> oldEventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsOrderByMainLetterOrdering(oldEventRaceClassSetting.LID);
                    // The main rows are read from the old setting's LID in main-letter order, so
                    // the copies are created in that same sequence. An old setting with no main
                    // rows adds none here.
                    foreach(EventRaceClassMainSetting oldEventRaceClassMainSetting in oldEventRaceClassMainSettings)
                    {
                        // Each copied main row is attached to newEventRaceClassSetting.LID. This
                        // relies on the setting returned by CreateEventRaceClassSetting already
                        // carrying its LID at this point. All the row's values are taken from the
                        // old row unchanged, including its letter and ladder values.
                        EventRaceClassMainSetting newEventRaceClassMainSetting = ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(
                            newEventRaceClassSetting.LID,
                            oldEventRaceClassMainSetting.NumberOfMains,
                            oldEventRaceClassMainSetting.Letter,
                            oldEventRaceClassMainSetting.LadderFraction,
                            oldEventRaceClassMainSetting.LadderAdditionalNumberOfBumpUps,
                            oldEventRaceClassMainSetting.NumberOfDrivers,
                            oldEventRaceClassMainSetting.MainLengthSeconds,
                            oldEventRaceClassMainSetting.MainLengthLaps,
                            oldEventRaceClassMainSetting.NumberOfBumpUps,
                            oldEventRaceClassMainSetting.BumpUpsType,
                            scoringEngineDbContext);
                    }

                    // Kopírování všech EventRaceClassSplitSettings
                    List<EventRaceClassSplitSetting> oldEventRaceClassSplitSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSplitSettingsByEventRaceClassSettingLIDOrderBySectorNumber(oldEventRaceClassSetting.LID);
                    // The split rows are read from the old setting's LID ordered by sector number,
                    // so the new setting gets its sectors added in ascending order.
                    foreach (EventRaceClassSplitSetting oldEventRaceClassSplitSetting in oldEventRaceClassSplitSettings)
                    {
                        // Each split row keeps its sector number and both minimum lap-to-sector
                        // times. Only the owning setting changes to the new one.
                        EventRaceClassSplitSetting newEventRaceClassSplitSetting = ScoringEngineGlobal.DataManager.CreateEventRaceClassSplitSetting(
                            newEventRaceClassSetting.LID,
                            oldEventRaceClassSplitSetting.SectorNumber,
                            oldEventRaceClassSplitSetting.FirstLapMinimumLapToSectorTimeSeconds,
                            oldEventRaceClassSplitSetting.MinimumLapToSectorTimeSeconds,
                            scoringEngineDbContext);
                    }
                    // Both sets of child rows for this class are saved in one call. If it throws,
                    // the using block disposes the context and the exception leaves the loop.
                    // Classes handled in earlier iterations already had their rows saved, and
                    // later classes are not reached.
                    scoringEngineDbContext.SaveChanges();

                }
            }
        }

        /// <summary>
        /// Overwrites the settings of race classes that already exist in the new event with the
        /// values of the matching classes in the old event. Matching is by RaceClassLID. Classes
        /// found only in the new event keep their values, and classes found only in the old event
        /// are ignored, so no setting is ever created here. For each matched pair, the new
        /// setting's main and split rows are replaced by copies of the old setting's rows.
        /// </summary>
        private void CopyEventSelectedClassSettings(Event oldEvent, Event newEvent)
        {
            // A missing source event leaves the new event's settings exactly as they were.
            if (oldEvent == null)
            {
                return;
            }

            // Without a target event there are no settings to overwrite, so the method ends before
            // any query.
            if (newEvent == null)
            {
                return;
            }

            // This flag is separate from the one guarding the full-class copy. Each copy mode is
            // switched on its own.
            if (this.IsCopyEventSelectedClassSettings == false)
            {
                return;
            }

            // Nothing is copied when the new event's CalneVo race type is RaceClass. Any other
            // race type continues.
            if (newEvent.CalneVoRaceType == CalneVoRaceType.RaceClass)
            {
                // The CalneVoRaceType check comes after the option flag, so a RaceClass target is
                // skipped even when the option is on, and no query is made for it.
                return;
            }

            // The old event's settings are loaded once into a list. Every lookup below then
            // searches this in-memory list instead of querying again for each new setting.
            List<EventRaceClassSetting> oldEventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsRaceClassIsActiveByEventLID(oldEvent.LID);
            // The loop runs over the new event's settings as returned by the same query used for
            // the old event. Only settings present on both sides can be paired.
            foreach (EventRaceClassSetting newEventRaceClassSetting in ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsRaceClassIsActiveByEventLID(newEvent.LID))
            {
                // The match is a linear scan on RaceClassLID that takes the first hit in list
                // order. If the old list held two settings for the same class, the one returned
                // first would be copied and the other ignored. For example, with old settings for
                // classes 7 and 9 and new settings for classes 7 and 12, only the class-7 pair is
                // copied.
                EventRaceClassSetting oldEventRaceClassSetting = oldEventRaceClassSettings.Where(x => x.RaceClassLID == newEventRaceClassSetting.RaceClassLID).FirstOrDefault();

                // With no matching old setting the whole body is skipped. The new setting keeps
                // its values, main rows and split rows untouched.
                if (oldEventRaceClassSetting != null)
                {
                    // From here the new setting's values are assigned in place from the old one.
                    // Its own LID, its RaceClassLID and its order number are never assigned, so
                    // the setting keeps its identity and its position in the new event.
                    newEventRaceClassSetting.CountdownAudioType = oldEventRaceClassSetting.CountdownAudioType;
                    newEventRaceClassSetting.CountdownTicks = oldEventRaceClassSetting.CountdownTicks;
                    newEventRaceClassSetting.CountdownTickDelaySeconds = oldEventRaceClassSetting.CountdownTickDelaySeconds;
                    newEventRaceClassSetting.IsStartDelayRandom = oldEventRaceClassSetting.IsStartDelayRandom;
                    newEventRaceClassSetting.StartDelayRandomFromSeconds = oldEventRaceClassSetting.StartDelayRandomFromSeconds;
                    newEventRaceClassSetting.StartDelayRandomToSeconds = oldEventRaceClassSetting.StartDelayRandomToSeconds;
                    newEventRaceClassSetting.StartDelaySeconds = oldEventRaceClassSetting.StartDelaySeconds;
                    newEventRaceClassSetting.LapMode = oldEventRaceClassSetting.LapMode;
                    // Minimum and maximum lap times are copied as a pair, so the new setting ends
                    // up with exactly the old range.
                    newEventRaceClassSetting.MinimumLapTimeSeconds = oldEventRaceClassSetting.MinimumLapTimeSeconds;
                    newEventRaceClassSetting.MaximumLapTimeSeconds = oldEventRaceClassSetting.MaximumLapTimeSeconds;
                    newEventRaceClassSetting.HeadsUpFirstLapType = oldEventRaceClassSetting.HeadsUpFirstLapType;
                    newEventRaceClassSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = oldEventRaceClassSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds;
                    newEventRaceClassSetting.IsHeadsUpHoleShotTimeCalculated = oldEventRaceClassSetting.IsHeadsUpHoleShotTimeCalculated;
                    newEventRaceClassSetting.IsClockPausedUnderCaution = oldEventRaceClassSetting.IsClockPausedUnderCaution;
                    newEventRaceClassSetting.IsPassingAllowedDuringYellowFlag = oldEventRaceClassSetting.IsPassingAllowedDuringYellowFlag;
                    newEventRaceClassSetting.IsPassingAllowedDuringRedFlag = oldEventRaceClassSetting.IsPassingAllowedDuringRedFlag;
                    newEventRaceClassSetting.IsStaggeredStartFirstLapAllowedInStatistics = oldEventRaceClassSetting.IsStaggeredStartFirstLapAllowedInStatistics;
                    newEventRaceClassSetting.IsHeadsUpFirstLapAllowedInStatistics = oldEventRaceClassSetting.IsHeadsUpFirstLapAllowedInStatistics;
                    newEventRaceClassSetting.IsCautionLapsAllowedInStatistics = oldEventRaceClassSetting.IsCautionLapsAllowedInStatistics;
                    // The broken-detection switch and its multiplier are copied together, so the
                    // new setting keeps the same on or off state with the same value.
                    newEventRaceClassSetting.IsBrokenDetectionEnabled = oldEventRaceClassSetting.IsBrokenDetectionEnabled;
                    newEventRaceClassSetting.BrokenAfterMultiplier = oldEventRaceClassSetting.BrokenAfterMultiplier;
                    newEventRaceClassSetting.IsAutoCompleteEnabled = oldEventRaceClassSetting.IsAutoCompleteEnabled;
                    newEventRaceClassSetting.IsAutoIsDidNotStart = oldEventRaceClassSetting.IsAutoIsDidNotStart;
                    newEventRaceClassSetting.IsAutoIsDidNotFinish = oldEventRaceClassSetting.IsAutoIsDidNotFinish;
                    // Each session type (practice, seeding, qualifying, super pole, last chance
                    // qualifier) gets the same block of start, length, lap-limit, laps-after-time
                    // and sorting values.
                    newEventRaceClassSetting.PracticeStartType = oldEventRaceClassSetting.PracticeStartType;
                    newEventRaceClassSetting.IsPracticeForcedStart = oldEventRaceClassSetting.IsPracticeForcedStart;
                    newEventRaceClassSetting.IsPracticeMultipleTranspondersAllowed = oldEventRaceClassSetting.IsPracticeMultipleTranspondersAllowed;
                    newEventRaceClassSetting.PracticeLengthType = oldEventRaceClassSetting.PracticeLengthType;
                    newEventRaceClassSetting.PracticeNumberOfDriversPerRace = oldEventRaceClassSetting.PracticeNumberOfDriversPerRace;
                    newEventRaceClassSetting.PracticeLengthSeconds = oldEventRaceClassSetting.PracticeLengthSeconds;
                    newEventRaceClassSetting.PracticeLengthLaps = oldEventRaceClassSetting.PracticeLengthLaps;
                    newEventRaceClassSetting.IsPracticeLapLimit = oldEventRaceClassSetting.IsPracticeLapLimit;
                    newEventRaceClassSetting.PracticeLapLimitCount = oldEventRaceClassSetting.PracticeLapLimitCount;
                    newEventRaceClassSetting.IsPracticeAllowLapsAfterTimeExpires = oldEventRaceClassSetting.IsPracticeAllowLapsAfterTimeExpires;
                    newEventRaceClassSetting.PracticeAllowLapsAfterTimeExpiresCount = oldEventRaceClassSetting.PracticeAllowLapsAfterTimeExpiresCount;
                    newEventRaceClassSetting.IsPracticeFinalLapAfterLeaderFinishes = oldEventRaceClassSetting.IsPracticeFinalLapAfterLeaderFinishes;
                    // Only the race-class sorting type and the sorting type are assigned for each
                    // session. The finish-sorting switches and finish-sorting types that the full
                    // copy passes are not set in this method, so the new setting keeps its own
                    // values for them.
                    newEventRaceClassSetting.PracticeRaceClassSortingType = oldEventRaceClassSetting.PracticeRaceClassSortingType;
                    newEventRaceClassSetting.PracticeSortingType = oldEventRaceClassSetting.PracticeSortingType;
                    // The seeding block mirrors the practice block field for field, with seeding
                    // properties on both sides.
                    newEventRaceClassSetting.SeedingStartType = oldEventRaceClassSetting.SeedingStartType;
                    newEventRaceClassSetting.IsSeedingForcedStart = oldEventRaceClassSetting.IsSeedingForcedStart;
                    newEventRaceClassSetting.IsSeedingMultipleTranspondersAllowed = oldEventRaceClassSetting.IsSeedingMultipleTranspondersAllowed;
                    newEventRaceClassSetting.SeedingLengthType = oldEventRaceClassSetting.SeedingLengthType;
                    newEventRaceClassSetting.SeedingNumberOfDriversPerRace = oldEventRaceClassSetting.SeedingNumberOfDriversPerRace;
                    newEventRaceClassSetting.SeedingLengthSeconds = oldEventRaceClassSetting.SeedingLengthSeconds;
                    newEventRaceClassSetting.SeedingLengthLaps = oldEventRaceClassSetting.SeedingLengthLaps;
                    newEventRaceClassSetting.IsSeedingLapLimit = oldEventRaceClassSetting.IsSeedingLapLimit;
                    newEventRaceClassSetting.SeedingLapLimitCount = oldEventRaceClassSetting.SeedingLapLimitCount;
                    newEventRaceClassSetting.IsSeedingAllowLapsAfterTimeExpires = oldEventRaceClassSetting.IsSeedingAllowLapsAfterTimeExpires;
                    newEventRaceClassSetting.SeedingAllowLapsAfterTimeExpiresCount = oldEventRaceClassSetting.SeedingAllowLapsAfterTimeExpiresCount;
                    newEventRaceClassSetting.IsSeedingFinalLapAfterLeaderFinishes = oldEventRaceClassSetting.IsSeedingFinalLapAfterLeaderFinishes;
                    newEventRaceClassSetting.SeedingRaceClassSortingType = oldEventRaceClassSetting.SeedingRaceClassSortingType;
                    newEventRaceClassSetting.SeedingSortingType = oldEventRaceClassSetting.SeedingSortingType;
                    // The qualifying values follow the same pattern.
                    newEventRaceClassSetting.QualifyingStartType = oldEventRaceClassSetting.QualifyingStartType;
                    newEventRaceClassSetting.IsQualifyingForcedStart = oldEventRaceClassSetting.IsQualifyingForcedStart;
                    newEventRaceClassSetting.IsQualifyingMultipleTranspondersAllowed = oldEventRaceClassSetting.IsQualifyingMultipleTranspondersAllowed;
                    newEventRaceClassSetting.QualifyingLengthType = oldEventRaceClassSetting.QualifyingLengthType;
                    newEventRaceClassSetting.QualifyingNumberOfDriversPerRace = oldEventRaceClassSetting.QualifyingNumberOfDriversPerRace;
                    newEventRaceClassSetting.QualifyingLengthSeconds = oldEventRaceClassSetting.QualifyingLengthSeconds;
                    newEventRaceClassSetting.QualifyingLengthLaps = oldEventRaceClassSetting.QualifyingLengthLaps;
                    newEventRaceClassSetting.IsQualifyingLapLimit = oldEventRaceClassSetting.IsQualifyingLapLimit;
                    newEventRaceClassSetting.QualifyingLapLimitCount = oldEventRaceClassSetting.QualifyingLapLimitCount;
                    newEventRaceClassSetting.IsQualifyingAllowLapsAfterTimeExpires = oldEventRaceClassSetting.IsQualifyingAllowLapsAfterTimeExpires;
                    newEventRaceClassSetting.QualifyingAllowLapsAfterTimeExpiresCount = oldEventRaceClassSetting.QualifyingAllowLapsAfterTimeExpiresCount;
                    newEventRaceClassSetting.IsQualifyingFinalLapAfterLeaderFinishes = oldEventRaceClassSetting.IsQualifyingFinalLapAfterLeaderFinishes;
                    newEventRaceClassSetting.QualifyingRaceClassSortingType = oldEventRaceClassSetting.QualifyingRaceClassSortingType;
                    newEventRaceClassSetting.QualifyingSortingType = oldEventRaceClassSetting.QualifyingSortingType;
                    // The super pole values follow the same pattern.
                    newEventRaceClassSetting.SuperPoleStartType = oldEventRaceClassSetting.SuperPoleStartType;
                    newEventRaceClassSetting.IsSuperPoleForcedStart = oldEventRaceClassSetting.IsSuperPoleForcedStart;
                    newEventRaceClassSetting.IsSuperPoleMultipleTranspondersAllowed = oldEventRaceClassSetting.IsSuperPoleMultipleTranspondersAllowed;
                    newEventRaceClassSetting.SuperPoleLengthType = oldEventRaceClassSetting.SuperPoleLengthType;
                    newEventRaceClassSetting.SuperPoleNumberOfDriversPerRace = oldEventRaceClassSetting.SuperPoleNumberOfDriversPerRace;
                    newEventRaceClassSetting.SuperPoleLengthSeconds = oldEventRaceClassSetting.SuperPoleLengthSeconds;
                    newEventRaceClassSetting.SuperPoleLengthLaps = oldEventRaceClassSetting.SuperPoleLengthLaps;
                    newEventRaceClassSetting.IsSuperPoleLapLimit = oldEventRaceClassSetting.IsSuperPoleLapLimit;
                    newEventRaceClassSetting.SuperPoleLapLimitCount = oldEventRaceClassSetting.SuperPoleLapLimitCount;
                    newEventRaceClassSetting.IsSuperPoleAllowLapsAfterTimeExpires = oldEventRaceClassSetting.IsSuperPoleAllowLapsAfterTimeExpires;
                    newEventRaceClassSetting.SuperPoleAllowLapsAfterTimeExpiresCount = oldEventRaceClassSetting.SuperPoleAllowLapsAfterTimeExpiresCount;
                    newEventRaceClassSetting.IsSuperPoleFinalLapAfterLeaderFinishes = oldEventRaceClassSetting.IsSuperPoleFinalLapAfterLeaderFinishes;
                    newEventRaceClassSetting.SuperPoleRaceClassSortingType = oldEventRaceClassSetting.SuperPoleRaceClassSortingType;
                    newEventRaceClassSetting.SuperPoleSortingType = oldEventRaceClassSetting.SuperPoleSortingType;
                    // The last chance qualifier values follow the same pattern.
                    newEventRaceClassSetting.LastChanceQualifierStartType = oldEventRaceClassSetting.LastChanceQualifierStartType;
                    newEventRaceClassSetting.IsLastChanceQualifierForcedStart = oldEventRaceClassSetting.IsLastChanceQualifierForcedStart;
                    newEventRaceClassSetting.IsLastChanceQualifierMultipleTranspondersAllowed = oldEventRaceClassSetting.IsLastChanceQualifierMultipleTranspondersAllowed;
                    newEventRaceClassSetting.LastChanceQualifierLengthType = oldEventRaceClassSetting.LastChanceQualifierLengthType;
                    newEventRaceClassSetting.LastChanceQualifierNumberOfDriversPerRace = oldEventRaceClassSetting.LastChanceQualifierNumberOfDriversPerRace;
                    newEventRaceClassSetting.LastChanceQualifierLengthSeconds = oldEventRaceClassSetting.LastChanceQualifierLengthSeconds;
                    newEventRaceClassSetting.LastChanceQualifierLengthLaps = oldEventRaceClassSetting.LastChanceQualifierLengthLaps;
                    newEventRaceClassSetting.IsLastChanceQualifierLapLimit = oldEventRaceClassSetting.IsLastChanceQualifierLapLimit;
                    newEventRaceClassSetting.LastChanceQualifierLapLimitCount = oldEventRaceClassSetting.LastChanceQualifierLapLimitCount;
                    newEventRaceClassSetting.IsLastChanceQualifierAllowLapsAfterTimeExpires = oldEventRaceClassSetting.IsLastChanceQualifierAllowLapsAfterTimeExpires;
                    newEventRaceClassSetting.LastChanceQualifierAllowLapsAfterTimeExpiresCount = oldEventRaceClassSetting.LastChanceQualifierAllowLapsAfterTimeExpiresCount;
                    newEventRaceClassSetting.IsLastChanceQualifierFinalLapAfterLeaderFinishes = oldEventRaceClassSetting.IsLastChanceQualifierFinalLapAfterLeaderFinishes;
                    newEventRaceClassSetting.LastChanceQualifierRaceClassSortingType = oldEventRaceClassSetting.LastChanceQualifierRaceClassSortingType;
                    newEventRaceClassSetting.LastChanceQualifierSortingType = oldEventRaceClassSetting.LastChanceQualifierSortingType;
                    // The main session has no drivers-per-race or length-in-seconds or
                    // length-in-laps field here. Its per-main lengths and driver counts live in
                    // the main rows that are replaced further down.
                    newEventRaceClassSetting.MainStartType = oldEventRaceClassSetting.MainStartType;
                    newEventRaceClassSetting.IsMainForcedStart = oldEventRaceClassSetting.IsMainForcedStart;
                    newEventRaceClassSetting.IsMainMultipleTranspondersAllowed = oldEventRaceClassSetting.IsMainMultipleTranspondersAllowed;
                    newEventRaceClassSetting.MainLengthType = oldEventRaceClassSetting.MainLengthType;
                    newEventRaceClassSetting.IsMainLapLimit = oldEventRaceClassSetting.IsMainLapLimit;
                    newEventRaceClassSetting.MainLapLimitCount = oldEventRaceClassSetting.MainLapLimitCount;
                    newEventRaceClassSetting.IsMainAllowLapsAfterTimeExpires = oldEventRaceClassSetting.IsMainAllowLapsAfterTimeExpires;
                    newEventRaceClassSetting.MainAllowLapsAfterTimeExpiresCount = oldEventRaceClassSetting.MainAllowLapsAfterTimeExpiresCount;
                    newEventRaceClassSetting.IsMainFinalLapAfterLeaderFinishes = oldEventRaceClassSetting.IsMainFinalLapAfterLeaderFinishes;
                    newEventRaceClassSetting.MainRaceClassSortingType = oldEventRaceClassSetting.MainRaceClassSortingType;
                    newEventRaceClassSetting.MainSortingType = oldEventRaceClassSetting.MainSortingType;
                    // These are the defaults stored on the setting itself. The individual main
                    // rows are handled separately after the update.
                    newEventRaceClassSetting.MainType = oldEventRaceClassSetting.MainType;
                    newEventRaceClassSetting.MainLadderFinalSeedingOrder = oldEventRaceClassSetting.MainLadderFinalSeedingOrder;
                    newEventRaceClassSetting.MainDefaultNumberOfMains = oldEventRaceClassSetting.MainDefaultNumberOfMains;
                    newEventRaceClassSetting.MainDefaultNumberOfDrivers = oldEventRaceClassSetting.MainDefaultNumberOfDrivers;
                    newEventRaceClassSetting.MainDefaultMainLengthSeconds = oldEventRaceClassSetting.MainDefaultMainLengthSeconds;
                    newEventRaceClassSetting.MainDefaultMainLengthLaps = oldEventRaceClassSetting.MainDefaultMainLengthLaps;
                    newEventRaceClassSetting.MainDefaultNumberOfBumpUps = oldEventRaceClassSetting.MainDefaultNumberOfBumpUps;
                    newEventRaceClassSetting.MainDefaultBumpUpsType = oldEventRaceClassSetting.MainDefaultBumpUpsType;
                    // The bracket values are copied as three separate fields: type, number of
                    // initial races and drivers per race.
                    newEventRaceClassSetting.BracketType = oldEventRaceClassSetting.BracketType;
                    newEventRaceClassSetting.BracketNumberOfInitialRaces = oldEventRaceClassSetting.BracketNumberOfInitialRaces;
                    newEventRaceClassSetting.BracketNumberOfDriversPerRace = oldEventRaceClassSetting.BracketNumberOfDriversPerRace;
                    // The staggered-start callout values, its audio types and the delay values are
                    // copied together with the announce switch.
                    newEventRaceClassSetting.IsStaggeredStartCalloutAnnounced = oldEventRaceClassSetting.IsStaggeredStartCalloutAnnounced;
                    newEventRaceClassSetting.StaggeredStartCalloutDelayBeforeStartSeconds = oldEventRaceClassSetting.StaggeredStartCalloutDelayBeforeStartSeconds;
                    newEventRaceClassSetting.StaggeredStartCalloutAudioType = oldEventRaceClassSetting.StaggeredStartCalloutAudioType;
                    newEventRaceClassSetting.StaggeredStartCalloutDelayBetweenDriversSeconds = oldEventRaceClassSetting.StaggeredStartCalloutDelayBetweenDriversSeconds;
                    newEventRaceClassSetting.StaggeredFirstPassingAudioType = oldEventRaceClassSetting.StaggeredFirstPassingAudioType;
                    // The split enforcement type and the holeshot switch copied here work together
                    // with the split rows that are recreated after the update.
                    newEventRaceClassSetting.SplitEnforcementType = oldEventRaceClassSetting.SplitEnforcementType;
                    newEventRaceClassSetting.IsOnlyCountSectorsAfterHoleshot = oldEventRaceClassSetting.IsOnlyCountSectorsAfterHoleshot;
                    // All joker-lane values are copied, including the count limits and whether a
                    // joker-lane lap may count as the fastest lap.
                    newEventRaceClassSetting.IsJokerLaneCountedImmediately = oldEventRaceClassSetting.IsJokerLaneCountedImmediately;
                    newEventRaceClassSetting.JokerLaneMaximumCountsPerLap = oldEventRaceClassSetting.JokerLaneMaximumCountsPerLap;
                    newEventRaceClassSetting.JokerLaneMinimumLapTimeSeconds = oldEventRaceClassSetting.JokerLaneMinimumLapTimeSeconds;
                    newEventRaceClassSetting.IsInvalidAfterJokerLane = oldEventRaceClassSetting.IsInvalidAfterJokerLane;
                    newEventRaceClassSetting.InvalidAfterJokerLaneCount = oldEventRaceClassSetting.InvalidAfterJokerLaneCount;
                    newEventRaceClassSetting.AllowJokerLaneLapAsFastestLap = oldEventRaceClassSetting.AllowJokerLaneLapAsFastestLap;
                    // The pit-lane minimum time and the finish-line timeout are both copied in
                    // seconds, unchanged.
                    newEventRaceClassSetting.PitLaneMinimumTimeSeconds = oldEventRaceClassSetting.PitLaneMinimumTimeSeconds;
                    newEventRaceClassSetting.PitLaneFinishLineTimeoutSeconds = oldEventRaceClassSetting.PitLaneFinishLineTimeoutSeconds;
                    // The speed-trap and GPS speed limits are copied in kilometres per hour,
                    // together with their enable switches.
                    newEventRaceClassSetting.IsSpeedTrapMaximumEnabled = oldEventRaceClassSetting.IsSpeedTrapMaximumEnabled;
                    newEventRaceClassSetting.SpeedTrapMaximumSpeedKPH = oldEventRaceClassSetting.SpeedTrapMaximumSpeedKPH;
                    newEventRaceClassSetting.IsGPSSpeedDisqualifyEnabled = oldEventRaceClassSetting.IsGPSSpeedDisqualifyEnabled;
                    newEventRaceClassSetting.GPSSpeedDisqualifyKPH = oldEventRaceClassSetting.GPSSpeedDisqualifyKPH;
                    // The assignments above only change the object in memory. This call stores
                    // them, with null as the second argument. The child rows are handled after it,
                    // through their own contexts.
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(newEventRaceClassSetting, null);

                    // Smazání všech EventRaceClassMainSettings
                    List<EventRaceClassMainSetting> oldEventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsOrderByMainLetterOrdering(newEventRaceClassSetting.LID);
                    // Despite the variable name, the list is read from the new setting's LID, so
                    // the rows deleted are the new setting's current main rows. They are read
                    // before any copy is made, so the rows created next are not in the list and
                    // survive the delete.
                    ScoringEngineGlobal.DataManager.BulkDeleteEventRaceClassMainSettings(oldEventRaceClassMainSettings);

                    // A fresh context is used for the recreated main rows, separate from the bulk
                    // delete above.
                    using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                    {

                        // Kopírování všech EventRaceClassMainSettings
                        foreach (EventRaceClassMainSetting oldEventRaceClassMainSetting in ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsOrderByMainLetterOrdering(oldEventRaceClassSetting.LID))
                        {
                            // The old setting's main rows are read again in main-letter order and
                            // each is recreated under the new setting. For example, if the old
                            // class has mains A, B and C and the new class had A and B, the new
                            // class ends with copies of A, B and C. The returned row is not used.
                            ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(
                            newEventRaceClassSetting.LID,
                            oldEventRaceClassMainSetting.NumberOfMains,
                            oldEventRaceClassMainSetting.Letter,
                            oldEventRaceClassMainSetting.LadderFraction,
                            oldEventRaceClassMainSetting.LadderAdditionalNumberOfBumpUps,
                            oldEventRaceClassMainSetting.NumberOfDrivers,
                            oldEventRaceClassMainSetting.MainLengthSeconds,
                            oldEventRaceClassMainSetting.MainLengthLaps,
                            oldEventRaceClassMainSetting.NumberOfBumpUps,
                            oldEventRaceClassMainSetting.BumpUpsType,
                            scoringEngineDbContext);
                        }
                        // The recreated main rows are saved together. The deletion happened before
                        // this block, so if this save fails, the new setting is left with no main
                        // rows.
                        scoringEngineDbContext.SaveChanges();
                    }

                    // Smazání všech EventRaceClassSplitSettings
                    List<EventRaceClassSplitSetting> oldEventRaceClassSplitSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSplitSettingsByEventRaceClassSettingLIDOrderBySectorNumber(newEventRaceClassSetting.LID);
                    // As with the mains, the list is taken from the new setting's LID, so the new
                    // setting's existing split rows are removed before the old ones are copied in.
                    ScoringEngineGlobal.DataManager.BulkDeleteEventRaceClassSplitSettings(oldEventRaceClassSplitSettings);


                    // Another fresh context holds the recreated split rows, so the main rows are
                    // already saved before any split row is added.
                    using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                    {

                        // Kopírování všech EventRaceClassSplitSettings
                        foreach (EventRaceClassSplitSetting oldEventRaceClassSplitSetting in ScoringEngineGlobal.DataManager.GetEventRaceClassSplitSettingsByEventRaceClassSettingLIDOrderBySectorNumber(oldEventRaceClassSetting.LID))
                        {
                            // The split rows are recreated in ascending sector order with both
                            // minimum times unchanged. For example, if the old class has sectors 1
                            // and 2 and the new class had 1, 2 and 3, the new class ends with just
                            // sectors 1 and 2.
                            ScoringEngineGlobal.DataManager.CreateEventRaceClassSplitSetting(
                                newEventRaceClassSetting.LID,
                                oldEventRaceClassSplitSetting.SectorNumber,
                                oldEventRaceClassSplitSetting.FirstLapMinimumLapToSectorTimeSeconds,
                                oldEventRaceClassSplitSetting.MinimumLapToSectorTimeSeconds,
                                scoringEngineDbContext);
                        }
                        // The copied split rows for this class are saved together before the loop
                        // moves to the next new setting.
                        scoringEngineDbContext.SaveChanges();
                    }
                }
            }
        }
    }
}
