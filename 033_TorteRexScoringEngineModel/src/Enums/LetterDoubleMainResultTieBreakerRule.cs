namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum LetterDoubleMainResultTieBreakerRule : long
    {
        Olympic = 1,
        /// <summary>
        /// Listed out of numeric order; the stored number is what counts.
        /// </summary>
        ProMotocross = 6,
        BestCombinedPositions = 2,
        BestSingleResult = 3,
        BestCombinedResult = 5,
        IFMAR = 4,
    }

    // IFMARRules combine the best single result or the likes, with the next tie breaker rule.
}
