/*
 * Event data wrapping one passing record, the type taken by the manager's passing, photocell and
 * resend callbacks.
 */
using System;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class PassingRecordViewModelArguments : EventArgs
    {
        #region Members

        public PassingRecordViewModel PassingRecordViewModel { get; set; }
        #endregion
    }
}
