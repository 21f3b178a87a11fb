/*
 * Long-backed tie-breaker rules for combined classes, valued 1 to 9, where SurfaceOffRoad and
 * SurfaceOnRoad are aliases of OffRoad and OnRoad.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum CombinedClassesTieBreakerRule : long
    {
        OffRoad = 1,
        OnRoad = 2,
        AllRounds = 3,
        AmountOfFirstPlaceFinishes = 4,
        AmountOfFirstPlaceFinishesThenSecondThenThird = 5,
        Best3Rounds = 6,
        EarliestQualifyingRace = 7,
        QualifyingOrder = 8,
        SeedingPosition = 9,
        SurfaceOffRoad = OffRoad,
        SurfaceOnRoad = OnRoad,
    }
}
