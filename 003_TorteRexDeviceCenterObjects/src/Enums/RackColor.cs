/*
 * Names eight rack colors numbered 1 to 8 on a long backing type; 0 has no name.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum RackColor : long
    {
        Red = 1,
        Black = 2,
        Blue = 3,
        Green = 4,
        Yellow = 5,
        Purple = 6,
        Orange = 7,
        White = 8,
    }
}
