/*
 * Long-backed drag lane layouts where Center and Inside alias values 1 and 2.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum DragLaneType : long
    {
        LeftRight = 1,
        InsideOutside = 2,
        Center = LeftRight,
        Inside = InsideOutside,
        LaneAscending = 5,
        LeftLane = 6,
        RightLane = 7,
    }
}
