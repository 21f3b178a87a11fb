/*
 * Long-backed bracket last-main tie-breaker rules numbered 1 to 23, with no aliases and no gaps.
 * Zero, the default of an unset field, names no rule.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum BracketLastMainResultTieBreakerRule : long
    {
        /// <summary>
        /// Each number is written out, so reordering members leaves every value unchanged.
        /// </summary>
        SingleRace = 1,
        CalneVoChaseTheAce = 2,
        CalneVoChaseTheAceNoIronman = 3,
        SingleRaceWithReset = 4,
        BestOfTwoHeats = 5,
        ChaseTheAce = 6,
        ChaseTheAceNoIronman = 7,
        Chaser = 8,
        DrawQualification = 9,
        FastestFinalLap = 10,
        FastestLapTime = 11,
        FastestQualifyingHeat = 12,
        FirstHeatSeeding = 13,
        LastHeatSeeding = 14,
        Manual = 15,
        No_additional_main_required = 16,
        OneHeat = 17,
        Race = 18,
        RandomPick = 19,
        ReverseChaseTheAce = 20,
        Single_main_only = 21,
        Unlimited_mains = 22,
        Up_to_three_mains = 23,
    }
}
