/*
 * Event data holding one IDecoder, the single argument that IDecoderManager.OnDecoderChanged
 * takes.
 */
using System;
using TorteRex.Decoder.Objects.Interfaces;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class DecoderChangedArguments : EventArgs
    {
        #region Members

        public IDecoder Decoder { get; set; }
        #endregion
    }
}
