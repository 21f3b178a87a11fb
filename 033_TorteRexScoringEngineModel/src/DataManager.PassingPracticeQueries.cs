/*
 * Read-only lookups against the scoring database for timing passings and practice-session data.
 * Each method opens its own context through CreateScoringEngineDBContext and runs one untracked
 * LINQ query inside a using block. The result is materialized before the context is disposed and
 * then returned, so the methods share no state and can be called in any order. Passing queries
 * combine optional equality filters with an inclusive range and sort on a time or number column.
 * Practice queries filter on a session ID or a list of IDs and apply no ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.TimingEngine.Enums;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// A null optional argument switches off its filter, so passing only a range returns every
        /// passing in it. Both bounds are inclusive: from 100 to 105 yields passing numbers 100
        /// through 105 in ascending order. If from is greater than to, the result is empty.
        /// </summary>
        public List<PassingRecord> GetPassingRecordsByTypeTransponderNumberCarIDVideoFrequencyWithinPassingNumberRange(TransponderType? transponderType, long? transponderNumber, long? carID, long? videoFrequency, long fromPassingNumber, long toPassingNumber)
        {
            // This empty list is always replaced by the query result. ToList returns an empty list
            // when nothing matches, so callers never receive null.
            List<PassingRecord> passingRecords = new List<PassingRecord>();
            // ToList runs inside the using block so the query executes before the context is
            // disposed. With AsNoTracking, the returned entities are detached, and changes made to
            // them are not saved through this context.
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                // Each clause of the form parameter == null || column == parameter lets this one
                // predicate cover every combination of supplied and omitted filters.
                passingRecords = dbContext.PassingRecords.AsNoTracking().Where(passingRecords => (transponderType == null || passingRecords.TransponderType == transponderType) && (transponderNumber == null || passingRecords.TransponderNumber == transponderNumber) && (carID == null || passingRecords.CarID == carID) && (videoFrequency == null || passingRecords.VideoFrequency == videoFrequency) && passingRecords.PassingNumber >= fromPassingNumber && passingRecords.PassingNumber <= toPassingNumber).OrderBy(passingRecords => passingRecords.PassingNumber).ToList();
            }
            return passingRecords;
        }
        /// <summary>
        /// Uses the same optional filters as the passing-number query, but the inclusive range and
        /// the ascending sort apply to ReceivedDateTimeUTC instead.
        /// </summary>
        public List<PassingRecord> GetPassingRecordsByTypeTransponderNumberCarIDVideoFrequencyWithinReceivedDateTimeUTCRange(TransponderType? transponderType, long? transponderNumber, long? carID, long? videoFrequency, DateTime fromReceivedDateTimeUTC, DateTime toReceivedDateTimeUTC)
        {
            List<PassingRecord> passingRecords = new List<PassingRecord>();
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                passingRecords = dbContext.PassingRecords.AsNoTracking().Where(passingRecords => (transponderType == null || passingRecords.TransponderType == transponderType) && (transponderNumber == null || passingRecords.TransponderNumber == transponderNumber) && (carID == null || passingRecords.CarID == carID) && (videoFrequency == null || passingRecords.VideoFrequency == videoFrequency) && passingRecords.ReceivedDateTimeUTC >= fromReceivedDateTimeUTC && passingRecords.ReceivedDateTimeUTC <= toReceivedDateTimeUTC).OrderBy(passingRecords => passingRecords.ReceivedDateTimeUTC).ToList();
            }
            return passingRecords;
        }
        /// <summary>
        /// Unlike the methods above, videoFrequency is required and must match exactly. The
        /// MicrosecondsUTC range is inclusive, and results are sorted by that column.
        /// </summary>
        public List<PassingRecord> GetPassingRecordsByVideoFrequencyWithinMicrosecondsUTCRange(long videoFrequency, long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            List<PassingRecord> passingRecords = new List<PassingRecord>();
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                passingRecords = dbContext.PassingRecords.AsNoTracking().Where(passingRecords => passingRecords.VideoFrequency == videoFrequency && passingRecords.MicrosecondsUTC >= fromMicrosecondsUTC && passingRecords.MicrosecondsUTC <= toMicrosecondsUTC).OrderBy(passingRecords => passingRecords.MicrosecondsUTC).ToList();
            }
            return passingRecords;
        }
        /// <summary>
        /// The range is tested against DecoderMicroseconds, even though the parameters carry UTC in
        /// their names. Results are sorted by MicrosecondsUTC, so their order follows UTC time
        /// rather than decoder time.
        /// </summary>
        public List<PassingRecord> GetPassingRecordsWithinDecoderMicrosecondsUTCRange(long fromDecoderMicrosecondsUTC, long toDecoderMicrosecondsUTC)
        {
            List<PassingRecord> passingRecords = new List<PassingRecord>();
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                passingRecords = dbContext.PassingRecords.AsNoTracking().Where(passingRecords => passingRecords.DecoderMicroseconds >= fromDecoderMicrosecondsUTC && passingRecords.DecoderMicroseconds <= toDecoderMicrosecondsUTC).OrderBy(passingRecords => passingRecords.MicrosecondsUTC).ToList();
            }
            return passingRecords;
        }
        /// <summary>
        /// Returns every passing in the inclusive MicrosecondsUTC range, whatever its transponder
        /// or frequency, in ascending time order.
        /// </summary>
        public List<PassingRecord> GetPassingRecordsWithinMicrosecondsUTCRange(long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            List<PassingRecord> passingRecords = new List<PassingRecord>();
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                passingRecords = dbContext.PassingRecords.AsNoTracking().Where(passingRecords => passingRecords.MicrosecondsUTC >= fromMicrosecondsUTC && passingRecords.MicrosecondsUTC <= toMicrosecondsUTC).OrderBy(passingRecords => passingRecords.MicrosecondsUTC).ToList();
            }
            return passingRecords;
        }

        /// <summary>
        /// Returns the earliest passing in the inclusive range. FirstOrDefault yields null when the
        /// range holds no passings.
        /// </summary>
        public PassingRecord GetPassingRecordWithinMicrosecondsUTCRangeFirst(long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            // This new instance is never returned: the query result always overwrites it, and an
            // empty range gives null.
            PassingRecord passingRecord = new PassingRecord();
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                passingRecord = dbContext.PassingRecords.AsNoTracking().Where(passingRecords => passingRecords.MicrosecondsUTC >= fromMicrosecondsUTC && passingRecords.MicrosecondsUTC <= toMicrosecondsUTC).OrderBy(passingRecords => passingRecords.MicrosecondsUTC).Take(1).FirstOrDefault();
            }
            return passingRecord;
        }
        /// <summary>
        /// Returns the latest passing in the inclusive range, or null when none exists. There is no
        /// secondary sort key, so if several passings share the maximum MicrosecondsUTC, which one
        /// is returned is not determined by the query.
        /// </summary>
        public PassingRecord GetPassingRecordWithinMicrosecondsUTCRangeDescendingFirst(long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            PassingRecord passingRecord = new PassingRecord();
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                passingRecord = dbContext.PassingRecords.AsNoTracking().Where(passingRecords => passingRecords.MicrosecondsUTC >= fromMicrosecondsUTC && passingRecords.MicrosecondsUTC <= toMicrosecondsUTC).OrderByDescending(passingRecords => passingRecords.MicrosecondsUTC).Take(1).FirstOrDefault();
            }
            return passingRecord;
        }
        /// <summary>
        /// Both values must match exactly, and the results are not ordered. Under EF Core's default
        /// C# null semantics, a null manualNumber matches records whose ManualNumber is null.
        /// </summary>
        public List<PassingRecord> GetPassingRecordsByMicrosecondsUTCManualNumber(long microsecondsUTC, long? manualNumber)
        {
            List<PassingRecord> passingRecords = new List<PassingRecord>();
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                passingRecords = dbContext.PassingRecords.AsNoTracking().Where(passingRecords => passingRecords.MicrosecondsUTC == microsecondsUTC && passingRecords.ManualNumber == manualNumber).ToList();
            }
            return passingRecords;
        }
        /// <summary>
        /// SingleOrDefault returns null when the table is empty and throws
        /// InvalidOperationException when it holds more than one row. The method therefore expects
        /// at most one settings row. The identity Select does not change the result.
        /// </summary>
        public PracticeCameraSetting? GetPracticeCameraSetting()
        {
            PracticeCameraSetting? practiceCameraSetting;
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                practiceCameraSetting = dbContext.PracticeCameraSettings.AsNoTracking().Select(practiceCameraSettings => practiceCameraSettings).SingleOrDefault();
            }
            return practiceCameraSetting;
        }
        /// <summary>
        /// Returns every switch setting whose PracticeCameraSettingLID equals the given value,
        /// unordered. The list is empty when none match.
        /// </summary>
        public List<PracticeCameraSwitchSetting> GetPracticeCameraSwitchSettingsByPracticeCameraSettingLID(long practiceCameraSettingLID)
        {
            List<PracticeCameraSwitchSetting> practiceCameraSwitchSettings;
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                practiceCameraSwitchSettings = dbContext.PracticeCameraSwitchSettings.AsNoTracking().Where(practiceCameraSwitchSettings => practiceCameraSwitchSettings.PracticeCameraSettingLID == practiceCameraSettingLID).ToList();
            }
            return practiceCameraSwitchSettings;
        }
        /// <summary>
        /// The list's Contains acts as a set-membership test on PracticeSessionLID. An empty ID
        /// list gives an empty result, and duplicate IDs in the list do not duplicate any rows.
        /// </summary>
        public List<PracticeJokerLane> GetPracticeJokerLanesByPracticeSessionLIDList(List<long> practiceSessionLIDList)
        {
            List<PracticeJokerLane> practiceJokerLanes = new List<PracticeJokerLane>();
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                practiceJokerLanes = dbContext.PracticeJokerLanes.AsNoTracking().Where(practiceJokerLanes => practiceSessionLIDList.Contains(practiceJokerLanes.PracticeSessionLID)).ToList();
            }
            return practiceJokerLanes;
        }
        /// <summary>
        /// This is the single-session form of the list query below. Lap order is not specified, so
        /// callers must sort the laps themselves if order matters.
        /// </summary>
        public List<PracticeLap> GetPracticeLapsByPracticeSessionLID(long practiceSessionLID)
        {
            List<PracticeLap> practiceLaps = new List<PracticeLap>();
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                practiceLaps = dbContext.PracticeLaps.AsNoTracking().Where(practiceLaps => practiceLaps.PracticeSessionLID == practiceSessionLID).ToList();
            }
            return practiceLaps;
        }
        /// <summary>
        /// Returns the laps for all listed sessions in one query and one round trip, mixed together
        /// and unordered. Callers can group them by PracticeSessionLID.
        /// </summary>
        public List<PracticeLap> GetPracticeLapsByPracticeSessionLIDList(List<long> practiceSessionLIDList)
        {
            List<PracticeLap> practiceLaps = new List<PracticeLap>();
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                practiceLaps = dbContext.PracticeLaps.AsNoTracking().Where(practiceLaps => practiceSessionLIDList.Contains(practiceLaps.PracticeSessionLID)).ToList();
            }
            return practiceLaps;
        }
        /// <summary>
        /// Uses the same membership filter as the other list queries. The pit stops from all listed
        /// sessions come back unordered.
        /// </summary>
        public List<PracticePitStop> GetPracticePitStopsByPracticeSessionLIDList(List<long> practiceSessionLIDList)
        {
            List<PracticePitStop> practicePitStops = new List<PracticePitStop>();
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                practicePitStops = dbContext.PracticePitStops.AsNoTracking().Where(practicePitStops => practiceSessionLIDList.Contains(practicePitStops.PracticeSessionLID)).ToList();
            }
            return practicePitStops;
        }
        /// <summary>
        /// Returns the sectors for every listed session with no ordering. An empty ID list yields
        /// an empty result.
        /// </summary>
        public List<PracticeSector> GetPracticeSectorsByPracticeSessionLIDList(List<long> practiceSessionLIDList)
        {
            List<PracticeSector> practiceSectors = new List<PracticeSector>();
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext())
            {
                practiceSectors = dbContext.PracticeSectors.AsNoTracking().Where(practiceSectors => practiceSessionLIDList.Contains(practiceSectors.PracticeSessionLID)).ToList();
            }
            return practiceSectors;
        }
    }
}
