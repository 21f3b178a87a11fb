/*
 * A request holding the key of a race in LastRaceLID.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceEntryByRacePriorRequest
{
    public long LastRaceLID { get; set; }
}
