/*
 * Turns event registrations and seeding entries into the inputs for race seeding. It builds a
 * single bracket-main race that holds every registration, flags seeding entries as sorted,
 * shuffles lists in place, and cuts seeding lists down to a window of positions. That cut can be
 * applied per region, across the whole field, or per race class. The limit methods keep the order
 * of their input, so callers shuffle or sort before trimming if order matters.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.SharedResources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
        private static List<SeedingRaceViewModel> GenerateSeedingRaceViewModelsSingleRaceWithCombinedClassesForRaceClassBracketMain(ScheduleSeedingViewModel scheduleSeedingViewModel, List<EventRegistration> eventRegistrations)
        {
            // An empty list, not null, is returned for null or empty input, so callers can always
            // iterate the result.
            List<SeedingRaceViewModel> seedingRaceViewModels = [];

            if (scheduleSeedingViewModel == null) { return seedingRaceViewModels; }
            if (eventRegistrations == null) { return seedingRaceViewModels; }
            if (eventRegistrations.Count == 0) { return seedingRaceViewModels; }

            // Distinct keeps first-seen order, so the race is tagged with the class of the first
            // registration even when several classes are combined.
            List<long> raceClassLIDs = [.. eventRegistrations.Select(x => x.RaceClassLID).Distinct()];

            // Exactly one race is built, whatever the number of classes. The round is fixed to
            // round of 16, and the final argument passes the full registration count.
            SeedingRaceViewModel seedingRaceViewModel = new(
                    scheduleSeedingViewModel,
                    null,
                    null,
                    null,
                    raceClassLIDs[0],
                    RaceType.BracketMain,
                    null,
                    null,
                    null,
                    BracketRoundType.BracketMain_RoundOf16,
                    1,
                    1,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    1,
                    eventRegistrations.Count);

            seedingRaceViewModels.Add(seedingRaceViewModel);

            return seedingRaceViewModels;
        }

        private static void MarkSortedEventSeedingViewModels(List<EventSeedingViewModel> eventSeedingViewModels)
        {
            // Each entry in the given list is changed in place, and nothing is returned.
            foreach (var eventSeedingViewModel in eventSeedingViewModels)
            {
                eventSeedingViewModel.IsSortedDisplayRecord = true;
            }
        }

        /// <summary>
        /// Fisher–Yates shuffle done in place. The tail from unshuffledCount onward is already
        /// final, and each pass picks one element from the still-unshuffled head.
        /// </summary>
        private static void ShuffleList<T>(List<T> driverList)
        {
            // == Shuffle Driver list
            Random r = new(Guid.NewGuid().GetHashCode());

            int unshuffledCount = driverList.Count;
            // Lists of zero or one element are left as they are.
            while (unshuffledCount > 1)
            {
                unshuffledCount--;

                // The upper bound is exclusive, so index can equal unshuffledCount and an element
                // may stay where it is. For example, with 3 items the first pass picks from 0..2.
                int index = r.Next(unshuffledCount + 1);

                T randomElement = driverList[index];
                driverList[index] = driverList[unshuffledCount];
                driverList[unshuffledCount] = randomElement;
            }
        }

        private static List<EventSeedingViewModel> TakeDriverLimitsPerClass(ClassRaceCreationType classRaceCreationType, ClassRaceCreationGroupingType classRaceCreationGroupingType, List<EventSeedingViewModel> eventSeedingViewModels, int? seedStartingFromPosition, int? driverWestRegionLimitCount, int? driverEastRegionLimitCount, int? driverLimitCount)
        {
            seedStartingFromPosition ??= 1;

            List<EventSeedingViewModel> finalEventSeedingViewModels = [];

            // Once any region limit is set, only West and East entries that have their own limit
            // are kept. A region whose limit is null is dropped entirely.
            if (driverEastRegionLimitCount != null || driverWestRegionLimitCount != null)
            {
                //mixingTogether - east and west region
                List<EventSeedingViewModel> regionEventSeedingViewModels = [];
                if (driverWestRegionLimitCount != null)
                {
                    var westEventSeedingViewModels = eventSeedingViewModels.Where(x => x.Region == Model.Enums.Region.West).ToList();
                    westEventSeedingViewModels = TakeDriverLimit(westEventSeedingViewModels, seedStartingFromPosition, driverWestRegionLimitCount);

                    regionEventSeedingViewModels.AddRange(westEventSeedingViewModels);
                }

                if (driverEastRegionLimitCount != null)
                {
                    var eastEventSeedingViewModels = eventSeedingViewModels.Where(x => x.Region == Model.Enums.Region.East).ToList();
                    eastEventSeedingViewModels = TakeDriverLimit(eastEventSeedingViewModels, seedStartingFromPosition, driverEastRegionLimitCount);

                    regionEventSeedingViewModels.AddRange(eastEventSeedingViewModels);
                }

                eventSeedingViewModels = regionEventSeedingViewModels;
            }

            // Only a single combined race mixing classes together trims the whole field at once.
            // Every other combination trims each class separately.
            if (classRaceCreationType == ClassRaceCreationType.SingleRaceWithCombinedClasses && classRaceCreationGroupingType == ClassRaceCreationGroupingType.MixingTogether)
            {
                eventSeedingViewModels = TakeDriverLimit(eventSeedingViewModels, seedStartingFromPosition, driverLimitCount);

                finalEventSeedingViewModels.AddRange(eventSeedingViewModels);
            }
            else
            {
                // Classes are visited in first-seen order, so the output keeps entries grouped by
                // class in that order.
                foreach (var raceClassLID in eventSeedingViewModels.Select(x => x.EventRegistration.RaceClassLID).Distinct().ToList())
                {
                    var classEventSeedingViewModels = eventSeedingViewModels.Where(x => x.EventRegistration.RaceClassLID == raceClassLID).ToList();
                    classEventSeedingViewModels = TakeDriverLimit(classEventSeedingViewModels, seedStartingFromPosition, driverLimitCount);

                    finalEventSeedingViewModels.AddRange(classEventSeedingViewModels);
                }
            }

            return finalEventSeedingViewModels;
        }

        /// <summary>
        /// Keeps a 1-based window of positions: from seedStartingFromPosition, up to
        /// driverLimitCount entries. For example, start 3 with limit 2 keeps positions 3 and 4,
        /// because 5 &gt; 3 + 2 - 1.
        /// </summary>
        private static List<EventSeedingViewModel> TakeDriverLimit(List<EventSeedingViewModel> eventSeedingViewModels, int? seedStartingFromPosition, int? driverLimitCount)
        {
            seedStartingFromPosition ??= 1;

            List<EventSeedingViewModel> finalEventSeedingViewModels = [];
            int count = 1;
            foreach (var eventSeedingViewModel in eventSeedingViewModels)
            {
                // Entries before the starting position are skipped, but count still advances so
                // that positions stay aligned with the list.
                if (count < seedStartingFromPosition)
                {
                    count++;
                    continue;
                }

                // A null limit removes the upper bound, so everything from the start position to
                // the end is kept.
                if (driverLimitCount != null && count > seedStartingFromPosition + driverLimitCount - 1)
                {
                    count++;
                    continue;
                }

                finalEventSeedingViewModels.Add(eventSeedingViewModel);
                count++;
            }

            return finalEventSeedingViewModels;
        }
    }
}
