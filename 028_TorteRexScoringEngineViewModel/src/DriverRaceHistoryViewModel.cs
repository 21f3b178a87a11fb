/*
 * Builds and presents the race history of the driver selected in a DriverViewModel, as a
 * newest-first list of DriverRaceHistoryItemViewModel rows. Construction calls Initialize and then
 * Load. Load queries the data manager in a chain from race entries through event registrations,
 * active races, active rounds and active events, then joins the results for each entry in memory.
 * Two commands act on the selected row: one sends its result by SMS, choosing the drag variant by
 * start type, and the other opens either a lineup report or a race result report. The
 * IDataErrorInfo members never report an error.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class DriverRaceHistoryViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Private Members
        /// <summary>
        /// This supplies SelectedDriver, which is read on every Load and again when an SMS is sent.
        /// </summary>
        private DriverViewModel _driverViewModel;
        private List<DriverRaceHistoryItemViewModel> _driverRaceHistoryItemViewModels;
        /// <summary>
        /// The view's selection sets this field, and both commands do nothing while it is null.
        /// </summary>
        private DriverRaceHistoryItemViewModel _selectedDriverRaceHistoryItemViewModel;
        private CommandStub _smsResultsCommand;
        private CommandStub _viewSelectedRaceCommand;
        #endregion
        #region Public Properties
        public List<DriverRaceHistoryItemViewModel> DriverRaceHistoryItemViewModels
        {
            get
            {
                return _driverRaceHistoryItemViewModels;
            }
            set
            {
                // Assigning a different list reference raises the notification, so each Load
                // refreshes the bound list even when the contents are the same.
                if (_driverRaceHistoryItemViewModels != value)
                {
                    _driverRaceHistoryItemViewModels = value;
                    NotifyPropertyChanged("DriverRaceHistoryItemViewModels");
                }
            }
        }
        public DriverRaceHistoryItemViewModel SelectedDriverRaceHistoryItemViewModel
        {
            get
            {
                return _selectedDriverRaceHistoryItemViewModel;
            }
            set
            {
                // The comparison is by reference, so choosing the same row again raises nothing.
                if (_selectedDriverRaceHistoryItemViewModel != value)
                {
                    _selectedDriverRaceHistoryItemViewModel = value;
                    NotifyPropertyChanged("SelectedDriverRaceHistoryItemViewModel");
                }
            }
        }
        #endregion
        #region Constructor
        public DriverRaceHistoryViewModel(DriverViewModel driverViewModel)
        {
            _driverViewModel = driverViewModel;
            // Initialize runs first so the field holds an empty list before Load replaces it
            // through the property.
            Initialize();
            Load();
        }
        #endregion
        #region Loading, Saving, Closing
        /// <summary>
        /// This is public so it can be called again to reload. With no selected driver, the history
        /// becomes an empty list and no queries run.
        /// </summary>
        public void Load()
        {
            if (_driverViewModel.SelectedDriver != null)
            {
                DriverRaceHistoryItemViewModels = LoadDriverRaceHistoryItemViewModels();
            }
            else
            {
                DriverRaceHistoryItemViewModels = new List<DriverRaceHistoryItemViewModel>();
            }
        }
        private void Initialize()
        {
            _driverRaceHistoryItemViewModels = new List<DriverRaceHistoryItemViewModel>();
        }
        /// <summary>
        /// Each query uses the keys from the previous result, so the chain narrows step by step:
        /// the driver's entries, then the registrations of those entries, the active races of those
        /// entries, the active rounds of those races, and the active events of those rounds.
        /// </summary>
        private List<DriverRaceHistoryItemViewModel> LoadDriverRaceHistoryItemViewModels()
        {
            var driverRaceHistoryItemViewModels = new List<DriverRaceHistoryItemViewModel>();
            // load the race entries for the driver
            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByDriverLID(_driverViewModel.SelectedDriver.LID);
            // An empty result at any stage means no row can be joined, so the empty list is
            // returned and the later queries are skipped.
            if (raceEntries.Count == 0)
            {
                return driverRaceHistoryItemViewModels;
            }
            // load all the event registrations
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());
            if (eventRegistrations.Count == 0)
            {
                return driverRaceHistoryItemViewModels;
            }
            // load all the races
            var races = ScoringEngineGlobal.DataManager.GetRacesActiveByRaceLIDList(raceEntries.Select(x => x.RaceLID).ToList());
            if (races.Count == 0)
            {
                return driverRaceHistoryItemViewModels;
            }
            // load all the rounds
            var rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByRoundLIDList(races.Select(x => x.RoundLID).ToList());
            if (rounds.Count == 0)
            {
                return driverRaceHistoryItemViewModels;
            }
            // load all the events
            var events = ScoringEngineGlobal.DataManager.GetEventsActiveByEventLIDList(rounds.Select(x => x.EventLID).ToList());
            if (events.Count == 0)
            {
                return driverRaceHistoryItemViewModels;
            }
            // load all the race classes
            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
            // load all the global manufacturers
            var globalManufacturers = ScoringEngineGlobal.DataManager.GetGlobalManufacturers();
            // load all the global chassis manufacturers
            var globalChassisManufacturers = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturers();
            // An entry becomes a row only if its registration, that registration's race class, its
            // race, the race's round and the round's event are all found. Any missing link drops
            // the entry without notice, for example a race left out of the active-races query.
            // Each lookup takes the first match.
            foreach (var raceEntry in raceEntries)
            {
                // get the event registration for the race entry
                var eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();
                if (eventRegistration != null)
                {
                    // get the race class for the event registration
                    var raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                    if (raceClass != null)
                    {
                        // get the race for the race entry
                        var race = races.Where(x => x.LID == raceEntry.RaceLID).FirstOrDefault();
                        if (race != null)
                        {
                            // get the round for the race
                            var round = rounds.Where(x => x.LID == race.RoundLID).FirstOrDefault();
                            if (round != null)
                            {
                                // get the event for the round
                                var trackEvent = events.Where(x => x.LID == round.EventLID).FirstOrDefault();
                                if (trackEvent != null)
                                {
                                    // get the global manufacturer if there is one
                                    var globalManufacturer = globalManufacturers.Where(x => x.ID == eventRegistration.GlobalManufacturerID).FirstOrDefault();
                                    // get the global chassis manufacturer if there is one
                                    var globalChassisManufacturer = globalChassisManufacturers.Where(x => x.ID == eventRegistration.GlobalChassisManufacturerID).FirstOrDefault();
                                    // The manufacturer lookups use FirstOrDefault, so an ID that
                                    // matches nothing passes null into the row.
                                    driverRaceHistoryItemViewModels.Add(new DriverRaceHistoryItemViewModel(trackEvent, round, race, raceClass, raceEntry, globalManufacturer, globalChassisManufacturer));
                                }
                            }
                        }
                    }
                }
            }
            // Sorts by newest event first, then by round order and race order, both descending.
            // For example, within one event, round 2 race 3 comes before round 2 race 1, which
            // comes before any race of round 1.
            driverRaceHistoryItemViewModels = driverRaceHistoryItemViewModels.OrderByDescending(x => x.EventStartDate).ThenByDescending(x => x.RoundOrderNumber).ThenByDescending(x => x.RaceOrderNumber).ToList();
            return driverRaceHistoryItemViewModels;
        }
        #endregion
        #region SMS Results Command
        public ICommand SMSResultsCommand
        {
            get
            {
                // The command is created on the first get and its handler is attached once, so
                // every binding gets the same instance.
                if (_smsResultsCommand == null)
                {
                    _smsResultsCommand = new CommandStub();
                    _smsResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(smsResultsCommand_OnExecuting);
                }
                return _smsResultsCommand;
            }
        }
        private void smsResultsCommand_OnExecuting(object parameter)
        {
            // Requires a selected row whose race has a start type, because the start type picks
            // the send method. Otherwise nothing is sent and no waiting state is signalled.
            if (_selectedDriverRaceHistoryItemViewModel == null || !_selectedDriverRaceHistoryItemViewModel.StartType.HasValue)
            {
                return;
            }
            // Signals a waiting state before the send. The matching OnAvailableRequest call comes
            // after it.
            ScoringEngineGlobal.OnWaitingRequest();
            // Drag races use SendDragRaceResult and every other start type uses SendRaceResult.
            // Both receive the race LID and the selected driver's LID.
            if (_selectedDriverRaceHistoryItemViewModel.StartType == StartType.Drag)
            {
                SMSHelper.SendDragRaceResult(SelectedDriverRaceHistoryItemViewModel.RaceLID, _driverViewModel.SelectedDriver.LID);
            }
            else
            {
                SMSHelper.SendRaceResult(SelectedDriverRaceHistoryItemViewModel.RaceLID, _driverViewModel.SelectedDriver.LID);
            }
            ScoringEngineGlobal.OnAvailableRequest();
        }
        #endregion
        #region View Selected Race Command
        public ICommand ViewSelectedRaceCommand
        {
            get
            {
                // Lazily created like the SMS command, with its handler attached only once.
                if (_viewSelectedRaceCommand == null)
                {
                    _viewSelectedRaceCommand = new CommandStub();
                    _viewSelectedRaceCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewSelectedRaceCommand_OnExecuting);
                }
                return _viewSelectedRaceCommand;
            }
        }
        private void viewSelectedRaceCommand_OnExecuting(object parameter)
        {
            // A row with no overall final position opens the lineup report for its event, its
            // round and that single race, using the global lineup report type. A row with a
            // position opens the race result report instead.
            if (_selectedDriverRaceHistoryItemViewModel != null)
            {
                if (!_selectedDriverRaceHistoryItemViewModel.IsRaceResultAvailable)
                {
                    ScoringEngineGlobal.ReportViewModel.DisplayLineupReport(_selectedDriverRaceHistoryItemViewModel.EventLID, _selectedDriverRaceHistoryItemViewModel.RoundLID, new List<long>() { _selectedDriverRaceHistoryItemViewModel.RaceLID }, ScoringEngineGlobal.LineupReportType);
                }
                else
                {
                    ScoringEngineGlobal.ReportViewModel.DisplayRaceResultReport(_selectedDriverRaceHistoryItemViewModel.RaceLID);
                }
            }
        }
        #endregion
        #region IDataErrorInfo Members
        public string Error
        {
            get
            {
                // Always empty, so no object-level error is reported.
                return string.Empty;
            }
        }
        public string this[string propertyName]
        {
            get
            {
                // The indexer defers to ValidateProperty, which returns an empty string for every
                // name, so bound fields never show a validation error.
                return ValidateProperty(propertyName);
            }
        }
        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }
        #endregion
    }
}
