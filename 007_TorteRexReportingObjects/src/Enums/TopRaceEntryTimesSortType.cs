/*
 * Sort keys for top race entry times; values 0 to 13 are set explicitly and the rest continue
 * implicitly.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum TopRaceEntryTimesSortType
    {
        FastestLap = 0,
        SecondFastestLap = 1,
        ThirdFastestLap = 2,
        Top2Consecutive = 3,
        Top3Consecutive = 4,
        LapsTime = 5,
        HoleShot = 6,
        AverageLap = 7,
        Top5Average = 8,

        ReactionTime = 9,
        SixtyFootTime = 10,
        MidElapsedTime = 11,
        FinalElapsedTime = 12,
        CompletedLaps = 13,
        /// <summary>
        /// Implicit numbering resumes after CompletedLaps, so this member is 14 and Time2 is 23.
        /// </summary>
        DragRaceElapsedTime,
        ElapsedTime,
        FastestRaceTime,
        HoleShotTime,
        LapAndTime,
        OneLap,
        PositionAscending,
        RaceTime,
        Time,
        Time2
    }
}
