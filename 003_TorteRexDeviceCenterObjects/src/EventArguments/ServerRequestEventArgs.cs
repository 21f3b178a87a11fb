/*
 * Event data holding a request of any type T together with an IDeviceConnection, both settable and
 * independent.
 */
using System;
using TorteRex.DeviceCenter.Objects.Interfaces;

namespace TorteRex.DeviceCenter.Objects.EventArguments
{
    public class ServerRequestEventArgs<T> : EventArgs
    {
        public IDeviceConnection DeviceConnection { get; set; }

        public T Request { get; set; }
    }
}
