/*
 * Builds the list of race adjustments recorded for the parent's selected driver, joining each one
 * with its event, round, race, class and entry, and shows a report for the item the user selects.
 * Load gathers the driver's race entries first. It then fetches registrations, races, rounds and
 * events, each by the IDs from the step before, and returns an empty list as soon as a step finds
 * nothing. An adjustment becomes an item only if every link in its chain resolves, and items are
 * sorted with the newest event first. The view command opens a lineup report or a race result
 * report, depending on whether a result is available.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class DriverRaceAdjustmentHistoryViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Fields

        private DriverViewModel _driverViewModel;
        private List<DriverRaceAdjustmentItemViewModel> _driverRaceAdjustmentItemViewModels;
        private DriverRaceAdjustmentItemViewModel? _selectedDriverRaceAdjustmentItemViewModel;
        /// <summary>
        /// Created on first access to ViewSelectedAdjustmentCommand.
        /// </summary>
        private CommandStub _viewSelectedAdjustmentCommand;

        #endregion

        #region Properties

        public List<DriverRaceAdjustmentItemViewModel> DriverRaceAdjustmentItemViewModels
        {
            get { return _driverRaceAdjustmentItemViewModels; }
            set
            {
                if (_driverRaceAdjustmentItemViewModels != value)
                {
                    _driverRaceAdjustmentItemViewModels = value;
                    NotifyPropertyChanged("DriverRaceAdjustmentItemViewModels");
                }
            }
        }

        public DriverRaceAdjustmentItemViewModel? SelectedDriverRaceAdjustmentItemViewModel
        {
            get { return _selectedDriverRaceAdjustmentItemViewModel; }
            set
            {
                if (_selectedDriverRaceAdjustmentItemViewModel != value)
                {
                    _selectedDriverRaceAdjustmentItemViewModel = value;
                    NotifyPropertyChanged("SelectedDriverRaceAdjustmentItemViewModel");
                }
            }
        }

        #endregion

        #region Constructor

        public DriverRaceAdjustmentHistoryViewModel(DriverViewModel driverViewModel)
        {
            _driverViewModel = driverViewModel;
            Initialize();
            Load();
        }

        #endregion

        #region Methods

        /// <summary>
        /// With no selected driver the list is emptied; assigning through the property notifies the
        /// view either way.
        /// </summary>
        public void Load()
        {
            if (_driverViewModel.SelectedDriver != null)
            {
                DriverRaceAdjustmentItemViewModels = LoadDriverRaceAdjustmentItemViewModels();
            }
            else
            {
                DriverRaceAdjustmentItemViewModels = new List<DriverRaceAdjustmentItemViewModel>();
            }
        }

        #endregion

        #region Helpers

        private void Initialize()
        {
            _driverRaceAdjustmentItemViewModels = new List<DriverRaceAdjustmentItemViewModel>();
        }

        private List<DriverRaceAdjustmentItemViewModel> LoadDriverRaceAdjustmentItemViewModels()
        {
            var driverRaceAdjustmentItemViewModels = new List<DriverRaceAdjustmentItemViewModel>();

            // Relies on SelectedDriver being non-null, which Load checks before calling this
            // method.
            var raceEntryList = ScoringEngineGlobal.DataManager.GetRaceEntriesByDriverLID(_driverViewModel.SelectedDriver.LID);

            if (raceEntryList.Count == 0)
            {
                return driverRaceAdjustmentItemViewModels;
            }

            // Each fetch is narrowed by IDs from the previous step: entries give registration and
            // race IDs, races give round IDs, and rounds give event IDs.
            var eventRegistrationList = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntryList.Select(x => x.EventRegistrationLID).ToList());

            if (eventRegistrationList.Count == 0)
            {
                return driverRaceAdjustmentItemViewModels;
            }

            var raceList = ScoringEngineGlobal.DataManager.GetRacesActiveByRaceLIDList(raceEntryList.Select(x => x.RaceLID).ToList());

            if (raceList.Count == 0)
            {
                return driverRaceAdjustmentItemViewModels;
            }

            var roundList = ScoringEngineGlobal.DataManager.GetRoundsActiveByRoundLIDList(raceList.Select(x => x.RoundLID).ToList());

            if (roundList.Count == 0)
            {
                return driverRaceAdjustmentItemViewModels;
            }

            var eventList = ScoringEngineGlobal.DataManager.GetEventsActiveByEventLIDList(roundList.Select(x => x.EventLID).ToList());

            if (eventList.Count == 0)
            {
                return driverRaceAdjustmentItemViewModels;
            }

            // Classes are fetched in full, not filtered. Adjustments for all entries come back in
            // one call and are grouped per entry in memory below.
            var raceClassList = ScoringEngineGlobal.DataManager.GetRaceClasses();
            var raceAdjustmentList = ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceEntryLIDList(raceEntryList.Select(x => x.LID).ToList());

            foreach (var raceEntry in raceEntryList)
            {
                // An entry with no adjustments adds nothing; an entry with three adjustments can
                // add up to three items.
                var raceAdjustmentsForRaceEntry = raceAdjustmentList.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                foreach (var raceAdjustment in raceAdjustmentsForRaceEntry)
                {
                    var eventRegistration = eventRegistrationList.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();

                    // A missing registration, class, race, round or event drops that adjustment
                    // without any error.
                    if (eventRegistration != null)
                    {
                        var raceClass = raceClassList.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();

                        if (raceClass != null)
                        {
                            var race = raceList.Where(x => x.LID == raceEntry.RaceLID).FirstOrDefault();

                            if (race != null)
                            {
                                var round = roundList.Where(x => x.LID == race.RoundLID).FirstOrDefault();

                                if (round != null)
                                {
                                    var eventItem = eventList.Where(x => x.LID == round.EventLID).FirstOrDefault();

                                    if (eventItem != null)
                                    {
                                        driverRaceAdjustmentItemViewModels.Add(new DriverRaceAdjustmentItemViewModel(eventItem, round, race, raceClass, raceEntry, raceAdjustment));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        
            // For example, two items from the same event in rounds 2 and 1 list round 2 first;
            // inside one round, the higher race order number comes first.
            driverRaceAdjustmentItemViewModels = driverRaceAdjustmentItemViewModels.OrderByDescending(x => x.EventStartDate).ThenByDescending(x => x.RoundOrderNumber).ThenByDescending(x => x.RaceOrderNumber).ToList();

            return driverRaceAdjustmentItemViewModels;
        }

        public System.Windows.Input.ICommand ViewSelectedAdjustmentCommand
        {
            get
            {
                // Lazy creation means the handler is attached once, no matter how often the view
                // reads the property.
                if (_viewSelectedAdjustmentCommand == null)
                {
                    _viewSelectedAdjustmentCommand = new CommandStub();
                    _viewSelectedAdjustmentCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewSelectedAdjustmentCommand_OnExecuting);
                }
                return _viewSelectedAdjustmentCommand;
            }
        }

        /// <summary>
        /// Does nothing when no item is selected.
        /// </summary>
        private void viewSelectedAdjustmentCommand_OnExecuting(object parameter)
        {
            if (_selectedDriverRaceAdjustmentItemViewModel != null)
            {
                // Without a race result, the lineup report for that single race is shown, using
                // its event and round and the global lineup report type.
                if (!_selectedDriverRaceAdjustmentItemViewModel.IsRaceResultAvailable)
                {
                    ScoringEngineGlobal.ReportViewModel.DisplayLineupReport(_selectedDriverRaceAdjustmentItemViewModel.EventLID, _selectedDriverRaceAdjustmentItemViewModel.RoundLID, new List<long>() { _selectedDriverRaceAdjustmentItemViewModel.RaceLID }, ScoringEngineGlobal.LineupReportType);
                }
                else
                {
                    ScoringEngineGlobal.ReportViewModel.DisplayRaceResultReport(_selectedDriverRaceAdjustmentItemViewModel.RaceLID);
                }
            }
        }

        /// <summary>
        /// Never reports an object-level error.
        /// </summary>
        public string Error => string.Empty;

        public string? this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        /// <summary>
        /// Always returns an empty string, so no property is ever flagged.
        /// </summary>
        public string? ValidateProperty(string propertyName)
        {
            return string.Empty;
        }

        #endregion
    }
}
