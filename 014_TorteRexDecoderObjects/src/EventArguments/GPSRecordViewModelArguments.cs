/*
 * Event data wrapping one GPS record view model, the type passed to IDecoderManager.OnGPSReceived.
 */
using System;
using System.Text;
using TorteRex.Decoder.Objects.Data;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class GPSRecordViewModelArguments : EventArgs
    {
        #region Members
        public GPSRecordViewModel GPSRecordViewModel { get; set; }
        #endregion
    }
}
