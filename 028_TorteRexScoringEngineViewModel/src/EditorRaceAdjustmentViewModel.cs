/*
 * Presents one race adjustment in the editor as display text plus a delete command. Both display
 * strings are computed by DisplayHelper on each read from the base class's type, field type and
 * number values. The delete command is built on first access and, when run, passes this instance
 * to the owning entry view model for removal.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.Windows.Input;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EditorRaceAdjustmentViewModel : RaceAdjustmentViewModel
    {
        /// <summary>
        /// The owning entry, set once by the constructor; the delete handler calls back into it.
        /// </summary>
        private EditorRaceEntryViewModel _editorRaceEntryViewModel;
        private CommandStub _deleteCommand;

        public string AdjustmentTypeDisplay
        {
            get
            {
                return DisplayHelper.AdjustmentTypeDisplay(base.AdjustmentType, base.LongNumber, base.DecimalNumber);
            }
        }

        public string AdjustmentNumberDisplay
        {
            get
            {
                return DisplayHelper.AdjustmentNumberDisplay(base.AdjustmentFieldType, base.LongNumber, base.DecimalNumber);
            }
        }

        public EditorRaceAdjustmentViewModel(EditorRaceEntryViewModel editorRaceEntryViewModel)
        {
            _editorRaceEntryViewModel = editorRaceEntryViewModel;
        }

        public ICommand DeleteCommand
        {
            get
            {
                // Lazy creation wires the handler once, so every read returns the same command
                // instance.
                if (_deleteCommand == null)
                {
                    _deleteCommand = new CommandStub();
                    _deleteCommand.OnExecuting += deleteCommand_OnExecuting;
                }
                return _deleteCommand;
            }
        }

        /// <summary>
        /// The command parameter is ignored; the adjustment identifies itself by passing this.
        /// </summary>
        private void deleteCommand_OnExecuting(object parameter)
        {
            _editorRaceEntryViewModel.DeleteRaceAdjustment(this);
        }
    }
}
