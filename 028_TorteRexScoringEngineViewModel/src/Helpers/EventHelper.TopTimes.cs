/*
 * Builds a ranked top-times list for one event from its race entries. It first picks the rounds: a
 * single selected round, the active rounds of one type (optionally trimmed to the last few by
 * TypeOrderNumber), or all active rounds. It then picks the races and collects the race entries
 * that belong to both. Each entry is joined in memory to its registration, driver, optional
 * country, number colors and race class, producing one TopTimes row with display strings and
 * numeric sort keys. Rows are reduced to one best row per driver per race class for the chosen
 * sort type, ordered, and numbered with positions counted separately within each class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;
public static partial class EventHelper
{
    /// <summary>
    /// Generate Top Times for an event, then filter by selectedRoundLID, selectedRaceLID, raceClassLID, topRaceEntryTimesSortType, and isDriverCountryVisible.<br/>
    /// Unsorted data will always be filtered by roundType or lastRoundsCount and also retrieved in ByOrderNumber to account for manually reordered Rounds.<br/>
    /// </summary>
    /// <param name="lastRoundsCount">Retrieves the highest TypeOrderNumber of Rounds returned by query before any filtering. Then takes top lastRoundsCount of Rounds ordered by TypeOrderNumber descending.</param>
    /// <param name="roundType">Use RoundType.All or null for all Rounds. roundType RoundTypes are RaceRound, QualifyingRound, PracticeRound, or FinalRound.</param>
    public static List<TopTimes> GenerateTopTimes(Int64 eventLID, Int64? lastRoundsCount, RoundType? roundType, Int64? selectedRoundLID, Int64? selectedRaceLID, Int64? raceClassLID, TopRaceEntryTimesSortType topRaceEntryTimesSortType, Boolean isDriverCountryVisible)
    {
        // Holds one row for every qualifying race entry before the per-driver reduction; the early
        // return for an unknown race class hands it back empty.
        List<TopTimes> result = new List<TopTimes>();
        Event @event = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
        // Event number colors are loaded only when the event uses them; otherwise the empty list
        // makes every later color lookup miss, so registration colors are used instead.
        List<EventNumberColor> eventNumberColors = @event.IsUsingNumberColors == true ? ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(eventLID) : new List<EventNumberColor>();

        List<Round> rounds = new List<Round>();

        // A selected round takes precedence, so roundType and lastRoundsCount are ignored whenever
        // selectedRoundLID is given.
        if (selectedRoundLID != null)
        {
            Round selectedRound = ScoringEngineGlobal.DataManager.GetRound(selectedRoundLID.Value);
            rounds.Add(selectedRound);
        }
        else
        {
            if (roundType != null)
            {
                rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(eventLID, roundType.Value);

                if (lastRoundsCount != null)
                {
                    // FirstOrDefault yields 0 when no rounds of that type exist, which leaves the
                    // following filter with nothing to keep.
                    Int64 roundsHighestTypeOrderNumber = rounds.OrderByDescending(x => x.TypeOrderNumber).Select(x => x.TypeOrderNumber).FirstOrDefault();

                    // The window is measured in TypeOrderNumber values, not in a count of rounds.
                    // With a highest number of 7 and lastRoundsCount 3, rounds numbered above 4
                    // (5, 6 and 7) remain, and a gap in the numbering keeps fewer than 3 rounds.
                    rounds = rounds.Where(x => x.TypeOrderNumber > (roundsHighestTypeOrderNumber - lastRoundsCount)).ToList();
                }
            }
            else
            {
                // With no round type, lastRoundsCount has no effect and every active round of the
                // event is used.
                rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(eventLID);
            }
        }

        // Round LIDs drive both the race query and the per-round entry query below.
        List<Int64> roundLIDList = new List<Int64>();

        foreach (Round round in rounds)
        {
            roundLIDList.Add(round.LID);
        }

        List<Race> races = new List<Race>();

        if (selectedRaceLID != null)
        {
            // A selected race is used as given; its entries are still only found if its round is
            // in roundLIDList, because entries are fetched per round below.
            Race selectedRace = ScoringEngineGlobal.DataManager.GetRace(selectedRaceLID.Value);
            races.Add(selectedRace);
        }
        else
        {
            races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(roundLIDList);
        }

        // The class is only checked for existence here, and an unknown LID ends the method with an
        // empty list. Matching entries to the class happens later in the entry loop.
        if (raceClassLID != null)
        {
            RaceClass? raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(raceClassLID.Value);

            if (raceClass == null)
            {
                return result;
            }
        }

        List<RaceEntry> raceEntries = new List<RaceEntry>();
        // Entries are fetched per round and then kept only when their race is in the races list,
        // so the list follows round order and then race order within each round.
        foreach (Int64 roundLID in roundLIDList)
        {
            List<RaceEntry> raceEntriesForRound = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDByOrderNumber(roundLID);

            foreach (Race race in races)
            {
                raceEntries.AddRange(raceEntriesForRound.Where(x => x.RaceLID == race.LID).ToList());
            }
        }

        List<Int64> raceEntryLIDList = raceEntries.Select(x => x.LID).ToList();

        // All lookup data is loaded in bulk once, and the loop below matches against these lists
        // in memory instead of querying per entry. Only active drivers and active race classes are
        // loaded, so entries tied to inactive ones are dropped.
        List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversActive();
        List<Int64> driverLIDList = drivers.Select(x => x.LID).ToList();

        List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesActive();

        // Only registrations returned by this query can match an entry; any entry whose
        // registration is absent is skipped without a row.
        List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClass(eventLID);
        List<Int64> eventRegistrationLIDList = eventRegistrations.Select(x => x.LID).ToList();

        List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(eventRegistrationLIDList);
        List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDList);
        List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

        //since we filter by race and race class, also need to split by roundLID/Race then grab that round's race entries
        foreach (RaceEntry raceEntry in raceEntries)
        {
            TopTimes roundTopTimesListItem = new TopTimes();

            EventRegistration? eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();

            if (eventRegistration != null)
            {
                Driver? driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();

                if (driver != null)
                {
                    // The driver LID is the key used later to keep one row per driver within each
                    // race class.
                    roundTopTimesListItem.DriverLID = driver?.LID;

                    Country? driverProfileCountry = null;

                    // The country is looked up only when it is to be shown; otherwise null is
                    // passed to the name formatter.
                    if (isDriverCountryVisible == true)
                    {
                        DriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                        if (driverProfile != null && driverProfile.CountryID != null)
                        {
                            driverProfileCountry = countries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
                        }
                    }

                    roundTopTimesListItem.DriverName = DisplayHelper.DriverNameDisplay(driver, driverProfileCountry);

                    // The entry's own car number is the default display, replaced by the
                    // registration's permanent number when the event uses permanent numbers.
                    string carNumberDisplay = raceEntry.CarNumber.ToString();

                    DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();

                    if (@event.IsUsingPermanentCarNumbers == true)
                    {
                        carNumberDisplay = DisplayHelper.StringIsNullOrWhitespaceToNADisplay(eventRegistration.PermanentNumber);
                    }

                    String carNumberPrimaryColor = "#000000";
                    String carNumberSecondaryColor = "#FFFFFF";

                    // The color lookup is keyed on the entry's CarNumber even when a permanent
                    // number is displayed. An event-level color for that number wins over the
                    // registration's own colors.
                    EventNumberColor? eventNumberColor = eventNumberColors.Where(x => x.Number == raceEntry.CarNumber).FirstOrDefault();

                    if (eventNumberColor != null)
                    {
                        carNumberPrimaryColor = eventNumberColor.PrimaryColor;
                        carNumberSecondaryColor = eventNumberColor.SecondaryColor;
                    }
                    else
                    {
                        carNumberPrimaryColor = eventRegistration.PrimaryColor;
                        carNumberSecondaryColor = eventRegistration.SecondaryColor;
                    }

                    roundTopTimesListItem.Number = carNumberDisplay;
                    roundTopTimesListItem.PrimaryColor = carNumberPrimaryColor;
                    roundTopTimesListItem.SecondaryColor = carNumberSecondaryColor;

                    // SingleOrDefault expects at most one active class with this LID; a
                    // registration whose class is not active produces no row.
                    RaceClass? raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).SingleOrDefault();

                    if (raceClass != null)
                    {
                        // This is where the raceClassLID filter is applied: rows from other
                        // classes are skipped before anything is recorded for them.
                        if (raceClassLID != null && raceClass.LID != raceClassLID.Value)
                        {
                            continue;
                        }

                        roundTopTimesListItem.EventRegistrationLID = eventRegistration.LID;
                        roundTopTimesListItem.RaceClassLID = raceClass.LID;
                        roundTopTimesListItem.RaceClassColor = raceClass.Color;
                        roundTopTimesListItem.RaceClassName = raceClass.Name;

                        // Every collected entry's RaceLID matched a race in the races list when
                        // the entries were gathered, so this lookup finds that race.
                        Race raceForRaceResult = races.Where(x => x.LID == raceEntry.RaceLID).First();

                        if (raceForRaceResult != null)
                        {
                            // The round comes from the rounds list through the race's RoundLID,
                            // which provides the round type and order number used for display and
                            // sorting.
                            Round? round = rounds.Where(x => x.LID == raceForRaceResult.RoundLID).First();

                            if (round != null)
                            {
                                roundTopTimesListItem.RoundTypeOrderNumber = round.TypeOrderNumber;
                                roundTopTimesListItem.RoundDisplay = DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber);

                                roundTopTimesListItem.SortIsDisqualified = raceEntry.IsDisqualified;
                                // Both results use the same formatter. The second one also passes
                                // the round's TypeOrderNumber as text, and a null from either call
                                // becomes "N/A".
                                roundTopTimesListItem.Result = DisplayHelper.RaceResult(raceEntry.IsDisqualified, raceEntry.CompletedLaps, raceEntry.CompletedTime, raceEntry.IsDidNotStart, raceEntry.IsFalseStart, raceEntry.IsDidNotFinish, string.Empty, true) ?? "N/A";
                                roundTopTimesListItem.ResultWithRoundTypeOrderNumber = DisplayHelper.RaceResult(raceEntry.IsDisqualified, raceEntry.CompletedLaps, raceEntry.CompletedTime, raceEntry.IsDidNotStart, raceEntry.IsFalseStart, raceEntry.IsDidNotFinish, round.TypeOrderNumber.ToString(), true) ?? "N/A";
                                roundTopTimesListItem.SortLaps = raceEntry.CompletedLaps;
                                roundTopTimesListItem.SortTime = raceEntry.CompletedTime;
                                roundTopTimesListItem.HoleShot = DisplayHelper.ToSecondsString(raceEntry.HoleShotTime, 3, "N/A");
                                // A missing time sorts as decimal.MaxValue, so it falls to the
                                // bottom of every ascending order while showing "N/A" to three
                                // decimals. The same pairing of a display string with a sort key
                                // repeats for each lap metric below.
                                roundTopTimesListItem.SortHoleShot = raceEntry.HoleShotTime ?? decimal.MaxValue;
                                roundTopTimesListItem.FastestLap = DisplayHelper.ToSecondsString(raceEntry.FastestLap, 3, "N/A");
                                roundTopTimesListItem.SortFastestLap = raceEntry.FastestLap ?? decimal.MaxValue;
                                roundTopTimesListItem.SecondFastestLap = DisplayHelper.ToSecondsString(raceEntry.SecondFastestLap, 3, "N/A");
                                roundTopTimesListItem.SortSecondFastestLap = raceEntry.SecondFastestLap ?? decimal.MaxValue;
                                roundTopTimesListItem.ThirdFastestLap = DisplayHelper.ToSecondsString(raceEntry.ThirdFastestLap, 3, "N/A");
                                roundTopTimesListItem.SortThirdFastestLap = raceEntry.ThirdFastestLap ?? decimal.MaxValue;
                                roundTopTimesListItem.Top2Consecutive = DisplayHelper.ToSecondsString(raceEntry.Top2Consecutive, 3, "N/A");
                                roundTopTimesListItem.SortTop2Consecutive = raceEntry.Top2Consecutive ?? decimal.MaxValue;
                                roundTopTimesListItem.Top3Consecutive = DisplayHelper.ToSecondsString(raceEntry.Top3Consecutive, 3, "N/A");
                                roundTopTimesListItem.SortTop3Consecutive = raceEntry.Top3Consecutive ?? decimal.MaxValue;
                                roundTopTimesListItem.AverageLap = DisplayHelper.ToSecondsString(raceEntry.AverageLap, 3, "N/A");
                                roundTopTimesListItem.SortAverageLap = raceEntry.AverageLap ?? decimal.MaxValue;
                                roundTopTimesListItem.Top5Average = DisplayHelper.ToSecondsString(raceEntry.Top5Average, 3, "N/A");
                                roundTopTimesListItem.SortTop5Average = raceEntry.Top5Average ?? decimal.MaxValue;

                                result.Add(roundTopTimesListItem);
                            }
                        }
                    }
                }
            }
        }

        // Reduction step: within each race class, each driver keeps only the row that ranks best
        // under the chosen sort type. A driver registered in two classes therefore gets one row
        // per class.
        List<TopTimes> topTimes = new List<TopTimes>();

        //Only one entry per race class per driver is considered at this point
        List<Int64?> uniqueRaceClassLIDs = result.Select(x => x.RaceClassLID).Distinct().ToList();
        foreach (Int64? uniqueRaceClassLID in uniqueRaceClassLIDs)
        {
            List<TopTimes> roundTopTimesListItemsByRaceClass = result.Where(x => x.RaceClassLID == uniqueRaceClassLID).ToList();

            List<Int64?> roundTopTimesListItemsByRaceClassDistinctDriverLIDs = roundTopTimesListItemsByRaceClass.Select(x => x.DriverLID).Distinct().ToList();
            foreach (Int64? roundTopTimesListItemsByRaceClassDistinctDriverLID in roundTopTimesListItemsByRaceClassDistinctDriverLIDs)
            {
                List<TopTimes> roundTopTimesListItemsByRaceClassRegistration = roundTopTimesListItemsByRaceClass.Where(x => x.DriverLID == roundTopTimesListItemsByRaceClassDistinctDriverLID).ToList();

                // Example: fastest laps of 31.2, 30.8 and none (MaxValue) keep the 30.8 row. A
                // sort type that matches no branch adds nothing, and the method then returns an
                // empty list.
                if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.FastestLap)
                {
                    topTimes.Add(roundTopTimesListItemsByRaceClassRegistration.OrderBy(x => x.SortFastestLap).First());
                }
                else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.SecondFastestLap)
                {
                    topTimes.Add(roundTopTimesListItemsByRaceClassRegistration.OrderBy(x => x.SortSecondFastestLap).First());
                }
                else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.ThirdFastestLap)
                {
                    topTimes.Add(roundTopTimesListItemsByRaceClassRegistration.OrderBy(x => x.SortThirdFastestLap).First());
                }
                else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.Top2Consecutive)
                {
                    topTimes.Add(roundTopTimesListItemsByRaceClassRegistration.OrderBy(x => x.SortTop2Consecutive).First());
                }
                else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.Top3Consecutive)
                {
                    topTimes.Add(roundTopTimesListItemsByRaceClassRegistration.OrderBy(x => x.SortTop3Consecutive).First());
                }
                else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.CompletedLaps)
                {
                    // Completed laps rank most-laps-first and then shortest time. For example, 12
                    // laps in 305 s beats 12 laps in 310 s, and both beat 11 laps in 290 s.
                    topTimes.Add(roundTopTimesListItemsByRaceClassRegistration.OrderByDescending(x => x.SortLaps).ThenBy(x => x.SortTime).First());
                }
                else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.HoleShotTime)
                {
                    topTimes.Add(roundTopTimesListItemsByRaceClassRegistration.OrderBy(x => x.SortHoleShot).First());
                }
                else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.AverageLap)
                {
                    topTimes.Add(roundTopTimesListItemsByRaceClassRegistration.OrderBy(x => x.SortAverageLap).First());
                }
                else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.Top5Average)
                {
                    topTimes.Add(roundTopTimesListItemsByRaceClassRegistration.OrderBy(x => x.SortTop5Average).First());
                }
            }
        }

        // The reduced rows are ordered across all classes by the same key. LINQ ordering is
        // stable, so ties keep the earlier class-then-driver order.
        if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.FastestLap)
        {
            topTimes = topTimes.OrderBy(x => x.SortFastestLap).Distinct().ToList();
        }
        else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.SecondFastestLap)
        {
            topTimes = topTimes.OrderBy(x => x.SortSecondFastestLap).Distinct().ToList();
        }
        else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.ThirdFastestLap)
        {
            topTimes = topTimes.OrderBy(x => x.SortThirdFastestLap).Distinct().ToList();
        }
        else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.Top2Consecutive)
        {
            topTimes = topTimes.OrderBy(x => x.SortTop2Consecutive).Distinct().ToList();
        }
        else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.Top3Consecutive)
        {
            topTimes = topTimes.OrderBy(x => x.SortTop3Consecutive).Distinct().ToList();
        }
        else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.CompletedLaps)
        {
            topTimes = topTimes.OrderByDescending(x => x.SortLaps).ThenBy(x => x.SortTime).Distinct().ToList();
        }
        else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.HoleShotTime)
        {
            topTimes = topTimes.OrderBy(x => x.SortHoleShot).Distinct().ToList();
        }
        else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.AverageLap)
        {
            topTimes = topTimes.OrderBy(x => x.SortAverageLap).Distinct().ToList();
        }
        else if (topRaceEntryTimesSortType == TopRaceEntryTimesSortType.Top5Average)
        {
            topTimes = topTimes.OrderBy(x => x.SortTop5Average).Distinct().ToList();
        }

        // Positions are assigned per class while the list stays mixed. For each class, the sorted
        // list is walked and only that class's rows are numbered. For example, rows A (class 1), B
        // (class 2), C (class 1) get positions 1, 1 and 2.
        foreach (Int64? uniqueRaceClassLID in uniqueRaceClassLIDs)
        {
            List<TopTimes> raceClassList = topTimes.Where(x => x.RaceClassLID == uniqueRaceClassLID).ToList();

            Int32 position = 1;
            foreach (TopTimes topRaceEntryListItem in topTimes)
            {
                if (topRaceEntryListItem.RaceClassLID == uniqueRaceClassLID)
                {
                    topRaceEntryListItem.Position = position;
                    position++;
                }
            }
        }

        // The reduced and ranked list is returned, not the full result list built earlier.
        return topTimes;
    }
}
