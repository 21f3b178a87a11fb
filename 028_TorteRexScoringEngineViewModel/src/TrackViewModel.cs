/*
 * Runs a track-management screen. It searches tracks by name, with or without archived ones, and
 * shows the details of one result. It creates or edits a track through a separate working copy and
 * sets which track is globally selected. Search results come from the data manager through
 * SearchTracks and are wrapped in result view models. Picking a result sets SelectedTrack, which
 * the edit, archive and select commands then act on. Edits go into _editableTrack and are
 * persisted only by the save command, after which LoadTracks rebuilds the list and reselects the
 * saved track by its LID. The selected track, the practice and race running flags and the busy
 * indicator are shared through ScoringEngineGlobal.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Implements IDataErrorInfo so bound fields can ask the indexer for a per-property message.
    /// The save command reuses the same ValidateProperty method to block invalid saves.
    /// </summary>
    public class TrackViewModel : ViewModelBase, Interfaces.IScoringEngineViewModel, IDataErrorInfo
    {
        #region Fields
        /// <summary>
        /// Index of the active sub-tab. Zero is the tab whose records LoadTrackTab loads, and it is
        /// the starting value, so the constructor loads that tab.
        /// </summary>
        private long _trackSelectedIndex;

        /// <summary>
        /// These three flags switch between the edit form, its cancel button and the details panel.
        /// LoadTracks and the command handlers set them together.
        /// </summary>
        private bool _trackEditingVisible;
        /// <summary>
        /// Kept false whenever no tracks exist, so the create form cannot be dismissed until a
        /// track is saved.
        /// </summary>
        private bool _trackEditingCancelVisible;
        private bool _trackSettingsVisible;

        /// <summary>
        /// Focus request flag. Its setter notifies without an equality check, so setting it to true
        /// again still raises a change the view can react to.
        /// </summary>
        private bool _searchTrackNameFocus;
        private string _searchTrackName;
        private ObservableCollection<TrackSearchResultViewModel> _trackSearchResultViewModels;
        private bool _showArchivedTracks;
        private TrackSearchResultViewModel _selectedTrackSearchResultViewModel;
        private Track _selectedTrack;

        /// <summary>
        /// True when the form updates an existing track and false when it creates a new one. The
        /// save and cancel handlers branch on it, and EditableTrackLabel reads it.
        /// </summary>
        private bool _isEditMode;
        private bool _editableTrackNameFocus;
        /// <summary>
        /// Working copy that the form binds to through the EditableTrack* properties. It is
        /// replaced with a new Track after save, cancel and edit. Those replacements bypass the
        /// setters, so the code raises notifications by hand afterwards.
        /// </summary>
        private Track _editableTrack;
        /// <summary>
        /// Always starts with a placeholder entry whose ID is 0. Saving maps that ID to a null
        /// GlobalTrackTypeID.
        /// </summary>
        private ObservableCollection<GlobalTrackType> _editableTrackGlobalTrackTypes;
        private GlobalTrackType _editableTrackSelectedGlobalTrackType;

        private ObservableCollection<TimeZoneInfo> _editableTrackTimeZoneInfos;
        private TimeZoneInfo _editableTrackSelectedTimeZoneInfo;

        /// <summary>
        /// Created lazily on first read of TrackRecordsViewModel, which passes this view model to
        /// it.
        /// </summary>
        private TrackRecordsViewModel _trackRecodsViewModel;
        #endregion

        #region Commands
        /// <summary>
        /// Each command is created on the first read of its property, and its handler is attached
        /// at that moment.
        /// </summary>
        private CommandStub _enterOnSearchCommand;
        private CommandStub _createTrackCommand;
        private CommandStub _selectTrackCommand;
        private CommandStub _unSelectTrackCommand;
        private CommandStub _saveTrackCommand;
        private CommandStub _cancelTrackCommand;
        private CommandStub _editTrackCommand;
        private CommandStub _archiveTrackCommand;
        private CommandStub _unArchiveTrackCommand;
        #endregion

        #region Properties
        /// <summary>
        /// A changed index reloads the tab content through LoadTrackTab. Assigning the current
        /// value does nothing.
        /// </summary>
        public long TrackSelectedIndex
        {
            get { return _trackSelectedIndex; }
            set
            {
                if (_trackSelectedIndex != value)
                {
                    _trackSelectedIndex = value;
                    NotifyPropertyChanged("TrackSelectedIndex");

                    LoadTrackTab();
                }
            }
        }

        public bool TrackEditingVisible
        {
            get { return _trackEditingVisible; }
            set
            {
                if (_trackEditingVisible != value)
                {
                    _trackEditingVisible = value;
                    NotifyPropertyChanged("TrackEditingVisible");
                }
            }
        }

        public bool TrackEditingCancelVisible
        {
            get { return _trackEditingCancelVisible; }
            set
            {
                if (_trackEditingCancelVisible != value)
                {
                    _trackEditingCancelVisible = value;
                    NotifyPropertyChanged("TrackEditingCancelVisible");
                }
            }
        }

        public bool TrackSettingsVisible
        {
            get { return _trackSettingsVisible; }
            set
            {
                if (_trackSettingsVisible != value)
                {
                    _trackSettingsVisible = value;
                    NotifyPropertyChanged("TrackSettingsVisible");
                }
            }
        }

        /// <summary>
        /// No equality check here, so the view receives the focus request even when the flag is
        /// already true.
        /// </summary>
        public bool SearchTrackNameFocus
        {
            get { return _searchTrackNameFocus; }
            set
            {
                _searchTrackNameFocus = value;
                NotifyPropertyChanged("SearchTrackNameFocus");
            }
        }

        /// <summary>
        /// Each distinct new value runs a fresh query with the current archived filter and replaces
        /// TrackSearchResultViewModels. An unchanged value does not query again.
        /// </summary>
        public string SearchTrackName
        {
            get { return _searchTrackName; }
            set
            {
                if (_searchTrackName != value)
                {
                    _searchTrackName = value;
                    NotifyPropertyChanged("SearchTrackName");

                    SearchTracks(_searchTrackName, _showArchivedTracks);
                }
            }
        }

        public ObservableCollection<TrackSearchResultViewModel> TrackSearchResultViewModels
        {
            get { return _trackSearchResultViewModels; }
            set
            {
                if (_trackSearchResultViewModels != value)
                {
                    _trackSearchResultViewModels = value;
                    NotifyPropertyChanged("TrackSearchResultViewModels");
                }
            }
        }

        /// <summary>
        /// ViewTrackDetails runs even when the value is unchanged, so reassigning the same result
        /// refreshes SelectedTrack from it. Assigning null clears the details panel.
        /// </summary>
        public TrackSearchResultViewModel SelectedTrackSearchResultViewModel
        {
            get { return _selectedTrackSearchResultViewModel; }
            set
            {
                if (_selectedTrackSearchResultViewModel != value)
                {
                    _selectedTrackSearchResultViewModel = value;
                    NotifyPropertyChanged("SelectedTrackSearchResultViewModel");
                }

                ViewTrackDetails();
            }
        }

        public ObservableCollection<TimeZoneInfo> EditableTrackTimeZoneInfos
        {
            get { return _editableTrackTimeZoneInfos; }
            set
            {
                if (_editableTrackTimeZoneInfos != value)
                {
                    _editableTrackTimeZoneInfos = value;
                    NotifyPropertyChanged("EditableTrackTimeZoneInfos");
                }
            }
        }

        /// <summary>
        /// IsActive, IsSelected and SelectedTrackTimeZoneInfo are computed from this track, so
        /// their notifications are raised here as well.
        /// </summary>
        public Track SelectedTrack
        {
            get { return _selectedTrack; }
            set
            {
                if (_selectedTrack != value)
                {
                    _selectedTrack = value;
                    NotifyPropertyChanged("SelectedTrack");
                    NotifyPropertyChanged("IsActive");
                    NotifyPropertyChanged("IsSelected");
                    NotifyPropertyChanged("SelectedTrackTimeZoneInfo");
                }
            }
        }

        /// <summary>
        /// Resolves the stored zone ID on every read through TimeZoneInfo.FindSystemTimeZoneById.
        /// It returns null when there is no track or no ID. The framework throws if the ID is not
        /// known on this machine.
        /// </summary>
        public TimeZoneInfo SelectedTrackTimeZoneInfo
        {
            get
            {
                if (_selectedTrack?.TimeZoneID == null)
                {
                    return null;
                }

                return TimeZoneInfo.FindSystemTimeZoneById(_selectedTrack.TimeZoneID);
            }
        }

        public bool IsActive
        {
            get
            {
                if (_selectedTrack == null)
                {
                    return false;
                }

                return _selectedTrack.IsActive;
            }
        }

        /// <summary>
        /// Compares the view's track with the global selection by LID. Both operands are nullable,
        /// so if neither track is set the comparison yields true.
        /// </summary>
        public bool IsSelected
        {
            get { return _selectedTrack?.LID == ScoringEngineGlobal.SelectedTrack?.LID; }
        }

        public string EditableTrackLabel
        {
            get { return _isEditMode == true ? "Edit Track" : "Create Track"; }
        }

        public bool EditableTrackNameFocus
        {
            get { return _editableTrackNameFocus; }
            set
            {
                _editableTrackNameFocus = value;
                NotifyPropertyChanged("EditableTrackNameFocus");
            }
        }

        /// <summary>
        /// Smart capitalization, when enabled, is applied before the comparison. The stored value
        /// and the change check therefore both use the transformed text. Example: typing the
        /// already-capitalized form of the current name raises no notification.
        /// </summary>
        public string EditableTrackName
        {
            get { return _editableTrack.Name; }
            set
            {
                if (ScoringEngineGlobal.ApplySmartCapitalization == true)
                {
                    //Add capitalization if required.
                    value = Helpers.DisplayHelper.ApplySmartCapitalization(value);
                }

                if (_editableTrack.Name != value)
                {
                    _editableTrack.Name = value;
                    NotifyPropertyChanged("EditableTrackName");
                }
            }
        }

        /// <summary>
        /// Besides holding the selected zone, the setter writes the zone's Id into the working
        /// copy. Selecting null clears TimeZoneID. Nothing is written when the same zone is
        /// assigned again.
        /// </summary>
        public TimeZoneInfo EditableTrackTimeZoneInfo
        {
            get { return _editableTrackSelectedTimeZoneInfo; }
            set
            {
                if (_editableTrackSelectedTimeZoneInfo != value)
                {
                    _editableTrackSelectedTimeZoneInfo = value;
                    NotifyPropertyChanged("EditableTrackTimeZoneInfo");

                    _editableTrack.TimeZoneID = _editableTrackSelectedTimeZoneInfo?.Id;
                }
            }
        }

        public ObservableCollection<GlobalTrackType> EditableTrackGlobalTrackTypes
        {
            get { return _editableTrackGlobalTrackTypes; }
            set
            {
                if (_editableTrackGlobalTrackTypes != value)
                {
                    _editableTrackGlobalTrackTypes = value;
                    NotifyPropertyChanged("EditableTrackGlobalTrackTypes");
                }
            }
        }

        /// <summary>
        /// Only the selection is stored here. The type is copied into
        /// _editableTrack.GlobalTrackTypeID by the save handler.
        /// </summary>
        public GlobalTrackType EditableTrackSelectedGlobalTrackType
        {
            get { return _editableTrackSelectedGlobalTrackType; }
            set
            {
                if (_editableTrackSelectedGlobalTrackType != value)
                {
                    _editableTrackSelectedGlobalTrackType = value;
                    NotifyPropertyChanged("EditableTrackSelectedGlobalTrackType");
                }
            }
        }

        /// <summary>
        /// Writes straight through to the working copy. Notification is raised only on a real
        /// change.
        /// </summary>
        public DateTime EditableTrackLastLayoutChangeDate
        {
            get { return _editableTrack.LastLayoutChangeDate; }
            set
            {
                if (value != _editableTrack.LastLayoutChangeDate)
                {
                    _editableTrack.LastLayoutChangeDate = value;
                    NotifyPropertyChanged("EditableTrackLastLayoutChangeDate");
                }
            } 
        }

        public decimal EditableTrackLengthMeters
        {
            get { return _editableTrack.LengthMeters; }
            set 
            { 
                if (value != _editableTrack.LengthMeters)
                {
                    _editableTrack.LengthMeters = value;
                    NotifyPropertyChanged("EditableTrackLengthMeters");
                }
            }
        }

        /// <summary>
        /// The setter does not rerun the search. The Ctrl+U handler toggles this flag and then
        /// calls SearchTracks itself.
        /// </summary>
        public bool ShowArchivedTracks
        {
            get { return _showArchivedTracks; }
            set
            {
                if (_showArchivedTracks != value)
                {
                    _showArchivedTracks = value;
                    NotifyPropertyChanged("ShowArchivedTracks");
                }
            }
        }

        /// <summary>
        /// Lazy creation means the records view model exists only once the UI or LoadTrackTab first
        /// reads this property.
        /// </summary>
        public TrackRecordsViewModel TrackRecordsViewModel
        {
            get 
            {
                if (_trackRecodsViewModel == null)
                {
                    _trackRecodsViewModel = new TrackRecordsViewModel(this);
                }
                return _trackRecodsViewModel; 
            }
        }

        /// <summary>
        /// Bound to Enter in the search box. Its handler acts only when the search produced no
        /// results.
        /// </summary>
        public ICommand EnterOnSearchCommand
        {
            get
            {
                if (_enterOnSearchCommand == null)
                {
                    _enterOnSearchCommand = new CommandStub();
                    _enterOnSearchCommand.OnExecuting += new CommandStub.ExecutingEventHandler(enterOnSearchCommand_OnExecuting);
                }

                return _enterOnSearchCommand;
            }
        }

        public ICommand CreateTrackCommand
        {
            get
            {
                if (_createTrackCommand == null)
                {
                    _createTrackCommand = new CommandStub();
                    _createTrackCommand.OnExecuting += new CommandStub.ExecutingEventHandler(createTrackCommand_OnExecuting);
                }

                return _createTrackCommand;
            }
        }

        public ICommand SelectTrackCommand
        {
            get
            {
                if (_selectTrackCommand == null)
                {
                    _selectTrackCommand = new CommandStub();
                    _selectTrackCommand.OnExecuting += new CommandStub.ExecutingEventHandler(selectTrackCommand_OnExecuting);
                }

                return _selectTrackCommand;
            }
        }

        public ICommand UnSelectTrackCommand
        {
            get
            {
                if (_unSelectTrackCommand == null)
                {
                    _unSelectTrackCommand = new CommandStub();
                    _unSelectTrackCommand.OnExecuting += new CommandStub.ExecutingEventHandler(unSelectTrackCommand_OnExecuting);
                }

                return _unSelectTrackCommand;
            }
        }

        public ICommand SaveTrackCommand
        {
            get
            {
                if (_saveTrackCommand == null)
                {
                    _saveTrackCommand = new CommandStub();
                    _saveTrackCommand.OnExecuting += new CommandStub.ExecutingEventHandler(saveTrackCommand_OnExecuting);
                }

                return _saveTrackCommand;
            }
        }

        public ICommand CancelTrackCommand
        {
            get
            {
                if (_cancelTrackCommand == null)
                {
                    _cancelTrackCommand = new CommandStub();
                    _cancelTrackCommand.OnExecuting += new CommandStub.ExecutingEventHandler(cancelTrackCommand_OnExecuting);
                }

                return _cancelTrackCommand;
            }
        }

        public ICommand EditTrackCommand
        {
            get
            {
                if (_editTrackCommand == null)
                {
                    _editTrackCommand = new CommandStub();
                    _editTrackCommand.OnExecuting += new CommandStub.ExecutingEventHandler(editTrackCommand_OnExecuting);
                }

                return _editTrackCommand;
            }
        }
              
        public ICommand ArchiveTrackCommand
        {
            get
            {
                if (_archiveTrackCommand == null)
                {
                    _archiveTrackCommand = new CommandStub();
                    _archiveTrackCommand.OnExecuting += new CommandStub.ExecutingEventHandler(archiveTrackCommand_OnExecuting);
                }

                return _archiveTrackCommand;
            }
        }

        public ICommand UnArchiveTrackCommand
        {
            get
            {
                if (_unArchiveTrackCommand == null)
                {
                    _unArchiveTrackCommand = new CommandStub();
                    _unArchiveTrackCommand.OnExecuting += new CommandStub.ExecutingEventHandler(unArchiveTrackCommand_OnExecuting);
                }

                return _unArchiveTrackCommand;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initialize must run first, because later steps read _searchTrackName and write through
        /// _editableTrack. LoadTracks then fills the lists and panels. LoadTrackTab loads the
        /// records tab, since the index starts at 0.
        /// </summary>
        public TrackViewModel()
        {
            Initialize();
            LoadTracks();
            LoadTrackTab();

            // Subscribes to the application-wide key event. NavigateAway removes this
            // subscription.
            ScoringEngineGlobal.KeyPressed += TorteRexGlobal_KeyPressed;
        }
        #endregion

        #region Methods
        /// <summary>
        /// No work is done for this navigation call.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
            
        }

        /// <summary>
        /// No work is done for this refresh call.
        /// </summary>
        public void RefreshTo()
        {
            
        }

        /// <summary>
        /// Unsubscribing lets this instance stop handling global keys once the screen is left.
        /// </summary>
        public void NavigateAway()
        {
            ScoringEngineGlobal.KeyPressed -= TorteRexGlobal_KeyPressed;
        }

        /// <summary>
        /// Starts the search text as empty rather than null and gives the EditableTrack* properties
        /// an object to read.
        /// </summary>
        private void Initialize()
        {
            _searchTrackName = string.Empty;

            _editableTrack = new Track();
        }

        /// <summary>
        /// Rebuilds the type and time-zone lists and reruns the track search. It then resolves the
        /// global selection among the results and sets panel visibility. With zero results it opens
        /// a blank create form. Several handlers call it after a change to refresh the whole
        /// screen.
        /// </summary>
        private void LoadTracks()
        {
            List<GlobalTrackType> editableGlobalTrackTypes = new List<GlobalTrackType>();
            // Placeholder at index 0 with ID 0. Selectors default to it, and saving turns it into
            // a null type.
            editableGlobalTrackTypes.Add(new GlobalTrackType() { ID = 0, Name = "[Select a Type]" });
            editableGlobalTrackTypes.AddRange(ScoringEngineGlobal.DataManager.GetGlobalTrackTypesBySoftwareEditionOrderByOrderNumber(ScoringEngineGlobal.SoftwareEdition));
            EditableTrackGlobalTrackTypes = new ObservableCollection<GlobalTrackType>(editableGlobalTrackTypes);
            EditableTrackSelectedGlobalTrackType = _editableTrackGlobalTrackTypes[0];

            //Load TimeZones
            _editableTrackTimeZoneInfos = new ObservableCollection<TimeZoneInfo>(TorteRex.ScoringEngine.Model.Helpers.TimeZoneHelper.GetTimeZonesInfosCompatibleWithIana());

            // Searches with an empty name rather than the current search text, using the current
            // archived filter.
            SearchTracks(string.Empty, _showArchivedTracks);

            if (ScoringEngineGlobal.SelectedTrack != null)
            {
                // Finds the global selection among the new results by LID. If it is absent, for
                // example because it is archived and archived tracks are hidden, SelectedTrack
                // becomes null.
                SelectedTrack = _trackSearchResultViewModels.Where(x => x.TrackLID == ScoringEngineGlobal.SelectedTrack.LID).FirstOrDefault()?.GetTrack();

                if (SelectedTrack != null)
                {
                    TrackEditingVisible = false;
                    TrackEditingCancelVisible = false;
                    TrackSettingsVisible = true;
                }
                else
                {
                    TrackEditingVisible = false;
                    TrackEditingCancelVisible = false;
                    TrackSettingsVisible = false;
                }
            }
            else
            {
                TrackEditingVisible = false;
                TrackEditingCancelVisible = false;
                TrackSettingsVisible = false;
            }

            // With no tracks at all, the screen forces create mode with the cancel button hidden.
            // The user is taken straight into entering the first track.
            if (_trackSearchResultViewModels.Count == 0)
            {
                _isEditMode = false;
                NotifyPropertyChanged("EditableTrackLabel");
                TrackEditingCancelVisible = false;

                _editableTrack = new Track();
                _editableTrack.Name = string.Empty;
                // Goes through the setter rather than the field so that TimeZoneID is written and
                // the selector is notified.
                EditableTrackTimeZoneInfo = TorteRex.ScoringEngine.Model.Helpers.TimeZoneHelper.GetLocalTimeZoneInfoCompatibleWithIana();
                _editableTrack.LastLayoutChangeDate = DateTime.Today;
                _editableTrack.LengthMeters = 0;

                // No tracks exist, so the global selection is cleared as well.
                ScoringEngineGlobal.SelectedTrack = null;

                TrackEditingVisible = true;
                EditableTrackNameFocus = true;
            }
            else
            {
                SearchTrackNameFocus = true;
            }
        }

        /// <summary>
        /// Picks the query that includes archived tracks or the active-only one. It then replaces
        /// the whole result collection. Because of that, callers reselect a result by LID
        /// afterwards.
        /// </summary>
        private void SearchTracks(string name, bool showArchivedTracks)
        {
            List<Track> tracks = new List<Track>();
            if (showArchivedTracks == true)
            {
                tracks = ScoringEngineGlobal.DataManager.GetTracksByName(name);
            }
            else
            {
                tracks = ScoringEngineGlobal.DataManager.GetTracksActiveByName(name);
            }

            TrackSearchResultViewModels = ConvertTracksToTrackSearchResultViewModels(tracks);
        }

        /// <summary>
        /// Wraps each track in a result view model, marks the one matching the global selection and
        /// counts its active events. Null or empty input returns an empty collection without
        /// querying events.
        /// </summary>
        private ObservableCollection<TrackSearchResultViewModel> ConvertTracksToTrackSearchResultViewModels(List<Track> tracks)
        {
            ObservableCollection<TrackSearchResultViewModel> trackSearchResultViewModels = new ObservableCollection<TrackSearchResultViewModel>();

            if (tracks == null)
            {
                return trackSearchResultViewModels;
            }

            if (tracks.Count == 0)
            {
                return trackSearchResultViewModels;
            }

            // Active events are fetched once and counted per track. Example: events with TrackLIDs
            // 5, 5 and 7 give track 5 a count of 2 and track 7 a count of 1.
            List<Event> events = ScoringEngineGlobal.DataManager.GetEventsActive();

            foreach (Track track in tracks)
            {
                TrackSearchResultViewModel trackSearchResultViewModel = new TrackSearchResultViewModel(this, track);
                trackSearchResultViewModel.IsSelected = track.LID == ScoringEngineGlobal.SelectedTrack?.LID;
                trackSearchResultViewModel.EventsCount = events.Where(x => x.TrackLID == track.LID).Count();
                trackSearchResultViewModels.Add(trackSearchResultViewModel);
            }

            return trackSearchResultViewModels;
        }

        /// <summary>
        /// Copies the chosen result's track into SelectedTrack and shows the details panel. A null
        /// result hides the panel and clears the track.
        /// </summary>
        private void ViewTrackDetails()
        {
            if (_selectedTrackSearchResultViewModel == null)
            {
                SelectedTrack = null;
                TrackSettingsVisible = false;
                return;
            }

            SelectedTrack = _selectedTrackSearchResultViewModel.GetTrack();
            TrackSettingsVisible = true;
        }

        /// <summary>
        /// Wraps the load in the busy indicator. Only tab index 0 has content loaded here.
        /// </summary>
        private void LoadTrackTab()
        {
            ScoringEngineGlobal.OnWaitingRequest();

            if (_trackSelectedIndex == 0)
            {
                TrackRecordsViewModel.Load();
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Raised after _editableTrack is replaced by direct assignment, because that skips the
        /// setters that would otherwise notify the bindings.
        /// </summary>
        private void NotifyEditableTrack()
        {
            NotifyPropertyChanged("EditableTrackName");
            NotifyPropertyChanged("EditableTrackSelectedGlobalTrackType");
            NotifyPropertyChanged("EditableTrackLastLayoutChangeDate");
            NotifyPropertyChanged("EditableTrackLengthMeters");
        }

        /// <summary>
        /// The form edits a separate object, so cancelling leaves SelectedTrack unchanged. Only the
        /// fields listed here carry over into the copy.
        /// </summary>
        private Track CopyTrackForEditing(Track track)
        {
            Track returnTrack = new Track()
            {
                LID = track.LID,
                ID = track.ID,
                GUID = track.GUID,
                IsActive = track.IsActive,
                Name = track.Name,
                TimeZoneID = track.TimeZoneID,
                GlobalTrackTypeID = track.GlobalTrackTypeID,
                LastLayoutChangeDate = track.LastLayoutChangeDate,
                LengthMeters = track.LengthMeters
            };

            return returnTrack;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Pressing Enter with no matching tracks opens the create form, pre-filled with the search
        /// text.
        /// </summary>
        private void enterOnSearchCommand_OnExecuting(object parameter)
        {
            if (TrackSearchResultViewModels.Count == 0)
            {
                createTrackCommand_OnExecuting(null);
            }
        }

        /// <summary>
        /// Sets up create mode with defaults: the search text as the name (through the capitalizing
        /// setter), the local time zone, the placeholder type, today's date and a length of 0.
        /// </summary>
        private void createTrackCommand_OnExecuting(object parameter)
        {
            _isEditMode = false;
            NotifyPropertyChanged("EditableTrackLabel");
            EditableTrackName = _searchTrackName;
            EditableTrackTimeZoneInfo = TorteRex.ScoringEngine.Model.Helpers.TimeZoneHelper.GetLocalTimeZoneInfoCompatibleWithIana();
            EditableTrackSelectedGlobalTrackType = EditableTrackGlobalTrackTypes[0];
            EditableTrackLastLayoutChangeDate = DateTime.Today;
            EditableTrackLengthMeters = 0;
            _editableTrack.TimeZoneID = _editableTrackSelectedTimeZoneInfo?.Id;

            TrackEditingVisible = true;
            TrackEditingCancelVisible = true;
            EditableTrackNameFocus = true;
        }
        
        /// <summary>
        /// Makes the viewed track the global selection. It refuses while practice or a race is
        /// running.
        /// </summary>
        private void selectTrackCommand_OnExecuting(object parameter)
        {
            if (_selectedTrack == null)
            {
                return;
            }

            if (ScoringEngineGlobal.IsPracticeRunning == true)
            {
                ScoringEngineGlobal.ShowErrorMessage("Select Track", "You can not select a new track while practice is running");
                return;
            }

            if (ScoringEngineGlobal.IsRaceRunning == true)
            {
                ScoringEngineGlobal.ShowErrorMessage("Select Track", "You can not select a new track while a race is running");
                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();

            ScoringEngineGlobal.SelectedTrack = _selectedTrack;

            // Rebuilding the list refreshes every result's IsSelected flag and event count. The
            // track is then reselected by LID so its details stay visible.
            LoadTracks();
            SelectedTrackSearchResultViewModel = _trackSearchResultViewModels.Where(x => x.TrackLID == _selectedTrack.LID).FirstOrDefault();

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Clears the global selection under the same running-session guards as selecting a track.
        /// </summary>
        private void unSelectTrackCommand_OnExecuting(object parameter)
        {
            if (ScoringEngineGlobal.IsPracticeRunning == true)
            {
                ScoringEngineGlobal.ShowErrorMessage("Un-Select Track", "You can not un-select a new track while practice is running");
                return;
            }

            if (ScoringEngineGlobal.IsRaceRunning == true)
            {
                ScoringEngineGlobal.ShowErrorMessage("Un-Select Track", "You can not un-select a new track while a race is running");
                return;
            }

            // The LID is read before SelectedTrack is set to null, because it is needed afterwards
            // to reselect the result in the rebuilt list.
            long trackLID = _selectedTrack.LID;

            ScoringEngineGlobal.SelectedTrack = null;
            SelectedTrack = null;

            LoadTracks();
            SelectedTrackSearchResultViewModel = _trackSearchResultViewModels.Where(x => x.TrackLID == trackLID).FirstOrDefault();
        }

        /// <summary>
        /// Checks the name, then the length, then the type, and stops at the first failure with its
        /// message. Example: an empty name with a length of -5 reports only the name message.
        /// </summary>
        private void saveTrackCommand_OnExecuting(object parameter)
        {
            if (ValidateProperty("EditableTrackName") != null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Save Track", ValidateProperty("EditableTrackName"));
                return;
            }

            if (ValidateProperty("EditableTrackLengthMeters") != null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Save Track", ValidateProperty("EditableTrackLengthMeters"));
                return;
            }

            if (ValidateProperty("EditableTrackSelectedGlobalTrackType") != null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Save Track", ValidateProperty("EditableTrackSelectedGlobalTrackType"));
                return;
            }
            ScoringEngineGlobal.OnWaitingRequest();

            if (_isEditMode == true)
            {
                // The placeholder type (ID 0) is stored as null, and any other type as its ID.
                _editableTrack.GlobalTrackTypeID = (_editableTrackSelectedGlobalTrackType.ID == 0 ? (long?)null : _editableTrackSelectedGlobalTrackType.ID);
                ScoringEngineGlobal.DataManager.UpdateTrack(_editableTrack);

                //upate active event cloudsync
                List<Event> events = ScoringEngineGlobal.DataManager.GetEventsByTrackLID(_editableTrack.LID);
                // One cloud-sync entry is queued per event returned for this track.
                foreach (Event e in events)
                {
                    ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Event, e.LID);
                }

                // If the edited track is the global one, the global reference is swapped to the
                // saved working copy so it carries the new values.
                if (ScoringEngineGlobal.SelectedTrack?.LID == _editableTrack.LID)
                {
                    ScoringEngineGlobal.SelectedTrack = _editableTrack;
                }

                // The LID is read before LoadTracks because the empty-list branch of LoadTracks
                // replaces _editableTrack.
                long trackLID = _editableTrack.LID;
                LoadTracks();
                SelectedTrackSearchResultViewModel = _trackSearchResultViewModels.Where(x => x.TrackLID == trackLID).FirstOrDefault();
            }
            else
            {
                // Creates the track from the working copy's fields, again mapping the placeholder
                // type to null, and uses the returned track's LID for reselection.
                Track track = ScoringEngineGlobal.DataManager.CreateTrack(true, _editableTrack.Name,
                    _editableTrack.TimeZoneID, (_editableTrackSelectedGlobalTrackType.ID == 0 ? (long?)null : _editableTrackSelectedGlobalTrackType.ID), _editableTrack.LastLayoutChangeDate, _editableTrack.LengthMeters);
                
                LoadTracks();
                SelectedTrackSearchResultViewModel = _trackSearchResultViewModels.Where(x => x.TrackLID == track.LID).FirstOrDefault();

                // The new track becomes the global selection only when nothing is running. This
                // avoids the error messages the select handler would show otherwise.
                if (ScoringEngineGlobal.IsPracticeRunning == false && ScoringEngineGlobal.IsRaceRunning == false)
                {
                    selectTrackCommand_OnExecuting(null);
                }

                LoadTrackTab();
            }

            // Both paths end by resetting the form to defaults. Fields written directly are
            // followed by manual notifications, since their setters are not used.
            _editableTrack = new Track();
            _editableTrack.Name = string.Empty;
            NotifyPropertyChanged("EditableTrackName");
            EditableTrackTimeZoneInfo = TorteRex.ScoringEngine.Model.Helpers.TimeZoneHelper.GetLocalTimeZoneInfoCompatibleWithIana();
            EditableTrackSelectedGlobalTrackType = EditableTrackGlobalTrackTypes[0];
            _editableTrack.LastLayoutChangeDate = DateTime.Today;
            NotifyPropertyChanged("EditableTrackLastLayoutChangeDate");
            _editableTrack.LengthMeters = 0;
            NotifyPropertyChanged("EditableTrackLengthMeters");
            TrackEditingVisible = false;
            TrackSettingsVisible = true;

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Resets the form to defaults. In edit mode it returns to the details panel. In create
        /// mode LoadTracks decides visibility again, and with no tracks it reopens the create form.
        /// </summary>
        private void cancelTrackCommand_OnExecuting(object parameter)
        {
            _editableTrack = new Track();
            _editableTrack.Name = string.Empty;
            NotifyPropertyChanged("EditableTrackName");
            EditableTrackTimeZoneInfo = TorteRex.ScoringEngine.Model.Helpers.TimeZoneHelper.GetLocalTimeZoneInfoCompatibleWithIana();
            EditableTrackSelectedGlobalTrackType = EditableTrackGlobalTrackTypes[0];
            _editableTrack.LastLayoutChangeDate = DateTime.Today;
            NotifyPropertyChanged("EditableTrackLastLayoutChangeDate");
            _editableTrack.LengthMeters = 0;
            NotifyPropertyChanged("EditableTrackLengthMeters");
            
            if (_isEditMode == true)
            {
                TrackEditingVisible = false;
                TrackSettingsVisible = true;
            }
            else
            {
                LoadTracks();
            }
        }

        /// <summary>
        /// Loads a copy of the selected track into the form and maps its stored IDs back to entries
        /// in the time-zone and type lists.
        /// </summary>
        private void editTrackCommand_OnExecuting(object parameter)
        {
            if (SelectedTrack == null)
            {
                return;
            }

            _isEditMode = true;
            NotifyPropertyChanged("EditableTrackLabel");
            TrackEditingVisible = true;
            TrackEditingCancelVisible = true;
            TrackSettingsVisible = false;
            _editableTrack = CopyTrackForEditing(SelectedTrack);
            TimeZoneInfo timeZoneInfo = _editableTrackTimeZoneInfos.FirstOrDefault(x => x.Id == _editableTrack.TimeZoneID);
            EditableTrackTimeZoneInfo = timeZoneInfo;
            // The setter writes TimeZoneID only when the selection changes. This line keeps the ID
            // in step anyway. Example: if the copy's zone ID is missing from the list and the
            // selector already held null, the setter does nothing and this line clears the
            // unmatched ID.
            _editableTrack.TimeZoneID = _editableTrackSelectedTimeZoneInfo?.Id;

            // A null GlobalTrackTypeID matches no entry, so it and any unknown ID fall back to the
            // placeholder at index 0.
            GlobalTrackType globalTrackType = _editableTrackGlobalTrackTypes.FirstOrDefault(x => x.ID == _editableTrack.GlobalTrackTypeID);
            if (globalTrackType != null)
            {
                EditableTrackSelectedGlobalTrackType = globalTrackType;
            }
            else
            {
                EditableTrackSelectedGlobalTrackType = _editableTrackGlobalTrackTypes[0];
            }

            // The name, date and length changed by swapping objects rather than through setters,
            // so the bindings are told here.
            NotifyEditableTrack();
            EditableTrackNameFocus = true;
        }

        /// <summary>
        /// The running-session guard applies only when the track being archived is the global
        /// selection. Other tracks can be archived at any time once confirmed.
        /// </summary>
        private void archiveTrackCommand_OnExecuting(object parameter)
        {
            if (ScoringEngineGlobal.SelectedTrack?.LID == SelectedTrack.LID)
            {
                if (ScoringEngineGlobal.IsPracticeRunning == true)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Archive Track", "You can not archive the track while practice is running");
                    return;
                }

                if (ScoringEngineGlobal.IsRaceRunning == true)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Archive Track", "You can not archive the track while a race is running");
                    return;
                }
            }

            if (ScoringEngineGlobal.ShowYesNoWarningMessage("Archive Track", "Are you sure you want to archive the track (" + _selectedTrack.Name + ")?") == false)
            {
                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();

            // Archiving sets IsActive to false and persists the change. The record itself stays in
            // place.
            SelectedTrack.IsActive = false;
            ScoringEngineGlobal.DataManager.UpdateTrack(SelectedTrack);

            NotifyPropertyChanged("IsActive");

            long selectedTrackLID = 0;
            if (_selectedTrack != null)
            {
                selectedTrackLID = _selectedTrack.LID;
            }

            // Reruns the search with the current text and filter. When archived tracks are hidden,
            // the archived track is not found, so the selection and details panel clear.
            SearchTracks(_searchTrackName, _showArchivedTracks);
            SelectedTrackSearchResultViewModel = TrackSearchResultViewModels.Where(x => x.LID == selectedTrackLID).FirstOrDefault();

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Reactivates the viewed track. Unlike archiving, it has no running-session check and asks
        /// for no confirmation.
        /// </summary>
        private void unArchiveTrackCommand_OnExecuting(object parameter)
        {
            if (_selectedTrack == null)
            {
                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();

            _selectedTrack.IsActive = true;
            ScoringEngineGlobal.DataManager.UpdateTrack(_selectedTrack);

            NotifyPropertyChanged("IsActive");

            long selectedTrackLID = 0;
            if (_selectedTrack != null)
            {
                selectedTrackLID = _selectedTrack.LID;
            }

            SearchTracks(_searchTrackName, _showArchivedTracks);
            SelectedTrackSearchResultViewModel = TrackSearchResultViewModels.Where(x => x.LID == selectedTrackLID).FirstOrDefault();

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Ctrl+U, with either Ctrl key, toggles whether archived tracks are listed. It then reruns
        /// the search and tries to keep the same track selected.
        /// </summary>
        private void TorteRexGlobal_KeyPressed(object sender, EventArgs e)
        {
            System.Windows.Input.KeyEventArgs keys = (System.Windows.Input.KeyEventArgs)e;
            if ((System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) == true) || (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl) == true))
            {
                if (keys.Key == System.Windows.Input.Key.U)
                {
                    ScoringEngineGlobal.OnWaitingRequest();

                    ShowArchivedTracks = !ShowArchivedTracks;

                    long selectedTrackLID = 0;
                    if (_selectedTrack != null)
                    {
                        selectedTrackLID = _selectedTrack.LID;
                    }

                    SearchTracks(_searchTrackName, _showArchivedTracks);
                    SelectedTrackSearchResultViewModel = TrackSearchResultViewModels.Where(x => x.LID == selectedTrackLID).FirstOrDefault();

                    ScoringEngineGlobal.OnAvailableRequest();
                }
            }
        }
        #endregion

        #region IDataErrorInfo Interface Implemenation

        /// <summary>
        /// There is no object-level error. Messages come per property through the indexer.
        /// </summary>
        public string Error => string.Empty;
        public string this[string propertyName] => ValidateProperty(propertyName);

        /// <summary>
        /// Returns null when the property is valid or is not one of the names checked here.
        /// Otherwise it returns the message to show.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string validationMessage = null;

            switch (propertyName)
            {
                case nameof(EditableTrackName):
                    if (string.IsNullOrWhiteSpace(EditableTrackName))
                    {
                        validationMessage = "A track name is required.";
                    }
                    break;
                case nameof(EditableTrackTimeZoneInfo):
                    if (EditableTrackTimeZoneInfo == null)
                    {
                        validationMessage = "A track time zone is required.";
                    }
                    break;
                case nameof(EditableTrackSelectedGlobalTrackType):
                    if (EditableTrackSelectedGlobalTrackType == null)
                    {
                        validationMessage = "A track type is required.";
                    }
                    break;
                // Zero passes and only negative lengths fail. Example: 0 is accepted and -1 is
                // rejected.
                case nameof(EditableTrackLengthMeters):
                    if (EditableTrackLengthMeters < 0)
                    {
                        validationMessage = "The track length must be greater than 0.";
                    }
                    break;
            }

            return validationMessage;
        }

        #endregion
    }
}
