/*
 * Gives a race segment row in the editor delete, undelete and un-edit commands. Each command
 * adjusts the inherited IsEdited and IsValid flags and then calls RecalculateRace on the owning
 * EditorRaceEntryViewModel. A deleted segment stays in place, marked edited and invalid, so
 * undelete can bring it back by setting IsValid to true again.
 */
using System.Windows.Input;

using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel.ViewModels.Editor
{
    public class EditorRaceSegmentViewModel : TimingEngine.ViewModels.RaceSegmentViewModel
    {
        #region Constructor
        /// <summary>
        /// Every command handler calls RecalculateRace on this entry, so it must not be null.
        /// </summary>
        public EditorRaceSegmentViewModel(EditorRaceEntryViewModel editorRaceEntryViewModel)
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
        /// Commands are built on first get and cached, so the handler is subscribed only once.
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
            // Both flags change before recalculation so the race is rebuilt with this segment
            // treated as edited and invalid.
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
            // Only IsEdited is reset; IsValid stays at whatever the last delete or undelete set.
            IsEdited = false;
            _editorRaceEntryViewModel.RecalculateRace();
        }
        #endregion
    }
}
