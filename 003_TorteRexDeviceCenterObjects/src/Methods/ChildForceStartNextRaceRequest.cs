/*
 * Same shape as ChildForceRaceStartRequest: a single long start time in microseconds UTC.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildForceStartNextRaceRequest
    {
        public long StartMicrosecondsUTC { get; set; }
    }
}
