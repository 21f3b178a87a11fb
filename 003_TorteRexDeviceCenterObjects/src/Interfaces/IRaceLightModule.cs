/*
 * Adds to IModule a serial port name, a connection flag, three millisecond timings and a SetStatus
 * call taking an int status. It also adds a SerialPortConnectionChanged event with its raiser.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces
{
    using System;

    /// <summary>
    /// Interface IRaceLightModule
    /// </summary>
    public interface IRaceLightModule : IModule
    {
        string SerialPortName { get; set; }

        long DelayMilliseconds { get; set; }

        long StartMilliseconds { get; set; }

        long FinishMilliseconds { get; set; }

        bool IsSerialPortConnected { get; }

        void SetStatus(int status);

        //events
        event EventHandler SerialPortConnectionChanged;
    
        void OnSerialPortConnectionChanged();
    }
}
