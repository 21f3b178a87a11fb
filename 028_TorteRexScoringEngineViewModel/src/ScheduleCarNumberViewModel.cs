/*
 * Offers one candidate car number for a race entry as a command. Running it writes that number
 * into the entry, saves the entry and announces the race edit, unless the entry's race is running.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class ScheduleCarNumberViewModel
    {
        private ScheduleRaceEntryViewModel _scheduleRaceEntryViewModel;
        private Int64 _carNumber;
        /// <summary>
        /// Created on the first read of ChangeCarNumberCommand and reused afterwards, with its
        /// handler attached once.
        /// </summary>
        private CommandStub _changeCarNumberCommand;

        #region Properties
        public Int64 CarNumber
        {
            get { return _carNumber; }
        }

        #endregion

        #region Constructors
        public ScheduleCarNumberViewModel(Int64 carNumber, ScheduleRaceEntryViewModel scheduleRaceEntryViewModel)
        {
            _carNumber = carNumber;
            _scheduleRaceEntryViewModel = scheduleRaceEntryViewModel;
        }
        #endregion

        #region Commands
        public ICommand ChangeCarNumberCommand
        {
            get
            {
                if (_changeCarNumberCommand == null)
                {
                    _changeCarNumberCommand = new CommandStub();
                    if (_changeCarNumberCommand != null)
                    {
                        _changeCarNumberCommand.OnExecuting += changeCarNumberCommand_OnExecuting;
                    }
                }

                return _changeCarNumberCommand;
            }
        }

        /// <summary>
        /// The command parameter is ignored; the number applied is the one this object was built
        /// with.
        /// </summary>
        private void changeCarNumberCommand_OnExecuting(object parameter)
        {
            if (_scheduleRaceEntryViewModel.IsRaceRunning == true)
            {
                ScoringEngineGlobal.ShowErrorMessage(
                    string.Format("Change {0} Number To", DisplayHelper.VehicleTypeDisplay(true)),
                    string.Format("A {0} number can not be changed while the race is running", DisplayHelper.VehicleTypeDisplay(false)));
                return;
            }

            // The number is set before UpdateRaceEntryInDatabase so the save includes it, and
            // OnRaceEditChange follows after the save with the entry's RaceLID.
            _scheduleRaceEntryViewModel.CarNumber = _carNumber;
            _scheduleRaceEntryViewModel.UpdateRaceEntryInDatabase();
            ScoringEngineGlobal.OnRaceEditChange(_scheduleRaceEntryViewModel.RaceLID);
        }
        #endregion
    }

}
