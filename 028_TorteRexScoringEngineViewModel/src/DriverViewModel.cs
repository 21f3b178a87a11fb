/*
 * Runs the driver screen. It loads drivers, with their memberships, transponders, car information
 * and event registrations, into one master list of search results. It then narrows that list into
 * the filtered collection the view shows, by search tab and by the global search behavior.
 * Choosing a result sets SelectedDriver, which loads the last practice and race times and the
 * current, lazily built detail tab. Creating and editing work on a separate _editableDriver copy
 * that only the save command writes back, while archiving, picture and ability changes persist at
 * once. The constructor subscribes to the global key event; NavigateAway unsubscribes and queues
 * cloud updates.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Implements IDataErrorInfo so bindings on the editable driver fields can show the messages
    /// that ValidateProperty builds. The same method gates the save command, so both paths share
    /// one set of rules.
    /// </summary>
    public class DriverViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Raised with a null sender after any of the three name search fields changes and its
        /// search has run, so a listener can scroll the result list back to its top.
        /// </summary>
        public event EventHandler? DriverNameSearchScrollUpChange;

        /// <summary>
        /// Set once in the constructor from whether an event is selected; nothing in this class
        /// updates it later.
        /// </summary>
        private bool _needEventWarningVisible;

        public bool NeedEventWarningVisible
        {
            get { return _needEventWarningVisible; }
            set
            {
                if (value != _needEventWarningVisible)
                {
                    _needEventWarningVisible = value;
                    NotifyPropertyChanged(nameof(NeedEventWarningVisible));
                }
            }
        }

        /// <summary>
        /// 0 selects name search, 1 nickname, 2 transponder and car ID, 3 permanent car number,
        /// matching the cases in SearchDrivers.
        /// </summary>
        private long _driverSearchTabIndex;

        /// <summary>
        /// A real change clears the selected driver and the criteria of the new tab, then seeds,
        /// sorts and searches the result list through LoadDriverSearchTabIndex. Assigning the same
        /// value again does nothing.
        /// </summary>
        public long DriverSearchTabIndex
        {
            get { return _driverSearchTabIndex; }
            set
            {
                if (_driverSearchTabIndex != value)
                {
                    _driverSearchTabIndex = value;
                    NotifyPropertyChanged(nameof(DriverSearchTabIndex));

                    LoadDriverSearchTabIndex();
                }
            }
        }

        /// <summary>
        /// Backed by ScoringEngineGlobal, so the choice is shared beyond this view model and
        /// outlives it. The setter neither reruns the search nor notifies
        /// DriverSearchResultTypeText; the toggle command notifies the latter itself.
        /// </summary>
        public SearchBehaviorType DriverSearchBehaviorType
        {
            get
            {
                return ScoringEngineGlobal.DriverSearchBehaviorType;
            }
            set
            {
                if (ScoringEngineGlobal.DriverSearchBehaviorType != value)
                {
                    ScoringEngineGlobal.DriverSearchBehaviorType = value;

                    NotifyPropertyChanged(nameof(DriverSearchBehaviorType));
                }
            }
        }

        /// <summary>
        /// Any value other than the two known behaviors yields N/A.
        /// </summary>
        public string DriverSearchResultTypeText
        {
            get
            {
                switch (DriverSearchBehaviorType)
                {
                    case SearchBehaviorType.FindFirstMatch:
                        return "Find first match";
                    case SearchBehaviorType.FilterResults:
                        return "Filter results";
                }

                return "N/A";
            }
        }

        public bool DriverLiveRCVisible { get { return false; } }

        /// <summary>
        /// Read from the global flag on each get; this class raises no change notification for it.
        /// </summary>
        public bool DriverCalneVoVisible { get { return ScoringEngineGlobal.CalneVoIsIntegrationOn; } }

        /// <summary>
        /// Evaluated from the global selected event on each read; this class raises no change
        /// notification for it.
        /// </summary>
        public bool IsInEventVisible { get { return (ScoringEngineGlobal.SelectedEvent != null); } }



        /// <summary>
        /// These three flags choose which panel shows: the search panel, the create/edit form, or
        /// the selected driver's settings.
        /// </summary>
        private bool _searchDriverVisible;

        private bool _driverEditingVisible;

        private bool _driverSettingsVisible;

        private bool _searchDriverLastNameFocus;

        /// <summary>
        /// Initialize and LoadDriverSearchTabIndex reset these criteria fields directly, so that no
        /// setter side effects or extra searches run; SearchDrivers reads the fields, not the
        /// properties.
        /// </summary>
        private string _searchDriverFirstName = string.Empty;

        private string _searchDriverLastName = string.Empty;

        private string _searchDriverNickName = string.Empty;

        /// <summary>
        /// For a match, transponder and car ID must both equal the values of one transponder
        /// record; zero is the cleared value.
        /// </summary>
        private long _searchDriverTransponderNumber;

        private long _searchDriverCarID;

        private string? _searchDriverPermanentCarNumber;

        /// <summary>
        /// When false, only active drivers are loaded. Ctrl+F7 flips it, and the archive command
        /// reads it to decide whether an archived driver leaves the list.
        /// </summary>
        private bool _showArchivedDrivers = false;

        /// <summary>
        /// True only when the selected event requires an active membership; fixed by Initialize at
        /// construction.
        /// </summary>
        private bool _showExpiredMemberships = false;

        /// <summary>
        /// Master list of every loaded driver result. The filter searches rebuild the visible
        /// collection from here, and the archive, create and transponder commands update it in
        /// place.
        /// </summary>
        private List<DriverSearchResultViewModel> _allDriverSearchResultViewModels = [];

        /// <summary>
        /// What the view shows. Sorting and the filtering paths assign a new collection instead of
        /// editing this one, so the setter sees a new reference and notifies.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<DriverSearchResultViewModel> _filteredDriverSearchResultViewModels = [];

        public System.Collections.ObjectModel.ObservableCollection<DriverSearchResultViewModel> FilteredDriverSearchResultViewModels
        {
            get
            {
                return _filteredDriverSearchResultViewModels;
            }
            set
            {
                if (_filteredDriverSearchResultViewModels != value)
                {
                    _filteredDriverSearchResultViewModels = value;
                    NotifyPropertyChanged(nameof(FilteredDriverSearchResultViewModels));
                }
            }
        }

        /// <summary>
        /// The highlighted row. Searches move it to the first match without selecting the driver;
        /// only SelectDriver turns it into SelectedDriver.
        /// </summary>
        private DriverSearchResultViewModel? _selectedDriverSearchResultsViewModel;

        public DriverSearchResultViewModel? SelectedDriverSearchResultViewModel
        {
            get
            {
                return _selectedDriverSearchResultsViewModel;
            }
            set
            {
                if (_selectedDriverSearchResultsViewModel != value)
                {
                    _selectedDriverSearchResultsViewModel = value;
                    NotifyPropertyChanged(nameof(SelectedDriverSearchResultViewModel));
                }
            }
        }

        /// <summary>
        /// The driver whose details are shown. Assign it through SelectedDriver so the dependent
        /// loads run.
        /// </summary>
        private Driver? _selectedDriver;

        private long _driverDetailTabIndex;

        /// <summary>
        /// Indexes 0 to 5 map to classes, profile, membership, practice history, race history and
        /// race adjustments in LoadDriverDetailTab. A change loads the newly shown tab.
        /// </summary>
        public long DriverDetailTabIndex
        {
            get { return _driverDetailTabIndex; }
            set
            {
                if (_driverDetailTabIndex != value)
                {
                    _driverDetailTabIndex = value;
                    NotifyPropertyChanged(nameof(DriverDetailTabIndex));

                    LoadDriverDetailTab();
                }
            }
        }

        public bool SearchDriverVisible
        {
            get { return _searchDriverVisible; }
            set
            {
                if (_searchDriverVisible != value)
                {
                    _searchDriverVisible = value;
                    NotifyPropertyChanged(nameof(SearchDriverVisible));
                }
            }
        }

        public bool DriverEditingVisible
        {
            get { return _driverEditingVisible; }
            set
            {
                if (_driverEditingVisible != value)
                {
                    _driverEditingVisible = value;
                    NotifyPropertyChanged(nameof(DriverEditingVisible));
                }
            }
        }

        public bool DriverSettingsVisible
        {
            get { return _driverSettingsVisible; }
            set
            {
                if (_driverSettingsVisible != value)
                {
                    _driverSettingsVisible = value;
                    NotifyPropertyChanged(nameof(DriverSettingsVisible));
                }
            }
        }

        /// <summary>
        /// No equality check, so assigning true again notifies again and lets the view retake focus
        /// even when the value is already true.
        /// </summary>
        public bool SearchDriverLastNameFocus
        {
            get { return _searchDriverLastNameFocus; }
            set
            {
                _searchDriverLastNameFocus = value;
                NotifyPropertyChanged(nameof(SearchDriverLastNameFocus));
            }
        }

        /// <summary>
        /// Each name search setter copies a non-blank value into the matching editable field, so
        /// the create form starts from what was typed; a blank value leaves that field as it was.
        /// It then clears the selected driver, hides settings, reruns the search and raises the
        /// scroll event.
        /// </summary>
        public string? SearchDriverFirstName
        {
            get
            {
                return _searchDriverFirstName;
            }
            set
            {
                if (_searchDriverFirstName != value)
                {
                    _searchDriverFirstName = value;
                    NotifyPropertyChanged(nameof(SearchDriverFirstName));

                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        EditableDriverFirstName = value;
                    }
                    // Clearing SelectedDriver runs its setter, which reloads the last practice and
                    // race times and the detail tab with no driver.
                    SelectedDriver = null;
                    DriverSettingsVisible = false;
                    SearchDrivers();
                    OnDriverNameSearchScrollUp();
                }
            }
        }

        public string? SearchDriverLastName
        {
            get
            {
                return _searchDriverLastName;
            }
            set
            {
                if (_searchDriverLastName != value)
                {
                    _searchDriverLastName = value;
                    NotifyPropertyChanged(nameof(SearchDriverLastName));

                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        EditableDriverLastName = value;
                    }
                    SelectedDriver = null;
                    DriverSettingsVisible = false;
                    SearchDrivers();
                    OnDriverNameSearchScrollUp();
                }
            }
        }

        /// <summary>
        /// Nickname search also feeds EditableDriverNickName, whose setter overwrites the editable
        /// phonetic name with the nickname.
        /// </summary>
        public string? SearchDriverNickName
        {
            get { return _searchDriverNickName; }
            set
            {
                if (_searchDriverNickName != value)
                {
                    _searchDriverNickName = value;
                    NotifyPropertyChanged(nameof(SearchDriverNickName));

                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        EditableDriverNickName = value;
                    }
                    SelectedDriver = null;
                    DriverSettingsVisible = false;
                    SearchDrivers();
                    OnDriverNameSearchScrollUp();
                }
            }
        }

        /// <summary>
        /// The numeric search setters leave the editable driver alone and do not raise the scroll
        /// event.
        /// </summary>
        public long SearchDriverTransponderNumber
        {
            get
            {
                return _searchDriverTransponderNumber;
            }
            set
            {
                if (_searchDriverTransponderNumber != value)
                {
                    _searchDriverTransponderNumber = value;
                    NotifyPropertyChanged(nameof(SearchDriverTransponderNumber));

                    SelectedDriver = null;
                    DriverSettingsVisible = false;
                    SearchDrivers();
                }
            }
        }

        public long SearchDriverCarID
        {
            get
            {
                return _searchDriverCarID;
            }
            set
            {
                if (_searchDriverCarID != value)
                {
                    _searchDriverCarID = value;
                    NotifyPropertyChanged(nameof(SearchDriverCarID));

                    SelectedDriver = null;
                    DriverSettingsVisible = false;
                    SearchDrivers();
                }
            }
        }

        /// <summary>
        /// Used only by search tab 3. A null or blank value empties the results.
        /// </summary>
        public string? SearchDriverPermanentCarNumber
        {
            get
            {
                return _searchDriverPermanentCarNumber;
            }
            set
            {
                if (_searchDriverPermanentCarNumber != value)
                {
                    _searchDriverPermanentCarNumber = value;
                    NotifyPropertyChanged(nameof(SearchDriverPermanentCarNumber));

                    SelectedDriver = null;
                    DriverSettingsVisible = false;
                    SearchDrivers();
                }
            }
        }

        /// <summary>
        /// The setter only stores and notifies. The Ctrl+F7 handler that flips it does the
        /// reloading.
        /// </summary>
        public bool ShowArchivedDrivers
        {
            get { return _showArchivedDrivers; }
            set
            {
                if (_showArchivedDrivers != value)
                {
                    _showArchivedDrivers = value;
                    NotifyPropertyChanged(nameof(ShowArchivedDrivers));
                }
            }
        }

        /// <summary>
        /// Read-only; Initialize sets its value.
        /// </summary>
        public bool ShowExpiredMemberships
        {
            get { return _showExpiredMemberships; }
        }

        #region Editable Driver

        private DateTime? _lastPracticeDateTime;

        private DateTime? _lastRaceDateTime;

        /// <summary>
        /// False while creating, true while editing an existing driver. It picks the form label,
        /// the duplicate-name rule and the save path, and what cancel restores.
        /// </summary>
        private bool _isEditMode;

        /// <summary>
        /// A real change notifies SelectedDriver, IsActive and Ability, shows the settings panel
        /// only for a non-null driver, and reloads the last practice and race times and the current
        /// detail tab. Assigning the same instance does nothing, so code that changes the driver in
        /// place notifies SelectedDriver itself.
        /// </summary>
        public Driver? SelectedDriver
        {
            get { return _selectedDriver; }
            set
            {
                if (_selectedDriver != value)
                {
                    _selectedDriver = value;

                    NotifyPropertyChanged(nameof(SelectedDriver));
                    NotifyPropertyChanged(nameof(IsActive));
                    NotifyPropertyChanged(nameof(Ability));

                    DriverSettingsVisible = _selectedDriver != null;

                    LoadDriverLastPracticeLastRace();
                    LoadDriverDetailTab();
                }
            }
        }

        public DateTime? LastPracticeDateTime
        {
            get { return _lastPracticeDateTime; }
            set
            {
                if (_lastPracticeDateTime != value)
                {
                    _lastPracticeDateTime = value;
                    NotifyPropertyChanged(nameof(LastPracticeDateTime));
                }
            }
        }

        public DateTime? LastRaceDateTime
        {
            get { return _lastRaceDateTime; }
            set
            {
                if (_lastRaceDateTime != value)
                {
                    _lastRaceDateTime = value;
                    NotifyPropertyChanged(nameof(LastRaceDateTime));
                }
            }
        }

        /// <summary>
        /// Re-read only when the create and edit commands notify it after they change _isEditMode.
        /// </summary>
        public string EditableDriverLabel
        {
            get
            {
                if (_isEditMode)
                {
                    return string.Format("Edit {0}", DisplayHelper.DriverDisplay(true));
                }
                else
                {
                    return string.Format("Create {0}", DisplayHelper.DriverDisplay(true));
                }
            }
        }

        /// <summary>
        /// Working copy behind every EditableDriver property: a fresh Driver while creating, a copy
        /// of the selected driver while editing. No edit reaches SelectedDriver or the database
        /// until the save command runs.
        /// </summary>
        private Driver _editableDriver = new();

        /// <summary>
        /// Active race classes and the selected event's classes, filled by LoadRaceClassInformation
        /// and handed to DriverClassesViewModel when it is first built.
        /// </summary>
        private List<RaceClass> _raceClasses = [];

        private List<RaceClass> _raceClassesInEvent = [];

        public byte[]? EditableDriverPicture
        {
            get
            {
                return _editableDriver.Picture;
            }
            set
            {
                if (value != _editableDriver.Picture)
                {
                    _editableDriver.Picture = value;

                    NotifyPropertyChanged(nameof(EditableDriverPicture));
                }
            }
        }

        /// <summary>
        /// A PGID change also rebuilds the phonetic name from the first and last name.
        /// </summary>
        public long? EditableDriverPGID
        {
            get
            {
                return _editableDriver.PGID;
            }
            set
            {
                if (_editableDriver.PGID != value)
                {
                    _editableDriver.PGID = value;

                    NotifyPropertyChanged(nameof(EditableDriverPGID));

                    AutoCreatePhoneticNameFromFirstNameLastName();
                }
            }
        }

        private bool _editableDriverFirstNameFocus;

        public bool EditableDriverFirstNameFocus
        {
            get { return _editableDriverFirstNameFocus; }
            set
            {
                _editableDriverFirstNameFocus = value;
                NotifyPropertyChanged(nameof(EditableDriverFirstNameFocus));
            }
        }

        /// <summary>
        /// With smart capitalization on, the incoming text is rewritten before the comparison, so
        /// the stored name may differ from what was typed. A change rebuilds the phonetic name from
        /// the first and last name.
        /// </summary>
        public string EditableDriverFirstName
        {
            get
            {
                return _editableDriver.FirstName;
            }
            set
            {
                if (ScoringEngineGlobal.ApplySmartCapitalization)
                {
                    value = value.ApplySmartCapitalization();
                }

                if (value != _editableDriver.FirstName)
                {
                    _editableDriver.FirstName = value;

                    NotifyPropertyChanged(nameof(EditableDriverFirstName));

                    AutoCreatePhoneticNameFromFirstNameLastName();
                }
            }
        }

        public string EditableDriverLastName
        {
            get
            {
                return _editableDriver.LastName;
            }
            set
            {
                if (ScoringEngineGlobal.ApplySmartCapitalization)
                {
                    value = value.ApplySmartCapitalization();
                }

                if (_editableDriver.LastName != value)
                {
                    _editableDriver.LastName = value;

                    NotifyPropertyChanged(nameof(EditableDriverLastName));

                    AutoCreatePhoneticNameFromFirstNameLastName();
                }
            }
        }

        /// <summary>
        /// Setting a nickname replaces the phonetic name with it, so the phonetic name follows
        /// whichever name field changed last. Example: first Ann and last Lee give "Ann Lee";
        /// typing the nickname Ace then makes it "Ace".
        /// </summary>
        public string? EditableDriverNickName
        {
            get
            {
                return _editableDriver.NickName;
            }
            set
            {
                if (value != _editableDriver.NickName)
                {
                    _editableDriver.NickName = value;

                    NotifyPropertyChanged(nameof(EditableDriverNickName));

                    EditableDriverPhoneticName = value;
                }
            }
        }

        /// <summary>
        /// Save requires this to be non-blank, and the preview command speaks it.
        /// </summary>
        public string EditableDriverPhoneticName
        {
            get
            {
                return _editableDriver.PhoneticName;
            }
            set
            {
                if (value != _editableDriver.PhoneticName)
                {
                    _editableDriver.PhoneticName = value;
                    NotifyPropertyChanged(nameof(EditableDriverPhoneticName));
                }
            }
        }

        /// <summary>
        /// Depends on the global user name through AccountOverrideHelper and is evaluated on each
        /// read.
        /// </summary>
        public bool IsTeamNameVisible
        {
            get { return AccountOverrideHelper.IsTeamNameAvailable(ScoringEngineGlobal.UserName); }
        }

        public string? EditableDriverTeamName
        {
            get
            {
                return _editableDriver.TeamName;
            }
            set
            {
                if (value != _editableDriver.TeamName)
                {
                    _editableDriver.TeamName = value;

                    NotifyPropertyChanged(nameof(EditableDriverTeamName));
                }
            }
        }

        /// <summary>
        /// Ability of the working copy; unlike Ability below, only save persists it.
        /// </summary>
        public long EditableDriverAbility
        {
            get
            {
                return _editableDriver.Ability;
            }
            set
            {
                if (value != _editableDriver.Ability)
                {
                    _editableDriver.Ability = value;
                    NotifyPropertyChanged(nameof(EditableDriverAbility));
                }
            }
        }

        /// <summary>
        /// Edits the selected driver directly, outside the edit form, and writes it through
        /// UpdateDriver on each change. With no driver selected, the getter returns 0.
        /// </summary>
        public long Ability
        {
            get
            {
                if (_selectedDriver == null)
                {
                    return 0;
                }

                return _selectedDriver?.Ability ?? 0;
            }
            set
            {
                if (_selectedDriver?.Ability != value)
                {
                    _selectedDriver!.Ability = value;

                    NotifyPropertyChanged(nameof(Ability));

                    ScoringEngineGlobal.DataManager.UpdateDriver(_selectedDriver);
                }
            }
        }

        /// <summary>
        /// Mirrors the selected driver. The SelectedDriver setter and the archive commands notify
        /// it after changing the driver.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (_selectedDriver == null)
                {
                    return false;
                }

                return _selectedDriver.IsActive;
            }
        }

        /// <summary>
        /// Write-only from outside and read only by NavigateAway, which then queues the entry list,
        /// the leaderboard and, for a complete event, the final results. The archive command also
        /// sets it.
        /// </summary>
        private bool _isRegistrationListChanged = false; 

        public bool IsRegistrationListChanged
        {
            set
            {
                if (_isRegistrationListChanged != value)
                {
                    _isRegistrationListChanged = value;
                }
            }
        }

        /// <summary>
        /// Write-only like the registration flag. In NavigateAway it queues the entry list for the
        /// selected event and raises the global settings change.
        /// </summary>
        private bool _isDriverInformationChanged = false; 

        public bool IsDriverInformationChanged
        {
            set
            {
                if (_isDriverInformationChanged != value)
                {
                    _isDriverInformationChanged = value;
                }
            }
        }

        /// <summary>
        /// Joins the two names with one space, so an empty name still leaves the space: first "Ann"
        /// and an empty last name give "Ann ".
        /// </summary>
        private void AutoCreatePhoneticNameFromFirstNameLastName()
        {
            EditableDriverPhoneticName = EditableDriverFirstName + " " + EditableDriverLastName;
        }

        /// <summary>
        /// Builds a detached Driver holding the fields the edit form and save use, so cancelling
        /// discards changes without touching the selected driver. Picture is an array assigned by
        /// reference, so the copy shares the same bytes until the setter assigns a new array.
        /// </summary>
        private Driver CopyDriverForEditing(Driver driver)
        {
            return new Driver
            {
                LID = driver.LID,
                ID = driver.ID,
                GUID = driver.GUID,
                PGID = driver.PGID,
                CalneVoPilotID = driver.CalneVoPilotID,
                IsActive = driver.IsActive,
                FirstName = driver.FirstName,
                LastName = driver.LastName,
                NickName = driver.NickName,
                PhoneticName = driver.PhoneticName,
                TeamName = driver.TeamName,
                Picture = driver.Picture,
                Ability = driver.Ability
            };
        }

        #endregion

        #region Driver Detail Tab Views

        /// <summary>
        /// Each detail tab view model is created on first access with this instance as its parent
        /// and kept afterwards. LoadDriverDetailTab calls Load only on the one for the current tab.
        /// </summary>
        private DriverClassesViewModel? _driverClassesViewModel;

        public DriverClassesViewModel DriverClassesViewModel
        {
            get
            {
                // Receives the race class lists as they stand at first access. The constructor
                // loads them before anything reads this property.
                _driverClassesViewModel ??= new DriverClassesViewModel(this, _raceClasses, _raceClassesInEvent);

                return _driverClassesViewModel;
            }
        }

        private DriverProfileViewModel? _driverProfileViewModel;

        public DriverProfileViewModel DriverProfileViewModel
        {
            get
            {
                _driverProfileViewModel ??= new DriverProfileViewModel(this);

                return _driverProfileViewModel;
            }
        }

        private DriverMembershipViewModel? _driverMembershipViewModel;

        public DriverMembershipViewModel DriverMembershipViewModel
        {
            get
            {
                _driverMembershipViewModel ??= new DriverMembershipViewModel(this);

                return _driverMembershipViewModel;
            }
        }

        private DriverPracticeHistoryViewModel? _driverPracticeHistoryViewModel;

        public DriverPracticeHistoryViewModel DriverPracticeHistoryViewModel
        {
            get
            {
                _driverPracticeHistoryViewModel ??= new DriverPracticeHistoryViewModel(this);

                return _driverPracticeHistoryViewModel;
            }
        }

        private DriverRaceHistoryViewModel? _driverRaceHistoryViewModel;

        public DriverRaceHistoryViewModel DriverRaceHistoryViewModel
        {
            get
            {
                _driverRaceHistoryViewModel ??= new DriverRaceHistoryViewModel(this);

                return _driverRaceHistoryViewModel;
            }
        }

        private DriverRaceAdjustmentHistoryViewModel? _driverRaceAdjustmentHistoryViewModel;

        public DriverRaceAdjustmentHistoryViewModel DriverRaceAdjustmentHistoryViewModel
        {
            get
            {
                _driverRaceAdjustmentHistoryViewModel ??= new DriverRaceAdjustmentHistoryViewModel(this);

                return _driverRaceAdjustmentHistoryViewModel;
            }
        }

        #endregion

        /// <summary>
        /// Lets the view select on a single click through the same path as SelectDriverCommand.
        /// </summary>
        public void SelectDriverSingleClick()
        {
            selectDriverCommand_OnExecuting(this);
        }

        #region Private Methods

        /// <summary>
        /// Order matters. Initialize resets state before the event flags are read, race classes
        /// load before any detail view model can be built, and the master list is filled before
        /// LoadDriverSearchTabIndex copies it into the visible collection.
        /// </summary>
        public DriverViewModel()
        {
            Initialize();

            NeedEventWarningVisible = ScoringEngineGlobal.SelectedEvent == null;

            LoadRaceClassInformation();

            LoadAllDriverSearchResultViewModels(_showArchivedDrivers);

            SearchDriverVisible = true;

            DriverEditingVisible = false;

            DriverSettingsVisible = false;

            // Paired with the unsubscribe in NavigateAway; while subscribed, the event holds a
            // reference to this instance.
            ScoringEngineGlobal.KeyPressed += TorteRexGlobal_KeyPressed;

            SearchDriverLastNameFocus = true;

            // With the tab at its default of 0, this resets the name fields, copies the master
            // list into view, sorts it and runs an empty name search. That search highlights
            // nothing under find-first-match, and under filter-results it rebuilds the list from
            // the master list and highlights its first entry.
            LoadDriverSearchTabIndex();
        }

        /// <summary>
        /// Returns state to defaults. Expired memberships are shown exactly when the selected event
        /// requires an active membership.
        /// </summary>
        private void Initialize()
        {
            _searchDriverFirstName = string.Empty;

            _searchDriverLastName = string.Empty;

            _showArchivedDrivers = false;

            if (ScoringEngineGlobal.SelectedEvent != null && ScoringEngineGlobal.SelectedEvent.IsRequiredActiveMembership)
            {
                _showExpiredMemberships = true;
            }
            else
            {
                _showExpiredMemberships = false;
            }

            _allDriverSearchResultViewModels = [];

            _filteredDriverSearchResultViewModels = [];

            _editableDriver = new Driver();

            _raceClasses = [];

            _raceClassesInEvent = [];

            _isRegistrationListChanged = false;

            _isDriverInformationChanged = false;
        }

        /// <summary>
        /// Without a selected event, the event class list stays as Initialize left it, empty.
        /// </summary>
        private void LoadRaceClassInformation()
        {
            _raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesActive();

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                _raceClassesInEvent = ScoringEngineGlobal.DataManager.GetRaceClassesByEventLID(ScoringEngineGlobal.SelectedEvent.LID);
            }
        }

        /// <summary>
        /// Appends to _allDriverSearchResultViewModels without clearing it, so callers start from
        /// an empty list: the constructor relies on Initialize, and the Ctrl+F7 handler clears it
        /// first. Related records are fetched once in bulk and matched to each driver by DriverLID
        /// in memory.
        /// </summary>
        private void LoadAllDriverSearchResultViewModels(bool showArchivedDrivers)
        {
            List<Driver> drivers = [];

            if (showArchivedDrivers)
            {
                drivers = ScoringEngineGlobal.DataManager.GetDrivers();
            }
            else
            {
                drivers = ScoringEngineGlobal.DataManager.GetDriversActive();
            }

            var driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMemberships();

            var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponders();

            var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformations();

            // With no event selected this stays empty, so every driver gets no registrations and
            // is marked not registered.
            List<EventRegistration>? eventRegistrations = [];

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(ScoringEngineGlobal.SelectedEvent.LID);
            }

            foreach (var driver in drivers)
            {
                // A driver with several memberships gets the first one in the fetched list; a
                // driver with none gets null.
                var driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                var driverRaceClassTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == driver.LID).ToList();

                var driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID).ToList();

                var eventRegistration = eventRegistrations.Where(x => x.DriverLID == driver.LID).ToList();

                // True when any fetched registration for the selected event belongs to this
                // driver, the same as the list above being non-empty.
                var isAlreadyRegisteredForEvent = eventRegistrations.Where(x => driver.LID == x.DriverLID).Any();

                DriverSearchResultViewModel driverSearchResultViewModel = new DriverSearchResultViewModel(this, driver, driverMembership, driverRaceClassTransponder, driverRaceClassCarInformation, eventRegistration, isAlreadyRegisteredForEvent);

                _allDriverSearchResultViewModels.Add(driverSearchResultViewModel);
            }
        }

        /// <summary>
        /// Clearing SelectedDriver first hides the settings panel. Each case resets only its own
        /// tab's criteria, on the fields so no setter searches run, and seeds the visible list: all
        /// drivers for tabs 0 and 2, and only drivers with a nickname, ordered by nickname, for tab
        /// 1. Tab 3 resets nothing and relies on the search that follows.
        /// </summary>
        private void LoadDriverSearchTabIndex()
        {
            SelectedDriver = null;

            switch (_driverSearchTabIndex)
            {
                case 0:
                    _searchDriverFirstName = string.Empty;
                    NotifyPropertyChanged(nameof(SearchDriverFirstName));

                    _searchDriverLastName = string.Empty;
                    NotifyPropertyChanged(nameof(SearchDriverLastName));

                    FilteredDriverSearchResultViewModels = [.. _allDriverSearchResultViewModels];

                    break;
                case 1:
                    _searchDriverNickName = string.Empty;
                    NotifyPropertyChanged(nameof(SearchDriverNickName));

                    FilteredDriverSearchResultViewModels = [.. _allDriverSearchResultViewModels.Where(x => !string.IsNullOrWhiteSpace(x.NickName)).OrderBy(x => x.NickName)];

                    break;
                case 2:
                    _searchDriverTransponderNumber = 0;
                    NotifyPropertyChanged(nameof(SearchDriverTransponderNumber));

                    _searchDriverCarID = 0;
                    NotifyPropertyChanged(nameof(SearchDriverCarID));

                    FilteredDriverSearchResultViewModels = [.. _allDriverSearchResultViewModels];

                    break;
            }

            // SortDrivers then orders the seeded list by last, first and nickname, and
            // SearchDrivers applies the current criteria on top.
            SortDrivers();
            SearchDrivers();
        }

        /// <summary>
        /// Called after the master list changes (create, archive, unarchive, Ctrl+F7) so the
        /// visible list shows the change under the current criteria.
        /// </summary>
        private void ResetFilteredDriverSearchResults()
        {
            FilteredDriverSearchResultViewModels = [.. _allDriverSearchResultViewModels];

            SortDrivers();

            SearchDrivers();
        }

        /// <summary>
        /// The mapping used here is 0 for name, 1 for nickname, 2 for transponder and car ID, and 3
        /// for permanent car number. Any other index does nothing.
        /// </summary>
        private void SearchDrivers()
        {
            switch (_driverSearchTabIndex)
            {
                // Tabs 0 and 1 share the name search and pass all three name fields, so leftover
                // first or last name text still restricts a nickname search.
                case 0:
                case 1:
                    SearchDriverByName(_searchDriverFirstName, _searchDriverLastName, _searchDriverNickName);
                    break;
                case 2:
                    SearchDriverByTransponderNumber(_searchDriverTransponderNumber, _searchDriverCarID);
                    break;
                case 3:
                    SearchDriverByPermanentCarNumber(_searchDriverPermanentCarNumber);
                    break;
            }
        }

        /// <summary>
        /// Blank criteria match everything, and a nickname criterion excludes rows without a
        /// nickname. Find-first-match keeps the visible list and only moves the highlight; it
        /// highlights nothing when all three criteria are blank. Filter-results rebuilds the list
        /// from the master list and highlights its first row, or nothing when the list is empty.
        /// </summary>
        private void SearchDriverByName(string? firstName, string? lastName, string? nickName)
        {
            switch (DriverSearchBehaviorType)
            {
                case SearchBehaviorType.FindFirstMatch:
                    if (string.IsNullOrWhiteSpace(firstName)
                        && string.IsNullOrWhiteSpace(lastName)
                        && string.IsNullOrWhiteSpace(nickName))
                    {
                        SelectedDriverSearchResultViewModel = null;
                        break;
                    }

                    // Example: first name "jo" with a blank last name highlights the first row
                    // whose upper-cased first name starts with "JO", such as "John" or "Joanne".
                    // ToUpper uses the current culture.
                    SelectedDriverSearchResultViewModel = FilteredDriverSearchResultViewModels.Where(x => (string.IsNullOrWhiteSpace(firstName) || x.FirstName.ToUpper().StartsWith(firstName.ToUpper()))
                                                                            && (string.IsNullOrWhiteSpace(lastName) || x.LastName.ToUpper().StartsWith(lastName.ToUpper()))
                                                                            && (string.IsNullOrWhiteSpace(nickName) || (x.NickName != null && x.NickName.ToUpper().StartsWith(nickName.ToUpper())))).FirstOrDefault();

                    break;
                case SearchBehaviorType.FilterResults:
                    // Filtering starts again from the master list, so the seeding done by the tab
                    // switch does not carry over.
                    FilteredDriverSearchResultViewModels = [.. _allDriverSearchResultViewModels.Where(x => (string.IsNullOrWhiteSpace(firstName) || x.FirstName.ToUpper().StartsWith(firstName.ToUpper()))
                                                               && (string.IsNullOrWhiteSpace(lastName) || x.LastName.ToUpper().StartsWith(lastName.ToUpper()))
                                                               && (string.IsNullOrWhiteSpace(nickName) || (x.NickName != null && x.NickName.ToUpper().StartsWith(nickName.ToUpper()))))];

                    if (FilteredDriverSearchResultViewModels.Count > 0)
                    {
                        SelectedDriverSearchResultViewModel = FilteredDriverSearchResultViewModels[0];
                    }
                    else
                    {
                        SelectedDriverSearchResultViewModel = null;
                    }
                    break;
            }

            return;

        }

        /// <summary>
        /// Both numbers must match one transponder record exactly. With zero for both, only records
        /// stored with transponder 0 and car ID 0 match. The first matching row is highlighted.
        /// </summary>
        private void SearchDriverByTransponderNumber(long transponderNumber, long carID)
        {
            FilteredDriverSearchResultViewModels = [.. _allDriverSearchResultViewModels.Where(x => x.DriverRaceClassTransponders.Where(y => (y.TransponderNumber == transponderNumber)
                                                                    && (y.CarID == carID)).Any())];

            if (FilteredDriverSearchResultViewModels.Count > 0)
            {
                SelectedDriverSearchResultViewModel = FilteredDriverSearchResultViewModels[0];
            }
            else
            {
                SelectedDriverSearchResultViewModel = null;
            }
        }

        /// <summary>
        /// With an event selected, matching uses the permanent numbers on the event registrations;
        /// otherwise it uses the driver's car information. The comparison is exact ordinal string
        /// equality, so "12" does not match "012".
        /// </summary>
        private void SearchDriverByPermanentCarNumber(string? permanentCarNumber)
        {
            if (string.IsNullOrWhiteSpace(permanentCarNumber))
            {
                FilteredDriverSearchResultViewModels = [];

                SelectedDriverSearchResultViewModel = null;
                return;
            }

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                FilteredDriverSearchResultViewModels = [.. _allDriverSearchResultViewModels.Where(x => x.EventRegistrations.Where(y => y.PermanentNumber == permanentCarNumber).Any())];
            }
            else
            {
                FilteredDriverSearchResultViewModels = [.. _allDriverSearchResultViewModels.Where(x => x.DriverRaceClassCarInformations.Where(y => y.PermanentNumber == permanentCarNumber).Any())];
            }

            if (FilteredDriverSearchResultViewModels.Count > 0)
            {
                SelectedDriverSearchResultViewModel = FilteredDriverSearchResultViewModels[0];
            }
            else
            {
                SelectedDriverSearchResultViewModel = null;
            }
        }

        /// <summary>
        /// Keys are upper-cased so letter case does not affect order. When last and first names
        /// tie, rows without a nickname come first, because the default string comparer puts null
        /// before any string.
        /// </summary>
        private void SortDrivers()
        {
            var sortedFilteredDriverSearchResultViewModels = FilteredDriverSearchResultViewModels.OrderBy(x => x.LastName.ToUpper())
                                                                                                 .ThenBy(x => x.FirstName.ToUpper())
                                                                                                 .ThenBy(x => x.NickName?.ToUpper()).ToList();

            FilteredDriverSearchResultViewModels = [.. sortedFilteredDriverSearchResultViewModels];
        }

        /// <summary>
        /// The only place a highlighted row becomes the selected driver. With no row highlighted,
        /// it clears the selection and returns focus to the last name search box.
        /// </summary>
        private void SelectDriver()
        {
            if (_selectedDriverSearchResultsViewModel != null)
            {
                SelectedDriver = _selectedDriverSearchResultsViewModel.Driver;
                DriverSettingsVisible = true;
                // Runs after SelectedDriver has loaded the current detail tab for the new driver.
                DriverClassesViewModel.FocusOnSelectedRaceClass();
            }
            else
            {
                SelectedDriver = null;
                DriverSettingsVisible = false;
                SearchDriverLastNameFocus = true;
            }
        }

        /// <summary>
        /// With no driver selected, LID 0 is passed. A missing session or race passes a null end
        /// time to the conversion. The waiting and available requests bracket both queries.
        /// </summary>
        private void LoadDriverLastPracticeLastRace()
        {
            ScoringEngineGlobal.OnWaitingRequest();

            var practiceSession = ScoringEngineGlobal.DataManager.GetPracticeSessionLastByDriverLIDOrderByStartMicrosecondsUTCDesc(SelectedDriver?.LID ?? 0);

            LastPracticeDateTime = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(practiceSession?.EndMicrosecondsUTC);

            var race = ScoringEngineGlobal.DataManager.GetRaceLastByDriverLIDOrderByStart(SelectedDriver?.LID ?? 0);

            LastRaceDateTime = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(race?.EndMicrosecondsUTC);

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Only the current tab loads. The others load when DriverDetailTabIndex moves to them, and
        /// an index outside 0 to 5 loads nothing. Reading a tab property creates its view model on
        /// first use.
        /// </summary>
        private void LoadDriverDetailTab()
        {
            ScoringEngineGlobal.OnWaitingRequest();

            switch (DriverDetailTabIndex)
            {
                case 0:
                    DriverClassesViewModel.Load();
                    break;
                case 1:
                    DriverProfileViewModel.Load();
                    break;
                case 2:
                    DriverMembershipViewModel.Load();
                    break;
                case 3:
                    DriverPracticeHistoryViewModel.Load();
                    break;
                case 4:
                    DriverRaceHistoryViewModel.Load();
                    break;
                case 5:
                    DriverRaceAdjustmentHistoryViewModel.Load();
                    break;
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Needed after _editableDriver is replaced, because assigning the field directly bypasses
        /// every EditableDriver setter.
        /// </summary>
        private void NotifyEditableDriver()
        {
            NotifyPropertyChanged(nameof(EditableDriverPicture));
            NotifyPropertyChanged(nameof(EditableDriverPGID));
            NotifyPropertyChanged(nameof(EditableDriverFirstName));
            NotifyPropertyChanged(nameof(EditableDriverLastName));
            NotifyPropertyChanged(nameof(EditableDriverNickName));
            NotifyPropertyChanged(nameof(EditableDriverPhoneticName));
            NotifyPropertyChanged(nameof(EditableDriverTeamName));
            NotifyPropertyChanged(nameof(EditableDriverAbility));
        }

        #endregion 

        #region Commands

        public void OnDriverNameSearchScrollUp()
        {
            DriverNameSearchScrollUpChange?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Ignores null and other option types. The driver is looked up only in the visible list,
        /// so a driver hidden by the current search stays unselected. The detail tab is set after
        /// selecting, and the race class and class sub-tab after that. Setting the tab to its
        /// current value does not reload it, but selecting a different driver already has.
        /// </summary>
        public void NavigateTo(object? viewNavigationOptions)
        {
            if (viewNavigationOptions == null)
            {
                return;
            }

            DriverViewNavigationOptions? driverViewNavigationOptions = viewNavigationOptions as DriverViewNavigationOptions;

            if (driverViewNavigationOptions == null)
            {
                return;
            }

            if (driverViewNavigationOptions.DriverLID != null)
            {
                var driverSearchResultViewModel = FilteredDriverSearchResultViewModels.Where(x => x.DriverLID == driverViewNavigationOptions.DriverLID).FirstOrDefault();

                if (driverSearchResultViewModel != null)
                {
                    SelectedDriverSearchResultViewModel = driverSearchResultViewModel;
                    SelectDriver();
                }
            }

            switch (driverViewNavigationOptions.Type)
            {
                case DriverViewNavigationOptionType.Classes:
                    DriverDetailTabIndex = 0;
                    if (driverViewNavigationOptions.RaceClassLID != null)
                    {
                        var driverClassRegistrationViewModel = this.DriverClassesViewModel.DriverClassRegistrationViewModels.Where(x => x.RaceClassLID == driverViewNavigationOptions.RaceClassLID).FirstOrDefault();

                        if (driverClassRegistrationViewModel != null)
                        {
                            this.DriverClassesViewModel.SelectedDriverClassRegistrationViewModel = driverClassRegistrationViewModel;
                        }
                    }
                    switch (driverViewNavigationOptions.ClassesType)
                    {
                        case DriverViewNavigationClassesOptionType.Transponders:
                            this.DriverClassesViewModel.TabIndex = 0;
                            break;
                        case DriverViewNavigationClassesOptionType.CarInformation:
                            this.DriverClassesViewModel.TabIndex = 1;
                            break;
                        case DriverViewNavigationClassesOptionType.EventInformation:
                            this.DriverClassesViewModel.TabIndex = 2;
                            break;
                    }
                    break;
                case DriverViewNavigationOptionType.Profile:
                    DriverDetailTabIndex = 1;
                    break;
                case DriverViewNavigationOptionType.Membership:
                    DriverDetailTabIndex = 2;
                    break;
                case DriverViewNavigationOptionType.PracticeHistory:
                    DriverDetailTabIndex = 3;
                    break;
                case DriverViewNavigationOptionType.RaceHistory:
                    DriverDetailTabIndex = 4;
                    break;
                case DriverViewNavigationOptionType.RaceAdjustments:
                    DriverDetailTabIndex = 5;
                    break;
            }
        }

        public void RefreshTo()
        {
        }

        /// <summary>
        /// Call on leaving the view to drop the key subscription made in the constructor. Cloud
        /// work is only queued. The registration flag needs a selected event, while the driver
        /// information flag raises the global settings change with or without one.
        /// </summary>
        public void NavigateAway()
        {
            ScoringEngineGlobal.KeyPressed -= TorteRexGlobal_KeyPressed;

            if (_isRegistrationListChanged && ScoringEngineGlobal.SelectedEvent != null)
            {
                CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);
                CloudHelper.QueueLeaderboard(ScoringEngineGlobal.SelectedEvent.LID);

                if (ScoringEngineGlobal.SelectedEvent.IsComplete)
                {
                    CloudHelper.QueueFinalResults(ScoringEngineGlobal.SelectedEvent.LID);
                }
            }

            if (_isDriverInformationChanged)
            {
                if (ScoringEngineGlobal.SelectedEvent != null)
                {
                    CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);
                }

                ScoringEngineGlobal.OnSettingsChange();
            }
        }

        /// <summary>
        /// Returns the screen to an empty name search. Setting the tab reloads through
        /// LoadDriverSearchTabIndex only when it was another tab, and each name setter searches
        /// only when its value actually changes.
        /// </summary>
        public void RefreshDriver()
        {
            DriverSearchTabIndex = 0;
            SelectedDriverSearchResultViewModel = null;
            SelectedDriver = null;
            DriverSettingsVisible = false;
            SearchDriverFirstName = string.Empty;
            SearchDriverLastName = string.Empty;
            SearchDriverNickName = string.Empty;
            SearchDriverLastNameFocus = true;
        }

        /// <summary>
        /// Reruns the current criteria against the current lists without reloading from the
        /// database.
        /// </summary>
        public void ReSearchDriver()
        {
            SearchDrivers();
        }

        /// <summary>
        /// Looks the selected driver up in the master list, not the visible one, so it works even
        /// when the row is filtered out. Nothing happens without a selection or a matching row.
        /// </summary>
        public void RefreshSelectedDriverSearchResultViewModelDriverRaceClassTransponders()
        {
            if (_selectedDriver == null)
            {
                return;
            }

            var driverSearchResultViewModel = _allDriverSearchResultViewModels.Where(x => x.DriverLID == _selectedDriver.LID).FirstOrDefault();

            if (driverSearchResultViewModel == null)
            {
                return;
            }

            driverSearchResultViewModel.RefreshDriverRaceClassTranspondersFromDatabase();
        }

        public void RefreshSelectedDriverSearchResultViewModelDriverRaceClassCarInformation()
        {
            if (_selectedDriver == null)
            {
                return;
            }

            var driverSearchResultViewModel = _allDriverSearchResultViewModels.Where(x => x.DriverLID == _selectedDriver.LID).FirstOrDefault();

            if (driverSearchResultViewModel == null)
            {
                return;
            }

            driverSearchResultViewModel.RefreshDriverRaceClassCarInformationFromDatabase();
        }

        /// <summary>
        /// Removes a transponder and car ID pair from every cached result without touching the
        /// database. Each list is replaced rather than edited; Except compares by the element
        /// type's equality and also drops duplicate entries from what remains.
        /// </summary>
        public void RemoveTransponderNumberCarIDFromDriverSearchResultViewModels(long transponderNumber, long carID)
        {
            foreach (DriverSearchResultViewModel driverSearchResultViewModel in _allDriverSearchResultViewModels)
            {
                var driverRaceClassTransponders = driverSearchResultViewModel.DriverRaceClassTransponders.Where(x => (x.TransponderNumber == transponderNumber)
                                && (x.CarID == carID)).ToList();

                driverSearchResultViewModel.DriverRaceClassTransponders = driverSearchResultViewModel.DriverRaceClassTransponders.Except(driverRaceClassTransponders).ToList();
            }
        }

        #endregion

        #region Search Driver Commands

        private CommandStub? _enterOnSearchCommand;

        public ICommand EnterOnSearchCommand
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
        /// For Enter on the search box: with nothing highlighted on the name tab, it opens the
        /// create form prefilled from the search; on other tabs it does nothing. With a row
        /// highlighted, it selects that driver.
        /// </summary>
        private void enterOnSearchCommand_OnExecuting(object parameter)
        {
            if (SelectedDriverSearchResultViewModel == null)
            {
                switch (DriverSearchTabIndex)
                {
                    case 0:
                        createDriverCommand_OnExecuting(null);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                SelectDriver();
            }
        }

        private CommandStub? _createDriverCommand;

        public ICommand CreateDriverCommand
        {
            get
            {
                if (_createDriverCommand == null)
                {
                    _createDriverCommand = new CommandStub();
                    _createDriverCommand.OnExecuting += createDriverCommand_OnExecuting;
                }
                return _createDriverCommand;
            }
        }

        /// <summary>
        /// Starts create mode and relies on save and cancel having left _editableDriver as a fresh
        /// Driver. The nickname setter overwrites the phonetic name, so the phonetic name is
        /// rebuilt from first and last name afterwards.
        /// </summary>
        private void createDriverCommand_OnExecuting(object? parameter)
        {
            _isEditMode = false;
            NotifyPropertyChanged(nameof(EditableDriverLabel));

            EditableDriverFirstName = SearchDriverFirstName;
            EditableDriverLastName = SearchDriverLastName;
            EditableDriverNickName = SearchDriverNickName;
            AutoCreatePhoneticNameFromFirstNameLastName();

            SearchDriverVisible = false;
            DriverEditingVisible = true;
            DriverSettingsVisible = false;

            EditableDriverFirstNameFocus = true;
        }

        private CommandStub? _changeDriverSearchBehaviorTypeCommand;

        public ICommand ChangeDriverSearchBehaviorTypeCommand
        {
            get
            {
                if (_changeDriverSearchBehaviorTypeCommand == null)
                {
                    _changeDriverSearchBehaviorTypeCommand = new CommandStub();
                    _changeDriverSearchBehaviorTypeCommand.OnExecuting += changeDriverSearchBehaviorTypeCommand_OnExecuting;
                }
                return _changeDriverSearchBehaviorTypeCommand;
            }
        }

        /// <summary>
        /// Toggles between the two behaviors and turns any other value into find-first-match. The
        /// current results are not searched again; the new behavior applies from the next search.
        /// </summary>
        private void changeDriverSearchBehaviorTypeCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            switch (DriverSearchBehaviorType)
            {
                case SearchBehaviorType.FindFirstMatch:
                    DriverSearchBehaviorType = SearchBehaviorType.FilterResults;
                    break;
                case SearchBehaviorType.FilterResults:
                    DriverSearchBehaviorType = SearchBehaviorType.FindFirstMatch;
                    break;
                default:
                    DriverSearchBehaviorType = SearchBehaviorType.FindFirstMatch;
                    break;
            }

            NotifyPropertyChanged(nameof(DriverSearchResultTypeText));

            ScoringEngineGlobal.OnAvailableRequest();
        }

        private CommandStub? _selectDriverCommand;

        public ICommand SelectDriverCommand
        {
            get
            {
                if (_selectDriverCommand == null)
                {
                    _selectDriverCommand = new CommandStub();
                    _selectDriverCommand.OnExecuting += selectDriverCommand_OnExecuting;
                }
                return _selectDriverCommand;
            }
        }

        private void selectDriverCommand_OnExecuting(object? parameter)
        {
            SelectDriver();
        }

        private CommandStub? _deleteAllCommand;

        public ICommand DeleteAllCommand
        {
            get
            {
                if (_deleteAllCommand == null)
                {
                    _deleteAllCommand = new CommandStub();
                    _deleteAllCommand.OnExecuting += deleteAllCommand_OnExecuting;
                }
                return _deleteAllCommand;
            }
        }

        /// <summary>
        /// The count and message come from the visible list, which on the transponder tab holds
        /// drivers with the searched transponder and car ID. After confirmation it strips matching
        /// records from every cached driver. Where no primary remains, the first remaining
        /// transponder becomes primary, and those updates share one context and one save. The
        /// removed records are then bulk deleted.
        /// </summary>
        private void deleteAllCommand_OnExecuting(object parameter)
        {
            if (_filteredDriverSearchResultViewModels.Count == 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Delete All", string.Format("No matches for transponder {0} were found", DisplayHelper.DriverTransponderDisplay(_searchDriverTransponderNumber, _searchDriverCarID)));
                return;
            }

            if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Delete All", string.Format("This will remove transponder {0} from {1} {2}(s).  Are you sure you'd like to continue?", DisplayHelper.DriverTransponderDisplay(_searchDriverTransponderNumber, _searchDriverCarID), _filteredDriverSearchResultViewModels.Count, DisplayHelper.DriverDisplay(false))))
            {
                return;
            }

            List<DriverRaceClassTransponder> driverRaceClassTransponders = [];

            using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (DriverSearchResultViewModel driverSearchResultViewModel in _allDriverSearchResultViewModels)
                {
                    var eligibleDriverRaceClassTransponders = driverSearchResultViewModel.DriverRaceClassTransponders.Where(x => (x.TransponderNumber == _searchDriverTransponderNumber)
                        && (x.CarID == _searchDriverCarID)).ToList();

                    if (eligibleDriverRaceClassTransponders.Count > 0)
                    {
                        driverRaceClassTransponders.AddRange(eligibleDriverRaceClassTransponders);

                        // Example: a driver with transponders A (primary) and B, where A matches,
                        // keeps only B; B has no primary flag left, so it becomes primary and is
                        // updated in the shared context.
                        driverSearchResultViewModel.DriverRaceClassTransponders = driverSearchResultViewModel.DriverRaceClassTransponders.Except(eligibleDriverRaceClassTransponders).ToList();

                        if (driverSearchResultViewModel.DriverRaceClassTransponders.Count > 0)
                        {
                            if (!driverSearchResultViewModel.DriverRaceClassTransponders.Where(x => x.IsPrimary).Any())
                            {
                                driverSearchResultViewModel.DriverRaceClassTransponders[0].IsPrimary = true;

                                ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverSearchResultViewModel.DriverRaceClassTransponders[0], dbContext);
                            }
                        }
                    }
                }

                dbContext.SaveChanges();
            }

            // Runs after SaveChanges and outside the using block, so the primary updates are
            // already saved.
            ScoringEngineGlobal.DataManager.BulkDeleteDriverRaceClassTransponders(driverRaceClassTransponders);

            ScoringEngineGlobal.ShowInformationMessage("Delete All", string.Format("Transponder {0} has been removed from all {1}.", DisplayHelper.DriverTransponderDisplay(_searchDriverTransponderNumber, _searchDriverCarID), DisplayHelper.DriverDisplay(false, true)));

            // Resetting both numbers through their setters clears the selection and runs a fresh
            // search.
            SearchDriverTransponderNumber = 0;
            SearchDriverCarID = 0;
        }

        private CommandStub? _phoneticPreviewCommand;

        public ICommand PhoneticPreviewCommand
        {
            get
            {
                if (_phoneticPreviewCommand == null)
                {
                    _phoneticPreviewCommand = new CommandStub();
                    _phoneticPreviewCommand.OnExecuting += phoneticPreviewCommand_OnExecuting;
                }
                return _phoneticPreviewCommand;
            }
        }

        private void phoneticPreviewCommand_OnExecuting(object parameter)
        {
            // Speaks the working copy's phonetic name, so unsaved edits can be heard before
            // saving.
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(_editableDriver.PhoneticName);
        }
        #endregion

        #region Driver Creating Commands

        private CommandStub? _saveDriverCommand;

        public ICommand SaveDriverCommand
        {
            get
            {
                if (_saveDriverCommand == null)
                {
                    _saveDriverCommand = new CommandStub();
                    _saveDriverCommand.OnExecuting += saveDriverCommand_OnExecuting;
                }
                return _saveDriverCommand;
            }
        }

        /// <summary>
        /// Checks the four editable name fields with the same rules as the form bindings and stops
        /// before any database work when one fails. Each return path pairs OnWaitingRequest with
        /// OnAvailableRequest.
        /// </summary>
        private void saveDriverCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            if (ValidateProperty(nameof(EditableDriverFirstName)) != null
                || ValidateProperty(nameof(EditableDriverLastName)) != null
                || ValidateProperty(nameof(EditableDriverNickName)) != null
                || ValidateProperty(nameof(EditableDriverPhoneticName)) != null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Save Driver", string.Format("You can not save this {0} until all required fields are valid", DisplayHelper.DriverDisplay(false)));
                ScoringEngineGlobal.OnAvailableRequest();
                return;
            }

            if (_isEditMode)
            {
                // Duplicate check by case-insensitive first and last name among active drivers; a
                // match on the driver being edited is not a duplicate. The user may still choose
                // to go ahead.
                var driverExisting = ScoringEngineGlobal.DataManager.GetDriverActiveByFirstNameLastNameCaseInsensitive(_editableDriver.FirstName, _editableDriver.LastName);

                if (driverExisting != null && driverExisting.LID != _editableDriver.LID)
                {
                    if (!ScoringEngineGlobal.ShowYesNoWarningMessage(string.Format("Duplicate {0}(s)", DisplayHelper.DriverDisplay(true)), string.Format("There are other active {0}s with the same name.  Are you sure you want to update this {0} with a duplicate name?", DisplayHelper.DriverDisplay(false))))
                    {
                        ScoringEngineGlobal.OnAvailableRequest();
                        return;
                    }
                }

                ScoringEngineGlobal.DataManager.UpdateDriver(_editableDriver);

                // The team name is copied into this driver's registrations for the selected event
                // (event LID 0 when none is selected) and into the open event information view
                // model.
                var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDDriverLID(ScoringEngineGlobal.SelectedEvent?.LID ?? 0, _editableDriver.LID);

                foreach (var eventRegistration in eventRegistrations)
                {
                    eventRegistration.TeamName = _editableDriver.TeamName;
                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
                }

                if (this.DriverClassesViewModel.DriverClassesEventInformationViewModel != null)
                {
                    this.DriverClassesViewModel.DriverClassesEventInformationViewModel.TeamName = _editableDriver.TeamName;
                }

                // The updated driver is found again in the visible list and reloaded from the
                // database before being reselected. If it is not there, the method stops, leaving
                // the edit form and _editableDriver as they are.
                SelectedDriverSearchResultViewModel = FilteredDriverSearchResultViewModels.Where(x => x.DriverLID == _editableDriver.LID).FirstOrDefault();

                if (SelectedDriverSearchResultViewModel == null)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    return;
                }

                SelectedDriverSearchResultViewModel.RefreshDriverFromDatabase();
                SelectDriver();

                // Raised explicitly because the SelectedDriver setter stays silent when handed the
                // same instance.
                NotifyPropertyChanged(nameof(SelectedDriver));

                ScoringEngineGlobal.OnSettingsChange();
            }
            else
            {
                // Any active driver with the same name counts as a duplicate here, since the new
                // driver has no record yet.
                var driverExisting = ScoringEngineGlobal.DataManager.GetDriverActiveByFirstNameLastNameCaseInsensitive(_editableDriver.FirstName, _editableDriver.LastName);

                if (driverExisting != null)
                {
                    if (!ScoringEngineGlobal.ShowYesNoWarningMessage(string.Format("Duplicate {0}(s)", DisplayHelper.DriverDisplay(true)), string.Format("There are other active {0}s with the same name.  Are you sure you want to create a {0} with a duplicate name?", DisplayHelper.DriverDisplay(false))))
                    {
                        ScoringEngineGlobal.OnAvailableRequest();
                        return;
                    }
                }

                // The driver is created by its own call. Its profile and a default membership with
                // skill level Novice are then created in one context and saved together.
                var driver = ScoringEngineGlobal.DataManager.CreateDriver(_editableDriver.PGID, _editableDriver.CalneVoPilotID, _editableDriver.FirstName, _editableDriver.LastName, _editableDriver.NickName, _editableDriver.PhoneticName, _editableDriver.TeamName, _editableDriver.Picture, _editableDriver.Ability);

                using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    ScoringEngineGlobal.DataManager.CreateDriverProfile(driver.LID, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, dbContext);

                    var driverMembership = ScoringEngineGlobal.DataManager.CreateDriverMembership(driver.LID, null, null, null, null, FENNELIXSkillLevel.Novice, false, false, false, null, string.Empty, string.Empty, string.Empty, null, string.Empty, null, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, dbContext);

                    dbContext.SaveChanges();

                    // The new result starts with no transponders, car information or registrations
                    // and is marked not registered for the event.
                    DriverSearchResultViewModel driverSearchResultViewModel = new DriverSearchResultViewModel(this, driver, driverMembership, [], [], [], false);

                    _allDriverSearchResultViewModels.Add(driverSearchResultViewModel);

                    // Rebuilds the visible list from the master list, now including the new
                    // driver, and reapplies the current criteria. The new row is then highlighted
                    // and selected directly.
                    ResetFilteredDriverSearchResults();

                    SelectedDriverSearchResultViewModel = driverSearchResultViewModel;
                    SelectedDriver = driverSearchResultViewModel.Driver;
                    DriverSettingsVisible = true;
                }

                DriverClassesViewModel.FocusOnSelectedRaceClass();
            }

            // Both save paths that get this far discard the working copy and return to the search
            // panel.
            _editableDriver = new Driver();
            NotifyEditableDriver();

            SearchDriverVisible = true;
            DriverEditingVisible = false;

            ScoringEngineGlobal.OnAvailableRequest();
        }

        private CommandStub? _cancelCreateDriverCommand;

        public ICommand CancelCreateDriverCommand
        {
            get
            {
                if (_cancelCreateDriverCommand == null)
                {
                    _cancelCreateDriverCommand = new CommandStub();
                    _cancelCreateDriverCommand.OnExecuting += cancelCreateDriverCommand_OnExecuting;
                }
                return _cancelCreateDriverCommand;
            }
        }

        /// <summary>
        /// Discards the working copy. After an edit, the settings panel returns for the still
        /// selected driver. After a create, the name search is cleared, each setter running its own
        /// search, and one more search runs.
        /// </summary>
        private void cancelCreateDriverCommand_OnExecuting(object parameter)
        {
            _editableDriver = new Driver();
            NotifyEditableDriver();

            SearchDriverVisible = true;
            DriverEditingVisible = false;

            SearchDriverLastNameFocus = true;

            if (_isEditMode)
            {
                DriverSettingsVisible = _selectedDriver != null;
            }
            else
            {
                SearchDriverFirstName = string.Empty;
                SearchDriverLastName = string.Empty;
                SearchDriverNickName = string.Empty;

                SearchDrivers();
            }
        }

        private CommandStub? _clearDriverPictureCommand;

        public ICommand ClearDriverPictureCommand
        {
            get
            {
                if (_clearDriverPictureCommand == null)
                {
                    _clearDriverPictureCommand = new CommandStub();
                    _clearDriverPictureCommand.OnExecuting += clearDriverPictureCommand_OnExecuting;
                }
                return _clearDriverPictureCommand;
            }
        }

        /// <summary>
        /// Acts on the selected driver itself, not the working copy, and persists at once.
        /// SelectedDriver is notified explicitly because the instance did not change.
        /// </summary>
        private void clearDriverPictureCommand_OnExecuting(object parameter)
        {
            if (_selectedDriver == null)
            {
                return;
            }

            _selectedDriver.Picture = null;

            ScoringEngineGlobal.DataManager.UpdateDriver(_selectedDriver);

            NotifyPropertyChanged(nameof(SelectedDriver));
        }

        private CommandStub? _sayNameCommand;

        public ICommand SayNameCommand
        {
            get
            {
                if (_sayNameCommand == null)
                {
                    _sayNameCommand = new CommandStub();
                    _sayNameCommand.OnExecuting += sayNameCommand_OnExecuting;
                }
                return _sayNameCommand;
            }
        }

        /// <summary>
        /// Speaks the saved phonetic name of the selected driver, unlike the preview command, which
        /// uses the working copy.
        /// </summary>
        private void sayNameCommand_OnExecuting(object parameter)
        {
            if (_selectedDriver == null)
            {
                return;
            }

            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(_selectedDriver.PhoneticName);
        }

        private CommandStub? _editDriverCommand;

        public ICommand EditDriverCommand
        {
            get
            {
                if (_editDriverCommand == null)
                {
                    _editDriverCommand = new CommandStub();
                    _editDriverCommand.OnExecuting += editDriverCommand_OnExecuting;
                }
                return _editDriverCommand;
            }
        }

        /// <summary>
        /// Enters edit mode with a copy of the selected driver, so edits stay out of that instance
        /// until save. NotifyEditableDriver is needed because the field is replaced directly.
        /// </summary>
        private void editDriverCommand_OnExecuting(object? parameter)
        {
            if (SelectedDriver == null)
            {
                return;
            }

            _isEditMode = true;

            NotifyPropertyChanged(nameof(EditableDriverLabel));

            SearchDriverVisible = false;
            DriverEditingVisible = true;
            DriverSettingsVisible = false;

            _editableDriver = CopyDriverForEditing(SelectedDriver);

            NotifyEditableDriver();

            EditableDriverFirstNameFocus = true;
        }

        private CommandStub? _archiveDriverCommand;

        public ICommand ArchiveDriverCommand
        {
            get
            {
                if (_archiveDriverCommand == null)
                {
                    _archiveDriverCommand = new CommandStub();
                    _archiveDriverCommand.OnExecuting += archiveDriverCommand_OnExecuting;
                }
                return _archiveDriverCommand;
            }
        }

        /// <summary>
        /// After confirmation, unregisters the driver from the selected event and flags the
        /// registration list for NavigateAway. It then deletes all the driver's transponders and
        /// marks the driver inactive in the database. The cached row is updated too; when archived
        /// drivers are hidden, the row leaves the master list and the selection is cleared before
        /// the visible list is rebuilt.
        /// </summary>
        private void archiveDriverCommand_OnExecuting(object parameter)
        {
            if (_selectedDriver == null)
            {
                return;
            }

            if (ScoringEngineGlobal.ShowYesNoWarningMessage(string.Format("Archive {0}", DisplayHelper.DriverDisplay(true)), string.Format("Archiving this {0} will also un-register them from the selected event, but their current results and points will remain unchanged.  Are you sure you'd like to continue?", DisplayHelper.DriverDisplay(false))))
            {
                if (ScoringEngineGlobal.SelectedEvent != null)
                {
                    foreach (var eventRegistration in ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventLIDDriverLID(ScoringEngineGlobal.SelectedEvent.LID, _selectedDriver.LID))
                    {
                        eventRegistration.IsRegistered = false;
                        ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
                    }

                    _isRegistrationListChanged = true;
                }

                List<DriverRaceClassTransponder> driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLID(_selectedDriver.LID);

                ScoringEngineGlobal.DataManager.BulkDeleteDriverRaceClassTransponders(driverRaceClassTransponders);

                _selectedDriver.IsActive = false;
                ScoringEngineGlobal.DataManager.UpdateDriver(_selectedDriver);

                NotifyPropertyChanged(nameof(IsActive));

                // This lookup runs before the selection is cleared below, so _selectedDriver is
                // still set.
                var driverSearchResultViewModel = _allDriverSearchResultViewModels.Where(x => x.DriverLID == _selectedDriver.LID).FirstOrDefault();

                if (driverSearchResultViewModel != null)
                {
                    driverSearchResultViewModel.IsActive = false;

                    if (!_showArchivedDrivers)
                    {
                        _allDriverSearchResultViewModels.Remove(driverSearchResultViewModel);

                        SelectedDriverSearchResultViewModel = null;
                        SelectedDriver = null;
                        DriverSettingsVisible = false;
                    }
                    
                    ResetFilteredDriverSearchResults();
                }
            }
        }

        private CommandStub? _unArchiveDriverCommand;

        public ICommand UnArchiveDriverCommand
        {
            get
            {
                if (_unArchiveDriverCommand == null)
                {
                    _unArchiveDriverCommand = new CommandStub();
                    _unArchiveDriverCommand.OnExecuting += unArchiveDriverCommand_OnExecuting;
                }
                return _unArchiveDriverCommand;
            }
        }

        /// <summary>
        /// Runs without confirmation. When the master list holds the driver's row, the row is
        /// marked active, the visible list is rebuilt and the driver is reselected.
        /// </summary>
        private void unArchiveDriverCommand_OnExecuting(object parameter)
        {
            if (_selectedDriver == null)
            {
                return;
            }

            _selectedDriver.IsActive = true;
            ScoringEngineGlobal.DataManager.UpdateDriver(_selectedDriver);

            NotifyPropertyChanged(nameof(IsActive));

            var driverSearchResultViewModel = _allDriverSearchResultViewModels.Where(x => x.DriverLID == _selectedDriver.LID).FirstOrDefault();

            if (driverSearchResultViewModel != null)
            {
                driverSearchResultViewModel.IsActive = true;

                ResetFilteredDriverSearchResults();

                SelectedDriverSearchResultViewModel = driverSearchResultViewModel;
                SelectDriver();
            }
        }

        #endregion

        #region Key Pressed

        /// <summary>
        /// Ctrl+F7, with either Ctrl key, toggles archived drivers, reloads the master list from
        /// the database and reapplies the current search. The direct cast expects the global event
        /// to pass KeyEventArgs.
        /// </summary>
        private void TorteRexGlobal_KeyPressed(object? sender, EventArgs e)
        {
            KeyEventArgs arg = (KeyEventArgs)e;

            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (arg.Key == Key.F7)
                {
                    ScoringEngineGlobal.OnWaitingRequest();

                    ShowArchivedDrivers = !ShowArchivedDrivers;

                    _allDriverSearchResultViewModels.Clear();

                    LoadAllDriverSearchResultViewModels(_showArchivedDrivers);

                    ResetFilteredDriverSearchResults();

                    ScoringEngineGlobal.OnAvailableRequest();
                }
            }
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Always empty; errors are reported per property.
        /// </summary>
        public string? Error
        {
            get { return string.Empty; }
        }

        public string? this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Returns null when the property is valid or is not one of the four checked names. First,
        /// last and phonetic names must contain a non-whitespace character. A nickname may be null
        /// or empty but not just spaces: "  " has length 2 and trims to length 0, so it fails.
        /// </summary>
        public string? ValidateProperty(string propertyName)
        {
            string? validationMessage = null;

            switch (propertyName)
            {
                case nameof(EditableDriverFirstName):
                    if (_editableDriver.FirstName == null)
                    {
                        validationMessage = string.Format("The {0} must have a first name", DisplayHelper.DriverDisplay(false));
                    }
                    else if (string.IsNullOrEmpty(_editableDriver.FirstName.Trim()))
                    {
                        validationMessage = string.Format("The {0} must have a first name", DisplayHelper.DriverDisplay(false));
                    }
                    break;

                case nameof(EditableDriverLastName):
                    if (_editableDriver.LastName == null)
                    {
                        validationMessage = string.Format("The {0} must have a last name", DisplayHelper.DriverDisplay(false));
                    }
                    else if (string.IsNullOrEmpty(_editableDriver.LastName.Trim()))
                    {
                        validationMessage = string.Format("The {0} must have a last name", DisplayHelper.DriverDisplay(false));
                    }
                    break;

                case nameof(EditableDriverNickName):
                    bool hasNickName = _editableDriver.NickName?.Length > 0;

                    if (hasNickName && _editableDriver.NickName?.Trim().Length == 0)
                    {
                        validationMessage = string.Format("The {0} cannot have a nick name of just spaces", DisplayHelper.DriverDisplay(false));
                    }
                    break;

                case nameof(EditableDriverPhoneticName):
                    if (_editableDriver.PhoneticName == null)
                    {
                        validationMessage = string.Format("The {0} must have a phonetic name", DisplayHelper.DriverDisplay(false));
                    }
                    else if (string.IsNullOrEmpty(_editableDriver.PhoneticName.Trim()))
                    {
                        validationMessage = string.Format("The {0} must have a phonetic name", DisplayHelper.DriverDisplay(false));
                    }
                    break;

            }

            return validationMessage;
        }

        #endregion
    }
}
