/*
 * Describes one crossing as a mutable record of identifiers, location labels, elapsed time and
 * status strings, with no behaviour of its own.
 */
using System;

using TorteRex.DeviceCenter.Objects;
using TorteRex.DeviceCenter.Objects.Interfaces;

namespace TorteRex.DeviceCenter.MultiLoopTiming.Module.Data
{
        public class LineCrossingMessage
        {
            public long PassingNumber { get; set; }
            public String CompetitorNumber { get; set; }
            public long UniqueIdentifier { get; set; }
            public String Timeline { get; set; }
            public String Source { get; set; }
            public long ElapsedTimeMilliseconds { get; set; }
            public String TrackStatus { get; set; }
            /// <summary>
            /// Defaults to null like every string here, and nothing checks it against TrackStatus.
            /// </summary>
            public String CrossingStatus { get; set; }
        }
}
