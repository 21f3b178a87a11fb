namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum RaceInformationRaceOrderAnnouncedType : long
    {
        /// <summary>
        /// Numbers are not in listed order; keep them stable.
        /// </summary>
        CarNumbersAndPhoneticNames = 1,

        TransponderVideoFrequencyAndPhoneticNames = 4,

        // HIDDEN - cannot test
        CarNumbersOnly = 2,
        PhoneticNamesOnly = 3,
        Driver = 5,
        DriverName = 6,
        Long = 7,
        TransponderLapNumberDriver = 8,
        VehicleNumber = 9,
        VehicleNumber_DriverName = 10,
        VehicleNumber_FPVFrequency_TransceiverFrequencyIdentifier_DriverName = 11,
        VehicleTypeLapNumber = 12,
        VehicleTypeLapNumberDriver = 13,
    }
}
