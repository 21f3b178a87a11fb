/*
 * Builds a ranked, combined-classes qualifying table for one event, with one row for every
 * registered driver. It loads the event's active qualifying rounds up to a round limit, then their
 * races, entries, registrations, drivers and classes from ScoringEngineGlobal.DataManager, and
 * returns an empty list as soon as any of these is missing. Each driver gets a round result for
 * every round of every class, filled from their race entry when it is complete. Each class is
 * scored on its best rounds, and the rest are marked as drops. Tie-break totals are then built,
 * the rows are sorted by the chosen rule, and positions 1..n are assigned.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class EventHelper
{
    /// <summary>
    /// Works out the best combined classes qualifier results.
    /// </summary>
    public static List<BestQualifierCombinedClassesResult> GenerateBestQualifierCombinedClassesResultsForEvent(long eventLID, long bestNumberOfRoundsCount, long orderNumberMax, CombinedClassesTieBreakerRule combinedClassesTieBreakerRule)
    {
        // Every early exit below returns this empty list, so callers see no rows rather than null.
        List<BestQualifierCombinedClassesResult> results = [];

        Event uniqueEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
        if (uniqueEvent == null)
        {
            return results;
        }
        // Only qualifying events are scored here; any other event type yields no results.
        if (uniqueEvent.Type != EventType.Qualifying)
        {
            return results;
        }

        List<Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(eventLID, RoundType.Qualifying);
        if (rounds.Count == 0)
        {
            return results;
        }
        //trim rounds to max order number
        foreach (Round round in rounds.ToArray())
        {
            // The loop walks a copy made by ToArray so Remove can change the list safely; with
            // orderNumberMax 3, rounds numbered 1 to 3 stay and round 4 onward are dropped.
            if (round.TypeOrderNumber > orderNumberMax)
            {
                rounds.Remove(round);
            }
        }

        List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(rounds.Select(x => x.LID).ToList());
        if (races.Count == 0)
        {
            return results;
        }

        List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(races.Select(x => x.LID).ToList());
        if (raceEntries.Count == 0)
        {
            return results;
        }

        List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(eventLID);
        if (eventRegistrations.Count == 0)
        {
            return results;
        }

        // One driver can hold more than one registration, so Distinct keeps the driver lookup to
        // one entry per driver.
        List<long> driverLIDsForEvent = eventRegistrations.Select(x => x.DriverLID).Distinct().ToList();
        List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(driverLIDsForEvent);
        if (drivers.Count == 0)
        {
            return results;
        }

        List<long> raceClassLIDs = races.Select(x => x.RaceClassLID).Distinct().ToList();
        List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);
        if (raceClasses.Count == 0)
        {
            return results;
        }

        //max finish position to be used on races that have more race entries than others
        long maxRaceEntryCountForBestRaceInClass = 0;
        // The largest entry count of any race in the event sets how many finishing-position slots
        // each driver gets; if the biggest race has 8 entries, keys 1 to 8 are seeded with 0.
        foreach (Race race in races)
        {
            long raceEntryCount = raceEntries.Where(x => x.RaceLID == race.LID).Count();

            if (maxRaceEntryCountForBestRaceInClass < raceEntryCount)
            {
                maxRaceEntryCountForBestRaceInClass = raceEntryCount;
            }
        }

        // A row is made for every registered driver, even one with no race entries, so such
        // drivers still appear and are scored on default points.
        foreach (Driver driver in drivers)
        {
            BestQualifierCombinedClassesResult uniqueResult = new()
            {
                DriverLID = driver.LID,
                EventRegistrations = []
            };

            List<EventRegistration> eventRegistrationsForDriver = [.. eventRegistrations.Where(x => x.DriverLID == driver.LID)];
            if (eventRegistrationsForDriver.Count > 0)
            {
                uniqueResult.EventRegistrations.AddRange(eventRegistrationsForDriver);
            }

            uniqueResult.Position = 0;
            uniqueResult.DriverName = DisplayHelper.DriverNameDisplay(driver, null, null, null, false, false, NameDisplayOrder.FirstNameLastName);
            uniqueResult.RoundResults = [];
            uniqueResult.RaceClassDrops = [];
            uniqueResult.FinishingPositionTotals = [];
            for (int i = 0; i < maxRaceEntryCountForBestRaceInClass; i++)
            {
                uniqueResult.FinishingPositionTotals.Add(i + 1, 0);
            }
            uniqueResult.RaceClassBestLaps = [];
            uniqueResult.RaceClassBestTimes = [];

            results.Add(uniqueResult);
        }

        // Round results are built class by class, so a driver's RoundResults holds one item per
        // class round, grouped by class.
        foreach (RaceClass raceClass in raceClasses)
        {
            List<Race> racesForRaceClass = [.. races.Where(x => x.RaceClassLID == raceClass.LID)];
            if (racesForRaceClass.Count == 0)
            {
                continue;
            }

            //get all the distinct round lids for current race class
            List<long> roundLIDsForRaceClass = racesForRaceClass.Select(x => x.RoundLID).Distinct().ToList();

            //get the rounds for the current race class
            List<Round> roundsForRaceClass = [.. rounds.Where(x => roundLIDsForRaceClass.Contains(x.LID))];
            if (roundsForRaceClass.Count == 0)
            {
                continue;
            }

            //determine max race entry counts for each round for current race class
            long maxRaceEntryCountForRound = 1;
            // The largest race in this class across all its rounds, starting from 1, is the
            // default position and points for a round with no complete result; with class races of
            // 6 and 9 entries, a missing round scores 9.
            foreach (Race race in racesForRaceClass)
            {
                long raceEntryCount = raceEntries.Where(x => x.RaceLID == race.LID).Count();

                if (maxRaceEntryCountForRound < raceEntryCount)
                {
                    maxRaceEntryCountForRound = raceEntryCount;
                }
            }

            // Every driver gets a round result for every round of this class, whether or not they
            // raced in it, so absences carry the default penalty points.
            foreach (BestQualifierCombinedClassesResult result in results)
            {
                foreach (Round round in roundsForRaceClass)
                {
                    // The defaults count as an incomplete round scored at the class's worst place
                    // until a complete entry replaces them.
                    BestQualifierCombinedClassesRoundResult roundResult = new()
                    {
                        RaceClassLID = raceClass.LID,
                        RoundTypeOrderNumber = round.TypeOrderNumber,
                        FinalPositionOverall = maxRaceEntryCountForRound,
                        FinalPositionInClass = maxRaceEntryCountForRound,
                        Laps = 0,
                        Time = 0,
                        IsComplete = false,
                        Points = maxRaceEntryCountForRound,
                        IsDropped = false
                    };

                    List<Race> racesForRaceClassRound = [.. racesForRaceClass.Where(x => x.RoundLID == round.LID)];
                    if (racesForRaceClassRound.Count != 0)
                    {
                        List<long> raceLIDsForRaceClassRound = racesForRaceClassRound.Select(x => x.LID).ToList();
                        List<RaceEntry> raceEntriesForRaceClassRound = [.. raceEntries.Where(x => raceLIDsForRaceClassRound.Contains(x.RaceLID))];
                        if (raceEntriesForRaceClassRound.Count != 0)
                        {
                            List<long> eventRegistrationLIDs = result.EventRegistrations.Select(x => x.LID).ToList();
                            // The driver's entry is matched through any of their registrations; if
                            // several match, the first one in the list is used.
                            RaceEntry? result1RaceEntryForRound = raceEntriesForRaceClassRound.Where(x => eventRegistrationLIDs.Contains(x.EventRegistrationLID)).FirstOrDefault();

                            if (result1RaceEntryForRound != null)
                            {
                                // Laps and time are copied even when the result is incomplete, but
                                // position and points stay at the defaults.
                                roundResult.Laps = result1RaceEntryForRound.CompletedLaps;
                                roundResult.Time = result1RaceEntryForRound.CompletedTime;

                                if (result1RaceEntryForRound.FinalPositionOverall != null)
                                {
                                    if (result1RaceEntryForRound.FinalPositionInClass != null)
                                    {
                                        if (result1RaceEntryForRound.Points != null)
                                        {
                                            // A round counts as complete only when overall
                                            // position, class position and points are all set on
                                            // the entry.
                                            roundResult.IsComplete = true;
                                            roundResult.FinalPositionOverall = (long)result1RaceEntryForRound.FinalPositionOverall;
                                            roundResult.FinalPositionInClass = (long)result1RaceEntryForRound.FinalPositionInClass;
                                            roundResult.Points = result1RaceEntryForRound.Points.Value;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    result.RoundResults.Add(roundResult);
                }
            }
        }

        // Each driver's rounds are scored per class: the best few rounds count, later complete
        // rounds are dropped, and tie-break totals are gathered.
        foreach (BestQualifierCombinedClassesResult result in results)
        {
            List<long> uniqueRaceClassLIDsForDriver = result.RoundResults.Select(x => x.RaceClassLID).Distinct().ToList();

            foreach (long uniqueRaceClassLIDForDriver in uniqueRaceClassLIDsForDriver)
            {
                List<BestQualifierCombinedClassesRoundResult> resultsForRaceClass = [.. result.RoundResults.Where(x => x.RaceClassLID == uniqueRaceClassLIDForDriver)];
                if (resultsForRaceClass.Count == 0)
                {
                    continue;
                }

                // trimCount is capped at the number of rounds in the class, so asking for 5 best
                // rounds out of 3 counts all 3.
                long trimCount = bestNumberOfRoundsCount;
                if (trimCount > resultsForRaceClass.Count)
                {
                    trimCount = resultsForRaceClass.Count;
                }

                // The best rounds are chosen by lowest overall position, not by points; with
                // bestNumberOfRoundsCount 2 and positions 3, 1, 5, the rounds placed 1 and 3 count
                // and the one placed 5 is dropped.
                resultsForRaceClass = [.. resultsForRaceClass.OrderBy(x => x.FinalPositionOverall)];

                //check for drops
                for (int i = 0; i < resultsForRaceClass.Count; i++)
                {
                    if (resultsForRaceClass[i].IsComplete == true)
                    {
                        if (i < trimCount)
                        {
                            result.OverallScore += resultsForRaceClass[i].Points;
                        }
                        else
                        {
                            // Dropped points are stored per class as a comma-joined string; two
                            // drops of 5 and 7 points give "5,7".
                            resultsForRaceClass[i].IsDropped = true;

                            if (result.RaceClassDrops.ContainsKey(uniqueRaceClassLIDForDriver))
                            {
                                result.RaceClassDrops[uniqueRaceClassLIDForDriver] = result.RaceClassDrops[uniqueRaceClassLIDForDriver] + "," + resultsForRaceClass[i].Points;
                            }
                            else
                            {
                                result.RaceClassDrops.Add(uniqueRaceClassLIDForDriver, resultsForRaceClass[i].Points.ToString());
                            }
                        }
                    }
                    else if (i < trimCount)
                    {
                        // An incomplete round inside the counted window adds its default penalty
                        // points and is never marked dropped; an incomplete round outside the
                        // window adds nothing.
                        result.OverallScore += resultsForRaceClass[i].Points;
                    }
                }

                foreach (BestQualifierCombinedClassesRoundResult uniqueResult in resultsForRaceClass)
                {
                    if (uniqueResult.IsComplete == true && uniqueResult.IsDropped == false)
                    {
                        // Only counted, complete rounds are tallied by overall position; a
                        // position without a seeded key is added starting from 0.
                        result.FinishingPositionTotals[uniqueResult.FinalPositionOverall] = result.FinishingPositionTotals.GetValueOrDefault(uniqueResult.FinalPositionOverall) + 1;

                        // Per class, the best run is the one with more laps, and the lower time
                        // wins when laps are equal.
                        if (result.RaceClassBestLaps.ContainsKey(uniqueRaceClassLIDForDriver))
                        {
                            long classBestLaps = result.RaceClassBestLaps[uniqueRaceClassLIDForDriver];
                            decimal classBestTime = result.RaceClassBestTimes[uniqueRaceClassLIDForDriver];

                            if (uniqueResult.Laps > classBestLaps)
                            {
                                result.RaceClassBestLaps[uniqueRaceClassLIDForDriver] = uniqueResult.Laps;
                                result.RaceClassBestTimes[uniqueRaceClassLIDForDriver] = uniqueResult.Time;
                            }
                            else if (uniqueResult.Laps == classBestLaps && uniqueResult.Time < classBestTime)
                            {
                                result.RaceClassBestLaps[uniqueRaceClassLIDForDriver] = uniqueResult.Laps;
                                result.RaceClassBestTimes[uniqueRaceClassLIDForDriver] = uniqueResult.Time;
                            }
                        }
                        else
                        {
                            result.RaceClassBestLaps.Add(uniqueRaceClassLIDForDriver, uniqueResult.Laps);
                            result.RaceClassBestTimes.Add(uniqueRaceClassLIDForDriver, uniqueResult.Time);
                        }
                    }
                }
            }

            foreach (long uniqueRaceClassLIDForDriver in uniqueRaceClassLIDsForDriver)
            {
                // The best laps and times of each class are summed for the AllRounds tie-breaker.
                if (result.RaceClassBestLaps.ContainsKey(uniqueRaceClassLIDForDriver) && result.RaceClassBestTimes.ContainsKey(uniqueRaceClassLIDForDriver))
                {
                    result.TotalBestLaps += result.RaceClassBestLaps[uniqueRaceClassLIDForDriver];
                    result.TotalBestTime += result.RaceClassBestTimes[uniqueRaceClassLIDForDriver];
                }
            }
        }

        // The highest position key across all drivers sets how long each tally string is, so every
        // driver's string covers the same positions.
        long maxFinishingPositionTotals = results.Max(x => x.FinishingPositionTotals.Max(y => y.Key));
        foreach (BestQualifierCombinedClassesResult result in results)
        {
            result.GetFinishingPositionTotalSort = string.Empty;

            // Each count is zero-padded to the width of that highest key; with 12 positions each
            // count takes two digits, so 2 first places and 0 seconds start as "0200". Strings of
            // equal length then compare digit by digit, and descending order favours more first
            // places, then more seconds.
            int paddingLength = maxFinishingPositionTotals.ToString().Length;
            for (int i = 1; i <= maxFinishingPositionTotals; i++)
            {
                if (result.FinishingPositionTotals.ContainsKey(i))
                {
                    result.GetFinishingPositionTotalSort += result.FinishingPositionTotals[i].ToString().PadLeft(paddingLength, '0');
                }
                else
                {
                    result.GetFinishingPositionTotalSort += string.Empty.PadLeft(paddingLength, '0');
                }
            }
        }

        foreach (BestQualifierCombinedClassesResult result in results)
        {
            // Across all classes, the non-dropped rounds are ordered by position, then by more
            // laps, then by less time; this includes incomplete rounds carrying default values.
            List<BestQualifierCombinedClassesRoundResult> orderedResult = [.. result.RoundResults.Where(x => x.IsDropped == false).OrderBy(x => x.FinalPositionOverall).ThenByDescending(x => x.Laps).ThenBy(x => x.Time)];
            
            // At most three rounds feed the Best3Rounds totals; a driver with two rounds sums only
            // those two.
            int iTo = orderedResult.Count < 3 ? orderedResult.Count : 3;

            for (int i = 0; i < iTo; i++)
            {
                result.TotalBest3PositionsLaps += orderedResult[i].Laps;
                result.TotalBest3PositionsTime += orderedResult[i].Time;
            }
        }

        // Any rule other than the two handled here leaves the rows in driver-load order.
        switch (combinedClassesTieBreakerRule)
        {
            case CombinedClassesTieBreakerRule.AllRounds:
                // The lowest score ranks first. Ties go to more high finishes, then more total
                // best laps, then less total best time.
                results = [.. results.OrderBy(x => x.OverallScore).ThenByDescending(x => x.GetFinishingPositionTotalSort).ThenByDescending(x => x.TotalBestLaps).ThenBy(x => x.TotalBestTime)];

                break;

            case CombinedClassesTieBreakerRule.Best3Rounds:
                // Best3Rounds has the same first two keys as AllRounds but breaks the last ties on
                // laps and time from the three best rounds.
                results = [.. results.OrderBy(x => x.OverallScore).ThenByDescending(x => x.GetFinishingPositionTotalSort).ThenByDescending(x => x.TotalBest3PositionsLaps).ThenBy(x => x.TotalBest3PositionsTime)];

                break;
        }

        // Positions follow the sorted order 1, 2, 3 with no shared places, so drivers still tied
        // after every key keep their relative sort order.
        long position = 1;
        foreach (BestQualifierCombinedClassesResult result in results)
        {
            result.Position = position;
            position += 1;
        }

        return results;
    }
}
