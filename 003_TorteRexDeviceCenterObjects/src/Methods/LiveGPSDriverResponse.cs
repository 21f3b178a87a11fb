/*
 * Response holding a list of LiveGPSDriver records, null unless assigned.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LiveGPSDriverResponse : MethodResponseBase
    {
        public List<LiveGPSDriver> LiveGPSDrivers { get; set; }
    }
}
