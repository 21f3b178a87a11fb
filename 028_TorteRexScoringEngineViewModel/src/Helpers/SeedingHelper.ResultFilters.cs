/*
 * Splits a list of seeding entries into the ones the chosen heat seeding method can rank and the
 * ones it cannot, in two separate filters. FilterOutNullEventSeedingResults drops entries that
 * have no usable value for that method's sort key, either a null field or a marker value standing
 * for "no result". FilterOutDNFEventSeedingResults drops entries carrying that method's
 * did-not-finish flag. Each filter returns the kept entries and passes the removed ones back
 * through its out parameter, so both groups stay available to the caller.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
        /// <summary>
        /// Picks the predicate for the sort key that heatSeedingType uses, collects the matching
        /// entries into the out list, then returns everything else. For example, under
        /// Top2ConsecutiveLapsTime an entry with SortTop2ConsecutiveTimeRoundTypeOrderNumber = 1
        /// and SortTop2ConsecutiveTime = decimal.MaxValue is removed. An entry whose order number
        /// is null is removed whatever its time.
        /// </summary>
        private static List<Helpers.SeedingHelperClasses.EventSeedingViewModel> FilterOutNullEventSeedingResults(List<Helpers.SeedingHelperClasses.EventSeedingViewModel> eventSeedingViewModels, HeatSeedingType heatSeedingType, out List<Helpers.SeedingHelperClasses.EventSeedingViewModel> filteredOutEventSeedingViewModels)
        {
            switch (heatSeedingType)
            {
                    // In the consecutive, average and fastest-lap time cases an entry is missing
                    // when its round order number is null or its time is decimal.MaxValue, so
                    // MaxValue acts as the "no time" marker for these keys.
                    case HeatSeedingType.Top2ConsecutiveLapsTime:
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => !x.SortTop2ConsecutiveTimeRoundTypeOrderNumber.HasValue || x.SortTop2ConsecutiveTime == decimal.MaxValue).ToList();
                    break;

                    case HeatSeedingType.Top3ConsecutiveLapsTime:
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => !x.SortTop3ConsecutiveTimeRoundTypeOrderNumber.HasValue || x.SortTop3ConsecutiveTime == decimal.MaxValue).ToList();
                    break;

                    case HeatSeedingType.Top5AverageLapsTime:
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => !x.SortTop5AverageTimeRoundTypeOrderNumber.HasValue || x.SortTop5AverageTime == decimal.MaxValue).ToList();
                    break;

                    case HeatSeedingType.FastestSingleRoundLaps:
                        // Here the marker is zero laps together with zero time, and both must
                        // hold. An entry with 0 laps but a time of 12.5 is kept, as is one with 3
                        // laps and zero time.
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => !x.SortFastestSingleRoundTypeOrderNumber.HasValue || (x.SortFastestSingleRoundCompletedLaps == 0 && x.SortFastestSingleRoundCompletedTime == decimal.Zero)).ToList();
                        break;

                    case HeatSeedingType.FastestSingleRoundLapsTime:
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => !x.SortFastestSingleLapRoundTypeOrderNumber.HasValue || x.SortFastestSingleLapTime == decimal.MaxValue).ToList();
                    break;

                    case HeatSeedingType.BestPointsInRoundAverageLapsTime:
                        // Points-in-round methods test only whether SortBestPointsInRound is null.
                        // No marker value is checked, so a stored score of 0 still counts as a
                        // result.
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortBestPointsInRound.HasValue == false).ToList();
                        break;

                    case HeatSeedingType.BestPointsInRoundRandom:
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortBestPointsInRound.HasValue == false).ToList();
                        break;

                    // These four methods share the single-round best-points key, so they all use
                    // the same null check.
                    case HeatSeedingType.BestPointsInRoundLevel:
                    case HeatSeedingType.SeedByBestSinglePointTieBreakerLapsTimeOfThatRound:
                    case HeatSeedingType.SeedByBestSinglePointTieBreakerSingleBestLapsTime:
                    case HeatSeedingType.SeedByBestSinglePointTieBreakerMostWinsInHighestPosition:
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortBestPointsInRound.HasValue == false).ToList();
                        break;

                    case HeatSeedingType.TotalPointsLaps:
                        // For TotalPointsLaps the "no result" marker is decimal.MinValue.
                        // TotalPointsLapsTime below uses decimal.MaxValue instead, so an entry
                        // holding one marker is not removed under the other method.
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortTotalPoints == decimal.MinValue).ToList();
                        break;

                    case HeatSeedingType.TotalPointsLapsTime:
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortTotalPoints == decimal.MaxValue).ToList();
                        break;

                    case HeatSeedingType.TotalBestPointsInRoundsLevel:
                        // The total-best-points methods, including the four grouped further down,
                        // test only whether SortBestPointsInRounds is null.
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortBestPointsInRounds.HasValue == false).ToList();
                        break;

                    case HeatSeedingType.TotalBestPointsInRoundsLaps:
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortBestPointsInRounds.HasValue == false).ToList();
                        break;

                    case HeatSeedingType.TotalBestPointsInRoundsLevelTwo:
                    case HeatSeedingType.SeedByBestTotalPointsTieBreakerFastestTop3Consecutive:
                    case HeatSeedingType.SeedByBestTotalPointsTieBreakerBestCombinedLapsTime:
                    case HeatSeedingType.SeedByBestTotalPointsTieBreakerIFMARAllClasses:
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortBestPointsInRounds.HasValue == false).ToList();
                        break;

                    case HeatSeedingType.EliminationRace:
                        // Elimination races share the TotalPointsLapsTime rule: SortTotalPoints
                        // equal to decimal.MaxValue marks an entry with no result.
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortTotalPoints == decimal.MaxValue).ToList();
                        break;

                    case HeatSeedingType.LCQ:
                        // Both LCQ methods seed from the earlier finishing position, so an entry
                        // with no PriorPosition cannot be placed.
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.PriorPosition.HasValue == false).ToList();
                        break;

                    case HeatSeedingType.LCQLevel:
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.PriorPosition.HasValue == false).ToList();
                        break;

                    case HeatSeedingType.QualifyingRound:
                        // QualifyingRound depends on the online registration time, while
                        // TotalRegistrationTime below depends on the local registration time. An
                        // entry can have one of these times without the other.
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.OnlineRegistrationDateTime.HasValue == false).ToList();
                        break;

                    case HeatSeedingType.TotalRegistrationTime:
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.LocalRegisteredDateTime.HasValue == false).ToList();
                        break;

                    case HeatSeedingType.FENNELIXFormula:
                        // The two FENNELIX methods each need their own value: the formula grade
                        // here and the driver ranking in the next case.
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.FENNELIXFormulaGrade.HasValue == false).ToList();
                        break;

                    case HeatSeedingType.FENNELIXFormulaDriverRanking:
                        filteredOutEventSeedingViewModels = eventSeedingViewModels.Where(x => x.FENNELIXDriverRanking.HasValue == false).ToList();
                        break;

                    default:
                    // Any method not listed removes nothing, so the full input comes back and the
                    // out list is empty rather than null.
                    filteredOutEventSeedingViewModels = new List<SeedingHelperClasses.EventSeedingViewModel>();
                        break;
            }

            // Except performs a set difference with the entry type's default equality comparer,
            // and it also removes repeated entries from the result. For example, input [A, B, A]
            // with B filtered out returns [A]. Kept entries stay in the order of their first
            // appearance.
            return eventSeedingViewModels.Except(filteredOutEventSeedingViewModels).ToList();
        }

        /// <summary>
        /// Works the same way as the null filter, but tests the did-not-finish flag tied to the
        /// method's sort key. An entry can be flagged for one metric and not for another, so the
        /// same entry may be kept under one method and removed under another.
        /// </summary>
        private static List<Helpers.SeedingHelperClasses.EventSeedingViewModel> FilterOutDNFEventSeedingResults(List<Helpers.SeedingHelperClasses.EventSeedingViewModel> eventSeedingViewModels, HeatSeedingType heatSeedingType, out List<Helpers.SeedingHelperClasses.EventSeedingViewModel> filteredOutIsDidNotFinishEventSeedingViewModels)
        {
            switch (heatSeedingType)
            {
                // Each time-based method reads its own flag. An entry marked did-not-finish for
                // the top-2 consecutive time can still be seeded by top-3 consecutive time or by
                // fastest lap.
                case HeatSeedingType.Top2ConsecutiveLapsTime:
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortTop2ConsecutiveIsDidNotFinish).ToList();
                    break;

                case HeatSeedingType.Top3ConsecutiveLapsTime:
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortTop3ConsecutiveIsDidNotFinish).ToList();
                    break;

                case HeatSeedingType.Top5AverageLapsTime:
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortTop5AverageIsDidNotFinish).ToList();
                    break;

                case HeatSeedingType.FastestSingleRoundLaps:
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortFastestSingleRoundIsDidNotFinish).ToList();
                    break;

                case HeatSeedingType.FastestSingleRoundLapsTime:
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortFastestSingleLapIsDidNotFinish).ToList();
                    break;

                // All best-points-in-round methods, including the four grouped below, share
                // SortBestPointsInRoundIsDidNotFinish.
                case HeatSeedingType.BestPointsInRoundAverageLapsTime:
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortBestPointsInRoundIsDidNotFinish).ToList();
                    break;

                case HeatSeedingType.BestPointsInRoundRandom:
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortBestPointsInRoundIsDidNotFinish).ToList();
                    break;

                case HeatSeedingType.BestPointsInRoundLevel:
                case HeatSeedingType.SeedByBestSinglePointTieBreakerLapsTimeOfThatRound:
                case HeatSeedingType.SeedByBestSinglePointTieBreakerSingleBestLapsTime:
                case HeatSeedingType.SeedByBestSinglePointTieBreakerMostWinsInHighestPosition:
                    filteredOutIsDidNotFinishEventSeedingViewModels = eventSeedingViewModels.Where(x => x.SortBestPointsInRoundIsDidNotFinish).ToList();
                    break;

                case HeatSeedingType.TotalPointsLaps:
                    // Total-points, total-best-points and elimination methods check no flag here,
                    // so every entry passes this filter and only the null filter can exclude one.
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<SeedingHelperClasses.EventSeedingViewModel>();
                    break;

                case HeatSeedingType.TotalPointsLapsTime:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<SeedingHelperClasses.EventSeedingViewModel>();
                    break;

                case HeatSeedingType.TotalBestPointsInRoundsLevel:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<SeedingHelperClasses.EventSeedingViewModel>();
                    break;

                case HeatSeedingType.TotalBestPointsInRoundsLaps:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<SeedingHelperClasses.EventSeedingViewModel>();
                    break;

                case HeatSeedingType.TotalBestPointsInRoundsLevelTwo:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<SeedingHelperClasses.EventSeedingViewModel>();
                    break;

                case HeatSeedingType.EliminationRace:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<SeedingHelperClasses.EventSeedingViewModel>();
                    break;

                // Methods without a flag check here, including the LCQ, registration and FENNELIX
                // methods, keep every entry.
                default:
                    filteredOutIsDidNotFinishEventSeedingViewModels = new List<SeedingHelperClasses.EventSeedingViewModel>();
                    break;
            }

            // The same Except rules apply as in the null filter. Duplicates are removed and the
            // result follows first-appearance order, even when the out list is empty.
            return eventSeedingViewModels.Except(filteredOutIsDidNotFinishEventSeedingViewModels).ToList();
        }
    }
}
