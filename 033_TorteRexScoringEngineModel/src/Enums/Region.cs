/*
 * Long-backed regions 1 to 6, including NoPreference at 6.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum Region : long
    {
        East = 1,
        West = 2,
        North = 3,
        South = 4,
        NORTH_AMERICA = 5,
        NoPreference = 6,
    }
}
