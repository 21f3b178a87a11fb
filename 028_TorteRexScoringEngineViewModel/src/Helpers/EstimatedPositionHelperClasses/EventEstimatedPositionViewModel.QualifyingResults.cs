/*
 * Resets a driver's estimated-position state and fills it from that driver's race entries.
 * Initialize clears the display text to null or empty and sets the sort keys to their worst
 * values, so a driver with no entries ranks last. GenerateQualifyingResults re-sorts the entries
 * once per metric and treats the first entry as the best. For each metric it records the value,
 * the disqualification flag and the TypeOrderNumber of the round that entry's race belongs to.
 * GenerateQualifyingResultDisplay then copies one of these best values into Result, chosen by
 * round type and the configured sorting setting.
 */
using System.Collections.Generic;
using System.Linq;
using TorteRex.Broadcasting.Objects.Methods;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses
{
    public partial class EventEstimatedPositionViewModel : ViewModelBase
    {
        /// <summary>
        /// Restores the per-driver state before the entries are evaluated again. Each sort key gets
        /// the value that loses under its own ordering, so stale numbers from an earlier pass
        /// cannot keep a driver ranked. Some fields are not touched here, such as the Top 2, Top 5
        /// and second and third fastest lap text; they keep their values until
        /// GenerateQualifyingResults writes them.
        /// </summary>
        private void Initialize(EventRoundTypePointRule eventRoundTypePointRule)
        {
            // General
            _isVisible = true;
            // int.MaxValue places a driver without a computed position after any real position in
            // an ascending sort.
            _position = int.MaxValue;
            // - Best Result
            _bestResultCompletedLaps = null;
            _bestResultCompletedTime = null;
            _bestResultRoundTypeOrderNumber = null;
            // - Best Top 3 Consecutive
            _bestTop3Consecutive = null;
            _bestTop3ConsecutiveRoundTypeOrderNumber = null;
            // - Best Fastest Lap
            _bestFastestLap = null;
            _bestFastestLapRoundTypeOrderNumber = null;
            // * Sortable Properties
            _sortBestResultIsDisqualified = false;
            // Zero laps and decimal.MaxValue time are the worst pair under the ordering in
            // GenerateQualifyingResults, which wants more laps and then less time. Any real result
            // therefore beats a driver with no entries.
            _sortBestResultCompletedLaps = 0;
            _sortBestResultCompletedTime = decimal.MaxValue;
            _sortBestResultIsDidNotStart = false;
            _sortBestResultIsFalseStart = false;
            _sortBestResultIsDidNotFinish = false;
            // decimal.MaxValue is the "no value" key for the lap-based metrics.
            // GenerateQualifyingResults writes the same value when the best entry lacks that
            // metric.
            _sortBestTop2ConsecutiveIsDisqualified = false;
            _sortBestTop2Consecutive = decimal.MaxValue;
            _sortBestTop3ConsecutiveIsDisqualified = false;
            _sortBestTop3Consecutive = decimal.MaxValue;
            _sortBestTop5AverageIsDisqualified = false;
            _sortBestTop5Average = decimal.MaxValue;
            _sortBestFastestLapIsDisqualified = false;
            _sortBestFastestLap = decimal.MaxValue;
            _points = string.Empty;
            // The default depends on the rule's sort direction, so it always loses to a real
            // score.
            _sortPoints = SetDefaultSortPoints(eventRoundTypePointRule);
            _tieBreaker = string.Empty;
            _sortTieBreakerLaps = 0;
            _sortTieBreakerTime = default;
            _sortAmountOfFirstPlaceFinishes = 0;
            _sortAmountOfSecondPlaceFinishes = 0;
            _sortAmountOfThirdPlaceFinishes = 0;
            _result = string.Empty;
            // A new detail object is created so nothing from the previous evaluation carries over.
            _estimatedPositionDataDriverDetail = new EstimatedPositionDataDriverDetail();
        }

        /// <summary>
        /// Returns the losing score for the rule's direction: 0 when the highest number wins,
        /// long.MaxValue otherwise. A null rule makes SortType null through ?., which matches no
        /// case and falls to long.MaxValue. So does any other SortType value.
        /// </summary>
        private long SetDefaultSortPoints(EventRoundTypePointRule eventRoundTypePointRule)
        {
            switch (eventRoundTypePointRule?.SortType)
            {
                case SortType.HighestNumberIsBest:
                return 0;

                default: 
                return long.MaxValue;
            }
        }
        
        /// <summary>
        /// Keeps only the entries whose EventRegistrationLID equals the registration's LID,
        /// returned as a new list; the input list is not changed.
        /// </summary>
        private List<RaceEntry> FilterDriverRaceResultsForQualifiers(List<RaceEntry> allRaceEntries, EventRegistration eventRegistration)
        {
            return allRaceEntries.Where(x => x.EventRegistrationLID == eventRegistration.LID).ToList();
        }

        /// <summary>
        /// Works out each "best" metric across one driver's entries. Every block sorts entries that
        /// are not disqualified first (false orders before true), then puts entries that have the
        /// metric ahead of those that don't, then sorts the metric ascending. Example for fastest
        /// lap: A (disqualified, 20.1), B (21.5), C (none) sorts to B, C, A, so B's 21.5 wins even
        /// though A is faster. A disqualified entry comes first only when every entry is
        /// disqualified.
        /// </summary>
        private void GenerateQualifyingResults(List<Round> rounds, List<Race> races, List<RaceEntry> raceEntries)
        {
            // Every block below reads raceEntries[0], which would throw on an empty list.
            // Returning early leaves the values Initialize set.
            if (raceEntries.Count == 0)
            {
                return;
            }

            // Best Result
            raceEntries = raceEntries
                          .OrderBy(x => x.IsDisqualified)
                          .ThenByDescending(x => x.CompletedLaps)
                          .ThenBy(x => x.CompletedTime)
                          .ToList();

            // Laps outrank time. Example: A has 10 laps in 301.8, B has 11 laps in 330.0, neither
            // is disqualified; B is best because its lap count is higher, even though its time is
            // worse.
            _bestResultCompletedLaps = raceEntries[0].CompletedLaps.ToString();
            _bestResultCompletedTime = DisplayHelper.ToSecondsString(raceEntries[0].CompletedTime);
            _sortBestResultIsDisqualified = raceEntries[0].IsDisqualified;
            _sortBestResultCompletedLaps = raceEntries[0].CompletedLaps;
            _sortBestResultCompletedTime = raceEntries[0].CompletedTime;
            _sortBestResultIsDidNotStart = raceEntries[0].IsDidNotStart;
            _sortBestResultIsFalseStart = raceEntries[0].IsFalseStart;
            _sortBestResultIsDidNotFinish = raceEntries[0].IsDidNotFinish;
            // Traces the best entry to its race and then to that race's round. First() throws
            // InvalidOperationException if the race or round is not in the lists passed in.
            var race = races.Where(x => x.LID == raceEntries.First().RaceLID).First();
            var roundTypeOrderNumberRound = rounds.Where(x => x.LID == race.RoundLID).First();
            _bestResultRoundTypeOrderNumber = roundTypeOrderNumberRound.TypeOrderNumber.ToString();

            // Best Top 2 Consecutive
            raceEntries = raceEntries
                          .OrderBy(x => x.IsDisqualified)
                          .ThenByDescending(x => x.Top2Consecutive.HasValue)
                          .ThenBy(x => x.Top2Consecutive)
                          .ToList();

            // Because of the ordering, this flag is true only when all of the driver's entries are
            // disqualified.
            _sortBestTop2ConsecutiveIsDisqualified = raceEntries[0].IsDisqualified;
            // No value on the top entry means no entry in its disqualification group has a Top 2
            // value. The sort key then falls back to the losing decimal.MaxValue.
            if (raceEntries[0].Top2Consecutive.HasValue == false)
            {
                _sortBestTop2Consecutive = decimal.MaxValue;
                _bestTop2Consecutive = string.Empty;
            }
            else
            {
                _sortBestTop2Consecutive = raceEntries[0].Top2Consecutive.Value;
                // A disqualified best shows "DQ" as text, but the numeric value is still kept as
                // the sort key.
                if (_sortBestTop2ConsecutiveIsDisqualified == true)
                {
                    _bestTop2Consecutive = "DQ";
                }
                else
                {
                    _bestTop2Consecutive = DisplayHelper.ToSecondsString(raceEntries[0].Top2Consecutive.Value);
                }
            }

            // The lookup runs again because the best Top 2 entry may come from a different race
            // than the best result.
            race = races.Where(x => x.LID == raceEntries.First().RaceLID).First();
            roundTypeOrderNumberRound = rounds.Where(x => x.LID == race.RoundLID).First();
            _bestTop2ConsecutiveRoundTypeOrderNumber = roundTypeOrderNumberRound.TypeOrderNumber.ToString();

            // Best Top 3 Consecutive
            raceEntries = raceEntries
                          .OrderBy(x => x.IsDisqualified)
                          .ThenByDescending(x => x.Top3Consecutive.HasValue)
                          .ThenBy(x => x.Top3Consecutive)
                          .ToList();

            // Same pattern for Top 3 Consecutive: re-sorted list, flag, value or losing key, then
            // "DQ" or seconds text.
            _sortBestTop3ConsecutiveIsDisqualified = raceEntries[0].IsDisqualified;
            if (raceEntries[0].Top3Consecutive.HasValue == false)
            {
                _sortBestTop3Consecutive = decimal.MaxValue;
                _bestTop3Consecutive = string.Empty;
            }
            else
            {
                _sortBestTop3Consecutive = raceEntries[0].Top3Consecutive.Value;
                if (_sortBestTop3ConsecutiveIsDisqualified == true)
                {
                    _bestTop3Consecutive = "DQ";
                }
                else
                {
                    _bestTop3Consecutive = DisplayHelper.ToSecondsString(raceEntries[0].Top3Consecutive.Value);
                }
            }

            // Records which round the best Top 3 entry came from, looked up in the same way as
            // above.
            race = races.Where(x => x.LID == raceEntries.First().RaceLID).First();
            roundTypeOrderNumberRound = rounds.Where(x => x.LID == race.RoundLID).First();
            _bestTop3ConsecutiveRoundTypeOrderNumber = roundTypeOrderNumberRound.TypeOrderNumber.ToString();

            // Best Top 5 Average
            raceEntries = raceEntries
                          .OrderBy(x => x.IsDisqualified)
                          .ThenByDescending(x => x.Top5Average.HasValue)
                          .ThenBy(x => x.Top5Average)
                          .ToList();

            // Top 5 Average follows the same rules, with its own flag and round number.
            _sortBestTop5AverageIsDisqualified = raceEntries[0].IsDisqualified;
            if (raceEntries[0].Top5Average.HasValue == false)
            {
                _sortBestTop5Average = decimal.MaxValue;
                _bestTop5Average = string.Empty;
            }
            else
            {
                _sortBestTop5Average = raceEntries[0].Top5Average.Value;
                if (_sortBestTop5AverageIsDisqualified == true)
                {
                    _bestTop5Average = "DQ";
                }
                else
                {
                    _bestTop5Average = DisplayHelper.ToSecondsString(raceEntries[0].Top5Average.Value);
                }
            }

            race = races.Where(x => x.LID == raceEntries.First().RaceLID).First();
            roundTypeOrderNumberRound = rounds.Where(x => x.LID == race.RoundLID).First();
            _bestTop5AverageRoundTypeOrderNumber = roundTypeOrderNumberRound.TypeOrderNumber.ToString();

            // Best Fastest Lap
            raceEntries = raceEntries
                          .OrderBy(x => x.IsDisqualified)
                          .ThenByDescending(x => x.FastestLap.HasValue)
                          .ThenBy(x => x.FastestLap)
                          .ToList();

            // Fastest lap: the lowest single lap among the entries in the top disqualification
            // group that have one.
            _sortBestFastestLapIsDisqualified = raceEntries[0].IsDisqualified;
            if (raceEntries[0].FastestLap.HasValue == false)
            {
                _sortBestFastestLap = decimal.MaxValue;
                _bestFastestLap = string.Empty;
            }
            else
            {
                _sortBestFastestLap = raceEntries[0].FastestLap.Value;
                if (_sortBestFastestLapIsDisqualified == true)
                {
                    _bestFastestLap = "DQ";
                }
                else
                {
                    _bestFastestLap = DisplayHelper.ToSecondsString(raceEntries[0].FastestLap.Value);
                }
            }

            // The fastest lap's round is found separately, since it can differ from the rounds of
            // the other metrics.
            race = races.Where(x => x.LID == raceEntries.First().RaceLID).First();
            roundTypeOrderNumberRound = rounds.Where(x => x.LID == race.RoundLID).First();
            _bestFastestLapRoundTypeOrderNumber = roundTypeOrderNumberRound.TypeOrderNumber.ToString();

            // Best Second Fastest Lap
            raceEntries = raceEntries
                          .OrderBy(x => x.IsDisqualified)
                          .ThenByDescending(x => x.SecondFastestLap.HasValue)
                          .ThenBy(x => x.SecondFastestLap)
                          .ToList();

            // Second fastest lap is only shown by GenerateQualifyingResultDisplay when the main
            // seeding type is SecondFastestLap.
            _sortBestSecondFastestLapIsDisqualified = raceEntries[0].IsDisqualified;
            if (raceEntries[0].SecondFastestLap.HasValue == false)
            {
                _sortBestSecondFastestLap = decimal.MaxValue;
                _bestSecondFastestLap = string.Empty;
            }
            else
            {
                _sortBestSecondFastestLap = raceEntries[0].SecondFastestLap.Value;
                if (_sortBestSecondFastestLapIsDisqualified == true)
                {
                    _bestSecondFastestLap = "DQ";
                }
                else
                {
                    _bestSecondFastestLap = DisplayHelper.ToSecondsString(raceEntries[0].SecondFastestLap.Value);
                }
            }

            race = races.Where(x => x.LID == raceEntries.First().RaceLID).First();
            roundTypeOrderNumberRound = rounds.Where(x => x.LID == race.RoundLID).First();
            _bestSecondFastestLapRoundTypeOrderNumber = roundTypeOrderNumberRound.TypeOrderNumber.ToString();

            // Best Third Fastest Lap
            raceEntries = raceEntries
                          .OrderBy(x => x.IsDisqualified)
                          .ThenByDescending(x => x.ThirdFastestLap.HasValue)
                          .ThenBy(x => x.ThirdFastestLap)
                          .ToList();

            // Third fastest lap is computed the same way. GenerateQualifyingResultDisplay never
            // chooses it.
            _sortBestThirdFastestLapIsDisqualified = raceEntries[0].IsDisqualified;
            if (raceEntries[0].ThirdFastestLap.HasValue == false)
            {
                _sortBestThirdFastestLap = decimal.MaxValue;
                _bestThirdFastestLap = string.Empty;
            }
            else
            {
                _sortBestThirdFastestLap = raceEntries[0].ThirdFastestLap.Value;
                if (_sortBestThirdFastestLapIsDisqualified == true)
                {
                    _bestThirdFastestLap = "DQ";
                }
                else
                {
                    _bestThirdFastestLap = DisplayHelper.ToSecondsString(raceEntries[0].ThirdFastestLap.Value);
                }
            }

            race = races.Where(x => x.LID == raceEntries.First().RaceLID).First();
            roundTypeOrderNumberRound = rounds.Where(x => x.LID == race.RoundLID).First();
            _bestThirdFastestLapRoundTypeOrderNumber = roundTypeOrderNumberRound.TypeOrderNumber.ToString();
        }

        /// <summary>
        /// Sets Result from the values GenerateQualifyingResults stored, so it must run after that
        /// method to show current data. The round type selects which setting applies:
        /// practiceSortingType for Practice, seedingSortingType for Seeding and mainSeedingType for
        /// Main. Any other round type gets an empty string.
        /// </summary>
        private void GenerateQualifyingResultDisplay(RoundType roundType, SortingType practiceSortingType, SortingType seedingSortingType, MainSeedingType mainSeedingType)
        {
            switch (roundType)
            {
                case RoundType.Practice:
                    switch (practiceSortingType)
                    {
                        case SortingType.BestResult:
                        // Only the best-result cases (and the consolation cases below) substitute
                        // "N/A" for null. The other metrics are assigned exactly as the properties
                        // return them.
                        Result = BestResultWithRoundTypeOrderNumber ?? "N/A";
                        break;

                        case SortingType.Top2Consecutive:
                        Result = BestTop2ConsecutiveWithRoundTypeOrderNumber;
                        break;

                        case SortingType.Top3Consecutive:
                        Result = BestTop3ConsecutiveWithRoundTypeOrderNumber;
                        break;

                        case SortingType.Top5Average:
                        Result = BestTop5AverageWithRoundTypeOrderNumber;
                        break;

                        case SortingType.FastestLap:
                        Result = BestFastestLapWithRoundTypeOrderNumber;
                        break;

                        default:
                        Result = string.Empty;
                        break;
                    }
                break;

                case RoundType.Seeding:
                    // Seeding maps its sorting type to the same properties as Practice.
                    switch (seedingSortingType)
                    {
                        case SortingType.BestResult:
                        Result = BestResultWithRoundTypeOrderNumber ?? "N/A";
                        break;

                        case SortingType.Top2Consecutive:
                        Result = BestTop2ConsecutiveWithRoundTypeOrderNumber;
                        break;

                        case SortingType.Top3Consecutive:
                        Result = BestTop3ConsecutiveWithRoundTypeOrderNumber;
                        break;

                        case SortingType.Top5Average:
                        Result = BestTop5AverageWithRoundTypeOrderNumber;
                        break;

                        case SortingType.FastestLap:
                        Result = BestFastestLapWithRoundTypeOrderNumber;
                        break;

                        default:
                        Result = string.Empty;
                        break;
                    }
                break;

                case RoundType.Main:
                    switch (mainSeedingType)
                    {
                        case MainSeedingType.BestResult:
                        Result = BestResultWithRoundTypeOrderNumber ?? "N/A";
                        break;

                        case MainSeedingType.Top2Consecutive:
                        Result = BestTop2ConsecutiveWithRoundTypeOrderNumber;
                        break;

                        case MainSeedingType.Top3Consecutive:
                        Result = BestTop3ConsecutiveWithRoundTypeOrderNumber;
                        break;

                        case MainSeedingType.Top5Average:
                        Result = BestTop5AverageWithRoundTypeOrderNumber;
                        break;

                        case MainSeedingType.FastestLap:
                        Result = BestFastestLapWithRoundTypeOrderNumber;
                        break;

                        // The consolation cases use the plain best values, without the
                        // round-number form used by the other cases.
                        case MainSeedingType.ConsolationRoundTypeBestResult:
                        Result = BestResult ?? "N/A";
                        break;

                        case MainSeedingType.ConsolationRoundTypeFastestLap:
                        Result = BestFastestLap ?? "N/A";
                        break;

                        // Manual, SwissSystem, Misc1 and Misc2 show no qualifying figure.
                        case MainSeedingType.Manual:
                        Result = string.Empty;
                        break;

                        case MainSeedingType.SwissSystem:
                        Result = string.Empty;
                        break;

                        case MainSeedingType.Misc1:
                        Result = string.Empty;
                        break;

                        case MainSeedingType.Misc2:
                        Result = string.Empty;
                        break;

                        // This is the only place the second fastest lap reaches Result.
                        case MainSeedingType.SecondFastestLap:
                        Result = BestSecondFastestLapWithRoundTypeOrderNumber;
                        break;

                        default:
                        Result = string.Empty;
                        break;
                    }
                break;

                default:
                Result = string.Empty;
                break;
            }
        }

        /// <summary>
        /// Uses the same registration-LID filter as FilterDriverRaceResultsForQualifiers and also
        /// returns a new list.
        /// </summary>
        private List<RaceEntry> FilterDriverRaceEntriesForMainsByEventRegistration(List<RaceEntry> allRaceEntries, EventRegistration eventRegistration)
        {
            return allRaceEntries.Where(x => x.EventRegistrationLID == eventRegistration.LID).ToList();
        }
    }
}
