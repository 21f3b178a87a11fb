/*
 * Works out one entry's main seeding values. CalculateMainSeeding picks a calculator by seeding
 * type. Each calculator shown here reorders the shared list of this entry's round results, marks
 * the rounds it counts with IsBestRound, and fills sort fields and the two result texts. The
 * lap-time measures all go through CalculateMainSeedingLapTimeOfBestRounds, which returns
 * decimal.MaxValue as its no-result value. SetHeatSeedingResults computes nothing new: it copies a
 * display value worked out earlier into the result texts. Because the sorts reassign
 * _eventMainSeedingRoundResultViewModels, code that reads that list afterwards sees the order left
 * by the last calculator that ran.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses
{
    public partial class EventSeedingViewModel : ViewModelBase
    {
        #region Private Methods
        /// <summary>
        /// Fills the sort fields and the result texts the main seeding type ranks on, from the
        /// round results built for this entry. The names the seeding sort and filters use for the
        /// same measure are aliases of the type's first names.
        /// </summary>
        private void CalculateMainSeeding(EventRoundTypePointRule eventRoundTypePointRule, MainSeedingType mainSeedingType, long bestNumberOfQualifyingRounds)
        {
            // No branch returns a value. The outcome is left in this entry's sort fields and
            // result texts, so callers read those fields after this call.
            switch (mainSeedingType)
            {
                case MainSeedingType.Results:
                    CalculateMainSeedingResults(bestNumberOfQualifyingRounds);
                    break;
                case MainSeedingType.FastestLap:
                    // This case and the two Top-consecutive and Top5 cases differ only in the
                    // per-round time they hand to CalculateMainSeedingLapTimeOfBestRounds.
                    CalculateMainSeedingFastestLap(bestNumberOfQualifyingRounds);
                    break;
                case MainSeedingType.Top2Consecutive:
                    CalculateMainSeedingTop2Consecutive(bestNumberOfQualifyingRounds);
                    break;
                case MainSeedingType.Top3Consecutive:
                    CalculateMainSeedingTop3Consecutive(bestNumberOfQualifyingRounds);
                    break;
                case MainSeedingType.Top5Average:
                    CalculateMainSeedingTop5Average(bestNumberOfQualifyingRounds);
                    break;
                case MainSeedingType.SecondFastestLap:
                case MainSeedingType.OnlineRegistrationDatePlusFastestLap:
                    CalculateMainSeedingSecondFastestLap(bestNumberOfQualifyingRounds);
                    break;
                case MainSeedingType.QualPoints:
                case MainSeedingType.QualificationPracticePoints:
                    // Only the point-based calculators receive the event's point rule.
                    // SetHeatSeedingResults treats that rule as possibly null.
                    CalculateMainSeedingQualPoints(eventRoundTypePointRule, bestNumberOfQualifyingRounds);
                    break;
                case MainSeedingType.RacePoints:
                case MainSeedingType.RoundPointsAndFastestSingleLapTime_RanksHigherThenLess:
                    CalculateMainSeedingRacePoints(eventRoundTypePointRule, bestNumberOfQualifyingRounds);
                    break;
                case MainSeedingType.RandomOrder:
                case MainSeedingType.RandomFilledPositions:
                    // From here down, the calculators take no rounds count.
                    CalculateMainSeedingRandomOrder();
                    break;
                case MainSeedingType.PillNumber:
                case MainSeedingType.QualifyingBestQualifyingRoundsConvertedToRacePoints:
                    CalculateMainSeedingPillNumber();
                    break;
                case MainSeedingType.CompletedEventFinalResults:
                case MainSeedingType.EnteredRacePosition:
                case MainSeedingType.PriorEventPosition:
                case MainSeedingType.PriorPosition:
                    CalculateMainSeedingCompletedEventFinalResults();
                    break;
                case MainSeedingType.ActiveSeriesPosition:
                case MainSeedingType.SeriesPosition:
                    CalculateMainSeedingActiveSeriesPosition();
                    break;
                case MainSeedingType.OnlineRegistrationDate:
                    CalculateMainSeedingOnlineRegistrationDate();
                    break;
                default:
                    // Types seeded from outside results (imports, manual, brackets) have nothing
                    // to total here and show no result text.
                    _results = null;
                    _resultsWithDetails = null;
                    break;
            }
        }

        /// <summary>
        /// The best rounds by result (not disqualified, most laps, then least time), their laps and
        /// times combined. The first of them is also kept as the best single round.
        /// </summary>
        private void CalculateMainSeedingResults(long bestNumberOfQualifyingRounds)
        {
            // With no rounds there is no element at index 0 to read. The method returns before
            // touching any field, so the sort fields and result texts keep whatever they held;
            // unlike the lap-time path, they are not cleared.
            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            // The sort keys work as follows. false sorts before true, so rounds that are not
            // disqualified lead. More laps come next, and less time breaks ties. Example: (DQ, 12
            // laps), (11 laps, 300s) and (11 laps, 295s) order as the 295s round, then the 300s
            // round, then the DQ round. The field is reassigned, so later readers see this order.
            _eventMainSeedingRoundResultViewModels = _eventMainSeedingRoundResultViewModels
                .OrderBy(x => x.IsDisqualified)
                .ThenByDescending(x => x.CompletedLaps)
                .ThenBy(x => x.CompletedTime)
                .ToList();

            // After the sort, index 0 is the best round, and only its values feed the
            // fastest-single-round sort fields.
            EventMainSeedingRoundResultViewModel bestRound = _eventMainSeedingRoundResultViewModels[0];
            _sortFastestSingleRoundIsDisqualified = bestRound.IsDisqualified;
            _sortFastestSingleRoundCompletedLaps = bestRound.CompletedLaps;
            _sortFastestSingleRoundCompletedTime = bestRound.CompletedTime;
            _sortFastestSingleRoundIsDidNotStart = bestRound.IsDidNotStart;
            _sortFastestSingleRoundIsFalseStart = bestRound.IsFalseStart;
            _sortFastestSingleRoundIsDidNotFinish = bestRound.IsDidNotFinish;
            _sortFastestSingleRoundTypeOrderNumber = bestRound.Round.TypeOrderNumber;

            // The best round always counts, even when the event counts no rounds.
            List<EventMainSeedingRoundResultViewModel> countedRounds = _eventMainSeedingRoundResultViewModels.Take((int)Math.Max(bestNumberOfQualifyingRounds, 1)).ToList();
            // Take stops at the list length, so counting the best 3 rounds of an entry with only 2
            // rounds sums those 2.
            foreach (EventMainSeedingRoundResultViewModel countedRound in countedRounds)
            {
                // IsBestRound is only ever set to true here. Rounds outside the counted ones are
                // not cleared by this method.
                countedRound.IsBestRound = true;
            }

            // The combined flags are set when any counted round carries them; a did-not-finish
            // counts only when the entry started.
            _sortCombinedTimeIsDisqualified = countedRounds.Any(x => x.IsDisqualified);
            // Did-not-start is the exception to the any-rule: it is set only when every counted
            // round is a did-not-start.
            _sortCombinedTimeIsDidNotStart = countedRounds.All(x => x.IsDidNotStart);
            _sortCombinedTimeIsFalseStart = countedRounds.Any(x => x.IsFalseStart);
            _sortCombinedTimeIsDidNotFinish = countedRounds.Any(x => x.IsDidNotFinish && !x.IsDidNotStart);
            // Example: counted rounds of 11 laps in 295s and 11 laps in 300s give 22 laps in 595s.
            _sortCombinedResultsCompletedLaps = countedRounds.Sum(x => x.CompletedLaps);
            _sortCombinedResultsCompletedTime = countedRounds.Sum(x => x.CompletedTime);

            _results = DisplayHelper.RaceResult(_sortCombinedTimeIsDisqualified, _sortCombinedResultsCompletedLaps, _sortCombinedResultsCompletedTime, _sortCombinedTimeIsDidNotStart, _sortCombinedTimeIsFalseStart, _sortCombinedTimeIsDidNotFinish);
            // The detailed text also lists the counted rounds' TypeOrderNumbers in ranking order,
            // not round order. For example, "3,1" means round 3 beat round 1.
            _resultsWithDetails = DisplayHelper.RaceResult(_sortCombinedTimeIsDisqualified, _sortCombinedResultsCompletedLaps, _sortCombinedResultsCompletedTime, _sortCombinedTimeIsDidNotStart, _sortCombinedTimeIsFalseStart, _sortCombinedTimeIsDidNotFinish, string.Join(",", countedRounds.Select(x => x.Round.TypeOrderNumber)));
        }

        private void CalculateMainSeedingFastestLap(long bestNumberOfQualifyingRounds)
        {
            // The out arguments write straight into this entry's disqualified and did-not-finish
            // sort fields. The rounds-counted output is discarded here and in the Top2 and Top5
            // cases.
            _sortFastestLap = CalculateMainSeedingLapTimeOfBestRounds(x => x.FastestLap, bestNumberOfQualifyingRounds, out _sortFastestLapIsDisqualified, out _sortFastestLapIsDidNotFinish, out _);
        }

        private void CalculateMainSeedingTop2Consecutive(long bestNumberOfQualifyingRounds)
        {
            _sortFastestTop2Consecutive = CalculateMainSeedingLapTimeOfBestRounds(x => x.Top2Consecutive, bestNumberOfQualifyingRounds, out _sortFastestTop2ConsecutiveIsDisqualified, out _sortFastestTop2ConsecutiveIsDidNotFinish, out _);
        }

        private void CalculateMainSeedingTop3Consecutive(long bestNumberOfQualifyingRounds)
        {
            // Top3 is the only measure that keeps the rounds-counted output, in
            // _sortFastestTop3ConsecutiveRoundsCounted.
            _sortFastestTop3Consecutive = CalculateMainSeedingLapTimeOfBestRounds(x => x.Top3Consecutive, bestNumberOfQualifyingRounds, out _sortFastestTop3ConsecutiveIsDisqualified, out _sortFastestTop3ConsecutiveIsDidNotFinish, out _sortFastestTop3ConsecutiveRoundsCounted);
        }

        private void CalculateMainSeedingTop5Average(long bestNumberOfQualifyingRounds)
        {
            _sortFastestTop5Average = CalculateMainSeedingLapTimeOfBestRounds(x => x.Top5Average, bestNumberOfQualifyingRounds, out _sortFastestTop5AverageIsDisqualified, out _sortFastestTop5AverageIsDidNotFinish, out _);
        }

        /// <summary>
        /// The same rule as the second fastest lap: the rounds are ordered not disqualified first,
        /// then by the lap time; the best rounds' times are summed and flagged as best rounds. A
        /// round without that time (decimal.MaxValue), or fewer rounds than counted, gives
        /// decimal.MaxValue, which shows no result and sorts behind every real time.
        /// </summary>
        private decimal CalculateMainSeedingLapTimeOfBestRounds(Func<EventMainSeedingRoundResultViewModel, decimal> lapTime, long bestNumberOfQualifyingRounds, out bool isDisqualified, out bool isDidNotFinish, out long roundsCounted)
        {
            // Outputs and texts are reset first, so every early return leaves clean flags and no
            // result text.
            isDisqualified = false;
            isDidNotFinish = false;
            roundsCounted = 0;
            _results = null;
            _resultsWithDetails = null;

            // No rounds gives the no-result value, with the texts already cleared.
            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return decimal.MaxValue;
            }

            // Clean rounds come before disqualified ones. Within each group, the rounds are
            // ordered by ascending time, with decimal.MaxValue last. This means a disqualified
            // round that has a time still sorts after a clean round that has none.
            _eventMainSeedingRoundResultViewModels = _eventMainSeedingRoundResultViewModels
                .OrderBy(x => x.IsDisqualified)
                .ThenBy(lapTime)
                .ToList();

            // Rounds that have the time at all, best first; the sort puts them ahead of the others.
            roundsCounted = _eventMainSeedingRoundResultViewModels.Count(x => lapTime(x) != decimal.MaxValue);

            // The total needs as many rounds as are counted, and each of the first that many must
            // have the time. Example: counting 2 with fastest laps 20.1, 20.4 and none goes on.
            // Counting 3 of the same rounds hits the missing time and returns decimal.MaxValue.
            if (_eventMainSeedingRoundResultViewModels.Count < bestNumberOfQualifyingRounds
                || _eventMainSeedingRoundResultViewModels.Take((int)bestNumberOfQualifyingRounds).Where(x => lapTime(x) == decimal.MaxValue).Any())
            {
                return decimal.MaxValue;
            }

            // Example: counted laps of 20.1 and 20.4 give a total of 40.5.
            decimal total = 0;
            List<long> bestRounds = new List<long>();
            foreach (EventMainSeedingRoundResultViewModel countedRound in _eventMainSeedingRoundResultViewModels.Take((int)bestNumberOfQualifyingRounds))
            {
                total += lapTime(countedRound);
                bestRounds.Add(countedRound.Round.TypeOrderNumber);
                countedRound.IsBestRound = true;

                // A disqualified round is counted only when there are too few clean rounds to fill
                // the count, since disqualified rounds sort last. Counting one of them flags the
                // whole total.
                if (countedRound.IsDisqualified)
                {
                    isDisqualified = true;
                }

                // A did-not-finish flag counts only when the round was started.
                if (countedRound.IsDidNotFinish && !countedRound.IsDidNotStart)
                {
                    isDidNotFinish = true;
                }
            }

            // This is reached only when the count is zero or negative, because Take then yields no
            // rounds and the loop adds nothing.
            if (bestRounds.Count == 0)
            {
                return decimal.MaxValue;
            }

            // Both texts show the same total. The detailed one appends the counted rounds'
            // TypeOrderNumbers in ranking order in parentheses.
            _results = DisplayHelper.ToSecondsString(total, 3, false, false);
            _resultsWithDetails = $"{DisplayHelper.ToSecondsString(total, 3, false, false)} ({string.Join(",", bestRounds)})";
            // The caller stores the total as the sort value, where lower is better.
            return total;
        }

        /// <summary>
        /// Sets the result texts a heat seeding shows for this entry, from the best results
        /// worked out before. Seedings that copy a round's order or draw at random show none.
        /// </summary>
        private void SetHeatSeedingResults(HeatSeedingType heatSeedingType, EventRoundTypePointRule eventRoundTypePointRule, long bestRoundsCount)
        {
            // Every case reads a property or field already on this model. A null source, or any
            // type that falls to the default branch, leaves the text null.
            switch (heatSeedingType)
            {
                case HeatSeedingType.SeedByFastestTop2Consecutive:
                    _results = Top2ConsecutiveTime;
                    break;
                case HeatSeedingType.SeedByFastestTop3Consecutive:
                    _results = Top3ConsecutiveTime;
                    break;
                case HeatSeedingType.SeedByFastestTop5Average:
                    _results = Top5AverageTime;
                    break;
                case HeatSeedingType.SeedByFastestLapsTime:
                case HeatSeedingType.DuplicateRoundStartByBestQualifyingRoundLapsTime:
                    // Duplicating a round's start by best qualifying round shows the same
                    // single-round result as seeding by laps and time.
                    _results = FastestSingleRound;
                    break;
                case HeatSeedingType.SeedByFastestLap:
                    _results = FastestSingleLap;
                    break;
                case HeatSeedingType.SeedByBestSinglePointTieBreakerLapsTimeOfThatRound:
                case HeatSeedingType.SeedByBestSinglePointTieBreakerSingleBestLapsTime:
                case HeatSeedingType.SeedByBestSinglePointTieBreakerMostWinsInHighestPosition:
                    // Points come from the event's point rule; without one no points were worked out.
                    _results = eventRoundTypePointRule != null ? BestPointsInRound : null;
                    break;
                case HeatSeedingType.SeedByTotalPoints:
                case HeatSeedingType.SeedByTotalPointsTieBreakerBestSinglePointThenBestSeedingTop3Consecutive:
                case HeatSeedingType.SeedByTotalPointsTieBreakerBestSinglePointThenBestSeedingTop5Average:
                    // Total-points seedings show nothing without a point rule, just as the
                    // best-single-point ones above do.
                    _results = eventRoundTypePointRule != null ? TotalPoints : null;
                    break;
                case HeatSeedingType.SeedByBestTotalPointsTieBreakerFastestTop3Consecutive:
                case HeatSeedingType.SeedByBestTotalPointsTieBreakerBestCombinedLapsTime:
                case HeatSeedingType.SeedByBestTotalPointsTieBreakerIFMARAllClasses:
                    // The best rounds total, e.g. "10 [3,5,2]" for the best 3 rounds.
                    _results = eventRoundTypePointRule != null && bestRoundsCount > 0 ? BestPointsInRounds : null;
                    break;
                case HeatSeedingType.PermanentNumber:
                    _results = PermanentNumber;
                    break;
                case HeatSeedingType.DriverAbility:
                    _results = DriverAbility.ToString();
                    break;
                case HeatSeedingType.PillNumber:
                    // An entry without a pill number shows no text.
                    _results = PillNumber?.ToString();
                    break;
                case HeatSeedingType.CompletedEventFinalResults:
                case HeatSeedingType.ActiveSeriesPosition:
                    // An entry with no prior position shows no text; completed-event and series
                    // seedings both read the same prior position.
                    _results = _priorPosition?.ToString();
                    break;
                case HeatSeedingType.OnlineRegistrationDate:
                    // The date uses the global date format. A registration with no online date
                    // shows no text.
                    _results = _eventRegistration.OnlineRegisteredDateTime?.ToString(ScoringEngineGlobal.DateTimeFormatString);
                    break;
                case HeatSeedingType.LocalRegistrationDate:
                    _results = _eventRegistration.LocalRegisteredDateTime?.ToString(ScoringEngineGlobal.DateTimeFormatString);
                    break;
                case HeatSeedingType.FENNELIXFormulaGradeDriverAbility:
                    // When a grade is present, the text is the grade, a space, then the driver
                    // ability; otherwise it is the ability alone.
                    _results = FENNELIXFormulaGrade.HasValue ? FENNELIXFormulaGrade.Value + " " + DriverAbility : DriverAbility.ToString();
                    break;
                case HeatSeedingType.FENNELIXDriverRanking:
                    _results = FENNELIXDriverRanking?.ToString();
                    break;
                default:
                    _results = null;
                    break;
            }

            // Heat seedings have no separate detailed text, so both texts are equal once this
            // method returns.
            _resultsWithDetails = _results;
        }
        #endregion
    }
}
