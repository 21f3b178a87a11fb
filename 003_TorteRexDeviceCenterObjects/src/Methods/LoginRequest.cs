/*
 * A login payload with the API version, device name, application type, client operating system,
 * password, a live flag and an optional driver key filter.
 */
using TorteRex.DeviceCenter.Objects.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class LoginRequest
{
    public int APIVersion { get; set; }
    public string? DeviceName { get; set; }
    public ApplicationType ApplicationType { get; set; }
    public ClientOperatingSystem ClientOperatingSystem { get; set; }
    public string? Password { get; set; }
    public bool IsLive { get; set; }
    public long? LiveDriverLIDFilter { get; set; }
}
