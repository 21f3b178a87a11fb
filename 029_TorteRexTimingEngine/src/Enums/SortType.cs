/*
 * Sort kinds, numbered 0 to 13 in declaration order; inserting a member mid-list renumbers every
 * member after it.
 */
namespace TorteRex.TimingEngine.Enums
{
    public enum SortType
    {
        Ascending,
        BestTime,
        ByValue,
        Descending,
        HighestNumberIsBest,
        LapTime,
        MaximumPossiblePoints_LargerNumbersAreMorePoints,
        MaximumPossiblePoints_SmallerNumbersAreMorePoints,
        MyLapsOrbits,
        None,
        Position,
        RaceFinish,
        RanksHigherIsBetter,
        RoundPoints
    }
}
