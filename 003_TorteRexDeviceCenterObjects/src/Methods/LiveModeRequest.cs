/*
 * Request setting an IsLive flag with an optional DriverLID filter.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LiveModeRequest
    {
        public bool IsLive { get; set; }
        public long? LiveDriverLIDFilter { get; set; }
    }
}
