/*
 * A request holding a required transponder number and an optional car ID.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class LocalDriverByTransponderRequest
{
    public long TransponderNumber { get; set; }
    public long? CarID { get; set; }
}
