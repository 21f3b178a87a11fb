/*
 * Event data holding a single IDecoder reference, named for a change in a decoder's tuning
 * display.
 */
using System;
using System.Text;
using TorteRex.Decoder.Objects.Interfaces;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class DecoderTuningDisplayChangedArguments : EventArgs
    {
        #region Members
        public IDecoder Decoder { get; set; }
        #endregion
    }
}
