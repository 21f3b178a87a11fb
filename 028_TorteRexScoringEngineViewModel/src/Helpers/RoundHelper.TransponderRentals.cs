/*
 * Assigns rental transponders from the pool of rentals in use to the race entries of one round,
 * and maintains per-round race bookkeeping: class order numbers, the round's completion flag and
 * race result positions. AssignTransponderRentalsToRound loads the round's active races and their
 * entries once. It then runs a rotational pass and a GPS pass, either rotating through the sorted
 * pool or matching rentals to car numbers within a rack colour chosen per race. All entry updates
 * share one database context, which is saved after both passes. The other methods read the round's
 * active races in order and update the races, the round, or entry positions through RaceHelper.
 */
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class RoundHelper
    {
        /// <summary>
        /// Skips an entry when IsRaceEntryUsingPerRaceTransponderRental, or its GPS counterpart,
        /// returns true, or when the driver has a primary transponder of that type for the entry's
        /// race class. Rotational and GPS fields are filled independently, so an entry can receive
        /// one, both or neither. Any AssignTransponderRentalsType value other than the two handled
        /// leaves every entry unchanged.
        /// </summary>
        public static void AssignTransponderRentalsToRound(long roundLID, AssignTransponderRentalsType applyTransponderRentalsType)
        {
            var round = ScoringEngineGlobal.DataManager.GetRound(roundLID);
            var @event = ScoringEngineGlobal.DataManager.GetEvent(round.EventLID);

            // Races and entries come back sorted by order number, and that order fixes the
            // sequence in which entries draw rentals. Only active races are included.
            var races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(round.LID);
            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDByOrderNumber(round.LID);

            // A registration LID can appear more than once here when the registration has entries
            // in several races. The list is only used to load related rows.
            var eventRegistrationLIDs = new List<long>();
            foreach (var raceEntry in raceEntries)
            {
                eventRegistrationLIDs.Add(raceEntry.EventRegistrationLID);
            }

            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(eventRegistrationLIDs);
            var drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventRegistrationLIDList(eventRegistrationLIDs);
            // Only primary driver transponders are loaded. A match on driver, class and type makes
            // the entry skip rental assignment for that type.
            var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(eventRegistrationLIDs);

            // With no rentals in use the method returns before a context is opened, so nothing is
            // written.
            var transponderRentals = ScoringEngineGlobal.DataManager.GetTransponderRentalsInUse();
            if (transponderRentals.Count == 0)
                return;

            // Rentals are ordered by colour, then by number within a colour. This order drives
            // both the rotation and the colour cycle below.
            var transponderRentalsRotational = transponderRentals
                .Where(x => x.Type == TransponderType.Rotational)
                .OrderBy(x => x.Color)
                .ThenBy(x => x.Number)
                .ToList();
            var transponderRentalsGPS = transponderRentals
                .Where(x => x.Type == TransponderType.GPS)
                .OrderBy(x => x.Color)
                .ThenBy(x => x.Number)
                .ToList();


            // One context is shared by every UpdateRaceEntry call in both passes and saved once at
            // the end.
            using (var context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                if (applyTransponderRentalsType == AssignTransponderRentalsType.ByAnyAvailable)
                {
                    if (transponderRentalsRotational.Count > 0)
                    {
                        // index survives across races, so the rotation continues where the
                        // previous race stopped. addedCount is reset per race and counts pool
                        // slots examined in that race, not entries assigned.
                        var addedCount = 0;
                        var index = 0;

                        foreach (var race in races)
                        {
                            addedCount = 0;

                            var raceEntriesByRaceLID = raceEntries.Where(x => x.RaceLID == race.LID).ToList();
                            foreach (var raceEntry in raceEntriesByRaceLID)
                            {
                                // Checked first, so an entry that already uses a per-race rental
                                // never consumes a pool slot.
                                if (IsRaceEntryUsingPerRaceTransponderRental(raceEntry))
                                    continue;

                                // First throws if an entry's registration is missing from the
                                // loaded registrations.
                                var eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).First();
                                var driverRaceClassTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == eventRegistration.DriverLID &&
                                    x.RaceClassLID == eventRegistration.RaceClassLID &&
                                    x.Type == TransponderType.Rotational).FirstOrDefault();
                                if (driverRaceClassTransponder != null)
                                    continue;

                                // Once every rental has been examined in this race, the remaining
                                // entries get none. With 3 rentals and 4 unassigned entries in one
                                // race, the fourth entry is skipped.
                                if (addedCount == transponderRentalsRotational.Count)
                                    continue;

                                var added = false;
                                // Each iteration takes the rental at index and advances index
                                // cyclically, wrapping from the last slot to 0. Example: with pool
                                // A, B, C, a first race with two entries takes A and B and leaves
                                // index at 2; the next race begins with C, then wraps to A.
                                while (addedCount != transponderRentalsRotational.Count && !added)
                                {
                                    var transponderRental = transponderRentalsRotational[index];
                                    if (index == transponderRentalsRotational.Count - 1)
                                        index = 0;
                                    else
                                        index++;
                                    addedCount++;
                                    // A rental whose transponder number the helper reports as
                                    // already used in this race is passed over. It still counts
                                    // toward addedCount, so each rental is examined at most once
                                    // per race.
                                    if (IsTransponderRentalAlreadyUsedThisRace(transponderRental.TransponderNumber, raceEntriesByRaceLID))
                                        continue;

                                    raceEntry.TransponderRentalColor = (TransponderRentalColor)transponderRental.Color;
                                    raceEntry.TransponderRentalNumber = transponderRental.Number;
                                    raceEntry.TransponderRentalTransponderNumber = transponderRental.TransponderNumber;

                                    ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry, context);
                                    added = true;
                                }
                            }
                        }
                    }

                    // The GPS pass mirrors the rotational one with its own index and counter. It
                    // reads the GPS per-race and primary-transponder data and writes only the GPS
                    // rental fields.
                    if (transponderRentalsGPS.Count > 0)
                    {
                        var addedCount = 0;
                        var index = 0;

                        foreach (var race in races)
                        {
                            addedCount = 0;

                            var raceEntriesByRaceLID = raceEntries.Where(x => x.RaceLID == race.LID).ToList();
                            foreach (var raceEntry in raceEntriesByRaceLID)
                            {
                                if (IsRaceEntryUsingPerRaceGPSTransponderRental(raceEntry))
                                    continue;

                                var eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).First();
                                var driverRaceClassTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == eventRegistration.DriverLID &&
                                    x.RaceClassLID == eventRegistration.RaceClassLID &&
                                    x.Type == TransponderType.GPS).FirstOrDefault();
                                if (driverRaceClassTransponder != null)
                                    continue;

                                if (addedCount == transponderRentalsGPS.Count)
                                    continue;

                                var added = false;
                                while (addedCount != transponderRentalsGPS.Count && !added)
                                {
                                    var transponderRentalGPS = transponderRentalsGPS[index];
                                    if (index == transponderRentalsGPS.Count - 1)
                                        index = 0;
                                    else
                                        index++;
                                    addedCount++;
                                    if (IsGPSTransponderRentalAlreadyUsedThisRace(transponderRentalGPS.TransponderNumber, raceEntriesByRaceLID))
                                        continue;

                                    raceEntry.GPSTransponderRentalColor = (TransponderRentalColor)transponderRentalGPS.Color;
                                    raceEntry.GPSTransponderRentalNumber = transponderRentalGPS.Number;
                                    raceEntry.GPSTransponderRentalTransponderNumber = transponderRentalGPS.TransponderNumber;

                                    ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry, context);
                                    added = true;
                                }
                            }
                        }
                    }
                }
                else if (applyTransponderRentalsType == AssignTransponderRentalsType.ByColorCarNumber)
                {
                    if (transponderRentalsRotational.Count > 0)
                    {
                        // Distinct colours keep the pool order, so they are cycled in ascending
                        // colour order.
                        var transponderRentalUniqueRackColors = transponderRentalsRotational
                            .Select(x => x.Color).GroupBy(x => x).Select(x => x.First()).ToList();

                        // index carries across races, so each race takes the next colour in turn
                        // and wraps after the last one.
                        var index = 0;

                        foreach (var race in races)
                        {
                            var transponderRentalsRotationalByColor = new List<TransponderRental>();
                            // Every colour came from the same pool, so its filtered list is never
                            // empty and the loop finishes after one pass.
                            while (transponderRentalsRotationalByColor.Count == 0)
                            {
                                var transponderRentalUniqueRackColor = transponderRentalUniqueRackColors[index];
                                if (index == transponderRentalUniqueRackColors.Count - 1)
                                    index = 0;
                                else
                                    index++;
                                transponderRentalsRotationalByColor = transponderRentalsRotational.Where(x => x.Color == transponderRentalUniqueRackColor).ToList();
                            }

                            var raceEntriesByRaceLID = raceEntries.Where(x => x.RaceLID == race.LID).ToList();
                            // The colour is consumed before this check, so a race with no entries
                            // still advances the cycle. With colours Red and Blue and races 1, 2
                            // (empty) and 3, race 1 uses Red, race 2 consumes Blue, and race 3
                            // uses Red again.
                            if (raceEntriesByRaceLID.Count == 0)
                                continue;

                            foreach (var raceEntry in raceEntriesByRaceLID)
                            {
                                if (IsRaceEntryUsingPerRaceTransponderRental(raceEntry))
                                    continue;

                                var eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).First();
                                var driverRaceClassTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == eventRegistration.DriverLID &&
                                    x.RaceClassLID == eventRegistration.RaceClassLID &&
                                    x.Type == TransponderType.Rotational).FirstOrDefault();
                                if (driverRaceClassTransponder != null)
                                    continue;

                                // The rental must carry the entry's car number within the race's
                                // colour; an entry with no such rental keeps its current values.
                                // Unlike the rotation, no check is made for the same transponder
                                // already being used in the race.
                                var transponderRentalRotational = transponderRentalsRotationalByColor.Where(x => x.Number == raceEntry.CarNumber).FirstOrDefault();
                                if (transponderRentalRotational == null)
                                    continue;

                                raceEntry.TransponderRentalColor = (TransponderRentalColor)transponderRentalRotational.Color;
                                raceEntry.TransponderRentalNumber = transponderRentalRotational.Number;
                                raceEntry.TransponderRentalTransponderNumber = transponderRentalRotational.TransponderNumber;

                                ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry, context);
                            }
                        }
                    }

                    // Same colour-and-car-number matching for GPS rentals, with a separate colour
                    // cycle and index.
                    if (transponderRentalsGPS.Count > 0)
                    {
                        var gpsTransponderRentalUniqueRackColors = transponderRentalsGPS
                            .Select(x => x.Color).GroupBy(x => x).Select(x => x.First()).ToList();

                        var index = 0;

                        foreach (var race in races)
                        {
                            var transponderRentalsGPSByColor = new List<TransponderRental>();
                            while (transponderRentalsGPSByColor.Count == 0)
                            {
                                var gpsTransponderRentalUniqueRackColor = gpsTransponderRentalUniqueRackColors[index];
                                if (index == gpsTransponderRentalUniqueRackColors.Count - 1)
                                    index = 0;
                                else
                                    index++;
                                transponderRentalsGPSByColor = transponderRentalsGPS.Where(x => x.Color == gpsTransponderRentalUniqueRackColor).ToList();
                            }

                            var raceEntriesByRaceLID = raceEntries.Where(x => x.RaceLID == race.LID).ToList();
                            if (raceEntriesByRaceLID.Count == 0)
                                continue;

                            foreach (var raceEntry in raceEntriesByRaceLID)
                            {
                                if (IsRaceEntryUsingPerRaceGPSTransponderRental(raceEntry))
                                    continue;

                                var eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).First();
                                var driverRaceClassTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == eventRegistration.DriverLID &&
                                    x.RaceClassLID == eventRegistration.RaceClassLID &&
                                    x.Type == TransponderType.GPS).FirstOrDefault();
                                if (driverRaceClassTransponder != null)
                                    continue;

                                var transponderRentalGPS = transponderRentalsGPSByColor.Where(x => x.Number == raceEntry.CarNumber).FirstOrDefault();
                                if (transponderRentalGPS == null)
                                    continue;

                                raceEntry.GPSTransponderRentalColor = (TransponderRentalColor)transponderRentalGPS.Color;
                                raceEntry.GPSTransponderRentalNumber = transponderRentalGPS.Number;
                                raceEntry.GPSTransponderRentalTransponderNumber = transponderRentalGPS.TransponderNumber;

                                ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry, context);
                            }
                        }
                    }
                }

                // Reached only when both passes finish without an exception, such as a First that
                // finds no registration.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Gives each active race in the round its position among the round's races of the same
        /// class, along with that class's race count. Example: races ordered Class A, Class B,
        /// Class A become A 1 of 2, B 1 of 1 and A 2 of 2.
        /// </summary>
        public static void NumberRaceClassOrderNumbers(long roundLID)
        {
            using (var context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                var races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
                if (races.Count == 0)
                    return;

                // Classes are processed in order of first appearance. Within a class, races keep
                // the round's order-number sequence, and the numbering follows it.
                var raceClassLIDs = races.Select(x => x.RaceClassLID).Distinct().ToList();
                foreach (var raceClassLID in raceClassLIDs)
                {
                    var racesByRaceClassLID = races.Where(x => x.RaceClassLID == raceClassLID).ToList();
                    if (racesByRaceClassLID.Count == 0)
                        continue;

                    var index = 0;
                    foreach (var raceByRaceClassLID in racesByRaceClassLID)
                    {
                        raceByRaceClassLID.RaceClassOrderNumber = index + 1;
                        raceByRaceClassLID.RaceClassTotalNumber = racesByRaceClassLID.Count;
                        ScoringEngineGlobal.DataManager.UpdateRace(raceByRaceClassLID, context);
                        index++;
                    }
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// The round is complete when each of its active races is complete; a round with no active
        /// races counts as complete. The round is written only when its flag changes, and the
        /// stored flag is returned.
        /// </summary>
        public static bool UpdateRoundCheckIsComplete(long roundLID)
        {
            var round = ScoringEngineGlobal.DataManager.GetRound(roundLID);
            var races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);

            var isComplete = true;
            foreach (var race in races)
            {
                if (!race.IsComplete)
                {
                    isComplete = false;
                    break;
                }
            }

            if (round.IsComplete != isComplete)
            {
                round.IsComplete = isComplete;
                ScoringEngineGlobal.DataManager.UpdateRound(round, null);
            }

            return round.IsComplete;
        }

        /// <summary>
        /// Recomputes entry positions through RaceHelper for every completed active race, in round
        /// order. Incomplete races are skipped, and eventLID is passed through unchanged.
        /// </summary>
        public static void UpdateRoundRaceResultPositions(long eventLID, long roundLID)
        {
            var races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
            foreach (var race in races)
            {
                if (!race.IsComplete)
                    continue;

                RaceHelper.UpdateRaceEntryPositions(eventLID, race.LID);
            }
        }
    }
}
