/*
 * Int-backed position-counting scopes numbered 1 to 6 with no aliases.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum SeriesEventPositionsCountedType
    {
        PerEvent = 1,
        PerTopMain = 2,
        ByMain = 3,
        FULL = 4,
        Finished = 5,
        Overall = 6,
    }
}
