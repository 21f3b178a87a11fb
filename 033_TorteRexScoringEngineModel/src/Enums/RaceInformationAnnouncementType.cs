/*
 * Long-backed announcement choices with base values 1 to 3, where the remaining four names alias 1
 * or 2.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum RaceInformationAnnouncementType : long
    {
        RaceNumberClassNameHeatNumber = 1,
        RaceNumber = 2,
        Marshals = 3,
        RaceNumberAndDivisionName = RaceNumberClassNameHeatNumber,
        RaceNumberOnly = RaceNumber,
        RaceOrderNumberOnly = RaceNumber,
        RaceOrderNumber_RaceNameGenerated = RaceNumberClassNameHeatNumber,
    }
}
