/*
 * Overall state of the start/finish and split lines, values 1 to 4 with synonyms, then AutoStart,
 * RacingPaused and RunningButNoRecentData as distinct values 5 to 7.
 */
using System.Text;

namespace TorteRex.Decoder.Objects.Enums
{
    public enum DecoderWorkerStatus
    {
        Off = 1,
        StartFinishLineError = 2,
        StartFinishLineConnectedSplitsError = 3,
        AllConnected = 4,
        Disabled = Off,
        Disconnected = Off,
        StartFinishError = StartFinishLineError,
        Error = StartFinishLineError,
        StartFinishConnectedSplitError = StartFinishLineConnectedSplitsError,
        Warning = StartFinishLineConnectedSplitsError,
        OK = AllConnected,
        Normal = AllConnected,
        Running = AllConnected,
        Active = AllConnected,
        /// <summary>
        /// Values from here on have no aliases, so a test against OK or Running does not match
        /// them.
        /// </summary>
        AutoStart = 5,
        RacingPaused = 6,
        RunningButNoRecentData = 7
    }
}
