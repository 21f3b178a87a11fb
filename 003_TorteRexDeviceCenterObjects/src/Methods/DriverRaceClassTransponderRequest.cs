/*
 * Request naming a driver by DriverLID, with an IsForCurrentEventOnly flag.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class DriverRaceClassTransponderRequest
    {
        public long DriverLID { get; set; }
        public bool IsForCurrentEventOnly { get; set; }
    }
}
