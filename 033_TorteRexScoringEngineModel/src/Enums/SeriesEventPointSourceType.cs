/*
 * Int-backed series event point sources 1 to 7 with no aliases, and zero names none.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum SeriesEventPointSourceType
    {
        Series = 1,
        Event = 2,
        FULL = 3,
        MainPoints = 4,
        MainPositionAndQualifying = 5,
        Standard = 6,
        TorteRexScoring = 7,
    }
}
