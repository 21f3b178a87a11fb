/*
 * Records one client connection: its module and application type, device name, operating system,
 * IP address, connect time and an IsSelected flag. All of these are settable, so any holder of the
 * object can change them.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces
{
    using System;
    using TorteRex.DeviceCenter.Objects.Enums;

    /// <summary>
    /// Interface IDeviceConnection
    /// </summary>
    public interface IDeviceConnection
    {
        ModuleType ModuleType { get; set; }

        ApplicationType ApplicationType { get; set; }

        string DeviceName { get; set; }

        ClientOperatingSystem ClientOperatingSystem { get; set; }

        string IPAddress { get; set; }

        DateTime ConnectedDateTime { get; set; }

        bool IsSelected { get; set; }
    }
}
