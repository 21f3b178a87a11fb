/*
 * A request that names a single race by its RaceLID key.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceEntryByRaceRequest
{
    public long RaceLID { get; set; }
}
