/*
 * A request holding one driver name string, which starts empty rather than null.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class LocalDriverByNameRequest
{
    public string DriverName { get; set; } = "";
}
