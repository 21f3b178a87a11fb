/*
 * Signal strength event data: a transponder number and its RSSI reading, both stored as longs.
 */
using System;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class RSSIReceivedArguments : EventArgs
    {
        #region Members

        public long TransponderNumber { get; set; }
        public long RSSI { get; set; }

        #endregion
    }
}
