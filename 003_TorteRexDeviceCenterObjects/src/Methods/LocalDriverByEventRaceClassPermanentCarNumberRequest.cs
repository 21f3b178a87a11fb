/*
 * A request holding event and race class keys plus a permanent car number string that starts
 * empty.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class LocalDriverByEventRaceClassPermanentCarNumberRequest
{
    public long EventLID { get; set; }
    public long RaceClassLID { get; set; }
    public string PermanentCarNumber { get; set; } = "";
}
