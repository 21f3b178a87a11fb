/*
 * Long-backed bracket round kinds numbered 1 to 10, where the default zero matches no member.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum BracketRoundType : long
    {
        Winners = 1,
        Losers = 2,
        BracketMain_RoundOf16 = 3,
        Elimination = 4,
        Eliminator = 5,
        Heat = 6,
        Initial = 7,
        LosersBracket = 8,
        WinnerBracketType = 9,
        WinnersBracket = 10,
    }
}
