/*
 * Record filter with only two values, all results as 0 and staggered starts as 1; the other four
 * names are aliases of these.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum RecordFilterType
    {
        AllResults,
        OnlyStaggeredStartResults,
        All = AllResults,
        AllStartTimes = AllResults,
        StaggeredStartsOnly = OnlyStaggeredStartResults,
        UseOnlyStaggeredStarts = OnlyStaggeredStartResults
    }
}
