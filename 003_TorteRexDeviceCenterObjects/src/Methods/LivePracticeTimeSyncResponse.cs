/*
 * Response reporting whether a timer runs, a PracticeTimeSyncState, and a remaining time.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using System;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LivePracticeTimeSyncResponse : MethodResponseBase
    {
        public bool IsTimerRunning { get; set; }
        public PracticeTimeSyncState PracticeTimeSyncState { get; set; }
        /// <summary>
        /// Despite its name it is a TimeSpan, so it holds a full duration rather than a count of
        /// seconds.
        /// </summary>
        public TimeSpan SecondsRemaining { get; set; }
    }
}
