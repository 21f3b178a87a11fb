/*
 * Response holding a list of DriverRaceClassTransponder records, null unless the sender sets it.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class DriverRaceClassTransponderResponse : MethodResponseBase
    {
        public List<DriverRaceClassTransponder> DriverRaceClassTransponders { get; set; }
    }
}
