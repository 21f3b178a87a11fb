/*
 * Computes main-event seeding tie-breakers under several rule sets. Each method reads the shared
 * per-round list _eventMainSeedingRoundResultViewModels and writes shared fields: the
 * _sortTieBreaker1* and _sortTieBreaker2* race-result fields, a zero-padded points string
 * (_sortBestPointList or _sortThrowoutPointList), and the readable _tieBreakerDisplay. Every
 * method returns early on a null or empty list, then ranks results with stable LINQ sorts: not
 * disqualified first, more completed laps first, lower completed time first, sometimes preceded by
 * points. The direction of the points sort follows sortType through a sign multiplier.
 * _tieBreakerDisplay is appended to rather than always rebuilt, so what it shows depends on what
 * it held before the call.
 */
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses
{
    public partial class EventSeedingViewModel : ViewModelBase
    {
        /// <summary>
        /// Records the second- and third-ranked results (indexes 1 and 2) as tie-breakers 1 and 2;
        /// the top result is not recorded. The sorted list is stored back into the shared field, so
        /// later readers of _eventMainSeedingRoundResultViewModels see this order.
        /// _tieBreakerDisplay is never reset here, and only the second result gets a leading space.
        /// </summary>
        private void CalculateMainSeedingTieBreakersNextBestResult()
        {
            // The null check must come first, because the Count check below would throw on null;
            // an empty list has nothing to rank.
            if (_eventMainSeedingRoundResultViewModels == null)
            {
                return;
            }
            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            // Order data for top three participants
            _eventMainSeedingRoundResultViewModels = _eventMainSeedingRoundResultViewModels.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();

            // At this point the list is ranked with non-disqualified results first (false sorts
            // before true), then more laps, then lower time. Equal results keep their earlier
            // order because OrderBy is stable. For example, A (20 laps), B (20 laps, faster) and C
            // (19 laps) rank B, A, C, which gives tie-breaker 1 = A and tie-breaker 2 = C. With a
            // single result, nothing is recorded.
            if (_eventMainSeedingRoundResultViewModels.Count >= 2)
            {
                _sortTieBreaker1IsDisqualified = _eventMainSeedingRoundResultViewModels[1].IsDisqualified;
                _sortTieBreaker1CompletedLaps = _eventMainSeedingRoundResultViewModels[1].CompletedLaps;
                _sortTieBreaker1CompletedTime = _eventMainSeedingRoundResultViewModels[1].CompletedTime;
                _sortTieBreaker1IsDidNotStart = _eventMainSeedingRoundResultViewModels[1].IsDidNotStart;
                _sortTieBreaker1IsFalseStart = _eventMainSeedingRoundResultViewModels[1].IsFalseStart;
                _sortTieBreaker1IsDidNotFinish = _eventMainSeedingRoundResultViewModels[1].IsDidNotFinish;
                // Only the first round-number field is set. The second slot passed to
                // RoundTypeOrderNumberListing on the next line keeps whatever value that field
                // already held.
                _sortTieBreaker1RoundTypeOrderNumber1 = _eventMainSeedingRoundResultViewModels[1].Round.TypeOrderNumber;
                _tieBreakerDisplay = _tieBreakerDisplay + DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified, _sortTieBreaker1CompletedLaps, _sortTieBreaker1CompletedTime, _sortTieBreaker1IsDidNotStart, _sortTieBreaker1IsFalseStart, _sortTieBreaker1IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber1, _sortTieBreaker1RoundTypeOrderNumber2), false);
            }
            // A third entry exists only when there are three or more results. That entry becomes
            // tie-breaker 2, and its round listing gets a single round number.
            if (_eventMainSeedingRoundResultViewModels.Count >= 3)
            {
                _sortTieBreaker2IsDisqualified = _eventMainSeedingRoundResultViewModels[2].IsDisqualified;
                _sortTieBreaker2CompletedLaps = _eventMainSeedingRoundResultViewModels[2].CompletedLaps;
                _sortTieBreaker2CompletedTime = _eventMainSeedingRoundResultViewModels[2].CompletedTime;
                _sortTieBreaker2IsDidNotStart = _eventMainSeedingRoundResultViewModels[2].IsDidNotStart;
                _sortTieBreaker2IsFalseStart = _eventMainSeedingRoundResultViewModels[2].IsFalseStart;
                _sortTieBreaker2IsDidNotFinish = _eventMainSeedingRoundResultViewModels[2].IsDidNotFinish;
                _sortTieBreaker2RoundTypeOrderNumber1 = _eventMainSeedingRoundResultViewModels[2].Round.TypeOrderNumber;
                _tieBreakerDisplay = _tieBreakerDisplay + " " + DisplayHelper.RaceResult(_sortTieBreaker2IsDisqualified, _sortTieBreaker2CompletedLaps, _sortTieBreaker2CompletedTime, _sortTieBreaker2IsDidNotStart, _sortTieBreaker2IsFalseStart, _sortTieBreaker2IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker2RoundTypeOrderNumber1), false);
            }
        }

        /// <summary>
        /// Considers only rounds flagged IsBestRound. It first builds the points list: a bracketed,
        /// comma-separated display and a zero-padded concatenation in _sortBestPointList. It then
        /// re-sorts the same rounds by points and breaks equal points by race result. The first two
        /// rounds in that order become tie-breakers 1 and 2.
        /// </summary>
        private void CalculateMainSeedingTieBreakersIFMAR2026(TimingEngine.Enums.SortType sortType, long highestPointValue)
        {
            if (_eventMainSeedingRoundResultViewModels == null)
            {
                return;
            }
            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            //Adjusts the point value to make descending order work in either ascending or descending sort mode when ordering by the Points
            int incrementMultiplier;
            // Worked example: points 3, 7 and 5 with Descending give keys -3, -7 and -5, so
            // OrderBy yields 7, 5, 3. With Ascending the keys equal the points, and the order is
            // 3, 5, 7.
            if (sortType == TimingEngine.Enums.SortType.Ascending)
            {
                incrementMultiplier = 1;
            }
            else
            {
                incrementMultiplier = -1;
            }

            // Order data for top three participants
            List<EventMainSeedingRoundResultViewModel> eventMainRoundSeedingResultSortViewModels = _eventMainSeedingRoundResultViewModels.Where(x => x.IsBestRound).OrderBy(x => (x.Points * incrementMultiplier)).ToList();
            // When no round is flagged best, neither the display nor _sortBestPointList is
            // touched, so both keep their previous values and the tie-breaker step below finds
            // nothing either.
            if (eventMainRoundSeedingResultSortViewModels.Count > 0)
            {
                _tieBreakerDisplay = "[";

                // The digit count of highestPointValue sets the width of every entry. For 150 the
                // width is 3, so 7 becomes "007" and points 150, 45, 7 give "150045007". With a
                // fixed width, two lists with the same number of entries compare as strings in the
                // same order as their values, entry by entry. PadLeft never truncates, so a value
                // wider than this keeps all its digits.
                int maxNumberOfCharacter = highestPointValue.ToString().Length;

                // Cleared before the loop so the padded list holds only this call's entries.
                _sortBestPointList = string.Empty;
                for (int i = 0; i < eventMainRoundSeedingResultSortViewModels.Count; i++)
                {
                    // The padded form goes to the sort string, while the display below shows the
                    // plain numbers.
                    _sortBestPointList += eventMainRoundSeedingResultSortViewModels[i].Points.ToString().PadLeft(maxNumberOfCharacter, '0');
                    _tieBreakerDisplay += eventMainRoundSeedingResultSortViewModels[i].Points.ToString();
                    // A comma goes between entries but not after the last, giving for example
                    // "[150,45,7]".
                    if (i != eventMainRoundSeedingResultSortViewModels.Count - 1)
                    {
                        _tieBreakerDisplay += ",";
                    }
                }
                _tieBreakerDisplay += "]";
            }
            // The second sort repeats the points key and breaks point ties by race result.
            // Tie-breaker 1 is therefore the best-scoring best round, and tie-breaker 2 the next
            // one, rather than the best results by laps and time alone.
            eventMainRoundSeedingResultSortViewModels = _eventMainSeedingRoundResultViewModels.Where(x => x.IsBestRound).OrderBy(x => (x.Points * incrementMultiplier)).ThenBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();

            if (eventMainRoundSeedingResultSortViewModels.Count >= 1)
            {
                _sortTieBreaker1IsDisqualified = eventMainRoundSeedingResultSortViewModels[0].IsDisqualified;
                _sortTieBreaker1CompletedLaps = eventMainRoundSeedingResultSortViewModels[0].CompletedLaps;
                _sortTieBreaker1CompletedTime = eventMainRoundSeedingResultSortViewModels[0].CompletedTime;
                _sortTieBreaker1IsDidNotStart = eventMainRoundSeedingResultSortViewModels[0].IsDidNotStart;
                _sortTieBreaker1IsFalseStart = eventMainRoundSeedingResultSortViewModels[0].IsFalseStart;
                _sortTieBreaker1IsDidNotFinish = eventMainRoundSeedingResultSortViewModels[0].IsDidNotFinish;
                // The first-ranked round supplies tie-breaker 1. Its listing also passes the
                // second round-number field, which this method never sets.
                _sortTieBreaker1RoundTypeOrderNumber1 = eventMainRoundSeedingResultSortViewModels[0].Round.TypeOrderNumber;
                _tieBreakerDisplay = _tieBreakerDisplay + " " + DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified, _sortTieBreaker1CompletedLaps, _sortTieBreaker1CompletedTime, _sortTieBreaker1IsDidNotStart, _sortTieBreaker1IsFalseStart, _sortTieBreaker1IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber1, _sortTieBreaker1RoundTypeOrderNumber2), false);
            }
            // With only one best round, the tie-breaker 2 fields keep their earlier values and
            // nothing more is appended.
            if (eventMainRoundSeedingResultSortViewModels.Count >= 2)
            {
                _sortTieBreaker2IsDisqualified = eventMainRoundSeedingResultSortViewModels[1].IsDisqualified;
                _sortTieBreaker2CompletedLaps = eventMainRoundSeedingResultSortViewModels[1].CompletedLaps;
                _sortTieBreaker2CompletedTime = eventMainRoundSeedingResultSortViewModels[1].CompletedTime;
                _sortTieBreaker2IsDidNotStart = eventMainRoundSeedingResultSortViewModels[1].IsDidNotStart;
                _sortTieBreaker2IsFalseStart = eventMainRoundSeedingResultSortViewModels[1].IsFalseStart;
                _sortTieBreaker2IsDidNotFinish = eventMainRoundSeedingResultSortViewModels[1].IsDidNotFinish;
                _sortTieBreaker2RoundTypeOrderNumber1 = eventMainRoundSeedingResultSortViewModels[1].Round.TypeOrderNumber;
                _tieBreakerDisplay = _tieBreakerDisplay + " " + DisplayHelper.RaceResult(_sortTieBreaker2IsDisqualified, _sortTieBreaker2CompletedLaps, _sortTieBreaker2CompletedTime, _sortTieBreaker2IsDidNotStart, _sortTieBreaker2IsFalseStart, _sortTieBreaker2IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker2RoundTypeOrderNumber1), false);
            }
        }

        /// <summary>
        /// Builds the points list the same way as CalculateMainSeedingTieBreakersIFMAR2026.
        /// However, it chooses tie-breakers from the best rounds ranked by race result alone, so
        /// the round with the most laps wins even if it scored fewer points.
        /// </summary>
        private void CalculateMainSeedingTieBreakersIFMARAllClasses(TimingEngine.Enums.SortType sortType, long highestPointValue)
        {
            if (_eventMainSeedingRoundResultViewModels == null)
            {
                return;
            }
            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            //Adjusts the point value to make descending order work in either ascending or descending sort mode when ordering by the Points
            int incrementMultiplier;
            if (sortType == TimingEngine.Enums.SortType.Ascending)
            {
                incrementMultiplier = 1;
            }
            else
            {
                incrementMultiplier = -1;
            }

            // Order data for top three participants
            List<EventMainSeedingRoundResultViewModel> eventMainRoundSeedingResultSortViewModels = _eventMainSeedingRoundResultViewModels.Where(x => x.IsBestRound).OrderBy(x => (x.Points * incrementMultiplier)).ToList();
            if (eventMainRoundSeedingResultSortViewModels.Count > 0)
            {
                _tieBreakerDisplay = "[";

                // Same padding width rule as in CalculateMainSeedingTieBreakersIFMAR2026; see the
                // worked example there.
                int maxNumberOfCharacter = highestPointValue.ToString().Length;

                _sortBestPointList = string.Empty;
                for (int i = 0; i < eventMainRoundSeedingResultSortViewModels.Count; i++)
                {
                    _sortBestPointList += eventMainRoundSeedingResultSortViewModels[i].Points.ToString().PadLeft(maxNumberOfCharacter, '0');
                    _tieBreakerDisplay += eventMainRoundSeedingResultSortViewModels[i].Points.ToString();
                    if (i != eventMainRoundSeedingResultSortViewModels.Count - 1)
                    {
                        _tieBreakerDisplay += ",";
                    }
                }
                _tieBreakerDisplay += "]";
            }

            // Points are not part of this key. A best round of 20 laps scoring 80 ranks ahead of a
            // 19-lap round scoring 100 in either sort mode, and a disqualified round sorts after
            // every other one whatever its laps.
            eventMainRoundSeedingResultSortViewModels = _eventMainSeedingRoundResultViewModels.Where(x => x.IsBestRound).OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();

            if (eventMainRoundSeedingResultSortViewModels.Count >= 1)
            {
                _sortTieBreaker1IsDisqualified = eventMainRoundSeedingResultSortViewModels[0].IsDisqualified;
                _sortTieBreaker1CompletedLaps = eventMainRoundSeedingResultSortViewModels[0].CompletedLaps;
                _sortTieBreaker1CompletedTime = eventMainRoundSeedingResultSortViewModels[0].CompletedTime;
                _sortTieBreaker1IsDidNotStart = eventMainRoundSeedingResultSortViewModels[0].IsDidNotStart;
                _sortTieBreaker1IsFalseStart = eventMainRoundSeedingResultSortViewModels[0].IsFalseStart;
                _sortTieBreaker1IsDidNotFinish = eventMainRoundSeedingResultSortViewModels[0].IsDidNotFinish;
                _sortTieBreaker1RoundTypeOrderNumber1 = eventMainRoundSeedingResultSortViewModels[0].Round.TypeOrderNumber;
                _tieBreakerDisplay = _tieBreakerDisplay + " " + DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified, _sortTieBreaker1CompletedLaps, _sortTieBreaker1CompletedTime, _sortTieBreaker1IsDidNotStart, _sortTieBreaker1IsFalseStart, _sortTieBreaker1IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber1, _sortTieBreaker1RoundTypeOrderNumber2), false);
            }
            if (eventMainRoundSeedingResultSortViewModels.Count >= 2)
            {
                _sortTieBreaker2IsDisqualified = eventMainRoundSeedingResultSortViewModels[1].IsDisqualified;
                _sortTieBreaker2CompletedLaps = eventMainRoundSeedingResultSortViewModels[1].CompletedLaps;
                _sortTieBreaker2CompletedTime = eventMainRoundSeedingResultSortViewModels[1].CompletedTime;
                _sortTieBreaker2IsDidNotStart = eventMainRoundSeedingResultSortViewModels[1].IsDidNotStart;
                _sortTieBreaker2IsFalseStart = eventMainRoundSeedingResultSortViewModels[1].IsFalseStart;
                _sortTieBreaker2IsDidNotFinish = eventMainRoundSeedingResultSortViewModels[1].IsDidNotFinish;
                _sortTieBreaker2RoundTypeOrderNumber1 = eventMainRoundSeedingResultSortViewModels[1].Round.TypeOrderNumber;
                _tieBreakerDisplay = _tieBreakerDisplay + " " + DisplayHelper.RaceResult(_sortTieBreaker2IsDisqualified, _sortTieBreaker2CompletedLaps, _sortTieBreaker2CompletedTime, _sortTieBreaker2IsDidNotStart, _sortTieBreaker2IsFalseStart, _sortTieBreaker2IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker2RoundTypeOrderNumber1), false);
            }
        }

        /// <summary>
        /// Builds no points list and takes no highestPointValue. Tie-breaker 1 comes from the best
        /// rounds ordered by points, then race result: a single such round is used as is, while two
        /// or more are combined by summing the laps and times of the top two. Tie-breaker 2 is the
        /// single best race result over all rounds, whether best or not.
        /// </summary>
        private void CalculateMainSeedingTieBreakersROARAllClasses(TimingEngine.Enums.SortType sortType)
        {
            if (_eventMainSeedingRoundResultViewModels == null)
            {
                return;
            }
            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            //Adjusts the point value to make descending order work in either ascending or descending sort mode when ordering by the Points
            int incrementMultiplier;
            if (sortType == TimingEngine.Enums.SortType.Ascending)
            {
                incrementMultiplier = 1;
            }
            else
            {
                incrementMultiplier = -1;
            }

            // Order data for top three participants
            List<EventMainSeedingRoundResultViewModel> eventMainRoundSeedingResultSortViewModels = _eventMainSeedingRoundResultViewModels.Where(x => x.IsBestRound).OrderBy(x => (x.Points * incrementMultiplier)).ThenBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();

            // Count == 1 and Count >= 2 exclude each other, so at most one block writes
            // tie-breaker 1. With no best rounds, tie-breaker 1 keeps its earlier values.
            if (eventMainRoundSeedingResultSortViewModels.Count == 1)
            {
                _sortTieBreaker1IsDisqualified = eventMainRoundSeedingResultSortViewModels[0].IsDisqualified;
                _sortTieBreaker1CompletedLaps = eventMainRoundSeedingResultSortViewModels[0].CompletedLaps;
                _sortTieBreaker1CompletedTime = eventMainRoundSeedingResultSortViewModels[0].CompletedTime;
                _sortTieBreaker1IsDidNotStart = eventMainRoundSeedingResultSortViewModels[0].IsDidNotStart;
                _sortTieBreaker1IsFalseStart = eventMainRoundSeedingResultSortViewModels[0].IsFalseStart;
                _sortTieBreaker1IsDidNotFinish = eventMainRoundSeedingResultSortViewModels[0].IsDidNotFinish;
                _sortTieBreaker1RoundTypeOrderNumber1 = eventMainRoundSeedingResultSortViewModels[0].Round.TypeOrderNumber;
                _tieBreakerDisplay = _tieBreakerDisplay + DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified, _sortTieBreaker1CompletedLaps, _sortTieBreaker1CompletedTime, _sortTieBreaker1IsDidNotStart, _sortTieBreaker1IsFalseStart, _sortTieBreaker1IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber1, _sortTieBreaker1RoundTypeOrderNumber2), false);
            }
            if (eventMainRoundSeedingResultSortViewModels.Count >= 2)
            {
                // The combined result carries no disqualified, did-not-start, false-start or
                // did-not-finish flag, even if one of the two summed rounds had one.
                _sortTieBreaker1IsDisqualified = false;
                // Example: top two best rounds of 20 and 21 laps give 41 laps, and their two
                // completed times are added the same way.
                _sortTieBreaker1CompletedLaps = eventMainRoundSeedingResultSortViewModels[0].CompletedLaps + eventMainRoundSeedingResultSortViewModels[1].CompletedLaps;
                _sortTieBreaker1CompletedTime = eventMainRoundSeedingResultSortViewModels[0].CompletedTime + eventMainRoundSeedingResultSortViewModels[1].CompletedTime;
                _sortTieBreaker1IsDidNotStart = false;
                _sortTieBreaker1IsFalseStart = false;
                _sortTieBreaker1IsDidNotFinish = false;
                _sortTieBreaker1RoundTypeOrderNumber1 = eventMainRoundSeedingResultSortViewModels[0].Round.TypeOrderNumber;
                // Both round numbers are stored so the listing can name the two rounds whose
                // results were summed.
                _sortTieBreaker1RoundTypeOrderNumber2 = eventMainRoundSeedingResultSortViewModels[1].Round.TypeOrderNumber;
                _tieBreakerDisplay = _tieBreakerDisplay + DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified, _sortTieBreaker1CompletedLaps, _sortTieBreaker1CompletedTime, _sortTieBreaker1IsDidNotStart, _sortTieBreaker1IsFalseStart, _sortTieBreaker1IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber1, _sortTieBreaker1RoundTypeOrderNumber2), false);
            }

            // There is no IsBestRound filter and no points key here, so this picks the best single
            // race result across every round.
            eventMainRoundSeedingResultSortViewModels = _eventMainSeedingRoundResultViewModels.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();

            if (eventMainRoundSeedingResultSortViewModels.Count >= 1)
            {
                _sortTieBreaker2IsDisqualified = eventMainRoundSeedingResultSortViewModels[0].IsDisqualified;
                _sortTieBreaker2CompletedLaps = eventMainRoundSeedingResultSortViewModels[0].CompletedLaps;
                _sortTieBreaker2CompletedTime = eventMainRoundSeedingResultSortViewModels[0].CompletedTime;
                _sortTieBreaker2IsDidNotStart = eventMainRoundSeedingResultSortViewModels[0].IsDidNotStart;
                _sortTieBreaker2IsFalseStart = eventMainRoundSeedingResultSortViewModels[0].IsFalseStart;
                _sortTieBreaker2IsDidNotFinish = eventMainRoundSeedingResultSortViewModels[0].IsDidNotFinish;
                _sortTieBreaker2RoundTypeOrderNumber1 = eventMainRoundSeedingResultSortViewModels[0].Round.TypeOrderNumber;
                // Appended after a space, following tie-breaker 1's text if any. Nothing in this
                // method resets _tieBreakerDisplay, so earlier content stays in front.
                _tieBreakerDisplay = _tieBreakerDisplay + " " + DisplayHelper.RaceResult(_sortTieBreaker2IsDisqualified, _sortTieBreaker2CompletedLaps, _sortTieBreaker2CompletedTime, _sortTieBreaker2IsDidNotStart, _sortTieBreaker2IsFalseStart, _sortTieBreaker2IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker2RoundTypeOrderNumber1), false);
            }
        }

        /// <summary>
        /// Lists the points of rounds not flagged best into _sortThrowoutPointList and leaves
        /// _sortBestPointList unwritten. Tie-breakers still come from the best rounds, ranked by
        /// race result only and ignoring points.
        /// </summary>
        private void CalculateMainSeedingTieBreakersBestThrowoutBestResultUsed(TimingEngine.Enums.SortType sortType, long highestPointValue)
        {
            if (_eventMainSeedingRoundResultViewModels == null)
            {
                return;
            }
            if (_eventMainSeedingRoundResultViewModels.Count == 0)
            {
                return;
            }

            //Adjusts the point value to make descending order work in either ascending or descending sort mode when ordering by the Points
            int incrementMultiplier;
            if (sortType == TimingEngine.Enums.SortType.Ascending)
            {
                incrementMultiplier = 1;
            }
            else
            {
                incrementMultiplier = -1;
            }

            // Order data for top three participants
            List<EventMainSeedingRoundResultViewModel> eventMainRoundSeedingResultSortViewModels = _eventMainSeedingRoundResultViewModels.Where(x => !x.IsBestRound).OrderBy(x => (x.Points * incrementMultiplier)).ToList();
            // If every round is flagged best, the throwout list is empty, so the display and
            // _sortThrowoutPointList keep their earlier values.
            if (eventMainRoundSeedingResultSortViewModels.Count > 0)
            {
                _tieBreakerDisplay = "[";

                int maxNumberOfCharacter = highestPointValue.ToString().Length;

                _sortThrowoutPointList = string.Empty;
                for (int i = 0; i < eventMainRoundSeedingResultSortViewModels.Count; i++)
                {
                    // Uses the same fixed-width padding as the best-point lists, with the width
                    // taken from highestPointValue.
                    _sortThrowoutPointList += eventMainRoundSeedingResultSortViewModels[i].Points.ToString().PadLeft(maxNumberOfCharacter, '0');
                    _tieBreakerDisplay += eventMainRoundSeedingResultSortViewModels[i].Points.ToString();
                    if (i != eventMainRoundSeedingResultSortViewModels.Count - 1)
                    {
                        _tieBreakerDisplay += ",";
                    }
                }
                _tieBreakerDisplay += "]";
            }

            // Order data for top three participants
            eventMainRoundSeedingResultSortViewModels = _eventMainSeedingRoundResultViewModels.Where(x => x.IsBestRound).OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();

            // The first and second best rounds in race order become tie-breakers 1 and 2, and each
            // is appended after a space.
            if (eventMainRoundSeedingResultSortViewModels.Count >= 1)
            {
                _sortTieBreaker1IsDisqualified = eventMainRoundSeedingResultSortViewModels[0].IsDisqualified;
                _sortTieBreaker1CompletedLaps = eventMainRoundSeedingResultSortViewModels[0].CompletedLaps;
                _sortTieBreaker1CompletedTime = eventMainRoundSeedingResultSortViewModels[0].CompletedTime;
                _sortTieBreaker1IsDidNotStart = eventMainRoundSeedingResultSortViewModels[0].IsDidNotStart;
                _sortTieBreaker1IsFalseStart = eventMainRoundSeedingResultSortViewModels[0].IsFalseStart;
                _sortTieBreaker1IsDidNotFinish = eventMainRoundSeedingResultSortViewModels[0].IsDidNotFinish;
                _sortTieBreaker1RoundTypeOrderNumber1 = eventMainRoundSeedingResultSortViewModels[0].Round.TypeOrderNumber;
                _tieBreakerDisplay = _tieBreakerDisplay + " " + DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified, _sortTieBreaker1CompletedLaps, _sortTieBreaker1CompletedTime, _sortTieBreaker1IsDidNotStart, _sortTieBreaker1IsFalseStart, _sortTieBreaker1IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber1, _sortTieBreaker1RoundTypeOrderNumber2), false);
            }
            // Needs at least two best rounds. Otherwise the tie-breaker 2 fields keep their
            // previous values.
            if (eventMainRoundSeedingResultSortViewModels.Count >= 2)
            {
                _sortTieBreaker2IsDisqualified = eventMainRoundSeedingResultSortViewModels[1].IsDisqualified;
                _sortTieBreaker2CompletedLaps = eventMainRoundSeedingResultSortViewModels[1].CompletedLaps;
                _sortTieBreaker2CompletedTime = eventMainRoundSeedingResultSortViewModels[1].CompletedTime;
                _sortTieBreaker2IsDidNotStart = eventMainRoundSeedingResultSortViewModels[1].IsDidNotStart;
                _sortTieBreaker2IsFalseStart = eventMainRoundSeedingResultSortViewModels[1].IsFalseStart;
                _sortTieBreaker2IsDidNotFinish = eventMainRoundSeedingResultSortViewModels[1].IsDidNotFinish;
                _sortTieBreaker2RoundTypeOrderNumber1 = eventMainRoundSeedingResultSortViewModels[1].Round.TypeOrderNumber;
                _tieBreakerDisplay = _tieBreakerDisplay + " " + DisplayHelper.RaceResult(_sortTieBreaker2IsDisqualified, _sortTieBreaker2CompletedLaps, _sortTieBreaker2CompletedTime, _sortTieBreaker2IsDidNotStart, _sortTieBreaker2IsFalseStart, _sortTieBreaker2IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker2RoundTypeOrderNumber1), false);
            }
        }
    }
}
