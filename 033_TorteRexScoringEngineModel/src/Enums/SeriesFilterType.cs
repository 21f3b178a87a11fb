/*
 * Int-backed series filter kinds with values up to 18. FENNELIXJunior, FENNELIXMasters,
 * FENNELIXSkill, FENNELIXYoungJunior and RACE_CLASS add no values of their own but alias earlier
 * members.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum SeriesFilterType
    {
        RaceClass = 1,
        Region = 2,
        FENNELIXSkillLevel = 3,
        FENNELIXIsYoungJunior = 4,
        FENNELIXIsJunior = 5,
        FENNELIXIsMasters = 6,
        AddWinnersOfSelectedRaceClassesToTopQualifier = 7,
        AgeGroup = 8,
        AgeGroupOfficial = 9,
        FENNELIXJunior = FENNELIXIsJunior,
        FENNELIXMasters = FENNELIXIsMasters,
        FENNELIXSkill = FENNELIXSkillLevel,
        /// <summary>
        /// FENNELIXSkillLevelColor, at 13, is a separate value from FENNELIXSkillLevel, at 3.
        /// </summary>
        FENNELIXSkillLevelColor = 13,
        FENNELIXYoungJunior = FENNELIXIsYoungJunior,
        FinalResultsQualifiersRaceStatusOverride = 15,
        Group = 16,
        RACE_CLASS = RaceClass,
        UpdateSeriesEventWithFinalResultsAdjustments = 18,
    }
}
