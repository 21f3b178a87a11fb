/*
 * Orders entrants for main-race seeding and numbers their places. SortEventMainSeedingViewModels
 * sorts by the chosen seeding type, either as one combined pool or separately for each race class.
 * RankOrderedEventSeedingViewModelsByRaceClass then writes 1-based SortPosition values in that
 * order. Two filters split out entrants who cannot be ranked under a seeding type: those with no
 * usable results, and those flagged did-not-finish. Each filter returns the entrants it keeps and
 * hands back the removed ones through an out parameter. Wherever class is grouped, classes are
 * taken in the order in which each class's first entrant appears.
 */
using CsvHelper.Configuration;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
      

        /// <summary>
        /// Numbers entrants in the order the list already has, so sort it first. Each entrant's
        /// SortPosition is changed in place, and the same list instance is returned.
        /// </summary>
        static List<EventSeedingViewModel> RankOrderedEventSeedingViewModelsByRaceClass(ClassRaceCreationType classRaceCreationType, ClassRaceCreationGroupingType classRaceCreationGroupingType, List<EventSeedingViewModel> sortedEventSeedingViewModels)
        {
            // An empty list is returned untouched.
            if (sortedEventSeedingViewModels.Count == 0)
            {
                return sortedEventSeedingViewModels;
            }
            // Only a single race that mixes classes together is numbered as one pool. Every other
            // combination restarts numbering at 1 inside each race class.
            if (classRaceCreationType == ClassRaceCreationType.SingleRaceWithCombinedClasses
                && classRaceCreationGroupingType == ClassRaceCreationGroupingType.MixingTogether)
            {

                 
                int index = 1;
                foreach (EventSeedingViewModel eventSeedingViewModel in sortedEventSeedingViewModels)
                {
                    eventSeedingViewModel.SortPosition = index;
                    index++;
                }
            }
            else
            {
                // Distinct keeps first-occurrence order, and each per-class subset keeps the full
                // list's order. For example, [A1, B1, A2] gives A1=1, A2=2, B1=1.
                foreach (long raceClassLID in sortedEventSeedingViewModels.Select(x => x.EventRegistration.RaceClassLID).Distinct().ToList())
                {
                    List<EventSeedingViewModel> eventSeedingViewModelsPerRaceClass = sortedEventSeedingViewModels.Where(x => x.EventRegistration.RaceClassLID == raceClassLID).ToList();
                    int index = 1;
                    foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModelsPerRaceClass)
                    {
                        eventSeedingViewModel.SortPosition = index;
                        index++;
                    }
                }

            }
            return sortedEventSeedingViewModels;
        }
        /// <summary>
        /// Splits off entrants the seeding type cannot rank. The remaining entrants are returned,
        /// and the removed ones go out through filteredOutEventSeedingViewModels.
        /// </summary>
        private static List<EventSeedingViewModel> FilterOutNullEventMainSeedingResults(MainSeedingType mainSeedingType, List<EventSeedingViewModel> eventSeedingViewModels, out List<EventSeedingViewModel> filteredOutEventSeedingViewModels)
        {
            switch (mainSeedingType)
            {
                case MainSeedingType.TotalLapsTotalTime:
                case MainSeedingType.FastestLap:
                case MainSeedingType.FastestTop3ConsecutiveLapsTotalTime:
                case MainSeedingType.FastestTop5AverageLapTime:
                case MainSeedingType.FastestTop2ConsecutiveLapsTotalTime:
                    // An entrant is removed when every round result has zero laps, zero time and
                    // no disqualification. An entrant with no round results at all also matches,
                    // because 0 == 0. One disqualified zero result is enough to keep the entrant.
                    filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.EventMainSeedingRoundResultViewModels.Where(y => y.CompletedLaps == 0 && y.CompletedTime == 0 && y.IsDisqualified == false).Count() == x.EventMainSeedingRoundResultViewModels.Count()).ToList();
                    break;
                case MainSeedingType.QualifyingPosition:
                case MainSeedingType.QualifyingPaceByOverPercentage:
                    // Qualifying-based seeding removes nobody here.
                    filteredOutEventSeedingViewModels = new List<EventSeedingViewModel>();  
                    break;
                case MainSeedingType.RandomFilledPositions:
                    // Every entrant is marked as filtered out, so the kept list comes back empty.
                    filteredOutEventSeedingViewModels = eventSeedingViewModels;   
                    break;
                case MainSeedingType.PriorPointsPlusFastestLap:
                case MainSeedingType.PriorPoints:
                    // Prior-points seeding needs a prior position, so entrants without one are
                    // removed.
                    filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.PriorPosition == null).ToList();
                    break;
                case MainSeedingType.OnlineRegisteredFirst:
                    // Also tests PriorPosition, not a registration field.
                    filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.PriorPosition == null).ToList();
                    break;
                case MainSeedingType.OnlineRegistrationDate:
                    // Entrants with no online registration time cannot be ordered by date.
                    filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.OnlineRegistrationDateTime == null).ToList();
                    break;
                case MainSeedingType.OnlineRegistrationDatePlusFastestLap:
                    // Uses the same all-empty-results test as the timed seeding types.
                    filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.EventMainSeedingRoundResultViewModels.Where(y => y.CompletedLaps == 0 && y.CompletedTime == 0 && y.IsDisqualified == false).Count() == x.EventMainSeedingRoundResultViewModels.Count()).ToList();
                    break;
                default:
                    filteredOutEventSeedingViewModels = new List<EventSeedingViewModel>();
                    break;
            }

            // LINQ Except removes the filtered entrants and also drops any duplicates from the
            // kept list.
            return eventSeedingViewModels.Except(filteredOutEventSeedingViewModels).ToList();
        }

        /// <summary>
        /// Removes entrants flagged did-not-finish for the measure the seeding type sorts on. Each
        /// timed type reads its own flag. OnlineRegistrationDatePlusFastestLap reads the
        /// second-fastest-lap flag, and every other type removes nobody.
        /// </summary>
        private static List<EventSeedingViewModel> FilterOutDNFEventMainSeedingResults(MainSeedingType mainSeedingType, List<EventSeedingViewModel> eventSeedingViewModels, out List<EventSeedingViewModel> filteredOutIsDidNotFinishEventSeedingViewModels)
        {
            switch (mainSeedingType)
            {
                case MainSeedingType.TotalLapsTotalTime:
                    // Total laps and time uses the combined-time flag.
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortCombinedTimeIsDidNotFinish).ToList();
                    break;
                case MainSeedingType.FastestTop2ConsecutiveLapsTotalTime:
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortFastestTop2ConsecutiveIsDidNotFinish).ToList();
                    break;
                case MainSeedingType.FastestTop3ConsecutiveLapsTotalTime:
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortFastestTop3ConsecutiveIsDidNotFinish).ToList();
                    break;
                case MainSeedingType.FastestTop5AverageLapTime:
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortFastestTop5AverageIsDidNotFinish).ToList();
                    break;
                case MainSeedingType.FastestLap:
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortFastestLapIsDidNotFinish).ToList();
                    break;
                case MainSeedingType.QualifyingPosition:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<EventSeedingViewModel>(); 
                    break;
                case MainSeedingType.QualifyingPaceByOverPercentage:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<EventSeedingViewModel>(); 
                    break;
                case MainSeedingType.RandomFilledPositions:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<EventSeedingViewModel>(); 
                    break;
                case MainSeedingType.PriorPointsPlusFastestLap:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<EventSeedingViewModel>();
                    break;
                case MainSeedingType.PriorPoints:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<EventSeedingViewModel>();
                    break;
                case MainSeedingType.OnlineRegisteredFirst:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<EventSeedingViewModel>();
                    break;
                case MainSeedingType.OnlineRegistrationDate:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<EventSeedingViewModel>();
                    break;
                case MainSeedingType.OnlineRegistrationDatePlusFastestLap:
                    // This case reads SortSecondFastestLapIsDidNotFinish.
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortSecondFastestLapIsDidNotFinish).ToList();
                        break;
                default:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<EventSeedingViewModel>();
                    break;
            }

            // As in the null filter, Except also removes duplicates from the returned list.
            return eventSeedingViewModels.Except(filteredOutIsDidNotFinishEventSeedingViewModels).ToList();
          
        }

        /// <summary>
        /// Builds a new sorted list. In a mixed combined race the whole list is sorted at once.
        /// Otherwise each race class is sorted on its own and the classes are appended one after
        /// another, so they stay contiguous for the per-class numbering. An empty input returns the
        /// same instance.
        /// </summary>
        static List<EventSeedingViewModel> SortEventMainSeedingViewModels(Event trackEvent, ClassRaceCreationType classRaceCreationType, ClassRaceCreationGroupingType classRaceCreationGroupingType, EventRoundTypePointRule eventRoundTypePointRule, List<EventSeedingViewModel> eventSeedingViewModels, MainSeedingType mainSeedingType, MainSeedingTieBreakerRule mainSeedingTieBreakerRule)
        {
            if (eventSeedingViewModels.Count == 0)
            {
                return eventSeedingViewModels;
            }

            List<EventSeedingViewModel> sortedEventSeedingViewModels = new List<EventSeedingViewModel>();
            if (classRaceCreationType == ClassRaceCreationType.SingleRaceWithCombinedClasses
                && classRaceCreationGroupingType == ClassRaceCreationGroupingType.MixingTogether)
            {
                // The whole pool is sorted together by
                // SortEventMainSeedingViewModelsByMainSeedingType, using the tie-breaker and point
                // rule.
                eventSeedingViewModels = SortEventMainSeedingViewModelsByMainSeedingType(eventRoundTypePointRule, eventSeedingViewModels, mainSeedingType, mainSeedingTieBreakerRule);
                sortedEventSeedingViewModels.AddRange(eventSeedingViewModels);

            }
            else
            {
                // Classes are appended in first-appearance order, so the class order in the result
                // follows the input, not the sort.
                foreach (long raceClassLID in eventSeedingViewModels.Select(x => x.EventRegistration.RaceClassLID).Distinct().ToList())
                {
                    List<EventSeedingViewModel> eventSeedingViewModelsPerRaceClass = eventSeedingViewModels.Where(x => x.EventRegistration.RaceClassLID == raceClassLID).ToList();
                    // Each class subset is sorted on its own, so no entrant is compared with
                    // another class.
                    eventSeedingViewModelsPerRaceClass = SortEventMainSeedingViewModelsByMainSeedingType(eventRoundTypePointRule, eventSeedingViewModelsPerRaceClass, mainSeedingType, mainSeedingTieBreakerRule);
                    sortedEventSeedingViewModels.AddRange(eventSeedingViewModelsPerRaceClass);
                }
            }

            return sortedEventSeedingViewModels;
        }

      
     
    }
}
