/*
 * Removes rows from the scoring engine database by two routes. Bulk methods open their own
 * ScoringEngineDbContext, wrap EFCore.BulkExtensions' BulkDelete in an explicit transaction and
 * commit. The other methods build raw DELETE text, filtering on an entity's LID (or ID), a foreign
 * key value or a time cutoff, and pass it to ExecuteSQLCommand. Single-object methods wrap their
 * argument in a one-element list and forward it to the matching list method, so one code path does
 * the work. No method returns a count or a flag, and a null or empty input ends the call with
 * nothing sent to the database.
 */
using EFCore.BulkExtensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq.Expressions;
using System.Text;

namespace TorteRex.ScoringEngine.Model

{
    public partial class DataManager
    {
        /// <summary>
        /// There is no null check here, so a null argument becomes a one-element list holding null;
        /// it passes the Count check in BulkDeleteSeriesEvents and reaches BulkDelete.
        /// </summary>
        public void BulkDeleteSeriesEvent(SeriesEvent seriesEvent)
        {
            List<SeriesEvent> l = new List<SeriesEvent> { seriesEvent };
            BulkDeleteSeriesEvents(l);
        }

        /// <summary>
        /// Null or empty input returns before any context is created, so no connection is opened.
        /// Each call gets a fresh context and transaction. If BulkDelete throws, Commit is skipped,
        /// and disposing an uncommitted EF Core transaction rolls it back, so either the whole list
        /// is removed or none of it is.
        /// </summary>
        public void BulkDeleteSeriesEvents(List<SeriesEvent> seriesEvents)
        {
            if (seriesEvents == null)
                return;

            if (seriesEvents.Count == 0)
                return;

            // The using blocks end in reverse order: the transaction is disposed first, then the
            // context that owns its connection.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            using (IDbContextTransaction transaction = context.Database.BeginTransaction())
            {
                context.BulkDelete(seriesEvents);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Like BulkDeleteSeriesEvent, a null argument is not filtered out and is forwarded as a
        /// list element.
        /// </summary>
        public void BulkDeleteSeriesResult(SeriesResult seriesResult)
        {
            List<SeriesResult> l = new List<SeriesResult> { seriesResult };
            BulkDeleteSeriesResults(l);
        }

        public void BulkDeleteSeriesResults(List<SeriesResult> seriesResults)
        {
            if (seriesResults == null)
                return;

            if (seriesResults.Count == 0)
                return;

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            using (IDbContextTransaction transaction = context.Database.BeginTransaction())
            {
                context.BulkDelete(seriesResults);
                transaction.Commit();
            }
        }

        public void BulkDeleteTrackDecoder(TrackDecoder trackDecoder)
        {
            List<TrackDecoder> l = new List<TrackDecoder> { trackDecoder };
            BulkDeleteTrackDecoders(l);
        }

        public void BulkDeleteTrackDecoders(List<TrackDecoder> trackDecoders)
        {
            if (trackDecoders == null)
                return;

            if (trackDecoders.Count == 0)
                return;

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            using (IDbContextTransaction transaction = context.Database.BeginTransaction())
            {
                context.BulkDelete(trackDecoders);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Unlike the other single-item wrappers, this one returns on null, so the list method
        /// never receives a null element from here.
        /// </summary>
        public void BulkDeleteTrackGPSObjectPoint(TrackGPSObjectPoint trackGPSObjectPoint)
        {
            if (trackGPSObjectPoint == null)
                return;
            BulkDeleteTrackGPSObjectPoints(new List<TrackGPSObjectPoint> { trackGPSObjectPoint });
        }

        public void BulkDeleteTrackGPSObjectPoints(List<TrackGPSObjectPoint> trackGPSObjectPoints)
        {
            if (trackGPSObjectPoints == null)
                return;

            if (trackGPSObjectPoints.Count == 0)
                return;

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            using (IDbContextTransaction transaction = context.Database.BeginTransaction())
            {
                context.BulkDelete(trackGPSObjectPoints);
                transaction.Commit();
            }
        }

        #region Delete One - Many

        /// <summary>
        /// No WHERE clause, so every DriverRaceClassTransponder row is removed.
        /// </summary>
        public void DeleteDriverRaceClassTransponders()
        {
            ExecuteSQLCommand("DELETE FROM [DriverRaceClassTransponder]");
        }

        /// <summary>
        /// Only rows whose IsPrimary is 0 are removed, so each row flagged as primary stays in
        /// place.
        /// </summary>
        public void DeleteDriverRaceClassTranspondersNonPrimary()
        {
            ExecuteSQLCommand("DELETE FROM [DriverRaceClassTransponder] WHERE IsPrimary = 0");
        }

        public void DeleteCloudSyncsAll()
        {
            ExecuteSQLCommand("DELETE FROM [CloudSync];");
        }

        /// <summary>
        /// The long is formatted into the SQL as a number, so only rows whose EventLID equals it
        /// are removed, e.g. eventLID 42 gives WHERE EventLID = 42.
        /// </summary>
        public void DeleteEventDriverRaceClassTransponderRentalsFromEvent(long eventLID)
        {
            ExecuteSQLCommand($"DELETE FROM [EventDriverRaceClassTransponderRental] WHERE EventLID = {eventLID}");
        }

        /// <summary>
        /// Only the LID of the passed object is read. Its other property values play no part in
        /// choosing the row.
        /// </summary>
        public void DeleteEventFPVFrequency(EventFPVFrequency eventFPVFrequency)
        {
            if (eventFPVFrequency == null)
                return;

            StringBuilder sb = new StringBuilder($"DELETE FROM [EventFPVFrequency] WHERE LID = {eventFPVFrequency.LID}");
            ExecuteSQLCommand(sb.ToString());
        }

        public void DeleteEventNumberColor(EventNumberColor eventNumberColor)
        {
            if (eventNumberColor == null)
                return;

            StringBuilder sb = new StringBuilder($"DELETE FROM [EventNumberColor] WHERE LID = {eventNumberColor.LID}");
            ExecuteSQLCommand(sb.ToString());
        }

        /// <summary>
        /// Both DELETE statements end in a semicolon and are joined into one command string, so a
        /// single ExecuteSQLCommand call clears both point tables for the same event.
        /// </summary>
        public void DeleteEventPointObjects(long eventLID)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append($"DELETE FROM [EventRoundTypePointRule] WHERE EventLID = {eventLID};");
            sb.Append($"DELETE FROM [EventRoundTypePositionPoint] WHERE EventLID = {eventLID};");
            ExecuteSQLCommand(sb.ToString());
        }

        public void DeleteEventRaceClassSetting(EventRaceClassSetting eventRaceClassSetting)
        {
            if (eventRaceClassSetting == null)
                return;

            StringBuilder sb = new StringBuilder($"DELETE FROM [EventRaceClassSetting] WHERE LID = {eventRaceClassSetting.LID}");
            ExecuteSQLCommand(sb.ToString());
        }

        /// <summary>
        /// No null check. The argument, null or not, goes to BulkDeleteEventRaceClassMainSettings
        /// inside a one-element list.
        /// </summary>
        public void DeleteEventRaceClassMainSetting(EventRaceClassMainSetting eventRaceClassMainSetting)
        {
            List<EventRaceClassMainSetting> l = new List<EventRaceClassMainSetting> { eventRaceClassMainSetting };
            BulkDeleteEventRaceClassMainSettings(l);
        }

        public void DeleteEventRaceClassSplitSetting(EventRaceClassSplitSetting eventRaceClassSplitSetting)
        {
            List<EventRaceClassSplitSetting> l = new List<EventRaceClassSplitSetting> { eventRaceClassSplitSetting };
            BulkDeleteEventRaceClassSplitSettings(l);
        }

        /// <summary>
        /// The comparison is strictly less than. With a cutoff of 1000, a record at 999 is deleted
        /// and a record at exactly 1000 is kept.
        /// </summary>
        public void DeleteGPSRecordsBeforeMicrosecondsUTC(long microsecondsUTC)
        {
            ExecuteSQLCommand($"DELETE FROM [GPSRecord] WHERE MicrosecondsUTC < {microsecondsUTC}");
        }

        public void DeleteCalneVoSyncsAll()
        {
            ExecuteSQLCommand("DELETE FROM [CalneVoSync];");
        }

        /// <summary>
        /// This uses the same strict cutoff rule as the GPS record delete, here applied to
        /// PassingRecord rows.
        /// </summary>
        public void DeletePassingRecordsBeforeMicrosecondsUTC(long microsecondsUTC)
        {
            ExecuteSQLCommand($"DELETE FROM [PassingRecord] WHERE MicrosecondsUTC < {microsecondsUTC}");
        }

        public void DeletePracticeCameraSwitchSetting(PracticeCameraSwitchSetting practiceCameraSwitchSetting)
        {
            if (practiceCameraSwitchSetting == null)
                return;

            StringBuilder sb = new StringBuilder($"DELETE FROM [PracticeCameraSwitchSetting] WHERE LID = {practiceCameraSwitchSetting.LID}");
            ExecuteSQLCommand(sb.ToString());
        }

        public void DeleteRaceCameraSwitchSetting(RaceCameraSwitchSetting raceCameraSwitchSetting)
        {
            if (raceCameraSwitchSetting == null)
                return;

            StringBuilder sb = new StringBuilder($"DELETE FROM [RaceCameraSwitchSetting] WHERE LID = {raceCameraSwitchSetting.LID}");
            ExecuteSQLCommand(sb.ToString());
        }

        public void DeleteRaceClassDefaultSplitSetting(RaceClassDefaultSplitSetting raceClassDefaultSplitSetting)
        {
            List<RaceClassDefaultSplitSetting> l = new List<RaceClassDefaultSplitSetting> { raceClassDefaultSplitSetting };
            BulkDeleteRaceClassDefaultSplitSettings(l);
        }

        /// <summary>
        /// The GenerateSQLList result is placed directly after IN, so the statement is only valid
        /// SQL if that result is a parenthesised list such as (5, 9, 12).
        /// </summary>
        public void DeleteRaceEntriesByRaceEntryLIDList(List<long> raceEntryLIDs)
        {
            string commaSeperated = GenerateSQLList(raceEntryLIDs);
            string sql = $"DELETE FROM [RaceEntry] WHERE LID IN {commaSeperated}";
            ExecuteSQLCommand(sql);
        }

        public void DeleteRaceSplitSetting(RaceSplitSetting raceSplitSetting)
        {
            List<RaceSplitSetting> l = new List<RaceSplitSetting> { raceSplitSetting };
            BulkDeleteRaceSplitSettings(l);
        }

        public void DeleteSeries(Series series)
        {
            if (series == null)
                return;

            StringBuilder sb = new StringBuilder($"DELETE FROM [Series] WHERE LID = {series.LID}");
            ExecuteSQLCommand(sb.ToString());
        }

        /// <summary>
        /// This removes every SeriesEventResult row that points at one SeriesResult through
        /// SeriesResultLID.
        /// </summary>
        public void DeleteSeriesEventResultsBySeriesResultLID(long seriesResultLID)
        {
            ExecuteSQLCommand($"DELETE FROM [SeriesEventResult] WHERE SeriesResultLID = {seriesResultLID}");
        }

        /// <summary>
        /// This removes the SeriesEventRoundResult rows that point at one SeriesEventResult. The
        /// list overload below does the same for several parents in one statement.
        /// </summary>
        public void DeleteSeriesEventRoundResultsBySeriesEventResultLID(long seriesEventResultLID)
        {
            ExecuteSQLCommand($"DELETE FROM [SeriesEventRoundResult] WHERE SeriesEventResultLID = {seriesEventResultLID}");
        }

        public void DeleteSeriesEventRoundResultsBySeriesEventResultLIDList(List<long> seriesEventResultLIDList)
        {
            string commaSeperated = GenerateSQLList(seriesEventResultLIDList);
            string sql = $"DELETE FROM [SeriesEventRoundResult] WHERE SeriesEventResultLID IN {commaSeperated}";
            ExecuteSQLCommand(sql);
        }

        public void DeleteSeriesFilter(SeriesFilter seriesFilter)
        {
            if (seriesFilter == null)
                return;

            StringBuilder sb = new StringBuilder($"DELETE FROM [SeriesFilter] WHERE LID = {seriesFilter.LID}");
            ExecuteSQLCommand(sb.ToString());
        }

        /// <summary>
        /// The enum is cast to int so that its numeric value goes into the SQL. Interpolating the
        /// enum itself would insert its member name, which would not match the numeric
        /// SeriesPointTypeID column. Only rows matching both the series and that point type are
        /// removed.
        /// </summary>
        public void DeleteSeriesPointObjects(long seriesLID, Enums.SeriesPointType seriesPointType)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append($"DELETE FROM [SeriesPointTypePositionPoint] WHERE SeriesLID = {seriesLID} AND SeriesPointTypeID = {(int)seriesPointType};");
            ExecuteSQLCommand(sb.ToString());
        }

        /// <summary>
        /// The order of the two statements matters. The first finds child SeriesEventResult rows by
        /// joining through SeriesResult on SeriesLID. If the SeriesResult rows were deleted first,
        /// that join would match nothing and the children would remain.
        /// </summary>
        public void DeleteSeriesResults(long seriesLID)
        {
            StringBuilder sb = new StringBuilder();
            // The subquery collects the LIDs of SeriesEventResult rows whose parent SeriesResult
            // belongs to the given series. The outer DELETE then removes those LIDs.
            sb.Append($"DELETE FROM [SeriesEventResult] WHERE LID IN (SELECT [SeriesEventResult].LID FROM [SeriesEventResult] INNER JOIN [SeriesResult] ON [SeriesEventResult].SeriesResultLID = [SeriesResult].LID WHERE [SeriesResult].SeriesLID = {seriesLID});");
            sb.Append($"DELETE FROM [SeriesResult] WHERE SeriesLID = {seriesLID};");
            ExecuteSQLCommand(sb.ToString());
        }

        public void DeleteTrackDecoderPassingFilter(TrackDecoderPassingFilter trackDecoderPassingFilter)
        {
            if (trackDecoderPassingFilter == null)
                return;

            StringBuilder sb = new StringBuilder($"DELETE FROM [TrackDecoderPassingFilter] WHERE LID = {trackDecoderPassingFilter.LID}");
            ExecuteSQLCommand(sb.ToString());
        }

        public void DeleteTrackDecoderSector(TrackDecoderSector trackDecoderSector)
        {
            if (trackDecoderSector == null)
                return;

            StringBuilder sb = new StringBuilder($"DELETE FROM [TrackDecoderSector] WHERE LID = {trackDecoderSector.LID}");
            ExecuteSQLCommand(sb.ToString());
        }

        public void DeleteTrackDecoderSegment(TrackDecoderSegment trackDecoderSegment)
        {
            if (trackDecoderSegment == null)
                return;

            StringBuilder sb = new StringBuilder($"DELETE FROM [TrackDecoderSegment] WHERE LID = {trackDecoderSegment.LID}");
            ExecuteSQLCommand(sb.ToString());
        }

        public void DeleteTrackGPSObject(TrackGPSObject trackGPSObject)
        {
            if (trackGPSObject == null)
                return;

            StringBuilder sb = new StringBuilder($"DELETE FROM [TrackGPSObject] WHERE LID = {trackGPSObject.LID}");
            ExecuteSQLCommand(sb.ToString());
        }

        /// <summary>
        /// This deletes a single TransponderRental row, chosen by its LID value rather than by an
        /// entity object.
        /// </summary>
        public void DeleteTransponderRental(long transponderRentalLID)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append($"DELETE FROM [TransponderRental] WHERE LID = {transponderRentalLID};");
            ExecuteSQLCommand(sb.ToString());
        }

        /// <summary>
        /// No filter, so every TransponderRental row is removed.
        /// </summary>
        public void DeleteTransponderRentalsAll()
        {
            ExecuteSQLCommand("DELETE FROM [TransponderRental];");
        }

        /// <summary>
        /// The row is matched on ID, not LID as in the other single-entity deletes, because
        /// Workstation is filtered by its ID property.
        /// </summary>
        public void DeleteWorkstation(Workstation workstation)
        {
            if (workstation == null)
                return;

            StringBuilder sb = new StringBuilder($"DELETE FROM [Workstation] WHERE ID = {workstation.ID}");
            ExecuteSQLCommand(sb.ToString());
        }

        #endregion
    }
}
