/*
 * Request identifying one race entry by its long RaceEntryLID and nothing more.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildRemoveTransponderFromLiveRaceEntryRequest
    {
        public long RaceEntryLID { get; set; }
    }
}
