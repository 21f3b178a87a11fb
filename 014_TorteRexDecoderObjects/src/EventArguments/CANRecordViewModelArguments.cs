/*
 * Event data wrapping one CAN record view model, the same type that IDecoderManager.OnCANReceived
 * accepts.
 */
using System;
using System.Text;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class CANRecordViewModelArguments : EventArgs
    {
        #region Members
        public CANRecordViewModel CANRecordViewModel { get; set; }
        #endregion
    }
}
