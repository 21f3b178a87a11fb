/*
 * Turns timing values and live race-entry state into the short codes and millisecond integers used
 * for multi-loop timing; each method is a standalone lookup with a fallback for unmatched input.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static class MultiLoopHelper
{
    #region Time Convert Methods
    /// <summary>
    /// Null and decimal.MaxValue both give 0. Otherwise the value is scaled to milliseconds and
    /// rounded up, e.g. 1.2345 s gives 1234.5, then 1235; for negatives rounding up moves toward
    /// zero, so -1.2345 gives -1234.
    /// </summary>
    public static long ConvertDecimalSecondsToMilliseconds(decimal? seconds)
    {
        if (seconds is null)
        {
            return 0;
        }

        if (seconds == decimal.MaxValue)
        {
            return 0;
        }
        return (long)Math.Ceiling((decimal)(seconds * 1000));
    }

    #endregion

    #region MultiLoopTiming (Race Sequece) Convert Methods

    /// <summary>
    /// Each listed flag maps to one letter; any other value returns an empty string.
    /// </summary>
    public static string ConvertFlagTypeToTrackStatus(FlagType flagType)
    {
        switch (flagType)
        {
            case FlagType.Clear:
                return "C";
            case FlagType.FullNormal:
                return "U";
            case FlagType.Green:
                return "G";
            case FlagType.Yellow:
                return "Y";
            case FlagType.Red:
                return "R";
            case FlagType.White:
                return "W";
            case FlagType.Checkered:
                return "K";
        }

        return "";
    }

    /// <summary>
    /// Actual and Extrapolated both map to "A" and Interpolated to "M"; anything else returns an
    /// empty string.
    /// </summary>
    public static string ConvertPassingRecordTypeToSource(PassingRecordType passingRecordType)
    {
        switch (passingRecordType)
        {
            case PassingRecordType.Actual:
                return "A";
            case PassingRecordType.Interpolated:
                return "M";
            case PassingRecordType.Extrapolated:
                return "A";
        }

        return "";
    }

    #endregion

    #region General Methods

    /// <summary>
    /// Checks run in order, so a disqualified entry reports DQ even if it is also marked not
    /// started or not finished; a null entry gives an empty string.
    /// </summary>
    public static string ConvertRaceEntryLiveViewModelToCurrentStatus(RaceEntryLiveViewModel raceEntryLiveViewModel)
    {
        if(raceEntryLiveViewModel is null)
        {
            return string.Empty;
        }

        if (raceEntryLiveViewModel.IsDisqualified)
        {
            return "DQ";
        }
        if (raceEntryLiveViewModel.IsDidNotStart)
        {
            return "DNS";
        }
        if (raceEntryLiveViewModel.IsDidNotFinish)
        {
            return "DNF";
        }
        return "Active";
    }

    #endregion
}
