/*
 * Long-backed series tie-breaker rules 1 to 14, where One, Two, Three and Four hold 10, 14, 12 and
 * 9, not the numbers they spell.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum SeriesTieBreakerRule : long
    {
        BestPositionTotal = 1,
        ThrowoutTotal = 2,
        AverageTimeAheadOfNext = 3,
        LastEventPosition = 4,
        AllPoints = 5,
        CountbackPoints = 6,
        Drops = 7,
        EarliestQualification = 8,
        Four = 9,
        One = 10,
        TQTime = 11,
        Three = 12,
        TimeAhead = 13,
        Two = 14,
    }
}
