/*
 * Event data holding one IDecoder, the same single argument that the manager's like-named
 * setting-changed callback takes.
 */
using System;
using System.Text;
using TorteRex.Decoder.Objects.Interfaces;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class DecoderIImmersionRCLapRFSettingChangedArguments : EventArgs
    {
        #region Members

        public IDecoder Decoder { get; set; }

        #endregion
    }
}
