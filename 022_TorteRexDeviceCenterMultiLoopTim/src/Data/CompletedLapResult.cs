/*
 * Holds one lap result as a flat set of auto-properties with no logic, validation or links between
 * them, so any consistency among its counts, times and status strings is up to whoever fills it.
 */
using System;

using TorteRex.DeviceCenter.Objects;
using TorteRex.DeviceCenter.Objects.Interfaces;

namespace TorteRex.DeviceCenter.MultiLoopTiming.Module.Data
{
    /// <summary>
    /// Numeric properties left unset stay 0 and strings stay null, so a 0 cannot be told apart from
    /// a value that was never supplied.
    /// </summary>
    public class CompletedLapResult
    {
        public long ResultID { get; set; }
        public long LapNumber { get; set; }
        public long Rank { get; set; }
        public String CompetitorNumber { get; set; }
        public long UniqueIdentifier { get; set; }
        public long CompletedLaps { get; set; }
        public long ElapsedTimeMilliseconds { get; set; }
        /// <summary>
        /// Times are plain long values with no unit conversion here, so readers must use the unit
        /// the producer wrote.
        /// </summary>
        public long LastLapTime { get; set; }
        public String LapStatus { get; set; }
        public long FastestLapTime { get; set; }
        public long FastestLap { get; set; }
        public long TimeBehindLeader { get; set; }
        public long LapsBehindLeader { get; set; }
        public long TimeBehindPreceding { get; set; }
        public long LapsBehindPreceding { get; set; }
        public long OverallRank { get; set; }
        public long OverallBestLapTime { get; set; }
        public String CurrentStatus { get; set; }
        public String TrackStatus { get; set; }
        public long PitStopCount { get; set; }
        public long LastPittedLap { get; set; }
        public long StartPosition { get; set; }
        public long LapsLed { get; set; }
    }
}
