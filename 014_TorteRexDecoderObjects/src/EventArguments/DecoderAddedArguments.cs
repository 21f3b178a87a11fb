/*
 * Event data holding a single settable IDecoder reference, named for a decoder being added.
 */
using System;
using System.Text;
using TorteRex.Decoder.Objects.Interfaces;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class DecoderAddedArguments : EventArgs
    {
        #region Members

        public IDecoder Decoder { get; set; }

        #endregion
    }
}
