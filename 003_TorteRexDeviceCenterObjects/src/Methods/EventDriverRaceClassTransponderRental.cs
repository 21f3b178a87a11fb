/*
 * Record of one transponder rental for an event, driver and race class: class display fields,
 * transponder type, rental color and number, the transponder number, and in-use, paid and returned
 * state.
 */
using TorteRex.TimingEngine.Enums;
using System;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class EventDriverRaceClassTransponderRental
    {
        public long EventLID { get; set; }
        public long DriverLID { get; set; }
        public long RaceClassLID { get; set; }
        public string RaceClassColor { get; set; }
        public string RaceClassName { get; set; }
        public TransponderType Type { get; set; }
        /// <summary>
        /// Typed as the TransponderRentalColor enum, whereas
        /// ChildSetTransponderToLiveRaceEntryRequest uses RackColor and
        /// DriverOnlineRegistrationRaceClass uses a string.
        /// </summary>
        public TransponderRentalColor Color { get; set; }
        public long Number { get; set; }
        public long TransponderNumber { get; set; }
        public bool InUse { get; set; }
        public bool IsPaid { get; set; }
        public bool IsReturned { get; set; }
        /// <summary>
        /// Nullable, so a rental that has not been returned can carry no time.
        /// </summary>
        public DateTime? ReturnedDateTime { get; set; }
    }
}
