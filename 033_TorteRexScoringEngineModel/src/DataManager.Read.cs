using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using TorteRex.DeviceCenter.LorreFen.Objects;
using TorteRex.Logging;
using TorteRex.Reporting.Objects;
using TorteRex.ScoringEngine.Model.Enums;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// Gets the race speed trap.
        /// </summary>
        /// <param name="raceSpeedTrapLID">The race speed trap LID.</param>
        /// <returns></returns>
        public RaceSpeedTrap GetRaceSpeedTrap(long raceSpeedTrapLID)
        {
            RaceSpeedTrap returnValue;

            // Each lookup opens its own context and disposes it before returning, so these getters
            // cannot take part in a caller's transaction.
            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // AsNoTracking plus disposing the context right away means the result is a
                // detached snapshot. Navigation properties are not loaded, and edits need a fresh
                // context to be saved. FirstOrDefault returns null when no row has this LID, so
                // callers must handle null.
                returnValue = dbContext.RaceSpeedTraps.AsNoTracking().Where(raceSpeedTraps => raceSpeedTraps.LID == raceSpeedTrapLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the race split setting.
        /// </summary>
        /// <returns></returns>
        public RaceSplitSetting GetRaceSplitSetting(long raceSplitSettingLID)
        {
            RaceSplitSetting returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is detached and untracked, and it is null if no split setting has
                // this LID.
                returnValue = dbContext.RaceSplitSettings.AsNoTracking().Where(raceSplitSettings => raceSplitSettings.LID == raceSplitSettingLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the race entry.
        /// </summary>
        /// <param name="raceEntryLID">The race entry LID.</param>
        /// <returns></returns>
        public RaceEntry GetRaceEntry(long raceEntryLID)
        {
            RaceEntry returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is null when no entry has this LID. If more than one row matched, the
                // first one returned would be used without error.
                returnValue = dbContext.RaceEntries.AsNoTracking().Where(raceEntries => raceEntries.LID == raceEntryLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the round.
        /// </summary>
        /// <param name="roundLID">The round LID.</param>
        /// <returns></returns>
        public Round GetRound(long roundLID)
        {
            Round returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is a detached copy, and it is null when the round does not exist.
                returnValue = dbContext.Rounds.AsNoTracking().Where(rounds => rounds.LID == roundLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the series.
        /// </summary>
        /// <param name="seriesLID">The series LID.</param>
        /// <returns></returns>
        public Series GetSeries(long seriesLID)
        {
            Series returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is null when no series has this LID, and related rows are not loaded.
                returnValue = dbContext.Series.AsNoTracking().Where(series => series.LID == seriesLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the series event.
        /// </summary>
        /// <param name="seriesEventLID">The series event LID.</param>
        /// <returns></returns>
        public SeriesEvent GetSeriesEvent(long seriesEventLID)
        {
            SeriesEvent returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is a detached snapshot, and it is null if no series event matches.
                returnValue = dbContext.SeriesEvents.AsNoTracking().Where(seriesEvent => seriesEvent.LID == seriesEventLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the series event result.
        /// </summary>
        /// <param name="seriesEventResultLID">The series event result LID.</param>
        /// <returns></returns>
        public SeriesEventResult GetSeriesEventResult(long seriesEventResultLID)
        {
            SeriesEventResult returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is null when no series event result has this LID.
                returnValue = dbContext.SeriesEventResults.AsNoTracking().Where(seriesEventResult => seriesEventResult.LID == seriesEventResultLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the series event round result.
        /// </summary>
        /// <param name="seriesEventRoundResultLID">The series event round result LID.</param>
        /// <returns></returns>
        public SeriesEventRoundResult GetSeriesEventRoundResult(long seriesEventRoundResultLID)
        {
            SeriesEventRoundResult returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is null when no round result has this LID, and it is not tracked.
                returnValue = dbContext.SeriesEventRoundResults.AsNoTracking().Where(seriesEventRoundResult => seriesEventRoundResult.LID == seriesEventRoundResultLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the series result.
        /// </summary>
        /// <param name="seriesResultLID">The series result LID.</param>
        /// <returns></returns>
        public SeriesResult GetSeriesResult(long seriesResultLID)
        {
            SeriesResult returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is null when no series result matches.
                returnValue = dbContext.SeriesResults.AsNoTracking().Where(seriesResult => seriesResult.LID == seriesResultLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the track.
        /// </summary>
        /// <param name="trackLID">The track LID.</param>
        /// <returns></returns>
        public Track GetTrack(long trackLID)
        {
            Track returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is a detached track. Its decoders and other related rows are not
                // loaded, and it is null when not found.
                returnValue = dbContext.Tracks.AsNoTracking().Where(tracks => tracks.LID == trackLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the track decoder.
        /// </summary>
        /// <param name="trackDecoderLID">The track decoder LID.</param>
        /// <returns></returns>
        public TrackDecoder GetTrackDecoder(long trackDecoderLID)
        {
            TrackDecoder returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // SingleOrDefault is used here, unlike most lookups in this file. It returns null
                // when no row matches and throws InvalidOperationException if more than one
                // decoder has this LID, so duplicate LIDs surface as an error instead of an
                // arbitrary pick.
                returnValue = dbContext.TrackDecoders.AsNoTracking().Where(trackDecoders => trackDecoders.LID == trackDecoderLID).SingleOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the track decoder passing filter.
        /// </summary>
        /// <param name="trackDecoderPassingFilterLID">The track decoder passing filter LID.</param>
        /// <returns></returns>
        public TrackDecoderPassingFilter GetTrackDecoderPassingFilter(long trackDecoderPassingFilterLID)
        {
            TrackDecoderPassingFilter returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is null when no passing filter has this LID.
                returnValue = dbContext.TrackDecoderPassingFilters.AsNoTracking().Where(trackDecoderPassingFilters => trackDecoderPassingFilters.LID == trackDecoderPassingFilterLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the track decoder sector.
        /// </summary>
        /// <param name="trackDecoderSectorLID">The track decoder sector LID.</param>
        /// <returns></returns>
        public TrackDecoderSector GetTrackDecoderSector(long trackDecoderSectorLID)
        {
            TrackDecoderSector returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is null when no sector has this LID.
                returnValue = dbContext.TrackDecoderSectors.AsNoTracking().Where(trackDecoderSector => trackDecoderSector.LID == trackDecoderSectorLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the track decoder segment.
        /// </summary>
        /// <param name="trackDecoderSegmentLID">The track decoder segment LID.</param>
        /// <returns></returns>
        public TrackDecoderSegment GetTrackDecoderSegment(long trackDecoderSegmentLID)
        {
            TrackDecoderSegment returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is null when no segment has this LID.
                returnValue = dbContext.TrackDecoderSegments.AsNoTracking().Where(trackDecoderSegments => trackDecoderSegments.LID == trackDecoderSegmentLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the track GPS object.
        /// </summary>
        /// <param name="trackGPSObjectLID">The track GPS object LID.</param>
        /// <returns></returns>
        public TrackGPSObject GetTrackGPSObject(long trackGPSObjectLID)
        {
            TrackGPSObject returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // SingleOrDefault returns null when nothing matches and throws if more than one
                // GPS object shares this LID.
                returnValue = dbContext.TrackGPSObjects.AsNoTracking().Where(trackGPSObjects => trackGPSObjects.LID == trackGPSObjectLID).SingleOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the track GPS object point.
        /// </summary>
        /// <param name="trackGPSObjectPointLID">The track GPS object point LID.</param>
        /// <returns></returns>
        public TrackGPSObjectPoint GetTrackGPSObjectPoint(long trackGPSObjectPointLID)
        {
            TrackGPSObjectPoint returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // SingleOrDefault returns null when nothing matches and throws if more than one
                // GPS object point shares this LID.
                returnValue = dbContext.TrackGPSObjectPoints.AsNoTracking().Where(trackGPSObjectPoints => trackGPSObjectPoints.LID == trackGPSObjectPointLID).SingleOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the transponder rental.
        /// </summary>
        /// <param name="transponderRentalLID">The transponder rental LID.</param>
        /// <returns></returns>
        public TransponderRental GetTransponderRental(long transponderRentalLID)
        {
            TransponderRental returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // The result is a detached rental record, and it is null when none matches.
                returnValue = dbContext.TransponderRentals.AsNoTracking().Where(transponderRentals => transponderRentals.LID == transponderRentalLID).FirstOrDefault();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the workstation.
        /// </summary>
        /// <param name="workstationID">The workstation ID.</param>
        /// <returns></returns>
        public Workstation GetWorkstation(long workstationID)
        {
            Workstation returnValue;

            using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                // This lookup matches on ID rather than LID, unlike the other getters in this
                // file.
                returnValue = dbContext.Workstations.AsNoTracking().Where(workstations => workstations.ID == workstationID).FirstOrDefault();
            }
            return returnValue;
        }
    }
}
