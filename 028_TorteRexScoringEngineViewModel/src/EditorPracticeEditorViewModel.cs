/*
 * Drives an editor for completed standard-start practice sessions: it loads the sessions that fall
 * in a search window and race class, shows the laps, splits and raw passing records of the
 * selected one, and lets the user recalculate, save, unassign or top up sessions with passings
 * pulled again from the decoder. Changing the search bounds, the class or the selected session
 * runs the matching load method at once through the property setters, and every reload replaces a
 * bound collection instead of editing it in place. Recalculation rebuilds a session's in-memory
 * results from stored passing records and marks it dirty; only the Save Edits command deletes the
 * stored rows of dirty sessions and writes them back through one database context. Decoder
 * retrieval shares a concurrent queue and a last-received timestamp with the resend event handler,
 * which Load subscribes and Unload removes, so retrieval only gathers passings between those two
 * calls.
 */
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Implements IDataErrorInfo so bindings can ask for validation, though every property reports
    /// no error. Every setter compares before assigning, so NotifyPropertyChanged fires only on a
    /// real change, and several setters also start a reload, so assigning them from code has side
    /// effects beyond the bound value.
    /// </summary>
    public class EditorPracticeEditorViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Members

        private bool _isSettingsFlyoutVisible;

        /// <summary>
        /// This field and the practice settings below it are filled from the stored practice
        /// setting by LoadOpenPracticeSettings, both during Load and when the revert command runs.
        /// </summary>
        private StartType _startType;

        private LapMode _lapMode;

        private decimal _minimumLapTimeSeconds;

        private decimal _maximumLapTimeSeconds;

        private long _paceTimeMinutes;

        private bool _isLapLimit;

        private long _lapLimitCount;

        private bool _isSpeedTrapMaximumEnabled;

        private decimal _speedTrapMaximumSpeedKPH;

        private bool _isGPSSpeedDisqualifyEnabled;

        private decimal _gpsSpeedDisqualifyKPH;

        /// <summary>
        /// The search window bounds are in the same microseconds UTC scale as
        /// TimeHelper.MicrosecondsUTCNow; Initialize writes these fields directly so no session
        /// query runs before the race classes exist.
        /// </summary>
        private long _searchPracticeSessionStartMicrosecondsUTC;

        private long _searchPracticeSessionEndMicrosecondsUTC;

        /// <summary>
        /// Holds an "(All)" entry with LID 0 at index 0, followed by the active race classes; LID 0
        /// is the value that turns off class filtering.
        /// </summary>
        private ObservableCollection<RaceClass> _raceClasses;

        private RaceClass _selectedRaceClass;

        private bool _isSelectAllChecked;

        /// <summary>
        /// Replaced as a whole on every reload, so bindings receive a new collection together with
        /// a property change notification.
        /// </summary>
        private ObservableCollection<EditorPracticeSessionViewModel> _editorPracticeSessionViewModels;

        /// <summary>
        /// When this is null, the flyouts are hidden and every detail collection and the passing
        /// list are emptied.
        /// </summary>
        private EditorPracticeSessionViewModel _selectedEditorPracticeSessionViewModel;

        private bool _isLapsSplitsFlyoutVisible;

        /// <summary>
        /// Together with the LapSplitType field, this chooses which detail collection
        /// LoadEditorPracticeLapSplitViewModels rebuilds and which rows it keeps.
        /// </summary>
        private LapSplitFilter _lapSplitFilter;

        private LapSplitType _lapSplitType;

        /// <summary>
        /// Each of these detail collections is rebuilt only while its own LapSplitType is active,
        /// so the inactive ones keep whatever they held from an earlier load.
        /// </summary>
        private ObservableCollection<EditorPracticeLapViewModel> _editorPracticeLapViewModels;

        private ObservableCollection<PracticeSectorViewModel> _practiceSectorViewModels;

        private ObservableCollection<PracticePitStopViewModel> _practicePitStopViewModels;

        private ObservableCollection<PracticeSpeedTrapViewModel> _practiceSpeedTrapViewModels;

        private ObservableCollection<PracticeJokerLaneViewModel> _practiceJokerLaneViewModels;

        private bool _isDecoderPassingsFlyoutVisible;

        /// <summary>
        /// Filled by the resend event handler and drained by the retrieval method; a new queue is
        /// created at the start of each retrieval, so passings from an earlier request are not
        /// counted again.
        /// </summary>
        private ConcurrentQueue<PassingRecordViewModel> _resendPassingRecordViewModelsQueue;

        /// <summary>
        /// Moved forward by each accepted resend passing; the retrieval wait loop ends once two
        /// seconds pass without it changing.
        /// </summary>
        private DateTime _lastResendPassingReceived;

        /// <summary>
        /// Raw passing records of the selected session, merged from a transponder-and-car query and
        /// a video-frequency query and then sorted by time.
        /// </summary>
        private ObservableCollection<PassingRecord> _passingRecords;

        /// <summary>
        /// Each command stub is created on first read of its property and its handler is attached
        /// only then, so every handler is attached once per instance.
        /// </summary>
        private CommandStub _settingsFlyoutToggleCommand;

        private CommandStub _revertToOpenPracticeSettingsCommand;

        private CommandStub _recalculateCheckedSessionsCommand;

        private CommandStub _enterOnSearchCommand;

        private CommandStub _reloadSessionsCommand;

        private CommandStub _saveEditsCommand;

        private CommandStub _unassignCheckedSessionsCommand;

        private CommandStub _downloadRaceFromDecoderCommand;

        private CommandStub _raceLapsFlyoutToggleCommand;

        private CommandStub _decoderPassingsFlyoutToggleCommand;

        #endregion

        #region Properties

        public bool IsSettingsFlyoutVisible
        {
            get
            {
                return _isSettingsFlyoutVisible;
            }
            set
            {
                if (_isSettingsFlyoutVisible != value)
                {
                    _isSettingsFlyoutVisible = value;
                    NotifyPropertyChanged("IsSettingsFlyoutVisible");
                }
            }
        }

        public StartType StartType
        {
            get
            {
                return _startType;
            }
            set
            {
                if (_startType != value)
                {
                    _startType = value;
                    NotifyPropertyChanged("StartType");
                }
            }
        }

        public LapMode LapMode
        {
            get
            {
                return _lapMode;
            }
            set
            {
                if (_lapMode != value)
                {
                    _lapMode = value;
                    NotifyPropertyChanged("LapMode");
                }
            }
        }

        public decimal MinimumLapTimeSeconds
        {
            get
            {
                return _minimumLapTimeSeconds;
            }
            set
            {
                if (_minimumLapTimeSeconds != value)
                {
                    _minimumLapTimeSeconds = value;
                    NotifyPropertyChanged("MinimumLapTimeSeconds");
                }
            }
        }

        public decimal MaximumLapTimeSeconds
        {
            get
            {
                return _maximumLapTimeSeconds;
            }
            set
            {
                if (_maximumLapTimeSeconds != value)
                {
                    _maximumLapTimeSeconds = value;
                    NotifyPropertyChanged("MaximumLapTimeSeconds");
                }
            }
        }

        public long PaceTimeMinutes
        {
            get
            {
                return _paceTimeMinutes;
            }
            set
            {
                if (_paceTimeMinutes != value)
                {
                    _paceTimeMinutes = value;
                    NotifyPropertyChanged("PaceTimeMinutes");
                }
            }
        }

        public bool IsLapLimit
        {
            get
            {
                return _isLapLimit;
            }
            set
            {
                if (_isLapLimit != value)
                {
                    _isLapLimit = value;
                    NotifyPropertyChanged("IsLapLimit");
                }
            }
        }

        public long LapLimitCount
        {
            get
            {
                return _lapLimitCount;
            }
            set
            {
                if (_lapLimitCount != value)
                {
                    _lapLimitCount = value;
                    NotifyPropertyChanged("LapLimitCount");
                }
            }
        }

        public bool IsSpeedTrapMaximumEnabled
        {
            get
            {
                return _isSpeedTrapMaximumEnabled;
            }
            set
            {
                if (_isSpeedTrapMaximumEnabled != value)
                {
                    _isSpeedTrapMaximumEnabled = value;
                    NotifyPropertyChanged("IsSpeedTrapMaximumEnabled");
                }
            }
        }

        public decimal SpeedTrapMaximumSpeedKPH
        {
            get
            {
                return _speedTrapMaximumSpeedKPH;
            }
            set
            {
                if (_speedTrapMaximumSpeedKPH != value)
                {
                    _speedTrapMaximumSpeedKPH = value;
                    NotifyPropertyChanged("SpeedTrapMaximumSpeedKPH");
                }
            }
        }

        public bool IsGPSSpeedDisqualifyEnabled
        {
            get
            {
                return _isGPSSpeedDisqualifyEnabled;
            }
            set
            {
                if (_isGPSSpeedDisqualifyEnabled != value)
                {
                    _isGPSSpeedDisqualifyEnabled = value;
                    NotifyPropertyChanged("IsGPSSpeedDisqualifyEnabled");
                }
            }
        }

        public decimal GPSSpeedDisqualifyKPH
        {
            get
            {
                return _gpsSpeedDisqualifyKPH;
            }
            set
            {
                if (_gpsSpeedDisqualifyKPH != value)
                {
                    _gpsSpeedDisqualifyKPH = value;
                    NotifyPropertyChanged("GPSSpeedDisqualifyKPH");
                }
            }
        }

        /// <summary>
        /// Read-only pass-through to the global unit setting; it raises no change notification, so
        /// the view sees whatever value is current when it reads the binding.
        /// </summary>
        public MeasurementUnitType MeasurementUnitType
        {
            get
            {
                return ScoringEngineGlobal.MeasurementUnitType;
            }
        }

        public long SearchPracticeSessionStartMicrosecondsUTC
        {
            get
            {
                return _searchPracticeSessionStartMicrosecondsUTC;
            }
            set
            {
                // A change reloads the session list at once; changing both bounds therefore runs
                // two full queries, one after each assignment.
                if (value != _searchPracticeSessionStartMicrosecondsUTC)
                {
                    _searchPracticeSessionStartMicrosecondsUTC = value;
                    NotifyPropertyChanged("SearchPracticeSessionStartMicrosecondsUTC");
                    LoadEditorPracticeSessionViewModels();
                }
            }
        }

        public long SearchPracticeSessionEndMicrosecondsUTC
        {
            get
            {
                return _searchPracticeSessionEndMicrosecondsUTC;
            }
            set
            {
                if (value != _searchPracticeSessionEndMicrosecondsUTC)
                {
                    _searchPracticeSessionEndMicrosecondsUTC = value;
                    NotifyPropertyChanged("SearchPracticeSessionEndMicrosecondsUTC");
                    LoadEditorPracticeSessionViewModels();
                }
            }
        }

        public ObservableCollection<RaceClass> RaceClasses
        {
            get
            {
                return _raceClasses;
            }
            set
            {
                if (_raceClasses != value)
                {
                    _raceClasses = value;
                    NotifyPropertyChanged("RaceClasses");
                }
            }
        }

        public RaceClass SelectedRaceClass
        {
            get
            {
                return _selectedRaceClass;
            }
            set
            {
                // A change reloads the session list; the new value must not be null, because the
                // loader reads its LID without a null check.
                if (_selectedRaceClass != value)
                {
                    _selectedRaceClass = value;
                    NotifyPropertyChanged("SelectedRaceClass");
                    LoadEditorPracticeSessionViewModels();
                }
            }
        }

        public bool IsSelectAllChecked
        {
            get
            {
                return _isSelectAllChecked;
            }
            set
            {
                // The setter pushes the new state to every session; RefreshIsSelectAllChecked
                // writes the backing field directly so that matching the box to individual choices
                // does not overwrite them.
                if (value != _isSelectAllChecked)
                {
                    _isSelectAllChecked = value;
                    NotifyPropertyChanged("IsSelectAllChecked");
                    SelectAllCheckedToggle(value);
                }
            }
        }

        public ObservableCollection<EditorPracticeSessionViewModel> EditorPracticeSessionViewModels
        {
            get
            {
                return _editorPracticeSessionViewModels;
            }
            set
            {
                if (_editorPracticeSessionViewModels != value)
                {
                    _editorPracticeSessionViewModels = value;
                    NotifyPropertyChanged("EditorPracticeSessionViewModels");
                }
            }
        }

        public EditorPracticeSessionViewModel SelectedEditorPracticeSessionViewModel
        {
            get
            {
                return _selectedEditorPracticeSessionViewModel;
            }
            set
            {
                // Selecting a session rebuilds its detail collections and passing records;
                // selecting null empties them and hides the flyouts.
                if (_selectedEditorPracticeSessionViewModel != value)
                {
                    _selectedEditorPracticeSessionViewModel = value;
                    NotifyPropertyChanged("SelectedEditorPracticeSessionViewModel");
                    LoadSelectedPracticeSession();
                }
            }
        }

        public bool IsLapsSplitsFlyoutVisible
        {
            get
            {
                return _isLapsSplitsFlyoutVisible;
            }
            set
            {
                if (_isLapsSplitsFlyoutVisible != value)
                {
                    _isLapsSplitsFlyoutVisible = value;
                    NotifyPropertyChanged("IsLapsSplitsFlyoutVisible");
                }
            }
        }

        public LapSplitFilter LapSplitFilter
        {
            get
            {
                return _lapSplitFilter;
            }
            set
            {
                // Any filter change rebuilds the detail collection of the current LapSplitType.
                if (_lapSplitFilter != value)
                {
                    _lapSplitFilter = value;
                    NotifyPropertyChanged("LapSplitFilter");
                    LoadEditorPracticeLapSplitViewModels();
                }
            }
        }

        public LapSplitType LapSplitType
        {
            get
            {
                return _lapSplitType;
            }
            set
            {
                // The new type is stored before the filter is touched, so the reload started by
                // the LapSplitFilter setter already uses the new type; a second reload follows.
                if (_lapSplitType != value)
                {
                    _lapSplitType = value;
                    NotifyPropertyChanged("LapSplitType");

                    // Only the Laps branch handles IsBreakout, so switching to any other type
                    // moves the filter to IsValid so that a branch exists for it.
                    if (_lapSplitFilter == LapSplitFilter.IsBreakout)
                    {
                        LapSplitFilter = LapSplitFilter.IsValid;
                    }

                    LoadEditorPracticeLapSplitViewModels();
                }
            }
        }

        public ObservableCollection<EditorPracticeLapViewModel> EditorPracticeLapViewModels
        {
            get
            {
                return _editorPracticeLapViewModels;
            }
            set
            {
                if (_editorPracticeLapViewModels != value)
                {
                    _editorPracticeLapViewModels = value;
                    NotifyPropertyChanged("EditorPracticeLapViewModels");
                }
            }
        }

        public ObservableCollection<PracticeSectorViewModel> PracticeSectorViewModels
        {
            get
            {
                return _practiceSectorViewModels;
            }
            set
            {
                if (_practiceSectorViewModels != value)
                {
                    _practiceSectorViewModels = value;
                    NotifyPropertyChanged("PracticeSectorViewModels");
                }
            }
        }

        public ObservableCollection<PracticePitStopViewModel> PracticePitStopViewModels
        {
            get
            {
                return _practicePitStopViewModels;
            }
            set
            {
                if (_practicePitStopViewModels != value)
                {
                    _practicePitStopViewModels = value;
                    NotifyPropertyChanged("PracticePitStopViewModels");
                }
            }
        }

        public ObservableCollection<PracticeSpeedTrapViewModel> PracticeSpeedTrapViewModels
        {
            get
            {
                return _practiceSpeedTrapViewModels;
            }
            set
            {
                if (_practiceSpeedTrapViewModels != value)
                {
                    _practiceSpeedTrapViewModels = value;
                    NotifyPropertyChanged("PracticeSpeedTrapViewModels");
                }
            }
        }

        public ObservableCollection<PracticeJokerLaneViewModel> PracticeJokerLaneViewModels
        {
            get
            {
                return _practiceJokerLaneViewModels;
            }
            set
            {
                if (_practiceJokerLaneViewModels != value)
                {
                    _practiceJokerLaneViewModels = value;
                    NotifyPropertyChanged("PracticeJokerLaneViewModels");
                }
            }
        }

        public bool IsDecoderPassingsFlyoutVisible
        {
            get
            {
                return _isDecoderPassingsFlyoutVisible;
            }
            set
            {
                if (_isDecoderPassingsFlyoutVisible != value)
                {
                    _isDecoderPassingsFlyoutVisible = value;
                    NotifyPropertyChanged("IsDecoderPassingsFlyoutVisible");
                }
            }
        }

        public ObservableCollection<PassingRecord> PassingRecords
        {
            get
            {
                return _passingRecords;
            }
            set
            {
                if (_passingRecords != value)
                {
                    _passingRecords = value;
                    NotifyPropertyChanged("PassingRecords");
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Construction already runs one session query, because LoadRaceClasses selects the "(All)"
        /// entry through the SelectedRaceClass setter.
        /// </summary>
        public EditorPracticeEditorViewModel()
        {
            Initialize();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resets the view to the last ten minutes and the "(All)" class, restores the stored
        /// practice settings, reloads the session list, selects valid laps and subscribes to
        /// decoder resends. The two bound assignments each reload the list when the clock has moved
        /// since construction, and the explicit reload then runs once more. Calling Load twice
        /// without Unload in between attaches the handler twice, because += adds another
        /// subscription each time.
        /// </summary>
        public void Load()
        {
            // 10 * 60 * 1000000 is 600,000,000 microseconds, which is ten minutes; it fits in int,
            // so this product needs no long suffix.
            SearchPracticeSessionStartMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow - 10 * 60 * 1000000;
            SearchPracticeSessionEndMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;

            // Index 0 is the "(All)" entry; when that same object is already selected, the setter
            // sees no change and does not reload.
            SelectedRaceClass = RaceClasses[0];

            LoadOpenPracticeSettings();

            LoadEditorPracticeSessionViewModels();

            // The type is set before the filter so that the IsBreakout reset in the LapSplitType
            // setter cannot override the IsValid chosen next.
            LapSplitType = LapSplitType.Laps;
            LapSplitFilter = LapSplitFilter.IsValid;

            ScoringEngineGlobal.DecoderManager.ResendPassingReceived += DecoderManager_ResendPassingReceived;
        }

        /// <summary>
        /// Detaches the resend handler added by Load, so later decoder resends no longer reach this
        /// instance.
        /// </summary>
        public void Unload()
        {
            ScoringEngineGlobal.DecoderManager.ResendPassingReceived -= DecoderManager_ResendPassingReceived;
        }

        /// <summary>
        /// Assigns the fields directly, not the properties, so nothing loads before
        /// LoadRaceClasses; only that method's selection starts the first session query.
        /// </summary>
        private void Initialize()
        {
            _searchPracticeSessionStartMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow - 10 * 60 * 1000000;
            _searchPracticeSessionEndMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;

            _editorPracticeSessionViewModels = new ObservableCollection<EditorPracticeSessionViewModel>();

            LoadRaceClasses();
        }

        /// <summary>
        /// Builds the class list with a leading "(All)" entry, with LID 0 and a transparent colour,
        /// ahead of the active classes returned by the data manager.
        /// </summary>
        private void LoadRaceClasses()
        {
            List<RaceClass> raceClasses = new List<RaceClass>();
            raceClasses.Add(new RaceClass
            {
                LID = 0,
                Name = "(All)",
                Color = "Transparent"
            });

            raceClasses.AddRange(ScoringEngineGlobal.DataManager.GetRaceClassesActive());

            RaceClasses = new ObservableCollection<RaceClass>(raceClasses);
            // Selecting through the property, not the field, is what starts the first session
            // load.
            SelectedRaceClass = raceClasses[0];
        }

        /// <summary>
        /// Loads completed standard-start sessions in the search window, narrows them to the
        /// selected class, fetches all related rows in batched queries keyed by session, driver and
        /// class LIDs, and builds one child view model per session, newest first.
        /// </summary>
        private void LoadEditorPracticeSessionViewModels()
        {
            // Only StartType.Standard sessions are queried here; the ordering by descending start
            // time puts the newest session first in the list.
            List<PracticeSession> practiceSessions = ScoringEngineGlobal.DataManager
                .GetPracticeSessionsCompletedByMicrosecondsUTCRangeStartType(
                    _searchPracticeSessionStartMicrosecondsUTC,
                    _searchPracticeSessionEndMicrosecondsUTC,
                    StartType.Standard).OrderByDescending(x => x.StartMicrosecondsUTC).ToList();

            // LID 0 is the "(All)" entry, so filtering applies only when a real class is selected.
            if (_selectedRaceClass.LID != 0)
            {
                practiceSessions = practiceSessions
                    .Where(x => x.RaceClassLID == _selectedRaceClass.LID).ToList();
            }

            // With no sessions, the related-data queries are skipped and an empty collection is
            // bound.
            if (practiceSessions.Count == 0)
            {
                EditorPracticeSessionViewModels = new ObservableCollection<EditorPracticeSessionViewModel>();
                return;
            }

            // Sessions without a DriverLID contribute no ID, so the driver query receives only
            // real LIDs; with no drivers at all, the profile query is skipped and profiles stay
            // empty.
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(practiceSessions.Where(x => x.DriverLID.HasValue).Select(x => x.DriverLID.Value).ToList());
            List<DriverProfile> driverProfiles = new List<DriverProfile>();
            if (drivers.Count > 0)
            {
                driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers.Select(x => x.LID).ToList());
            }
            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
            // Each related table is fetched once for all sessions, then matched to each session in
            // memory below, so the number of database calls does not grow with the number of
            // sessions.
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(practiceSessions.Where(x => x.RaceClassLID.HasValue).Select(x => x.RaceClassLID.Value).ToList());
            List<PracticeLap> practiceLaps = ScoringEngineGlobal.DataManager.GetPracticeLapsByPracticeSessionLIDList(practiceSessions.Select(x => x.LID).ToList());
            List<PracticeSector> practiceSectors = ScoringEngineGlobal.DataManager.GetPracticeSectorsByPracticeSessionLIDList(practiceSessions.Select(x => x.LID).ToList());
            List<PracticePitStop> practicePitStops = ScoringEngineGlobal.DataManager.GetPracticePitStopsByPracticeSessionLIDList(practiceSessions.Select(x => x.LID).ToList());
            List<PracticeSpeedTrap> practiceSpeedTraps = ScoringEngineGlobal.DataManager.GetPracticeSpeedTrapsByPracticeSessionLIDList(practiceSessions.Select(x => x.LID).ToList());
            List<PracticeJokerLane> practiceJokerLanes = ScoringEngineGlobal.DataManager.GetPracticeJokerLanesByPracticeSessionLIDList(practiceSessions.Select(x => x.LID).ToList());

            List<EditorPracticeSessionViewModel> editorPracticeSessionViewModels = new List<EditorPracticeSessionViewModel>();
            // Matching scans each related list once per session, so the cost grows with sessions
            // times related rows.
            foreach (PracticeSession practiceSession in practiceSessions)
            {
                // FirstOrDefault leaves driver, profile and class null when nothing matches, for
                // example for a session whose DriverLID is null.
                Driver driver = drivers.Where(x => x.LID == practiceSession.DriverLID).FirstOrDefault();
                DriverProfile driverProfile = driverProfiles.Where(x => x.DriverLID == practiceSession.DriverLID).FirstOrDefault();
                // With no profile, the null-conditional yields null, no country ID equals it and
                // the country stays null.
                Country country = countries.Where(x => x.ID == driverProfile?.CountryID).FirstOrDefault();
                RaceClass raceClass = raceClasses.Where(x => x.LID == practiceSession.RaceClassLID).FirstOrDefault();
                List<PracticeLap> matchingPracticeLaps = practiceLaps.Where(x => x.PracticeSessionLID == practiceSession.LID).ToList();
                List<PracticeSector> matchingPracticeSectors = practiceSectors.Where(x => x.PracticeSessionLID == practiceSession.LID).ToList();
                List<PracticePitStop> matchingPracticePitStops = practicePitStops.Where(x => x.PracticeSessionLID == practiceSession.LID).ToList();
                List<PracticeSpeedTrap> matchingPracticeSpeedTraps = practiceSpeedTraps.Where(x => x.PracticeSessionLID == practiceSession.LID).ToList();
                List<PracticeJokerLane> matchingPracticeJokerLanes = practiceJokerLanes.Where(x => x.PracticeSessionLID == practiceSession.LID).ToList();

                // Passes this editor as the parent, together with the session's own slice of laps,
                // sectors, pit stops, speed traps and joker lanes.
                EditorPracticeSessionViewModel editorPracticeSessionViewModel = new EditorPracticeSessionViewModel(this, practiceSession, matchingPracticeLaps, matchingPracticeSectors, matchingPracticePitStops, matchingPracticeSpeedTraps, matchingPracticeJokerLanes, driver, country, raceClass);

                editorPracticeSessionViewModels.Add(editorPracticeSessionViewModel);
            }

            EditorPracticeSessionViewModels = new ObservableCollection<EditorPracticeSessionViewModel>(editorPracticeSessionViewModels);
        }

        /// <summary>
        /// Sets the select-all box to true only when no session is unchecked; an empty list
        /// therefore gives true. The field is written directly to avoid SelectAllCheckedToggle.
        /// </summary>
        public void RefreshIsSelectAllChecked()
        {
            if (_editorPracticeSessionViewModels.Where(x => !x.IsSelected).Any())
            {
                _isSelectAllChecked = false;
                NotifyPropertyChanged("IsSelectAllChecked");
            }
            else
            {
                _isSelectAllChecked = true;
                NotifyPropertyChanged("IsSelectAllChecked");
            }
        }

        /// <summary>
        /// Rebuilds one session's results from the stored passings in its time range: the records
        /// are filtered, converted and sorted, the session's computed state is cleared, and each
        /// passing that belongs to the session is replayed into it. Nothing is written to storage;
        /// the session is only flagged for the next Save Edits.
        /// </summary>
        public void RecalculateSession(EditorPracticeSessionViewModel editorPracticeSessionViewModel)
        {
            // The pipeline reads stored passings between the session's start and end, keeps those
            // that DecoderHelper accepts and converts them into view models for replay.
            List<PassingRecordViewModel> passingRecordViewModels = TimingEngineHelper.ConvertPassingRecordsToPassingRecordViewModels(
                DecoderHelper.GetDecoderManagerFilteredPassingRecords(
                    ScoringEngineGlobal.DataManager.GetPassingRecordsWithinMicrosecondsUTCRange(
                        editorPracticeSessionViewModel.StartMicrosecondsUTC,
                        editorPracticeSessionViewModel.EndMicrosecondsUTC
                    )
                )
            );

            // A passing at exactly the start microsecond is dropped; with a start of 1,000,000, a
            // passing at 1,000,000 is removed and one at 1,000,001 is kept.
            passingRecordViewModels = passingRecordViewModels
                .Where(x => x.MicrosecondsUTC != editorPracticeSessionViewModel.StartMicrosecondsUTC).ToList();
            List<PassingRecordViewModel> orderedPassingRecordViewModels = new List<PassingRecordViewModel>();
            orderedPassingRecordViewModels.AddRange(passingRecordViewModels);
            // Sorts by time, then by IsForced; false orders before true, so at an equal timestamp
            // a non-forced passing is replayed first.
            orderedPassingRecordViewModels = orderedPassingRecordViewModels.OrderBy(x => x.MicrosecondsUTC).ThenBy(x => x.IsForced).ToList();

            // The session and its five detail collections are cleared before replay, so the
            // results come only from the passings replayed below.
            editorPracticeSessionViewModel.Clear();
            editorPracticeSessionViewModel.PracticeLapViewModels.Clear();
            editorPracticeSessionViewModel.PracticeSectorViewModels.Clear();
            editorPracticeSessionViewModel.PracticePitStopViewModels.Clear();
            editorPracticeSessionViewModel.PracticeSpeedTrapViewModels.Clear();
            editorPracticeSessionViewModel.PracticeJokerLaneViewModels.Clear();
            // IsComplete stays false while the passings are replayed and becomes true only after
            // the last one.
            editorPracticeSessionViewModel.IsComplete = false;
            foreach (PassingRecordViewModel passingRecordViewModel in orderedPassingRecordViewModels)
            {
                // Only passings whose manual number, transponder, car ID, video frequency and lane
                // match this session are replayed into it.
                if (TimingEngineManager.IsPassingRecordMatch(
                        editorPracticeSessionViewModel,
                        passingRecordViewModel.ManualNumber,
                        passingRecordViewModel.TransponderType,
                        passingRecordViewModel.TransponderNumber,
                        passingRecordViewModel.CarID,
                        passingRecordViewModel.VideoFrequency,
                        passingRecordViewModel.LaneNumber))
                {
                    editorPracticeSessionViewModel.AddPassingRecordViewModel(passingRecordViewModel);
                }
            }
            editorPracticeSessionViewModel.IsComplete = true;

            // IsDirty makes Save Edits delete this session's stored rows and write them again;
            // IsRecalculated is also set on the session.
            editorPracticeSessionViewModel.IsDirty = true;
            editorPracticeSessionViewModel.IsRecalculated = true;
        }

        /// <summary>
        /// A null selection also hides all three flyouts; both loaders below then empty their
        /// collections on their own null check.
        /// </summary>
        private void LoadSelectedPracticeSession()
        {
            if (_selectedEditorPracticeSessionViewModel == null)
            {
                IsSettingsFlyoutVisible = false;
                IsLapsSplitsFlyoutVisible = false;
                IsDecoderPassingsFlyoutVisible = false;
            }

            LoadEditorPracticeLapSplitViewModels();
            LoadPassingRecords();
        }

        /// <summary>
        /// Rebuilds only the collection that belongs to the current LapSplitType, filtered by the
        /// current LapSplitFilter; a null selection empties all five collections.
        /// </summary>
        private void LoadEditorPracticeLapSplitViewModels()
        {
            if (_selectedEditorPracticeSessionViewModel == null)
            {
                EditorPracticeLapViewModels = new ObservableCollection<EditorPracticeLapViewModel>();
                PracticeSectorViewModels = new ObservableCollection<PracticeSectorViewModel>();
                PracticePitStopViewModels = new ObservableCollection<PracticePitStopViewModel>();
                PracticeSpeedTrapViewModels = new ObservableCollection<PracticeSpeedTrapViewModel>();
                PracticeJokerLaneViewModels = new ObservableCollection<PracticeJokerLaneViewModel>();
                return;
            }

            switch (_lapSplitType)
            {
                case LapSplitType.Laps:
                    {
                        switch (_lapSplitFilter)
                        {
                            case LapSplitFilter.IsValid:
                                {
                                    // Cast requires every lap in the session to be an
                                    // EditorPracticeLapViewModel, because Cast throws
                                    // InvalidCastException on any other type while the collection
                                    // is built.
                                    EditorPracticeLapViewModels = new ObservableCollection<EditorPracticeLapViewModel>(_selectedEditorPracticeSessionViewModel.PracticeLapViewModels.Where(x => x.IsValid).Cast<EditorPracticeLapViewModel>());
                                    break;
                                }
                            case LapSplitFilter.IsBreakout:
                                {
                                    // Breakout laps can be chosen only here; for the other types,
                                    // an IsBreakout filter matches no case and leaves the
                                    // collection unchanged.
                                    EditorPracticeLapViewModels = new ObservableCollection<EditorPracticeLapViewModel>(_selectedEditorPracticeSessionViewModel.PracticeLapViewModels.Where(x => x.IsBreakout).Cast<EditorPracticeLapViewModel>());
                                    break;
                                }
                            case LapSplitFilter.All:
                                {
                                    EditorPracticeLapViewModels = new ObservableCollection<EditorPracticeLapViewModel>(_selectedEditorPracticeSessionViewModel.PracticeLapViewModels.Cast<EditorPracticeLapViewModel>());
                                    break;
                                }
                        }
                        break;
                    }
                case LapSplitType.Sectors:
                    {
                        // Sectors, pit stops, speed traps and joker lanes follow the same pattern:
                        // IsValid keeps the valid rows, and All copies every row of the selected
                        // session.
                        switch (_lapSplitFilter)
                        {
                            case LapSplitFilter.IsValid:
                                {
                                    PracticeSectorViewModels = new ObservableCollection<PracticeSectorViewModel>(_selectedEditorPracticeSessionViewModel.PracticeSectorViewModels.Where(x => x.IsValid));
                                    break;
                                }
                            case LapSplitFilter.All:
                                {
                                    PracticeSectorViewModels = new ObservableCollection<PracticeSectorViewModel>(_selectedEditorPracticeSessionViewModel.PracticeSectorViewModels);
                                    break;
                                }
                        }
                        break;
                    }
                case LapSplitType.PitStops:
                    {
                        switch (_lapSplitFilter)
                        {
                            case LapSplitFilter.IsValid:
                                {
                                    PracticePitStopViewModels = new ObservableCollection<PracticePitStopViewModel>(_selectedEditorPracticeSessionViewModel.PracticePitStopViewModels.Where(x => x.IsValid));
                                    break;
                                }
                            case LapSplitFilter.All:
                                {
                                    PracticePitStopViewModels = new ObservableCollection<PracticePitStopViewModel>(_selectedEditorPracticeSessionViewModel.PracticePitStopViewModels);
                                    break;
                                }
                        }
                        break;
                    }
                case LapSplitType.SpeedTraps:
                    {
                        switch (_lapSplitFilter)
                        {
                            case LapSplitFilter.IsValid:
                                {
                                    PracticeSpeedTrapViewModels = new ObservableCollection<PracticeSpeedTrapViewModel>(_selectedEditorPracticeSessionViewModel.PracticeSpeedTrapViewModels.Where(x => x.IsValid));
                                    break;
                                }
                            case LapSplitFilter.All:
                                {
                                    PracticeSpeedTrapViewModels = new ObservableCollection<PracticeSpeedTrapViewModel>(_selectedEditorPracticeSessionViewModel.PracticeSpeedTrapViewModels);
                                    break;
                                }
                        }
                        break;
                    }
                case LapSplitType.JokerLanes:
                    {
                        switch (_lapSplitFilter)
                        {
                            case LapSplitFilter.IsValid:
                                {
                                    PracticeJokerLaneViewModels = new ObservableCollection<PracticeJokerLaneViewModel>(_selectedEditorPracticeSessionViewModel.PracticeJokerLaneViewModels.Where(x => x.IsValid));
                                    break;
                                }
                            case LapSplitFilter.All:
                                {
                                    PracticeJokerLaneViewModels = new ObservableCollection<PracticeJokerLaneViewModel>(_selectedEditorPracticeSessionViewModel.PracticeJokerLaneViewModels);
                                    break;
                                }
                        }
                        break;
                    }
                // Segments fills no collection, so the collections from the previous load remain
                // bound.
                case LapSplitType.Segments:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Collects the selected session's raw passings from two sources and sorts them by time; a
        /// null selection binds an empty list.
        /// </summary>
        private void LoadPassingRecords()
        {
            if (_selectedEditorPracticeSessionViewModel == null)
            {
                PassingRecords = new ObservableCollection<PassingRecord>();
                return;
            }

            List<PassingRecord> passingRecords = new List<PassingRecord>();
            // The transponder query runs only when both the transponder number and the car ID are
            // present, and it is given a null video frequency.
            if (_selectedEditorPracticeSessionViewModel.TransponderNumber != null &&
                _selectedEditorPracticeSessionViewModel.CarID != null)
            {
                passingRecords.AddRange(
                    ScoringEngineGlobal.DataManager.GetPassingRecordsByTransponderNumberCarIDVideoFrequencyWithinMicrosecondsUTCRange(
                        _selectedEditorPracticeSessionViewModel.TransponderNumber.Value,
                        _selectedEditorPracticeSessionViewModel.CarID.Value,
                        null,
                        _selectedEditorPracticeSessionViewModel.StartMicrosecondsUTC,
                        _selectedEditorPracticeSessionViewModel.EndMicrosecondsUTC
                    )
                );
            }
            // Video-frequency passings are queried separately and appended, so a session can show
            // both kinds in one list.
            if (_selectedEditorPracticeSessionViewModel.VideoFrequency != null)
            {
                passingRecords.AddRange(
                    ScoringEngineGlobal.DataManager.GetPassingRecordsByVideoFrequencyWithinMicrosecondsUTCRange(
                        _selectedEditorPracticeSessionViewModel.VideoFrequency.Value,
                        _selectedEditorPracticeSessionViewModel.StartMicrosecondsUTC,
                        _selectedEditorPracticeSessionViewModel.EndMicrosecondsUTC
                    )
                );
            }

            // The two result sets are merged into one time order, since each was appended whole.
            passingRecords = passingRecords.OrderBy(x => x.MicrosecondsUTC).ToList();

            PassingRecords = new ObservableCollection<PassingRecord>(passingRecords);
        }

        /// <summary>
        /// Writes IsSelected on every loaded session; it runs only from the IsSelectAllChecked
        /// setter.
        /// </summary>
        private void SelectAllCheckedToggle(bool isSelectAllChecked)
        {
            foreach (EditorPracticeSessionViewModel x in _editorPracticeSessionViewModels)
            {
                x.IsSelected = isSelectAllChecked;
            }
        }

        /// <summary>
        /// Copies the stored practice setting into the settings properties; when none is stored,
        /// the current values are left as they are.
        /// </summary>
        private void LoadOpenPracticeSettings()
        {
            PracticeSetting openPracticeSetting = ScoringEngineGlobal.DataManager.GetPracticeSetting();
            if (openPracticeSetting == null)
            {
                return;
            }

            // Each value goes through its property so the settings flyout receives change
            // notifications.
            StartType = openPracticeSetting.StartType;
            LapMode = openPracticeSetting.LapMode;
            MinimumLapTimeSeconds = openPracticeSetting.MinimumLapTimeSeconds;
            MaximumLapTimeSeconds = openPracticeSetting.MaximumLapTimeSeconds;
            PaceTimeMinutes = openPracticeSetting.PaceTimeMinutes;
            IsLapLimit = openPracticeSetting.IsLapLimit;
            LapLimitCount = openPracticeSetting.LapLimitCount;
            IsSpeedTrapMaximumEnabled = openPracticeSetting.IsSpeedTrapMaximumEnabled;
            SpeedTrapMaximumSpeedKPH = openPracticeSetting.SpeedTrapMaximumSpeedKPH;
            IsGPSSpeedDisqualifyEnabled = openPracticeSetting.IsGPSSpeedDisqualifyEnabled;
            GPSSpeedDisqualifyKPH = openPracticeSetting.GPSSpeedDisqualifyKPH;
        }

        /// <summary>
        /// Asks the decoder to resend passings for the selected session's time span, waits until
        /// the resends stop, then inserts the ones that are at or after the session start and not
        /// already stored. It returns at once when no session is selected or when retrieval is
        /// unavailable.
        /// </summary>
        public void RetrieveDecoderPassingRecordsForRaceMicrosecondsUTCRange()
        {
            if (_selectedEditorPracticeSessionViewModel == null)
            {
                return;
            }

            if (!ScoringEngineGlobal.DecoderManager.IsStartFinishLineAndIsStartTriggerRetrievalAvailable)
            {
                return;
            }

            // The waiting state set here is cleared by the finally block on every exit path,
            // including exceptions.
            ScoringEngineGlobal.OnWaitingRequest();
            try
            {
                // A fresh queue and timestamp are set before the request, so the wait below gives
                // the decoder two seconds to send its first resend.
                _resendPassingRecordViewModelsQueue = new ConcurrentQueue<PassingRecordViewModel>();
                _lastResendPassingReceived = DateTime.Now;

                // 24L * 60 * 60 * 1000000 is 86,400,000,000 microseconds, one day; the L keeps the
                // product in long, because it exceeds the int range. This finds the latest stored
                // passing in the day before the session start, and its PassingNumber is passed on,
                // or null when there is none.
                PassingRecord trailingPassingRecord = ScoringEngineGlobal.DataManager.GetPassingRecordWithinMicrosecondsUTCRangeDescendingFirst(_selectedEditorPracticeSessionViewModel.StartMicrosecondsUTC - 24L * 60 * 60 * 1000000, _selectedEditorPracticeSessionViewModel.StartMicrosecondsUTC);

                // Start and end are converted from microseconds UTC to DateTime UTC for the
                // decoder request; the final argument is passed as null.
                ScoringEngineGlobal.DecoderManager.RetrievePassingRecords(TimeHelper.ConvertMicrosecondsUTCToDateTimeUTC(_selectedEditorPracticeSessionViewModel.StartMicrosecondsUTC), trailingPassingRecord?.PassingNumber, TimeHelper.ConvertMicrosecondsUTCToDateTimeUTC(_selectedEditorPracticeSessionViewModel.EndMicrosecondsUTC), null);
                // A quiet-period wait: the handler moves the timestamp on each passing, so the
                // loop ends two seconds after the last one. With a last arrival at 5.3 s, it ends
                // at about 7.3 to 7.4 s, given the 100 ms sleep. The calling thread is blocked
                // throughout.
                while (DateTime.Now.Subtract(_lastResendPassingReceived) < TimeSpan.FromSeconds(2))
                {
                    System.Threading.Thread.Sleep(100);
                }

                // Resending is stopped before the queue is read; the null-conditional skips this
                // when that server object is absent.
                ScoringEngineGlobal.DecoderManager.MYLAPSX2Server?.StopResendingPassingRecords();

                // Nothing arrived, so the user is told and the method returns through the finally
                // block.
                if (_resendPassingRecordViewModelsQueue.Count == 0)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowInformationMessage("Retrieve", "No passing record(s) have been retrieved.");
                    return;
                }

                DecoderHelper.SaveRecordsToDatabase();

                // The smallest and largest DecoderMicroseconds in the queue bound the stored
                // records that the new passings are compared against.
                long? trailingDecoderMicroseconds = _resendPassingRecordViewModelsQueue.OrderBy(x => x.DecoderMicroseconds).FirstOrDefault()?.DecoderMicroseconds;
                long? leadingDecoderMicroseconds = _resendPassingRecordViewModelsQueue.OrderBy(x => x.DecoderMicroseconds).LastOrDefault()?.DecoderMicroseconds;

                if (trailingDecoderMicroseconds == null || leadingDecoderMicroseconds == null)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowInformationMessage("Retrieve", "No passing record(s) have been retrieved.");
                    return;
                }

                // Stored passings in that decoder range form the set used to spot duplicates.
                List<PassingRecord> matchingPassingRecords = ScoringEngineGlobal.DataManager.GetPassingRecordsWithinDecoderMicrosecondsUTCRange(trailingDecoderMicroseconds.Value, leadingDecoderMicroseconds.Value);
                int totalRetrievedPassingRecordsReceivedCount = 0;
                List<PassingRecord> practicePassingRecords = new List<PassingRecord>();
                // TryDequeue empties the queue; every dequeued passing is counted, even if it is
                // later skipped.
                while (_resendPassingRecordViewModelsQueue.TryDequeue(out PassingRecordViewModel retrievedPassingRecordViewModel))
                {
                    totalRetrievedPassingRecordsReceivedCount++;

                    // Passings before the session start are counted but not saved.
                    if (_selectedEditorPracticeSessionViewModel.StartMicrosecondsUTC <= retrievedPassingRecordViewModel.MicrosecondsUTC)
                    {
                        // A passing counts as already stored when a record with the same
                        // DecoderMicroseconds exists; each check scans the whole matching list.
                        if (matchingPassingRecords
                            .Where(x => x.DecoderMicroseconds == retrievedPassingRecordViewModel.DecoderMicroseconds).FirstOrDefault() == null)
                        {
                            practicePassingRecords.Add(DecoderHelper.ConvertPassingRecordViewModelToPassingRecord(retrievedPassingRecordViewModel));
                        }
                    }
                }
                // One bulk insert saves all new passings; it is skipped when none are new.
                if (practicePassingRecords.Count > 0)
                {
                    ScoringEngineGlobal.DataManager.BulkInsertPassingRecords(practicePassingRecords);
                }

                // For example, with 5 retrieved, 1 before the start and 2 of the other 4 already
                // stored, the message reports 5 retrieved and 2 new.
                ScoringEngineGlobal.ShowInformationMessage("Retrieve", $"{totalRetrievedPassingRecordsReceivedCount} passing record(s) have been retrieved, of which {practicePassingRecords.Count} were new and saved.");
            }
            finally
            {
                ScoringEngineGlobal.DecoderManager.MYLAPSX2Server?.StopResendingPassingRecords();
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        /// <summary>
        /// Recalculates every checked session in memory; it refuses while practice is running or
        /// when nothing is checked.
        /// </summary>
        private void RecalculateCheckedSessions()
        {
            if (ScoringEngineGlobal.IsPracticeRunning)
            {
                ScoringEngineGlobal.ShowErrorMessage("Recalculate Checked Session(s)", "Recalculations can not be run while practice is running");
                return;
            }

            // The checked sessions are copied to a list first, so the recalculation loop works on
            // a fixed set.
            List<EditorPracticeSessionViewModel> selectedPracticeSessions = _editorPracticeSessionViewModels.Where(x => x.IsSelected).ToList();
            if (selectedPracticeSessions.Count() == 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Recalculate Checked Session(s)", "No practice sessions have been selected for recalculation");
                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();

            foreach (EditorPracticeSessionViewModel selectedPracticeSession in selectedPracticeSessions)
            {
                RecalculateSession(selectedPracticeSession);
            }

            // Rebuilds the displayed detail collection so the selected session, if it was
            // recalculated, shows its new results.
            LoadEditorPracticeLapSplitViewModels();

            ScoringEngineGlobal.OnAvailableRequest();

            // Recalculated sessions are only flagged dirty; the message tells the user that Save
            // Edits must commit them.
            ScoringEngineGlobal.ShowInformationMessage("Recalculate Checked Session(s)", "Recalculations complete.  Check sessions for results and click 'Save Edits' to commit the changes.");
        }

        /// <summary>
        /// Unassigns the driver of every checked session through one shared context, so all changes
        /// are committed by a single SaveChanges.
        /// </summary>
        private void UnassignCheckedSessions()
        {
            ScoringEngineGlobal.OnWaitingRequest();

            using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (EditorPracticeSessionViewModel x in _editorPracticeSessionViewModels.Where(x => x.IsSelected))
                {
                    x.UnassignDriver(scoringEngineDbContext);
                }

                scoringEngineDbContext.SaveChanges();
            }

            ScoringEngineGlobal.OnAvailableRequest();

            ScoringEngineGlobal.ShowInformationMessage("Un-Assign Checked Session(s)", "Un-assinging complete.");
        }

        #endregion

        #region Commands

        /// <summary>
        /// The flyout visibility properties bind to this command; the toggle handler flips the
        /// settings flyout only and leaves the other two flyouts alone.
        /// </summary>
        public ICommand SettingsFlyoutToggleCommand
        {
            get
            {
                if (_settingsFlyoutToggleCommand == null)
                {
                    _settingsFlyoutToggleCommand = new CommandStub();
                    _settingsFlyoutToggleCommand.OnExecuting += settingsFlyoutToggleCommand_OnExecuting;
                }

                return _settingsFlyoutToggleCommand;
            }
        }

        private void settingsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsSettingsFlyoutVisible = !IsSettingsFlyoutVisible;
        }

        public ICommand RevertToOpenPracticeSettingsCommand
        {
            get
            {
                if (_revertToOpenPracticeSettingsCommand == null)
                {
                    _revertToOpenPracticeSettingsCommand = new CommandStub();
                    _revertToOpenPracticeSettingsCommand.OnExecuting += revertToOpenPracticeSettingsCommand_OnExecuting;
                }

                return _revertToOpenPracticeSettingsCommand;
            }
        }

        /// <summary>
        /// Reverting reloads the stored practice setting into the properties; nothing is written to
        /// storage.
        /// </summary>
        private void revertToOpenPracticeSettingsCommand_OnExecuting(object parameter)
        {
            LoadOpenPracticeSettings();
        }

        public ICommand RecalculateCheckedSessionsCommand
        {
            get
            {
                if (_recalculateCheckedSessionsCommand == null)
                {
                    _recalculateCheckedSessionsCommand = new CommandStub();
                    _recalculateCheckedSessionsCommand.OnExecuting += recalculateCheckedSessionsCommand_OnExecuting;
                }

                return _recalculateCheckedSessionsCommand;
            }
        }

        private void recalculateCheckedSessionsCommand_OnExecuting(object parameter)
        {
            RecalculateCheckedSessions();
        }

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
        /// The setters already reload on change, so this command lets the user run the same query
        /// again with unchanged bounds, without the waiting indicator.
        /// </summary>
        private void enterOnSearchCommand_OnExecuting(object parameter)
        {
            LoadEditorPracticeSessionViewModels();
        }

        public ICommand ReloadSessionsCommand
        {
            get
            {
                if (_reloadSessionsCommand == null)
                {
                    _reloadSessionsCommand = new CommandStub();
                    _reloadSessionsCommand.OnExecuting += reloadSessionsCommand_OnExecuting;
                }

                return _reloadSessionsCommand;
            }
        }

        /// <summary>
        /// The same reload as search, wrapped in the waiting and available notifications.
        /// </summary>
        private void reloadSessionsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            LoadEditorPracticeSessionViewModels();

            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand SaveEditsCommand
        {
            get
            {
                if (_saveEditsCommand == null)
                {
                    _saveEditsCommand = new CommandStub();
                    _saveEditsCommand.OnExecuting += saveEditsCommand_OnExecuting;
                }

                return _saveEditsCommand;
            }
        }

        /// <summary>
        /// Persists every dirty session: the stored laps, sectors, pit stops, speed traps, joker
        /// lanes and timeline records of those sessions are deleted first, then each dirty session
        /// saves through one context and a single SaveChanges. Deleting before saving replaces the
        /// old rows instead of adding to them.
        /// </summary>
        private void saveEditsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            // With no dirty sessions, this list is empty and every query and bulk delete below
            // receives an empty input.
            List<long> dirtyPracticeSessionLIDList = _editorPracticeSessionViewModels.Where(x => x.IsDirty).Select(x => x.PracticeSessionLID).ToList();

            List<PracticeLap> existingPracticeLaps = ScoringEngineGlobal.DataManager.GetPracticeLapsByPracticeSessionLIDList(
                _editorPracticeSessionViewModels.Where(x => x.IsDirty).Select(x => x.PracticeSessionLID).ToList()
            );
            ScoringEngineGlobal.DataManager.BulkDeletePracticeLaps(existingPracticeLaps);

            List<PracticeSector> existingPracticeSectors = ScoringEngineGlobal.DataManager
                .GetPracticeSectorsByPracticeSessionLIDList(dirtyPracticeSessionLIDList).ToList();
            ScoringEngineGlobal.DataManager.BulkDeletePracticeSectors(existingPracticeSectors);

            List<PracticePitStop> existingPracticePitStops = ScoringEngineGlobal.DataManager
                .GetPracticePitStopsByPracticeSessionLIDList(dirtyPracticeSessionLIDList).ToList();
            ScoringEngineGlobal.DataManager.BulkDeletePracticePitStops(existingPracticePitStops);

            List<PracticeSpeedTrap> existingPracticeSpeedTraps = ScoringEngineGlobal.DataManager
                .GetPracticeSpeedTrapsByPracticeSessionLIDList(dirtyPracticeSessionLIDList).ToList();
            ScoringEngineGlobal.DataManager.BulkDeletePracticeSpeedTraps(existingPracticeSpeedTraps);

            List<PracticeJokerLane> existingPracticeJokerLanes = ScoringEngineGlobal.DataManager
                .GetPracticeJokerLanesByPracticeSessionLIDList(dirtyPracticeSessionLIDList).ToList();
            ScoringEngineGlobal.DataManager.BulkDeletePracticeJokerLanes(existingPracticeJokerLanes);

            // Timeline records are deleted along with the other rows of each dirty session.
            List<PracticeSessionTimelineRecord> existingPracticeSessionTimelineRecords = ScoringEngineGlobal.DataManager.GetPracticeSessionTimelineRecordsByPracticeSessionLIDList(dirtyPracticeSessionLIDList).ToList();
            ScoringEngineGlobal.DataManager.BulkDeletePracticeSessionTimelineRecords(existingPracticeSessionTimelineRecords);

            // One context collects the writes of all dirty sessions, so they are committed by one
            // SaveChanges.
            using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (EditorPracticeSessionViewModel editorPracticeSessionViewModel in _editorPracticeSessionViewModels.Where(x => x.IsDirty))
                {
                    editorPracticeSessionViewModel.Save(scoringEngineDbContext);
                }

                scoringEngineDbContext.SaveChanges();

                // IsDirty is cleared only after SaveChanges has written all sessions.
                foreach (EditorPracticeSessionViewModel editorPracticeSessionViewModel in _editorPracticeSessionViewModels.Where(x => x.IsDirty))
                {
                    editorPracticeSessionViewModel.IsDirty = false;
                }
            }

            // SMS goes to checked sessions, not to dirty ones, so a saved but unchecked session
            // sends nothing.
            if (ScoringEngineGlobal.IsAutomaticSMSOnPracticeSessionEditSave)
            {
                foreach (EditorPracticeSessionViewModel editorPracticeSessionViewModel in _editorPracticeSessionViewModels.Where(x => x.IsSelected))
                {
                    // Each send runs on the thread pool without being awaited; the foreach
                    // variable is a new variable on each pass, so every task captures its own
                    // session. OnAvailableRequest can run before the sends finish.
                    Task.Run(() =>
                    {
                        // Timetrial sessions are skipped and send no SMS.
                        if (editorPracticeSessionViewModel.StartType != StartType.Timetrial)
                        {
                            SMSHelper.SendPracticeSession(editorPracticeSessionViewModel.PracticeSessionLID);
                        }
                    });
                }
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand UnassignCheckedSessionsCommand
        {
            get
            {
                if (_unassignCheckedSessionsCommand == null)
                {
                    _unassignCheckedSessionsCommand = new CommandStub();
                    _unassignCheckedSessionsCommand.OnExecuting += unassignCheckedSessionsCommand_OnExecuting;
                }

                return _unassignCheckedSessionsCommand;
            }
        }

        private void unassignCheckedSessionsCommand_OnExecuting(object parameter)
        {
            UnassignCheckedSessions();
        }

        public ICommand DownloadRaceFromDecoderCommand
        {
            get
            {
                if (_downloadRaceFromDecoderCommand == null)
                {
                    _downloadRaceFromDecoderCommand = new CommandStub();
                    _downloadRaceFromDecoderCommand.OnExecuting += downloadRaceFromDecoderCommand_OnExecuting;
                }

                return _downloadRaceFromDecoderCommand;
            }
        }

        private void downloadRaceFromDecoderCommand_OnExecuting(object parameter)
        {
            RetrieveDecoderPassingRecordsForRaceMicrosecondsUTCRange();
        }

        public ICommand RaceLapsFlyoutToggleCommand
        {
            get
            {
                if (_raceLapsFlyoutToggleCommand == null)
                {
                    _raceLapsFlyoutToggleCommand = new CommandStub();
                    _raceLapsFlyoutToggleCommand.OnExecuting += raceLapsFlyoutToggleCommand_OnExecuting;
                }

                return _raceLapsFlyoutToggleCommand;
            }
        }

        /// <summary>
        /// Opening or closing the laps and splits flyout always closes the decoder passings flyout,
        /// so at most one of them is open.
        /// </summary>
        private void raceLapsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsLapsSplitsFlyoutVisible = !IsLapsSplitsFlyoutVisible;
            IsDecoderPassingsFlyoutVisible = false;
        }

        public ICommand DecoderPassingsFlyoutToggleCommand
        {
            get
            {
                if (_decoderPassingsFlyoutToggleCommand == null)
                {
                    _decoderPassingsFlyoutToggleCommand = new CommandStub();
                    _decoderPassingsFlyoutToggleCommand.OnExecuting += decoderPassingsFlyoutToggleCommand_OnExecuting;
                }

                return _decoderPassingsFlyoutToggleCommand;
            }
        }

        /// <summary>
        /// The mirror of the laps toggle: the laps flyout is closed, then the decoder passings
        /// flyout is flipped.
        /// </summary>
        private void decoderPassingsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsLapsSplitsFlyoutVisible = false;
            IsDecoderPassingsFlyoutVisible = !IsDecoderPassingsFlyoutVisible;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Always empty, so the object as a whole never reports an error.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Bindings ask for per-property errors through this indexer, which passes the name on to
        /// ValidateProperty.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Returns an empty string for every property name, so no binding ever shows a validation
        /// error.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }

        /// <summary>
        /// Runs for each decoder resend while subscribed; valid passings go into the queue created
        /// by the latest retrieval call.
        /// </summary>
        private void DecoderManager_ResendPassingReceived(object sender, EventArgs e)
        {
            // The cast through object compiles for any argument type but throws
            // InvalidCastException when the event arguments are not
            // PassingRecordViewModelArguments.
            PassingRecordViewModelArguments passingRecordViewModelArguments = (PassingRecordViewModelArguments)(object)e;
            // Invalid arguments return before the timestamp moves, so they do not lengthen the
            // retrieval wait.
            if (!TimingEngineHelper.IsPassingRecordViewModelArgumentsValid(passingRecordViewModelArguments))
            {
                return;
            }

            // Enqueueing and then moving the timestamp keeps the retrieval loop waiting for
            // another two seconds.
            _resendPassingRecordViewModelsQueue.Enqueue(passingRecordViewModelArguments.PassingRecordViewModel);
            _lastResendPassingReceived = DateTime.Now;
        }

        #endregion Event handlers
    }
}
