/*
 * Request carrying one long start time counted in microseconds UTC.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildForceRaceStartRequest
    {
        public long StartMicrosecondsUTC { get; set; }
    }
}
