/*
 * Lists client operating systems from Unknown at 0 to Android at 5; Undefined, NotSpecified and
 * UnknownOrLeaveDisabled all equal 0, the default value.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum ClientOperatingSystem
    {
        Unknown,
        Windows,
        OSX,
        Linux,
        iOS,
        Android,
        Undefined = Unknown,
        NotSpecified = Unknown,
        UnknownOrLeaveDisabled = Unknown
    }
}
