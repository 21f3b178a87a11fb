/*
 * Names GPS map object kinds numbered 1 to 5 on a long backing type.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum LiveGPSMapObjectType : long
    {
        Timeline = 1,

        Course = 2,

        Fence = 3,

        Object = 4,
        Segment = 5,
    }
}
