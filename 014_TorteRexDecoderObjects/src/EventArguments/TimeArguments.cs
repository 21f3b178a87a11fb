/*
 * Time event data: a primary-decoder flag and a microsecond UTC time, matching the parameters of
 * IDecoderManager.OnTimeReceived.
 */
using System;
using TorteRex.Decoder.Objects.Interfaces;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class TimeArguments : EventArgs
    {
        #region Members

        public bool IsDecoderPrimary { get; set; }
        public long MicrosecondsUTC { get; set; }
        #endregion
    }
}
