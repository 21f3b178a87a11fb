/*
 * Event payload carrying one settable text message for camera notifications.
 */
namespace TorteRex.DeviceCenter.Objects.EventArguments;
public class AxisCameraReceivedEventArgs : EventArgs
{
    public string Message { get; set; }
}
