/*
 * Status event data: a transponder number and a battery percentage held as a long; no 0 to 100
 * range is enforced.
 */
using System;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class StatusReceivedArguments : EventArgs
    {
        #region Members

        public long TransponderNumber { get; set; }
        public long BatteryPercentage { get; set; }
        #endregion
    }
}
