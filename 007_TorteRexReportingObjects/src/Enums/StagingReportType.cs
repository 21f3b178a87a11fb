/*
 * Staging layouts stored as long and numbered 1 to 5; 0 has no name.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum StagingReportType : long
    {
        Condensed = 1,
        SingleGrid = 2,
        RealTime = 3,
        TextOnly,
        CarNumberVideoFrequency
    }
}
