/*
 * Long-backed tie-breaker rules for letter triple mains. The first six take 1 to 6, later rules
 * run up to 37, and the TripleMain-prefixed names and other aliases reuse existing values.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum LetterTripleMainResultTieBreakerRule : long
    {
        IFMARandROAR = 1,
        ROARPre2025 = 2,
        Traditional = 3,        // This actually doesn't use points, but does use positions, but I didn't feel like creating a new type of field for positions combined for ties
        Total = 4,
        Olympic = 5,
        IHRAPersonalWatercraft = 6,
        Best2Fastest = 7,
        Best2ResultPosition = 8,
        /// <summary>
        /// BestFinish is declared before its target and still resolves to 23, because C# lets enum
        /// members refer forward.
        /// </summary>
        BestFinish = HighestSinglePositionHigherIsBetter,
        ByBestCombinedResult = 10,
        ByBestMainResult = 11,
        ByComparableTop2 = 12,
        ByComparableTops = 13,
        ByOrder = 14,
        ByTotalPoints = 15,
        ByTotalPositions = 16,
        CombinedPointsAdded = 17,
        CombinedPointsAndBestFinish = 18,
        CombinedPointsAndPositionInDoubleMain = 19,
        CombinedPointsAndPositionInTripleMain = 20,
        CombinedPointsAndTotalPositionPoints = 21,
        CombinedPointsAndTripleMain = 22,
        HighestSinglePositionHigherIsBetter = 23,
        /// <summary>
        /// IFMARROAR and IHRAWatercraft are spellings of values 1 and 6, so they compare equal to
        /// those members.
        /// </summary>
        IFMARROAR = IFMARandROAR,
        IHRAWatercraft = IHRAPersonalWatercraft,
        LastMainResultUsed = 26,
        LeastTimeInBest = 27,
        MostLapsInLastMainCompleted = 28,
        MostLapsPositionCountCompare = 29,
        MostMainPoints = 30,
        OlympicMX = Olympic,
        Points = 32,
        /// <summary>
        /// PositionCount and MostLapsPositionCountCompare are one value, 29, so code that tests
        /// either name matches both.
        /// </summary>
        PositionCount = MostLapsPositionCountCompare,
        QualifyingOrder = 34,
        ShortestFastestLap = 35,
        TimeDifferenceBehindWinnerQuat = 36,
        TimeDifferenceBehindWinnerTert = 37,
        TripleMainIHRAPersonalWatercraft = IHRAPersonalWatercraft,
        TripleMainOlympic = IFMARandROAR,
        TripleMainOlympic3 = Olympic,
        TripleMainROARPre2025 = ROARPre2025,
        TripleMainTotal = Total,
        TripleMainTraditional = Traditional,
    }
}
