/*
 * Adds display text and a delete command to a race adjustment shown under a live race entry. The
 * two display properties format the inherited adjustment type, field type and number values
 * through DisplayHelper. DeleteCommand passes this adjustment to the owning
 * RaceEntryLiveViewModel's DeleteRaceAdjustment.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel.ViewModels.Timing
{
    public class RaceAdjustmentLiveViewModel : RaceAdjustmentViewModel
    {
        private RaceEntryLiveViewModel _raceEntryLiveViewModel;
        public string AdjustmentTypeDisplay
        {
            get
            {
                return DisplayHelper.AdjustmentTypeDisplay(AdjustmentType, LongNumber, DecimalNumber);
            }
        }
        public string AdjustmentNumberDisplay
        {
            get
            {
                return DisplayHelper.AdjustmentNumberDisplay(AdjustmentFieldType, LongNumber, DecimalNumber);
            }
        }
        public RaceAdjustmentLiveViewModel(RaceEntryLiveViewModel raceEntryLiveViewModel)
        {
            _raceEntryLiveViewModel = raceEntryLiveViewModel;
        }
        private CommandStub _deleteCommand = null;
        public ICommand DeleteCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command and the
                // handler is attached only once.
                if (_deleteCommand == null)
                {
                    _deleteCommand = new CommandStub();
                    _deleteCommand.OnExecuting += deleteCommand_OnExecuting;
                }
                return _deleteCommand;
            }
        }
        private void deleteCommand_OnExecuting(object parameter)
        {
            _raceEntryLiveViewModel.DeleteRaceAdjustment(this);
        }
    }
}
