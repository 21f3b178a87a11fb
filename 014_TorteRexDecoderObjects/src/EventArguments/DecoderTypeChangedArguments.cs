/*
 * Event data pairing a decoder with its DecoderType, the same two values that
 * IDecoderManager.OnDecoderTypeChanged receives.
 */
using System;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class DecoderTypeChangedArguments : EventArgs
    {
        #region Members

        public IDecoder Decoder { get; set; }

        public DecoderType DecoderType { get; set; }
        #endregion
    }
}
