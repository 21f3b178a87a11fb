/*
 * Imports one externally listed event into the local scoring data and returns the created Event,
 * or null after showing the user why it stopped. Checks run first and write nothing: a null event,
 * an already-imported event, too many drivers and a pilot in two heats of one round. It then
 * creates the event and its points rules, one race class setting with three main settings and its
 * sector splits, the video frequencies, the drivers with transponders and registrations, and, when
 * enabled, the rounds with races and entries. Generated keys are written back onto the passed-in
 * view models, and the round stage depends on the EventRegistrationLID set during the driver
 * stage. After the checks, any exception is caught, shown, logged, and turns the result into null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class CalneVoHelper
    {
        public static Event? ImportCalneVoEvent(CalneVoEventViewModel calneVoEventViewModel, List<CalneVoDriverViewModel> mutliGPDriverViewModels, List<CalneVoEventFPVFrequencyViewModel> calneVoEventFPVFrequencyViewModels, RaceClass raceClass, List<CalneVoRoundViewModel> calneVoRoundViewModels, bool isAutoIsOfficial, string isAutoOfficialSignature)
        {
            // A null event view model ends the import silently, with no message, unlike every
            // other early return below.
            if (calneVoEventViewModel == null)
            {
                return null;
            }

            // An event whose IsNewEvent is false is refused. The wording only changes with
            // TrackName: a blank or whitespace name gives the general message, otherwise the track
            // name is quoted.
            if (calneVoEventViewModel.IsNewEvent == false)
            {
                if (string.IsNullOrWhiteSpace(calneVoEventViewModel.TrackName) == true)
                {
                    ScoringEngineGlobal.ShowErrorMessage("CalneVo Event Import Error", "This event has already been imported into TorteRex and can not be imported again.");
                }
                else
                {
                    ScoringEngineGlobal.ShowErrorMessage("CalneVo Event Import Error", $"This event has already been imported into TorteRex under the track '{calneVoEventViewModel.TrackName}' and can not be imported again.");
                }

                return null;
            }

            // Only a strictly greater count is refused. For example, with a limit of 50, a list of
            // 51 drivers stops here and 50 passes. The plan helper shows its own dialog, so no
            // error message is added.
            if (mutliGPDriverViewModels.Count > PlanTypeHelper.GetEventRegistrationLimitPerEvent())
            {
                PlanTypeHelper.ShowImportNotAllowedBecauseOfEventRegistrationLimitDialog();
                return null;
            }

            // The helper result is read as false when some pilot appears in more than one heat of
            // a round. All rounds are checked even when rounds will not be imported.
            if (IsRoundsNotContainDuplicateDrivers(calneVoRoundViewModels) == false)
            {
                ScoringEngineGlobal.ShowErrorMessage("CalneVo Event Import Error", $"This event has pilots in multiple heats in the same round.  TorteRex only support pilots running once per round at this time.");
                return null;
            }

            // This only informs the user and does not stop the import. The same condition is
            // tested again before the round stage, which forces rounds in for qualifiers.
            if (calneVoEventViewModel.CalneVoRaceType == CalneVoRaceType.RegionalQualifier && ScoringEngineGlobal.CalneVoIsImportingRounds == false)
            {
                ScoringEngineGlobal.ShowInformationMessage("CalneVo Regional Qualifier Round Import", "This event is a regional qualifier and will import all rounds (even though you have that feature turned off).");
            }

            // Both lists are loaded once, before any writes, and are searched in memory for each
            // driver. Profiles created later are appended to the profile list, but new drivers are
            // not added to the driver list.
            List<Driver> existingDrivers = ScoringEngineGlobal.DataManager.GetDrivers();
            List<DriverProfile> existingDriverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfiles();


            // Everything from here on may write records. The catch only reports and logs, so
            // anything already created before a failure is left as it is.
            try
            {
                // The round count defaults to 1 when the list is null, empty or has one item. With
                // four round view models it becomes 4. Only the standard race branch passes this
                // value; the qualifier branch passes a fixed 1.
                int numberOfTimedRounds = 1;
                if (calneVoRoundViewModels != null && calneVoRoundViewModels.Count > 1)
                {
                    numberOfTimedRounds = calneVoRoundViewModels.Count;
                }

                // Without a start time, the event starts at midnight today. The end passed to
                // CreateEvent is the start plus one day minus one minute. For example, 09:00 gives
                // an end of 08:59 the next day, and midnight gives 23:59 the same day.
                DateTime scheduledStart = DateTime.Today;
                if (calneVoEventViewModel != null && calneVoEventViewModel.StartDateTime.HasValue == true)
                {
                    scheduledStart = calneVoEventViewModel.StartDateTime.Value;
                }

                Event? importedEvent = null;
                List<EventRoundTypePointRule> rules = new List<EventRoundTypePointRule>();
                List<EventRoundTypePositionPoint> points = new List<EventRoundTypePositionPoint>();
                // Each known race type creates the event with its own preset values. Standard
                // races are Live with RoundPoints seeding. Qualifiers are Qualifier events with
                // Manual seeding, a CoinFlip tie breaker and fixed counts of 1 and 10. Both use
                // the Custom points rule set.
                switch (calneVoEventViewModel.CalneVoRaceType)
                {
                    case CalneVoRaceType.StandardRace:
                        importedEvent = ScoringEngineGlobal.DataManager.CreateEvent(null, null, false, calneVoEventViewModel.ID, calneVoEventViewModel.CalneVoRaceType, ScoringEngineGlobal.SelectedTrack.LID, calneVoEventViewModel.Name, scheduledStart, scheduledStart.AddDays(1).AddMinutes(-1), EventType.Live, MainSeedingType.RoundPoints, numberOfTimedRounds, 1, MainSeedingTieBreakerRule.HighestQualificationMainPoints, false, false, CombinedClassesTieBreakerRule.SeedingPosition, LetterDoubleMainResultTieBreakerRule.FastestLapTime, LetterTripleMainResultTieBreakerRule.MostMainPoints, BracketLastMainResultTieBreakerRule.FastestLapTime, false, OnlineRegistrationSyncType.UpdatedOnly, false, false, false, false, false, TransponderRentalDistributionType.EntireEvent, false, false, isAutoIsOfficial, isAutoOfficialSignature);
                        (rules, points) = PointsHelper.GenerateEventPointObjectsFromPointsRuleSet(importedEvent.LID, PointsRuleSet.Custom);
                        break;
                    case CalneVoRaceType.RegionalQualifier:
                        importedEvent = ScoringEngineGlobal.DataManager.CreateEvent(null, null, false, calneVoEventViewModel.ID, calneVoEventViewModel.CalneVoRaceType, ScoringEngineGlobal.SelectedTrack.LID, calneVoEventViewModel.Name, scheduledStart, scheduledStart.AddDays(1).AddMinutes(-1), EventType.Qualifier, MainSeedingType.Manual, 1, 10, MainSeedingTieBreakerRule.CoinFlip, false, false, CombinedClassesTieBreakerRule.SeedingPosition, LetterDoubleMainResultTieBreakerRule.FastestLapTime, LetterTripleMainResultTieBreakerRule.MostMainPoints, BracketLastMainResultTieBreakerRule.FastestLapTime, false, OnlineRegistrationSyncType.UpdatedOnly, false, false, false, false, false, TransponderRentalDistributionType.EntireEvent, false, false, isAutoIsOfficial, isAutoOfficialSignature);
                        (rules, points) = PointsHelper.GenerateEventPointObjectsFromPointsRuleSet(importedEvent.LID, PointsRuleSet.Custom);
                        break;
                    // An unknown race type returns before any record exists, so nothing is left
                    // behind.
                    default:
                        ScoringEngineGlobal.ShowErrorMessage("CalneVo Event Import Error", $"This event coming from CalneVo has an unknown type and cannot be imported.  Please contact TorteRex support.");
                        return null;
                }

                // The generated rules and position points are in-memory objects only. They are
                // copied field by field into create calls that share one context and are saved
                // once, after both loops finish.
                using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    foreach (EventRoundTypePointRule eventRoundTypePointRule in rules)
                    {
                        ScoringEngineGlobal.DataManager.CreateEventRoundTypePointRule(eventRoundTypePointRule.EventLID, eventRoundTypePointRule.RoundType, eventRoundTypePointRule.SortType, eventRoundTypePointRule.QualPointsSortingType, eventRoundTypePointRule.NoPositionPoints, eventRoundTypePointRule.IsNoLapsInRaceReplacementEnabled, eventRoundTypePointRule.NoLapsInRaceReplacement, eventRoundTypePointRule.IsDisqualificationReplacementEnabled, eventRoundTypePointRule.DisqualificationReplacement, eventRoundTypePointRule.IsDidNotStartReplacementEnabled, eventRoundTypePointRule.DidNotStartReplacement, eventRoundTypePointRule.IsDidNotFinishReplacementEnabled, eventRoundTypePointRule.DidNotFinishReplacement, eventRoundTypePointRule.EachValidLapAdjustment, eventRoundTypePointRule.EachJokerLaneLapAdjustment, eventRoundTypePointRule.EachPositionGainedAdjustment, eventRoundTypePointRule.EachPositionLostAdjustment, dbContext);
                    }
                    foreach (EventRoundTypePositionPoint eventRoundTypePositionPoint in points)
                    {
                        ScoringEngineGlobal.DataManager.CreateEventRoundTypePositionPoint(eventRoundTypePositionPoint.EventLID, eventRoundTypePositionPoint.RoundType, eventRoundTypePositionPoint.Position, eventRoundTypePositionPoint.Points, dbContext);
                    }
                    dbContext.SaveChanges();
                }

                // Currently you can not select sector times from CalneVo (However they have suggested they will add this soon)
                RaceClassDefaultSetting raceClassDefaultSetting = ScoringEngineGlobal.DataManager.GetRaceClassDefaultSettingByRaceClassLID(raceClass.LID);
                IEnumerable<RaceClassDefaultSplitSetting> raceClassDefaultSplitSettings = ScoringEngineGlobal.DataManager.GetRaceClassDefaultSplitSettingsByRaceClassDefaultSettingLIDOrderBySectorNumber(raceClassDefaultSetting.LID);
                EventRaceClassSetting? eventRaceClassSetting = null;
                // These plan-type defaults fill the parts of the race class setting that are not
                // taken from the race class defaults.
                LengthType lengthType = PlanTypeHelper.GetDefaultLengthType();
                long lengthSeconds = PlanTypeHelper.GetDefaultLengthSeconds();
                long lastChanceQualifierLengthSeconds = PlanTypeHelper.GetDefaultLastChanceQualifierLengthSeconds();
                StartType startType = PlanTypeHelper.GetDefaultStartType();
                StartType mainRoundStartType = PlanTypeHelper.GetDefaultMainRoundStartType();
                RaceClassSortingType raceClassSortingType = PlanTypeHelper.GetDefaultRaceClassSortingType();
                SortingType sortingType = PlanTypeHelper.GetDefaultSortingType();
                SortingType lastChanceQualifierSortingType = PlanTypeHelper.GetDefaultLastChanceQualifierSortingType();
                MainType mainType = PlanTypeHelper.GetDefaultMainType();
                long bracketNumberOfDriversPerRace = PlanTypeHelper.GetDefaultBracketNumberOfDriversPerRace();

                // The long positional argument list repeats one block of start type, flags, length
                // and sorting values six times, then adds main, bracket, staggered start, joker
                // lane, pit lane and speed values. The standard branch copies lap and heads-up
                // timing from the race class defaults and uses the plan start types.
                switch (calneVoEventViewModel.CalneVoRaceType)
                {
                    case CalneVoRaceType.StandardRace:
                        eventRaceClassSetting = ScoringEngineGlobal.DataManager.CreateEventRaceClassSetting(importedEvent.LID, raceClass.LID, 1, raceClassDefaultSetting.CountdownAudioType, raceClassDefaultSetting.CountdownTicks, raceClassDefaultSetting.CountdownTickDelaySeconds, raceClassDefaultSetting.IsStartDelayRandom, raceClassDefaultSetting.StartDelayRandomFromSeconds, raceClassDefaultSetting.StartDelayRandomToSeconds, raceClassDefaultSetting.StartDelaySeconds, raceClassDefaultSetting.LapMode, raceClassDefaultSetting.MinimumLapTimeSeconds, raceClassDefaultSetting.MaximumLapTimeSeconds, raceClassDefaultSetting.HeadsUpFirstLapType, raceClassDefaultSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds, raceClassDefaultSetting.IsHeadsUpHoleShotTimeCalculated, raceClassDefaultSetting.IsClockPausedUnderCaution, raceClassDefaultSetting.IsPassingAllowedDuringYellowFlag, raceClassDefaultSetting.IsPassingAllowedDuringRedFlag, raceClassDefaultSetting.IsStaggeredStartFirstLapAllowedInStatistics, raceClassDefaultSetting.IsHeadsUpFirstLapAllowedInStatistics, raceClassDefaultSetting.IsCautionLapsAllowedInStatistics, raceClassDefaultSetting.IsBrokenDetectionEnabled, raceClassDefaultSetting.BrokenAfterMultiplier, raceClassDefaultSetting.IsAutoCompleteEnabled, raceClassDefaultSetting.IsAutoIsDidNotStart, raceClassDefaultSetting.IsAutoIsDidNotFinish, startType, true, true, lengthType, 10, lengthSeconds, 50, false, 5, false, 2, true, raceClassSortingType, false, raceClassSortingType, sortingType, false, sortingType, startType, true, true, lengthType, 10, lengthSeconds, 50, false, 5, false, 2, true, raceClassSortingType, false, raceClassSortingType, sortingType, false, sortingType, startType, true, false, lengthType, 10, lengthSeconds, 50, false, 5, false, 2, true, raceClassSortingType, false, raceClassSortingType, sortingType, false, sortingType, startType, false, false, lengthType, 5, lastChanceQualifierLengthSeconds, 50, true, 5, false, 2, true, raceClassSortingType, false, raceClassSortingType, sortingType, false, sortingType, startType, false, false, lengthType, 5, lengthSeconds, 50, true, 5, false, 2, true, raceClassSortingType, false, raceClassSortingType, sortingType, false, sortingType, mainRoundStartType, true, false, lengthType, false, 5, false, 2, true, raceClassSortingType, false, raceClassSortingType, sortingType, false, sortingType, mainType, MainLadderFinalSeedingOrder.Snail, 1, 10, lengthSeconds, 50, 0, BumpUpsType.Same, BracketType.FiveToEightWay, 4, bracketNumberOfDriversPerRace, raceClassDefaultSetting.IsStaggeredStartCalloutAnnounced, raceClassDefaultSetting.StaggeredStartCalloutDelayBeforeStartSeconds, raceClassDefaultSetting.StaggeredStartCalloutAudioType, raceClassDefaultSetting.StaggeredStartCalloutDelayBetweenDriversSeconds, raceClassDefaultSetting.StaggeredFirstPassingAudioType, raceClassDefaultSetting.SplitEnforcementType, raceClassDefaultSetting.IsOnlyCountSectorsAfterHoleshot, raceClassDefaultSetting.IsJokerLaneCountedImmediately, raceClassDefaultSetting.JokerLaneMaximumCountsPerLap, raceClassDefaultSetting.JokerLaneMinimumLapTimeSeconds, raceClassDefaultSetting.IsInvalidAfterJokerLane, raceClassDefaultSetting.InvalidAfterJokerLaneCount, raceClassDefaultSetting.AllowJokerLaneLapAsFastestLap, raceClassDefaultSetting.PitLaneMinimumTimeSeconds, raceClassDefaultSetting.PitLaneFinishLineTimeoutSeconds, raceClassDefaultSetting.IsSpeedTrapMaximumEnabled, raceClassDefaultSetting.SpeedTrapMaximumSpeedKPH, raceClassDefaultSetting.IsGPSSpeedDisqualifyEnabled, raceClassDefaultSetting.GPSSpeedDisqualifyKPH);
                        break;
                    // For qualifiers, several class defaults are replaced with fixed values:
                    // LapCounterTime lap mode with an 8 second minimum lap, HoleShot heads-up with
                    // 8 seconds, a broken multiplier of 2.0 and TagTeam starts in every block. The
                    // block that uses lastChanceQualifierLengthSeconds here also uses
                    // lastChanceQualifierSortingType.
                    case CalneVoRaceType.RegionalQualifier:
                        eventRaceClassSetting = ScoringEngineGlobal.DataManager.CreateEventRaceClassSetting(importedEvent.LID, raceClass.LID, 1, raceClassDefaultSetting.CountdownAudioType, raceClassDefaultSetting.CountdownTicks, raceClassDefaultSetting.CountdownTickDelaySeconds, raceClassDefaultSetting.IsStartDelayRandom, raceClassDefaultSetting.StartDelayRandomFromSeconds, raceClassDefaultSetting.StartDelayRandomToSeconds, raceClassDefaultSetting.StartDelaySeconds, LapMode.LapCounterTime, 8, raceClassDefaultSetting.MaximumLapTimeSeconds, HeadsUpFirstLapType.HoleShot, 8, true, false, false, true, true, true, true, false, 2.0M, true, false, false, StartType.TagTeam, true, true, lengthType, 10, lengthSeconds, 50, false, 5, false, 2, true, raceClassSortingType, false, raceClassSortingType, sortingType, false, sortingType, StartType.TagTeam, true, true, lengthType, 10, lengthSeconds, 50, false, 5, false, 2, true, raceClassSortingType, false, raceClassSortingType, sortingType, false, sortingType, StartType.TagTeam, true, false, lengthType, 10, lengthSeconds, 50, false, 5, false, 2, true, raceClassSortingType, false, raceClassSortingType, sortingType, false, sortingType, StartType.TagTeam, true, false, lengthType, 10, lengthSeconds, 50, false, 5, false, 2, true, raceClassSortingType, false, raceClassSortingType, sortingType, false, sortingType, StartType.TagTeam, false, false, lengthType, 5, lastChanceQualifierLengthSeconds, 50, true, 5, false, 2, true, raceClassSortingType, false, raceClassSortingType, lastChanceQualifierSortingType, false, lastChanceQualifierSortingType, StartType.TagTeam, true, false, lengthType, false, 5, false, 2, true, raceClassSortingType, false, raceClassSortingType, sortingType, false, sortingType, mainType, MainLadderFinalSeedingOrder.Snail, 1, 10, lengthSeconds, 50, 0, BumpUpsType.Same, BracketType.FiveToEightWay, 4, bracketNumberOfDriversPerRace, raceClassDefaultSetting.IsStaggeredStartCalloutAnnounced, raceClassDefaultSetting.StaggeredStartCalloutDelayBeforeStartSeconds, raceClassDefaultSetting.StaggeredStartCalloutAudioType, raceClassDefaultSetting.StaggeredStartCalloutDelayBetweenDriversSeconds, raceClassDefaultSetting.StaggeredFirstPassingAudioType, raceClassDefaultSetting.SplitEnforcementType, raceClassDefaultSetting.IsOnlyCountSectorsAfterHoleshot, raceClassDefaultSetting.IsJokerLaneCountedImmediately, raceClassDefaultSetting.JokerLaneMaximumCountsPerLap, raceClassDefaultSetting.JokerLaneMinimumLapTimeSeconds, raceClassDefaultSetting.IsInvalidAfterJokerLane, raceClassDefaultSetting.InvalidAfterJokerLaneCount, raceClassDefaultSetting.AllowJokerLaneLapAsFastestLap, raceClassDefaultSetting.PitLaneMinimumTimeSeconds, raceClassDefaultSetting.PitLaneFinishLineTimeoutSeconds, raceClassDefaultSetting.IsSpeedTrapMaximumEnabled, raceClassDefaultSetting.SpeedTrapMaximumSpeedKPH, raceClassDefaultSetting.IsGPSSpeedDisqualifyEnabled, raceClassDefaultSetting.GPSSpeedDisqualifyKPH);
                        break;
                    // This branch is reached only if the type changed after the first switch,
                    // because unknown types already returned there. Unlike that return, the event
                    // and its points already exist by this point.
                    default:
                        ScoringEngineGlobal.ShowErrorMessage("CalneVo Event Import Error", $"This event coming from CalneVo has an unknown type and cannot be imported.  Please contact TorteRex support.");
                        return null;
                }

                // Three main settings are added under the new class setting. One is keyed by the
                // letter "A" and two by the numbers 1 and 2. All three share the plan default
                // length and the same 10, 50, 0 and BumpUpsType.Same values.
                long mainLengthSeconds = PlanTypeHelper.GetDefaultLengthSeconds();
                ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID, 1, "A", null, 0, 10, mainLengthSeconds, 50, 0, BumpUpsType.Same);
                ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID, 1, null, 1, 0, 10, mainLengthSeconds, 50, 0, BumpUpsType.Same);
                ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID, 1, null, 2, 0, 10, mainLengthSeconds, 50, 0, BumpUpsType.Same);

                // Each default split is copied one to one by sector number with its two minimum
                // sector times. No per-event sector choice is taken from the import.
                foreach (RaceClassDefaultSplitSetting raceClassDefaultSplitSetting in raceClassDefaultSplitSettings)
                {
                    // Currently you can not select sector times from CalneVo (However they have suggested they will add this soon)
                    ScoringEngineGlobal.DataManager.CreateEventRaceClassSplitSetting(eventRaceClassSetting.LID, raceClassDefaultSplitSetting.SectorNumber, raceClassDefaultSplitSetting.FirstLapMinimumLapToSectorTimeSeconds, raceClassDefaultSplitSetting.MinimumLapToSectorTimeSeconds);
                }

                // Frequencies are optional. Each created record's key is stored back on its view
                // model, and every frequency is created with positive polarity.
                if (calneVoEventFPVFrequencyViewModels != null)
                {
                    foreach (CalneVoEventFPVFrequencyViewModel calneVoEventFPVFrequencyViewModel in calneVoEventFPVFrequencyViewModels)
                    {
                        EventFPVFrequency? eventFPVFrequency = ScoringEngineGlobal.DataManager.CreateEventFPVFrequency(importedEvent.LID, calneVoEventFPVFrequencyViewModel.Band, calneVoEventFPVFrequencyViewModel.Channel, calneVoEventFPVFrequencyViewModel.Frequency, PolarityType.Positive, calneVoEventFPVFrequencyViewModel.OrderNumber, calneVoEventFPVFrequencyViewModel.Color, calneVoEventFPVFrequencyViewModel.GridPosition);

                        calneVoEventFPVFrequencyViewModel.EventFPVFrequencyLID = eventFPVFrequency.LID;
                    }
                }

                // Existing transponders of this type are loaded once for all drivers. Records
                // created inside the loop below are not added to this list.
                List<DriverRaceClassTransponder> existingDriverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByType(TransponderType.MyLaps);

                foreach (CalneVoDriverViewModel calneVoDriverViewModel in mutliGPDriverViewModels)
                {
                    // Matching is by DriverLID only. A view model whose DriverLID matches no
                    // stored driver is treated as new, even if a driver with the same PilotID
                    // exists.
                    Driver? driver = existingDrivers.Where(x => x.LID == calneVoDriverViewModel.DriverLID).FirstOrDefault();
                    DriverProfile? driverProfile = existingDriverProfiles.Where(x => x.DriverLID == calneVoDriverViewModel.DriverLID).FirstOrDefault();

                    // A new driver gets a blank profile and a membership, created in one context
                    // and saved together. The new key is written back to the view model so later
                    // steps and callers can use it. NickName fills two parameters of CreateDriver.
                    if (driver == null)
                    {
                        driver = ScoringEngineGlobal.DataManager.CreateDriver(null, calneVoDriverViewModel.PilotID, calneVoDriverViewModel.FirstName, calneVoDriverViewModel.LastName, calneVoDriverViewModel.NickName, calneVoDriverViewModel.NickName, null, null, 0);
                        calneVoDriverViewModel.DriverLID = driver.LID;

                        using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                        {
                            driverProfile = ScoringEngineGlobal.DataManager.CreateDriverProfile(driver.LID, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, dbContext);
                            existingDriverProfiles.Add(driverProfile);

                            ScoringEngineGlobal.DataManager.CreateDriverMembership(driver.LID, null, null, null, null, FENNELIXSkillLevel.Beginner, false, false, false, null, string.Empty, string.Empty, string.Empty, null, string.Empty, null, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, dbContext);

                            dbContext.SaveChanges();
                        }
                    }
                    else
                    {
                        // An existing driver is reactivated and its pilot ID and names are
                        // overwritten with the imported ones.
                        driver.CalneVoPilotID = calneVoDriverViewModel.PilotID;
                        driver.IsActive = true;
                        driver.FirstName = calneVoDriverViewModel.FirstName;
                        driver.LastName = calneVoDriverViewModel.LastName;
                        driver.NickName = calneVoDriverViewModel.NickName;
                        // A stored phonetic name is kept unless it is blank. For example, ""
                        // becomes the nickname, while an existing "Zed" stays "Zed".
                        driver.PhoneticName = string.IsNullOrWhiteSpace(driver.PhoneticName) ? calneVoDriverViewModel.NickName : driver.PhoneticName;
                        ScoringEngineGlobal.DataManager.UpdateDriver(driver);
                    }

                    // A transponder is added only when transponder import is on, the view model
                    // has a ScannableID, and this driver has no record with that number in this
                    // race class. If driver X already has 1234 and the import brings 1234, nothing
                    // changes.
                    if (ScoringEngineGlobal.CalneVoIsImportingTransponders == true && calneVoDriverViewModel.ScannableID != null && existingDriverRaceClassTransponders.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.TransponderNumber == calneVoDriverViewModel.ScannableID).FirstOrDefault() == null)
                    {
                        // All of this driver's transponders in this class are set to non-primary
                        // before the new one is added as primary, in one context with one save.
                        // For example, 1234 primary plus an imported 5678 leaves 1234 non-primary
                        // and 5678 primary.
                        List<DriverRaceClassTransponder> existingPrimaryDriverRaceClassTransponders = existingDriverRaceClassTransponders.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).ToList();
                        using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                        {
                            foreach (DriverRaceClassTransponder existingPrimaryDriverRaceClassTransponder in existingPrimaryDriverRaceClassTransponders)
                            {
                                existingPrimaryDriverRaceClassTransponder.IsPrimary = false;
                                ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(existingPrimaryDriverRaceClassTransponder, dbContext);
                            }

                            ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder(driver.LID, raceClass.LID, TransponderType.MyLaps, true, calneVoDriverViewModel.ScannableID.Value, 0, dbContext);
                            dbContext.SaveChanges();
                        }
                    }

                    // A car information record with black and white colours is created on every
                    // import. Its values are copied straight into the registration.
                    DriverRaceClassCarInformation driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(driver.LID, raceClass.LID, null, "#000000", "#FFFFFF", null, null, null, null);

                    // The registration is stamped with the current local time and takes the team
                    // name, car values and the profile's hometown and sponsors. Its key is the
                    // link the round stage uses to place this pilot into race entries.
                    EventRegistration eventRegistration = ScoringEngineGlobal.DataManager.CreateEventRegistration(importedEvent.LID, raceClass.LID, driver.LID, false, null, false, true, null, DateTime.Now, false, false, null, null, null, null, false, false, false, null, null, null, driver.TeamName, driverRaceClassCarInformation.PermanentNumber, driverRaceClassCarInformation.PrimaryColor, driverRaceClassCarInformation.SecondaryColor, driverRaceClassCarInformation.GlobalManufacturerID, driverRaceClassCarInformation.GlobalChassisManufacturerID, driverRaceClassCarInformation.ModelName, driverRaceClassCarInformation.ModelYear, driverProfile.Hometown, driverProfile.Sponsors);
                    calneVoDriverViewModel.EventRegistrationLID = eventRegistration.LID;
                }

                // I think I need to do the rounds after the entery view models because the round entries are basically copies of the last round
                if (ScoringEngineGlobal.CalneVoIsImportingRounds == true || calneVoEventViewModel.CalneVoRaceType == CalneVoRaceType.RegionalQualifier)
                {
                    // Rounds run only after every driver has an EventRegistrationLID. Entries
                    // whose driver view model still has none are skipped, not failed.
                    if (calneVoRoundViewModels != null)
                    {
                        foreach (CalneVoRoundViewModel calneVoRoundViewModel in calneVoRoundViewModels)
                        {
                            // The round must exist before the previous entries are fetched,
                            // because that lookup is keyed by the new round's LID. Those entries
                            // are used only to spot video frequency changes.
                            Round round = ScoringEngineGlobal.DataManager.CreateRound(true, importedEvent.LID, calneVoRoundViewModel.RoundType, calneVoRoundViewModel.OrderNumber, calneVoRoundViewModel.TypeOrderNumber, false);
                            List<RaceEntry> lastRoundRaceEntries = RoundHelper.GetLastRoundRaceEntries(round.LID);

                            if (calneVoRoundViewModel.CalneVoRaceViewModels != null)
                            {
                                foreach (CalneVoRaceViewModel calneVoRaceViewModel in calneVoRoundViewModel.CalneVoRaceViewModels)
                                {
                                    // Each race is created with its class, order numbers and type
                                    // from the view model, and most other values are left null or
                                    // false.
                                    Race race = ScoringEngineGlobal.DataManager.CreateRace(true, null, null, null, false, true, 1, 1, StagingRowOrderType.QualificationAverageLapTime, calneVoRaceViewModel.Type, null, null, 1, null, null, null, null, null, null, null, null, null, null, null, round.LID, calneVoRaceViewModel.RaceClassLID, calneVoRaceViewModel.OrderNumber, calneVoRaceViewModel.RaceClassOrderNumber, calneVoRaceViewModel.RaceClassTotalNumber, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, false, null, null, null, null, null);

                                    if (calneVoRaceViewModel.CalneVoRaceEntryViewModels != null)
                                    {
                                        // Each race gets its own context, and all of its entries
                                        // are saved together after the loop.
                                        using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                                        {
                                            foreach (CalneVoRaceEntryViewModel calneVoRaceEntryViewModel in calneVoRaceViewModel.CalneVoRaceEntryViewModels)
                                            {
                                                if (calneVoRaceEntryViewModel.CalneVoDriverViewModel.EventRegistrationLID != null)
                                                {
                                                    RaceEntry? lastRaceEntry = lastRoundRaceEntries.Where(x => x.EventRegistrationLID == calneVoRaceEntryViewModel.CalneVoDriverViewModel.EventRegistrationLID).FirstOrDefault();
                                                    bool hasVideoFrameChanged = false;
                                                    // The flag is true only when the pilot had an entry
                                                    // in the previous round, the new frequency is not
                                                    // null, and the two values differ. For example, 5800
                                                    // followed by 5740 sets it. No previous entry, or no
                                                    // new frequency, leaves it false.
                                                    if (lastRaceEntry != null && calneVoRaceEntryViewModel.CalneVoEventFPVFrequencyViewModel?.Frequency != null)
                                                    {
                                                        if (lastRaceEntry.VideoFrequency != calneVoRaceEntryViewModel.CalneVoEventFPVFrequencyViewModel?.Frequency)
                                                        {
                                                            hasVideoFrameChanged = true;
                                                        }
                                                    }

                                                    // The entry stores the new frequency even when it is
                                                    // null, and order and car number come straight from
                                                    // the view model.
                                                    ScoringEngineGlobal.DataManager.CreateRaceEntry(race.LID, calneVoRaceEntryViewModel.CalneVoDriverViewModel.EventRegistrationLID.Value, calneVoRaceEntryViewModel.OrderNumber, calneVoRaceEntryViewModel.CarNumber, null, null, null, null, null, null, hasVideoFrameChanged, calneVoRaceEntryViewModel.CalneVoEventFPVFrequencyViewModel?.Frequency, null, null, null, false, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, 0, 0, 0, 0, 0, 0, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, 0, 0, dbContext);
                                                }
                                            }
                                            dbContext.SaveChanges();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // OnAvailableRequest runs on both the success path and the failure path, each time
                // before the message is shown.
                ScoringEngineGlobal.OnAvailableRequest();
                ScoringEngineGlobal.ShowInformationMessage("CalneVo Event Import", $"The event '{calneVoEventViewModel.Name}' has been imported successfully.");

                // The returned event is the one created in the first switch. Callers get null on
                // every early return and on any caught exception.
                return importedEvent;
            }
            catch (Exception ex)
            {
                // The full exception text is shown to the user and also logged and sent under the
                // same title.
                ScoringEngineGlobal.OnAvailableRequest();
                ScoringEngineGlobal.ShowErrorMessage("CalneVo Event Import Error", "An error occurred while importing your CalneVo event:" + Environment.NewLine + ex.ToString());
                Logger.LogAndSend("CalneVo Event Import Error", ex.ToString(), "ErrorLog.txt");
                return null;
            }
        }
    }
}
