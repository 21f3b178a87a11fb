/*
 * Long-backed choices for announcing race order: base values 1 to 4 plus Long at 7, with every
 * other name aliasing one of those four.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum RaceInformationRaceOrderAnnouncedType : long
    {
        CarNumbersAndPhoneticNames = 1,

        TransponderVideoFrequencyAndPhoneticNames = 4,

        // HIDDEN - cannot test
        CarNumbersOnly = 2,
        PhoneticNamesOnly = 3,
        Driver = PhoneticNamesOnly,
        DriverName = PhoneticNamesOnly,
        Long = 7,
        TransponderLapNumberDriver = TransponderVideoFrequencyAndPhoneticNames,
        VehicleNumber = CarNumbersOnly,
        VehicleNumber_DriverName = CarNumbersAndPhoneticNames,
        /// <summary>
        /// Names such as this one add no new value; each converts to the number of its target, here
        /// 4.
        /// </summary>
        VehicleNumber_FPVFrequency_TransceiverFrequencyIdentifier_DriverName = TransponderVideoFrequencyAndPhoneticNames,
        VehicleTypeLapNumber = CarNumbersOnly,
        VehicleTypeLapNumberDriver = CarNumbersAndPhoneticNames,
    }
}
