/*
 * Holds a snapshot of track status and running totals as plain settable properties with no logic.
 */
using System;

namespace TorteRex.DeviceCenter.MultiLoopTiming.Module.Data
{
    public class FlagInformation
    {
        public String TrackStatus { get; set; }
        public long LapNumber { get; set; }
        public long ElapsedGreenTimeMilliseconds { get; set; }
        public long ElapsedGreenLaps { get; set; }
        public long ElapsedYellowTimeMilliseconds { get; set; }
        public long ElapsedYellowLaps { get; set; }
        public long ElapsedRedTimeMilliseconds { get; set; }
        public long NumberOfYellows { get; set; }
        public String CarNumberOfCurrentLeader { get; set; }
        /// <summary>
        /// Stored as a string rather than a number, so any parsing or formatting of the value is
        /// left to the caller.
        /// </summary>
        public String AverageRaceSpeedInMilesPerHour { get; set; }
    }
}
