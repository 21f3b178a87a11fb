/*
 * A request holding event and race class keys plus a name that starts empty.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class LocalDriverByEventRaceClassNameRequest
{
    public long EventLID { get; set; }
    public long RaceClassLID { get; set; }
    public string Name { get; set; } = "";
}
