/*
 * Wraps one sector of a live race entry and gives it delete, undelete and unedit commands. Each
 * command sets the sector's IsEdited and IsValid flags, logs a timestamped line to WorkerLog.txt,
 * and then calls RecalculateRace on the owning entry passed to the constructor. The flags are set
 * first, so the recalculation sees them. Unlike the lap view model, it has no breakout flag or
 * command and no colouring.
 */
using System;
using System.Windows.Input;

using TorteRex.ScoringEngine.ViewModel.Enums;

using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class RaceSectorLiveViewModel : RaceSectorViewModel
    {
        /// <summary>
        /// The owning entry, given at construction. Every command calls RecalculateRace on it, so
        /// it must not be null.
        /// </summary>
        private RaceEntryLiveViewModel _raceEntryLiveViewModel;

        public RaceSectorLiveViewModel(RaceEntryLiveViewModel raceEntryLiveViewModel)
        {
            _raceEntryLiveViewModel = raceEntryLiveViewModel;
            
            Initialize();
        }

        /// <summary>
        /// Empty, so construction only stores the owning entry.
        /// </summary>
        private void Initialize()
        {
        }

        #region DeleteCommand

        private CommandStub _deleteCommand;

        /// <summary>
        /// Created on first read and cached, so all bindings share one command and one handler
        /// subscription.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new CommandStub();
                    _deleteCommand.OnExecuting += new CommandStub.ExecutingEventHandler((deleteCommand_OnExecuting));
                }

                return _deleteCommand;
            }
        }

        /// <summary>
        /// Marks the sector edited and invalid before the recalculation runs.
        /// </summary>
        private void deleteCommand_OnExecuting(object parameter)
        {
            IsEdited = true;
            IsValid = false;

            Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered (in RaceSector): deleteCommand_OnExecuting"}" + Environment.NewLine, "WorkerLog.txt");

            _raceEntryLiveViewModel.RecalculateRace();
        }

        #endregion DeleteCommand

        #region UnDeleteCommand

        private CommandStub _unDeleteCommand;

        public ICommand UnDeleteCommand
        {
            get
            {
                if (_unDeleteCommand == null)
                {
                    _unDeleteCommand = new CommandStub();
                    _unDeleteCommand.OnExecuting += new CommandStub.ExecutingEventHandler((unDeleteCommand_OnExecuting));
                }

                return _unDeleteCommand;
            }
        }

        /// <summary>
        /// Restores validity but keeps IsEdited true, so the sector stays marked as edited.
        /// </summary>
        private void unDeleteCommand_OnExecuting(object parameter)
        {
            IsEdited = true;
            IsValid = true;

            Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered (in RaceSector): unDeleteCommand_OnExecuting"}" + Environment.NewLine, "WorkerLog.txt");

            _raceEntryLiveViewModel.RecalculateRace();
        }

        #endregion UnDeleteCommand

        #region UnEditCommand

        private CommandStub _unEditCommand;

        public ICommand UnEditCommand
        {
            get
            {
                if (_unEditCommand == null)
                {
                    _unEditCommand = new CommandStub();
                    _unEditCommand.OnExecuting += new CommandStub.ExecutingEventHandler((unEditCommand_OnExecuting));
                }

                return _unEditCommand;
            }
        }

        /// <summary>
        /// Only IsEdited is cleared, so IsValid keeps the value the last delete or undelete set.
        /// </summary>
        private void unEditCommand_OnExecuting(object parameter)
        {
            IsEdited = false;

            Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered (in RaceSector): unEditCommand_OnExecuting"}" + Environment.NewLine, "WorkerLog.txt");

            _raceEntryLiveViewModel.RecalculateRace();
        }
        #endregion UnEditCommand
    }
}
