/*
 * Four position values. DatabaseHelper gives new general settings None, which is 0.
 */
namespace TorteRex.RaceVision.Model.Enums
{
    public enum LogoPosition
    {
        None,
        Top,
        Bottom,
        LessThanPrimaryForeground
    }
}
