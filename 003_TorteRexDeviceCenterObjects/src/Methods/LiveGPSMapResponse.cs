/*
 * Response wrapping one LiveGPSMap object, null unless the sender assigns it.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LiveGPSMapResponse : MethodResponseBase
    {
        public LiveGPSMap LiveGPSMap { get; set; }
    }
}
