/*
 * Long-backed FENNELIXRegion list numbered 1 to 10, with one value per region name and no aliases.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum FENNELIXRegion : long
    {
        NorthEast = 1,
        NorthWest = 2,
        MidEast = 3,
        MidWest = 4,
        SouthEast = 5,
        SouthWest = 6,
        Scotland = 7,
        MidSouth = 8,
        Wales = 9,
        EastOfEngland = 10,
    }
}
