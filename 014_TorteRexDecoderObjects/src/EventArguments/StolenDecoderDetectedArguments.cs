/*
 * Event data holding one IDecoder, named for a decoder detected as stolen.
 */
using System;
using TorteRex.Decoder.Objects.Interfaces;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class StolenDecoderDetectedArguments : EventArgs
    {
        #region Members

        public IDecoder Decoder { get; set; }

        #endregion
    }
}
