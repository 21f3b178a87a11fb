/*
 * Three lap modes, numbered 0 to 2 in declaration order.
 */
namespace TorteRex.TimingEngine.Enums
{
    public enum LapMode
    {
        Historical,
        LapCounterTime,
        SafeLap
    }
}
