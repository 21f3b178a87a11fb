/*
 * Builds three cloud payload objects from the scoring data held by
 * ScoringEngineGlobal.DataManager: a qualifying leaderboard for an event, the event's time table,
 * and a per-class best-result list for one qualifying round. Each method first loads the event
 * (and, for the list, the round) and returns null when it is missing or inactive. It then maps
 * view models produced by SeedingHelper, EventHelper or EstimatedPositionHelper onto the
 * snake_case fields of the Leaderboard, TimeTable and TopQualifyingList types. Leaderboard
 * classes, and the list's classes, follow the order of the event's race class settings. An
 * exception is reported through ScoringEngineGlobal.ShowErrorMessage, and the partly filled object
 * is still returned instead of null.
 */
using System.Collections.ObjectModel;
using TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    using TimeTable = TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.TimeTable;
    using Event = TorteRex.ScoringEngine.Model.Event;
    using Race = TorteRex.ScoringEngine.Model.Race;
    using RaceClass = TorteRex.ScoringEngine.Model.RaceClass;
    using Round = TorteRex.ScoringEngine.Model.Round;
    public static partial class CloudHelper
    {
        /// <summary>
        /// Returns null when the event is missing or inactive, or when no qualifying round has a
        /// class whose races are all complete. Otherwise it returns per-class driver standings in
        /// seeding sort order, with each round's result formatted according to the event's main
        /// seeding type.
        /// </summary>
        private static Leaderboard? GenerateLeaderboard(long eventLID)
        {
            // Created outside the try so it can still be returned after a caught exception, in
            // which case it may hold only the classes added before the failure.
            Leaderboard leaderboard = new  Leaderboard();

            try
            {
                Event? scoringEvent = ScoringEngineGlobal.DataManager!.GetEvent(eventLID);

                if (scoringEvent == null)
                {
                    return null;
                }

                if (!scoringEvent.IsActive)
                {
                    return null;
                }

                // May be null. It is read only in the Manual seeding case, where a null rule
                // matches no sorting case and leaves the result unassigned.
                EventRoundTypePointRule? eventRoundTypePointRule = ScoringEngineGlobal.DataManager!.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, RoundType.Qualifying);

                List<long> raceClassLIDs = ScoringEngineGlobal.DataManager!.GetRaceClassLIDsInEventLIDsInOrder(eventLID);

                List<Round> qualifyingRounds = ScoringEngineGlobal.DataManager!.GetRoundsActiveForEventByRoundTypeByOrderNumber(eventLID, RoundType.Qualifying);

                List<long> roundLIDs = qualifyingRounds.Select(x => x.LID).ToList();

                // Races for every active qualifying round are loaded in one call and then split
                // per round in the loop below.
                List<Race> races = ScoringEngineGlobal.DataManager!.GetRacesActiveByRoundLIDListByOrderNumber(roundLIDs);

                DisplayHelper.MainSeedingTieBreakerRuleDisplay(scoringEvent.MainSeedingTieBreakerRule);

                long numberOfQualifyingRoundsWithResults = 0;

                // A round counts as having results when at least one of its classes has no
                // incomplete race. For example, a round where class A's races are all complete but
                // class B still has one pending counts, while a round with no races has no classes
                // and does not count.
                foreach (Round qualifyingRound in qualifyingRounds)
                {
                    List<Race> racesForRound = races.Where(x => x.RoundLID == qualifyingRound.LID).ToList();

                    List<long> raceClassLIDsForRound = racesForRound.Select(x => x.RaceClassLID).Distinct().ToList();

                    bool RoundHasCompletedRace = false;

                    foreach (long raceClassLIDForRound in raceClassLIDsForRound)
                    {
                        // Any(IsComplete == false) is true while the class still has a pending
                        // race, so the negation means every race of that class is complete. The
                        // break follows because one such class is enough to count the round.
                        if (!racesForRound.Where(x => x.RaceClassLID == raceClassLIDForRound).Any(x => x!.IsComplete == false))
                        {
                            RoundHasCompletedRace = true;

                            break;
                        }
                    }

                    if (RoundHasCompletedRace)
                    {
                        numberOfQualifyingRoundsWithResults++;
                    }
                }

                // Before any qualifying class has finished a round, no leaderboard is produced.
                if (numberOfQualifyingRoundsWithResults == 0)
                {
                    return null;
                }

                long bestNumberOfQualifyingRounds = scoringEvent.BestNumberOfQualifyingRounds;

                // Clamps the best-rounds setting to the rounds that actually have results. For
                // example, a best 3 setting with only 2 rounds run gives 2. This clamped value is
                // also passed to the seeding calculation.
                if (bestNumberOfQualifyingRounds > numberOfQualifyingRoundsWithResults)
                {
                    bestNumberOfQualifyingRounds = numberOfQualifyingRoundsWithResults;
                }

                leaderboard.event_id = scoringEvent.ID ?? 0;
                leaderboard.rounds_ran = numberOfQualifyingRoundsWithResults;
                // After clamping, the value is 0 only when the event's own setting is 0, and the
                // payload then reports 1 counting run.
                leaderboard.counting_runs = bestNumberOfQualifyingRounds == 0 ? 1:bestNumberOfQualifyingRounds;
                leaderboard.classes = new  List<LeaderboardClass>();

                bool seedingIgnoresSuperFinal = true;

                // Seeding view models for all of the event's listed classes are computed once,
                // using the clamped best-round count and the number of rounds with results, and
                // are then filtered per class below.
                List<EventSeedingViewModel> seedingItems = SeedingHelper.GenerateEventMainSeedingViewModels(eventLID, ClassRaceCreationType.ClassRaceCreation_SelectedClassesSelectedChampionshipStructure, ClassRaceCreationGroupingType.ClassRaceCreationGroupingType_SelectedClassesSelectedChampionshipStructure, raceClassLIDs, null, false, bestNumberOfQualifyingRounds, numberOfQualifyingRoundsWithResults, RoundType.Qualifying, null, null, null, null, null, null, null, null, null, null, null, null, null, seedingIgnoresSuperFinal);

                List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager!.GetRaceClassesByRaceClassLIDList(raceClassLIDs);

                List<RaceClass> orderedClasses = new  List<RaceClass>();

                List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager!.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);

                // Reorders the classes to follow the settings order. A setting whose class is not
                // among raceClasses is skipped, and a class with no setting does not appear in the
                // leaderboard.
                foreach (EventRaceClassSetting eventRaceClassSetting in eventRaceClassSettings)
                {
                    RaceClass? raceClass = raceClasses.Where(x => x.LID == eventRaceClassSetting.RaceClassLID).FirstOrDefault();

                    if (raceClass != null)
                    {
                        orderedClasses.Add(raceClass);
                    }
                }

                foreach (RaceClass raceClass in orderedClasses)
                {
                    LeaderboardClass leaderboardClass = new LeaderboardClass();
                    leaderboardClass.class_id = raceClass.ID ?? 0;

                    leaderboardClass.drivers = new  List<LeaderboardClassDriver>();

                    EventRaceClassSetting? eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == raceClass.LID).FirstOrDefault();

                    // Drivers within a class are ordered ascending by SortPosition, and the same
                    // value is sent as overall_qualifying_position.
                    foreach (EventSeedingViewModel eesvm in seedingItems.Where(x => x.RaceClassLID == raceClass.LID).ToList().OrderBy(x => x.SortPosition).ToList())
                    {
                        LeaderboardClassDriver leaderboardClassDriver = new LeaderboardClassDriver();
                        leaderboardClassDriver.driver_id = eesvm.DriverID ?? 0;
                        leaderboardClassDriver.overall_result = eesvm.Results;
                        leaderboardClassDriver.overall_qualifying_position = eesvm.SortPosition;
                        leaderboardClassDriver.tie_breaker = eesvm.TieBreakerDisplay;
                        leaderboardClassDriver.results = new  List<LeaderboardClassDriverResult>();


                        // Produces one result entry per round view model of the driver.
                        // round_number is the round's order number within its type, and is_used is
                        // 1 only when IsBestRound is true; false or null gives 0. This marks the
                        // rounds counted toward the driver's overall result.
                        foreach (EventMainSeedingRoundResultViewModel emsrrvm in eesvm.EventMainSeedingRoundResultViewModels)
                        {
                            LeaderboardClassDriverResult leaderboardClassDriverResults = new LeaderboardClassDriverResult();
                            leaderboardClassDriverResults.round_number = emsrrvm.Round.TypeOrderNumber;
                            leaderboardClassDriverResults.is_used = emsrrvm.IsBestRound == true ? 1 : 0;

                            // The seeding type selects what the result string shows. Progressive
                            // and points types show the lap and time race result, the select-round
                            // types show "DQ" or a seconds string of one timing measure, the pro
                            // show down types show the driver's prior position, and online
                            // registration shows the registration time. Points are sent only for
                            // points results and for Manual.
                            switch (scoringEvent.MainSeedingType)
                            {
                                case MainSeedingType.Grid_Progressive_Trans_Am_Progressive:
                                    leaderboardClassDriverResults.result = DisplayHelper.RaceResult(emsrrvm.IsDisqualified, emsrrvm.CompletedLaps, emsrrvm.CompletedTime, emsrrvm.IsDidNotStart, emsrrvm.IsFalseStart, emsrrvm.IsDidNotFinish, string.Empty);
                                    leaderboardClassDriverResults.points = null;
                                    break;
                                case MainSeedingType.Grid_Qualifying_Points_Results:
                                    leaderboardClassDriverResults.result = DisplayHelper.RaceResult(emsrrvm.IsDisqualified, emsrrvm.CompletedLaps, emsrrvm.CompletedTime, emsrrvm.IsDidNotStart, emsrrvm.IsFalseStart, emsrrvm.IsDidNotFinish, string.Empty);
                                    leaderboardClassDriverResults.points = emsrrvm.Points;
                                    break;
                                case MainSeedingType.Grid_Qualifying_Select_Round_Results:
                                    leaderboardClassDriverResults.result = emsrrvm.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(emsrrvm.Top2Consecutive);
                                    leaderboardClassDriverResults.points = null;
                                    break;
                                case MainSeedingType.Grid_Qualifying_Select_Round_Results_Consecutive_Run:
                                    leaderboardClassDriverResults.result = emsrrvm.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(emsrrvm.Top3Consecutive);
                                    leaderboardClassDriverResults.points = null;
                                    break;
                                case MainSeedingType.Grid_Qualifying_Select_Round_Results_Average_Run:
                                    leaderboardClassDriverResults.result = emsrrvm.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(emsrrvm.Top5Average);
                                    leaderboardClassDriverResults.points = null;
                                    break;
                                case MainSeedingType.Grid_Qualifying_Select_Round_Results_Fastest_Combined_Results:
                                    leaderboardClassDriverResults.result = emsrrvm.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(emsrrvm.FastestLap);
                                    leaderboardClassDriverResults.points = null;
                                    break;
                                // The qualifying point rule's sorting type chooses the measure
                                // shown, while points are copied whatever the sorting type is. A
                                // null rule, or a sorting type not listed here, leaves the result
                                // unassigned.
                                case MainSeedingType.Manual:

                                    switch (eventRoundTypePointRule?.QualPointsSortingType)
                                    {
                                        case SortingType.ByQualifying_CompletedLapsCompletedTime:
                                            leaderboardClassDriverResults.result = DisplayHelper.RaceResult(emsrrvm.IsDisqualified, emsrrvm.CompletedLaps, emsrrvm.CompletedTime, emsrrvm.IsDidNotStart, emsrrvm.IsFalseStart, emsrrvm.IsDidNotFinish, string.Empty);
                                            break;
                                        case SortingType.ByQualifying_FastestRun:
                                            leaderboardClassDriverResults.result = emsrrvm.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(emsrrvm.FastestLap);
                                            break;
                                        case SortingType.ByQualifying_Consecutive2:
                                            leaderboardClassDriverResults.result = emsrrvm.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(emsrrvm.Top2Consecutive);
                                            break;
                                        case SortingType.ByQualifying_Consecutive3:
                                            leaderboardClassDriverResults.result = emsrrvm.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(emsrrvm.Top3Consecutive);
                                            break;
                                        case SortingType.ByQualifying_5RunAverage:
                                            leaderboardClassDriverResults.result = emsrrvm.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(emsrrvm.Top5Average);
                                            break;
                                    }

                                    leaderboardClassDriverResults.points = emsrrvm.Points;

                                    break;
                                case MainSeedingType.Grid_Reverse_Special_Event:
                                    leaderboardClassDriverResults.result = null;
                                    leaderboardClassDriverResults.points = null;
                                    break;
                                case MainSeedingType.Grid_Pro_Show_Down:
                                    // PriorPosition belongs to the driver rather than to the
                                    // round, so every round entry of that driver carries the same
                                    // value. The same holds for the two show down cases below and
                                    // for the registration time.
                                    leaderboardClassDriverResults.result = eesvm.PriorPosition?.ToString();
                                    leaderboardClassDriverResults.points = null;
                                    break;
                                case MainSeedingType.Grid_Pro_Show_Down_Final:
                                    leaderboardClassDriverResults.result = eesvm.PriorPosition?.ToString();
                                    leaderboardClassDriverResults.points = null;
                                    break;
                                case MainSeedingType.Grid_Pro_Show_Down_Final_Look_Ahead:
                                    leaderboardClassDriverResults.result = eesvm.PriorPosition?.ToString();
                                    leaderboardClassDriverResults.points = null;
                                    break;
                                case MainSeedingType.Grid_Online_Registration:
                                    // Formatted with the global date and time format string. A
                                    // null registration time yields a null result.
                                    leaderboardClassDriverResults.result = eesvm.OnlineRegistrationDateTime?.ToString(ScoringEngineGlobal.DateTimeFormatString);
                                    leaderboardClassDriverResults.points = null;
                                    break;
                                case MainSeedingType.Grid_Pro_Drag_Racing:
                                    leaderboardClassDriverResults.result = emsrrvm.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(emsrrvm.SecondFastestLap);
                                    leaderboardClassDriverResults.points = null;
                                    break;
                                // Seeding types not listed leave both result and points unassigned
                                // here, so the entry keeps whatever the new object holds.
                                default:
                                    break;
                            }

                            leaderboardClassDriver.results.Add(leaderboardClassDriverResults);
                        }

                        leaderboardClass.drivers.Add(leaderboardClassDriver);
                    }

                    leaderboard.classes.Add(leaderboardClass);
                }
            }
            catch (Exception ex)
            {
                // After the message the method still returns the partly built leaderboard rather
                // than null.
                ScoringEngineGlobal.ShowErrorMessage("GenerateLeaderboard Error", ex.ToString());
            }

            return leaderboard;
        }

        /// <summary>
        /// Returns null when the event is missing or inactive or has no time table. Otherwise it
        /// returns one item per detailed time table entry, in the order the data manager returns
        /// them.
        /// </summary>
        private static TimeTable? GenerateTimeTable(long eventLID)
        {
            TimeTable timeTable = new TimeTable();

            try
            {
                Event? scoringEvent = ScoringEngineGlobal.DataManager!.GetEvent(eventLID);

                if (scoringEvent == null)
                {
                    return null;
                }

                if (!scoringEvent.IsActive)
                {
                    return null;
                }

                EventTimeTable? eventTimeTable = ScoringEngineGlobal.DataManager!.GetEventTimeTableByEventLID(eventLID);

                if (eventTimeTable == null)
                {
                    return null;
                }

                List<EventTimeTableDetailedItem> eventTimeTableDetailedItems = ScoringEngineGlobal.DataManager!.GetEventTimeTableDetailedItemsByEventTimeTableLID(eventTimeTable.LID);

                ObservableCollection<EventTimeTableDetailedItemViewModel> timeTableDetailedItemViewModels = new ObservableCollection<EventTimeTableDetailedItemViewModel>();

                foreach (EventTimeTableDetailedItem timeTableDetailedItem in eventTimeTableDetailedItems)
                {
                    // Each stored entry is wrapped in a view model so the helper call below and
                    // the mapping loop can work on display properties such as TypeDisplay and
                    // RaceClassName.
                    EventTimeTableDetailedItemViewModel timeTableDetailedItemViewModel = new EventTimeTableDetailedItemViewModel(null, timeTableDetailedItem);

                    timeTableDetailedItemViewModels.Add(timeTableDetailedItemViewModel);
                }

                // Runs before the mapping loop and receives the same collection, so whatever it
                // updates on these view models is what the loop then reads into class_name and
                // race_information.
                EventHelper.UpdateEventTimeTableRaceInformationRaceClass(eventLID, timeTableDetailedItemViewModels, true);

                timeTable.time_table_items = new  List<TimeTableItem>();

                foreach (EventTimeTableDetailedItemViewModel timeTableDetailedItemViewModel in timeTableDetailedItemViewModels)
                {
                    TimeTableItem timeTableItem = new TimeTableItem
                    {
                        start_date_time = timeTableDetailedItemViewModel.StartDateTime,
                        type = timeTableDetailedItemViewModel.TypeDisplay,
                        duration = timeTableDetailedItemViewModel.Duration,
                        round = timeTableDetailedItemViewModel.Round,
                        race_order_number = timeTableDetailedItemViewModel.RaceOrderNumber,
                        class_name = timeTableDetailedItemViewModel.RaceClassName,
                        race_information = timeTableDetailedItemViewModel.RaceInformation,
                        notes = timeTableDetailedItemViewModel.Notes
                    };

                    timeTable.time_table_items.Add(timeTableItem);
                }
            }
            catch (Exception ex)
            {
                // As with the leaderboard, a partly filled time table is returned after the error
                // is shown.
                ScoringEngineGlobal.ShowErrorMessage("GenerateTimeTable Error", ex.ToString());
            }

            return timeTable;
        }

        /// <summary>
        /// Returns null when the round or its event is missing or inactive, or when the round is
        /// not a qualifying round. Otherwise it returns each class's drivers with their best result
        /// text, ordered by the estimated position sort.
        /// </summary>
        private static TopQualifyingList? GenerateTopQualifyingList(long roundLID)
        {
            TopQualifyingList topQualifyingList = new  TopQualifyingList();

            try
            {
                Round? round = ScoringEngineGlobal.DataManager!.GetRound(roundLID);

                if (round == null)
                {
                    return null;
                }

                if (!round.IsActive)
                {
                    return null;
                }

                Event? scoringEvent = ScoringEngineGlobal.DataManager!.GetEvent(round.EventLID);

                if (scoringEvent == null)
                {
                    return null;
                }

                if (!scoringEvent.IsActive)
                {
                    return null;
                }

                // Loaded before the round-type check, so a non-qualifying round still makes this
                // query before null is returned.
                List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager!.GetRaceClassesByEventLID(round.EventLID);

                if (round.Type != RoundType.Qualifying)
                {
                    return null;
                }

                // Estimated positions are generated for the round's event with the
                // SeriesAccumulatedWithSelectedRound filter and this round's LID.
                ObservableCollection<EventEstimatedPositionViewModel> eventEstimatedPositionViewModel = EstimatedPositionHelper.GenerateEventEQPViewModels(round.EventLID, round.Type, null, EstimatedPostionRoundFilterType.SeriesAccumulatedWithSelectedRound, null, round.LID);

                // Sorted per race class using completed laps then completed time for both sorting
                // arguments. Unlike the leaderboard, this does not consult the event's qualifying
                // point rule.
                eventEstimatedPositionViewModel = EstimatedPositionHelper.SortEventEstimatedPositionViewModelsForQualifyingByRaceClass(eventEstimatedPositionViewModel, scoringEvent.MainSeedingType, round.Type, SortingType.ByQualifying_CompletedLapsCompletedTime, SortingType.ByQualifying_CompletedLapsCompletedTime);

                topQualifyingList.event_id = scoringEvent.ID ?? 0;

                topQualifyingList.classes = new  List<TopQualifyingListClass>();

                List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager!.GetEventRaceClassSettingsByEventLIDByOrderNumber(round.EventLID);

                foreach (EventRaceClassSetting eventRaceClassSetting in eventRaceClassSettings)
                {
                    TopQualifyingListClass topQualifyingListClass = new TopQualifyingListClass();

                    RaceClass raceClass = raceClasses.Where(x => x.LID == eventRaceClassSetting.RaceClassLID).FirstOrDefault()!;

                    topQualifyingListClass.class_id = raceClass.ID ?? 0;

                    topQualifyingListClass.drivers = new  List<TopQualifyingListClassDriver>();

                    // Where keeps the sorted order, so drivers appear in estimated-position order
                    // within each class. A class with no matching drivers is still added with an
                    // empty driver list.
                    foreach (EventEstimatedPositionViewModel eesvm in eventEstimatedPositionViewModel.Where(x => x.EventRegistrationRaceClassLID == eventRaceClassSetting.RaceClassLID).ToList())
                    {
                        TopQualifyingListClassDriver topQualifyingListClassDriver = new TopQualifyingListClassDriver();

                        topQualifyingListClassDriver.driver_id = eesvm.DriverID ?? 0;
                        // Drivers with no best result are sent the text "N/A" instead of null.
                        topQualifyingListClassDriver.best_result = eesvm.BestResultWithRoundTypeOrderNumber ?? "N/A";

                        topQualifyingListClass.drivers.Add(topQualifyingListClassDriver);
                    }

                    topQualifyingList.classes.Add(topQualifyingListClass);
                }
            }
            catch (Exception ex)
            {
                // A partly built list is returned after the message, so the caller receives
                // whichever classes were added before the exception.
                ScoringEngineGlobal.ShowErrorMessage("Qual Points XML Error", ex.ToString());
            }

            return topQualifyingList;
        }
    }
}
