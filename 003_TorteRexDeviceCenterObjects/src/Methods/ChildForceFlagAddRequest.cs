/*
 * Request holding a FlagType and a single long timestamp counted in microseconds UTC.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildForceFlagAddRequest
    {
        public FlagType FlagType { get; set; }
        public long MicrosecondsUTC { get; set; }
    }
}
