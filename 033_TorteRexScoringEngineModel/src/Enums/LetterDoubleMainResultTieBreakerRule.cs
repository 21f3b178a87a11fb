/*
 * Long-backed tie-breaker rules for letter double mains. Six core rules take 1 to 6, further rules
 * take 8 to 42, and many names alias earlier values, some of them by forward reference.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum LetterDoubleMainResultTieBreakerRule : long
    {
        Olympic = 1,
        ProMotocross = 6,
        BestCombinedPositions = 2,
        BestSingleResult = 3,
        BestCombinedResult = 5,
        IFMAR = 4,
        /// <summary>
        /// BestFinish refers to a member declared further down, which C# allows, so BestFinish
        /// equals 30.
        /// </summary>
        BestFinish = HighestSinglePositionHigherIsBetter,
        BestPosition = 8,
        Bracket = 9,
        ByBestCombinedResult = 10,
        ByBestMainResult = 11,
        ByComparableTop2 = 12,
        ByComparableTops = 13,
        ByOrder = 14,
        ByTotalPoints = 15,
        ByTotalPositions = 16,
        CombinedPointsAndBestFinish = 17,
        CombinedPositions = BestCombinedPositions,
        CombinedRaceResult = 19,
        CombinedResults = BestCombinedResult,
        /// <summary>
        /// The DoubleMain-prefixed names, except DoubleMainPWCLikeIFMAR at 25, reuse the six core
        /// values and so compare equal to them.
        /// </summary>
        DoubleMainBestCombinedPositions = BestCombinedPositions,
        DoubleMainBestSingleResult = BestSingleResult,
        DoubleMainIFMAR = IFMAR,
        DoubleMainOlympic = Olympic,
        DoubleMainPWCLikeIFMAR = 25,
        DoubleMainProMotocross = ProMotocross,
        DoublesFirst = 27,
        /// <summary>
        /// Fastest likewise resolves forward to LeastTimeInBest, value 32.
        /// </summary>
        Fastest = LeastTimeInBest,
        FastestLapTime = 29,
        HighestSinglePositionHigherIsBetter = 30,
        LastMainResultUsed = 31,
        LeastTimeInBest = 32,
        LeastTimeInBestAndWorst = 33,
        MostLapsInLastMainCompleted = 34,
        OlympicMX = Olympic,
        OverallNumberOfPoints = 36,
        PositionPointTotal = 37,
        RoundTotalPositions = 38,
        ShortestFastestLap = 39,
        Single = 40,
        SingleResult = BestSingleResult,
        TimeDifferenceBehindWinner = 42,
    }

    // IFMARRules combine the best single result or the likes, with the next tie breaker rule.
}
