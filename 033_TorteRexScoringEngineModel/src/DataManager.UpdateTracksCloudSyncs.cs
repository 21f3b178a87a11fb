/*
 * Saves edits to existing rows, writes entries into three sync queue tables (CloudSync,
 * AlvedorDataverseSync and CalneVoSync) of a SQLite database, builds SQL text that rewrites ID or
 * Position columns by LID, and bulk-inserts three entity lists. Each Update method marks the
 * passed entity as Modified. With a caller-supplied context it stops there and leaves saving to
 * the caller; otherwise it opens its own context from CreateScoringEngineDBContext and saves at
 * once. The queue methods share one pattern: a Create...Command method formats a single
 * semicolon-terminated INSERT, and each list method joins one such statement per item and passes
 * the whole text to ExecuteSQLCommand in one call. The Generate... methods only return SQL and run
 * nothing, while each bulk-insert method uses a fresh context and an explicit transaction that it
 * commits only after BulkInsert returns.
 */
using TorteRex.ScoringEngine.Model.Enums;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Transactions;
using EFCore.BulkExtensions;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// Marks every mapped property of the series as changed, so the UPDATE that EF Core issues
        /// writes all columns from this object, not just the edited ones. When transactionDbContext
        /// is given, the entity is only attached and flagged there, and nothing reaches the
        /// database until the caller calls SaveChanges on that context. This lets several updates
        /// commit together.
        /// </summary>
        public void UpdateSeries(Series series, ScoringEngineDbContext? transactionDbContext = null)
        {
            // An update needs the primary key. If ID is not set, it is copied from the stored
            // series found by LID before the entity is attached, so the UPDATE targets that row.
            if(series.ID == null)
            {
                series.ID = GetSeries(series.LID).ID;
            }

            if(transactionDbContext != null)
            {
                // Setting State on an untracked entity attaches it to this context. If the context
                // already tracks a different instance with the same key, EF Core throws instead of
                // merging the two.
                transactionDbContext.Entry(series).State = EntityState.Modified;
                
                // Returning without SaveChanges keeps the change pending inside the caller's unit
                // of work.
                return;
            }

            // With no caller context, a short-lived context is created and disposed per call, so
            // the change is written immediately and on its own.
            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(series).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow as UpdateSeries but with no ID lookup, so the event must already carry the key
        /// of the row it overwrites.
        /// </summary>
        public void UpdateSeriesEvent(SeriesEvent seriesEvent, ScoringEngineDbContext? transactionDbContext = null)
        {

            if(transactionDbContext != null)
            {
                transactionDbContext.Entry(seriesEvent).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(seriesEvent).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same mark-as-Modified flow. With a caller context, the result row is only written when
        /// that context saves.
        /// </summary>
        public void UpdateSeriesEventResult(SeriesEventResult seriesEventResult, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(seriesEventResult).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(seriesEventResult).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a round result. The object passed in must hold every column value, because
        /// all of them are written back.
        /// </summary>
        public void UpdateSeriesEventRoundResult(SeriesEventRoundResult seriesEventRoundResult, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(seriesEventRoundResult).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(seriesEventRoundResult).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a series filter. No key lookup happens, so the entity's key must already
        /// be set.
        /// </summary>
        public void UpdateSeriesFilter(SeriesFilter seriesFilter, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(seriesFilter).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(seriesFilter).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow. Properties left at default values on this object overwrite the stored values,
        /// because the whole entity is marked Modified.
        /// </summary>
        public void UpdateSeriesPointTypePositionPoint(SeriesPointTypePositionPoint seriesPointTypePositionPoint, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(seriesPointTypePositionPoint).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(seriesPointTypePositionPoint).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a series result, either saved now or left pending on the caller's context.
        /// </summary>
        public void UpdateSeriesResult(SeriesResult seriesResult, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(seriesResult).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(seriesResult).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for an SMS setting row.
        /// </summary>
        public void UpdateSMSSetting(SMSSetting smsSetting, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(smsSetting).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(smsSetting).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a sound setting row.
        /// </summary>
        public void UpdateSoundSetting(SoundSetting soundSetting, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(soundSetting).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(soundSetting).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Here state is an entity of type State. The .State after Entry(...) is EF Core's tracking
        /// state, not a member of that entity.
        /// </summary>
        public void UpdateState(State state, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(state).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(state).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a system version row. The key must already be set on the object.
        /// </summary>
        public void UpdateSystemVersion(SystemVersion systemVersion, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(systemVersion).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(systemVersion).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a timing color setting row.
        /// </summary>
        public void UpdateTimingColorSetting(TimingColorSetting timingColorSetting, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(timingColorSetting).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(timingColorSetting).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a timing column setting row.
        /// </summary>
        public void UpdateTimingColumnSetting(TimingColumnSetting timingColumnSetting, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(timingColumnSetting).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(timingColumnSetting).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Like UpdateSeries, this resolves a missing ID through GetTrack(track.LID) before marking
        /// the track Modified, so callers may pass a track known only by its LID.
        /// </summary>
        public void UpdateTrack(Track track, ScoringEngineDbContext? transactionDbContext = null)
        {
            // The lookup runs before either branch, so the ID is filled in both the transactional
            // path and the standalone path.
            if(track.ID == null)
            {
                track.ID = GetTrack(track.LID).ID;
            }

            if(transactionDbContext != null)
            {
                transactionDbContext.Entry(track).State = EntityState.Modified;
                
                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(track).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a track decoder, with no ID lookup.
        /// </summary>
        public void UpdateTrackDecoder(TrackDecoder trackDecoder, ScoringEngineDbContext? transactionDbContext = null)
        {

            if(transactionDbContext != null)
            {
                transactionDbContext.Entry(trackDecoder).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(trackDecoder).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a decoder passing filter row.
        /// </summary>
        public void UpdateTrackDecoderPassingFilter(TrackDecoderPassingFilter trackDecoderPassingFilter, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(trackDecoderPassingFilter).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(trackDecoderPassingFilter).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a decoder sector row.
        /// </summary>
        public void UpdateTrackDecoderSector(TrackDecoderSector trackDecoderSector, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(trackDecoderSector).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(trackDecoderSector).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a decoder segment row.
        /// </summary>
        public void UpdateTrackDecoderSegment(TrackDecoderSegment trackDecoderSegment, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(trackDecoderSegment).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(trackDecoderSegment).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a track GPS object row. Its points are not touched unless EF Core finds
        /// them already attached to the entity.
        /// </summary>
        public void UpdateTrackGPSObject(TrackGPSObject trackGPSObject, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(trackGPSObject).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(trackGPSObject).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a single GPS object point.
        /// </summary>
        public void UpdateTrackGPSObjectPoint(TrackGPSObjectPoint trackGPSObjectPoint, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(trackGPSObjectPoint).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(trackGPSObjectPoint).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a transponder rental row.
        /// </summary>
        public void UpdateTransponderRental(TransponderRental transponderRental, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(transponderRental).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(transponderRental).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for a workstation row.
        /// </summary>
        public void UpdateWorkstation(Workstation workstation, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(workstation).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(workstation).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Same flow for an X2Setting row.
        /// </summary>
        public void UpdateX2Setting(X2Setting x2Setting, ScoringEngineDbContext? transactionDbContext = null)
        {

            if (transactionDbContext != null)
            {
                transactionDbContext.Entry(x2Setting).State = EntityState.Modified;

                return;
            }

            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                scoringEngineDbContext.Entry(x2Setting).State = EntityState.Modified;

                scoringEngineDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Builds one INSERT that queues a row for the cloud sync. DATETIME('now') is evaluated by
        /// SQLite in UTC when the statement runs, and the enum is written as its integer value. For
        /// example, a type whose value is 3 with rowLID 42 gives "INSERT INTO CloudSync
        /// (UTCDateTime, TypeID, RowLID) VALUES (DATETIME('now'), 3, 42);". The trailing semicolon
        /// lets the list methods below concatenate many statements.
        /// </summary>
        public string CreateCloudSyncCommand(CloudSyncType cloudSyncType, long rowLID)
        {
            return $"INSERT INTO CloudSync (UTCDateTime, TypeID, RowLID) VALUES (DATETIME('now'), {(Int64)cloudSyncType}, {rowLID});";
        }

        /// <summary>
        /// Queues a single row by building the statement and running it straight away through
        /// ExecuteSQLCommand, outside any EF Core context.
        /// </summary>
        public void CreateCloudSync(CloudSyncType cloudSyncType, long rowLID)
        {
            var sqlStatement = CreateCloudSyncCommand(cloudSyncType, rowLID);

            this.ExecuteSQLCommand(sqlStatement.ToString());
        }

        /// <summary>
        /// Queues every race class under CloudSyncType.RaceClass, using each item's LID.
        /// </summary>
        public void CreateCloudSyncsByRaceClasses(List<RaceClass> raceClasses)
        {
            // A null or empty list returns before any SQL is built, so ExecuteSQLCommand is never
            // called with empty text.
            if (raceClasses == null)
            {
                return;
            }

            if (raceClasses.Count == 0)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            // One INSERT per item, so duplicates in the list produce duplicate queue rows. Race
            // classes with LIDs 5 and 9 give two statements joined back to back.
            foreach (RaceClass raceClass in raceClasses)
            {
                builder.Append(CreateCloudSyncCommand(CloudSyncType.RaceClass, raceClass.LID));
            }

            // All statements are sent together in a single ExecuteSQLCommand call.
            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Same batching as the race-class version, but with CloudSyncType.Driver and each driver's
        /// LID.
        /// </summary>
        public void CreateCloudSyncsByDrivers(List<Driver> drivers)
        {
            if (drivers == null)
            {
                return;
            }

            if (drivers.Count == 0)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            foreach (Driver driver in drivers)
            {
                builder.Append(CreateCloudSyncCommand(CloudSyncType.Driver, driver.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Same batching, with CloudSyncType.Event for each event's LID.
        /// </summary>
        public void CreateCloudSyncsByEvents(List<Event> trackEvents)
        {
            if (trackEvents == null)
            {
                return;
            }

            if (trackEvents.Count == 0)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            foreach (Event trackEvent in trackEvents)
            {
                builder.Append(CreateCloudSyncCommand(CloudSyncType.Event, trackEvent.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Queues every row currently in PracticeSession in one INSERT...SELECT, so no list is
        /// needed and the set is decided when SQLite runs the statement. An empty table inserts
        /// nothing.
        /// </summary>
        public void CreateCloudSyncsByPracticeSessionsCurrentlyInDatabase()
        {
            // The TypeID is the literal 14 written into the SQL rather than taken from
            // CloudSyncType, so changing the enum does not change this statement.
            var sql = @"
                INSERT INTO CloudSync (UTCDateTime, TypeID, RowLID) 
                SELECT DATETIME('now'), 14, LID
                FROM PracticeSession;";

            this.ExecuteSQLCommand(sql);
        }

        /// <summary>
        /// Same batching, with CloudSyncType.Round for each round's LID.
        /// </summary>
        public void CreateCloudSyncsByRounds(List<Round> rounds)
        {
            if (rounds == null)
            {
                return;
            }

            if (rounds.Count == 0)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            foreach (Round round in rounds)
            {
                builder.Append(CreateCloudSyncCommand(CloudSyncType.Round, round.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Same batching, with CloudSyncType.Race for each race's LID.
        /// </summary>
        public void CreateCloudSyncsByRaces(List<Race> races)
        {
            if (races == null)
            {
                return;
            }

            if (races.Count == 0)
            {
                return;
            }
         
            StringBuilder builder = new StringBuilder();

            foreach(Race race in races)
            {
                builder.Append(CreateCloudSyncCommand(CloudSyncType.Race, race.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Same batching, with CloudSyncType.Track for each track's LID.
        /// </summary>
        public void CreateCloudSyncsByTracks(List<Track> tracks)
        {
            if (tracks == null)
            {
                return;
            }

            if(tracks.Count == 0)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            foreach (Track track in tracks)
            {
                builder.Append(CreateCloudSyncCommand(CloudSyncType.Track, track.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Track decoders are queued under CloudSyncType.Decoder. A null or empty list does
        /// nothing.
        /// </summary>
        public void CreateCloudSyncsByTrackDecoders(List<TrackDecoder> trackDecoders)
        {
            if (trackDecoders == null)
            {
                return;
            }

            if (trackDecoders.Count == 0)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            foreach (TrackDecoder trackDecoder in trackDecoders)
            {
                builder.Append(CreateCloudSyncCommand(CloudSyncType.Decoder, trackDecoder.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Builds the same row shape as the cloud queue, but into AlvedorDataverseSync. The
        /// statement ends with a semicolon so it can be joined with others for one batch.
        /// </summary>
        public string CreateAlvedorDataverseSyncCommand(AlvedorDataverseSyncType alvedorDataverseSyncType, long rowLID)
        {
            // The enum is cast to Int64, so the TypeID column receives its numeric value, not its
            // name.
            return $"INSERT INTO AlvedorDataverseSync (UTCDateTime, TypeID, RowLID) VALUES (DATETIME('now'), {(Int64)alvedorDataverseSyncType}, {rowLID});";
        }

        /// <summary>
        /// Builds one AlvedorDataverseSync statement and executes it immediately.
        /// </summary>
        public void CreateAlvedorDataverseSync(AlvedorDataverseSyncType alvedorDataverseSyncType, long rowLID)
        {
            var sqlStatement = CreateAlvedorDataverseSyncCommand(alvedorDataverseSyncType, rowLID);

            this.ExecuteSQLCommand(sqlStatement.ToString());
        }

        /// <summary>
        /// Each series is queued under AlvedorDataverseSyncType.Series by LID. A null or empty list
        /// returns without touching the database.
        /// </summary>
        public void CreateAlvedorDataverseSyncsBySeries(List<Series> serieses)
        {
            if (serieses == null)
            {
                return;
            }

            if (serieses.Count == 0)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            // All statements are concatenated first and run in one ExecuteSQLCommand call after
            // the loop.
            foreach (Series series in serieses)
            {
                builder.Append(CreateAlvedorDataverseSyncCommand(AlvedorDataverseSyncType.Series, series.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Same batching for tracks under AlvedorDataverseSyncType.Track.
        /// </summary>
        public void CreateAlvedorDataverseSyncsByTracks(List<Track> tracks)
        {
            if (tracks == null)
            {
                return;
            }

            if (tracks.Count == 0)
            {
                return;
            }
         
            StringBuilder builder = new StringBuilder();

            foreach (Track track in tracks)
            {
                builder.Append(CreateAlvedorDataverseSyncCommand(AlvedorDataverseSyncType.Track, track.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Same batching for events under AlvedorDataverseSyncType.Event.
        /// </summary>
        public void CreateAlvedorDataverseSyncsByEvents(List<Event> events)
        {
            if(events == null)
            {
                return;
            }

            if(events.Count == 0)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            foreach(Event trackEvent in events)
            {
                builder.Append(CreateAlvedorDataverseSyncCommand(AlvedorDataverseSyncType.Event, trackEvent.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Race classes are queued under AlvedorDataverseSyncType.Class. A null or empty list does
        /// nothing.
        /// </summary>
        public void CreateAlvedorDataverseSyncsByRaceClasses(List<RaceClass> raceClasses)
        {
            // Guards return early, so no empty command text reaches ExecuteSQLCommand.
            if (raceClasses == null)
            {
                return;
            }

            if (raceClasses.Count == 0)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            foreach (RaceClass raceClass in raceClasses)
            {
                builder.Append(CreateAlvedorDataverseSyncCommand(AlvedorDataverseSyncType.Class, raceClass.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Drivers are queued under AlvedorDataverseSyncType.Rider. A null or empty list does
        /// nothing.
        /// </summary>
        public void CreateAlvedorDataverseSyncsByDrivers(List<Driver> drivers)
        {
            // Guards return early, so no empty command text reaches ExecuteSQLCommand.
            if (drivers == null)
            {
                return;
            }

            if (drivers.Count == 0)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            foreach (Driver driver in drivers)
            {
                builder.Append(CreateAlvedorDataverseSyncCommand(AlvedorDataverseSyncType.Rider, driver.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Same batching for rounds under AlvedorDataverseSyncType.Round.
        /// </summary>
        public void CreateAlvedorDataverseSyncsByRounds(List<Round> rounds)
        {
            if (rounds == null)
            {
                return;
            }

            if (rounds.Count == 0)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            foreach (Round round in rounds)
            {
                builder.Append(CreateAlvedorDataverseSyncCommand(AlvedorDataverseSyncType.Round, round.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Same batching for races under AlvedorDataverseSyncType.Race.
        /// </summary>
        public void CreateAlvedorDataverseSyncsByRaces(List<Race> races)
        {
            if(races == null)
            {
                return;
            }

            if(races.Count == 0)
            {
                return;
            }
         
            StringBuilder builder = new StringBuilder();

            foreach(Race race in races)
            {
                builder.Append(CreateAlvedorDataverseSyncCommand(AlvedorDataverseSyncType.Race, race.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Same row shape as the other sync queues, written into CalneVoSync. The semicolon allows
        /// several statements to be batched together.
        /// </summary>
        public string CreateCalneVoSyncCommand(CalneVoSyncType calneVoSyncType, long rowLID)
        {
            // For example, rowLID 17 yields a single INSERT whose RowLID is 17 and whose TypeID is
            // the enum's integer value.
            return $"INSERT INTO CalneVoSync (UTCDateTime, TypeID, RowLID) VALUES (DATETIME('now'), {(Int64)calneVoSyncType}, {rowLID});";
        }

        /// <summary>
        /// Builds one CalneVoSync statement and executes it immediately.
        /// </summary>
        public void CreateCalneVoSync(CalneVoSyncType calneVoSyncType, long rowLID)
        {
            var sqlStatement = CreateCalneVoSyncCommand(calneVoSyncType, rowLID);

            this.ExecuteSQLCommand(sqlStatement.ToString());
        }

        /// <summary>
        /// Each race entry is queued under CalneVoSyncType.AssignSlotAndScore by its LID. A null or
        /// empty list does nothing.
        /// </summary>
        public void CreateCalneVoSyncsByAssignSlotAndScore(List<RaceEntry> raceEntries)
        {
            if(raceEntries == null)
            {
                return;
            }

            if(raceEntries.Count == 0)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            // Statements accumulate in the builder and go to the database together after the loop.
            foreach(RaceEntry raceEntry in raceEntries)
            {
                builder.Append(CreateCalneVoSyncCommand(CalneVoSyncType.AssignSlotAndScore, raceEntry.LID));
            }

            this.ExecuteSQLCommand(builder.ToString());
        }

        /// <summary>
        /// Returns, but does not run, an UPDATE that copies the driver's ID onto the row with the
        /// same LID. The caller can join several of these strings and execute them as one batch. A
        /// driver with ID 300 and LID 12 gives "UPDATE [Driver] SET ID = 300 WHERE LID = 12;".
        /// </summary>
        public string GenerateUpdateDriverIDSQL(Driver driver)
        {
            return $"UPDATE [Driver] SET ID = {driver.ID} WHERE LID = {driver.LID};";
        }

        /// <summary>
        /// Same ID-by-LID statement for the Event table.
        /// </summary>
        public string GenerateUpdateEventIDSQL(Event trackEvent)
        {
            return $"UPDATE [Event] SET ID = {trackEvent.ID} WHERE LID = {trackEvent.LID};";
        }

        /// <summary>
        /// Same ID-by-LID statement for the PracticeSession table.
        /// </summary>
        public string GenerateUpdatePracticeSessionIDSQL(PracticeSession practiceSession)
        {
            return $"UPDATE [PracticeSession] SET ID = {practiceSession.ID} WHERE LID = {practiceSession.LID};";
        }

        /// <summary>
        /// Same ID-by-LID statement for the RaceClass table.
        /// </summary>
        public string GenerateUpdateRaceClassIDSQL(RaceClass raceClass)
        {
            return $"UPDATE [RaceClass] SET ID = {raceClass.ID} WHERE LID = {raceClass.LID};";
        }

        /// <summary>
        /// Same ID-by-LID statement for the Race table.
        /// </summary>
        public string GenerateUpdateRaceIDSQL(Race race)
        {
            return $"UPDATE [Race] SET ID = {race.ID} WHERE LID = {race.LID};";
        }

        /// <summary>
        /// Unlike the others, this sets the Position column, still matching the row by LID.
        /// </summary>
        public string GenerateUpdateRaceLapPositionSQL(RaceLap raceLap)
        {
            return $"UPDATE [RaceLap] SET Position = {raceLap.Position} WHERE LID = {raceLap.LID};";
        }

        /// <summary>
        /// Same ID-by-LID statement for the Round table.
        /// </summary>
        public string GenerateUpdateRoundIDSQL(Round round)
        {
            return $"UPDATE [Round] SET ID = {round.ID} WHERE LID = {round.LID};";
        }

        /// <summary>
        /// Same ID-by-LID statement for the Track table.
        /// </summary>
        public string GenerateUpdateTrackIDSQL(Track track)
        {
            return $"UPDATE [Track] SET ID = {track.ID} WHERE LID = {track.LID};";
        }

        /// <summary>
        /// Inserts the whole list through EFCore.BulkExtensions instead of tracking each entity, on
        /// a context of its own.
        /// </summary>
        public void BulkInsertEventRoundTypePointRules(List<EventRoundTypePointRule> eventRoundTypePointRules)
        {
            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                // The explicit transaction makes the bulk insert all-or-nothing. If BulkInsert
                // throws, Commit is skipped and disposing the transaction rolls back any rows
                // already written.
                using (var transaction = scoringEngineDbContext.Database.BeginTransaction())
                {
                    scoringEngineDbContext.BulkInsert(eventRoundTypePointRules);

                    // Commit must follow BulkInsert inside the using block. Without it, disposal
                    // would discard the inserted rows.
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Same transactional bulk insert for position-point rows.
        /// </summary>
        public void BulkInsertEventRoundTypePositionPoints(List<EventRoundTypePositionPoint> eventRoundTypePositionPoints)
        {
            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                using (var transaction = scoringEngineDbContext.Database.BeginTransaction())
                {
                    scoringEngineDbContext.BulkInsert(eventRoundTypePositionPoints);

                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Same transactional bulk insert for GPS records, so a large batch is written together or
        /// not at all.
        /// </summary>
        public void BulkInsertGPSRecords(List<GPSRecord> gpsRecords)
        {
            using (var scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                using (var transaction = scoringEngineDbContext.Database.BeginTransaction())
                {
                    scoringEngineDbContext.BulkInsert(gpsRecords);

                    transaction.Commit();
                }
            }
        }
    }
}
