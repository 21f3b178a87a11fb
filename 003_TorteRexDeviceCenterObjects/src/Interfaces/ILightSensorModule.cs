/*
 * Module contract for a serial-port device that can be told to trigger a numbered light.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces;

public interface ILightSensorModule : IModule
{
    string SerialPortName { get; set; }
    bool IsSerialPortConnected { get; }
    void SendLightServerTrigger(int lightNumber);
}
