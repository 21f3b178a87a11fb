/*
 * Request carrying a FlagType with two long microsecond UTC timestamps, one prior and one new, so
 * the receiver can tell which time to change.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildForceFlagChangeRequest
    {
        public FlagType FlagType { get; set; }
        public long PriorMicrosecondsUTC { get; set; }
        public long MicrosecondsUTC { get; set; }
    }
}
