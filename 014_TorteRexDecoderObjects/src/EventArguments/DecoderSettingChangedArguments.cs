/*
 * Event data holding one IDecoder, the only argument that IDecoderManager.OnDecoderSettingChanged
 * takes.
 */
using System;
using System.Text;
using TorteRex.Decoder.Objects.Interfaces;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class DecoderSettingChangedArguments : EventArgs
    {
        #region Members

        public IDecoder Decoder { get; set; }

        #endregion
    }
}
