/*
 * Response holding a list of Event records, null unless assigned.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class EventByDateRangeDriverResponse : MethodResponseBase
    {
        public List<Event> Events { get; set; }
    }
}
