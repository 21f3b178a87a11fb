/*
 * Maps a passing record type to its timeline record type, with unlisted types falling back to
 * LapCompleted.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers;

using TimingEngine.Enums;

public static class TimelineHelper
{
    /// <summary>
    /// Written as an extension method on the passing record type.
    /// </summary>
    public static TimelineRecordType ConvertLapTypeToTimelineRecordType(this PassingRecordType lapType)
    {
        switch (lapType)
        {
            case PassingRecordType.Normal: return TimelineRecordType.LapCompleted;
            case PassingRecordType.Dead: return TimelineRecordType.LapCompletedAndMarkedDead;
            case PassingRecordType.LapCrossing: return TimelineRecordType.LapCrossing;
        }

        return TimelineRecordType.LapCompleted;
    }
}
