/*
 * Lets a user search the CalneVo service for events by ID or name, inspect one event's drivers,
 * frequencies, rounds, races and entries, and import it into the scoring engine. Changing ID or
 * Name runs a search. Choosing a result fetches its details, building drivers and frequencies
 * first and then rounds from them. It then selects the first round, which selects that round's
 * first race, which shows that race's entries. Changing the race class pushes it into every loaded
 * race, and Load must run before any search so the active events and tracks used to flag
 * already-imported results are set.
 */
using TorteRex.CalneVo.Objects.Methods.Race.RaceList;
using TorteRex.CalneVo.Objects.Methods.Race.RaceView;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventCalneVoImportViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Private Fields

        private int? _id;
        private string _name;
        /// <summary>
        /// Owning event screen; a completed import hides its CalneVo panel on it and hands it the
        /// new event to select.
        /// </summary>
        private EventViewModel _eventViewModel;

        /// <summary>
        /// Filled by Load; search results are matched against these to tell new events from ones
        /// already imported into an active event on an active track.
        /// </summary>
        private List<Track> _activeTracks = null;
        private List<TorteRex.ScoringEngine.Model.Event> _activeEvents = null;

        private ObservableCollection<CalneVoEventViewModel> _calneVoEventViewModels;
        private CalneVoEventViewModel _selectedCalneVoEventViewModel;

        private ObservableCollection<RaceClass> _raceClasses;
        private RaceClass _selectedRaceClass;

        private ObservableCollection<CalneVoDriverViewModel> _calneVoDriverViewModels;
        private ObservableCollection<CalneVoEventFPVFrequencyViewModel> _calneVoEventFPVFrequencyViewModels;

        private ObservableCollection<CalneVoRoundViewModel> _calneVoRoundViewModels;
        private CalneVoRoundViewModel _selectedCalneVoRoundViewModel;

        private ObservableCollection<CalneVoRaceViewModel> _calneVoRaceViewModels;
        private CalneVoRaceViewModel _selectedCalneVoRaceViewModel;

        private ObservableCollection<CalneVoRaceEntryViewModel> _calneVoRaceEntryViewModels;

        /// <summary>
        /// Both values are passed unchanged to the import as its auto-official flag and signature.
        /// </summary>
        private bool _isAutoIsOfficial;
        private string _isAutoOfficialSignature;

        private CommandStub _enterOnSearchCommand;
        private CommandStub _importSelectedEventCommand;

        #endregion

        #region Public Properties

        /// <summary>
        /// Each real change reruns the search with the current ID and Name, so editing either
        /// filter refreshes the results; assigning the same value does nothing.
        /// </summary>
        public int? ID
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    NotifyPropertyChanged("ID");
                    SearchCalneVoEvents(_id, _name);
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged("Name");
                    SearchCalneVoEvents(_id, _name);
                }
            }
        }

        public ObservableCollection<CalneVoEventViewModel> CalneVoEventViewModels
        {
            get { return _calneVoEventViewModels; }

            set
            {
                if (_calneVoEventViewModels != value)
                {
                    _calneVoEventViewModels = value;

                    NotifyPropertyChanged("CalneVoEventViewModels");
                }
            }
        }

        /// <summary>
        /// A non-null selection fetches that event's details from CalneVo; assigning null does not,
        /// so the details code can clear the selection without starting another fetch.
        /// </summary>
        public CalneVoEventViewModel SelectedCalneVoEventViewModel
        {
            get { return _selectedCalneVoEventViewModel; }
            set
            {
                if (_selectedCalneVoEventViewModel != value)
                {
                    _selectedCalneVoEventViewModel = value;

                    NotifyPropertyChanged("SelectedCalneVoEventViewModel");

                    if (value != null)
                    {
                        RetrieveCalneVoEventDetails();
                    }
                }
            }
        }

        public ObservableCollection<RaceClass> RaceClasses
        {
            get { return _raceClasses; }
            set
            {
                if (_raceClasses != value)
                {
                    _raceClasses = value;

                    NotifyPropertyChanged("RaceClasses");
                }
            }
        }

        /// <summary>
        /// Pushes the new class, including null when cleared, into every race of every loaded
        /// round.
        /// </summary>
        public RaceClass SelectedRaceClass
        {
            get { return _selectedRaceClass; }
            set
            {
                if (_selectedRaceClass != value)
                {
                    _selectedRaceClass = value;

                    NotifyPropertyChanged("SelectedRaceClass");

                    SelectRaceClass(value);
                }
            }
        }

        /// <summary>
        /// Backed by ScoringEngineGlobal rather than a field, so the choice is shared with any
        /// other code reading that global setting; IsImportingRounds works the same way.
        /// </summary>
        public bool IsImportingTransponders
        {
            get { return ScoringEngineGlobal.CalneVoIsImportingTransponders; }
            set
            {
                if (ScoringEngineGlobal.CalneVoIsImportingTransponders != value)
                {
                    ScoringEngineGlobal.CalneVoIsImportingTransponders = value;

                    NotifyPropertyChanged("IsImportingTransponders");
                }
            }
        }

        public ObservableCollection<CalneVoDriverViewModel> CalneVoDriverViewModels
        {
            get { return _calneVoDriverViewModels; }

            set
            {
                if (_calneVoDriverViewModels != value)
                {
                    _calneVoDriverViewModels = value;

                    NotifyPropertyChanged("CalneVoDriverViewModels");
                }
            }
        }

        public ObservableCollection<CalneVoEventFPVFrequencyViewModel> CalneVoEventFPVFrequencyViewModels
        {
            get { return _calneVoEventFPVFrequencyViewModels; }

            set
            {
                if (_calneVoEventFPVFrequencyViewModels != value)
                {
                    _calneVoEventFPVFrequencyViewModels = value;

                    NotifyPropertyChanged("CalneVoEventFPVFrequencyViewModels");
                }
            }
        }

        public bool IsImportingRounds
        {
            get { return ScoringEngineGlobal.CalneVoIsImportingRounds; }
            set
            {
                if (ScoringEngineGlobal.CalneVoIsImportingRounds != value)
                {
                    ScoringEngineGlobal.CalneVoIsImportingRounds = value;

                    NotifyPropertyChanged("IsImportingRounds");
                }
            }
        }

        public ObservableCollection<CalneVoRoundViewModel> CalneVoRoundViewModels
        {
            get { return _calneVoRoundViewModels; }

            set
            {
                if (_calneVoRoundViewModels != value)
                {
                    _calneVoRoundViewModels = value;

                    NotifyPropertyChanged("CalneVoRoundViewModels");
                }
            }
        }

        /// <summary>
        /// Selecting a round shows its races and auto-selects the first, which in turn shows that
        /// race's entries.
        /// </summary>
        public CalneVoRoundViewModel SelectedCalneVoRoundViewModel
        {
            get { return _selectedCalneVoRoundViewModel; }
            set
            {
                if (_selectedCalneVoRoundViewModel != value)
                {
                    _selectedCalneVoRoundViewModel = value;

                    NotifyPropertyChanged("SelectedCalneVoRoundViewModel");

                    SelectCalneVoRoundViewModel(value);
                }
            }
        }

        public ObservableCollection<CalneVoRaceViewModel> CalneVoRaceViewModels
        {
            get { return _calneVoRaceViewModels; }

            set
            {
                if (_calneVoRaceViewModels != value)
                {
                    _calneVoRaceViewModels = value;

                    NotifyPropertyChanged("CalneVoRaceViewModels");
                }
            }
        }

        /// <summary>
        /// Shows the chosen race's entries, or null when the selection is cleared.
        /// </summary>
        public CalneVoRaceViewModel SelectedCalneVoRaceViewModel
        {
            get { return _selectedCalneVoRaceViewModel; }
            set
            {
                if (_selectedCalneVoRaceViewModel != value)
                {
                    _selectedCalneVoRaceViewModel = value;

                    NotifyPropertyChanged("SelectedCalneVoRaceViewModel");

                    SelectCalneVoRaceViewModel(value);
                }
            }
        }

        public ObservableCollection<CalneVoRaceEntryViewModel> CalneVoRaceEntryViewModels
        {
            get { return _calneVoRaceEntryViewModels; }

            set
            {
                if (_calneVoRaceEntryViewModels != value)
                {
                    _calneVoRaceEntryViewModels = value;

                    NotifyPropertyChanged("CalneVoRaceEntryViewModels");
                }
            }
        }

        public bool IsAutoIsOfficial
        {
            get { return _isAutoIsOfficial; }
            set
            {
                if (_isAutoIsOfficial != value)
                {
                    _isAutoIsOfficial = value;

                    NotifyPropertyChanged("IsAutoIsOfficial");
                }
            }
        }

        public string IsAutoOfficialSignature
        {
            get { return _isAutoOfficialSignature; }
            set
            {
                if (_isAutoOfficialSignature != value)
                {
                    _isAutoOfficialSignature = value;

                    NotifyPropertyChanged("IsAutoOfficialSignature");
                }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initialize only prepares fields and the race class list; no CalneVo search runs until
        /// Load, an ID or Name change, or the search command.
        /// </summary>
        public EventCalneVoImportViewModel(EventViewModel eventViewModel)
        {
            _eventViewModel = eventViewModel;

            Initialize();
        }

        #endregion

        #region Public Procedures

        /// <summary>
        /// Active tracks and events are refreshed first because the search needs them to flag
        /// existing imports. Resetting ID and Name searches only if either was non-null, so the
        /// explicit call afterwards makes sure a search always runs; with both already null, the
        /// setters do nothing and only that last call searches.
        /// </summary>
        public void Load()
        {
            _activeTracks = ScoringEngineGlobal.DataManager.GetTracksActive();
            _activeEvents = ScoringEngineGlobal.DataManager.GetEventsActive();

            ID = null;
            Name = null;
            SearchCalneVoEvents(_id, _name);
        }

        #endregion

        #region Private Procedures

        /// <summary>
        /// Sets backing fields directly so construction raises no notifications and starts no
        /// searches. Defaults to the first active race class; with none it stays null, and
        /// validation then refuses the import.
        /// </summary>
        private void Initialize()
        {
            _id = null;
            _name = null;
            _calneVoEventViewModels = new ObservableCollection<CalneVoEventViewModel>();

            _raceClasses = new ObservableCollection<RaceClass>(ScoringEngineGlobal.DataManager.GetRaceClassesActive());

            if (_raceClasses.Count > 0)
            {
                _selectedRaceClass = _raceClasses[0];
            }


        }

        /// <summary>
        /// Shows the waiting state for the whole request; the finally block ends it on the early
        /// return and on an exception, which propagates to the caller.
        /// </summary>
        private void SearchCalneVoEvents(int? id, string name)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            try
            {
                // Either filter may be null.
                RaceListRequest calneVoRaceListRequest = new RaceListRequest();
                calneVoRaceListRequest.data = new RaceListRequestData();
                calneVoRaceListRequest.data.id = id;
                calneVoRaceListRequest.data.name = name;

                RaceListResponse calneVoRaceListResponse = ScoringEngineGlobal.CalneVoWorker.SendRaceListRequest(calneVoRaceListRequest, 1, 25);

                // A missing response or payload replaces the results with an empty list rather
                // than keeping the previous ones.
                if (calneVoRaceListResponse == null || calneVoRaceListResponse.data == null)
                {
                    CalneVoEventViewModels = new ObservableCollection<CalneVoEventViewModel>();
                    return;
                }
                
                List<CalneVoEventViewModel> eventImportFromCalneVoSearchResultViewModels = new List<CalneVoEventViewModel>();

                // Results are shown in ascending start-date order.
                calneVoRaceListResponse.data = calneVoRaceListResponse.data.OrderBy(x => x.startDate).ToArray();

                foreach (RaceListResponseData raceListResponseDataRow in calneVoRaceListResponse.data)
                {
                    CalneVoEventViewModel eventImportFromCalneVoSearchResultViewModel = new CalneVoEventViewModel(raceListResponseDataRow);

                    // A result counts as already imported only when an active event has its
                    // CalneVo ID and that event's track is active; if several match, the first is
                    // used. With no matching event the track lookup finds nothing, so the result
                    // is flagged new. For example, a result linked to an active event whose track
                    // is no longer active is still shown as new, with no EventLID.
                    TorteRex.ScoringEngine.Model.Event activeEvent = _activeEvents.Where(x => x.CalneVoRaceID == eventImportFromCalneVoSearchResultViewModel.ID).FirstOrDefault();
                    Track activeTrack = _activeTracks.Where(x => x.LID == activeEvent?.TrackLID).FirstOrDefault();

                    if (activeTrack == null)
                    {
                        eventImportFromCalneVoSearchResultViewModel.IsNewEvent = true;
                        eventImportFromCalneVoSearchResultViewModel.TrackName = string.Empty;
                        eventImportFromCalneVoSearchResultViewModel.EventLID = null;
                    }
                    else
                    {
                        eventImportFromCalneVoSearchResultViewModel.IsNewEvent = false;
                        eventImportFromCalneVoSearchResultViewModel.TrackName = activeTrack == null ? string.Empty : activeTrack.Name;
                        eventImportFromCalneVoSearchResultViewModel.EventLID = activeEvent.LID;
                    }
                    
                    eventImportFromCalneVoSearchResultViewModels.Add(eventImportFromCalneVoSearchResultViewModel);
                }


                CalneVoEventViewModels = new ObservableCollection<CalneVoEventViewModel>(eventImportFromCalneVoSearchResultViewModels);
            }
            finally
            {
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        /// <summary>
        /// Precondition: an event is selected, since its ID is read directly for the request.
        /// </summary>
        private void RetrieveCalneVoEventDetails()
        {
            ScoringEngineGlobal.OnWaitingRequest();

            try
            {
                RaceViewRequest calneVoRaceViewRequest = new RaceViewRequest();

                RaceViewResponse calneVoRaceViewResponse = ScoringEngineGlobal.CalneVoWorker.SendRaceViewRequest(calneVoRaceViewRequest, _selectedCalneVoEventViewModel.ID);

                // A response listing sub-races describes a multi-race event, so the selection is
                // cleared and nothing is loaded; the finally block still ends the waiting state.
                if (calneVoRaceViewResponse?.data?.races != null && calneVoRaceViewResponse.data.races?.Count() > 0)
                {
                    SelectedCalneVoEventViewModel = null;
                    ScoringEngineGlobal.ShowErrorMessage("CalneVo Event Selection Error", "This event consists of multiple races, and isn't supported yet in TorteRex.  Use the ID for each individual race to import them seperately.");
                    return;
                }

                // Drivers and frequencies are assigned before rounds because the round conversion
                // reads those two fields. When the response lacks entries or a schedule, the
                // null-conditional chains hand null lists to the helpers.
                CalneVoDriverViewModels = new ObservableCollection<CalneVoDriverViewModel>(CalneVoHelper.ConvertRaceViewResponseDataEntriesToCalneVoDriverViewModels(_selectedCalneVoEventViewModel, calneVoRaceViewResponse?.data?.entries?.ToList()));

                CalneVoEventFPVFrequencyViewModels = new ObservableCollection<CalneVoEventFPVFrequencyViewModel>(CalneVoHelper.ConvertRaceViewResponseDataEntriesToCalneVoEventFPVFrequencyViewModels(calneVoRaceViewResponse?.data?.entries?.ToList(), calneVoRaceViewResponse?.data?.schedule?.rounds?.ToList()));

                // Rounds are built with the race class current at this point; a later class change
                // reaches them through SelectRaceClass.
                CalneVoRoundViewModels = new ObservableCollection<CalneVoRoundViewModel>(CalneVoHelper.ConvertRaceViewResponseDataScheduleRoundsToCalneVoRoundViewModels(_selectedCalneVoEventViewModel, null, _selectedRaceClass, _calneVoDriverViewModels.ToList(), _calneVoEventFPVFrequencyViewModels.ToList(), calneVoRaceViewResponse?.data?.schedule?.rounds?.ToList()));

                // Auto-selecting the first round cascades to its first race and that race's
                // entries.
                if (CalneVoRoundViewModels.Count > 0)
                {
                    SelectedCalneVoRoundViewModel = CalneVoRoundViewModels[0];
                }
            }
            catch (Exception ex)
            {
                // Any failure while fetching or converting shows the full exception text and
                // clears the selection, which does not start another fetch.
                ScoringEngineGlobal.ShowErrorMessage("CalneVo Event Selection Error", ex.ToString());
                SelectedCalneVoEventViewModel = null;
                return;
            }
            finally
            {
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        /// <summary>
        /// Walks every race in every loaded round so all of them use the class chosen for import; a
        /// null round list or a null race list is skipped.
        /// </summary>
        private void SelectRaceClass(RaceClass selectedRaceClass)
        {
            if (_calneVoRoundViewModels != null)
            {
                foreach (CalneVoRoundViewModel calneVoRoundViewModel in _calneVoRoundViewModels)
                {
                    if (calneVoRoundViewModel.CalneVoRaceViewModels != null)
                    {
                        foreach (CalneVoRaceViewModel calneVoRaceViewModel in calneVoRoundViewModel.CalneVoRaceViewModels)
                        {
                            calneVoRaceViewModel.UpdateRaceClass(selectedRaceClass);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exposes the round's own race collection by reference, so the race view models shown are
        /// the ones the import later reads through the rounds.
        /// </summary>
        private void SelectCalneVoRoundViewModel(CalneVoRoundViewModel selectedCalneVoRoundViewModel)
        {
            CalneVoRaceViewModels = selectedCalneVoRoundViewModel == null ? null : selectedCalneVoRoundViewModel.CalneVoRaceViewModels;

            if (CalneVoRaceViewModels != null && CalneVoRaceViewModels.Count > 0)
            {
                SelectedCalneVoRaceViewModel = CalneVoRaceViewModels[0];
            }
        }

        private void SelectCalneVoRaceViewModel(CalneVoRaceViewModel selectedCalneVoRaceViewModel)
        {
            CalneVoRaceEntryViewModels = selectedCalneVoRaceViewModel == null ? null : selectedCalneVoRaceViewModel.CalneVoRaceEntryViewModels;
        }

        #endregion

        #region Event Handlers

        #region Enter On Search Command

        /// <summary>
        /// Created on first access and cached, so the handler is attached only once.
        /// </summary>
        public System.Windows.Input.ICommand EnterOnSearchCommand
        {
            get
            {
                if (_enterOnSearchCommand == null)
                {
                    _enterOnSearchCommand = new CommandStub();
                    _enterOnSearchCommand.OnExecuting += enterOnSearchCommand_OnExecuting;
                }

                return _enterOnSearchCommand;
            }
        }

        /// <summary>
        /// Reruns the search with the current filters, for example when Enter is pressed without
        /// changing them, since the setters search only on a change.
        /// </summary>
        void enterOnSearchCommand_OnExecuting(object parameter)
        {
            SearchCalneVoEvents(_id, _name);
        }
        #endregion

        #region Import Selected Event Command

        public System.Windows.Input.ICommand ImportSelectedEventCommand
        {
            get
            {
                if (_importSelectedEventCommand == null)
                {
                    _importSelectedEventCommand = new CommandStub();
                    _importSelectedEventCommand.OnExecuting += importSelectedEventCommand_OnExecuting;
                }

                return _importSelectedEventCommand;
            }
        }

        /// <summary>
        /// Checks run in order: a verified API key, a selected race class, then loaded event
        /// details. The first failure shows its message and stops before the waiting state begins.
        /// </summary>
        void importSelectedEventCommand_OnExecuting(object parameter)
        {
            if (ScoringEngineGlobal.CalneVoWorker?.IsAPIKeyVerified == false)
            {
                ScoringEngineGlobal.ShowErrorMessage("Import Error", "You have not provided a valid CalneVo API Key.");
                return;
            }

            if (ValidateProperty("SelectedRaceClass") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Import Error", ValidateProperty("SelectedRaceClass"));
                return;
            }

            if (_calneVoDriverViewModels == null || _calneVoEventFPVFrequencyViewModels == null || _calneVoRoundViewModels == null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Import Error", "An event must be selected before importing.");
                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();

            // Imports from the current lists and options. The result may be null; the panel still
            // closes, but nothing is selected or resynced.
            TorteRex.ScoringEngine.Model.Event importedEvent = CalneVoHelper.ImportCalneVoEvent(_selectedCalneVoEventViewModel, _calneVoDriverViewModels.ToList(), _calneVoEventFPVFrequencyViewModels.ToList(), _selectedRaceClass, _calneVoRoundViewModels.ToList(), _isAutoIsOfficial, _isAutoOfficialSignature);

            // When a copy-source event with a nonzero LID is set on the event screen, its options
            // are copied onto the imported event.
            if (_eventViewModel.CreateCopyEvent != null && _eventViewModel.CreateCopyEvent.LID != 0)
            {
                _eventViewModel.CopyEventOptionsOnNewEventCreation(_eventViewModel.CreateCopyEvent, importedEvent);
            }

            _eventViewModel.IsCalneVoImportVisible = false;

            if (importedEvent != null)
            {
                _eventViewModel.SelectImportedEvent(importedEvent);

                // After selecting the new event, its items are resynced with the cloud by its LID.
                CloudHelper.ResyncEventItems(ScoringEngineGlobal.DataManager, importedEvent.LID);
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        #endregion

        #region Error Interface Implementations

        /// <summary>
        /// IDataErrorInfo support: the object-level error is always empty, and the indexer returns
        /// per-property messages for binding validation.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get { return this.ValidateProperty(propertyName); }
        }

        #endregion

        #region Property Validation

        /// <summary>
        /// Returns an empty string for valid input and for any property other than
        /// SelectedRaceClass, which is invalid only when null. The import command also calls this,
        /// so one rule guards both the form and the import.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string error = string.Empty;

            switch (propertyName)
            {
                case "SelectedRaceClass":

                    if (SelectedRaceClass == null)
                    {
                        error = "A race class must be created and selected before importing.";
                    }

                    break;
            }

            return error;
        }

        #endregion

        #endregion
    }
}
