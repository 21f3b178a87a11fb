/*
 * Request carrying one long end time counted in microseconds UTC.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildForceRaceFinishRequest
    {
        public long EndMicrosecondsUTC { get; set; }
    }
}
