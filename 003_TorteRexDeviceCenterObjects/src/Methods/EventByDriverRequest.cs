/*
 * Request with a required DriverLID and a from-to DateTime range.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class EventByDriverRequest
    {
        public long DriverLID { get; set; }
        public DateTime FromDateTime { get; set; }
        public DateTime ToDateTime { get; set; }
    }
}
