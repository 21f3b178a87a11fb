/*
 * Commands that override normal race flow: changing the loaded race by RoundLID and RaceLID or by
 * order number, starting, false-starting or finishing races, editing flags, and setting
 * transponders or bump-ups on entries; values run 0 to 14.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum ForcedActionType
    {
        ForceRaceChangeByRoundLIDRaceLID = 0,
        ForceRaceChangeByOrderNumber = 1,
        ForceRaceStart = 2,
        ForceFlagAdd = 3,
        ForceFlagChange = 4,
        ForceFlagRemove = 5,
        ForceRaceFalseStart = 6,
        ForceRaceFinish = 7,
        ForceStartNextRace = 8,
        ForceFalseStartNextRace = 9,
        SetTransponderToLiveRaceEntry = 10,
        RemoveTransponderFromLiveRaceEntry = 11,
        SetBumpUpToRaceEntry = 12,
        ForceBumpUpFinishRequest = 13,
        StartQueuedStaggeredStarts = 14
    }
}
