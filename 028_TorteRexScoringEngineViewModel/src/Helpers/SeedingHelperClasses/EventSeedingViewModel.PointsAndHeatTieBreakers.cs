/*
 * Computes each registration's seeding result text and tie-breaker values on shared instance
 * fields. The main-seeding methods reorder the per-round result list in place, flag the best
 * rounds with IsBestRound, and write _results and _resultsWithDetails. The heat tie-breaker
 * methods copy a chosen race entry or earlier computed _sort* values into the _sortTieBreaker1/2
 * fields and build _tieBreakerDisplay. Several methods only read fields such as
 * _sortBestPointsInRound, _sortFastestSingleRound*, _sortFastestTop3Consecutive, BestPointsInRound
 * and _priorPosition, so those must be filled before these methods run.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Enums;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses
{
    public partial class EventSeedingViewModel : ViewModelBase
    {
        /// <summary>
        /// Ranks the registration's main-seeding rounds by points, marks the first
        /// bestNumberOfQualifyingRounds as best, and sums their points. Example: ascending rule,
        /// points 3, 1 and 5, best count 2: order becomes 1, 3, 5, the first two are best, and the
        /// total is 4.
        /// </summary>
        private void CalculateMainSeedingQualPoints(EventRoundTypePointRule eventRoundTypePointRule, long bestNumberOfQualifyingRounds)
        {
            // With no rounds the method returns at once, so _sortTotalPoints, _results and
            // _resultsWithDetails keep whatever they held before the call.
            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            // OrderBy is always ascending, so a descending rule negates the points instead.
            // Example: points 10 and 7 become -10 and -7, which puts 10 first.
            var incrementMultiplier = eventRoundTypePointRule.SortType == SortType.Ascending ? 1 : -1;

            // Ties on points go to non-disqualified rounds first (false sorts before true), then
            // to more completed laps, then to less completed time. The field is reassigned, so the
            // list keeps this order after the call.
            _eventMainSeedingRoundResultViewModels = _eventMainSeedingRoundResultViewModels
                .OrderBy(x => x.Points * incrementMultiplier)
                .ThenBy(x => x.IsDisqualified)
                .ThenByDescending(x => x.CompletedLaps)
                .ThenBy(x => x.CompletedTime)
                .ToList();

            var i = 0;
            _sortTotalPoints = 0;
            var bestRounds = new List<long>();

            foreach (var eventMainSeedingRoundResultViewModel in _eventMainSeedingRoundResultViewModels.ToArray())
            {
                i++;
                // Rounds are counted in ranked order. A best count of zero or less marks no round
                // as best and leaves the total at 0.
                if (i <= bestNumberOfQualifyingRounds)
                {
                    bestRounds.Add(eventMainSeedingRoundResultViewModel.Round.TypeOrderNumber);
                    eventMainSeedingRoundResultViewModel.IsBestRound = true;
                    _sortTotalPoints += eventMainSeedingRoundResultViewModel.Points;
                }
                else
                {
                    eventMainSeedingRoundResultViewModel.IsBestRound = false;
                }
            }

            _results = _sortTotalPoints.ToString();
            // The detail text is the total followed by the best rounds' type order numbers in
            // ranked order, not round order. Example: total 4 from rounds 3 and 1 gives "4 (3,1) "
            // with a trailing space; with no best rounds it is "0 () ".
            _resultsWithDetails = _sortTotalPoints.ToString() + " (";

            for (int j = 0; j < bestRounds.Count; j++)
            {
                _resultsWithDetails += bestRounds[j];
                if (j != bestRounds.Count - 1)
                {
                    _resultsWithDetails += ",";
                }
            }

            _resultsWithDetails += ") ";
        }

        /// <summary>
        /// Uses the same ranking, best-round marking, point total and text format as
        /// CalculateMainSeedingQualPoints, so a change to one usually needs the same change to the
        /// other.
        /// </summary>
        private void CalculateMainSeedingRacePoints(EventRoundTypePointRule eventRoundTypePointRule, long bestNumberOfQualifyingRounds)
        {
            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            // Negating the points lets the single ascending OrderBy give a descending ranking when
            // the rule asks for one.
            var incrementMultiplier = eventRoundTypePointRule.SortType == SortType.Ascending ? 1 : -1;

            _eventMainSeedingRoundResultViewModels = _eventMainSeedingRoundResultViewModels
                .OrderBy(x => x.Points * incrementMultiplier)
                .ThenBy(x => x.IsDisqualified)
                .ThenByDescending(x => x.CompletedLaps)
                .ThenBy(x => x.CompletedTime)
                .ToList();

            var i = 0;
            // The total is reset before summing because the field holds the previous call's value.
            _sortTotalPoints = 0;
            var bestRounds = new List<long>();

            foreach (var roundResultViewModel in _eventMainSeedingRoundResultViewModels.ToArray())
            {
                i++;
                if (i <= bestNumberOfQualifyingRounds)
                {
                    bestRounds.Add(roundResultViewModel.Round.TypeOrderNumber);
                    roundResultViewModel.IsBestRound = true;
                    _sortTotalPoints += roundResultViewModel.Points;
                }
                else
                {
                    roundResultViewModel.IsBestRound = false;
                }
            }

            _results = _sortTotalPoints.ToString();
            _resultsWithDetails = _sortTotalPoints.ToString() + " (";

            for (int j = 0; j < bestRounds.Count; j++)
            {
                _resultsWithDetails += bestRounds[j];
                if (j != bestRounds.Count - 1)
                {
                    _resultsWithDetails += ",";
                }
            }

            _resultsWithDetails += ") ";
        }

        /// <summary>
        /// Random-order seeding has no value to show, so both result strings are cleared.
        /// </summary>
        private void CalculateMainSeedingRandomOrder()
        {
            _results = null;
            _resultsWithDetails = null;
        }

        private void CalculateMainSeedingPillNumber()
        {
            // If _priorPosition is null, both strings become null through the null-conditional
            // call.
            _results = _priorPosition?.ToString();
            _resultsWithDetails = _priorPosition?.ToString();
        }

        private void CalculateMainSeedingCompletedEventFinalResults()
        {
            // Shows the same _priorPosition value as pill-number seeding; it only reads the field
            // and does not work it out.
            _results = _priorPosition?.ToString();
            _resultsWithDetails = _priorPosition?.ToString();
        }

        private void CalculateMainSeedingActiveSeriesPosition()
        {
            // Like the two methods above, this depends on _priorPosition being set for the active
            // series position beforehand.
            _results = _priorPosition?.ToString();
            _resultsWithDetails = _priorPosition?.ToString();
        }

        private void CalculateMainSeedingOnlineRegistrationDate()
        {
            // A registration with no online registration date yields null for both strings.
            // Otherwise the date is formatted with the shared global format string.
            _results = _eventRegistration.OnlineRegisteredDateTime?.ToString(ScoringEngineGlobal.DateTimeFormatString);
            _resultsWithDetails = _eventRegistration.OnlineRegisteredDateTime?.ToString(ScoringEngineGlobal.DateTimeFormatString);
        }

        /// <summary>
        /// Sums the second fastest laps of the best-ranked rounds. decimal.MaxValue stands for "no
        /// valid result", so the display strings end up null in that case.
        /// </summary>
        private void CalculateMainSeedingSecondFastestLap(long bestNumberOfQualifyingRounds)
        {
            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            // Non-disqualified rounds come first, then the lowest second fastest lap. There is no
            // lap or time tie-break here.
            _eventMainSeedingRoundResultViewModels = _eventMainSeedingRoundResultViewModels
                .OrderBy(x => x.IsDisqualified)
                .ThenBy(x => x.SecondFastestLap)
                .ToList();
            // The status flags are cleared before the loop, so they only reflect the rounds
            // counted in this call.
            _sortSecondFastestLapIsDisqualified = false;
            _sortSecondFastestLapIsDidNotFinish = false;

            // The sentinel is used when there are fewer rounds than the required count, or when
            // any of the first N rounds has no second fastest lap (MaxValue). Example: best count
            // 2 with lap values 20.1 and MaxValue gives MaxValue rather than an overflowing sum.
            if (_eventMainSeedingRoundResultViewModels.Count < bestNumberOfQualifyingRounds
                || _eventMainSeedingRoundResultViewModels.Take((int)bestNumberOfQualifyingRounds).Where(x => x.SecondFastestLap == decimal.MaxValue).Any())
            {
                _sortSecondFastestLap = decimal.MaxValue;
            }
            else
            {
                _sortSecondFastestLap = 0;
                // Here every one of the first N rounds has a real lap value, so the sum stays
                // finite. Example: 20.1 plus 20.4 gives 40.5.
                for (int i = 0; i < bestNumberOfQualifyingRounds; i++)
                {
                    if (_eventMainSeedingRoundResultViewModels.Count > i)
                    {
                        _sortSecondFastestLap += _eventMainSeedingRoundResultViewModels[i].SecondFastestLap;

                        if (_resultsWithDetails == null)
                        {
                            _resultsWithDetails = _eventMainSeedingRoundResultViewModels[i].Round.TypeOrderNumber.ToString();
                        }
                        else
                        {
                            _resultsWithDetails = _resultsWithDetails + "," + _eventMainSeedingRoundResultViewModels[i].Round.TypeOrderNumber.ToString();
                        }

                        _eventMainSeedingRoundResultViewModels[i].IsBestRound = true;

                        // If any counted round was disqualified, the combined result is marked
                        // disqualified.
                        if (_eventMainSeedingRoundResultViewModels[i].IsDisqualified)
                        {
                            _sortSecondFastestLapIsDisqualified = true;
                        }

                        // A round counts as did-not-finish only when the entry also started. A
                        // did-not-start round is not treated as did-not-finish.
                        if (_eventMainSeedingRoundResultViewModels[i].IsDidNotFinish && !_eventMainSeedingRoundResultViewModels[i].IsDidNotStart)
                        {
                            _sortSecondFastestLapIsDidNotFinish = true;
                        }
                    }
                }
            }

            // Both strings are overwritten in each branch, so any text built in the loop above
            // does not survive.
            if (_sortSecondFastestLap == decimal.MaxValue)
            {
                _results = null;
                _resultsWithDetails = null;
            }
            else
            {
                _results = DisplayHelper.ToSecondsString(_sortSecondFastestLap, 3, false, false);
                // The detail listing names only the type order number of the first-ranked round,
                // even when several rounds were summed.
                _resultsWithDetails = $"{DisplayHelper.ToSecondsString(_sortSecondFastestLap, 3, false, false)} {DisplayHelper.RoundTypeOrderNumberListing(_eventMainSeedingRoundResultViewModels[0].Round.TypeOrderNumber)}";
            }
        }

        /// <summary>
        /// Picks, from the _raceEntries field, the entries whose points equal
        /// _sortBestPointsInRound. Among those it takes the one with the most laps and then the
        /// least time, and copies its result into the tie-breaker 1 fields. The rounds and races
        /// lists are used to look up its round number. The raceEntries parameter is not read.
        /// </summary>
        private void CalculateHeatSeedingTieBreakersResultOfBestQualPointRound(List<Round> rounds, List<Race> races, List<RaceEntry> raceEntries)
        {
            var fastestRoundWithBestQualPointsRaceEntryList = _raceEntries
                .Where(x => x.Points == _sortBestPointsInRound)
                .ToList();

            // When no entry matches, the tie-breaker 1 fields keep their earlier values and the
            // display below is built from them.
            if (fastestRoundWithBestQualPointsRaceEntryList.Count > 0)
            {
                var fastestRoundWithBestQualPointsRaceEntry = fastestRoundWithBestQualPointsRaceEntryList
                    .OrderByDescending(x => x.CompletedLaps)
                    .ThenBy(x => x.CompletedTime)
                    .First();
                _sortTieBreaker1IsDisqualified = fastestRoundWithBestQualPointsRaceEntry.IsDisqualified;
                _sortTieBreaker1CompletedLaps = fastestRoundWithBestQualPointsRaceEntry.CompletedLaps;
                _sortTieBreaker1CompletedTime = fastestRoundWithBestQualPointsRaceEntry.CompletedTime;
                _sortTieBreaker1IsDidNotStart = fastestRoundWithBestQualPointsRaceEntry.IsDidNotStart;
                _sortTieBreaker1IsFalseStart = fastestRoundWithBestQualPointsRaceEntry.IsFalseStart;
                _sortTieBreaker1IsDidNotFinish = fastestRoundWithBestQualPointsRaceEntry.IsDidNotFinish;

                // First() throws if the entry's RaceLID has no race in races, or the race's
                // RoundLID has no round in rounds, so both lists must contain the entry's race and
                // round.
                var race = races
                    .Where(x => x.LID == fastestRoundWithBestQualPointsRaceEntry.RaceLID)
                    .First();

                var round = rounds
                    .Where(x => x.LID == race.RoundLID)
                    .First();
                _sortTieBreaker1RoundTypeOrderNumber = round.TypeOrderNumber;
            }

            _tieBreakerDisplay = DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified,
                                                        _sortTieBreaker1CompletedLaps,
                                                        _sortTieBreaker1CompletedTime,
                                                        _sortTieBreaker1IsDidNotStart,
                                                        _sortTieBreaker1IsFalseStart,
                                                        _sortTieBreaker1IsDidNotFinish,
                                                        DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber));
        }

        /// <summary>
        /// Copies the fastest single round that was worked out earlier into the tie-breaker 1
        /// fields, so it sorts and displays the same way as the other tie-breakers.
        /// </summary>
        private void CalculateHeatSeedingTieBreakersFastestSingleRound()
        {
            _sortTieBreaker1IsDisqualified = _sortFastestSingleRoundIsDisqualified;
            _sortTieBreaker1CompletedLaps = _sortFastestSingleRoundCompletedLaps;
            _sortTieBreaker1CompletedTime = _sortFastestSingleRoundCompletedTime;
            _sortTieBreaker1IsDidNotStart = _sortFastestSingleRoundIsDidNotStart;
            _sortTieBreaker1IsFalseStart = _sortFastestSingleRoundIsFalseStart;
            _sortTieBreaker1IsDidNotFinish = _sortFastestSingleRoundIsDidNotFinish;
            _sortTieBreaker1RoundTypeOrderNumber = _sortFastestSingleRoundTypeOrderNumber;

            _tieBreakerDisplay = DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified,
                                                        _sortTieBreaker1CompletedLaps,
                                                        _sortTieBreaker1CompletedTime,
                                                        _sortTieBreaker1IsDidNotStart,
                                                        _sortTieBreaker1IsFalseStart,
                                                        _sortTieBreaker1IsDidNotFinish,
                                                        DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber));
        }

        private void CalculateHeatSeedingTieBreakersFastestTop3Consecutive()
        {
            // Only formats _sortFastestTop3Consecutive, which must already be set. The value shown
            // is limited to three decimals.
            _tieBreakerDisplay = DisplayHelper.ToSecondsString(_sortFastestTop3Consecutive, 3, false, false);
        }

        /// <summary>
        /// Displays the laps and time already held in tie-breaker 1. The status flags are passed as
        /// false, no round listing is given, and the final argument is true.
        /// </summary>
        private void CalculateHeatSeedingTieBreakersBestCombinedTime()
        {
            _tieBreakerDisplay = DisplayHelper.RaceResult(false,
                _sortTieBreaker1CompletedLaps,
                _sortTieBreaker1CompletedTime,
                false,
                false,
                false,
                null,
                true);
        }

        /// <summary>
        /// Counts how many entries finished overall in each position from 1 to
        /// highestPositionValue. The counts are joined into _sortPositionCountList, a fixed-width
        /// key, and the first counts are shown in brackets.
        /// </summary>
        private void CalculateHeatSeedingTieBreakersMostWinsInHighestPosition(long highestPositionValue)
        {
            // Both outputs start empty, so an early return below leaves empty strings rather than
            // old values.
            _tieBreakerDisplay = string.Empty;
            _sortPositionCountList = string.Empty;

            if (_raceEntries == null)
            {
                return;
            }

            if (_raceEntries.Count == 0)
            {
                return;
            }

            // Each count is zero-padded to the digit width of highestPositionValue, so every
            // position takes the same number of characters. Example: highestPositionValue 10 gives
            // width 2, and counts P1=3, P2=0 start the key as "0300".
            var zeroPaddingLength = highestPositionValue.ToString().Length;

            _tieBreakerDisplay = "[";

            for (int i = 0; i < highestPositionValue; i++)
            {
                _sortPositionCountList += _raceEntries.Where(x=> x.FinalPositionOverall == i + 1).Count().ToString().PadLeft(zeroPaddingLength, '0');

                // Only the first five positions affect the display. Positions 1 to 4 show their
                // counts and the fifth adds ",...". Example: 3 positions with counts 2, 1, 0 show
                // "[2,1,0]"; 6 positions show "[2,1,0,0,...]".
                if (i <= 4)
                {
                    if (i == 4)
                    {
                        _tieBreakerDisplay += ",...";
                    }
                    else
                    {
                        // Length above 1 means a count already follows the opening bracket, so a
                        // separator is needed.
                        if (_tieBreakerDisplay.Length > 1)
                        {
                            _tieBreakerDisplay += ",";
                        }
                        _tieBreakerDisplay += _raceEntries.Where(x => x.FinalPositionOverall == i + 1).Count();
                    }
                }
            }

            _tieBreakerDisplay += "]";
        }

        /// <summary>
        /// Shows BestPointsInRound followed by the lowest non-null Top3Consecutive among
        /// _seedingRaceEntriesForEventRegistrations. The guard checks _raceEntries, but the scan
        /// reads the seeding entries list.
        /// </summary>
        private void CalculateHeatSeedingTieBreakerBestSinglePointThenBestSeedingTop3Consecutive(List<Round> rounds)
        {
            _tieBreakerDisplay = string.Empty;

            if (_raceEntries == null)
            {
                return;
            }

            if (_raceEntries.Count == 0)
            {
                return;
            }

            // MaxValue is the starting minimum and also marks that no entry had a value. Entries
            // with a null Top3Consecutive are skipped.
            _sortTieBreaker1SeedingTop3Consecutive = decimal.MaxValue;

            foreach (var raceEntry in _seedingRaceEntriesForEventRegistrations)
            {
                if (raceEntry.Top3Consecutive != null)
                {
                    if (_sortTieBreaker1SeedingTop3Consecutive > raceEntry.Top3Consecutive)
                    {
                        _sortTieBreaker1SeedingTop3Consecutive = raceEntry.Top3Consecutive.Value;
                    }
                }
            }

            // If no seeding entry had a top-three value, the display shows the points with "N/A"
            // and the sort value stays MaxValue.
            if (_sortTieBreaker1SeedingTop3Consecutive == decimal.MaxValue)
            {
                _tieBreakerDisplay = BestPointsInRound + " N/A";
                return;
            }

            _tieBreakerDisplay = BestPointsInRound + " " + DisplayHelper.ToSecondsString(_sortTieBreaker1SeedingTop3Consecutive, 3, false, false);
        }

        /// <summary>
        /// Follows the same steps as the top-three method above but uses Top5Average. The lowest
        /// non-null average wins and MaxValue marks "none".
        /// </summary>
        private void CalculateHeatSeedingTieBreakerBestSinglePointThenBestSeedingTop5Average(List<Round> rounds)
        {
            _tieBreakerDisplay = string.Empty;

            if (_raceEntries == null)
            {
                return;
            }

            if (_raceEntries.Count == 0)
            {
                return;
            }

            _sortTieBreaker1SeedingTop5Average = decimal.MaxValue;

            foreach (var raceEntry in _seedingRaceEntriesForEventRegistrations)
            {
                if (raceEntry.Top5Average != null)
                {
                    if (_sortTieBreaker1SeedingTop5Average > raceEntry.Top5Average)
                    {
                        _sortTieBreaker1SeedingTop5Average = raceEntry.Top5Average.Value;
                    }
                }
            }

            // When no Top5Average was found, the display is the points followed by " N/A".
            if (_sortTieBreaker1SeedingTop5Average == decimal.MaxValue)
            {
                _tieBreakerDisplay = BestPointsInRound + " N/A";
                return;
            }

            _tieBreakerDisplay = BestPointsInRound + " " + DisplayHelper.ToSecondsString(_sortTieBreaker1SeedingTop5Average, 3, false, false);
        }

        /// <summary>
        /// Builds the IFMAR tie-breaker from the rounds already flagged IsBestRound. It produces a
        /// padded point key and a bracketed point list, then appends the results of the two
        /// lowest-point best rounds. It returns with nothing changed when the round list is null or
        /// empty.
        /// </summary>
        private void CalculateHeatSeedingTieBreakersIFMARAllClasses(SortType sortType, long highestPointValue)
        {
            if (_eventSeedingRoundResultViewModels == null)
            {
                return;
            }

            if (_eventSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            // The point list follows the rule's sort direction, using the same negation trick as
            // the main-seeding methods.
            var incrementMultiplier = sortType == SortType.Ascending ? 1 : -1;

            var eventRaceClassSeedingRaceEntryViewModelsPointExtract = _eventSeedingRoundResultViewModels
                .Where(x => x.IsBestRound)
                .OrderBy(x => x.Points * incrementMultiplier)
                .ToList();
            if (eventRaceClassSeedingRaceEntryViewModelsPointExtract.Count > 0)
            {
                _tieBreakerDisplay = "[";

                // Points are padded to the digit width of highestPointValue so the concatenated
                // key compares evenly. Example: highestPointValue 100 gives width 3, and points 7
                // then 12 give "007012". The display shows "[7,12]".
                var zeroPaddingLength = highestPointValue.ToString().Length;
                _sortBestPointList = string.Empty;
                for (int i = 0; i < eventRaceClassSeedingRaceEntryViewModelsPointExtract.Count; i++)
                {
                    _sortBestPointList += eventRaceClassSeedingRaceEntryViewModelsPointExtract[i].Points.ToString().PadLeft(zeroPaddingLength, '0');
                    _tieBreakerDisplay += eventRaceClassSeedingRaceEntryViewModelsPointExtract[i].Points.ToString();
                    if (i != eventRaceClassSeedingRaceEntryViewModelsPointExtract.Count - 1)
                    {
                        _tieBreakerDisplay += ",";
                    }
                }

                _tieBreakerDisplay += "]";
            }

            // This second ordering sorts best rounds by points ascending regardless of sortType.
            // Ties go to non-disqualified rounds, then more laps, then less time.
            var eventRaceClassSeedingRaceEntryViewModels1 = _eventSeedingRoundResultViewModels
                .Where(x => x.IsBestRound)
                .OrderBy(x => x.Points)
                .ThenBy(x => x.IsDisqualified)
                .ThenByDescending(x => x.CompletedLaps)
                .ThenBy(x => x.CompletedTime)
                .ToList();
            // The first-ranked best round fills tie-breaker 1 and its result is appended after the
            // point list.
            if (eventRaceClassSeedingRaceEntryViewModels1.Count >= 1)
            {
                _sortTieBreaker1IsDisqualified = eventRaceClassSeedingRaceEntryViewModels1[0].IsDisqualified;
                _sortTieBreaker1CompletedLaps = eventRaceClassSeedingRaceEntryViewModels1[0].CompletedLaps;
                _sortTieBreaker1CompletedTime = eventRaceClassSeedingRaceEntryViewModels1[0].CompletedTime;
                _sortTieBreaker1IsDidNotStart = eventRaceClassSeedingRaceEntryViewModels1[0].IsDidNotStart;
                _sortTieBreaker1IsFalseStart = eventRaceClassSeedingRaceEntryViewModels1[0].IsFalseStart;
                _sortTieBreaker1IsDidNotFinish = eventRaceClassSeedingRaceEntryViewModels1[0].IsDidNotFinish;
                _sortTieBreaker1RoundTypeOrderNumber1 = eventRaceClassSeedingRaceEntryViewModels1[0].Round.TypeOrderNumber;

                _tieBreakerDisplay += " " + DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified,
                                                                    _sortTieBreaker1CompletedLaps,
                                                                    _sortTieBreaker1CompletedTime,
                                                                    _sortTieBreaker1IsDidNotStart,
                                                                    _sortTieBreaker1IsFalseStart,
                                                                    _sortTieBreaker1IsDidNotFinish,
                                                                    DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber1, _sortTieBreaker1RoundTypeOrderNumber2));
            }

            // A second best round, if there is one, fills tie-breaker 2 and is appended the same
            // way with its own round listing.
            if (eventRaceClassSeedingRaceEntryViewModels1.Count >= 2)
            {
                _sortTieBreaker2IsDisqualified = eventRaceClassSeedingRaceEntryViewModels1[1].IsDisqualified;
                _sortTieBreaker2CompletedLaps = eventRaceClassSeedingRaceEntryViewModels1[1].CompletedLaps;
                _sortTieBreaker2CompletedTime = eventRaceClassSeedingRaceEntryViewModels1[1].CompletedTime;
                _sortTieBreaker2IsDidNotStart = eventRaceClassSeedingRaceEntryViewModels1[1].IsDidNotStart;
                _sortTieBreaker2IsFalseStart = eventRaceClassSeedingRaceEntryViewModels1[1].IsFalseStart;
                _sortTieBreaker2IsDidNotFinish = eventRaceClassSeedingRaceEntryViewModels1[1].IsDidNotFinish;
                _sortTieBreaker2RoundTypeOrderNumber1 = eventRaceClassSeedingRaceEntryViewModels1[1].Round.TypeOrderNumber;

                _tieBreakerDisplay += " " + DisplayHelper.RaceResult(_sortTieBreaker2IsDisqualified,
                                                                    _sortTieBreaker2CompletedLaps,
                                                                    _sortTieBreaker2CompletedTime,
                                                                    _sortTieBreaker2IsDidNotStart,
                                                                    _sortTieBreaker2IsFalseStart,
                                                                    _sortTieBreaker2IsDidNotFinish,
                                                                    DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker2RoundTypeOrderNumber1));
            }
        }
    }
}
