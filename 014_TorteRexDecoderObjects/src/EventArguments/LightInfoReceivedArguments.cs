/*
 * Light event data: a light type, a lane number and a microsecond UTC time, matching the
 * parameters of IDecoderManager.OnLightInfoReceived.
 */
using System;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class LightInfoReceivedArguments : EventArgs
    {
        #region Members

        public LightType LightType { get; set; }
        public long LaneNumber { get; set; }
        public long MicrosecondsUTC { get; set; }

        #endregion
    }
}
