/*
 * Int-backed ladder main display styles where ABC shares value 2 with AB.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum LadderMainDisplayType
    {
        OddEven = 1,
        AB = 2,
        ABC = AB,
        Series = 4,
    }
}
