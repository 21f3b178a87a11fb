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
        CombinedPositions = 18,
        CombinedRaceResult = 19,
        CombinedResults = 20,
        DoubleMainBestCombinedPositions = 21,
        DoubleMainBestSingleResult = 22,
        DoubleMainIFMAR = 23,
        DoubleMainOlympic = 24,
        DoubleMainPWCLikeIFMAR = 25,
        DoubleMainProMotocross = 26,
        DoublesFirst = 27,
        Fastest = LeastTimeInBest,
        FastestLapTime = 29,
        HighestSinglePositionHigherIsBetter = 30,
        LastMainResultUsed = 31,
        LeastTimeInBest = 32,
        LeastTimeInBestAndWorst = 33,
        MostLapsInLastMainCompleted = 34,
        OlympicMX = 35,
        OverallNumberOfPoints = 36,
        PositionPointTotal = 37,
        RoundTotalPositions = 38,
        ShortestFastestLap = 39,
        Single = 40,
        SingleResult = 41,
        TimeDifferenceBehindWinner = 42,
    }

    // IFMARRules combine the best single result or the likes, with the next tie breaker rule.
}
