/*
 * Request pairing a RaceEntryLID with an IsBumpUp flag for that entry.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildSetBumpUpToRaceEntryRequest
    {
        public long RaceEntryLID { get; set; }
        public bool IsBumpUp { get; set; }
    }
}
