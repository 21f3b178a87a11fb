/*
 * A request holding a driver key and an event key.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceEntryByDriverEventRequest
{
    public long DriverLID { get; set; }
    public long EventLID { get; set; }
}
