/*
 * Records who took the lead, on which lap and at what elapsed time, as settable properties only.
 */
using System;

namespace TorteRex.DeviceCenter.MultiLoopTiming.Module.Data
{
    public class NewLeaderInformation
    {
        public String Number { get; set; }
        public long UniqueIdentifier { get; set; }
        public long LapNumber { get; set; }
        public long ElapsedTimeMilliseconds { get; set; }
    }
}
