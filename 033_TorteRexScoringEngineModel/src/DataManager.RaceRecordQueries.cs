/*
 * Read-only queries for the scoring engine's race data: races filtered by round, class, bracket
 * position or id, plus the per-entry timing records (joker lanes, pit stops, sectors, segments,
 * speed traps), split settings and the two single-row settings tables. Every method follows the
 * same pattern: it opens a database context, runs one LINQ query with AsNoTracking, copies the
 * rows into a list or single object with ToList or SingleOrDefault, and disposes the context
 * before returning. The methods share no state and need no particular call order. Callers get
 * detached objects, so changes made to them are not saved by the context that read them.
 */
using TorteRex.ScoringEngine.Model.Enums;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {

        /// <summary>
        /// gets races tc round type as list
        /// </summary>
        /// <param name="eventLID"></param>
        /// <param name="roundType"></param>
        /// <returns></returns>
        public List<Race> GetRacesActiveForEventByRoundType(long eventLID, RoundType roundType)
        {
            // The empty list is replaced by the query result below, and ToList never yields null,
            // so an event with no matching races returns an empty list, not null.
            List<Race>? results = new();
            // The context lives only for this using block; the query must be materialised with
            // ToList inside it, because a deferred query run after disposal would fail.
            using (var db = CreateScoringEngineDBContext())
            {
                // Inner join of races to their rounds on Races.RoundLID = Rounds.LID, so a race
                // whose round row is missing is dropped. Four conditions must all hold: the round
                // belongs to eventLID, the round is active, the round is of roundType, and the
                // race itself is active. For example, an active race in an inactive Qualifier
                // round of the event is excluded. Only the race side of each pair is returned,
                // ordered by OrderNumber; races with equal OrderNumber have no guaranteed relative
                // order.
                results = db.Races.AsNoTracking()
                        .Join(db.Rounds.AsNoTracking()
                            , races => races.RoundLID
                            , rounds => rounds.LID
                            , (races, rounds) => new { races, rounds })
                        .Where(h => h.rounds.EventLID == eventLID && h.rounds.IsActive == true && h.rounds.Type == roundType && h.races.IsActive == true)
                        .OrderBy(h => h.races.OrderNumber)
                        .Select(h => h.races)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets races tc round lid
        /// </summary>
        /// <param name="roundLID"></param>
        /// <returns></returns>
        public List<Race> GetRacesActiveForEventByRoundLID(long roundLID)
        {
            // Unlike the method above, this needs no join, because the round is already fixed by
            // its id; the event is implied by that round.
            List<Race>? results = new();
            using (var db = CreateScoringEngineDBContext())
            {
                // Only races with IsActive true under this round are returned, in OrderNumber
                // order. An unknown roundLID gives an empty list.
                results = db.Races.AsNoTracking()
                        .Where(races => races.RoundLID == roundLID && races.IsActive == true)
                        .OrderBy(races => races.OrderNumber)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets races tc round
        /// </summary>
        /// <param name="roundLID"></param>
        /// <returns></returns>
        public List<Race> GetRacesActiveForEventIsCompleteByRoundLID(long roundLID)
        {
            // Returns the subset of GetRacesActiveForEventByRoundLID's rows that are also marked
            // complete.
            List<Race>? results = new();
            using (var db = CreateScoringEngineDBContext())
            {
                // All three conditions must hold: same round, IsActive true, and IsComplete true.
                // A race that is active but not yet complete is left out.
                results = db.Races.AsNoTracking()
                        .Where(races => races.RoundLID == roundLID && races.IsActive == true && races.IsComplete == true)
                        .OrderBy(races => races.OrderNumber)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets races for rtound and raceclass
        /// </summary>
        /// <param name="roundLID"></param>
        /// <param name="raceClassLID"></param>
        /// <returns></returns>
        public List<Race> GetRacesActiveForRoundLIDRaceClassLID(long roundLID, long raceClassLID)
        {
            // Narrows the round's active races to a single race class.
            List<Race>? results = new();
            using (var db = CreateScoringEngineDBContext())
            {
                // Both ids must match and the race must be active. Results stay in OrderNumber
                // order, which matches the ordering of the other race queries in this file.
                results = db.Races.AsNoTracking()
                        .Where(races => races.RoundLID == roundLID && races.RaceClassLID == raceClassLID && races.IsActive == true)
                        .OrderBy(races => races.OrderNumber)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets races for round and raceclass and main letter
        /// </summary>
        /// <param name="roundLID"></param>
        /// <param name="raceClassLID"></param>
        /// <param name="mainLetter"></param>
        /// <returns></returns>
        public List<Race> GetRacesActiveForRoundLIDRaceClassLIDMainLetter(long roundLID, long raceClassLID, string mainLetter)
        {
            // Narrows a round and class further to races carrying a given main letter.
            List<Race>? results = new();
            using (var db = CreateScoringEngineDBContext())
            {
                // MainLetter is compared with ==, which becomes a SQL equality. Whether "a"
                // matches "A" depends on the database column's collation, not on this code.
                results = db.Races.AsNoTracking()
                        .Where(races => races.RoundLID == roundLID && races.RaceClassLID == raceClassLID && races.MainLetter == mainLetter && races.IsActive == true)
                        .OrderBy(races => races.OrderNumber)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets races for round and raceclass and ladder fraction
        /// </summary>
        /// <param name="roundLID"></param>
        /// <param name="raceClassLID"></param>
        /// <param name="mainLadderFraction"></param>
        /// <returns></returns>
        public List<Race> GetRacesActiveForRoundLIDRaceClassLIDMainLadderFraction(long roundLID, long raceClassLID, long mainLadderFraction)
        {
            // Same as the main-letter lookup, but keyed on the numeric MainLadderFraction value.
            List<Race>? results = new();
            using (var db = CreateScoringEngineDBContext())
            {
                // All four conditions are combined with AND. A race only matches when its
                // MainLadderFraction equals the argument exactly, in the given round and class,
                // and the race is active.
                results = db.Races.AsNoTracking()
                        .Where(races => races.RoundLID == roundLID && races.RaceClassLID == raceClassLID && races.MainLadderFraction == mainLadderFraction && races.IsActive == true)
                        .OrderBy(races => races.OrderNumber)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets races for round and raceclass and bracket info
        /// </summary>
        /// <param name="roundLID"></param>
        /// <param name="raceClassLID"></param>
        /// <param name="bracketRoundType"></param>
        /// <param name="bracketRoundOrderNumber"></param>
        /// <param name="bracketRaceOrderNumber"></param>
        /// <returns></returns>
        public List<Race> GetRacesActiveForRoundLIDRaceClassLIDMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(long roundLID, long raceClassLID, BracketRoundType? bracketRoundType, long bracketRoundOrderNumber, long bracketRaceOrderNumber)
        {
            // Finds the active races at one bracket position, identified by bracket round type,
            // bracket round order and bracket race order within a round and class.
            List<Race>? results = new();
            using (var db = CreateScoringEngineDBContext())
            {
                // bracketRoundType is nullable. Under EF Core's default null semantics, passing
                // null matches races whose BracketRoundType is null rather than matching nothing.
                // The two order numbers must match exactly. Normally at most one race sits at a
                // given position, but a list is returned, so duplicates come back in OrderNumber
                // order.
                results = db.Races.AsNoTracking()
                        .Where(races => races.RoundLID == roundLID 
                                        && races.RaceClassLID == raceClassLID 
                                        && races.BracketRoundType == bracketRoundType
                                        && races.BracketRoundOrderNumber == bracketRoundOrderNumber
                                        && races.BracketRaceOrderNumber == bracketRaceOrderNumber
                                        && races.IsActive == true)
                        .OrderBy(races => races.OrderNumber)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets races for race lid list
        /// </summary>
        /// <param name="raceLIDs"></param>
        /// <returns></returns>
        public List<Race> GetRacesByRaceLIDList(List<long> raceLIDs)
        {
            // Looks races up by id regardless of IsActive, so inactive races are included here,
            // unlike the other race queries.
            List<Race>? results = new();
            using (var db = CreateScoringEngineDBContext())
            {
                // Contains on the list becomes a SQL IN clause. Duplicate ids still yield each
                // race once, ids with no row are silently skipped, and an empty list returns an
                // empty result. No OrderBy is applied, so the row order is whatever the database
                // returns.
                results = db.Races.AsNoTracking()
                        .Where(races => raceLIDs.Contains(races.LID)).ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race camera settings
        /// </summary>
        /// <returns></returns>
        public RaceCameraSetting? GetRaceCameraSetting()
        {
            // Not initialised, because SingleOrDefault always assigns it before use.
            RaceCameraSetting? results;
            using (var db = CreateScoringEngineDBContext())
            {
                // The settings table is read as one row. SingleOrDefault returns null when the
                // table is empty and throws InvalidOperationException when it holds two or more
                // rows. The identity Select does not change the query.
                results = db.RaceCameraSettings.AsNoTracking()
                        .Select(raceCameraSettings => raceCameraSettings)
                        .SingleOrDefault();
            }
            return results;
        }

        /// <summary>
        /// gets race camera switch settings for race camera setting lid
        /// </summary>
        /// <param name="raceCameraSettingLID"></param>
        /// <returns></returns>
        public List<RaceCameraSwitchSetting> GetRaceCameraSwitchSettingsByRaceCameraSettingLID(long raceCameraSettingLID)
        {
            // Returns the switch rows belonging to one camera setting, typically the LID of the
            // object returned by GetRaceCameraSetting.
            List<RaceCameraSwitchSetting>? results = new List<RaceCameraSwitchSetting>();
            using (var db = CreateScoringEngineDBContext())
            {
                // Filters on the foreign key only. No ordering is applied, so callers must not
                // rely on the order of the rows.
                results = db.RaceCameraSwitchSettings.AsNoTracking()
                        .Where(raceCameraSwitchSettings => raceCameraSwitchSettings.RaceCameraSettingLID == raceCameraSettingLID)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race joker lanes for race entry lid list
        /// </summary>
        /// <param name="raceEntryLIDList"></param>
        /// <returns></returns>
        public List<RaceJokerLane> GetRaceJokerLanesByRaceEntryLIDList(List<long> raceEntryLIDList)
        {
            // Batch form over many race entries, so one query serves a whole race instead of one
            // query per entry.
            List<RaceJokerLane>? results = new List<RaceJokerLane>();
            using (var db = CreateScoringEngineDBContext())
            {
                // Rows for all requested entries come back interleaved, not grouped by entry. They
                // are sorted by lap, then joker lane number, then MicrosecondsUTC as the final
                // tie-breaker. For example, two lap-5 rows on lane 1 are ordered by their
                // timestamps, while a lap-4 row sorts before either of them.
                results = db.RaceJokerLanes.AsNoTracking()
                        .Where(raceJokerLanes => raceEntryLIDList.Contains(raceJokerLanes.RaceEntryLID))
                        .OrderBy(raceJokerLanes => raceJokerLanes.LapNumber)
                        .ThenBy(raceJokerLanes => raceJokerLanes.JokerLaneNumber)
                        .ThenBy(raceJokerLanes => raceJokerLanes.MicrosecondsUTC)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race pit stops for race entry lid list
        /// </summary>
        /// <param name="raceEntryLIDList"></param>
        /// <returns></returns>
        public List<RacePitStop> GetRacePitStopsByRaceEntryLIDList(List<long> raceEntryLIDList)
        {
            // Pit stop counterpart of the joker lane batch query.
            List<RacePitStop>? results = new List<RacePitStop>();
            using (var db = CreateScoringEngineDBContext())
            {
                // Sorted by the lap the stop started on, then PitStopNumber, then MicrosecondsUTC.
                // Rows from different entries are mixed together within each lap, so callers must
                // group by RaceEntryLID themselves if they need per-entry lists.
                results = db.RacePitStops.AsNoTracking()
                        .Where(racePitStops => raceEntryLIDList.Contains(racePitStops.RaceEntryLID))
                        .OrderBy(racePitStops => racePitStops.LapNumberStart)
                        .ThenBy(racePitStops => racePitStops.PitStopNumber)
                        .ThenBy(racePitStops => racePitStops.MicrosecondsUTC)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race sectors for race entry lid
        /// </summary>
        /// <param name="raceEntryLID"></param>
        /// <returns></returns>
        public List<RaceSector> GetRaceSectorsByRaceEntryLID(long raceEntryLID)
        {
            // Single-entry sector query. It uses the same sort as the list overload, so both
            // produce rows in a consistent order.
            List<RaceSector>? results = new List<RaceSector>();
            using (var db = CreateScoringEngineDBContext())
            {
                // Ordering is LapNumberStart, then SectorNumber, then MicrosecondsUTC. For
                // example, lap 2 sector 3 comes before lap 3 sector 1, and two lap-3 sector-1 rows
                // fall back to timestamp order.
                results = db.RaceSectors.AsNoTracking()
                        .Where(raceSectors => raceSectors.RaceEntryLID == raceEntryLID)
                        .OrderBy(raceSectors => raceSectors.LapNumberStart)
                        .ThenBy(raceSectors => raceSectors.SectorNumber)
                        .ThenBy(raceSectors => raceSectors.MicrosecondsUTC)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race sectors for race entry lid list
        /// </summary>
        /// <param name="raceEntryLIDList"></param>
        /// <returns></returns>
        public List<RaceSector> GetRaceSectorsByRaceEntryLIDList(List<long> raceEntryLIDList)
        {
            // Batch sector query covering valid and invalid rows alike.
            // GetRaceSectorsValidByRaceEntryLIDList returns only the valid ones.
            List<RaceSector>? results = new List<RaceSector>();
            using (var db = CreateScoringEngineDBContext())
            {
                // An empty id list becomes an IN over nothing and returns no rows. Rows for
                // different entries are interleaved under the lap-first ordering.
                results = db.RaceSectors.AsNoTracking()
                        .Where(raceSectors => raceEntryLIDList.Contains(raceSectors.RaceEntryLID))
                        .OrderBy(raceSectors => raceSectors.LapNumberStart)
                        .ThenBy(raceSectors => raceSectors.SectorNumber)
                        .ThenBy(raceSectors => raceSectors.MicrosecondsUTC)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race sectors valid for race entry lid list
        /// </summary>
        /// <param name="raceEntryLIDList"></param>
        /// <returns></returns>
        public List<RaceSector> GetRaceSectorsValidByRaceEntryLIDList(List<long> raceEntryLIDList)
        {
            // Same as the batch sector query but keeps only rows with IsValid true.
            List<RaceSector>? results = new List<RaceSector>();
            using (var db = CreateScoringEngineDBContext())
            {
                // The IsValid filter is applied in SQL alongside the IN clause, so invalid sectors
                // never reach memory. The ordering is identical to the unfiltered variant, so the
                // two result lists line up row for row wherever both contain a row.
                results = db.RaceSectors.AsNoTracking()
                        .Where(raceSectors => raceEntryLIDList.Contains(raceSectors.RaceEntryLID) && raceSectors.IsValid == true)
                        .OrderBy(raceSectors => raceSectors.LapNumberStart)
                        .ThenBy(raceSectors => raceSectors.SectorNumber)
                        .ThenBy(raceSectors => raceSectors.MicrosecondsUTC)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race segments for race entry lid
        /// </summary>
        /// <param name="raceEntryLID"></param>
        /// <returns></returns>
        public List<RaceSegment> GetRaceSegmentsByRaceEntryLID(long raceEntryLID)
        {
            // Segment counterpart of the single-entry sector query, with the same three-level
            // ordering.
            List<RaceSegment>? results = new List<RaceSegment>();
            using (var db = CreateScoringEngineDBContext())
            {
                // Ordered by the lap the segment starts on, then SegmentNumber, then
                // MicrosecondsUTC to settle any remaining ties.
                results = db.RaceSegments.AsNoTracking()
                        .Where(raceSegments => raceSegments.RaceEntryLID == raceEntryLID)
                        .OrderBy(raceSegments => raceSegments.LapNumberStart)
                        .ThenBy(raceSegments => raceSegments.SegmentNumber)
                        .ThenBy(raceSegments => raceSegments.MicrosecondsUTC)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race segments for race entry lid list
        /// </summary>
        /// <param name="raceEntryLIDList"></param>
        /// <returns></returns>
        public List<RaceSegment> GetRaceSegmentsByRaceEntryLIDList(List<long> raceEntryLIDList)
        {
            // Batch segment query that includes both valid and invalid rows.
            List<RaceSegment>? results = new List<RaceSegment>();
            using (var db = CreateScoringEngineDBContext())
            {
                // One IN query covers all the listed entries. Duplicated ids do not duplicate
                // rows, because each segment row matches at most once.
                results = db.RaceSegments.AsNoTracking()
                        .Where(raceSegments => raceEntryLIDList.Contains(raceSegments.RaceEntryLID))
                        .OrderBy(raceSegments => raceSegments.LapNumberStart)
                        .ThenBy(raceSegments => raceSegments.SegmentNumber)
                        .ThenBy(raceSegments => raceSegments.MicrosecondsUTC)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race segments valid for race entry lid list
        /// </summary>
        /// <param name="raceEntryLIDList"></param>
        /// <returns></returns>
        public List<RaceSegment> GetRaceSegmentsValidByRaceEntryLIDList(List<long> raceEntryLIDList)
        {
            // Keeps only segments flagged IsValid true, otherwise matching the unfiltered batch
            // query.
            List<RaceSegment>? results = new List<RaceSegment>();
            using (var db = CreateScoringEngineDBContext())
            {
                // The filter requires both entry membership and validity. A valid segment of an
                // entry that is not in the list is still excluded.
                results = db.RaceSegments.AsNoTracking()
                        .Where(raceSegments => raceEntryLIDList.Contains(raceSegments.RaceEntryLID) && raceSegments.IsValid == true)
                        .OrderBy(raceSegments => raceSegments.LapNumberStart)
                        .ThenBy(raceSegments => raceSegments.SegmentNumber)
                        .ThenBy(raceSegments => raceSegments.MicrosecondsUTC)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race settings
        /// </summary>
        /// <returns></returns>
        public RaceSetting? GetRaceSetting()
        {
            // Like GetRaceSetting's camera sibling, this treats the settings table as holding at
            // most one row.
            RaceSetting? results;
            using (var db = CreateScoringEngineDBContext())
            {
                // Returns null on an empty table and throws if more than one row exists, so a
                // second settings row would break every caller of this method.
                results = db.RaceSettings.AsNoTracking()
                        .Select(raceSettings => raceSettings)
                        .SingleOrDefault();
            }
            return results;
        }

        /// <summary>
        /// gets race speed traps for race entry lid
        /// </summary>
        /// <param name="raceEntryLID"></param>
        /// <returns></returns>
        public List<RaceSpeedTrap> GetRaceSpeedTrapsByRaceEntryLID(long raceEntryLID)
        {
            // Single-entry speed trap query, ordered the same way as the sector and segment
            // queries.
            List<RaceSpeedTrap>? results = new List<RaceSpeedTrap>();
            using (var db = CreateScoringEngineDBContext())
            {
                // Sorted by LapNumberStart, then SpeedTrapNumber, then MicrosecondsUTC. Two
                // readings of the same trap on the same lap are therefore kept in time order.
                results = db.RaceSpeedTraps.AsNoTracking()
                        .Where(raceSpeedTraps => raceSpeedTraps.RaceEntryLID == raceEntryLID)
                        .OrderBy(raceSpeedTraps => raceSpeedTraps.LapNumberStart)
                        .ThenBy(raceSpeedTraps => raceSpeedTraps.SpeedTrapNumber)
                        .ThenBy(raceSpeedTraps => raceSpeedTraps.MicrosecondsUTC)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race speed traps for race entry lid list
        /// </summary>
        /// <param name="raceEntryLIDList"></param>
        /// <returns></returns>
        public List<RaceSpeedTrap> GetRaceSpeedTrapsByRaceEntryLIDList(List<long> raceEntryLIDList)
        {
            // Batch speed trap query over many entries in a single database round trip.
            List<RaceSpeedTrap>? results = new List<RaceSpeedTrap>();
            using (var db = CreateScoringEngineDBContext())
            {
                // Rows from all listed entries are interleaved by lap and trap number, not grouped
                // by entry.
                results = db.RaceSpeedTraps.AsNoTracking()
                        .Where(raceSpeedTraps => raceEntryLIDList.Contains(raceSpeedTraps.RaceEntryLID))
                        .OrderBy(raceSpeedTraps => raceSpeedTraps.LapNumberStart)
                        .ThenBy(raceSpeedTraps => raceSpeedTraps.SpeedTrapNumber)
                        .ThenBy(raceSpeedTraps => raceSpeedTraps.MicrosecondsUTC)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race split settings for race lid list
        /// </summary>
        /// <param name="raceLIDList"></param>
        /// <returns></returns>
        public List<RaceSplitSetting> GetRaceSplitSettingsByRaceLIDListOrderBySectorNumber(List<long> raceLIDList)
        {
            // Split settings for several races at once, ordered only by SectorNumber.
            List<RaceSplitSetting> results = new List<RaceSplitSetting>();
            using (var db = CreateScoringEngineDBContext())
            {
                // Because the sort ignores RaceLID, rows for different races with the same
                // SectorNumber sit side by side. For example, race A sector 1 and race B sector 1
                // come before either race's sector 2.
                results = db.RaceSplitSettings.AsNoTracking()
                        .Where(raceSplitSettings => raceLIDList.Contains(raceSplitSettings.RaceLID))
                        .OrderBy(raceSplitSettings => raceSplitSettings.SectorNumber)
                        .ToList();
            }
            return results;
        }

        /// <summary>
        /// gets race split settings for race lid
        /// </summary>
        /// <param name="raceLID"></param>
        /// <returns></returns>
        public List<RaceSplitSetting> GetRaceSplitSettingsByRaceLIDOrderBySectorNumber(long raceLID)
        {
            // Single-race form of the split settings lookup.
            List<RaceSplitSetting>? results = new List<RaceSplitSetting>();
            using (var db = CreateScoringEngineDBContext())
            {
                // Returns that race's split settings in ascending SectorNumber. If two rows share
                // a SectorNumber, their relative order is undefined.
                results = db.RaceSplitSettings.AsNoTracking()
                        .Where(raceSplitSettings => raceSplitSettings.RaceLID == raceLID)
                        .OrderBy(raceSplitSettings => raceSplitSettings.SectorNumber)
                        .ToList();
            }
            return results;
        }
    }
}
