/*
 * Event payload carrying one speed trap record, which may be null.
 */
using TorteRex.DeviceCenter.Objects.Data;

namespace TorteRex.DeviceCenter.Objects.EventArguments;

public class SpeedTrapRecordReceivedEventArgs : EventArgs
{
    public SpeedTrapRecord? SpeedTrapRecord { get; set; }
}
