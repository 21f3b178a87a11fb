/*
 * Long-backed orders for seeding a ladder main's final, numbered 1 to 9 with no aliases, and zero
 * names none.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum MainLadderFinalSeedingOrder : long
    {
        Position = 1,
        Time = 2,
        ByCompletedLapsThenCurrentPositionThenTime = 3,
        ByCompletedLapsThenTime = 4,
        FastestQualifierWins = 5,
        FirstMain = 6,
        QualifierFinishingPosition = 7,
        SeedingOrderSlowestFirst = 8,
        Snail = 9,
    }
}
