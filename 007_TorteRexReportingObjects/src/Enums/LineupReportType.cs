/*
 * Lineup layouts stored as long and numbered 1 to 7, so a default of 0 matches no member.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum LineupReportType : long
    {
        Condensed = 1,
        SingleGrid = 2,
        Full = 3,
        ShowFull,
        ShowReRunOnly,
        ShowTwoGrids,
        CarNumberVideoFrequency
    }
}
