/*
 * Module contract with a motion event, a method to raise it, and a port number.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces;

public interface IAxisCameraModule : IModule
{
    event EventHandler? MotionDetected;
    void OnMotionDetected(string message);
    long PortNumber { get; set; }
}
