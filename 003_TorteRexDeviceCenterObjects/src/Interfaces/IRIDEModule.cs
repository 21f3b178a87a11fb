/*
 * Adds a serial port name and a read-only connection flag to IModule, plus one SendUpdate call.
 * That call carries the round, heat, elapsed minutes and seconds, laps completed and two lists of
 * top-ten car numbers.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface IRIDEModule
    /// </summary>
    public interface IRIDEModule : IModule
    {
        string SerialPortName{ get; set; }

        bool IsSerialPortConnected { get; }

        void SendUpdate(long round, long heat, long minutesElapsed, long secondsElapsed, List<long> top10CarNumbers, long lapsCompleted, List<long> top10CarNumbersThatImproved);       
    }
}
