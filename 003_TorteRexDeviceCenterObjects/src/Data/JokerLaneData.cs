/*
 * Records one joker lane pass as the lane number, the lap it happened on and a local time stamp.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.Data
{
    public class JokerLaneData
    {
        public long JokerLaneNumber { get; set; }

        public long LapNumber { get; set; }
        
        public DateTime DateTimeLocal { get; set; }
    }
}
