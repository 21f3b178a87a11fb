/*
 * Long-backed choice of overall (1) or in-class (2) position.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum PositionType : long
    {
        PositionOverall = 1,
        PositionInClass = 2,
    }
}
