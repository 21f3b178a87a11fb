/*
 * Request naming one driver by a long DriverLID and nothing else.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class DriverOnlineRegistrationRequest
    {
        public long DriverLID { get; set; }
    }
}
