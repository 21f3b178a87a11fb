/*
 * Request giving a DateTime range and an optional DriverLID that may be null.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class EventByDateRangeDriverRequest
    {
        public DateTime FromDateTime { get; set; }
        public DateTime ToDateTime { get; set; }
        public long? DriverLID { get; set; }
    }
}
