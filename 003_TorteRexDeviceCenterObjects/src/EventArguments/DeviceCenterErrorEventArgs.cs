/*
 * Event data pairing the name of a module with an error message string.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.EventArguments
{
    public class DeviceCenterErrorEventArgs : EventArgs
    {
        public string ModuleName { get; set; }

        public string Error { get; set; }
    }
}
