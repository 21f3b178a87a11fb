/*
 * Event data carrying a raw byte array, which stays null until it is assigned.
 */
using System;
using TorteRex.Decoder.Objects.Interfaces;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class BytesReceivedArguments : EventArgs
    {
        #region Members
        public Byte[] Bytes { get; set; }
        #endregion
    }
}
