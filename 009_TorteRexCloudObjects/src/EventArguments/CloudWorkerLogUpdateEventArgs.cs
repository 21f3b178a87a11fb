/*
 * EventArgs carrying one log line together with its endpoint and a timestamp.
 */
using System;

namespace TorteRex.Cloud.Objects.EventArguments;

public class CloudWorkerLogUpdateEventArgs : EventArgs
{
    public DateTime UTCDateTime { get; set; }
    public string Endpoint { get; set; }
    public string LogEntry { get; set; }
}
