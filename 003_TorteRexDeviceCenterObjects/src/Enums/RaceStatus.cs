/*
 * Names race statuses 1 to 4 on a long backing type; 0 has no name.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum RaceStatus : long
    {
        Staging = 1,
        Running = 2,
        Complete = 3,
        RoundComplete = 4,
    }
}
