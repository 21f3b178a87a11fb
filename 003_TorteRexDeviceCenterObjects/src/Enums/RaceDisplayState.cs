/*
 * Lists race display states numbered implicitly from NoRaceLoaded at 0 to
 * WaitingForDriversToCheckIn at 11, so the default is NoRaceLoaded, not Unknown at 8. The last
 * four names are aliases: NoRace is 0, WaitingOnRiders 1, StaggeredStartAwaitAllRidersLap1 3 and
 * RaceTimeElapsedWaitForRiders 5, and ToString on such a value may print either name.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum RaceDisplayState
    {
        NoRaceLoaded,
        
        WaitingForDriversCrossLoop,

        DriversReady,

        StaggeredStartAwaitingAllToPassLoop,

        Racing,

        RaceTimerFinsihedWaitingForDrivers,

        BumpUpSelection,

        RaceFinished,

        Unknown,
        NoSubscription,
        RaceFinishedWaitingForDrivers,
        WaitingForDriversToCheckIn,
        NoRace = NoRaceLoaded,
        RaceTimeElapsedWaitForRiders = RaceTimerFinsihedWaitingForDrivers,
        StaggeredStartAwaitAllRidersLap1 = StaggeredStartAwaitingAllToPassLoop,
        WaitingOnRiders = WaitingForDriversCrossLoop,
    }
}
