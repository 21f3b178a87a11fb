/*
 * Read-only lookups for practice sectors, sessions, timeline records, speed traps, settings,
 * races, race class default settings and race classes. Each method opens its own context through
 * CreateScoringEngineDBContext, runs one EF Core query with AsNoTracking, materializes the rows
 * and disposes the context before returning. The methods share no state and need no call order.
 * List methods hand back an empty list when nothing matches. Single-entity methods hand back null
 * when nothing matches.
 */
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model.Enums;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        #region PracticeSector
        /// <summary>
        /// Returns the sectors of one session whose IsValid flag is true, so invalid sectors are
        /// dropped. A session ID with no sectors yields an empty list.
        /// </summary>
        public List<PracticeSector> GetPracticeSectorsValidByPracticeSessionLID(long practiceSessionLID)
        {
            // This placeholder is always replaced. ToList returns an empty list rather than null
            // when no rows match, so callers never receive null from this method.
            var result = new List<PracticeSector>();
            // The query is materialized inside the using block, so the returned entities do not
            // depend on the context after it is disposed. AsNoTracking means no context records
            // later changes made to them.
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSectors
                    .AsNoTracking()
                    .Where(practiceSectors => practiceSectors.PracticeSessionLID == practiceSessionLID && practiceSectors.IsValid == true)
                    .ToList();
            }
            return result;
        }
        #endregion

        #region PracticeSectors
        /// <summary>
        /// Batch form of the method above. Contains over the in-memory ID list becomes a membership
        /// test in SQL. An empty list matches no rows. An ID repeated in the list does not repeat
        /// rows, because each row is tested once.
        /// </summary>
        public List<PracticeSector> GetPracticeSectorsValidByPracticeSessionLIDList(List<long> practiceSessionLIDList)
        {
            var result = new List<PracticeSector>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSectors
                    .AsNoTracking()
                    .Where(practiceSectors => practiceSessionLIDList.Contains(practiceSectors.PracticeSessionLID) && practiceSectors.IsValid == true)
                    .ToList();
            }
            return result;
        }
        #endregion

        #region PracticeSession
        /// <summary>
        /// Picks the driver's newest session by sorting StartMicrosecondsUTC descending and taking
        /// the first row. For example, with sessions starting at 1000 and 2000, the one at 2000 is
        /// returned. If two sessions share the highest start, the ordering does not decide which
        /// one comes back.
        /// </summary>
        public PracticeSession GetPracticeSessionLastByDriverLIDOrderByStartMicrosecondsUTCDesc(long driverLID)
        {
            // FirstOrDefault overwrites this instance, so a driver with no sessions gets null
            // rather than this empty object.
            var result = new PracticeSession();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSessions
                    .AsNoTracking()
                    .Where(practiceSessions => practiceSessions.DriverLID == driverLID)
                    .OrderByDescending(practiceSessions => practiceSessions.StartMicrosecondsUTC)
                    .FirstOrDefault();
            }
            return result;
        }

        /// <summary>
        /// Same driver filter as above but returns every session, newest start first. A driver with
        /// no sessions gets an empty list.
        /// </summary>
        public List<PracticeSession> GetPracticeSessionsByDriverLIDOrderByStartMicrosecondsUTCDesc(long driverLID)
        {
            var result = new List<PracticeSession>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSessions
                    .AsNoTracking()
                    .Where(practiceSessions => practiceSessions.DriverLID == driverLID)
                    .OrderByDescending(practiceSessions => practiceSessions.StartMicrosecondsUTC)
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// A null driverLID makes the first condition true for every row, which drops the driver
        /// filter and includes sessions whose DriverLID is null. A session counts only if it lies
        /// wholly inside the window, starting at or after the start bound and ending at or before
        /// the end bound, both inclusive. For example, with window 100..200, a session 150..250 is
        /// excluded because it ends after 200.
        /// </summary>
        public List<PracticeSession> GetPracticeSessionsByDriverLIDStartMicrosecondsUTCRange(
            long? driverLID, 
            long startMicrosecondsUTC,
            long endMicrosecondsUTC)
        {
            var result = new List<PracticeSession>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSessions
                    .AsNoTracking()
                    .Where(practiceSessions =>
                        (driverLID == null || practiceSessions.DriverLID == driverLID) &&
                         practiceSessions.StartMicrosecondsUTC >= startMicrosecondsUTC &&
                         practiceSessions.EndMicrosecondsUTC <= endMicrosecondsUTC)
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// Same whole-session containment rule as the previous method, restricted to one track and
        /// one driver. Both IDs must match, and neither can be used to disable its filter.
        /// </summary>
        public List<PracticeSession> GetPracticeSessionsByTrackLIDDriverLIDStartMicrosecondsUTCRange(
            long trackLID,
            long driverLID,
            long startMicrosecondsUTC,
            long endMicrosecondsUTC)
        {
            var result = new List<PracticeSession>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSessions
                    .AsNoTracking()
                    .Where(practiceSessions => 
                        practiceSessions.TrackLID == trackLID &&
                        practiceSessions.DriverLID == driverLID &&
                        practiceSessions.StartMicrosecondsUTC >= startMicrosecondsUTC &&
                        practiceSessions.EndMicrosecondsUTC <= endMicrosecondsUTC)
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// Finds sessions on a track that have no driver assigned and lie wholly inside the window.
        /// The null comparison is translated by EF Core into an IS NULL test.
        /// </summary>
        public List<PracticeSession> GetPracticeSessionsWithDriverLIDNullStartMicrosecondsUTCRange(
            long trackLID,
            long startMicrosecondsUTC, 
            long endMicrosecondsUTC)
        {
            var result = new List<PracticeSession>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSessions
                    .AsNoTracking()
                    .Where(practiceSessions =>
                        practiceSessions.TrackLID == trackLID &&
                        practiceSessions.DriverLID == null &&
                        practiceSessions.StartMicrosecondsUTC >= startMicrosecondsUTC &&
                        practiceSessions.EndMicrosecondsUTC <= endMicrosecondsUTC)
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// Takes no parameters and checks every session on every track. It returns sessions whose
        /// start and end times are equal, meaning zero-length sessions.
        /// </summary>
        public List<PracticeSession> GetPracticeSessionsByMatchingStartAndEndMicrosecondsUTC()
        {
            var result = new List<PracticeSession>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSessions
                    .AsNoTracking()
                    .Where(practiceSessions => practiceSessions.StartMicrosecondsUTC == practiceSessions.EndMicrosecondsUTC)
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// Only the start time is tested here: a session on the track qualifies if it begins within
        /// start..end inclusive, whatever its end time. With window 100..200, a session 150..250 is
        /// returned here but not by the containment queries above.
        /// </summary>
        public List<PracticeSession> GetPracticeSessionsByStartMicrosecondsUTCRange(
            long trackLID,
            long startMicrosecondsUTC,
            long endMicrosecondsUTC)
        {
            var result = new List<PracticeSession>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSessions
                    .AsNoTracking()
                    .Where(practiceSessions => 
                        practiceSessions.TrackLID == trackLID &&
                        practiceSessions.StartMicrosecondsUTC >= startMicrosecondsUTC && 
                        practiceSessions.StartMicrosecondsUTC <= endMicrosecondsUTC)
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// Mirror of the previous method: only EndMicrosecondsUTC must fall within the inclusive
        /// window, and the start is unconstrained. With window 100..200, a session 50..150 is
        /// returned here but not by the start-based query. A session 50..250 that spans the whole
        /// window is returned by neither.
        /// </summary>
        public List<PracticeSession> GetPracticeSessionsByEndMicrosecondsUTCRange(
            long trackLID,
            long startMicrosecondsUTC,
            long endMicrosecondsUTC)
        {
            var result = new List<PracticeSession>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSessions
                    .AsNoTracking()
                    .Where(practiceSessions =>
                        practiceSessions.TrackLID == trackLID &&
                        practiceSessions.EndMicrosecondsUTC >= startMicrosecondsUTC &&
                        practiceSessions.EndMicrosecondsUTC <= endMicrosecondsUTC)
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// Looks sessions up by their LID. There is no OrderBy, so result order is not tied to the
        /// order of the input list. IDs with no matching row are simply absent from the result.
        /// </summary>
        public List<PracticeSession> GetPracticeSessionsByPracticeSessionLIDList(List<long> practiceSessionLIDList)
        {
            var result = new List<PracticeSession>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSessions
                    .AsNoTracking()
                    .Where(practiceSessions => practiceSessionLIDList.Contains(practiceSessions.LID))
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// Keeps sessions whose TransponderNumber appears in the list and that lie wholly inside
        /// the window, sorted newest start first. The end bound, named endMicroseconds, is compared
        /// against EndMicrosecondsUTC in the same way as the other window queries.
        /// </summary>
        public List<PracticeSession> GetPracticeSessionsByTransponderNumberMicrosecondsUTCRange(
            List<long?> transponderNumberList,
            long startMicrosecondsUTC, 
            long endMicroseconds)
        {
            var result = new List<PracticeSession>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSessions
                    .AsNoTracking()
                    .Where(practiceSessions => 
                        transponderNumberList.Contains(practiceSessions.TransponderNumber) &&
                        practiceSessions.StartMicrosecondsUTC >= startMicrosecondsUTC &&
                        practiceSessions.EndMicrosecondsUTC <= endMicroseconds)
                    .OrderByDescending(practiceSessions => practiceSessions.StartMicrosecondsUTC)
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// The filter checks only that StartMicrosecondsUTC falls in the inclusive window and that
        /// StartType equals the given value. EndMicrosecondsUTC is not examined, so a session that
        /// began in the window is included whatever its end.
        /// </summary>
        public List<PracticeSession> GetPracticeSessionsCompletedByMicrosecondsUTCRangeStartType(
            long startMicrosecondsUTC, 
            long endMicrosecondsUTC, 
            TorteRex.TimingEngine.Enums.StartType startType)
        {
            var result = new List<PracticeSession>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSessions
                    .AsNoTracking()
                    .Where(practiceSessions => 
                        practiceSessions.StartMicrosecondsUTC >= startMicrosecondsUTC &&
                        practiceSessions.StartMicrosecondsUTC <= endMicrosecondsUTC &&
                        practiceSessions.StartType == startType)
                    .ToList();
            }
            return result;
        }
        #endregion

        #region PracticeSessionTimelineRecord
        /// <summary>
        /// Records for all listed sessions come back in one flat, unordered list. Each record's
        /// PracticeSessionLID is what ties it to its session, and an empty ID list yields an empty
        /// result.
        /// </summary>
        public List<PracticeSessionTimelineRecord> GetPracticeSessionTimelineRecordsByPracticeSessionLIDList(List<long> practiceSessionLIDList)
        {
            var result = new List<PracticeSessionTimelineRecord>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSessionTimelineRecords
                    .AsNoTracking()
                    .Where(practiceSessionTimelineRecords => practiceSessionLIDList.Contains(practiceSessionTimelineRecords.PracticeSessionLID))
                    .ToList();
            }
            return result;
        }
        #endregion

        #region PracticeSetting
        /// <summary>
        /// Reads the single practice-settings row. SingleOrDefault returns null when the table is
        /// empty and throws InvalidOperationException when it holds more than one row, so the table
        /// must hold at most one row. The Select is an identity projection and does not change the
        /// result.
        /// </summary>
        public PracticeSetting GetPracticeSetting()
        {
            PracticeSetting practiceSetting = null;
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                practiceSetting = scoringEngineDBContext.PracticeSettings
                    .AsNoTracking()
                    .Select(practiceSettings => practiceSettings)
                    .SingleOrDefault();
            }
            return practiceSetting;
        }
        #endregion

        #region PracticeSpeedTrap
        /// <summary>
        /// Same pattern as the timeline query: speed traps for every listed session in one
        /// unordered list, linked back to their session by PracticeSessionLID.
        /// </summary>
        public List<PracticeSpeedTrap> GetPracticeSpeedTrapsByPracticeSessionLIDList(List<long> practiceSessionLIDList)
        {
            var result = new List<PracticeSpeedTrap>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.PracticeSpeedTraps
                    .AsNoTracking()
                    .Where(practiceSpeedTraps => practiceSessionLIDList.Contains(practiceSpeedTraps.PracticeSessionLID))
                    .ToList();
            }
            return result;
        }
        #endregion

        #region Prints
        /// <summary>
        /// Same single-row rule as GetPracticeSetting: null when no printer settings row exists,
        /// and an exception when more than one does.
        /// </summary>
        public PrinterSetting GetPrinterSetting()
        {
            PrinterSetting printerSetting = null;
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                printerSetting = scoringEngineDBContext.PrinterSettings
                    .AsNoTracking()
                    .Select(printerSettings => printerSettings)
                    .SingleOrDefault();
            }
            return printerSetting;
        }
        #endregion

        #region Race
        /// <summary>
        /// Only active races are considered. With no OrderBy, if several active races share the
        /// round and order number, which one FirstOrDefault returns is not defined. The result is
        /// null when none match.
        /// </summary>
        public Race GetRaceActiveByRoundLIDRaceOrderNumber(long roundLID, long orderNumber)
        {
            Race result = null;
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.Races
                    .AsNoTracking()
                    .Where(races =>
                        races.RoundLID == roundLID &&
                        races.IsActive == true &&
                        races.OrderNumber == orderNumber)
                    .FirstOrDefault();
            }
            return result;
        }

        /// <summary>
        /// All five keys must match exactly and the race must be active, so an inactive race with
        /// otherwise identical bracket placement is never returned. As above, duplicates are
        /// resolved by FirstOrDefault without an ordering, and no match gives null.
        /// </summary>
        public Race GetRaceActiveByRaceClassMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(
            long roundLID,
            long raceClassLID,
            BracketRoundType bracketRoundType,
            long bracketRoundOrderNumber,
            long bracketRaceOrderNumber)
        {
            Race result = null;
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.Races
                    .AsNoTracking()
                    .Where(races => 
                        races.IsActive == true && 
                        races.RoundLID == roundLID &&
                        races.RaceClassLID == raceClassLID &&
                        races.BracketRoundType == bracketRoundType &&
                        races.BracketRoundOrderNumber == bracketRoundOrderNumber &&
                        races.BracketRaceOrderNumber == bracketRaceOrderNumber)
                    .FirstOrDefault();
            }
            return result;
        }

        /// <summary>
        /// Both ladder values must match together, so fraction 4 with isOdd false and fraction 4
        /// with isOdd true select different races. Inactive races are skipped, and no match returns
        /// null.
        /// </summary>
        public Race GetRaceActiveByRaceClassMainLadderFractionLadderIsOdd(
            long roundLID,
            long raceClassLID,
            long mainLadderFraction, 
            bool mainLadderIsOdd)
        {
            Race result = null;
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.Races
                    .AsNoTracking()
                    .Where(races =>
                        races.IsActive == true &&
                        races.RoundLID == roundLID &&
                        races.RaceClassLID == raceClassLID &&
                        races.MainLadderFraction == mainLadderFraction &&
                        races.MainLadderIsOdd == mainLadderIsOdd)
                    .FirstOrDefault();
            }
            return result;
        }
        #endregion

        #region RaceClassDefaultSetting
        /// <summary>
        /// Unlike the race lookups, this uses SingleOrDefault. It returns null when the class has
        /// no default setting and throws if the class has more than one.
        /// </summary>
        public RaceClassDefaultSetting GetRaceClassDefaultSettingByRaceClassLID(long raceClassLID)
        {
            RaceClassDefaultSetting result = null;
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.RaceClassDefaultSettings
                    .AsNoTracking()
                    .Where(raceClassDefaultSettings => raceClassDefaultSettings.RaceClassLID == raceClassLID)
                    .SingleOrDefault();
            }
            return result;
        }

        /// <summary>
        /// Returns every default-setting row with no filter or ordering.
        /// </summary>
        public List<RaceClassDefaultSetting> GetRaceClassDefaultSettings()
        {
            var result = new List<RaceClassDefaultSetting>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.RaceClassDefaultSettings
                    .AsNoTracking()
                    .Select(raceClassDefaultSettings => raceClassDefaultSettings)
                    .ToList();
            }
            return result;
        }
        #endregion

        #region RaceClassDefaultSplitSetting
        /// <summary>
        /// Returns every split setting across all default settings, unordered. Use the next method
        /// to get one setting's splits in sector order.
        /// </summary>
        public List<RaceClassDefaultSplitSetting> GetRaceClassDefaultSplitSettings()
        {
            var result = new List<RaceClassDefaultSplitSetting>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.RaceClassDefaultSplitSettings
                    .AsNoTracking()
                    .Select(raceClassDefaultSplitSettings => raceClassDefaultSplitSettings)
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// Orders ascending by SectorNumber so list position follows sector order. For example,
        /// stored sectors 3, 1, 2 come back as 1, 2, 3. An unknown setting ID gives an empty list.
        /// </summary>
        public List<RaceClassDefaultSplitSetting> GetRaceClassDefaultSplitSettingsByRaceClassDefaultSettingLIDOrderBySectorNumber(long raceClassDefaultSettingLID)
        {
            var result = new List<RaceClassDefaultSplitSetting>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.RaceClassDefaultSplitSettings
                    .AsNoTracking()
                    .Where(raceClassDefaultSplitSettings => raceClassDefaultSplitSettings.RaceClassDefaultSettingLID == raceClassDefaultSettingLID)
                    .OrderBy(raceClassDefaultSplitSettings => raceClassDefaultSplitSettings.SectorNumber)
                    .ToList();
            }
            return result;
        }
        #endregion

        #region RaceClass
        /// <summary>
        /// Name is matched by plain equality, so case sensitivity follows the database collation. A
        /// list is returned because nothing in the query limits the result to a single active class
        /// with that name.
        /// </summary>
        public List<RaceClass> GetRaceClassesByNameActive(string name)
        {
            // Initialize the return value.
            var result = new List<RaceClass>();

            // Pull from ScoringEngine.
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.RaceClasses
                    .AsNoTracking()
                    .Where(raceClasses => raceClasses.Name == name && raceClasses.IsActive == true)
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// Returns every race class, active and inactive, unordered.
        /// </summary>
        public List<RaceClass> GetRaceClasses()
        {
            var result = new List<RaceClass>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.RaceClasses
                    .AsNoTracking()
                    .Select(raceClasses => raceClasses)
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// Returns only classes whose IsActive is true, with no ordering applied.
        /// </summary>
        public List<RaceClass> GetRaceClassesActive()
        {
            var result = new List<RaceClass>();
            using (var scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                result = scoringEngineDBContext.RaceClasses
                    .AsNoTracking()
                    .Where(raceClasses => raceClasses.IsActive == true)
                    .ToList();
            }
            return result;
        }
        #endregion
    }
}
