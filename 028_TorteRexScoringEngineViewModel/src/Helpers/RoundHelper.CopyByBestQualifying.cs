/*
 * Builds a new set of races and race entries for a target round by copying the races of an earlier
 * round and re-seeding each copied race's drivers by their event qualifying results. It checks
 * both rounds first, then keeps only races in the requested classes. When the copied round is a
 * seeding round, it also keeps one qualifying entry per driver and turns the qualification races
 * into numbered heats in memory. One database context creates the races, saves them, and then
 * creates entries in top-time order. Car numbers and video frequencies are either carried over or
 * reassigned per race.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class RoundHelper
    {
        /// <summary>
        /// Appends copies after the target round's existing active races and returns quietly, with
        /// nothing created, when either round is missing or the target round is first in order.
        /// Only races whose RaceClassLID is in raceClassLIDs are copied. With keepSameCarNumbers
        /// off, cars are numbered 1, 2, 3… within each new race. With keepSameEventFPVFrequencies
        /// off, each new race takes frequencies from the event's list in turn.
        /// </summary>
        private static void GenerateCopyOfRoundReSortByBestQualifyingResult(long eventLID, long roundLID, long roundToCopyLID, List<long> raceClassLIDs, bool keepSameCarNumbers, bool keepSameEventFPVFrequencies)
        {
            // Only the registration LIDs are used, to drive the per-driver de-duplication of
            // seeding entries below.
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(eventLID);
            List<long> eventRegistrationLIDs = eventRegistrations.Select(e => e.LID).ToList();

            //qualifying and newly seeded heats
            List<Race> racesForRound = new List<Race>();
            // These races are the target round's current races; their count later sets both the
            // first new RaceClassOrderNumber and where the new races start in racesForRound.
            List<Race> qualifyingAndOrNewlyCreatedRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
            racesForRound.AddRange(qualifyingAndOrNewlyCreatedRaces);

            Round round = ScoringEngineGlobal.DataManager.GetRound(roundLID);
            if (round == null)
            {
                //no round
                return;
            }
            // A round in first position has no earlier qualifying results to seed from, so nothing
            // is generated for it.
            if (round.OrderNumber == 1)
            {
                //round on first position shouldn't be copy based on qualifying results
                return;
            }

            Round roundToCopy = ScoringEngineGlobal.DataManager.GetRound(roundToCopyLID);
            if (roundToCopy == null)
            {
                //no round
                return;
            }

            List<Race> racesForRoundToCopy = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundToCopy.LID);
            // Races of classes not in raceClassLIDs are dropped here, so their entries are never
            // copied even though the entry list below covers the whole round.
            racesForRoundToCopy = racesForRoundToCopy.Where(o => raceClassLIDs.Any(cl => cl == o.RaceClassLID)).ToList();


            //previous round
            List<RaceEntry> raceEntriesForRoundToCopy = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDByOrderNumber(roundToCopy.LID);

            //seeding
            if (roundToCopy.Type == Model.Enums.RoundType.Seeding)
            {
                // From a seeding round only Qualification races are copied; Heat or other races in
                // it are ignored.
                racesForRoundToCopy = racesForRoundToCopy.Where(o => o.Type == Model.Enums.RaceType.Qualification).ToList();

                //only one qualifying time, so delete 2nd or more
                foreach (long eventRegistrationLID in eventRegistrationLIDs)
                {
                    // A driver with two or more entries in the seeding round keeps only one;
                    // drivers with a single entry are left untouched.
                    List<RaceEntry> raceEntriesForEventRegistrationLID = raceEntriesForRoundToCopy.Where(e => e.EventRegistrationLID == eventRegistrationLID).ToList();
                    if (raceEntriesForEventRegistrationLID.Count > 1)
                    {
                        List<Race> racesForEventRegistrationLID = racesForRoundToCopy.Where(o => raceEntriesForEventRegistrationLID.Any(e => e.RaceLID == o.LID)).ToList();

                        //keep best race entry
                        racesForEventRegistrationLID = racesForEventRegistrationLID.OrderBy(o => o.Name).ThenByDescending(o => o.OrderNumber).ToList();
                        // After sorting by Name and then by descending OrderNumber, index 0 is the
                        // race whose entry is kept. For example, with races "Q1" (order 1) and
                        // "Q1" (order 2), the order-2 race sorts first and keeps the entry.
                        for(int i = 0; i < racesForEventRegistrationLID.Count; i++)
                        {
                            // Skipping index 0 means every later race in the sorted list loses
                            // this driver's entries.
                            if (i != 0)
                            {
                                List<RaceEntry> raceEntriesMarkForDeletion = raceEntriesForRoundToCopy.Where(e => racesForEventRegistrationLID[i].LID == e.RaceLID && e.EventRegistrationLID == eventRegistrationLID).ToList();
                                foreach (RaceEntry raceEntry in raceEntriesMarkForDeletion)
                                {
                                    // Removal affects only this local list, so the dropped entries
                                    // are never copied; the previous round's stored entries are
                                    // not deleted here.
                                    raceEntriesForRoundToCopy.Remove(raceEntry);
                                }
                            }
                        }
                    }
                }


                //seeding - modify heats/races
                List<long> raceClassLIDsQualification = racesForRoundToCopy.Select(o => o.RaceClassLID).Distinct().ToList();
                // Each class is renumbered on its own, so heat numbering restarts for every class.
                foreach (long raceClassLID in raceClassLIDsQualification)
                {
                    List<Race> racesForRaceClassLID = racesForRoundToCopy.Where(o => o.RaceClassLID == raceClassLID).ToList();

                    //re-order
                    racesForRaceClassLID = racesForRaceClassLID.OrderBy(o => o.Name).ThenByDescending(o => o.OrderNumber).ToList();
                    //change order number
                    long raceNumber = racesForRaceClassLID.Count();
                    // Races are numbered backwards from the sorted order. With 3 races, the first
                    // gets "Heat 3/3" and RaceClassOrderNumber 3, and the last gets "Heat 1/3" and
                    // 1.
                    for (int raceOrder = 0; raceOrder < racesForRaceClassLID.Count; raceOrder++)
                    {
                        racesForRaceClassLID[raceOrder].Information = string.Format("Heat {0}/{1}", raceNumber - raceOrder, raceNumber);

                        // These changes are made to the race objects that are copied below, so
                        // each new race is created as a plain Heat rather than a qualification
                        // race.
                        racesForRaceClassLID[raceOrder].Type = Model.Enums.RaceType.Heat;

                        // Main and bracket settings are cleared, and MultiMainCount is reset to 1,
                        // so the copied heat carries no main-ladder or bracket links.
                        racesForRaceClassLID[raceOrder].MainLetter = null;
                        racesForRaceClassLID[raceOrder].MainNumber = null;
                        racesForRaceClassLID[raceOrder].MultiMainCount = 1;
                        racesForRaceClassLID[raceOrder].MainLadderFraction = null;
                        racesForRaceClassLID[raceOrder].MainLadderIsOdd = null;

                        racesForRaceClassLID[raceOrder].BracketRoundType = null;
                        racesForRaceClassLID[raceOrder].BracketRoundOrderNumber = null;
                        racesForRaceClassLID[raceOrder].BracketRaceOrderNumber = null;

                        racesForRaceClassLID[raceOrder].BracketWinnersNextBracketRoundType = null;
                        racesForRaceClassLID[raceOrder].BracketWinnersNextBracketRoundOrderNumber = null;
                        racesForRaceClassLID[raceOrder].BracketWinnersNextBracketRaceOrderNumber = null;

                        racesForRaceClassLID[raceOrder].BracketLosersNextBracketRoundType = null;
                        racesForRaceClassLID[raceOrder].BracketLosersNextBracketRoundOrderNumber = null;
                        racesForRaceClassLID[raceOrder].BracketLosersNextBracketRaceOrderNumber = null;
                        // The cast turns the same countdown value used in Information into the
                        // stored class order.
                        racesForRaceClassLID[raceOrder].RaceClassOrderNumber = (long)(raceNumber - raceOrder);
                    }
                }
            }

            // create new round
            using (var context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                //add +1 for new raceclass order
                long newRaceClassOrderNumber = qualifyingAndOrNewlyCreatedRaces.Count() + 1;
                // Race creation runs in the order of racesForRoundToCopy; the entry loop relies on
                // that order to find each copy by index.
                foreach (Race raceToCopy in racesForRoundToCopy)
                {
                    // Grid settings, type, main and bracket fields come from the source race. The
                    // staging row order is always set to seeding order, and the round is always
                    // the target round.
                    Race race = ScoringEngineGlobal.DataManager.CreateRace(true, raceToCopy.Name, raceToCopy.Information, raceToCopy.Color,
                        raceToCopy.IsGridTopSeedAlone,
                        raceToCopy.IsGridNewRowOnClassChange,
                        raceToCopy.GridNumberPerRow,
                        raceToCopy.GridNumberRowIncrementor,
                        Model.Enums.StagingRowOrderType.TopToBottomAndLeftToRightBySeeding,
                        raceToCopy.Type,
                        raceToCopy.MainLetter,
                        raceToCopy.MainNumber,
                        raceToCopy.MultiMainCount,
                        raceToCopy.MainLadderFraction,
                        raceToCopy.MainLadderIsOdd,
                        raceToCopy.BracketRoundType,
                        raceToCopy.BracketRoundOrderNumber,
                        raceToCopy.BracketRaceOrderNumber,
                        raceToCopy.BracketWinnersNextBracketRoundType,
                        raceToCopy.BracketWinnersNextBracketRoundOrderNumber,
                        raceToCopy.BracketWinnersNextBracketRaceOrderNumber,
                        raceToCopy.BracketLosersNextBracketRoundType,
                        raceToCopy.BracketLosersNextBracketRoundOrderNumber,
                        raceToCopy.BracketLosersNextBracketRaceOrderNumber,
                        roundLID,
                        raceToCopy.RaceClassLID,
                        newRaceClassOrderNumber,
                        raceToCopy.RaceClassOrderNumber,
                        raceToCopy.RaceClassTotalNumber,
                        false, false,
                        null, null, null, null, null, null, null, null, null, null,
                        null, null, null, null, null, null, null, null, null, null,
                        null, null, null, null, null, null, null, null, null, null,
                        null, null, null, null, null, null, null, null, null, null,
                        null, null, null, null, null, null, null, null, null, null,
                        false, null, null, null, null, null,
                        context);
                    // New races are appended after the existing ones, which is what the index
                    // calculation in the entry loop assumes.
                    racesForRound.Add(race);
                    // Each copy gets the next RaceClassOrderNumber. With 2 existing races, copies
                    // are numbered 3, 4, 5….
                    newRaceClassOrderNumber ++;
                }
                // Races are saved before any entry is created from raceRoundCreated.LID below.
                context.SaveChanges();

                // The event's frequency list is the pool from which each new race hands out
                // frequencies when they are not kept.
                List<EventFPVFrequency> eventFPVFrequenciesUsedIfNeeded = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(eventLID);
                // Top times across the event's qualifying rounds are sorted by ascending position;
                // that order becomes the seeding order of each new race.
                List<EventHelperClasses.TopTimes> eventTopTimeRaceQualificationsAll = EventHelper.GenerateTopTimes(eventLID, null, Model.Enums.RoundType.Qualifying, null, null, null, Reporting.Objects.Enums.TopRaceEntryTimesSortType.PositionAscending, false);
                foreach (Race roundToCopyRace in racesForRoundToCopy)
                {
                    List<RaceEntry> roundToCopyRaceEntriesForRace = raceEntriesForRoundToCopy.Where(o => o.RaceLID == roundToCopyRace.LID).ToList();
                    List<long> lastRoundRaceEntriesForRaceEventRegistrationLIDList = roundToCopyRaceEntriesForRace.Select(o => o.EventRegistrationLID).ToList();

                    //order by time
                    List<RaceEntry> roundToCopyRaceEntryForRaceSortedQualifying = new List<RaceEntry>();
                    // Filtering with Where keeps the position order of the top-times list, so this
                    // is the copied race's drivers ranked best first.
                    List<EventHelperClasses.TopTimes> eventTopTimeRaceQualifications = eventTopTimeRaceQualificationsAll.Where(o => lastRoundRaceEntriesForRaceEventRegistrationLIDList.Contains(o.EventRegistrationLID)).ToList();
                    // When at least one driver in the race has a top time, only drivers with a top
                    // time are placed in the sorted list; entries without one are not added.
                    if (eventTopTimeRaceQualifications.Count > 0)
                    {
                        foreach (EventHelperClasses.TopTimes eventTopTimeForRaceOrdered in eventTopTimeRaceQualifications)
                        {

                            // If a driver has several entries in the same copied race, only the
                            // first one found is used.
                            RaceEntry raceEntry = roundToCopyRaceEntriesForRace.Where(o => o.EventRegistrationLID == eventTopTimeForRaceOrdered.EventRegistrationLID).FirstOrDefault();
                            if (raceEntry != null)
                            {
                                roundToCopyRaceEntryForRaceSortedQualifying.Add(raceEntry);
                            }
                        }
                    }
                    else
                    {
                        // With no qualifying times for any driver in this race, entries keep the
                        // order they were loaded in.
                        foreach (RaceEntry raceEntry in roundToCopyRaceEntriesForRace)
                        {
                            roundToCopyRaceEntryForRaceSortedQualifying.Add(raceEntry);
                        }
                    }

                    // The set of used car numbers, the order counter and the car number counter
                    // start fresh for each copied race, so numbers only need to be unique within
                    // one race.
                    List<long> carNumberSet = new List<long>();
                    int raceEntryOrderNumber = 1;
                    long carNumberInEventIncrement = 1;

                    //every new race needs to have fpvs
                    List<EventFPVFrequency> eventFPVFrequenciesUsed = new List<EventFPVFrequency>();

                    // Builds each entry of the new race in seeding order, so the best qualifier
                    // gets RaceEntry order 1.
                    foreach (RaceEntry roundToCopyRaceEntryForRaceSorted in roundToCopyRaceEntryForRaceSortedQualifying)
                    {
                        // The new race that corresponds to the race being copied: copies follow
                        // the target round's existing races in the order of racesForRoundToCopy.
                        Race raceRoundCreated = racesForRound[qualifyingAndOrNewlyCreatedRaces.Count + racesForRoundToCopy.IndexOf(roundToCopyRace)];

                        // Top times are looked up in the full event list, not the filtered one, to
                        // get this driver's position and result text.
                        long newCarNumber = 0;
                        EventHelperClasses.TopTimes eventTopTime = null;
                        if (eventTopTimeRaceQualificationsAll.Count > 0)
                        {
                            //it can be null if not all cars have timing start / finish
                            eventTopTime = eventTopTimeRaceQualificationsAll.Where(o => o.EventRegistrationLID == roundToCopyRaceEntryForRaceSorted.EventRegistrationLID).FirstOrDefault();
                        }


                        //if for some reason it exists a few times, use the first one.
                        if (keepSameCarNumbers)
                        {
                            // The car numbers already given in this race are passed along, and the
                            // number returned is recorded so the next driver in the race sees it.
                            newCarNumber = DetermineCanKeepCarNumberOrNewCarNumber(carNumberSet, roundToCopyRaceEntryForRaceSorted.CarNumber);
                            carNumberSet.Add(newCarNumber);
                        }
                        else
                        {
                            // Numbers are handed out in seeding order: the best qualifier gets car
                            // 1, the next car 2, and so on.
                            newCarNumber = carNumberInEventIncrement;
                            carNumberInEventIncrement++;
                        }

                        long? newVideoFrequency = null;
                        if (keepSameEventFPVFrequencies)
                        {
                            newVideoFrequency = roundToCopyRaceEntryForRaceSorted.VideoFrequency;
                        }
                        else
                        {
                            // The first event frequency not yet given to this race is taken. Once
                            // every frequency has been used in this race, later drivers get a null
                            // frequency.
                            List<EventFPVFrequency> eventFPVFrequenciesAvailable = eventFPVFrequenciesUsedIfNeeded.Except(eventFPVFrequenciesUsed).ToList();
                            if (eventFPVFrequenciesAvailable.Count > 0)
                            {
                                newVideoFrequency = eventFPVFrequenciesAvailable[0].Frequency;
                                eventFPVFrequenciesUsed.Add(eventFPVFrequenciesAvailable[0]);
                            }
                        }

                        // Without a top time, the new entry has no seed position and no result
                        // text.
                        long? newRaceEntryOrderNumber = eventTopTime != null ? eventTopTime.Position : null;
                        string resultWithRoundTypeOrderNumber = eventTopTime != null ? eventTopTime.ResultWithRoundTypeOrderNumber : null;

                        // This is true only when the new frequency differs from the copied entry's
                        // frequency; keeping frequencies, or both being null, gives false.
                        bool doSeedNumberChanged = newVideoFrequency != roundToCopyRaceEntryForRaceSorted.VideoFrequency;

                        // The transponder and GPS rental details are carried over unchanged from
                        // the copied entry; the result text is passed through
                        // RestrictSeedResultLength before storing.
                        RaceEntry raceEntry = ScoringEngineGlobal.DataManager.CreateRaceEntry(raceRoundCreated.LID, roundToCopyRaceEntryForRaceSorted.EventRegistrationLID,
                            raceEntryOrderNumber, newCarNumber, roundToCopyRaceEntryForRaceSorted.TransponderRentalColor, roundToCopyRaceEntryForRaceSorted.TransponderRentalNumber, roundToCopyRaceEntryForRaceSorted.TransponderRentalTransponderNumber, roundToCopyRaceEntryForRaceSorted.GPSTransponderRentalColor, roundToCopyRaceEntryForRaceSorted.GPSTransponderRentalNumber, roundToCopyRaceEntryForRaceSorted.GPSTransponderRentalTransponderNumber,
                            doSeedNumberChanged,
                            newVideoFrequency, newRaceEntryOrderNumber, RestrictSeedResultLength(resultWithRoundTypeOrderNumber), null, false, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null,
                            0, 0, 0, 0, 0, 0, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, 0, 0, context);
                        // The order number counts up within the new race only, following the
                        // seeding order.
                        raceEntryOrderNumber++;
                    }
                }

                // This second save persists all entries created in the loop above, on the same
                // context as the races.
                context.SaveChanges();
            }
        }

    }
}
