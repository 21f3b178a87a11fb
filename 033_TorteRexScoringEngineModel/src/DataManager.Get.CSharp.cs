using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TorteRex.ScoringEngine.Model.Enums;
namespace TorteRex.ScoringEngine.Model
{
    /// <summary>
    /// <see cref="DataManager"/> - Get CSharp functions.
    /// </summary>
    public partial class DataManager
    {
        // -------------------------------------------------------------------------------------
        // Get CSharp functions
        // -------------------------------------------------------------------------------------

        /// <summary>
        /// Get event Lids a series uses.
        /// </summary>
        /// <param name="seriesLID">Series Lid to get events from.</param>
        /// <returns>List of event Lids used in series.</returns>
        public List<long> GetSeriesEventResultEventLIDs(long seriesLID)
        {
            // Duplicates are removed because several SeriesEventResult rows, one per series
            // result, can share the same event; the order of the returned Lids is not guaranteed
            // by this query.
            List<long> eventLIDs = GetSeriesEventResults(seriesLID).Select(x => x.EventLID).Distinct().ToList();
            return eventLIDs;
        }

        /// <summary>
        /// Get all SeriesEventResult from a series lid.
        /// </summary>
        /// <param name="seriesLID">Series Lid to get seriesEventResults from.</param>
        /// <returns>List of SeriesEventResults.</returns> 
        public List<SeriesEventResult> GetSeriesEventResults(long seriesLID)
        {
            List<SeriesEventResult> seriesEventResults;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // The join goes through SeriesResult because SeriesEventResult carries no
                // SeriesLID of its own; a SeriesEventResult whose SeriesResultLID matches no
                // SeriesResult row is dropped by the inner join and never returned.
                seriesEventResults = context.SeriesEventResults.AsNoTracking().Join(
                    context.SeriesResults.AsNoTracking(),
                    seriesEventResults => seriesEventResults.SeriesResultLID,
                    seriesResults => seriesResults.LID,
                    (seriesEventResults, seriesResults) => new { seriesEventResults, seriesResults })
                    .Where(h => h.seriesResults.SeriesLID == seriesLID)
                    .Select(h => h.seriesEventResults).ToList();
            }

            // The list is fully materialized inside the using block, so it stays valid after the
            // context is disposed; an unknown seriesLID gives an empty list, never null.
            return seriesEventResults;
        }

        /// <summary>
        /// Get SeriesEventResults from a series where EventLID is equal to eventLID.
        /// </summary>
        public List<SeriesEventResult> GetSeriesEventResultsBySeriesLIDEventLID(long seriesLID, long eventLID)
        {
            List<SeriesEventResult> seriesEventResults;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // Same join as GetSeriesEventResults with the event filter added, so the filtering
                // runs in SQLite rather than in memory over every result in the series.
                seriesEventResults = context.SeriesEventResults.AsNoTracking().Join(
                    context.SeriesResults.AsNoTracking(),
                    seriesEventResults => seriesEventResults.SeriesResultLID,
                    seriesResults => seriesResults.LID,
                    (seriesEventResults, seriesResults) => new { seriesEventResults, seriesResults })
                    .Where(h => h.seriesResults.SeriesLID == seriesLID && h.seriesEventResults.EventLID == eventLID)
                    .Select(h => h.seriesEventResults).ToList();
            }

            return seriesEventResults;
        }

        /// <summary>
        /// Get a list of SeriesFilter related to a seriesLID.
        /// </summary>
        /// <param name="seriesLID">Series LID to get filters from.</param>
        /// <returns>List of SeriesFilter.</returns>
        public List<SeriesFilter> GetSeriesFilters(long seriesLID)
        {
            List<SeriesFilter> seriesFilters;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // AsNoTracking means edits to the returned filters are not saved by this context;
                // saving them needs a separate attach or update.
                seriesFilters = context.SeriesFilters.AsNoTracking().Where(seriesFilters => seriesFilters.SeriesLID == seriesLID).ToList();
            }

            return seriesFilters;
        }

        /// <summary>
        /// Get SeriesPointTypePositionPoint from a series.
        /// </summary>
        /// <param name="seriesLID">Series LID to get Points from.</param>
        /// <param name="seriesPointType">SeriesPointType to get Points from.</param>
        /// <returns>A list of SeriesPointTypePositionPoint. </returns>
        public List<SeriesPointTypePositionPoint> GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(
            long seriesLID, SeriesPointType seriesPointType)
        {
            List<SeriesPointTypePositionPoint> seriesPointTypePositionPoints;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // Rows come back sorted by Position ascending, so callers can read points by
                // position order; if two rows share a Position, their relative order is not fixed
                // by this query.
                seriesPointTypePositionPoints = context.SeriesPointTypePositionPoints.AsNoTracking().Where(
                    seriesPointTypePositionPoints =>
                    seriesPointTypePositionPoints.SeriesLID == seriesLID
                    && seriesPointTypePositionPoints.SeriesPointType == seriesPointType)
                    .OrderBy(seriesPointTypePositionPoints => seriesPointTypePositionPoints.Position).ToList();
            }

            return seriesPointTypePositionPoints;
        }

        /// <summary>
        /// Get a list of SeriesResults related to a seriesLID.
        /// </summary>
        /// <param name="seriesLID">Series LID to get results from.</param>
        /// <returns>List of SeriesResult.</returns>
        public List<SeriesResult> GetSeriesResults(long seriesLID)
        {
            List<SeriesResult> seriesResults;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                seriesResults = context.SeriesResults.AsNoTracking().Where(seriesResults => seriesResults.SeriesLID == seriesLID).ToList();
            }

            return seriesResults;
        }

        /// <summary>
        /// Get SMS Timing Setting.
        /// </summary>
        /// <returns>SMS Timing Setting.</returns>
        public SMSSetting GetSMSSetting()
        {
            SMSSetting smsSetting;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // SingleOrDefault returns null when the table is empty and throws when it holds
                // more than one row, so the settings table is expected to hold at most one row.
                smsSetting = context.SMSSettings.AsNoTracking().Select(smsSettings => smsSettings).SingleOrDefault();
            }

            return smsSetting;
        }

        /// <summary>
        /// Get Sound Timing Setting.
        /// </summary>
        /// <returns>Sound Timing Setting.</returns>
        public SoundSetting GetSoundSetting()
        {
            SoundSetting soundSetting;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // Same single-row rule as the SMS setting: null on an empty table, an exception on
                // two or more rows.
                soundSetting = context.SoundSettings.AsNoTracking().Select(soundSettings => soundSettings).SingleOrDefault();
            }

            return soundSetting;
        }

        /// <summary>
        /// Get a specific State.
        /// </summary>
        /// <param name="stateID">Lid to get the State.</param>
        /// <returns>The State matching LID, can be null.</returns>
        public State GetState(long stateID)
        {
            State state;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // FirstOrDefault returns null when no State has this ID, and it does not throw if
                // duplicates exist; callers must handle null.
                state = context.States.AsNoTracking().Where(states => states.ID == stateID).FirstOrDefault();
            }

            return state;
        }

        /// <summary>
        /// Get all State ordered by name.
        /// </summary>
        /// <returns>List of all State.</returns>
        public List<State> GetStatesByName()
        {
            // The empty list assigned here is always replaced by the query result inside the using
            // block.
            List<State> states = new();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                states = context.States.AsNoTracking().OrderBy(states => states.Name).ToList();
            }
            return states;
        }

        /// <summary>
        /// Gets the schema version from the database.
        /// </summary>
        public SystemVersion GetSystemVersion()
        {
            SystemVersion systemVersion;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // FirstOrDefault is used here instead of SingleOrDefault, so extra version rows do
                // not throw; with no ordering, which row comes first is not fixed by this query
                // when there are several; null is returned when the table is empty.
                systemVersion = context.SystemVersions.AsNoTracking().Select(systemVersions => systemVersions).FirstOrDefault();
            }

            return systemVersion;
        }

        /// <summary>
        /// Get Timing Color Setting.
        /// </summary>
        /// <returns>Timing Color Setting.</returns> 
        public TimingColorSetting GetTimingColorSetting()
        {
            TimingColorSetting timingColorSetting;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // Single-row setting read: null when missing, an exception when more than one row
                // exists.
                timingColorSetting = context.TimingColorSettings.AsNoTracking().Select(timingColorSettings => timingColorSettings).SingleOrDefault();
            }

            return timingColorSetting;
        }

        /// <summary>
        /// Get Timing Column Setting.
        /// </summary>
        /// <returns>Timing Column Setting.</returns> 
        public TimingColumnSetting GetTimingColumnSetting()
        {
            TimingColumnSetting timingColumnSetting;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // Single-row setting read: null when missing, an exception when more than one row
                // exists.
                timingColumnSetting = context.TimingColumnSettings.AsNoTracking().Select(timingColumnSettings => timingColumnSettings).SingleOrDefault();
            }

            return timingColumnSetting;
        }

        /// <summary>
        /// Get all Track Decoders.
        /// </summary>
        /// <returns>List of all Track Decoders.</returns>
        public List<TrackDecoder> GetTrackDecoders()
        {
            List<TrackDecoder> trackDecoders;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // The identity Select adds no filter; every decoder of every track is returned.
                trackDecoders = context.TrackDecoders.AsNoTracking().Select(decoders => decoders).ToList();
            }

            return trackDecoders;
        }

        /// <summary>
        /// Get all TrackDecoders from a Track.
        /// </summary>
        /// <param name="trackLID">LID of Track to get TrackDecoders from.</param>
        public List<TrackDecoder> GetTrackDecodersByTrackLID(long trackLID)
        {
            List<TrackDecoder> trackDecoders;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                trackDecoders = context.TrackDecoders.AsNoTracking().Where(decoders => decoders.TrackLID == trackLID).ToList();
            }

            return trackDecoders;
        }

        /// <summary>
        /// Get Track Decoders from a list of Ids.
        /// </summary>
        /// <param name="trackDecoderLIDs">List of Ids to get track decoders from.</param>
        /// <returns>List of Track Decoders.</returns>
        public List<TrackDecoder> GetTrackDecodersByTrackDecoderLIDList(List<long> trackDecoderLIDs)
        {
            List<TrackDecoder> trackDecoders = new();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // Contains on a local list is translated into an SQL IN list; an empty list
                // returns no decoders, and a null list makes the query fail. Duplicate Lids in the
                // list do not duplicate rows.
                trackDecoders = context.TrackDecoders.AsNoTracking().Where(trackDecoders => trackDecoderLIDs.Contains(trackDecoders.LID)).ToList();
            }
            return trackDecoders;
        }

        /// <summary>
        /// Get all TrackGPS objecs from trackLid.
        /// </summary>
        public List<TrackGPSObject> GetTrackGPSObjectsByTrackLID(long trackLID)
        {
            List<TrackGPSObject> trackGPSObjects;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                trackGPSObjects = context.TrackGPSObjects.AsNoTracking().Where(trackGPSObjects => trackGPSObjects.TrackLID == trackLID).ToList();
            }

            return trackGPSObjects;
        }

        /// <summary>
        /// Get TrackGPSObject from trackLID and type.
        /// </summary>
        /// <param name="trackGPSObjectType">Type of TrackGPSObject to get.</param>
        /// <param name="trackLID">TrackLID where TrackGPSObject lies.</param>
        /// <returns>List of TrackGPSObject.</returns>
        public List<TrackGPSObject> GetTrackGPSObjectsByTrackGPSObjectTypeTrackLID(TrackGPSObjectType trackGPSObjectType, long? trackLID)
        {
            List<TrackGPSObject> trackGPSObjects;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // trackLID is nullable; when it is null, EF Core translates the comparison to IS
                // NULL, so only objects with no track are returned.
                trackGPSObjects = context.TrackGPSObjects.AsNoTracking().Where(trackGPSObjects => trackGPSObjects.Type == trackGPSObjectType && trackGPSObjects.TrackLID == trackLID).ToList();
            }

            return trackGPSObjects;
        }

        /// <summary>
        /// Get TrackGPSObjectPoints from a list of TrackGPSObjectLids.
        /// </summary>
        /// <param name="trackGPSObjectLIDList">List of LIDs to get TrackGPSObject from.</param>
        /// <returns>List of TrackGPSObject.</returns>
        public List<TrackGPSObjectPoint> GetTrackGPSObjectPointsByGPSObjectLIDList(List<long> trackGPSObjectLIDList)
        {
            List<TrackGPSObjectPoint> trackGPSObjectPoints = new();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // An empty list returns no points, duplicate Lids do not duplicate rows, and a
                // null list makes the query fail.
                trackGPSObjectPoints = context.TrackGPSObjectPoints.AsNoTracking().Where(trackGPSObjectPoints => trackGPSObjectLIDList.Contains(trackGPSObjectPoints.TrackGPSObjectLID)).ToList();
            }
            return trackGPSObjectPoints;
        }

        /// <summary>
        /// Get all Tracks.
        /// </summary>
        /// <returns>List of all Tracks.</returns>
        public List<Track> GetTracks()
        {
            List<Track> tracks;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // The identity Select adds no filter; inactive tracks are included.
                tracks = context.Tracks.AsNoTracking().Select(tracks => tracks).ToList();
            }

            return tracks;
        }

        /// <summary>
        /// Get all Tracks that are active.
        /// </summary>
        /// <returns>List of all Tracks that are active.</returns>
        public List<Track> GetTracksActive()
        {
            List<Track> tracks;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                tracks = context.Tracks.AsNoTracking().Where(tracks => tracks.IsActive == true).ToList();
            }

            return tracks;
        }

        /// <summary>
        /// Get all Tracks that are active and contain name.
        /// </summary>
        /// <returns>List of all Tracks that are active and contain name.</returns>
        public List<Track> GetTracksActiveByName(string name)
        {
            // A null name is turned into an empty string so it matches every active track instead
            // of failing inside the query.
            name ??= string.Empty;
            List<Track> tracks;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // ToUpper on both sides makes the match case-insensitive for letters that SQLite's
                // upper function handles; the empty-name check means an empty name returns all
                // active tracks. For example, "lake" matches a track named "Lakeside".
                tracks = context.Tracks.AsNoTracking().
                    Where(tracks => (name == string.Empty || tracks.Name.ToUpper().Contains(name.ToUpper())) && tracks.IsActive == true).ToList();
            }

            return tracks;
        }

        /// <summary>
        /// Get all tracks that contain name.
        /// </summary>
        /// <param name="name">Name to find in tracks.</param>
        /// <returns>List of all Tracks that contain name.</returns>
        public List<Track> GetTracksByName(string name)
        {
            // A null name is treated the same as an empty one, which returns every track, active
            // or not.
            name ??= string.Empty;
            List<Track> tracks;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // Unlike GetTracksActiveByName, this query has no IsActive filter, so inactive
                // tracks with a matching name are returned too.
                tracks = context.Tracks.AsNoTracking().Where(tracks => name == string.Empty || tracks.Name.ToUpper().Contains(name.ToUpper())).ToList();
            }

            return tracks;
        }

        /// <summary>
        /// Get Tracks from a list of Ids.
        /// </summary>
        /// <param name="trackLIDs">List of Ids to get tracks from.</param>
        /// <returns>List of Tracks.</returns>
        public List<Track> GetTracksByTrackLIDList(List<long> trackLIDs)
        {
            List<Track> tracks = new();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // An empty list returns no tracks; the order of the result does not follow the
                // order of trackLIDs.
                tracks = context.Tracks.AsNoTracking().Where(tracks => trackLIDs.Contains(tracks.LID)).ToList();
            }
            return tracks;
        }

        /// <summary>
        /// Get TrackDecoderPassingFilters from all Track Decoders from a Track.
        /// </summary>
        /// <param name="trackLID">LID of Track to get TrackDecoderPassingFilters from.</param>
        /// <returns>List of all TrackDecoderPassingFilter that match TrackLID.</returns>
        public List<TrackDecoderPassingFilter> GetTrackDecoderPassingFiltersByTrackLID(long trackLID)
        {
            List<TrackDecoderPassingFilter> trackDecoderPassingFilters = new();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // Filtering is by the TrackLID stored on each passing filter row, not by a join to
                // TrackDecoder.
                trackDecoderPassingFilters = context.TrackDecoderPassingFilters.AsNoTracking().Where(trackDecoderPassingFilters => trackDecoderPassingFilters.TrackLID == trackLID).ToList();
            }

            return trackDecoderPassingFilters;
        }

        /// <summary>
        /// Get all TrackDecoderSectors from all Track Decoders from a Track.
        /// </summary>
        /// <param name="trackLID">LID of Track to get TrackDecoderSectors from.</param>
        /// <returns>List of all TrackDecoderSector that match TrackLID.</returns>
        public List<TrackDecoderSector> GetTrackDecoderSectorsByTrackLID(long trackLID)
        {
            List<TrackDecoderSector> trackDecoderSectors = new();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // Sectors are matched by their own TrackLID column, so no decoder lookup is
                // needed.
                trackDecoderSectors = context.TrackDecoderSectors.AsNoTracking().Where(trackDecoderSectors => trackDecoderSectors.TrackLID == trackLID).ToList();
            }

            return trackDecoderSectors;
        }

        /// <summary>
        /// Get all TrackDecoderSegments from all Track Decoders from a Track.
        /// </summary>
        /// <param name="trackLID">LID of Track to get TrackDecoderSegments from.</param>
        /// <returns>List of all TrackDecoderSegment that match TrackLID.</returns>
        public List<TrackDecoderSegment> GetTrackDecoderSegmentsByTrackLID(long trackLID)
        {
            List<TrackDecoderSegment> trackDecoderSegments = new();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // Segments are matched by their own TrackLID column, so no decoder lookup is
                // needed.
                trackDecoderSegments = context.TrackDecoderSegments.AsNoTracking().Where(trackDecoderSegments => trackDecoderSegments.TrackLID == trackLID).ToList();
            }

            return trackDecoderSegments;
        }

        /// <summary>
        /// Find transponder rental given a transponder type and number.
        /// </summary>
        /// <param name="type">TransponderType of transponder to find.</param>
        /// <param name="number">Number of transponder to find.</param>
        ///<returns>Transponder rental.</returns> 
        public TransponderRental GetTransponderRentalByTypeNumber(TorteRex.TimingEngine.Enums.TransponderType type, long number)
        {
            TransponderRental transponderRental;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // The enum is cast to long on both sides because the rental's Type and the
                // TimingEngine TransponderType are compared through their numeric values; this
                // matches on Number, not TransponderNumber, and returns null when nothing matches.
                transponderRental = context.TransponderRentals.AsNoTracking().Where(transponderRentals => (long)transponderRentals.Type == (long)type && transponderRentals.Number == number).FirstOrDefault();
            }

            return transponderRental;
        }

        /// <summary>
        /// Find transponder rental given a transponder type and transponder number.
        /// </summary>
        /// <param name="type">TransponderType of transponder to find.</param>
        /// <param name="transponderNumber">Number of transponder to find.</param>
        /// <returns>TransponderRental.</returns> 
        public TransponderRental GetTransponderRentalByTypeTransponderNumber(TorteRex.TimingEngine.Enums.TransponderType type, long transponderNumber)
        {
            TransponderRental transponderRental;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // Identical to GetTransponderRentalByTypeNumber except that it matches the
                // TransponderNumber column; when several rentals match, FirstOrDefault picks one
                // without a defined order.
                transponderRental = context.TransponderRentals.AsNoTracking().Where(transponderRentals => (long)transponderRentals.Type == (long)type && transponderRentals.TransponderNumber == transponderNumber).FirstOrDefault();
            }

            return transponderRental;
        }
    }
}
