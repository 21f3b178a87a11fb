namespace TorteRex.ScoringEngine.Model.Enums
{
    // These are for :

    // 1. Continuous Series Final Seeding tie breakers
    // 2. EntryItem GetSeedingResult methods

    public enum MainSeedingTieBreakerRule : long
    {
        NextBestResult = 1,

        /// <summary>
        /// Grouping ignores numbers; the next unused value is 21.
        /// </summary>
        IFMAR2026 = 19,

        IFMARAllClasses = 2,
        ROARAllClasses = 3,

        BestThrowoutBestResultUsed = 11,

        BestThrowoutBestResultAny = 6,

        BestTop3ConsecutiveUsed = 20,
        BestThrowoutTop3Consecutive = 10,

        Traditional = 4,                 // no throwouts (not IFMAR or ROAR)
        AllRoundsCombinedLapsTime = 12,
        BestIndividualResult = 5,
        MostWinsInHighestPositionSeedingTop3Consecutive = 7,
        MostWinsInHighestPositionSeedingTop5Average = 14,
        CountedRoundsCombinedLapsTime = 8,  // just sums all counted rounds total time, so the more races a driver would do the more points it requires to attain this rule.
        FastestLap = 9,
        PillNumber = 15,
        HeatNumber = 16,
        FastestHeat = 17,

        /// <summary>
        /// None is 13, not zero, so a default of zero is not None.
        /// </summary>
        None = 13,
    }
}
