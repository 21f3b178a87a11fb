/*
 * Read-only queries against the scoring engine database for GPS records, passing records, CalneVo
 * sync rows, single-row settings and global track types. Each method gets a context from
 * CreateScoringEngineDBContext, runs one no-tracking query, materializes or counts it, and
 * disposes the context before returning, so callers get detached entities. Time filters use
 * microsecond UTC stamps: range queries include both ends, "after" queries include the start, and
 * "count before" queries exclude the given stamp. Nullable filter parameters act as wildcards when
 * passed as null.
 */
using System.Linq.Expressions;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// Returns the track types of one edition sorted by OrderNumber ascending, or an empty list
        /// if none match; rows sharing an OrderNumber have no defined relative order.
        /// </summary>
        public List<GlobalTrackType> GetGlobalTrackTypesBySoftwareEditionOrderByOrderNumber(SoftwareEdition softwareEdition)
        {
            List<GlobalTrackType> globalTrackTypeList;

            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                // ToList runs the query while the context is still open; returning the unexecuted
                // query would leave the caller enumerating a disposed context.
                globalTrackTypeList = scoringEngineDbContext.GlobalTrackTypes
                    .AsNoTracking()
                    .Where(globalTrackTypes => globalTrackTypes.SoftwareEdition == softwareEdition)
                    .OrderBy(globalTrackTypes => globalTrackTypes.OrderNumber).ToList();
            }

            return globalTrackTypeList;
        }

        /// <summary>
        /// Includes a record stamped exactly at fromMicrosecondsUTC, so it does not overlap with
        /// GetGPSRecordsCountBeforeMicrosecondsUTC for the same stamp: with records at 100, 200 and
        /// 300, count-before(200) is 1 and after(200) returns 200 and 300.
        /// </summary>
        public List<GPSRecord> GetGPSRecordsAfterMicrosecondsUTC(long fromMicrosecondsUTC)
        {
            var result = new List<GPSRecord>();

            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                result = scoringEngineDbContext.GPSRecords.AsNoTracking()
                    .Where(gpsRecords => gpsRecords.MicrosecondsUTC >= fromMicrosecondsUTC)
                    .OrderBy(gpsRecords => gpsRecords.MicrosecondsUTC)
                    .ToList();
            }

            return result;
        }

        /// <summary>
        /// Both bounds are inclusive; if fromMicrosecondsUTC is greater than toMicrosecondsUTC no
        /// row can match and the list is empty.
        /// </summary>
        public List<GPSRecord> GetGPSRecordsByMicrosecondsUTCRange(long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            List<GPSRecord> gpsRecordList;

            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                gpsRecordList = scoringEngineDbContext.GPSRecords.AsNoTracking()
                    .Where(gpsRecords => gpsRecords.MicrosecondsUTC >= fromMicrosecondsUTC && gpsRecords.MicrosecondsUTC <= toMicrosecondsUTC)
                    .OrderBy(gpsRecords => gpsRecords.MicrosecondsUTC)
                    .ToList();
            }

            return gpsRecordList;
        }

        /// <summary>
        /// A null transponderNumber disables that filter and returns every transponder's records in
        /// the inclusive time range; a value restricts the result to that one transponder.
        /// </summary>
        public List<GPSRecord> GetGPSRecordsByTransponderNumberWithinMicrosecondsUTCRange(long? transponderNumber, long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            var result = new List<GPSRecord>();

            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                // The null check on the captured parameter is part of the query expression, so one
                // query shape serves both the filtered and unfiltered cases.
                result = scoringEngineDbContext.GPSRecords.AsNoTracking()
                    .Where(gpsRecords => (transponderNumber == null || gpsRecords.TransponderNumber == transponderNumber)
                        && gpsRecords.MicrosecondsUTC >= fromMicrosecondsUTC && gpsRecords.MicrosecondsUTC <= toMicrosecondsUTC)
                    .OrderBy(gpsRecords => gpsRecords.MicrosecondsUTC)
                    .ToList();
            }

            return result;
        }

        /// <summary>
        /// Strictly less than the given stamp; records at exactly microsecondsUTC are left out of
        /// the count.
        /// </summary>
        public long GetGPSRecordsCountBeforeMicrosecondsUTC(long microsecondsUTC)
        {
            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                return scoringEngineDbContext.GPSRecords.AsNoTracking().Where(x => x.MicrosecondsUTC < microsecondsUTC).Count();
            }
        }

        /// <summary>
        /// Returns the first settings row or null when the table is empty; with no OrderBy, the row
        /// picked when several exist is up to the database. The Select is an identity projection.
        /// </summary>
        public GPSSetting? GetGPSSetting()
        {
            using var scoringEngineDbContext = this.CreateScoringEngineDBContext();
            GPSSetting? gpsSetting = scoringEngineDbContext.GPSSettings.AsNoTracking()
                .Select(gpsSettings => gpsSettings).FirstOrDefault();

            return gpsSetting;
        }

        /// <summary>
        /// SingleOrDefault returns null for an empty table but throws InvalidOperationException if
        /// more than one row exists, so this table must hold at most one row.
        /// </summary>
        public LightSetting? GetLightSetting()
        {
            using var scoringEngineDbContext = this.CreateScoringEngineDBContext();
            LightSetting? lightSetting = scoringEngineDbContext.LightSettings.AsNoTracking()
                .Select(lightSettings => lightSettings).SingleOrDefault();

            return lightSetting;
        }

        /// <summary>
        /// Same pattern as GetGPSSetting: the first row or null, with no ordering applied.
        /// </summary>
        public CalneVoSetting? GetCalneVoSetting()
        {
            using var scoringEngineDbContext = this.CreateScoringEngineDBContext();
            CalneVoSetting? calneVoSetting = scoringEngineDbContext.CalneVoSettings.AsNoTracking()
                .Select(calneVoSettings => calneVoSettings).FirstOrDefault();

            return calneVoSetting;
        }

        /// <summary>
        /// The list's Contains becomes a membership test in the query; an empty list returns no
        /// rows, a duplicated LID still returns its row once, and rows come back in no specified
        /// order.
        /// </summary>
        public List<CalneVoSync> GetCalneVoSyncsByCalneVoSyncLIDList(List<long> calneVoSyncLIDList)
        {
            var result = new List<CalneVoSync>();

            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                result = scoringEngineDbContext.CalneVoSyncs.AsNoTracking()
                   .Where(calneVoSyncs => calneVoSyncLIDList.Contains(calneVoSyncs.LID))
                   .ToList();
            }

            return result;
        }

        /// <summary>
        /// Counts every sync row with no filter.
        /// </summary>
        public long GetCalneVoSyncsCount()
        {
            using var scoringEngineDbContext = this.CreateScoringEngineDBContext();

            return scoringEngineDbContext.CalneVoSyncs.AsNoTracking().Count();
        }

        /// <summary>
        /// Takes the lowest LIDs first: with LIDs 5, 2 and 9 and topNRecords 2, it returns 2 and 5.
        /// A count larger than the table returns all rows, and 0 returns none.
        /// </summary>
        public List<CalneVoSync> GetCalneVoSyncsTopN(int topNRecords)
        {
            List<CalneVoSync> calneVoSyncList;

            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                calneVoSyncList = scoringEngineDbContext.CalneVoSyncs.AsNoTracking()
                    .OrderBy(calneVoSyncs => calneVoSyncs.LID).Take(topNRecords).ToList();
            }

            return calneVoSyncList;
        }

        /// <summary>
        /// Inclusive start like the GPS version, pairing with
        /// GetPassingRecordsCountBeforeMicrosecondsUTC so the two results do not overlap for the
        /// same stamp.
        /// </summary>
        public List<PassingRecord> GetPassingRecordsAfterMicrosecondsUTC(long fromMicrosecondsUTC)
        {
            var result = new List<PassingRecord>();

            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                result = scoringEngineDbContext.PassingRecords.AsNoTracking()
                    .Where(passingRecords => passingRecords.MicrosecondsUTC >= fromMicrosecondsUTC)
                    .OrderBy(passingRecords => passingRecords.MicrosecondsUTC)
                    .ToList();
            }

            return result;
        }

        /// <summary>
        /// Strictly before the stamp; a passing at exactly microsecondsUTC is not counted.
        /// </summary>
        public long GetPassingRecordsCountBeforeMicrosecondsUTC(long microsecondsUTC)
        {
            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                return scoringEngineDbContext.PassingRecords.AsNoTracking().Where(x => x.MicrosecondsUTC < microsecondsUTC).Count();
            }
        }

        /// <summary>
        /// Uses the same inclusive bounds as the ranged passing list queries below, so on an
        /// unfiltered range it counts what they would list.
        /// </summary>
        public long GetPassingRecordsCountWithinMicrosecondsUTCRange(long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                return scoringEngineDbContext.PassingRecords.AsNoTracking()
                    .Where(x => x.MicrosecondsUTC >= fromMicrosecondsUTC && x.MicrosecondsUTC <= toMicrosecondsUTC).Count();
            }
        }

        /// <summary>
        /// Every returned record has the same stamp, so the OrderBy leaves their relative order to
        /// the database.
        /// </summary>
        public List<PassingRecord> GetPassingRecordsMatchingMicrosecondsUTC(long microsecondsUTC)
        {
            List<PassingRecord> passingRecordList;

            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                passingRecordList = scoringEngineDbContext.PassingRecords.AsNoTracking()
                    .Where(passingRecords => passingRecords.MicrosecondsUTC == microsecondsUTC)
                    .OrderBy(passingRecords => passingRecords.MicrosecondsUTC)
                    .ToList();
            }

            return passingRecordList;
        }

        /// <summary>
        /// Lane number must match exactly; there is no wildcard for it, unlike the nullable filters
        /// further down.
        /// </summary>
        public List<PassingRecord> GetPassingRecordsByLaneNumberWithinMicrosecondsUTCRange(long laneNumber, long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            List<PassingRecord> passingRecordList;

            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                passingRecordList = scoringEngineDbContext.PassingRecords.AsNoTracking()
                    .Where(passingRecords => passingRecords.LaneNumber == laneNumber
                        && passingRecords.MicrosecondsUTC >= fromMicrosecondsUTC && passingRecords.MicrosecondsUTC <= toMicrosecondsUTC)
                    .OrderBy(passingRecords => passingRecords.MicrosecondsUTC)
                    .ToList();
            }

            return passingRecordList;
        }

        /// <summary>
        /// Same as the lane query but matching ManualNumber, also without a wildcard option.
        /// </summary>
        public List<PassingRecord> GetPassingRecordsByManualNumberWithinMicrosecondsUTCRange(long manualNumber, long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            List<PassingRecord> passingRecordList;

            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                passingRecordList = scoringEngineDbContext.PassingRecords.AsNoTracking()
                    .Where(passingRecords => passingRecords.ManualNumber == manualNumber
                        && passingRecords.MicrosecondsUTC >= fromMicrosecondsUTC && passingRecords.MicrosecondsUTC <= toMicrosecondsUTC)
                    .OrderBy(passingRecords => passingRecords.MicrosecondsUTC)
                    .ToList();
            }

            return passingRecordList;
        }

        /// <summary>
        /// Each nullable filter is skipped when null: with transponderNumber null, carID 7 and
        /// videoFrequency null, it returns every passing of car 7 in the inclusive range, whatever
        /// its transponder or frequency.
        /// </summary>
        public List<PassingRecord> GetPassingRecordsByTransponderNumberCarIDVideoFrequencyWithinMicrosecondsUTCRange(long? transponderNumber, long? carID, long? videoFrequency
            , long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            var result = new List<PassingRecord>();

            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                result = scoringEngineDbContext.PassingRecords.AsNoTracking()
                    .Where(passingRecords => (transponderNumber == null || passingRecords.TransponderNumber == transponderNumber)
                        && (carID == null || passingRecords.CarID == carID) && (videoFrequency == null || passingRecords.VideoFrequency == videoFrequency)
                        && passingRecords.MicrosecondsUTC >= fromMicrosecondsUTC && passingRecords.MicrosecondsUTC <= toMicrosecondsUTC)
                    .OrderBy(passingRecords => passingRecords.MicrosecondsUTC)
                    .ToList();
            }

            return result;
        }

        /// <summary>
        /// Adds an optional TransponderType filter to the previous query; passing null for all four
        /// filters returns every passing record in the time range, sorted by stamp.
        /// </summary>
        public List<PassingRecord> GetPassingRecordsByTypeTransponderNumberCarIDVideoFrequencyWithinMicrosecondsUTCRange(TransponderType? transponderType
            , long? transponderNumber, long? carID, long? videoFrequency, long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            var result = new List<PassingRecord>();

            using (var scoringEngineDbContext = this.CreateScoringEngineDBContext())
            {
                // The filters are combined with AND, so a record must satisfy every non-null
                // filter and the time bounds to be returned.
                result = scoringEngineDbContext.PassingRecords.AsNoTracking()
                    .Where(passingRecords => (transponderType == null || passingRecords.TransponderType == transponderType)
                        && (transponderNumber == null || passingRecords.TransponderNumber == transponderNumber)
                        && (carID == null || passingRecords.CarID == carID) && (videoFrequency == null || passingRecords.VideoFrequency == videoFrequency)
                        && passingRecords.MicrosecondsUTC >= fromMicrosecondsUTC && passingRecords.MicrosecondsUTC <= toMicrosecondsUTC)
                    .OrderBy(passingRecords => passingRecords.MicrosecondsUTC)
                    .ToList();
            }

            return result;
        }
    }
}
