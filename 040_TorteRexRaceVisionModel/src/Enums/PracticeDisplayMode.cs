/*
 * Values start at 1, so the enum's default value 0 matches no member. New practice settings use
 * Cards.
 */
namespace TorteRex.RaceVision.Model.Enums
{
    public enum PracticeDisplayMode
    {
        Cards = 1,
        Grid = 2,
        MultiLine = 3
    }
}
