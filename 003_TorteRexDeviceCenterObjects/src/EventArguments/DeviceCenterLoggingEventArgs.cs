/*
 * Event data pairing the name of a module with one log entry string.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.EventArguments
{
    public class DeviceCenterLoggingEventArgs : EventArgs
    {
        public string ModuleName { get; set; }

        public string LogEntry { get; set; }
    }
}
