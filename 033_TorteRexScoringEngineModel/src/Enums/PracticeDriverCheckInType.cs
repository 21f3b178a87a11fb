/*
 * Long-backed practice check-in choices numbered exactly like PracticeDriverAnnouncedEachLapType,
 * member for member, so values line up between the two, with None at 9 rather than 0.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum PracticeDriverCheckInType : long
    {
        PhoneticNameOrUnknown = 1,
        PhoneticNameOrTransponderVideoFrequency = 2,
        TransponderVideoFrequency = 3,
        CarNumber = 4,
        DriverName = PhoneticNameOrUnknown,
        DriverNameOrTransponder = PhoneticNameOrTransponderVideoFrequency,
        DriversName = 7,
        DriversNameAndPilotNumber = 8,
        None = 9,
        Transponder = TransponderVideoFrequency,
        VehicleNumberAndPilotNumber = 11,
    }
}
