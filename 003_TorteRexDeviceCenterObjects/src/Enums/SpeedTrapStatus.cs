/*
 * Lists the states of a speed trap run, each with a fixed numeric value.
 */
namespace TorteRex.DeviceCenter.Objects.Enums;

public enum SpeedTrapStatus
{
    TrapOpenForNextRun = 0,
    FinishBeamTripped = 1, 
    SpeedBeamTripped = 2,
    SpeedMeaureInProgess = 3,
    ValidTickCount = 4
}
