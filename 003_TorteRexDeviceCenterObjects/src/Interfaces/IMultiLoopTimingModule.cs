/*
 * Extends IModule for a multi loop timing feed with a port number and a repeat interval in seconds
 * for each periodic record kind. It adds writable race state values, Queue methods that each take
 * one message's fields as separate arguments, and Update methods that set the entry, run and track
 * details from lists and values.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface IMultiLoopTimingModule
    /// </summary>
    public interface IMultiLoopTimingModule : IModule
    {
        long PortNumber { get; set; }

        /// <summary>
        /// Each *RepeatSeconds value is a whole-second interval stored as a long; the interface
        /// puts no bound on them, so zero or negative values are not excluded here.
        /// </summary>
        long HeartbeatRecordRepeatSeconds { get; set; }

        long CompleteLapResultsRepeatSeconds { get; set; }

        long CompleteSectionsResultsRepeatSeconds { get; set; }

        long FlagInformationRepeatSeconds { get; set; }

        long InvalidLapInformationRepeatSeconds { get; set; }

        long CurrentEntriesInformationRepeatSeconds { get; set; }

        long CurrentRunInformationRepeatSeconds { get; set; }

        long CurrentTrackInformationRepeatSeconds { get; set; }

        long AnnouncementInformationRepeatSeconds { get; set; }

        long VersionInformationRepeatSeconds { get; set; }

        /// <summary>
        /// TrackStatus, ElapsedTimeMilliseconds, LapsToGo and TimeToGoMilliseconds are writable
        /// properties, separate from the trackStatus and elapsed time arguments that several Queue
        /// methods also take.
        /// </summary>
        string TrackStatus { get; set; }

        long ElapsedTimeMilliseconds { get; set; }

        long LapsToGo { get; set; }

        long TimeToGoMilliseconds { get; set; }        

        void QueueHeartbeat(int heartbeatSequenceNumber);

        /// <summary>
        /// Takes twenty-three positional arguments, most of them long, so the compiler cannot catch
        /// two swapped values such as lapNumber and rank; named arguments at call sites guard
        /// against that.
        /// </summary>
        void QueueCompletedLapResults(long resultID, long lapNumber, long rank, string competitorNumber, long uniqueIdentifier, long completedLaps, long elapsedTimeMilliseconds, long lastLapTime, string lapStatus, long fastestLapTime, long fastestLap, long timeBehindLeader, long lapsBehindLeader, long timeBehindPreceding, long lapsBehindPreceding, long overallRank, long overallBestLapTime, string currentStatus, string trackStatus, long pitStopCount, long lastPittedLap, long startPosition, long lapsLed);

        void QueueSectionResults(long passingNumber, string competitorNumber, long uniqueIdentifier, string sectionIdentifier, long elapsedTimeMilliseconds, long lastSectionTime, long lastLap);

        void QueueLineCrossingMessage(long passingNumber, string competitorNumber, long uniqueIdentifier, string timeline, string source, long elapsedTimeMilliseconds, string trackStatus, string crossingStatus);

        void QueueFlagInformation(string trackStatus, long lapNumber, long elapsedGreenTimeMilliseconds, long elapsedGreenLaps, long elapsedYellowTimeMilliseconds, long elapsedYellowLaps, long elapsedRedTimeMilliseconds, long numberOfYellows, string carNumberOfCurrentLeader, string averageRaceSpeedInMilesPerHour);

        /// <summary>
        /// Unlike the other Queue methods it takes no arguments, so whatever it sends cannot come
        /// from the caller.
        /// </summary>
        void QueueInvalidatedLapInformation();

        void QueueNewLeaderInformation(string number, long uniqueIdentifier, long lapNumber, long elapsedTimeMilliseconds);

        void UpdateEntryInformation(List<IEntryInformation> multiLoopTimingEntries);

        void UpdateRunInformation(long runID, string eventName, string runName, string runType);

        /// <summary>
        /// trackLength is a float, while the section lengths in IMultiLoopTimingSection are whole
        /// inches stored as long.
        /// </summary>
        void UpdateTrackInformation(long trackID, string trackName, string venue, float trackLength, List<IMultiLoopTimingSection> multiLoopTimingSections);
    }
}
