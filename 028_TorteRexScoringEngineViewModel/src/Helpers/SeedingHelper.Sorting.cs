/*
 * Orders seeding entries before heats are built. When classes run together in one mixed race, the
 * whole list is sorted as one block; otherwise entries are split by race class, each class is
 * sorted on its own, and the blocks are appended in turn. A direction sign from the point rule is
 * passed to each sort.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
        private static List<EventSeedingViewModel> SortEventSeedingViewModels(Model.Event trackEvent,
            Enums.ClassRaceCreationType classRaceCreationType,
            Enums.ClassRaceCreationGroupingType classRaceCreationGroupingType,
            Model.EventRoundTypePointRule eventRoundTypePointRule,
            List<EventSeedingViewModel> eventSeedingViewModels,
            HeatSeedingType heatSeedingType)
        {
            // An empty input is handed back as the same list instance, not as a new list.
            if (eventSeedingViewModels.Count == 0)
            {
                return eventSeedingViewModels;
            }

            // Without a point rule the sign stays 1, the same as the ascending case.
            int sortModifier = 1;

            if (eventRoundTypePointRule != null)
            {
                // Any sort type other than Ascending gives -1.
                sortModifier = eventRoundTypePointRule.SortType == TimingEngine.Enums.SortType.Ascending ? 1 : -1;
            }

            List<EventSeedingViewModel> resultEventSeedingViewModels = new List<EventSeedingViewModel>();

            if (classRaceCreationType == Enums.ClassRaceCreationType.SingleRaceWithCombinedClasses && classRaceCreationGroupingType == Enums.ClassRaceCreationGroupingType.MixingTogether)
            {
                eventSeedingViewModels = SortEventSeedingViewModelsByHeatSeedingType(eventSeedingViewModels, heatSeedingType, sortModifier);
                resultEventSeedingViewModels.AddRange(eventSeedingViewModels);
            }
            else
            {
                // Distinct keeps first-appearance order, so entries of classes 7, 3, 7 give the
                // class 7 block first, then the class 3 block.
                foreach (long raceClassLID in eventSeedingViewModels.Select(x => x.EventRegistration.RaceClassLID).Distinct().ToList())
                {
                    List<EventSeedingViewModel> raceClassSeedingViewModels = eventSeedingViewModels.Where(x => x.EventRegistration.RaceClassLID == raceClassLID).ToList();

                    raceClassSeedingViewModels = SortEventSeedingViewModelsByHeatSeedingType(raceClassSeedingViewModels, heatSeedingType, sortModifier);
                    resultEventSeedingViewModels.AddRange(raceClassSeedingViewModels);
                }
            }

            return resultEventSeedingViewModels;
        }
    }
}
