/*
 * Practice report sort orders 1 to 6: PracticeList's five lap measures plus order added.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum PracticeReportSortType
    {
        FastestLap = 1,
        Top2Consecutive = 2,
        Top3Consecutive = 3,
        Top5Average = 4,
        AverageLap = 5,
        ByOrderAddedAscending = 6
    }
}
