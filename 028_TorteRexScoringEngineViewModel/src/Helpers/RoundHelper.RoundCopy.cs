using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;


namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class RoundHelper
    {
        /// <summary>
        /// Copies the active races of roundToCopyLID whose class is in raceClassLIDs into roundLID,
        /// then copies their entries. A missing destination or source round, or a destination whose
        /// OrderNumber is 1, makes it return before anything is written.
        /// </summary>
        private static void GenerateCopyOfRound(long eventLID, long roundLID, long roundToCopyLID, List<long> raceClassLIDs, bool reverseOrder, bool keepSameCarNumbers, bool keepSameEventFPVFrequencies)
        {
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(eventLID);
            List<long> eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();

            List<Race> races = new List<Race>();
            // Races already in the destination round are kept in the list so new races are
            // numbered after them.
            List<Race> racesGetRaceDest = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
            races.AddRange(racesGetRaceDest);

            Round roundDest = ScoringEngineGlobal.DataManager.GetRound(roundLID);
            if (roundDest == null)
            {
                return;
            }
            // This check runs after the destination races have been read, so those reads also
            // happen for a round that is then skipped.
            if (roundDest.OrderNumber == 1) //Do not generate a copy for round number 1.
            {
                return;
            }

            Round roundOri = ScoringEngineGlobal.DataManager.GetRound(roundToCopyLID);
            if (roundOri == null)
            {
                return;
            }

            List<Race> racesGetRaceOri = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundOri.LID);
            // Only races whose class is in raceClassLIDs are copied. An empty list copies no races
            // and so no entries.
            racesGetRaceOri = racesGetRaceOri.Where(x => raceClassLIDs.Contains(x.RaceClassLID)).ToList(); //and filter out races that are not in raceClassLIDs

            //Get race entries
            List<RaceEntry> raceEntriesGetRaceEntryOri = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDByOrderNumber(roundOri.LID);

            if (roundOri.Type == RoundType.Combined) //The RoundOri is a combined round. We need to limit the amount of races any driver has, by a given condition, to at most a specific amount of races per driver.
            {
                // Races with RaceClassOrderNumber 0 are dropped here, so their entries are never
                // copied because the copy loop only walks the remaining races.
                racesGetRaceOri = racesGetRaceOri.Where(x => x.RaceClassOrderNumber != 0).ToList(); //If the OrderNumber of a race is 0, then it's the combined round's race. So filter that out.

                // Only registrations marked as registered for the event are flattened. Entries of
                // anyone else keep all their races.
                foreach (long eventRegistrationLID in eventRegistrationLIDs)
                {
                    List<RaceEntry> raceEntriesForEventRegistrationLID = raceEntriesGetRaceEntryOri.Where(x => x.EventRegistrationLID == eventRegistrationLID).ToList();

                    // With one entry or none there is nothing to drop.
                    if (raceEntriesForEventRegistrationLID.Count > 1) //Only do if the person has more than 1 race.
                    {
                        //Order by the race's letter, i.e. Heat A comes before Heat B, then by race class order number descending.
                        List<Race> racesForEventRegistrationLID = racesGetRaceOri.Where(x => raceEntriesForEventRegistrationLID.Any(y => y.RaceLID == x.LID)).ToList();
                        // The first race after this sort is the one kept: lowest MainLetter, and
                        // within a letter the highest RaceClassOrderNumber. Every later race loses
                        // this person's entries, so three races become one.
                        racesForEventRegistrationLID = racesForEventRegistrationLID.OrderBy(x => x.MainLetter).ThenByDescending(x => x.RaceClassOrderNumber).ToList();

                        for (int i = 0; i < racesForEventRegistrationLID.Count; i++) //So, if there are more races than 1, then remove all other raceentries from the other races, so that the person always flies once in a round.
                        {
                            if (i != 0)
                            {
                                foreach (RaceEntry raceEntryToRemove in raceEntriesGetRaceEntryOri.Where(x => x.EventRegistrationLID == eventRegistrationLID && x.RaceLID == racesForEventRegistrationLID[i].LID).ToList())
                                {
                                    //The first race is always heat A, A comes before B. In short, we remove all repeated flights with this code. If a person could hypothetically have flown 3 times, it will be converted to 1 time.

                                    raceEntriesGetRaceEntryOri.Remove(raceEntryToRemove);
                                }
                            }
                        }
                    }
                }

                //Group races that are in the same race class.
                foreach (long raceClassLID in racesGetRaceOri.Select(x => x.RaceClassLID).Distinct().ToList())
                {
                    // These are the same Race objects as in racesGetRaceOri, so the changes below
                    // carry into the copy loop and into CreateRace. Only the in-memory objects are
                    // changed here.
                    List<Race> racesFromTheSameRaceClass = racesGetRaceOri.Where(x => x.RaceClassLID == raceClassLID).ToList();

                    //Group together all same heat races (A,B etc. races) that are combined. That's the order in which the drivers will fly this round.
                    racesFromTheSameRaceClass = racesFromTheSameRaceClass.OrderBy(x => x.MainLetter).ThenByDescending(x => x.RaceClassOrderNumber).ToList();

                    // Example: four races in a class get RaceClassOrderNumber 4, 3, 2, 1 and
                    // Information "Heat 4/4" down to "Heat 1/4", so the first in sort order gets
                    // the highest number.
                    long maxNrOfRaces = racesFromTheSameRaceClass.Count();
                    for (int i = 0; i < racesFromTheSameRaceClass.Count; i++) //For each races in the class, make them separate races or else a person will fly in all races per heat if grouped races are created.
                    {
                        racesFromTheSameRaceClass[i].Information = $"Heat {maxNrOfRaces - i}/{maxNrOfRaces}";

                        // Each race becomes a plain single main with no letter, ladder or bracket
                        // links. A copied race must not still point at grouped races or bracket
                        // targets.
                        racesFromTheSameRaceClass[i].Type = RaceType.Main;
                        racesFromTheSameRaceClass[i].MainLetter = null;
                        racesFromTheSameRaceClass[i].MainNumber = null;
                        racesFromTheSameRaceClass[i].MultiMainCount = 1;

                        racesFromTheSameRaceClass[i].MainLadderFraction = null;
                        racesFromTheSameRaceClass[i].MainLadderIsOdd = null;

                        racesFromTheSameRaceClass[i].BracketRoundType = null;
                        racesFromTheSameRaceClass[i].BracketRoundOrderNumber = null;
                        racesFromTheSameRaceClass[i].BracketRaceOrderNumber = null;

                        racesFromTheSameRaceClass[i].BracketWinnersNextBracketRoundType = null;
                        racesFromTheSameRaceClass[i].BracketWinnersNextBracketRoundOrderNumber = null;
                        racesFromTheSameRaceClass[i].BracketWinnersNextBracketRaceOrderNumber = null;

                        racesFromTheSameRaceClass[i].BracketLosersNextBracketRoundType = null;
                        racesFromTheSameRaceClass[i].BracketLosersNextBracketRoundOrderNumber = null;
                        racesFromTheSameRaceClass[i].BracketLosersNextBracketRaceOrderNumber = null;

                        // RaceClassOrderNumber is rewritten here and carried into the copied
                        // race.
                        racesFromTheSameRaceClass[i].RaceClassOrderNumber = maxNrOfRaces - i;
                    }
                }
            }

            using ScoringEngineDbContext db = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext();
            // New races are numbered after the existing destination races. Example: with 3 races
            // already there, the copies get 4, 5, 6 in the order of racesGetRaceOri.
            long nooocxxx = races.Count() + 1;
            Dictionary<long, Race> copiedRaces = new Dictionary<long, Race>();

            foreach (Race roundToCopyRace in racesGetRaceOri)
            {
                // Staging row order is always reset to DefaultAutomatic, and the results and state
                // fields are passed as null, false or default, so only the layout and structure of
                // the race are carried over.
                Race race = ScoringEngineGlobal.DataManager.CreateRace(true,
                    roundToCopyRace.Name,
                    roundToCopyRace.Information,
                    roundToCopyRace.Color,
                    roundToCopyRace.IsGridTopSeedAlone,
                    roundToCopyRace.IsGridNewRowOnClassChange,
                    roundToCopyRace.GridNumberPerRow,
                    roundToCopyRace.GridNumberRowIncrementor,
                    StagingRowOrderType.DefaultAutomatic,
                    roundToCopyRace.Type,
                    roundToCopyRace.MainLetter,
                    roundToCopyRace.MainNumber,
                    roundToCopyRace.MultiMainCount,

                    roundToCopyRace.MainLadderFraction,
                    roundToCopyRace.MainLadderIsOdd,

                    roundToCopyRace.BracketRoundType,
                    roundToCopyRace.BracketRoundOrderNumber,
                    roundToCopyRace.BracketRaceOrderNumber,

                    roundToCopyRace.BracketWinnersNextBracketRoundType,
                    roundToCopyRace.BracketWinnersNextBracketRoundOrderNumber,
                    roundToCopyRace.BracketWinnersNextBracketRaceOrderNumber,

                    roundToCopyRace.BracketLosersNextBracketRoundType,
                    roundToCopyRace.BracketLosersNextBracketRoundOrderNumber,
                    roundToCopyRace.BracketLosersNextBracketRaceOrderNumber,

                    roundLID, //The roundLID to add it to,
                    roundToCopyRace.RaceClassLID,
                    nooocxxx,
                    roundToCopyRace.RaceClassOrderNumber,
                    roundToCopyRace.RaceClassTotalNumber,
                    false,
                    false,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    false,
                    null,
                    null,
                    null,
                    null,
                    default,
                    db);

                // The new race is recorded against its source race so the entry loop can find it.
                races.Add(race);
                copiedRaces[roundToCopyRace.LID] = race;
                nooocxxx++;

            }
            // Saved before any entries are created, so that each new race has its LID when entries
            // point at it with raceToAddTo.LID.
            db.SaveChanges();

            if (reverseOrder)
            {
                // This reverses the whole entry list. Each race then gets its entries in reverse
                // order, which changes the numbers given by nr and by nrcar when car numbers are
                // renumbered.
                raceEntriesGetRaceEntryOri.Reverse();
            }

            List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(eventLID);


            foreach (Race roundToCopyRace in racesGetRaceOri)
            {
                List<RaceEntry> raceEntriesFromRound = raceEntriesGetRaceEntryOri.Where(x => x.RaceLID == roundToCopyRace.LID).ToList();

                // The counters and used frequencies restart for each source race. Numbering starts
                // at 1 per race, and frequencies can be reused across races but not within one
                // race.
                long nr = 0;
                long nrcar = 0;
                List<EventFPVFrequency> eventFPVFrequenciesAlreadyUsed = new List<EventFPVFrequency>();
                foreach (RaceEntry roundRaceEntryToCopy in raceEntriesFromRound)
                {
                    // This takes the race created above as the copy of this source race.
                    Race raceToAddTo = copiedRaces[roundToCopyRace.LID];
                    long? FPVFrequency = null;

                    nr++;
                    if (keepSameCarNumbers)
                    {
                        // Keeps the old car number. Otherwise numbers run 1, 2, 3 in entry order.
                        nrcar = roundRaceEntryToCopy.CarNumber;
                    }
                    else
                    {
                        nrcar++;
                    }

                    bool isChanged;
                    if (keepSameEventFPVFrequencies)
                    {
                        FPVFrequency = roundRaceEntryToCopy.VideoFrequency;
                    }
                    else
                    {
                        //Get all EventFPVFrequencies and issue them one by one until there are no FPV frequencies anymore.
                        List<EventFPVFrequency> filteredEventFPVFrequencies = eventFPVFrequencies.Except(eventFPVFrequenciesAlreadyUsed).ToList();
                        // Frequencies are handed out in the order returned for the event. Once
                        // they are all used, the remaining entries in that race get a null
                        // frequency.
                        if (filteredEventFPVFrequencies.Count != 0)
                        {
                            FPVFrequency = filteredEventFPVFrequencies[0].Frequency;
                            eventFPVFrequenciesAlreadyUsed.Add(filteredEventFPVFrequencies[0]);
                        }
                    }

                    // Flags the entry when its frequency differs from the source entry, including
                    // when it changes to or from null. With kept frequencies this is always false.
                    isChanged = roundRaceEntryToCopy.VideoFrequency != FPVFrequency;


                    // Transponder and GPS rental data are copied. Results, laps and state start
                    // empty or zero.
                    ScoringEngineGlobal.DataManager.CreateRaceEntry(raceToAddTo.LID,
                        roundRaceEntryToCopy.EventRegistrationLID,
                        nr,
                        nrcar,
                        roundRaceEntryToCopy.TransponderRentalColor,
                        roundRaceEntryToCopy.TransponderRentalNumber,
                        roundRaceEntryToCopy.TransponderRentalTransponderNumber,
                        roundRaceEntryToCopy.GPSTransponderRentalColor,
                        roundRaceEntryToCopy.GPSTransponderRentalNumber,
                        roundRaceEntryToCopy.GPSTransponderRentalTransponderNumber,
                        isChanged,
                        FPVFrequency,
                        null,
                        null,
                        null,
                        false,
                        null,
                        false,
                        false,
                        false,
                        false,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        0,
                        0,
                        0m,
                        0,
                        0m,
                        0m,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        0,
                        null,
                        null,
                        null,
                        null,
                        null,
                        0,
                        0m,
                        db
                    );
                }


            }

            // All entries are saved in one call, so an exception before this point leaves the
            // races saved but without entries.
            db.SaveChanges();
        }

    }
}
