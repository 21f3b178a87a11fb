/*
 * Names drag lane layouts numbered 1 to 4, so the default value 0 matches no member.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum DragLaneType
    {
        LeftRight = 1,
        InsideOutside = 2,
        LeftLane = 3,
        RightLane = 4,
    }
}
