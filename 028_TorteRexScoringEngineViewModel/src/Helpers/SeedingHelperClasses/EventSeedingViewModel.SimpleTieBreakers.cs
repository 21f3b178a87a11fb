/*
 * Computes the main-seeding tie-breaker for one entry in several simple ways. Each method reads
 * _eventMainSeedingRoundResultViewModels and writes _tieBreakerDisplay, and some also write the
 * _sortTieBreaker1 fields. Every method first blanks _tieBreakerDisplay and returns early on a
 * null or empty round list, so the display never keeps text from a previous mode; the sort fields
 * are not reset on that path. FastestHeat reorders the shared list in place, and HeatNumber folds
 * in any earlier _heatNumber.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses
{
    public partial class EventSeedingViewModel : ViewModelBase
    {
        /// <summary>
        /// Sums laps and time over rounds flagged IsBestRound and lists their round numbers. Best
        /// rounds 1 and 3 with 12 laps in 300.5 and 11 laps in 290.0 give 23 laps, 590.5 and
        /// counted "1,3", shown as the race result followed by " (1,3)".
        /// </summary>
        private void CalculateMainSeedingTieBreakersCountedRoundsCombinedTime()
        {
            _tieBreakerDisplay = string.Empty;

            if (_eventMainSeedingRoundResultViewModels == null)
            {
                return;
            }

            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            // Each status is true only when every round carries it; one round without the flag
            // makes it false.
            bool isDisqualified = !_eventMainSeedingRoundResultViewModels.Where(x => !x.IsDisqualified).Any();
            bool isDidNotStart = !_eventMainSeedingRoundResultViewModels.Where(x => !x.IsDidNotStart).Any();
            bool isFalseStart = !_eventMainSeedingRoundResultViewModels.Where(x => !x.IsFalseStart).Any();
            bool isDidNotFinish = !_eventMainSeedingRoundResultViewModels.Where(x => !x.IsDidNotFinish).Any();

            long overallLapCount = 0;
            decimal overallTimeCount = 0;
            string counted = string.Empty;

            foreach (EventMainSeedingRoundResultViewModel eventMainSeedingRoundResultViewModel in _eventMainSeedingRoundResultViewModels)
            {
                if (eventMainSeedingRoundResultViewModel.IsBestRound)
                {
                    overallLapCount = overallLapCount + eventMainSeedingRoundResultViewModel.CompletedLaps;
                    overallTimeCount = overallTimeCount + eventMainSeedingRoundResultViewModel.CompletedTime;

                    // Adds a comma only between entries, never before the first.
                    if (!string.IsNullOrWhiteSpace(counted))
                    {
                        counted = counted + ",";
                    }

                    counted = counted + eventMainSeedingRoundResultViewModel.Round.TypeOrderNumber.ToString();
                }
            }

            // Only the disqualified flag, laps and time go to the sort fields; the other statuses
            // affect the display alone.
            _sortTieBreaker1IsDisqualified = isDisqualified;
            _sortTieBreaker1CompletedLaps = overallLapCount;
            _sortTieBreaker1CompletedTime = overallTimeCount;

            _tieBreakerDisplay = string.Format("{0} ({1})", DisplayHelper.RaceResult(isDisqualified, overallLapCount, overallTimeCount, isDidNotStart, isFalseStart, isDidNotFinish, null, true), counted);
        }

        /// <summary>
        /// Picks the smallest nonzero FastestLap across all rounds and the round it came from.
        /// </summary>
        private void CalculateMainSeedingTieBreakersFastestLap()
        {
            _tieBreakerDisplay = string.Empty;

            if (_eventMainSeedingRoundResultViewModels == null)
            {
                return;
            }

            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            bool isDisqualified = !_eventMainSeedingRoundResultViewModels.Where(x => !x.IsDisqualified).Any();

            // Starts at decimal.MaxValue so any real lap is smaller; if every round's lap is 0,
            // that maximum and round 0 are what get stored and shown.
            decimal fastestLapCount = new decimal(-1, -1, -1, false, 0);
            long fastestLapCountRound = 0;

            foreach (EventMainSeedingRoundResultViewModel eventMainSeedingRoundResultViewModel in _eventMainSeedingRoundResultViewModels)
            {
                // A zero lap is skipped, and the strict < keeps the earlier round on a tie. Laps
                // 0, 14.2 and 13.9 give 13.9 from the third round.
                if (eventMainSeedingRoundResultViewModel.FastestLap != 0 && eventMainSeedingRoundResultViewModel.FastestLap < fastestLapCount)
                {
                    fastestLapCount = eventMainSeedingRoundResultViewModel.FastestLap;
                    fastestLapCountRound = eventMainSeedingRoundResultViewModel.Round.TypeOrderNumber;
                }
            }

            // Only disqualification and time are set here; the laps sort field keeps its previous
            // value.
            _sortTieBreaker1IsDisqualified = isDisqualified;
            _sortTieBreaker1CompletedTime = fastestLapCount;
            _tieBreakerDisplay = string.Format("{0} ({1})", DisplayHelper.ToSecondsString(fastestLapCount, 3, false, false, 0d), fastestLapCountRound);
        }

        /// <summary>
        /// Shows the registration's pill number as it stands and does not touch the sort fields;
        /// _eventRegistration must be non-null.
        /// </summary>
        private void CalculateMainSeedingTieBreakersPillNumber()
        {
            _tieBreakerDisplay = string.Empty;

            if (_eventMainSeedingRoundResultViewModels == null)
            {
                return;
            }

            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            _tieBreakerDisplay = string.Format("{0}", _eventRegistration.PillNumber);
        }

        /// <summary>
        /// Shows the lowest RaceClassOrderNumber among rounds that have a Race.
        /// </summary>
        private void CalculateMainSeedingTieBreakersHeatNumber()
        {
            _tieBreakerDisplay = string.Empty;

            if (_eventMainSeedingRoundResultViewModels == null)
            {
                return;
            }

            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            foreach (EventMainSeedingRoundResultViewModel eventMainSeedingRoundResultViewModel in _eventMainSeedingRoundResultViewModels)
            {
                if (eventMainSeedingRoundResultViewModel.Race != null)
                {
                    // _heatNumber is not cleared first, so the result is the minimum of its
                    // earlier value and each race's number; races 3, 1 and 2 give 1.
                    if (_heatNumber == null || _heatNumber > eventMainSeedingRoundResultViewModel.Race.RaceClassOrderNumber)
                    {
                        _heatNumber = eventMainSeedingRoundResultViewModel.Race.RaceClassOrderNumber;
                    }
                }
            }

            _tieBreakerDisplay = _heatNumber != null ? _heatNumber.Value.ToString() : string.Empty;
        }

        /// <summary>
        /// Ranks rounds by their race leader's result and copies the best leader's result into the
        /// sort fields.
        /// </summary>
        private void CalculateMainSeedingTieBreakersFastestHeat()
        {
            _tieBreakerDisplay = string.Empty;

            if (_eventMainSeedingRoundResultViewModels == null)
            {
                return;
            }

            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            // Reassigns the shared field, so later readers see this order. Rounds that are not
            // disqualified come first (false sorts before true), then more laps, then less time:
            // leaders with 20 laps in 301, 20 in 298 and 21 in 310 rank 21/310 first, then 20/298.
            _eventMainSeedingRoundResultViewModels = _eventMainSeedingRoundResultViewModels.OrderBy(x => x.RaceLeaderIsDisqualified).ThenByDescending(x => x.RaceLeaderCompletedLaps).ThenBy(x => x.RaceLeaderCompletedTime).ToList();

            if (_eventMainSeedingRoundResultViewModels.Count >= 1)
            {
                _sortTieBreaker1IsDisqualified = _eventMainSeedingRoundResultViewModels[0].RaceLeaderIsDisqualified;
                _sortTieBreaker1CompletedLaps = _eventMainSeedingRoundResultViewModels[0].RaceLeaderCompletedLaps;
                _sortTieBreaker1CompletedTime = _eventMainSeedingRoundResultViewModels[0].RaceLeaderCompletedTime;
                _sortTieBreaker1IsDidNotStart = _eventMainSeedingRoundResultViewModels[0].RaceLeaderIsDidNotStart;
                _sortTieBreaker1IsFalseStart = _eventMainSeedingRoundResultViewModels[0].RaceLeaderIsFalseStart;
                _sortTieBreaker1IsDidNotFinish = _eventMainSeedingRoundResultViewModels[0].RaceLeaderIsDidNotFinish;

                // Only the first round number is set; the second is passed to the listing with
                // whatever value it already holds.
                _sortTieBreaker1RoundTypeOrderNumber1 = _eventMainSeedingRoundResultViewModels[0].Round.TypeOrderNumber;

                long? raceClassOrderNumber = _eventMainSeedingRoundResultViewModels[0].Race?.RaceClassOrderNumber;

                // If the top round has no Race, the display stays empty even though the sort
                // fields are already set.
                if (raceClassOrderNumber != null)
                {
                    _tieBreakerDisplay = DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified, _sortTieBreaker1CompletedLaps, _sortTieBreaker1CompletedTime, _sortTieBreaker1IsDidNotStart, _sortTieBreaker1IsFalseStart, _sortTieBreaker1IsDidNotFinish, string.Format("{0} H{1}", DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber1, _sortTieBreaker1RoundTypeOrderNumber2), raceClassOrderNumber), false);
                }
            }
        }

        /// <summary>
        /// Clears the display and leaves every sort field as it was.
        /// </summary>
        private void CalculateMainSeedingTieBreakersNone()
        {
            _tieBreakerDisplay = string.Empty;
        }
    }
}
