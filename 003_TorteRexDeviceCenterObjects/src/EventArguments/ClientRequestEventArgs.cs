/*
 * Wraps a request of any type T so it can travel as data of a standard .NET event.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.EventArguments
{
    public class ClientRequestEventArgs<T> : EventArgs
    {
        public T Request { get; set; }
    }
}
