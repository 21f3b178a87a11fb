/*
 * Long-backed camera switch triggers where Percent and ByPercentageFromAverage alias AverageLap
 * (1), and Sector and BySectorNumber alias SectorNumber (2).
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum CameraSwitchTriggerType : long
    {
        AverageLap = 1,
        SectorNumber = 2,
        ByPercentageFromAverage = AverageLap,
        BySectorNumber = SectorNumber,
        None = 5,
        Percent = AverageLap,
        Sector = SectorNumber,
        Time = 8,
        Unknown = 9,
        XMLTrigger = 10,
    }
}
