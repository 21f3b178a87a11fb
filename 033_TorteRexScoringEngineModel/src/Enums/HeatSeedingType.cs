namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum HeatSeedingType : long
    {
        // Heat seedings
        SeedByFastestTop2Consecutive = 1,
        SeedByFastestTop3Consecutive = 2,
        /// <summary>
        /// Numbers follow the order the types were added, not their grouping, so a new type needs
        /// the next unused value, currently 30.
        /// </summary>
        SeedByFastestTop5Average = 25,
        SeedByFastestLapsTime = 3,
        SeedByFastestLap = 4,

        SeedByBestSinglePointTieBreakerLapsTimeOfThatRound = 5,
        SeedByBestSinglePointTieBreakerSingleBestLapsTime = 6,
        SeedByBestSinglePointTieBreakerMostWinsInHighestPosition = 7,

        SeedByTotalPoints = 8,
        SeedByTotalPointsTieBreakerBestSinglePointThenBestSeedingTop3Consecutive = 9,
        SeedByTotalPointsTieBreakerBestSinglePointThenBestSeedingTop5Average = 24,
        SeedByBestTotalPointsTieBreakerFastestTop3Consecutive = 10,
        SeedByBestTotalPointsTieBreakerBestCombinedLapsTime = 11,
        SeedByBestTotalPointsTieBreakerIFMARAllClasses = 27,

        /// <summary>
        /// The duplicate-round types reuse a previous round's start order instead of timing
        /// results.
        /// </summary>
        DuplicateRoundStartInSameOrder = 12,
        DuplicateRoundStartInReverseOrder = 13,
        DuplicateRoundStartByFinishingOrder = 14,
        DuplicateRoundStartByReverseFinishingOrder = 15,

        DuplicateRoundStartByBestQualifyingRoundLapsTime = 16,

        RandomOrder = 17,
        PermanentNumber = 21,
        DriverAbility = 18,
        PillNumber = 26,

        CompletedEventFinalResults = 19,
        ActiveSeriesPosition = 20,
        OnlineRegistrationDate = 22,
        LocalRegistrationDate = 23,

        // FENNELIX Rating algorithms
        FENNELIXFormulaGradeDriverAbility = 28,
        FENNELIXDriverRanking = 29,
    }
}
