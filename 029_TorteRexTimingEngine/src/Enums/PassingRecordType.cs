/*
 * Nine passing record kinds, numbered 0 to 8 in declaration order.
 */
namespace TorteRex.TimingEngine.Enums
{
    public enum PassingRecordType
    {
        Passing,
        Photocell,
        Actual,
        Dead,
        Extrapolated,
        Interpolated,
        LapCrossing,
        Manual,
        Normal
    }
}
