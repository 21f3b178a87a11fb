/*
 * Request pairing a FlagType with one long microsecond UTC timestamp, the same shape as
 * ChildForceFlagAddRequest.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildForceFlagRemoveRequest
    {
        public FlagType FlagType { get; set; }
        public long MicrosecondsUTC { get; set; }
    }
}
