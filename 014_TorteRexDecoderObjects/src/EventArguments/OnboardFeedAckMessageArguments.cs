/*
 * Event data wrapping one acknowledgement message, which carries the CAN fields plus a byte
 * sequence number.
 */
using System;
using System.Text;
using TorteRex.Decoder.Objects.Data;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class OnboardFeedAckMessageArguments : EventArgs
    {
        #region Members
        public OnboardFeedAckMessage OnboardFeedAckMessage { get; set; }
        #endregion
    }
}
