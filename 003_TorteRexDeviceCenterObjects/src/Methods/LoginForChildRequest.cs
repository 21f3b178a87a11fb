/*
 * A login payload with the API version, device name, application type, client operating system,
 * user name, password, and the client's local date and time.
 */
using System;
using TorteRex.DeviceCenter.Objects.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class LoginForChildRequest
{
    public int APIVersion { get; set; }
    public string? DeviceName { get; set; }
    public ApplicationType ApplicationType { get; set; }
    public ClientOperatingSystem ClientOperatingSystem { get; set; }
    public string? UserName { get; set; }
    public string? Password { get; set; }
    public DateTime LocalDateTime { get; set; }
}
