/*
 * EventArgs carrying a single integer, BatchMax, which is 0 unless set.
 */
using System;

namespace TorteRex.Cloud.Objects.EventArguments;

public class RequestCloudBatchEventArgs : EventArgs
{
    public int BatchMax { get; set; }
}
