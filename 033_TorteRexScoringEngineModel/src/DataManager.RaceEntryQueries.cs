/*
 * Reads race data from the scoring database: race entries, joker lanes, laps, adjustments, pit
 * stops and races, filtered by round, race, entry, event or time range. Each method opens its own
 * context from CreateScoringEngineDBContext, runs one no-tracking query and materializes it with
 * ToList before the using block disposes the context. The returned entities are detached, so
 * editing them changes nothing in the database unless they are attached to another context and
 * saved. A query that matches nothing returns an empty list, not null.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// Finds the round's entries by joining each entry to its race on RaceLID, because entries
        /// carry no round key of their own. Races are not filtered on IsActive here, unlike the
        /// next two methods, and with no orderby the row order is left to the database.
        /// </summary>
        public List<RaceEntry> GetRaceEntriesByRoundLID(long roundLID)
        {
            List<RaceEntry> raceEntries;

            using (var context = CreateScoringEngineDBContext())
            {
                raceEntries = (from raceEntry in context.RaceEntries.AsNoTracking()
                               join race in context.Races.AsNoTracking() on raceEntry.RaceLID equals race.LID
                               where race.RoundLID == roundLID
                               select raceEntry).ToList();
            }

            return raceEntries;
        }

        /// <summary>
        /// Entries are sorted only by OrderNumber, so entries from different races of the round
        /// that share an OrderNumber have no fixed order among themselves.
        /// </summary>
        public List<RaceEntry> GetRaceEntriesByRoundLIDByOrderNumber(long roundLID)
        {
            List<RaceEntry> raceEntries;

            using (var context = CreateScoringEngineDBContext())
            {
                raceEntries = (from raceEntry in context.RaceEntries.AsNoTracking()
                               join race in context.Races.AsNoTracking() on raceEntry.RaceLID equals race.LID
                               where race.RoundLID == roundLID
                               && race.IsActive == true
                               orderby raceEntry.OrderNumber
                               select raceEntry).ToList();
            }

            return raceEntries;
        }

        /// <summary>
        /// Narrows the active-race entries of a round to one registration, so the result can hold
        /// several entries if that registration raced more than once in the round.
        /// </summary>
        public List<RaceEntry> GetRaceEntriesByRoundLIDEventRegistrationLID(long roundLID, long eventRegistrationLID)
        {
            List<RaceEntry> raceEntries;

            using (var context = CreateScoringEngineDBContext())
            {
                raceEntries = (from raceEntry in context.RaceEntries.AsNoTracking()
                               join race in context.Races.AsNoTracking() on raceEntry.RaceLID equals race.LID
                               where race.IsActive == true
                               && race.RoundLID == roundLID
                               && raceEntry.EventRegistrationLID == eventRegistrationLID
                               orderby raceEntry.OrderNumber
                               select raceEntry).ToList();
            }

            return raceEntries;
        }

        /// <summary>
        /// Rows are sorted by JokerLaneNumber and then by MicrosecondsUTC, so repeated passes
        /// through the same joker lane come out in time order.
        /// </summary>
        public List<RaceJokerLane> GetRaceJokerLanesByRaceEntryLID(long raceEntryLID)
        {
            List<RaceJokerLane> raceJokerLanes = new List<RaceJokerLane>();

            using (var context = CreateScoringEngineDBContext())
            {
                raceJokerLanes = context.RaceJokerLanes.AsNoTracking().Where(raceJokerLanes => raceJokerLanes.RaceEntryLID == raceEntryLID).OrderBy(raceJokerLanes => raceJokerLanes.JokerLaneNumber).ThenBy(raceJokerLanes => raceJokerLanes.MicrosecondsUTC).ToList();
            }

            return raceJokerLanes;
        }

        /// <summary>
        /// Returns only rows with IsValid set, ordered by LapNumber and then MicrosecondsUTC, so
        /// duplicates of a lap number appear earliest first.
        /// </summary>
        public List<RaceLap> GetRaceLapsValidByRaceEntryLID(long raceEntryLID)
        {
            List<RaceLap> raceLaps = new List<RaceLap>();

            using (var context = CreateScoringEngineDBContext())
            {
                raceLaps = context.RaceLaps.AsNoTracking().Where(raceLaps => raceLaps.IsValid == true && raceLaps.RaceEntryLID == raceEntryLID).OrderBy(raceLaps => raceLaps.LapNumber).ThenBy(raceLaps => raceLaps.MicrosecondsUTC).ToList();
            }

            return raceLaps;
        }

        /// <summary>
        /// The list is turned into a SQL IN filter, so an empty list yields no laps. The sort is by
        /// LapNumber across all entries, so laps of different entries interleave, for example entry
        /// A lap 1, entry B lap 1, entry A lap 2; callers must group by RaceEntryLID themselves.
        /// </summary>
        public List<RaceLap> GetRaceLapsValidByRaceEntryLIDList(List<long> raceEntryLIDList)
        {
            List<RaceLap> raceLaps = new List<RaceLap>();

            using (var context = CreateScoringEngineDBContext())
            {
                raceLaps = context.RaceLaps.AsNoTracking().Where(raceLaps => raceLaps.IsValid == true && raceEntryLIDList.Contains((long)raceLaps.RaceEntryLID)).OrderBy(raceLaps => raceLaps.LapNumber).ThenBy(raceLaps => raceLaps.MicrosecondsUTC).ToList();
            }

            return raceLaps;
        }

        /// <summary>
        /// Same ordering as the valid-only variant, but invalid laps are included as well.
        /// </summary>
        public List<RaceLap> GetRaceLapsByRaceEntryLID(long raceEntryLID)
        {
            List<RaceLap> raceLaps = new List<RaceLap>();

            using (var context = CreateScoringEngineDBContext())
            {
                raceLaps = context.RaceLaps.AsNoTracking().Where(raceLaps => raceLaps.RaceEntryLID == raceEntryLID).OrderBy(raceLaps => raceLaps.LapNumber).ThenBy(raceLaps => raceLaps.MicrosecondsUTC).ToList();
            }

            return raceLaps;
        }

        /// <summary>
        /// Includes invalid laps, and laps of the listed entries interleave by LapNumber just as in
        /// the valid-only list variant.
        /// </summary>
        public List<RaceLap> GetRaceLapsByRaceEntryLIDList(List<long> raceEntryLIDList)
        {
            List<RaceLap> raceLaps = new List<RaceLap>();

            using (var context = CreateScoringEngineDBContext())
            {
                raceLaps = context.RaceLaps.AsNoTracking().Where(raceLaps => raceEntryLIDList.Contains((long)raceLaps.RaceEntryLID)).OrderBy(raceLaps => raceLaps.LapNumber).ThenBy(raceLaps => raceLaps.MicrosecondsUTC).ToList();
            }

            return raceLaps;
        }

        /// <summary>
        /// Adjustments point at entries rather than races, so they are joined to RaceEntries to
        /// pick those whose entry belongs to the race. No race activity filter or ordering is
        /// applied.
        /// </summary>
        public List<RaceAdjustment> GetRaceAdjustmentsByRaceLID(long raceLID)
        {
            List<RaceAdjustment> raceAdjustments = new List<RaceAdjustment>();

            using (var context = CreateScoringEngineDBContext())
            {
                raceAdjustments = (from raceAdjustment in context.RaceAdjustments.AsNoTracking()
                                   join raceEntry in context.RaceEntries.AsNoTracking() on raceAdjustment.RaceEntryLID equals raceEntry.LID
                                   where raceEntry.RaceLID == raceLID
                                   select raceAdjustment).ToList();
            }

            return raceAdjustments;
        }

        /// <summary>
        /// No ordering is applied, so adjustments come back in whatever order the database returns
        /// them.
        /// </summary>
        public List<RaceAdjustment> GetRaceAdjustmentsByRaceEntryLID(long raceEntryLID)
        {
            List<RaceAdjustment> raceAdjustments = new List<RaceAdjustment>();

            using (var context = CreateScoringEngineDBContext())
            {
                raceAdjustments = context.RaceAdjustments.AsNoTracking().Where(raceAdjustments => raceAdjustments.RaceEntryLID == raceEntryLID).ToList();
            }

            return raceAdjustments;
        }

        /// <summary>
        /// An empty list matches nothing and returns an empty list; results are unordered and mixed
        /// across entries.
        /// </summary>
        public List<RaceAdjustment> GetRaceAdjustmentsByRaceEntryLIDList(List<long> raceEntryLIDList)
        {
            List<RaceAdjustment> raceAdjustments = new List<RaceAdjustment>();

            using (var context = CreateScoringEngineDBContext())
            {
                raceAdjustments = context.RaceAdjustments.AsNoTracking().Where(raceAdjustments => raceEntryLIDList.Contains(raceAdjustments.RaceEntryLID)).ToList();
            }

            return raceAdjustments;
        }

        /// <summary>
        /// Pit stops are returned unsorted; callers needing time order must sort them.
        /// </summary>
        public List<RacePitStop> GetRacePitStopsByRaceEntryLID(long raceEntryLID)
        {
            List<RacePitStop> racePitStops = new List<RacePitStop>();

            using (var context = CreateScoringEngineDBContext())
            {
                racePitStops = context.RacePitStops.AsNoTracking().Where(racePitStops => racePitStops.RaceEntryLID == raceEntryLID).ToList();
            }

            return racePitStops;
        }

        /// <summary>
        /// Loads every active race across all rounds and events, with no ordering.
        /// </summary>
        public List<Race> GetRacesActive()
        {
            List<Race> races = new List<Race>();

            using (var context = CreateScoringEngineDBContext())
            {
                races = context.Races.AsNoTracking().Where(races => races.IsActive == true).ToList();
            }

            return races;
        }

        /// <summary>
        /// Both bounds are inclusive: with a range of 1000 to 2000, races ending at 1000 or at 2000
        /// are both returned. Only active, complete races with an end time qualify, and the newest
        /// end time comes first.
        /// </summary>
        public List<Race> GetRacesActiveByEndMicrosecondsUTCRange(long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            List<Race> races = new List<Race>();

            using (var context = CreateScoringEngineDBContext())
            {
                races = context.Races.AsNoTracking().Where(races => races.IsActive == true && races.IsComplete == true && races.EndMicrosecondsUTC != null && races.EndMicrosecondsUTC >= fromMicrosecondsUTC && races.EndMicrosecondsUTC <= toMicrosecondsUTC).OrderByDescending(races => races.EndMicrosecondsUTC).ToList();
            }

            return races;
        }

        /// <summary>
        /// All four conditions must match; mainLetter is compared as an exact string.
        /// </summary>
        public List<Race> GetRacesActiveByRaceClassMainLetter(long roundLID, long raceClassLID, string mainLetter)
        {
            List<Race> races;

            using (var context = CreateScoringEngineDBContext())
            {
                races = context.Races.AsNoTracking().Where(races => races.IsActive == true && races.RoundLID == roundLID && races.RaceClassLID == raceClassLID && races.MainLetter == mainLetter).ToList();
            }

            return races;
        }

        /// <summary>
        /// Returns only the listed races that are active; listed ids that are missing or inactive
        /// are silently dropped, and the result is not ordered.
        /// </summary>
        public List<Race> GetRacesActiveByRaceLIDList(List<long> raceLIDs)
        {
            List<Race> races = new List<Race>();

            using (var context = CreateScoringEngineDBContext())
            {
                races = context.Races.AsNoTracking().Where(races => raceLIDs.Contains(races.LID) && races.IsActive == true).ToList();
            }

            return races;
        }

        /// <summary>
        /// Active races of a single round, sorted by OrderNumber for running order.
        /// </summary>
        public List<Race> GetRacesActiveByRoundLIDByOrderNumber(long roundLID)
        {
            List<Race> races;

            using (var context = CreateScoringEngineDBContext())
            {
                races = context.Races.AsNoTracking().Where(races => races.RoundLID == roundLID && races.IsActive == true).OrderBy(races => races.OrderNumber).ToList();
            }

            return races;
        }

        /// <summary>
        /// Races from several rounds are merged into one list sorted only by OrderNumber, so races
        /// of different rounds with equal numbers interleave.
        /// </summary>
        public List<Race> GetRacesActiveByRoundLIDListByOrderNumber(List<long> roundLIDList)
        {
            List<Race> races;

            using (var context = CreateScoringEngineDBContext())
            {
                races = context.Races.AsNoTracking().Where(races => roundLIDList.Contains(races.RoundLID) && races.IsActive == true).OrderBy(races => races.OrderNumber).ToList();
            }

            return races;
        }

        /// <summary>
        /// Joins races to rounds because races reference the event only through their round; a race
        /// is kept only when both it and its round are active. Sorting is by race OrderNumber
        /// alone, not by round.
        /// </summary>
        public List<Race> GetRacesActiveForEvent(long eventLID)
        {
            List<Race> races;

            using (var context = CreateScoringEngineDBContext())
            {
                races = (from race in context.Races.AsNoTracking()
                         join round in context.Rounds.AsNoTracking() on race.RoundLID equals round.LID
                         where round.EventLID == eventLID && round.IsActive == true && race.IsActive == true
                         orderby race.OrderNumber
                         select race).ToList();
            }

            return races;
        }
    }
}
