/*
 * Five first-lap kinds, numbered 0 to 4 in declaration order.
 */
namespace TorteRex.TimingEngine.Enums
{
    public enum HeadsUpFirstLapType
    {
        HoleShot,
        InvalidBreakout,
        InvalidLap,
        MedianFastestLap,
        TwentyFivePercentOfFirstLap
    }
}
