/*
 * Plain record pairing a long ID with a Name string.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class DriverOnlineRegistrationGlobalManufacturer
    {
        public long ID { get; set; }
        public string Name { get; set; }
    }
}
