/*
 * Request binding a transponder, given by type, number and CarID, to the race entry named by
 * RaceEntryLID, with optional rental details beside an IsTransponderRental flag.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildSetTransponderToLiveRaceEntryRequest
    {
        public long RaceEntryLID { get; set; }
        public TransponderType TransponderType { get; set; }
        public long TransponderNumber { get; set; }
        public long CarID { get; set; }
        public bool IsTransponderRental { get; set; }
        /// <summary>
        /// Nullable, like the rental number below, so both can be left unset when no rental
        /// applies.
        /// </summary>
        public RackColor? TransponderRentalColor { get; set; }
        public long? TransponderRentalNumber { get; set; }
    }
}
