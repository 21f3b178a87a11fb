/*
 * Long-backed driver display choices numbered 1 to 10 with no aliases, and zero names none.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum DriverDisplayType : long
    {
        Driver = 1,
        Pilot = 2,
        Rider = 3,
        Bib = 4,
        BikeNumber = 5,
        CarNumber = 6,
        DriverAbbreviation = 7,
        DriverName = 8,
        PilotNumber = 9,
        Transponder = 10,
    }
}
