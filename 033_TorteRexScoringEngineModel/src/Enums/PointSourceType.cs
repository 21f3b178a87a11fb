/*
 * Long-backed sources of point values numbered 1 to 8, with one name per value.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum PointSourceType : long
    {
        PointScale = 1,
        RoundTypePointsFromEvent = 2,
        Custom = 3,
        Points = 4,
        Position = 5,
        SYSTEM_DEFINED = 6,
        Simple = 7,
        Standard = 8,
    }
}
