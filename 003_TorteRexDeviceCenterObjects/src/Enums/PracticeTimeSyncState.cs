/*
 * Values run implicitly from 0 to 3; RaceSessionMode and RaceSessionSwitchingMode are aliases
 * equal to RoundMode at 0 and SwitchMode at 1.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum PracticeTimeSyncState
    {
        RoundMode,

        SwitchMode,
        ContinuationTime,
        SetTime,
        RaceSessionMode = RoundMode,
        RaceSessionSwitchingMode = SwitchMode,
    }
}
