/*
 * Lists race lifecycle states numbered 0 to 8; Unknown is 0, so an uninitialized RaceState reads
 * as Unknown.
 */
namespace TorteRex.RaceVision.ViewModel;

public enum RaceState
{
    Unknown = 0,
    NoRaceLoaded = 1,
    WaitingForDriversCrossLoop = 2,
    DriversReady = 3,
    StaggeredStartAwaitingAllToPassLoop = 4,
    Racing = 5,
    RaceTimerFinsihedWaitingForDrivers = 6,
    BumpUpSelection = 7,
    RaceFinished = 8,
}
