/*
 * Generic EventArgs that carries one response of any type T to handlers.
 */
using System;

namespace TorteRex.Cloud.Objects.EventArguments;

public class CloudResponseEventArgs<T> : EventArgs
{
    public T Response { get; set; }
}
