/*
 * Adds delete, undelete and un-edit commands to a race sector row in the editor. Each command
 * changes the inherited IsEdited and IsValid flags and then asks the owning
 * EditorRaceEntryViewModel to recalculate the race. Deleting marks the sector as edited and
 * invalid instead of removing it, so undelete can restore it by setting IsValid back to true.
 */
using System.Windows.Input;

using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel.ViewModels.Editor
{
    public class EditorRaceSectorViewModel : TimingEngine.ViewModels.RaceSectorViewModel
    {
        #region Constructor
        /// <summary>
        /// The entry reference must be set because every command calls RecalculateRace on it.
        /// </summary>
        public EditorRaceSectorViewModel(EditorRaceEntryViewModel editorRaceEntryViewModel)
        {
            _editorRaceEntryViewModel = editorRaceEntryViewModel;
            
            Initialize();
        }
        #endregion

        #region Methods
        void Initialize()
        {
        }
        #endregion

        #region Fields
        EditorRaceEntryViewModel _editorRaceEntryViewModel = null;

        /// <summary>
        /// Each command is created on first get and then cached, with its handler attached once.
        /// </summary>
        CommandStub _deleteCommand = null;
        CommandStub _unDeleteCommand = null;
        CommandStub _unEditCommand = null;
        #endregion

        #region Commands
        public ICommand DeleteCommand
        {
            get 
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new CommandStub();
                    _deleteCommand.OnExecuting += deleteCommand_OnExecuting;
                }
                return _deleteCommand;
            }
        }

        void deleteCommand_OnExecuting(object parameter)
        {
            // The flags are set before recalculation so the recalculated race sees the sector as
            // edited and invalid.
            IsEdited = true;
            IsValid = false;
            _editorRaceEntryViewModel.RecalculateRace();
        }

        public ICommand UnDeleteCommand
        {
            get
            {
                if (_unDeleteCommand == null)
                {
                    _unDeleteCommand = new CommandStub();
                    _unDeleteCommand.OnExecuting += unDeleteCommand_OnExecuting;
                }
                return _unDeleteCommand;
            }
        }

        void unDeleteCommand_OnExecuting(object parameter)
        {
            IsEdited = true;
            IsValid = true;
            _editorRaceEntryViewModel.RecalculateRace();
        }

        public ICommand UnEditCommand
        {
            get
            {
                if (_unEditCommand == null)
                {
                    _unEditCommand = new CommandStub();
                    _unEditCommand.OnExecuting += unEditCommand_OnExecuting;
                }
                return _unEditCommand;
            }
        }

        void unEditCommand_OnExecuting(object parameter)
        {
            // Only IsEdited is cleared; IsValid keeps the value set by the last delete or
            // undelete.
            IsEdited = false;
            _editorRaceEntryViewModel.RecalculateRace();
        }
        #endregion
    }
}
