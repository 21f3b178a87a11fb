/*
 * Wraps one driver's event registration for the schedule screen, reading number, colours, driver
 * details and race class straight from the model objects passed in. A sortable form of the
 * permanent number is worked out once at construction. Its delete command asks for confirmation,
 * marks the registration as not registered, saves it, queues the event's entry list through
 * CloudHelper when an event is selected, and has the owning schedule refresh its driver list.
 * Validation reports no errors for any property.
 */
using System;

using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class ScheduleDriverViewModel : ViewModelBase, IDataErrorInfo
    {
        private ScheduleViewModel _scheduleViewModel;
        private EventRegistration _eventRegistration;
        private Driver _driver;
        private RaceClass _raceClass;
        /// <summary>
        /// Computed from PermanentNumber only in the constructor; if the registration's number
        /// changes later, this value is not recomputed.
        /// </summary>
        private Int64 _sortPermanentNumber;
        private CommandStub _deleteEventRegistrationCommand;

        #region Properties
        /// <summary>
        /// Getters here read the model on every call and raise no change notification of their own.
        /// </summary>
        public string PermanentNumber
        {
            get { return _eventRegistration.PermanentNumber; }
        }

        public Int64 SortPermanentNumber
        {
            get { return _sortPermanentNumber; }
        }

        public string PrimaryColor
        {
            get { return _eventRegistration.PrimaryColor; }
        }

        public string SecondaryColor
        {
            get { return _eventRegistration.SecondaryColor; }
        }

        public Int64 EventRegistrationLID
        {
            get { return _eventRegistration.LID; }
        }

        public Int64 DriverLID
        {
            get { return _driver.LID; }
        }

        public byte[] DriverPicture
        {
            get { return _driver.Picture; }
        }
        
        public string DriverName
        {
            get { return DisplayHelper.DriverNameDisplay(_driver); }
        }

        public string RaceClassColor
        {
            get { return _raceClass.Color; }
        }

        public string RaceClassName
        {
            get { return _raceClass.Name; }
        }

        public Int64 RaceClassLID
        {
            get { return _raceClass.LID; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// None of the arguments is checked for null. A null eventRegistration throws in this
        /// constructor, while a null driver or raceClass throws only when a property reading it is
        /// used.
        /// </summary>
        public ScheduleDriverViewModel(ScheduleViewModel scheduleViewModel, EventRegistration eventRegistration, Driver driver, RaceClass raceClass)
        {
            _scheduleViewModel = scheduleViewModel;
            _eventRegistration = eventRegistration;
            _driver = driver;
            _raceClass = raceClass;
            _sortPermanentNumber = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(_eventRegistration.PermanentNumber);
        }

        #endregion

        #region Commands
        public ICommand DeleteEventRegistrationCommand
        {
            get
            {
                if (_deleteEventRegistrationCommand == null)
                {
                    _deleteEventRegistrationCommand = new CommandStub();
                    if (_deleteEventRegistrationCommand != null)
                    {
                        _deleteEventRegistrationCommand.OnExecuting += deleteEventRegistrationCommand_OnExecuting;
                    }
                }

                return _deleteEventRegistrationCommand;
            }
        }

        /// <summary>
        /// The command parameter is unused. Answering no leaves everything unchanged.
        /// </summary>
        private void deleteEventRegistrationCommand_OnExecuting(object parameter)
        {
            if (ScoringEngineGlobal.ShowYesNoWarningMessage(
                "Delete Event Registration",
                string.Format("Are you sure you want to remove this {0}'s class registration from the event?", DisplayHelper.DriverDisplay())) == true)
            {
                // The registration is kept and flagged instead of removed. It is saved through
                // DataManager, and the schedule's driver list is refreshed only after that save.
                _eventRegistration.IsRegistered = false;
                ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                if (ScoringEngineGlobal.SelectedEvent != null)
                {
                    CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);
                }

                _scheduleViewModel.RefreshDriversOut();
            }
        }
        #endregion

        #region IDataErrorInfo Members
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Every property validates to an empty string, which IDataErrorInfo treats as no error, so
        /// bound fields never show a validation error from this class.
        /// </summary>
        public string this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        public string ValidateProperty(string propertyName)
        {
            return String.Empty;
        }
        #endregion
    }
}
