/*
 * Long-backed track GPS object kinds numbered 1 to 4.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum TrackGPSObjectType : long
    {
        Timeline = 1,
        Course = 2,
        Fence = 3,
        Object = 4,
    }
}
