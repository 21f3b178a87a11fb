/*
 * Stages and statuses of race handling, from no race loaded through check-in, staggered starts,
 * racing, bump-ups and announcing to unofficial, pending or finalized results, plus practice;
 * values run 0 to 19 with no gaps.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum RaceState
    {
        NoRaceLoaded = 0,
        WaitingForDriversToCheckIn = 1,
        DriversReady = 2,
        StaggeredStartAwaitingAllToPassLoop = 3,
        Racing = 4,
        RaceTimerFinishedWaitingForDrivers = 5,
        BumpUpSelection = 6,
        RaceFinished = 7,
        Announcing = 8,
        BumpUpsInProgress = 9,
        ClosedWithUnofficialResults = 10,
        Practice = 11,
        RaceEndedRunning = 12,
        RaceInProgress = 13,
        RaceResultFinalized = 14,
        RaceResultPending = 15,
        RaceRunning = 16,
        RaceStarted = 17,
        Staging = 18,
        TrackRecords = 19,
    }
}
