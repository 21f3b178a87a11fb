/*
 * Reads race entries from the scoring database. Each method opens its own ScoringEngineDbContext
 * via CreateScoringEngineDBContext, queries with AsNoTracking and disposes the context before
 * returning the materialized list or entry. A race entry carries a RaceLID and an
 * EventRegistrationLID, so lookups by driver or race class join RaceEntries to EventRegistrations
 * on that registration LID. Lookups by race, registration or entry LID filter RaceEntries
 * directly. Only the methods with OrderNumber in their name sort the result.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// The join reaches the driver and race class through the entry's registration.
        /// FirstOrDefault returns null when no entry matches. If several entries match, which one
        /// comes back is not fixed, since the query has no OrderBy.
        /// </summary>
        public RaceEntry GetRaceEntryByRaceLIDDriverLIDRaceClassLID(long raceLID, long driverLID, long raceClassLID)
        {
            RaceEntry raceEntry = new();
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceEntry = dataManager.RaceEntries.AsNoTracking()
                    .Join(dataManager.EventRegistrations.AsNoTracking(),
                        raceEntries => raceEntries.EventRegistrationLID,
                        eventRegistrations => eventRegistrations.LID,
                        (raceEntries, eventRegistrations) => new { raceEntries, eventRegistrations })
                    .Where(h => h.raceEntries.RaceLID == raceLID && h.eventRegistrations.DriverLID == driverLID && h.eventRegistrations.RaceClassLID == raceClassLID)
                    .Select(h => h.raceEntries)
                    .FirstOrDefault();
            }
            return raceEntry;
        }

        /// <summary>
        /// Loads every race entry row in one query with no filter or sort; the Select is an
        /// identity projection.
        /// </summary>
        public List<RaceEntry> GetRaceEntries()
        {
            List<RaceEntry> raceEntries = new List<RaceEntry>();
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceEntries = dataManager.RaceEntries.AsNoTracking()
                    .Select(raceEntries => raceEntries)
                    .ToList();
            }
            return raceEntries;
        }

        /// <summary>
        /// Filters only on the driver, so entries from every race and event the driver is
        /// registered in are returned, unsorted.
        /// </summary>
        public List<RaceEntry> GetRaceEntriesByDriverLID(long driverLID)
        {
            List<RaceEntry> raceEntries = new();
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceEntries = dataManager.RaceEntries.AsNoTracking()
                    .Join(dataManager.EventRegistrations.AsNoTracking(),
                        raceEntries => raceEntries.EventRegistrationLID,
                        eventRegistrations => eventRegistrations.LID,
                        (raceEntries, eventRegistrations) => new { raceEntries, eventRegistrations })
                    .Where(h => h.eventRegistrations.DriverLID == driverLID)
                    .Select(h => h.raceEntries)
                    .ToList();
            }
            return raceEntries;
        }
            /// <summary>
            /// Returns all entries for the registration in no set order; an unknown LID gives an
            /// empty list.
            /// </summary>
            public List<RaceEntry> GetRaceEntriesByEventRegistrationLID(long eventRegistrationLID)
        {
            List<RaceEntry> raceEntries = new List<RaceEntry>();
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceEntries = dataManager.RaceEntries.AsNoTracking()
                    .Where(raceEntries => raceEntries.EventRegistrationLID == eventRegistrationLID)
                    .ToList();
            }
            return raceEntries;
        }

        /// <summary>
        /// Contains is translated to an SQL IN clause over the list, and an empty list gives an
        /// empty result.
        /// </summary>
        public List<RaceEntry> GetRaceEntriesByEventRegistrationLIDList(List<long> eventRegistrationLIDs)
        {
            List<RaceEntry> raceEntries = new List<RaceEntry>();
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceEntries = dataManager.RaceEntries.AsNoTracking()
                    .Where(raceEntries => eventRegistrationLIDs.Contains(raceEntries.EventRegistrationLID))
                    .ToList();
            }
            return raceEntries;
        }

        /// <summary>
        /// Returns entries whose LID is in the list, unsorted; LIDs with no row are silently
        /// absent.
        /// </summary>
        public List<RaceEntry> GetRaceEntriesByRaceEntryLIDList(List<long> raceEntryLIDList)
        {
            List<RaceEntry> raceEntries = new List<RaceEntry>();
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceEntries = dataManager.RaceEntries.AsNoTracking()
                    .Where(raceEntries => raceEntryLIDList.Contains(raceEntries.LID))
                    .ToList();
            }
            return raceEntries;
        }

        /// <summary>
        /// Unsorted; use GetRaceEntriesByRaceLIDByOrderNumber when entries are needed in
        /// OrderNumber sequence.
        /// </summary>
        public List<RaceEntry> GetRaceEntriesByRaceLID(long raceLID)
        {
            List<RaceEntry> raceEntries;
            using(ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceEntries = dataManager.RaceEntries.AsNoTracking()
                    .Where(raceEntries => raceEntries.RaceLID == raceLID)
                    .ToList();
            }
            return raceEntries;
        }

        public List<RaceEntry> GetRaceEntriesByRaceLIDByOrderNumber(long raceLID)
        {
            List<RaceEntry> raceEntries;
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceEntries = dataManager.RaceEntries.AsNoTracking()
                    .Where(raceEntries => raceEntries.RaceLID == raceLID)
                    .OrderBy(raceEntries => raceEntries.OrderNumber)
                    .ToList();
            }
            return raceEntries;
        }

        /// <summary>
        /// Sorts by OrderNumber across all listed races together, not race by race. Entries
        /// numbered 1 and 2 in races A and B come back as A1, B1, A2, B2, and the order among equal
        /// numbers is not fixed. Group by RaceLID afterwards if per-race sequences are needed.
        /// </summary>
        public List<RaceEntry> GetRaceEntriesByRaceLIDListByOrderNumber(List<long> raceLIDList)
        {
            List<RaceEntry> raceEntries;
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceEntries = dataManager.RaceEntries.AsNoTracking()
                    .Where(raceEntries => raceLIDList.Contains(raceEntries.RaceLID))
                    .OrderBy(raceEntries => raceEntries.OrderNumber)
                    .ToList();
            }
            return raceEntries;
        }

    }
}
