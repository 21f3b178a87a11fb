/*
 * Wraps a response of any type T so it can travel as data of a standard .NET event.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.EventArguments
{
    public class ClientResponseEventArgs<T> : EventArgs
    {
        public T Response { get; set; }
    }
}
