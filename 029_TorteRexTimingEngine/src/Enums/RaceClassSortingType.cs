/*
 * Ways to sort or group results by class, numbered from 0 in declaration order; OVERALL is a
 * second name for Overall, so both convert to the same number.
 */
namespace TorteRex.TimingEngine.Enums
{
    public enum RaceClassSortingType
    {
        All,
        AveragePositionInClass,
        ByClass,
        ByClassPosition,
        ByOverallPosition,
        ByPosition,
        ByRaceClass,
        ByResult,
        Class,
        ClassOrderNumber,
        ClassOverall,
        CustomClass,
        FinalPositionInClass,
        INDIVIDUAL_CLASS,
        InClass,
        Overall,
        OverallPosition,
        PerClass,
        PointsNetTimeTotal,
        Position,
        PositionInClass,
        RaceClassLIDRaceDriverPoints,
        Tier,
        OVERALL = Overall
    }
}
