/*
 * Finds, among the entries in _raceEntries, the best value for each timing metric and for points,
 * and stores that value, the entry's status flags and its round's TypeOrderNumber in the class's
 * _sort fields. Each timing metric follows the same pattern: copy the list, write -1.0 over null
 * values, sort with disqualified entries last and -1.0 values after real ones, then take the first
 * entry. The copies hold the same RaceEntry objects, so these sentinel writes change the shared
 * entries. The points section runs only when a point rule is given. It relies on Top3Consecutive
 * having been restored to null before the best-rounds loop reads it.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses
{
    public partial class EventSeedingViewModel : ViewModelBase
    {

        /// <summary>
        /// Race and round lookups use First(), so every entry's RaceLID must match a race in
        /// allRaces and that race's RoundLID must match a round in allRounds, or
        /// InvalidOperationException is thrown; bestRoundsCount is cast to int before use.
        /// </summary>
        private void CalculateBestResults(EventRoundTypePointRule? eventRoundTypePointRule, List<Round> allRounds, List<Race> allRaces, long bestRoundsCount)
        {
            // check if NULL and update them with -1.0   
            List<RaceEntry> raceEntriesFileByFastestLap = new List<RaceEntry>(_raceEntries);
            if (raceEntriesFileByFastestLap.Count > 0)
            {
                foreach (RaceEntry raceEntry in raceEntriesFileByFastestLap)
                {
                    if (raceEntry.FastestLap == null)
                    {
                        raceEntry.FastestLap = -1.0M;
                    }
                }

                // Sorting on false-before-true puts entries that are not disqualified first, then
                // entries with a real lap before -1.0 ones, then the lowest lap. For example, with
                // A disqualified at 30.1, B at 31.0 and C null, B is chosen.
                RaceEntry fastestLapRaceEntry = raceEntriesFileByFastestLap.OrderBy(x => x.IsDisqualified).ThenBy(x => x.FastestLap == -1.0M).ThenBy(x => x.FastestLap).First();

                _sortFastestSingleLapIsDisqualified = fastestLapRaceEntry.IsDisqualified;
                // Did-not-finish counts here only when the entry is not also marked did-not-start.
                _sortFastestSingleLapIsDidNotFinish = fastestLapRaceEntry.IsDidNotFinish && !fastestLapRaceEntry.IsDidNotStart;

                // If even the chosen entry has the sentinel, no entry had a lap time, so the
                // stored time becomes null.
                if (fastestLapRaceEntry.FastestLap == -1.0M)
                {
                    _sortFastestSingleLapTime = null;
                }
                else
                {
                    _sortFastestSingleLapTime = fastestLapRaceEntry.FastestLap;
                }

                Race race = allRaces.Where(x => x.LID == fastestLapRaceEntry.RaceLID).First();
                Round round = allRounds.Where(x => x.LID == race.RoundLID).First();

                _sortFastestSingleLapRoundTypeOrderNumber = round.TypeOrderNumber;
            }

            // The best single round puts entries that are not disqualified first, then the most
            // completed laps, then the shortest completed time; FirstOrDefault yields null on an
            // empty list, which skips this block.
            RaceEntry? fastestRoundRaceEntry = _raceEntries.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).FirstOrDefault();
            if (fastestRoundRaceEntry != null)
            {

                _sortFastestSingleRoundIsDisqualified = fastestRoundRaceEntry.IsDisqualified;
                _sortFastestSingleRoundCompletedLaps = fastestRoundRaceEntry.CompletedLaps;
                _sortFastestSingleRoundCompletedTime = fastestRoundRaceEntry.CompletedTime;
                _sortFastestSingleRoundIsDidNotStart = fastestRoundRaceEntry.IsDidNotStart;
                _sortFastestSingleRoundIsFalseStart = fastestRoundRaceEntry.IsFalseStart;
                _sortFastestSingleRoundIsDidNotFinish = fastestRoundRaceEntry.IsDidNotFinish;

                Race race = allRaces.Where(x => x.LID == fastestRoundRaceEntry.RaceLID).First();
                Round round = allRounds.Where(x => x.LID == race.RoundLID).First();

                _sortFastestSingleRoundTypeOrderNumber = round.TypeOrderNumber;
            }

            // SORT - Top2Consecutive
            List<RaceEntry> raceEntriesTop2ConsecutiveResults = new List<RaceEntry>(_raceEntries);
            if (raceEntriesTop2ConsecutiveResults.Count > 0)
            {
                foreach (RaceEntry raceEntry in raceEntriesTop2ConsecutiveResults)
                {
                    if (raceEntry.Top2Consecutive == null)
                    {
                        raceEntry.Top2Consecutive = -1.0M;
                    }
                }

                // Same ordering as the fastest lap, applied to Top2Consecutive; the -1.0 written
                // above is left on the entries.
                RaceEntry raceEntryTop2ConsecutiveResults = raceEntriesTop2ConsecutiveResults.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top2Consecutive == -1.0M).ThenBy(x => x.Top2Consecutive).First();

                _sortTop2ConsecutiveIsDisqualified = raceEntryTop2ConsecutiveResults.IsDisqualified;
                _sortTop2ConsecutiveIsDidNotFinish = raceEntryTop2ConsecutiveResults.IsDidNotFinish && !raceEntryTop2ConsecutiveResults.IsDidNotStart;

                if (raceEntryTop2ConsecutiveResults.Top2Consecutive == -1.0M)
                {
                    _sortTop2ConsecutiveTime = null;
                }
                else
                {
                    _sortTop2ConsecutiveTime = raceEntryTop2ConsecutiveResults.Top2Consecutive;
                }

                Race race = allRaces.Where(x => x.LID == raceEntryTop2ConsecutiveResults.RaceLID).First();
                Round round = allRounds.Where(x => x.LID == race.RoundLID).First();

                _sortTop2ConsecutiveTimeRoundTypeOrderNumber = round.TypeOrderNumber;
            }


            // SORT - Top3Consecutive
            List<RaceEntry> raceEntriesTop3ConsecutiveResults = new List<RaceEntry>(_raceEntries);
            if (raceEntriesTop3ConsecutiveResults.Count > 0)
            {
                foreach (RaceEntry raceEntry in raceEntriesTop3ConsecutiveResults)
                {
                    if (raceEntry.Top3Consecutive == null)
                    {
                        raceEntry.Top3Consecutive = -1.0M;
                    }
                }

                // Same ordering again, for Top3Consecutive.
                RaceEntry raceEntryTop3ConsecutiveResults = raceEntriesTop3ConsecutiveResults.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top3Consecutive == -1.0M).ThenBy(x => x.Top3Consecutive).First();

                _sortTop3ConsecutiveIsDisqualified = raceEntryTop3ConsecutiveResults.IsDisqualified;
                _sortTop3ConsecutiveIsDidNotFinish = raceEntryTop3ConsecutiveResults.IsDidNotFinish && !raceEntryTop3ConsecutiveResults.IsDidNotStart;

                if (raceEntryTop3ConsecutiveResults.Top3Consecutive == -1.0M)
                {
                    _sortTop3ConsecutiveTime = null;
                }
                else
                {
                    _sortTop3ConsecutiveTime = raceEntryTop3ConsecutiveResults.Top3Consecutive;
                }

                Race race = allRaces.Where(x => x.LID == raceEntryTop3ConsecutiveResults.RaceLID).First();
                Round round = allRounds.Where(x => x.LID == race.RoundLID).First();

                _sortTop3ConsecutiveTimeRoundTypeOrderNumber = round.TypeOrderNumber;

                // Put the null values back so the shared entries keep their original state.
                foreach (RaceEntry raceEntry in raceEntriesTop3ConsecutiveResults)
                {
                    // Restoring null matters for the best-rounds loop below, whose null check
                    // would otherwise let a -1.0 be taken as the fastest Top3Consecutive.
                    if (raceEntry.Top3Consecutive == -1.0M)
                    {
                        raceEntry.Top3Consecutive = null;
                    }
                }
            }

            // SORT - Top5Average
            List<RaceEntry> raceEntriesTop5AverageResults = new List<RaceEntry>(_raceEntries);
            if (raceEntriesTop5AverageResults.Count > 0)
            {
                foreach (RaceEntry raceEntry in raceEntriesTop5AverageResults)
                {
                    if (raceEntry.Top5Average == null)
                    {
                        raceEntry.Top5Average = -1.0M;
                    }
                }

                // Same ordering for Top5Average; as with the fastest lap and Top2Consecutive, the
                // -1.0 values stay on the entries.
                RaceEntry raceEntryTop5AverageResults = raceEntriesTop5AverageResults.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top5Average == -1.0M).ThenBy(x => x.Top5Average).First();

                _sortTop5AverageIsDisqualified = raceEntryTop5AverageResults.IsDisqualified;
                _sortTop5AverageIsDidNotFinish = raceEntryTop5AverageResults.IsDidNotFinish && !raceEntryTop5AverageResults.IsDidNotStart;

                if (raceEntryTop5AverageResults.Top5Average == -1.0M)
                {
                    _sortTop5AverageTime = null;
                }
                else
                {
                    _sortTop5AverageTime = raceEntryTop5AverageResults.Top5Average;
                }

                Race race = allRaces.Where(x => x.LID == raceEntryTop5AverageResults.RaceLID).First();
                Round round = allRounds.Where(x => x.LID == race.RoundLID).First();

                _sortTop5AverageTimeRoundTypeOrderNumber = round.TypeOrderNumber;
            }

            if (eventRoundTypePointRule != null)
            {
                // The multiplier turns every "best" into "lowest after multiplying": Ascending
                // keeps 1, so points 3 beat 7; any other sort type uses -1, so -7 is less than -3
                // and 7 wins.
                int incrementMultiplier = 1;
                if (eventRoundTypePointRule.SortType != SortType.Ascending)
                {
                    incrementMultiplier = -1;
                }

                // Entries with null points are excluded here, so the best points in a round come
                // only from scored entries.
                List<RaceEntry> raceEntriesWithPoints = _raceEntries.Where(x => x.Points != null).ToList();
                if (raceEntriesWithPoints.Count > 0)
                {
                    RaceEntry bestQualPointsInRoundRaceEntry = raceEntriesWithPoints.OrderBy(x => x.Points * incrementMultiplier).First();

                    _sortBestPointsInRoundIsDidNotFinish = bestQualPointsInRoundRaceEntry.IsDidNotFinish && !bestQualPointsInRoundRaceEntry.IsDidNotStart;
                    _sortBestPointsInRound = bestQualPointsInRoundRaceEntry.Points;

                    Race race = allRaces.Where(x => x.LID == bestQualPointsInRoundRaceEntry.RaceLID).First();
                    Round round = allRounds.Where(x => x.LID == race.RoundLID).First();

                    _sortBestPointsInRoundTypeOrderNumber = round.TypeOrderNumber;
                }

                // Both fields get a starting value here, but the if/else further down always
                // assigns them again.
                _sortBestPointsInRounds = long.MaxValue * incrementMultiplier;
                _bestPointsInRoundsBreakdown = string.Empty;

                // get all raceentries for the rounds, substituting a raceEntry without points if the raceEntry isn't found
                List<RaceEntry> raceEntriesForAllRounds = new List<RaceEntry>();
                // One entry is collected per race across all rounds; a race with no entry in
                // _raceEntries gets a blank RaceEntry with null points, so unscored races still
                // fill slots.
                foreach (Round round in allRounds)
                {
                    List<Race> racesForRound = allRaces.Where(x => x.RoundLID == round.LID).ToList();
                    foreach (Race raceForRound in racesForRound)
                    {
                        RaceEntry? raceEntry = _raceEntries.Where(x => x.RaceLID == raceForRound.LID).FirstOrDefault();
                        if (raceEntry != null)
                        {
                            raceEntriesForAllRounds.Add(raceEntry);
                        }
                        else
                        {
                            raceEntry = new RaceEntry();
                            raceEntry.Points = null;
                            raceEntriesForAllRounds.Add(raceEntry);
                        }
                    }
                }

                // Scored entries sort by their multiplied points, and null points map to
                // long.MaxValue so blanks fall last; ties go to more laps, then less time, and
                // only the first bestRoundsCount are kept. A count larger than the list keeps
                // everything.
                List<RaceEntry> raceEntriesForBestRounds = raceEntriesForAllRounds
                        .OrderBy(x => (x.Points.HasValue) ? x.Points.Value * incrementMultiplier : long.MaxValue) // the order of the following is reversed x.Points * incrementMultiplier, etc.
                        .ThenByDescending(x => x.CompletedLaps)
                        .ThenBy(x => x.CompletedTime)
                        .Take((int)bestRoundsCount)
                        .ToList();

                // if NULL Points are included set the _sortBestPointsInRounds to NULL and _bestPointsInRoundsBreakdown to string.empty
                if (raceEntriesForBestRounds.Where(x => x.Points == null).Any())
                {
                    // This happens when fewer scored races exist than bestRoundsCount. For
                    // example, a count of 3 with only two scored races out of four puts a blank in
                    // the third slot, so no total is given.
                    _sortBestPointsInRounds = null;
                    _bestPointsInRoundsBreakdown = string.Empty;
                }
                else
                {
                    // With a count of 0 the list is empty, so the sum is 0 and the breakdown
                    // becomes "[]".
                    _sortBestPointsInRounds = raceEntriesForBestRounds.Sum(x => x.Points!.Value);

                    _bestPointsInRoundsBreakdown = "[";
                    foreach (RaceEntry raceEntry in raceEntriesForBestRounds)
                    {
                        // The string still being exactly "[" marks the first element, so only
                        // later points are prefixed with a comma. Points 1 and 2 give "[1,2]" and
                        // a total of 3.
                        if (_bestPointsInRoundsBreakdown == "[")
                        {
                            _bestPointsInRoundsBreakdown += raceEntry.Points!.Value;
                        }
                        else
                        {
                            _bestPointsInRoundsBreakdown += "," + raceEntry.Points!.Value;
                        }

                        // This only ever lowers the value already held in
                        // _sortFastestTop3Consecutive, ending at the smallest Top3Consecutive
                        // among the chosen best rounds.
                        if (raceEntry.Top3Consecutive != null && _sortFastestTop3Consecutive > raceEntry.Top3Consecutive!.Value)
                        {
                            _sortFastestTop3Consecutive = raceEntry.Top3Consecutive.Value;
                        }

                        // Laps and times are added onto the fields' existing values rather than
                        // assigned, giving sums across the chosen rounds.
                        _sortTieBreaker1CompletedLaps += raceEntry.CompletedLaps;
                        _sortTieBreaker1CompletedTime += raceEntry.CompletedTime;
                    }
                    _bestPointsInRoundsBreakdown += "]";
                }

                // Points in all rounds ignoring how many Points are entered or in races entered
                if (eventRoundTypePointRule.SortType == SortType.Ascending)
                {
                    _sortTotalPoints = long.MaxValue;
                }
                else
                {
                    _sortTotalPoints = long.MinValue;
                }

                _totalPointsBreakdown = string.Empty;

                foreach (RaceEntry raceEntry in _raceEntries)
                {
                    if (raceEntry.Points != null)
                    {
                        // The first scored entry replaces the starting value instead of adding to
                        // it, which would overflow; later entries add normally.
                        if (_sortTotalPoints == long.MinValue || _sortTotalPoints == long.MaxValue)
                        {
                            _sortTotalPoints = raceEntry.Points.Value;
                        }
                        else
                        {
                            _sortTotalPoints += raceEntry.Points.Value;
                        }

                        Race race = allRaces.Where(x => x.LID == raceEntry.RaceLID).First();
                        Round round = allRounds.Where(x => x.LID == race.RoundLID).First();
                        if (_totalPointsBreakdown == string.Empty)
                        {
                            _totalPointsBreakdown = "[";
                        }
                        // Each point value is followed by a comma, and the last comma is trimmed
                        // below. Points 5 and 8 build "[5,8," and end as "[5,8]".
                        _totalPointsBreakdown += raceEntry.Points!.Value + ",";
                    }
                }

                // When no entry had points, the breakdown stays empty rather than becoming "[]".
                if (_totalPointsBreakdown != string.Empty)
                {
                    if (_totalPointsBreakdown.Length > 0)
                    {
                        _totalPointsBreakdown = _totalPointsBreakdown.Substring(0, _totalPointsBreakdown.Length - 1);
                    }
                    _totalPointsBreakdown += "]";
                }
            }
        }
    }
}
