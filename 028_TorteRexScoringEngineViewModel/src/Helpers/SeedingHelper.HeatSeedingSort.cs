/*
 * Orders a list of event seeding entries by the sort keys that belong to a chosen heat seeding
 * type, so that later seeding steps can use the list position as rank. Each branch chains LINQ
 * orderings from a primary key through tie-breakers. The ordering is stable, so entries that tie
 * on every key keep their input order.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
        #region Private Methods
        /// <summary>
        /// The incrementMultiplier scales only the points keys, which sets their direction. For
        /// example, points 10, 7 and 12 with a multiplier of -1 give keys -10, -7 and -12, so the
        /// order is 12, 10, 7. A multiplier of 1 puts the lowest points first.
        /// </summary>
        private static List<EventSeedingViewModel> SortEventSeedingViewModelsByHeatSeedingType(List<EventSeedingViewModel> eventSeedingViewModels, HeatSeedingType heatSeedingType, int incrementMultiplier)
        {
            switch (heatSeedingType)
            {
                case HeatSeedingType.Top2Consecutive:
                    // The disqualified flags are booleans, and false sorts before true, so entries
                    // without the flag set come ahead of all flagged ones before time is compared.
                    return eventSeedingViewModels.OrderBy(x => x.SortTop2ConsecutiveIsDisqualified).ThenBy(x => x.SortTop2ConsecutiveTime).ToList();
                case HeatSeedingType.Top3Consecutive:
                    return eventSeedingViewModels.OrderBy(x => x.SortTop3ConsecutiveIsDisqualified).ThenBy(x => x.SortTop3ConsecutiveTime).ToList();
                case HeatSeedingType.Top5Average:
                    return eventSeedingViewModels.OrderBy(x => x.SortTop5AverageIsDisqualified).ThenBy(x => x.SortTop5AverageTime).ToList();
                case HeatSeedingType.FastestSingleRound:
                    // Within the same flag group, more completed laps rank first, and the
                    // completed time only decides between entries with equal laps.
                    return eventSeedingViewModels.OrderBy(x => x.SortFastestSingleRoundIsDisqualified).ThenByDescending(x => x.SortFastestSingleRoundCompletedLaps).ThenBy(x => x.SortFastestSingleRoundCompletedTime).ToList();
                case HeatSeedingType.FastestSingleLap:
                    return eventSeedingViewModels.OrderBy(x => x.SortFastestSingleLapIsDisqualified).ThenBy(x => x.SortFastestSingleLapTime).ToList();
                case HeatSeedingType.BestPointsInRound:
                case HeatSeedingType.SeedByBestSinglePointTieBreakerSingleBestLapsTime:
                    // After points, ties go to the first tie-breaker: its flag, then more laps,
                    // then lower time.
                    return eventSeedingViewModels.OrderBy(x => x.SortBestPointsInRound * incrementMultiplier).ThenBy(x => x.SortTieBreaker1IsDisqualified).ThenByDescending(x => x.SortTieBreaker1CompletedLaps).ThenBy(x => x.SortTieBreaker1CompletedTime).ToList();
                case HeatSeedingType.BestPointsInRoundPlusNext:
                    return eventSeedingViewModels.OrderBy(x => x.SortBestPointsInRound * incrementMultiplier).ThenBy(x => x.SortTieBreaker1IsDisqualified).ThenByDescending(x => x.SortTieBreaker1CompletedLaps).ThenBy(x => x.SortTieBreaker1CompletedTime).ToList();
                case HeatSeedingType.BestPointsInRoundThenPositionCount:
                    // The position count list is compared in descending order, so its comparer
                    // decides how two lists tie.
                    return eventSeedingViewModels.OrderBy(x => x.SortBestPointsInRound * incrementMultiplier).ThenByDescending(x => x.SortPositionCountList).ToList();
                case HeatSeedingType.TotalPoints:
                    return eventSeedingViewModels.OrderBy(x => x.SortTotalPoints * incrementMultiplier).ToList();
                case HeatSeedingType.TotalPointsThenBestPointsInRoundThenTop3Consecutive:
                    // The Top3Consecutive and Top5Average variants below differ only in the third
                    // key. Both points keys are scaled by the same multiplier.
                    return eventSeedingViewModels.OrderBy(x => x.SortTotalPoints * incrementMultiplier).ThenBy(x => x.SortBestPointsInRound * incrementMultiplier).ThenBy(x => x.SortTieBreaker1SeedingTop3Consecutive).ToList();
                case HeatSeedingType.TotalPointsThenBestPointsInRoundThenTop5Average:
                    return eventSeedingViewModels.OrderBy(x => x.SortTotalPoints * incrementMultiplier).ThenBy(x => x.SortBestPointsInRound * incrementMultiplier).ThenBy(x => x.SortTieBreaker1SeedingTop5Average).ToList();
                case HeatSeedingType.BestPointsInRoundsThenTop3Consecutive:
                    return eventSeedingViewModels.OrderBy(x => x.SortBestPointsInRounds * incrementMultiplier).ThenBy(x => x.SortFastestTop3Consecutive).ToList();
                case HeatSeedingType.BestPointsInRounds:
                    return eventSeedingViewModels.OrderBy(x => x.SortBestPointsInRounds * incrementMultiplier).ThenBy(x => x.SortTieBreaker1IsDisqualified).ThenByDescending(x => x.SortTieBreaker1CompletedLaps).ThenBy(x => x.SortTieBreaker1CompletedTime).ToList();
                case HeatSeedingType.BestPointsInRoundsThenBestPointList:
                    // This is the longest chain. The best point list is compared in ascending
                    // order, and then two tie-breaker groups apply in turn, each as flag,
                    // descending laps, then time.
                    return eventSeedingViewModels.OrderBy(x => x.SortBestPointsInRounds * incrementMultiplier).ThenBy(x => x.SortBestPointList).ThenBy(x => x.SortTieBreaker1IsDisqualified).ThenByDescending(x => x.SortTieBreaker1CompletedLaps).ThenBy(x => x.SortTieBreaker1CompletedTime).ThenBy(x => x.SortTieBreaker2IsDisqualified).ThenByDescending(x => x.SortTieBreaker2CompletedLaps).ThenBy(x => x.SortTieBreaker2CompletedTime).ToList();
                case HeatSeedingType.GroupRanking:
                case HeatSeedingType.Laps:
                case HeatSeedingType.Points:
                case HeatSeedingType.TimeDifference:
                case HeatSeedingType.WanabeLaps:
                case HeatSeedingType.WanabeTime:
                    // These types return the caller's own list instance unsorted, while the other
                    // branches build a new list with ToList. Changes made to the result here reach
                    // the input list.
                    return eventSeedingViewModels;
                case HeatSeedingType.PermanentNumber:
                    return eventSeedingViewModels.OrderBy(x => x.SortPermanentNumber).ToList();
                case HeatSeedingType.DriverAbility:
                    // Higher driver ability comes first, and the random seed orders entries with
                    // equal ability.
                    return eventSeedingViewModels.OrderByDescending(x => x.DriverAbility).ThenBy(x => x.SortRandomSeed).ToList();
                case HeatSeedingType.PillNumber:
                    // HasValue sorted descending puts entries that have a pill number ahead of
                    // those without one, and those numbers are then ascending.
                    return eventSeedingViewModels.OrderByDescending(x => x.PillNumber.HasValue).ThenBy(x => x.PillNumber).ThenBy(x => x.SortRandomSeed).ToList();
                case HeatSeedingType.PriorPosition:
                case HeatSeedingType.ActiveSeriesPosition:
                    // Both position types share the same ascending prior-position key.
                    return eventSeedingViewModels.OrderBy(x => x.PriorPosition).ToList();
                case HeatSeedingType.OnlineRegistration:
                    return eventSeedingViewModels.OrderBy(x => x.OnlineRegistrationDateTime).ToList();
                case HeatSeedingType.LocalRegistration:
                    return eventSeedingViewModels.OrderBy(x => x.LocalRegisteredDateTime).ToList();
                case HeatSeedingType.FENNELIXFormulaGrade:
                    // Sorting on the null test puts entries with a grade before those without one.
                    // Driver ability, highest first, breaks ties between equal grades.
                    return eventSeedingViewModels.OrderBy(x => x.FENNELIXFormulaGrade == null).ThenBy(x => x.FENNELIXFormulaGrade).ThenByDescending(x => x.DriverAbility).ToList();
                case HeatSeedingType.FENNELIXDriverRanking:
                    return eventSeedingViewModels.OrderBy(x => x.FENNELIXDriverRanking == null).ThenBy(x => x.FENNELIXDriverRanking).ToList();
                default:
                    // Any unrecognised type falls through to here, which also returns the input
                    // instance unchanged.
                    return eventSeedingViewModels;
            }
        }
        #endregion
    }
}
