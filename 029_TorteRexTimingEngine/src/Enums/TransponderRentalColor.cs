/*
 * Nine rental colors, 0 to 8; the default, 0, is Black, not Unknown.
 */
namespace TorteRex.TimingEngine.Enums
{
    public enum TransponderRentalColor
    {
        Black,
        Blue,
        Green,
        Orange,
        Purple,
        Red,
        Unknown,
        White,
        Yellow
    }
}
