/*
 * Record for one race class within a driver's online registration, combining class identity and
 * display fields, registration status flags, free-text registration details, a manufacturer and
 * contingency enrollments, and optional transponder and rental data.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class DriverOnlineRegistrationRaceClass
    {
        public long EventRaceClassSettingOrderNumber { get; set; }
        public long RaceClassLID { get; set; }
        public string RaceClassColor { get; set; }
        public string RaceClassName { get; set; }
        public bool IsAlternate { get; set; }
        public bool IsRegistered { get; set; }
        public bool IsLate { get; set; }
        public bool IsPaid { get; set; }
        public string RegistrationNumber { get; set; }
        public string FrameNumber { get; set; }
        public string AdditionalInfo { get; set; }
        public string PermanentNumber { get; set; }
        /// <summary>
        /// Nullable long, the same type as DriverOnlineRegistrationGlobalManufacturer.ID; null
        /// leaves it unset.
        /// </summary>
        public long? GlobalManufacturerID { get; set; }
        /// <summary>
        /// Array of longs with no initializer, so it is null unless assigned; its element type
        /// matches DriverOnlineRegistrationContingencyProgram.ID.
        /// </summary>
        public long[] ContingencyEnrollments { get; set; }
        /// <summary>
        /// Held as a string here, while ChildSetTransponderToLiveRaceEntryRequest types its rental
        /// color as the RackColor enum.
        /// </summary>
        public string TransponderRentalColor { get; set; }
        public long? TransponderRentalNumber { get; set; }
        public long? TransponderNumber { get; set; }
        public long? CarID { get; set; }
    }
}
