/*
 * Round result orders numbered 1 to 6, with Position as 6.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum RoundResultOrderType
    {
        RoundRaceOrder = 1,
        EventClassOrder = 2,
        Class = 3,
        EntrantID,
        Number,
        Position
    }
}
