/*
 * Lists six name-ordering choices numbered 1 to 6; the default value 0 matches none of them, so an
 * unset field holds an unnamed value.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum NameDisplayOrder
    {
        NicknameOtherwiseFirstLast = 1,
        NicknameOtherwiseLastFirst = 2,
        FirstLast = 3, 
        LastFirst = 4,
        NicknameFirstLast = 5,
        NicknameLastFirst = 6
    }
}
