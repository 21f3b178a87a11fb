/*
 * Flag event data: a transponder, an integer flag id, and a time in milliseconds rather than the
 * microseconds used by the other time fields.
 */
using System;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class FlagReceivedArguments : EventArgs
    {
        #region Members

        public long TransponderNumber { get; set; }
        public int FlagID { get; set; }
        public long Milliseconds { get; set; }

        #endregion
    }
}
