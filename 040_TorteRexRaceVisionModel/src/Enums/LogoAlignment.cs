/*
 * Four alignment values. DatabaseHelper gives new general settings Center.
 */
namespace TorteRex.RaceVision.Model.Enums
{
    public enum LogoAlignment
    {
        Left,
        Center,
        Right,
        TopBottomIfTooWide
    }
}
