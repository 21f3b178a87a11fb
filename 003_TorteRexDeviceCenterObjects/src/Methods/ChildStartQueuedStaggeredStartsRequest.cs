/*
 * Request listing race entries by their LIDs plus one shared microsecond UTC timestamp.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildStartQueuedStaggeredStartsRequest
    {
        public List<long> RaceEntryLIDs { get; set; }
        public long MicrosecondsUTC { get; set; }
    }
}
