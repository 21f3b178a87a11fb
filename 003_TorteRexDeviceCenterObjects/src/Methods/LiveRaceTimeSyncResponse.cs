/*
 * Reports the race clock: length type, a running flag, an optional countdown, race length, elapsed
 * time, laps left, flag and caution state. Only TimeUntilStart is nullable, and the other
 * TimeSpans default to zero.
 */
using System;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class LiveRaceTimeSyncResponse : MethodResponseBase
{
    public LengthType LengthType { get; set; }
    public bool IsTimerRunning { get; set; }
    public TimeSpan? TimeUntilStart { get; set; }
    public TimeSpan RaceLength { get; set; }
    public TimeSpan TimeElapsed { get; set; }
    public long LapsLeft { get; set; }
    public FlagType FlagType { get; set; }
    public bool IsInCaution { get; set; }
    public TimeSpan CautionElapsed { get; set; }
    public bool IsClockPausedUnderCaution { get; set; }
}
