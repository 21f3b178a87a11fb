/*
 * Long-backed joker lane announcement words, valued 1 to 4.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum JokerLaneAnnouncementType : long
    {
        Joker = 1,
        Bonus = 2,
        Ninja = 3,
        Shortcut = 4,
    }
}
