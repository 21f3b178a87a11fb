/*
 * Event argument classes carry either an error message, or a UTC-stamped log entry with its event
 * name.
 */
using System;


namespace TorteRex.Broadcasting.Objects.EventArguments
{
    public class BroadcastingErrorEventArgs : EventArgs
    {
        public string ErrorMessage { get; set; }
    }

    public class BroadcastWorkerLogUpdateEventArgs : EventArgs
    {
        public DateTime UTCDateTime { get; set; }
        public string EventName { get; set; }
        public string LogEntry { get; set; }
    }
}
