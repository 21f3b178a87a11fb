/*
 * A request that names one race entry by its RaceEntryLID key.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class ManualPassingRequest
{
    public long RaceEntryLID { get; set; }
}
