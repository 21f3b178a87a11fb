/*
 * Event data carrying a list of passing records to save, the same list type that
 * GetPassingRecordViewModelsToSave returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class PassingRecordViewModelSaveRequestArguments : EventArgs
    {
        #region Members
        public List<PassingRecordViewModel> PassingRecordViewModels { get; set; }
        #endregion
    }
}
