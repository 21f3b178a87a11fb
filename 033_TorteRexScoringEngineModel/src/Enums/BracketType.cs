/*
 * Long-backed bracket layouts numbered 1 to 11, each with its own value, and zero matches no
 * member.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum BracketType : long
    {
        SingleElimination = 1,
        DoubleElimination = 2,
        BracketPointsPerLap = 3,
        BurgerKing = 4,
        ChickenHeart = 5,
        FiveToEightWay = 6,
        Losers = 7,
        SplitByLap = 8,
        Standard = 9,
        Vertical = 10,
        Winners = 11,
    }
}
