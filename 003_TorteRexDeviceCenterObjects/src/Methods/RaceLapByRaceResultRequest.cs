/*
 * A request that names one race result by its RaceResultLID key.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceLapByRaceResultRequest
{
    public long RaceResultLID { get; set; }
}
