/*
 * Gives entries of one race class shared competition-style positions, one method per seeding
 * criterion. Each method walks the list in the order it arrives and compares every entry's key
 * fields with those of the entry that opened the current tie group. If the keys are equal, the
 * entry shares that group's position; if not, a new group starts at the running count of entries,
 * leaving a gap after a tie. No method sorts, so the caller must pass the list already ordered by
 * the same fields, with tied entries next to each other. Each method writes SortPosition in place
 * and returns the same list instance; the methods share no state.
 */
using System.Collections.Generic;

using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System.Runtime.Serialization.Json;
using System.Text.Json;
using System.Windows;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {        
        /// <summary>
        /// Ranks by the combined result (disqualified flag, completed laps, completed time), then
        /// by tie-breakers 1 and 2, nine fields in all. An entry shares the current position only
        /// when all nine fields equal those of the entry that opened its group.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByCombinedTimeBestIndividualResult(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // An empty list is returned unchanged, because the seeding reads below index element 0
            // and would throw on an empty list. A null list throws here on Count.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            // rank is the 1-based count of entries visited so far. position is the rank at which
            // the current tie group began. Example with keys A, A, B, C, C: rank runs 1 to 5 and
            // position takes the values 1, 1, 3, 4, 4, so B gets 3, not 2.
            int rank = 1;
            int position = 1;

            // The comparison values are seeded from the first entry. The first loop pass therefore
            // always takes the equal branch and gives that entry position 1 without special
            // handling.
            var seedingCombinedTimeIsDisqualified = eventSeedingViewModelsInRaceClass[0].SortCombinedTimeIsDisqualified;
            var seedingCombinedCompletedLaps = eventSeedingViewModelsInRaceClass[0].SortCombinedResultsCompletedLaps;
            var seedingCombinedCompletedTime = eventSeedingViewModelsInRaceClass[0].SortCombinedResultsCompletedTime;

            var seedingTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            var seedingTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            var seedingTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;

            var seedingTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            var seedingTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            var seedingTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // Each entry is compared with the stored keys of its group's first entry. Every
                // member of a group has those same keys, so this matches comparing with the
                // previous entry. Equal keys that are not adjacent, as in A, B, A, end up in
                // separate groups, here at positions 1, 2, 3.
                if (seedingCombinedTimeIsDisqualified == riderDriverTeam.SortCombinedTimeIsDisqualified &&
                    seedingCombinedCompletedLaps == riderDriverTeam.SortCombinedResultsCompletedLaps &&
                    seedingCombinedCompletedTime == riderDriverTeam.SortCombinedResultsCompletedTime &&
                    seedingTieBreaker1IsDisqualified == riderDriverTeam.SortTieBreaker1IsDisqualified &&
                    seedingTieBreaker1CompletedLaps == riderDriverTeam.SortTieBreaker1CompletedLaps &&
                    seedingTieBreaker1CompletedTime == riderDriverTeam.SortTieBreaker1CompletedTime &&
                    seedingTieBreaker2IsDisqualified == riderDriverTeam.SortTieBreaker2IsDisqualified &&
                    seedingTieBreaker2CompletedLaps == riderDriverTeam.SortTieBreaker2CompletedLaps &&
                    seedingTieBreaker2CompletedTime == riderDriverTeam.SortTieBreaker2CompletedTime)
                {
                    // A tie keeps the group's position, which may be lower than the current rank.
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // A new group starts at the current rank, so the numbers taken up by the
                    // preceding tie are skipped. For A, A, B, B opens at rank 3.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    // The new group's nine key values are stored here. Later entries are tested
                    // against them until another difference appears.
                    seedingCombinedTimeIsDisqualified = riderDriverTeam.SortCombinedTimeIsDisqualified;
                    seedingCombinedCompletedLaps = riderDriverTeam.SortCombinedResultsCompletedLaps;
                    seedingCombinedCompletedTime = riderDriverTeam.SortCombinedResultsCompletedTime;

                    seedingTieBreaker1IsDisqualified = riderDriverTeam.SortTieBreaker1IsDisqualified;
                    seedingTieBreaker1CompletedLaps = riderDriverTeam.SortTieBreaker1CompletedLaps;
                    seedingTieBreaker1CompletedTime = riderDriverTeam.SortTieBreaker1CompletedTime;

                    seedingTieBreaker2IsDisqualified = riderDriverTeam.SortTieBreaker2IsDisqualified;
                    seedingTieBreaker2CompletedLaps = riderDriverTeam.SortTieBreaker2CompletedLaps;
                    seedingTieBreaker2CompletedTime = riderDriverTeam.SortTieBreaker2CompletedTime;
                }

                // rank advances for every entry, tied or not, and this is what creates the gap
                // after each tie.
                rank++;
            }

            // The caller's list is returned, with each element's SortPosition overwritten.
            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by the fastest top-2 consecutive result and its disqualified flag, then by
        /// tie-breakers 1 and 2, eight fields in all. Its structure is the same as the
        /// combined-time ranking: tied entries share the group's position and the next group opens
        /// at the running count.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByTop2ConsecutiveBestIndividualResult(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Returns early because the seeding below reads element 0.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // The seeds come from the first entry, so it always lands in the first group at
            // position 1.
            var seedingFastestTop2ConsecutiveIsDisqualified = eventSeedingViewModelsInRaceClass[0].SortFastestTop2ConsecutiveIsDisqualified;
            var seedingFastestTop2Consecutive = eventSeedingViewModelsInRaceClass[0].SortFastestTop2Consecutive;

            var seedingTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            var seedingTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            var seedingTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;

            var seedingTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            var seedingTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            var seedingTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // All eight fields must match the group's first entry for a tie. A single
                // difference in either tie-breaker's laps or time is enough to separate two
                // entries with the same top-2 result.
                if (seedingFastestTop2ConsecutiveIsDisqualified == riderDriverTeam.SortFastestTop2ConsecutiveIsDisqualified &&
                    seedingFastestTop2Consecutive == riderDriverTeam.SortFastestTop2Consecutive &&
                    seedingTieBreaker1IsDisqualified == riderDriverTeam.SortTieBreaker1IsDisqualified &&
                    seedingTieBreaker1CompletedLaps == riderDriverTeam.SortTieBreaker1CompletedLaps &&
                    seedingTieBreaker1CompletedTime == riderDriverTeam.SortTieBreaker1CompletedTime &&
                    seedingTieBreaker2IsDisqualified == riderDriverTeam.SortTieBreaker2IsDisqualified &&
                    seedingTieBreaker2CompletedLaps == riderDriverTeam.SortTieBreaker2CompletedLaps &&
                    seedingTieBreaker2CompletedTime == riderDriverTeam.SortTieBreaker2CompletedTime)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // Opens a new group at the current rank. For example, after three entries tied
                    // at position 1, the fourth entry gets 4.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingFastestTop2ConsecutiveIsDisqualified = riderDriverTeam.SortFastestTop2ConsecutiveIsDisqualified;
                    seedingFastestTop2Consecutive = riderDriverTeam.SortFastestTop2Consecutive;

                    seedingTieBreaker1IsDisqualified = riderDriverTeam.SortTieBreaker1IsDisqualified;
                    seedingTieBreaker1CompletedLaps = riderDriverTeam.SortTieBreaker1CompletedLaps;
                    seedingTieBreaker1CompletedTime = riderDriverTeam.SortTieBreaker1CompletedTime;

                    seedingTieBreaker2IsDisqualified = riderDriverTeam.SortTieBreaker2IsDisqualified;
                    seedingTieBreaker2CompletedLaps = riderDriverTeam.SortTieBreaker2CompletedLaps;
                    seedingTieBreaker2CompletedTime = riderDriverTeam.SortTieBreaker2CompletedTime;
                }

                // The counter advances on both branches, so it always equals the entry's 1-based
                // index in the list.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by the fastest top-3 consecutive result and its disqualified flag, then by
        /// tie-breakers 1 and 2. The loop is the same as the top-2 ranking, with only the first two
        /// fields changed.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByTop3ConsecutiveBestIndividualResult(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // The group keys are seeded from the first entry so that the first pass ties with
            // itself.
            var seedingFastestTop3ConsecutiveIsDisqualified = eventSeedingViewModelsInRaceClass[0].SortFastestTop3ConsecutiveIsDisqualified;
            var seedingFastestTop3Consecutive = eventSeedingViewModelsInRaceClass[0].SortFastestTop3Consecutive;

            var seedingTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            var seedingTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            var seedingTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;

            var seedingTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            var seedingTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            var seedingTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // A tie needs all eight fields equal, including both tie-breakers' disqualified
                // flag, laps and time.
                if (seedingFastestTop3ConsecutiveIsDisqualified == riderDriverTeam.SortFastestTop3ConsecutiveIsDisqualified &&
                    seedingFastestTop3Consecutive == riderDriverTeam.SortFastestTop3Consecutive &&
                    seedingTieBreaker1IsDisqualified == riderDriverTeam.SortTieBreaker1IsDisqualified &&
                    seedingTieBreaker1CompletedLaps == riderDriverTeam.SortTieBreaker1CompletedLaps &&
                    seedingTieBreaker1CompletedTime == riderDriverTeam.SortTieBreaker1CompletedTime &&
                    seedingTieBreaker2IsDisqualified == riderDriverTeam.SortTieBreaker2IsDisqualified &&
                    seedingTieBreaker2CompletedLaps == riderDriverTeam.SortTieBreaker2CompletedLaps &&
                    seedingTieBreaker2CompletedTime == riderDriverTeam.SortTieBreaker2CompletedTime)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // A differing entry starts a group at rank. With keys X, X, X, Y, Y gets 4.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingFastestTop3ConsecutiveIsDisqualified = riderDriverTeam.SortFastestTop3ConsecutiveIsDisqualified;
                    seedingFastestTop3Consecutive = riderDriverTeam.SortFastestTop3Consecutive;

                    seedingTieBreaker1IsDisqualified = riderDriverTeam.SortTieBreaker1IsDisqualified;
                    seedingTieBreaker1CompletedLaps = riderDriverTeam.SortTieBreaker1CompletedLaps;
                    seedingTieBreaker1CompletedTime = riderDriverTeam.SortTieBreaker1CompletedTime;

                    seedingTieBreaker2IsDisqualified = riderDriverTeam.SortTieBreaker2IsDisqualified;
                    seedingTieBreaker2CompletedLaps = riderDriverTeam.SortTieBreaker2CompletedLaps;
                    seedingTieBreaker2CompletedTime = riderDriverTeam.SortTieBreaker2CompletedTime;
                }

                // rank counts every entry, so positions after a tie skip the numbers the tie
                // occupied.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by the fastest top-5 average and its disqualified flag, then by tie-breakers 1 and
        /// 2, eight fields compared per entry.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByTop5AverageBestIndividualResult(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // The seeds are the first entry's values, so it gets position 1.
            var seedingFastestTop5AverageIsDisqualified = eventSeedingViewModelsInRaceClass[0].SortFastestTop5AverageIsDisqualified;
            var seedingFastestTop5Average = eventSeedingViewModelsInRaceClass[0].SortFastestTop5Average;

            var seedingTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            var seedingTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            var seedingTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;

            var seedingTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            var seedingTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            var seedingTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // Entries share a position only if the average, its flag and all six tie-breaker
                // fields are equal to those of the group's first entry.
                if (seedingFastestTop5AverageIsDisqualified == riderDriverTeam.SortFastestTop5AverageIsDisqualified &&
                    seedingFastestTop5Average == riderDriverTeam.SortFastestTop5Average &&
                    seedingTieBreaker1IsDisqualified == riderDriverTeam.SortTieBreaker1IsDisqualified &&
                    seedingTieBreaker1CompletedLaps == riderDriverTeam.SortTieBreaker1CompletedLaps &&
                    seedingTieBreaker1CompletedTime == riderDriverTeam.SortTieBreaker1CompletedTime &&
                    seedingTieBreaker2IsDisqualified == riderDriverTeam.SortTieBreaker2IsDisqualified &&
                    seedingTieBreaker2CompletedLaps == riderDriverTeam.SortTieBreaker2CompletedLaps &&
                    seedingTieBreaker2CompletedTime == riderDriverTeam.SortTieBreaker2CompletedTime)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // New group: position takes the current rank, and the stored keys are replaced
                    // with this entry's values.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingFastestTop5AverageIsDisqualified = riderDriverTeam.SortFastestTop5AverageIsDisqualified;
                    seedingFastestTop5Average = riderDriverTeam.SortFastestTop5Average;

                    seedingTieBreaker1IsDisqualified = riderDriverTeam.SortTieBreaker1IsDisqualified;
                    seedingTieBreaker1CompletedLaps = riderDriverTeam.SortTieBreaker1CompletedLaps;
                    seedingTieBreaker1CompletedTime = riderDriverTeam.SortTieBreaker1CompletedTime;

                    seedingTieBreaker2IsDisqualified = riderDriverTeam.SortTieBreaker2IsDisqualified;
                    seedingTieBreaker2CompletedLaps = riderDriverTeam.SortTieBreaker2CompletedLaps;
                    seedingTieBreaker2CompletedTime = riderDriverTeam.SortTieBreaker2CompletedTime;
                }

                // Advances once per entry regardless of branch.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by the fastest lap and its disqualified flag, then by tie-breakers 1 and 2, eight
        /// fields in all.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByFastestLapBestIndividualResult(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // Seeding from the first entry makes its first comparison succeed, so it gets position
            // 1.
            var seedingFastestLapIsDisqualified = eventSeedingViewModelsInRaceClass[0].SortFastestLapIsDisqualified;
            var seedingFastestLap = eventSeedingViewModelsInRaceClass[0].SortFastestLap;

            var seedingTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            var seedingTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            var seedingTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;

            var seedingTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            var seedingTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            var seedingTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // Two entries with the same fastest lap are split by either tie-breaker. Only a
                // match on all eight fields gives a shared position.
                if (seedingFastestLapIsDisqualified == riderDriverTeam.SortFastestLapIsDisqualified && seedingFastestLap == riderDriverTeam.SortFastestLap &&
                    seedingTieBreaker1IsDisqualified == riderDriverTeam.SortTieBreaker1IsDisqualified &&
                    seedingTieBreaker1CompletedLaps == riderDriverTeam.SortTieBreaker1CompletedLaps &&
                    seedingTieBreaker1CompletedTime == riderDriverTeam.SortTieBreaker1CompletedTime &&
                    seedingTieBreaker2IsDisqualified == riderDriverTeam.SortTieBreaker2IsDisqualified &&
                    seedingTieBreaker2CompletedLaps == riderDriverTeam.SortTieBreaker2CompletedLaps &&
                    seedingTieBreaker2CompletedTime == riderDriverTeam.SortTieBreaker2CompletedTime)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // Starts a new group at rank. For keys P, Q, Q, R the positions are 1, 2, 2,
                    // 4.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingFastestLapIsDisqualified = riderDriverTeam.SortFastestLapIsDisqualified;
                    seedingFastestLap = riderDriverTeam.SortFastestLap;

                    seedingTieBreaker1IsDisqualified = riderDriverTeam.SortTieBreaker1IsDisqualified;
                    seedingTieBreaker1CompletedLaps = riderDriverTeam.SortTieBreaker1CompletedLaps;
                    seedingTieBreaker1CompletedTime = riderDriverTeam.SortTieBreaker1CompletedTime;

                    seedingTieBreaker2IsDisqualified = riderDriverTeam.SortTieBreaker2IsDisqualified;
                    seedingTieBreaker2CompletedLaps = riderDriverTeam.SortTieBreaker2CompletedLaps;
                    seedingTieBreaker2CompletedTime = riderDriverTeam.SortTieBreaker2CompletedTime;
                }

                // rank keeps counting through ties, which is why R above gets 4 and not 3.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by total points, then the position-count list, then the best seeding round's top-3
        /// consecutive result. No tie-breaker fields are compared here.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByRacePointsMostWinsInHighestPositionSeedingTop3Consecutive(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // These three values define the current group and are seeded from the first entry.
            var seedingTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;
            var seedingPositionCountList = eventSeedingViewModelsInRaceClass[0].SortPositionCountList;
            var seedingRoundTop3Consecutive = eventSeedingViewModelsInRaceClass[0].SortBestSeedingRoundTop3Consecutive;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // A shared position needs equal total points, an equal position-count list by the
                // == operator, and an equal best-round top-3 value.
                if (seedingTotalPoints == riderDriverTeam.SortTotalPoints && seedingPositionCountList == riderDriverTeam.SortPositionCountList &&
                    seedingRoundTop3Consecutive == riderDriverTeam.SortBestSeedingRoundTop3Consecutive)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // A new group opens at rank. With points 50, 50, 40, where the first two also
                    // match on the other two keys, the positions are 1, 1, 3.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingTotalPoints = riderDriverTeam.SortTotalPoints;
                    seedingPositionCountList = riderDriverTeam.SortPositionCountList;
                    seedingRoundTop3Consecutive = riderDriverTeam.SortBestSeedingRoundTop3Consecutive;
                }

                // Counted once per entry, tied or not.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by total points, then the position-count list, then the best seeding round's top-5
        /// average. It is otherwise identical to the top-3 variant above.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByRacePointsMostWinsInHighestPositionSeedingTop5Average(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // The group keys are seeded from the first entry.
            var seedingTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;
            var seedingPositionCountList = eventSeedingViewModelsInRaceClass[0].SortPositionCountList;
            var seedingRoundTop5Average = eventSeedingViewModelsInRaceClass[0].SortBestSeedingRoundTop5Average;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // All three keys must match the group's first entry for the entry to share its
                // position.
                if (seedingTotalPoints == riderDriverTeam.SortTotalPoints && seedingPositionCountList == riderDriverTeam.SortPositionCountList &&
                    seedingRoundTop5Average == riderDriverTeam.SortBestSeedingRoundTop5Average)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // A difference in any of the three keys opens a group at the current rank, and
                    // all three stored keys are replaced.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingTotalPoints = riderDriverTeam.SortTotalPoints;
                    seedingPositionCountList = riderDriverTeam.SortPositionCountList;
                    seedingRoundTop5Average = riderDriverTeam.SortBestSeedingRoundTop5Average;
                }

                // rank tracks the entry count and produces the gap after ties.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by total points, then tie-breaker 1's disqualified flag, completed laps and
        /// completed time. Tie-breaker 2 is not consulted.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByRacePointsCountedRoundsCombinedTime(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // Seeded from the first entry so that it opens the first group at position 1.
            var seedingTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;

            var seedingTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            var seedingTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            var seedingTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // Equal points alone do not tie two entries. Their tie-breaker 1 flag, laps and
                // time must also all match.
                if (seedingTotalPoints == riderDriverTeam.SortTotalPoints &&
                    seedingTieBreaker1IsDisqualified == riderDriverTeam.SortTieBreaker1IsDisqualified &&
                    seedingTieBreaker1CompletedLaps == riderDriverTeam.SortTieBreaker1CompletedLaps &&
                    seedingTieBreaker1CompletedTime == riderDriverTeam.SortTieBreaker1CompletedTime)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // New group at rank. Points 30, 30, 30 with differing tie-breaker times give
                    // positions 1, 2, 3.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingTotalPoints = riderDriverTeam.SortTotalPoints;

                    seedingTieBreaker1IsDisqualified = riderDriverTeam.SortTieBreaker1IsDisqualified;
                    seedingTieBreaker1CompletedLaps = riderDriverTeam.SortTieBreaker1CompletedLaps;
                    seedingTieBreaker1CompletedTime = riderDriverTeam.SortTieBreaker1CompletedTime;
                }

                // Advances once per entry on either branch.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by total points, then tie-breaker 1's disqualified flag and completed time. Unlike
        /// the other tie-breaker rankings, completed laps are not compared.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByRacePointsFastestLap(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // Only points, the tie-breaker 1 flag and the tie-breaker 1 time form the group key
            // here.
            var seedingTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;

            var seedingTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            var seedingTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // Two entries with equal points, flag and time share a position even if their
                // tie-breaker 1 completed laps differ.
                if (seedingTotalPoints == riderDriverTeam.SortTotalPoints &&
                    seedingTieBreaker1IsDisqualified == riderDriverTeam.SortTieBreaker1IsDisqualified && 
                    seedingTieBreaker1CompletedTime == riderDriverTeam.SortTieBreaker1CompletedTime)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // Opens a group at rank and stores this entry's three key values.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingTotalPoints = riderDriverTeam.SortTotalPoints;

                    seedingTieBreaker1IsDisqualified = riderDriverTeam.SortTieBreaker1IsDisqualified;
                    seedingTieBreaker1CompletedTime = riderDriverTeam.SortTieBreaker1CompletedTime;
                }

                // Counted for every entry, so ties leave gaps in the numbering.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by total points, then pill number. An entry shares a position only when both
        /// values equal those of the group's first entry.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByRacePointsPillNumber(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // Unlike the other methods, this one reads PillNumber directly rather than a
            // Sort-prefixed field.
            var seedingTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;
            var seedingPillNumber = eventSeedingViewModelsInRaceClass[0].PillNumber;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // Entries on equal points but with different pill numbers are placed in separate
                // groups.
                if (seedingTotalPoints == riderDriverTeam.SortTotalPoints &&
                    seedingPillNumber == riderDriverTeam.PillNumber)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // New group at rank. With points 20, 20 and pill numbers 4, 7, the positions
                    // are 1, 2.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingTotalPoints = riderDriverTeam.SortTotalPoints;
                    seedingPillNumber = riderDriverTeam.PillNumber;
                }

                // Advances once per entry.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by total points, then heat number. Equal points share a position only if the heat
        /// number also matches.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByRacePointsHeatNumber(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // Reads HeatNumber directly as the second key, seeded from the first entry.
            var seedingTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;
            var seedingHeatNumber = eventSeedingViewModelsInRaceClass[0].HeatNumber;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // Two entries on the same points from different heats get different positions.
                // Entries from the same heat on the same points share one.
                if (seedingTotalPoints == riderDriverTeam.SortTotalPoints &&
                    seedingHeatNumber == riderDriverTeam.HeatNumber)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // Opens a group at rank. For example, points 15, 15, 15 with heats 1, 1, 2
                    // give positions 1, 1, 3.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingTotalPoints = riderDriverTeam.SortTotalPoints;
                    seedingHeatNumber = riderDriverTeam.HeatNumber;
                }

                // rank counts all entries, giving the gap at 3 above.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by total points, then tie-breaker 1's disqualified flag, completed laps and
        /// completed time. It compares the same four fields as the counted-rounds combined-time
        /// ranking.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByRacePointsFastestHeat(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // Seeded from the first entry so that it opens the first group at position 1.
            var seedingTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;

            var seedingTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            var seedingTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            var seedingTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // All four fields must match the group's first entry for a shared position.
                if (seedingTotalPoints == riderDriverTeam.SortTotalPoints &&
                    seedingTieBreaker1IsDisqualified == riderDriverTeam.SortTieBreaker1IsDisqualified &&
                    seedingTieBreaker1CompletedLaps == riderDriverTeam.SortTieBreaker1CompletedLaps &&
                    seedingTieBreaker1CompletedTime == riderDriverTeam.SortTieBreaker1CompletedTime)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // A difference in points or in any of the three tie-breaker 1 fields starts a
                    // group at rank.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingTotalPoints = riderDriverTeam.SortTotalPoints;

                    seedingTieBreaker1IsDisqualified = riderDriverTeam.SortTieBreaker1IsDisqualified;
                    seedingTieBreaker1CompletedLaps = riderDriverTeam.SortTieBreaker1CompletedLaps;
                    seedingTieBreaker1CompletedTime = riderDriverTeam.SortTieBreaker1CompletedTime;
                }

                // Advances on both branches.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by PriorPosition alone. Entries with the same prior position that are adjacent in
        /// the list share a SortPosition.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByPriorPositionNone(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // The only group key is the first entry's PriorPosition.
            var seedingPriorPosition = eventSeedingViewModelsInRaceClass[0].PriorPosition;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // Equal prior positions tie. For prior positions 1, 1, 2 the result is 1, 1, 3.
                if (seedingPriorPosition == riderDriverTeam.PriorPosition)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // A new prior position opens a group at the current rank.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingPriorPosition = riderDriverTeam.PriorPosition;
                }

                // Counted per entry, so the numbering skips past each tie.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by OnlineRegistrationDateTime alone. Adjacent entries with an equal value share a
        /// position.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsByOnlineRegistrationDateNone(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // The group key is the first entry's registration value.
            var seedingOnlineRegistrationDateTime = eventSeedingViewModelsInRaceClass[0].OnlineRegistrationDateTime;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // Compared with ==, so entries tie only when their values are exactly equal.
                if (seedingOnlineRegistrationDateTime == riderDriverTeam.OnlineRegistrationDateTime)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // A different value opens a group at rank. For values T1, T1, T2 the positions
                    // are 1, 1, 3.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingOnlineRegistrationDateTime = riderDriverTeam.OnlineRegistrationDateTime;
                }

                // Advances once per entry.
                rank++;
            }

            return eventSeedingViewModelsInRaceClass;
        }

        /// <summary>
        /// Ranks by the second fastest lap and its disqualified flag, then by tie-breakers 1 and 2,
        /// eight fields in all, in the same way as the fastest-lap ranking.
        /// </summary>
        static List<EventSeedingViewModel> RankEventSeedingViewModelsBySecondFastestLapBestIndividualResult(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // Guards the read of element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }

            int rank = 1;
            int position = 1;

            // Seeded from the first entry so that the first pass ties with itself at position 1.
            var seedingSecondFastestLapIsDisqualified = eventSeedingViewModelsInRaceClass[0].SortSecondFastestLapIsDisqualified;
            var seedingSecondFastestLap = eventSeedingViewModelsInRaceClass[0].SortSecondFastestLap;

            var seedingTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            var seedingTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            var seedingTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;

            var seedingTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            var seedingTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            var seedingTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;

            foreach (var riderDriverTeam in eventSeedingViewModelsInRaceClass)
            {
                // A shared position needs the second fastest lap, its flag and all six tie-breaker
                // fields to match the group's first entry.
                if (seedingSecondFastestLapIsDisqualified == riderDriverTeam.SortSecondFastestLapIsDisqualified && seedingSecondFastestLap == riderDriverTeam.SortSecondFastestLap &&
                    seedingTieBreaker1IsDisqualified == riderDriverTeam.SortTieBreaker1IsDisqualified &&
                    seedingTieBreaker1CompletedLaps == riderDriverTeam.SortTieBreaker1CompletedLaps &&
                    seedingTieBreaker1CompletedTime == riderDriverTeam.SortTieBreaker1CompletedTime &&
                    seedingTieBreaker2IsDisqualified == riderDriverTeam.SortTieBreaker2IsDisqualified &&
                    seedingTieBreaker2CompletedLaps == riderDriverTeam.SortTieBreaker2CompletedLaps &&
                    seedingTieBreaker2CompletedTime == riderDriverTeam.SortTieBreaker2CompletedTime)
                {
                    riderDriverTeam.SortPosition = position;
                }
                else
                {
                    // Opens a group at rank. Keys M, M, N give positions 1, 1, 3.
                    position = rank;
                    riderDriverTeam.SortPosition = position;
                    seedingSecondFastestLapIsDisqualified = riderDriverTeam.SortSecondFastestLapIsDisqualified;
                    seedingSecondFastestLap = riderDriverTeam.SortSecondFastestLap;

                    seedingTieBreaker1IsDisqualified = riderDriverTeam.SortTieBreaker1IsDisqualified;
                    seedingTieBreaker1CompletedLaps = riderDriverTeam.SortTieBreaker1CompletedLaps;
                    seedingTieBreaker1CompletedTime = riderDriverTeam.SortTieBreaker1CompletedTime;

                    seedingTieBreaker2IsDisqualified = riderDriverTeam.SortTieBreaker2IsDisqualified;
                    seedingTieBreaker2CompletedLaps = riderDriverTeam.SortTieBreaker2CompletedLaps;
                    seedingTieBreaker2CompletedTime = riderDriverTeam.SortTieBreaker2CompletedTime;
                }

                // rank counts every entry, which leaves the gap after a tie.
                rank++;
            }

            // Returns the caller's list with SortPosition set on every element.
            return eventSeedingViewModelsInRaceClass;
        }
    }
}
