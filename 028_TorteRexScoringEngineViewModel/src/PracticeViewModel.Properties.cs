/*
 * Holds the state and bindable properties of the practice screen's view model: backing fields for
 * visibility, flyouts, drag-race lane sensors, broadcasting, cameras, reports, session editing and
 * command slots. Most setting properties read and write one shared PracticeSetting object. Each
 * real change raises a property notification and then saves the whole object through
 * ScoringEngineGlobal.DataManager. Column properties instead read and write ScoringEngineGlobal
 * directly, so their values are shared beyond this instance. A few setters go on to call refresh
 * or broadcast helpers of the class after saving.
 */
using RelayCommand = TorteRex.ScoringEngine.ViewModel.CommandStub;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using DoubleAnimation = System.Windows.Media.Animation.DoubleAnimation;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class PracticeViewModel : ViewModelBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
{
    #region consts
    /// <summary>
    /// Width constants, one per named column, plus a left margin and a count named for the left
    /// side. The picture and manufacturer entries note their width as margins plus a 32px image,
    /// e.g. 7 + 32 = 39 for the picture column.
    /// </summary>
    const int
        COLUMN_WIDTH_QUEUE = 50,
        COLUMN_WIDTH_POSITION = 45,
        COLUMN_WIDTH_TRANS_PACE = 80,
        COLUMN_WIDTH_CAR_NUMBER = 50,
        COLUMN_WIDTH_PERMANENT_NUMBER = 75,
        COLUMN_WIDTH_PIC = 39, //7px margins +/- 32px width
        COLUMN_WIDTH_MANUFACTURER = 40, //7px margins +/- 32px width
        COLUMN_WIDTH_CHASSIS_MANUFACTURER = 40, //7px margins +/- 32px width
        COLUMN_WIDTH_FLAG = 60,
        COLUMN_WIDTH_GP = 28,
        COLUMN_WIDTH_LEFT_MARGIN = 5,
        COLUMN_LEFT_SIDE_COUNT = 9;
    #endregion

    #region fields
    private bool _isVisible;
    private bool _practiceVisible;
    /// <summary>
    /// Starts in RoundMode; TimerTypeText switches on this field and returns an empty string for
    /// any mode other than RoundMode or SwitchMode.
    /// </summary>
    private PracticeMode _practiceMode = PracticeMode.RoundMode;
    private bool _isControlledPracticeRunning;
    private DateTime _secondsRemainingTimeOut;//used to hold a seconds remaining collection modification until x seconds so a user can read the value
    /// <summary>
    /// Read by the Timer property through DisplayHelper.ToSecondsString. Timer has no setter, so
    /// code that updates this field must raise the Timer notification itself, or the view keeps
    /// showing the old value.
    /// </summary>
    private TimeSpan
        _secondsRemaining;
    /// <summary>
    /// Backs most of the setting properties below. Their getters dereference it without a null
    /// check, so it must be assigned before any of them is read or bound. Each setter mutates this
    /// object in place and then saves the whole object.
    /// </summary>
    private PracticeSetting _practiceSetting;
    /// <summary>
    /// Kept only in this view model; unlike the PracticeSetting-backed properties it is never
    /// passed to UpdatePracticeSetting here.
    /// </summary>
    private RaceClass _raceClassFilter;
    /// <summary>
    /// Default filter values for a new instance; like the race class filter they are not saved by
    /// their setters.
    /// </summary>
    private PracticeEventFilterType _practiceEventFilterType = PracticeEventFilterType.ShowInPractice;
    private PracticeMembershipFilterType _practiceMembershipFilterType = PracticeMembershipFilterType.None;
    private bool _isPrivatePractice = false;
    private ObservableCollection<RaceClass> _raceClasses;
    private ObservableCollection<PracticeSessionLiveViewModel> _practiceSessionLiveViewModels;
    private Dictionary<string, string> _lastDriverData;
    private float _scaleX;
    private float _scaleY;
    private bool _isClosing = false;

    #region dragrace
    /// <summary>
    /// Left-lane sensor flags. Staging, sixty-foot, mid and speed-trap lines each have an Enabled
    /// and a Connected flag, while start and finish lines have only a Connected flag.
    /// </summary>
    private bool _isLeftLaneStagingLineEnabled;
    private bool _isLeftLaneStagingLineConnected;
    private bool _isLeftLaneStartLineConnected;
    private bool _isLeftLaneSixtyFootLineEnabled;
    private bool _isLeftLaneSixtyFootLineConnected;
    private bool _isLeftLaneMidLineEnabled;
    private bool _isLeftLaneMidLineConnected;
    private bool _isLeftLaneSpeedTrapLineEnabled;
    private bool _isLeftLaneSpeedTrapLineConnected;
    private bool _isLeftLaneFinishLineConnected;
    /// <summary>
    /// Right-lane flags, mirroring the left-lane set one for one.
    /// </summary>
    private bool _isRightLaneStagingLineEnabled;
    private bool _isRightLaneStagingLineConnected;
    private bool _isRightLaneStartLineConnected;
    private bool _isRightLaneSixtyFootLineEnabled;
    private bool _isRightLaneSixtyFootLineConnected;
    private bool _isRightLaneMidLineEnabled;
    private bool _isRightLaneMidLineConnected;
    private bool _isRightLaneSpeedTrapLineEnabled;
    private bool _isRightLaneSpeedTrapLineConnected;
    private bool _isRightLaneFinishLineConnected;
    /// <summary>
    /// Lane-wide Enabled flags for the optional lines, held apart from the per-lane pairs above.
    /// </summary>
    private bool _isLaneStagingLineEnabled;
    private bool _isLaneSixtyFootLineEnabled;
    private bool _isLaneMidLineEnabled;
    private bool _isLaneSpeedTrapLineEnabled;
    /// <summary>
    /// Nullable, so the absence of a start mode can be told apart from every value of the enum.
    /// </summary>
    private Decoder.Objects.Enums.CalraTiaStartMode? _calraTiaStartMode;
    /// <summary>
    /// Bounds of a start-delay range, as a from/to pair.
    /// </summary>
    private int _calraTiaStartDelayFrom;
    private int _calraTiaStartDelayTo;
    private bool _isDragRaceResultVisible;
    private bool _isDragRaceStarted;
    private bool _isDragRaceFinished;
    #endregion

    #region broadcast
    /// <summary>
    /// ConcurrentQueue lets records be enqueued and dequeued from different threads without an
    /// explicit lock.
    /// </summary>
    private ConcurrentQueue<TimingRecordViewModel> _timingRecordViewModelQueue = new ConcurrentQueue<TimingRecordViewModel>();//dont ever clear. exists so we know when race finish message has been broadcast, OR false starts
    /// <summary>
    /// Timestamps of the last broadcasts, one for the per-second update and one for the date-time
    /// message.
    /// </summary>
    private DateTime _broadcastLastSecondUpdateSent;
    private DateTime _broadcastLastDateTimeSent;
    #endregion

    /// <summary>
    /// Plain bool flags, initialised false, that mark heartbeat processing and switch processing as
    /// in progress.
    /// </summary>
    private bool _isHeartbeatProcessing = false;
    private bool _isProcessingSwitch = false;//for monitoring practice session switch mode

    /// <summary>
    /// One visibility flag per flyout. Each one shown with a property is raised only when its value
    /// actually changes.
    /// </summary>
    private bool _isSettingsFlyoutVisible;
    private bool _isTimerFlyoutVisible;
    private bool _isDisplayFlyoutVisible;
    private bool _isColumnsFlyoutVisible;
    private bool _isColorsFlyoutVisible;
    private bool _isCamerasFlyoutVisible;
    private bool _isReportsFlyoutVisible;
    private bool _isEditSessionFlyoutVisible;

    #region Cameras
    /// <summary>
    /// DateTime.MinValue makes the first elapsed-time comparison against this field as large as it
    /// can be. The two nullable fields below stay null until a follow or a scene change has been
    /// recorded.
    /// </summary>
    private DateTime _camerasLastFollowDriverChange = DateTime.MinValue;
    private long? _camerasLastFollowDriverPracticeSessionLID = null;
    private string _camerasLastSceneName = null;
    private PracticeCameraSetting _practiceCameraSetting;
    /// <summary>
    /// Bindable list of camera switch entries; replacing the collection and changing its contents
    /// notify the view in different ways.
    /// </summary>
    private ObservableCollection<PracticeCameraSwitchSettingViewModel> _practiceCameraSwitchSettingViewModels;
    #endregion

    #region Reports
    /// <summary>
    /// Report date ranges kept as start/end pairs. The practice report and the speed-trap report
    /// each also hold their own selected race class.
    /// </summary>
    private DateTime _practiceReportStartPCDateTime;
    private DateTime _practiceReportEndPCDateTime;
    private RaceClass _practiceReportSelectedRaceClass;
    private Reporting.Objects.Enums.PracticeReportSortType _practiceReportSortType;
    private DateTime _practiceSessionsReportStartPCDateTime;
    private DateTime _practiceSessionsReportEndPCDateTime;
    private DateTime _speedTrapReportStartPCDateTime;
    private DateTime _speedTrapReportEndPCDateTime;
    private RaceClass _speedTrapReportSelectedRaceClass;
    #endregion

    #region editsession
    /// <summary>
    /// State of the edit-session flyout. The session being edited, the chosen class and driver, and
    /// the typed name parts are kept here until the edit is applied or cancelled.
    /// </summary>
    private PracticeSessionLiveViewModel _editSessionPracticeSessionLiveViewModel;
    private bool _editSessionIsAddUpdateTransponder;
    private ObservableCollection<RaceClass> _editSessionRaceClasses;
    private RaceClass _editSessionSelectedRaceClass;
    private string _editSessionFirstName;
    private string _editSessionLastName;
    private string _editSessionNickName;
    /// <summary>
    /// Full driver list kept as a plain List, while the ObservableCollection below holds the subset
    /// the view binds to, so filtering replaces or refills only the observable one.
    /// </summary>
    private List<Driver> _editSessionDrivers;
    private ObservableCollection<Driver> _editSessionFilteredDrivers;
    private Driver _editSessionSelectedDriver;
    #endregion

    /// <summary>
    /// Second remaining value kept apart from _secondsRemaining, so the current and previous values
    /// can be compared.
    /// </summary>
    private TimeSpan _lastSecondsRemaining;

    #region commands
    /// <summary>
    /// Command slots typed as CommandStub, the same type the RelayCommand alias at the top of the
    /// file points to.
    /// </summary>
    private CommandStub _settingsFlyoutToggleCommand;
    private CommandStub _timerFlyoutToggleCommand;
    private CommandStub _displayFlyoutToggleCommand;
    private CommandStub _columnsFlyoutToggleCommand;
    private CommandStub _colorsFlyoutToggleCommand;
    private CommandStub _camerasFlyoutToggleCommand;
    private CommandStub _reportsFlyoutToggleCommand;
    private CommandStub _startPracticeTimerCommand;
    private CommandStub _stopPracticeTimerCommand;
    private CommandStub _resetPracticeTimerCommand;
    private CommandStub _switchPracticeTimerCommand;
    private CommandStub _resetColumnOrderCommand;
    private CommandStub _resetColorsBackToDefaultCommand;
    private CommandStub _camerasTriggerFolderCommand;
    private CommandStub _addPracticeCameraSwitchCommand;
    private CommandStub _deletePracticeCameraSwitchCommand;
    private CommandStub _viewPracticeReportCommand;
    private CommandStub _viewPracticeSessionsReportCommand;
    private CommandStub _viewSpeedTrapReportCommand;
    private CommandStub _clearUpdateSessionCommand;
    private CommandStub _updateSessionCommand;
    private CommandStub _cancelUpdateSessionCommand;
    private CommandStub _addLeftLaneDriverCommand;
    private CommandStub _addRightLaneDriverCommand;
    private CommandStub _switchRaceEntriesCommand;
    private CommandStub _toggleDisqualifyLeftLaneCommand;
    private CommandStub _toggleDisqualifyRightLaneCommand;
    private CommandStub _startRaceCommand;
    private CommandStub _falseStartCommand;
    private CommandStub _finishRaceCommand;
    private CommandStub _closeResultsCommand;
    private CommandStub _printResultsCommand;
    private CommandStub _smsResultsCommand;
    #endregion
    #endregion

    #region events
    #endregion

    #region public properties
    /// <summary>
    /// Change-guarded property: it assigns and notifies only when the value differs, so a binding
    /// that writes back an equal value raises no event.
    /// </summary>
    public bool IsVisible { get { return _isVisible; } set { if (_isVisible != value) { _isVisible = value; NotifyPropertyChanged(nameof(IsVisible)); } } }
    /// <summary>
    /// Read-only pass-throughs to ScoringEngineGlobal. They raise no notification, so the view sees
    /// a change only if something else raises one for these names.
    /// </summary>
    public Model.Enums.DragLaneType DragLaneType { get { return ScoringEngineGlobal.DragLaneType; } }
    public DriverDisplayType DriverDisplayType { get { return ScoringEngineGlobal.DriverDisplayType; } }
    public MeasurementUnitType MeasurementUnitType { get { return ScoringEngineGlobal.MeasurementUnitType; } }
    public bool PracticeVisible { get { return _practiceVisible; } set { if (value != _practiceVisible) { _practiceVisible = value; NotifyPropertyChanged(nameof(PracticeVisible)); } } }
    public bool IsFullScreen { get { return ScoringEngineGlobal.IsFullScreen; } }
    public ObservableCollection<RaceClass> RaceClasses { get { return _raceClasses; } set { if (_raceClasses != value) { _raceClasses = value; NotifyPropertyChanged(nameof(RaceClasses)); } } }
    /// <summary>
    /// Replacing the collection raises this notification, while adding to or removing from the
    /// existing collection relies on the collection's own change events.
    /// </summary>
    public ObservableCollection<PracticeSessionLiveViewModel> PracticeSessionLiveViewModels { get { return _practiceSessionLiveViewModels; } set { if (value != _practiceSessionLiveViewModels) { _practiceSessionLiveViewModels = value; NotifyPropertyChanged(nameof(PracticeSessionLiveViewModels)); } } }
    public float ScaleX { get { return _scaleX; } set { if (_scaleX != value) { _scaleX = value; NotifyPropertyChanged(nameof(ScaleX)); } } }
    public float ScaleY { get { return _scaleY; } set { if (_scaleY != value) { _scaleY = value; NotifyPropertyChanged(nameof(ScaleY)); } } }
    public bool IsSettingsFlyoutVisible { get { return _isSettingsFlyoutVisible; } set { if (_isSettingsFlyoutVisible != value) { _isSettingsFlyoutVisible = value; NotifyPropertyChanged(nameof(IsSettingsFlyoutVisible)); } } }

    #region Transponder Direction / Log Line
    #endregion
    #region practice
    /// <summary>
    /// Backed by the global flag, so every view reading it sees the same running state.
    /// </summary>
    public bool IsPracticeRunning
    {
        get => ScoringEngineGlobal.IsPracticeRunning;
        // The assigned value is never read: the setter flips state from the global flag. Writing
        // true while practice already runs calls TurnOffPractice, and no notification is raised
        // here.
        set
        {
            if (!ScoringEngineGlobal.IsPracticeRunning)
            {
                TurnOnPractice();
            }
            else
            {
                TurnOffPractice();
            }
        }
    }
    /// <summary>
    /// Same pattern for every PracticeSetting-backed property from here on: compare with the
    /// setting, assign, notify, then save the whole setting. An unchanged value skips both the
    /// notification and the save.
    /// </summary>
    public StartType StartType { get { return _practiceSetting.StartType; } set { if (value != _practiceSetting.StartType) { _practiceSetting.StartType = value; NotifyPropertyChanged(nameof(StartType)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }
    public LapMode LapMode { get { return _practiceSetting.LapMode; } set { if (value != _practiceSetting.LapMode) { _practiceSetting.LapMode = value; NotifyPropertyChanged(nameof(LapMode)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }
    public decimal MinimumLapTimeSeconds { get { return _practiceSetting.MinimumLapTimeSeconds; } set { if (value != _practiceSetting.MinimumLapTimeSeconds) { _practiceSetting.MinimumLapTimeSeconds = value; NotifyPropertyChanged(nameof(MinimumLapTimeSeconds)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }
    public decimal MaximumLapTimeSeconds { get { return _practiceSetting.MaximumLapTimeSeconds; } set { if (value != _practiceSetting.MaximumLapTimeSeconds) { _practiceSetting.MaximumLapTimeSeconds = value; NotifyPropertyChanged(nameof(MaximumLapTimeSeconds)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }
    public long PaceTimeMinutes { get { return _practiceSetting.PaceTimeMinutes; } set { if (value != _practiceSetting.PaceTimeMinutes) { _practiceSetting.PaceTimeMinutes = value; NotifyPropertyChanged(nameof(PaceTimeMinutes)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }
    public long ExceededTimeMinutes { get { return _practiceSetting.ExceededTimeMinutes; } set { if (value != _practiceSetting.ExceededTimeMinutes) { _practiceSetting.ExceededTimeMinutes = value; NotifyPropertyChanged(nameof(ExceededTimeMinutes)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }
    public bool IsDriverIdleClose { get { return _practiceSetting.IsDriverIdleClose; } set { if (value != _practiceSetting.IsDriverIdleClose) { _practiceSetting.IsDriverIdleClose = value; NotifyPropertyChanged(nameof(IsDriverIdleClose)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }
    public long DriverIdleCloseSeconds { get { return _practiceSetting.DriverIdleCloseSeconds; } set { if (value != _practiceSetting.DriverIdleCloseSeconds) { _practiceSetting.DriverIdleCloseSeconds = value; NotifyPropertyChanged(nameof(DriverIdleCloseSeconds)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }

    //lap limiting
    public bool IsLapLimit { get { return _practiceSetting.IsLapLimit; } set { if (value != _practiceSetting.IsLapLimit) { _practiceSetting.IsLapLimit = value; NotifyPropertyChanged(nameof(IsLapLimit)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }
    /// <summary>
    /// Stored as given, with no range check in this setter; zero or a negative count reaches the
    /// saved setting unchanged.
    /// </summary>
    public long LapLimitCount { get { return _practiceSetting.LapLimitCount; } set { if (value != _practiceSetting.LapLimitCount) { _practiceSetting.LapLimitCount = value; NotifyPropertyChanged(nameof(LapLimitCount)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }

    /// <summary>
    /// Speed-trap limit flag and value, stored in the setting's KPH field. This setter does no unit
    /// conversion, even though MeasurementUnitType is exposed separately.
    /// </summary>
    public bool IsSpeedTrapMaximumEnabled { get { return _practiceSetting.IsSpeedTrapMaximumEnabled; } set { if (value != _practiceSetting.IsSpeedTrapMaximumEnabled) { _practiceSetting.IsSpeedTrapMaximumEnabled = value; NotifyPropertyChanged(nameof(IsSpeedTrapMaximumEnabled)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }
    public decimal SpeedTrapMaximumSpeedKPH { get { return _practiceSetting.SpeedTrapMaximumSpeedKPH; } set { if (value != _practiceSetting.SpeedTrapMaximumSpeedKPH) { _practiceSetting.SpeedTrapMaximumSpeedKPH = value; NotifyPropertyChanged(nameof(SpeedTrapMaximumSpeedKPH)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }



    /// <summary>
    /// GPS disqualify flag and threshold follow the same rule: the value is held in KPH and saved
    /// as given.
    /// </summary>
    public bool IsGPSSpeedDisqualifyEnabled { get { return _practiceSetting.IsGPSSpeedDisqualifyEnabled; } set { if (value != _practiceSetting.IsGPSSpeedDisqualifyEnabled) { _practiceSetting.IsGPSSpeedDisqualifyEnabled = value; NotifyPropertyChanged(nameof(IsGPSSpeedDisqualifyEnabled)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }
    public decimal GPSSpeedDisqualifyKPH { get { return _practiceSetting.GPSSpeedDisqualifyKPH; } set { if (value != _practiceSetting.GPSSpeedDisqualifyKPH) { _practiceSetting.GPSSpeedDisqualifyKPH = value; NotifyPropertyChanged(nameof(GPSSpeedDisqualifyKPH)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }

    /// <summary>
    /// Filter and privacy properties stay in memory only; none of these setters calls
    /// UpdatePracticeSetting.
    /// </summary>
    public RaceClass RaceClassFilter { get { return _raceClassFilter; } set { if (_raceClassFilter != value) { _raceClassFilter = value; NotifyPropertyChanged(nameof(RaceClassFilter)); } } }
    public PracticeEventFilterType PracticeEventFilterType { get { return _practiceEventFilterType; } set { if (_practiceEventFilterType != value) { _practiceEventFilterType = value; NotifyPropertyChanged(nameof(PracticeEventFilterType)); } } }
    public PracticeMembershipFilterType PracticeMembershipFilterType { get { return _practiceMembershipFilterType; } set { if (_practiceMembershipFilterType != value) { _practiceMembershipFilterType = value; NotifyPropertyChanged(nameof(PracticeMembershipFilterType)); } } }
    public bool IsPrivatePractice { get { return _isPrivatePractice; } set { if (_isPrivatePractice != value) { _isPrivatePractice = value; NotifyPropertyChanged(nameof(IsPrivatePractice)); } } }

    #endregion
    #region timer
    public bool IsTimerFlyoutVisible { get { return _isTimerFlyoutVisible; } set { if (_isTimerFlyoutVisible != value) { _isTimerFlyoutVisible = value; NotifyPropertyChanged(nameof(IsTimerFlyoutVisible)); } } }
    /// <summary>
    /// Live running state of a controlled practice, held only in this instance, unlike the saved
    /// option below.
    /// </summary>
    public bool IsControlledPracticeRunning { get { return _isControlledPracticeRunning; } set { if (_isControlledPracticeRunning != value) { _isControlledPracticeRunning = value; NotifyPropertyChanged(nameof(IsControlledPracticeRunning)); } } }
    /// <summary>
    /// Saved option. The stop check sits outside the change guard, so writing false while a
    /// controlled practice is running calls StopControlledPractice even when the saved option was
    /// already false.
    /// </summary>
    public bool IsRunningControlledPractice { get { return _practiceSetting.IsRunningControlledPractice; } set { if (_practiceSetting.IsRunningControlledPractice != value) { _practiceSetting.IsRunningControlledPractice = value; NotifyPropertyChanged(nameof(IsRunningControlledPractice)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } if (!value && IsControlledPracticeRunning) { StopControlledPractice(); } } }
    /// <summary>
    /// Text chosen from _practiceMode. PracticeMode below has no setter, so code that changes the
    /// mode must raise notifications for both names.
    /// </summary>
    public string TimerTypeText { get { switch (_practiceMode) { case PracticeMode.RoundMode: return "Session Time Left"; case PracticeMode.SwitchMode: return "Session Switching Time Left"; default: return string.Empty; } } }
    public string Timer { get { return DisplayHelper.ToSecondsString(_secondsRemaining); } }
    public PracticeMode PracticeMode { get { return _practiceMode; } }
    /// <summary>
    /// After saving, it calls BroadcastClockData and then DeviceCenterBroadcastPracticeTimeSync,
    /// and only when the length actually changed.
    /// </summary>
    public long SessionLengthSeconds { get { return _practiceSetting.SessionLengthSeconds; } set { if (value != _practiceSetting.SessionLengthSeconds) { _practiceSetting.SessionLengthSeconds = value; NotifyPropertyChanged(nameof(SessionLengthSeconds)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); BroadcastClockData(); DeviceCenterBroadcastPracticeTimeSync(); } } }
    /// <summary>
    /// Switch length follows the same save-then-broadcast order as the session length above.
    /// </summary>
    public long SessionSwitchLengthSeconds { get { return _practiceSetting.SessionSwitchLengthSeconds; } set { if (value != _practiceSetting.SessionSwitchLengthSeconds) { _practiceSetting.SessionSwitchLengthSeconds = value; NotifyPropertyChanged(nameof(SessionSwitchLengthSeconds)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); BroadcastClockData(); DeviceCenterBroadcastPracticeTimeSync(); } } }
    /// <summary>
    /// Even this flag triggers both broadcasts after saving, like the two length properties.
    /// </summary>
    public bool IsClosePracticeSessionsWhenSwitchEnds { get { return _practiceSetting.IsClosePracticeSessionsWhenSwitchEnds; } set { if (value != _practiceSetting.IsClosePracticeSessionsWhenSwitchEnds) { _practiceSetting.IsClosePracticeSessionsWhenSwitchEnds = value; NotifyPropertyChanged(nameof(IsClosePracticeSessionsWhenSwitchEnds)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); BroadcastClockData(); DeviceCenterBroadcastPracticeTimeSync(); } } }
    #endregion
    #region display
    public bool IsDisplayFlyoutVisible { get { return _isDisplayFlyoutVisible; } set { if (_isDisplayFlyoutVisible != value) { _isDisplayFlyoutVisible = value; NotifyPropertyChanged(nameof(IsDisplayFlyoutVisible)); } } }
    public Model.Enums.PracticeDisplayMode PracticeDisplayMode { get { return _practiceSetting.PracticeDisplayMode; } set { if (value != _practiceSetting.PracticeDisplayMode) { _practiceSetting.PracticeDisplayMode = value; NotifyPropertyChanged(nameof(PracticeDisplayMode)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }
    /// <summary>
    /// Depends only on the plan helper and on no setting, so it raises no notification of its own.
    /// </summary>
    public bool IsPermanentCarNumbersVisible { get { if (!PlanTypeHelper.IsPermanentCarNumbersAvailable()) { return false; } return true; } }
    /// <summary>
    /// Enabled only while no event is selected, because a selected event's own setting takes over
    /// in the getter below.
    /// </summary>
    public bool IsPermanentCarNumbersEnabled { get { if (ScoringEngineGlobal.SelectedEvent == null) { return true; } return false; } }
    /// <summary>
    /// Getter and setter use different sources when an event is selected. Example: the event says
    /// true and the practice setting says false. Reading gives true. Writing true saves true to the
    /// practice setting and notifies, but reading still gives the event's true. Writing false
    /// changes nothing, since it matches the practice setting.
    /// </summary>
    public bool IsUsingPermanentCarNumbers
    {
        get
        {
            bool? eventSetting = ScoringEngineGlobal.SelectedEvent?.IsUsingPermanentCarNumbers;
            if (eventSetting.HasValue) { return eventSetting.Value; }
            return _practiceSetting.IsUsingPermanentCarNumbers;
        }
        set
        {
            if (value != _practiceSetting.IsUsingPermanentCarNumbers)
            {
                _practiceSetting.IsUsingPermanentCarNumbers = value;
                NotifyPropertyChanged(nameof(IsUsingPermanentCarNumbers));
                ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting);
                // Runs after the save, so the practice sessions are refreshed under the new saved
                // value.
                RefreshPracticeSessions();
            }
        }
    }
    /// <summary>
    /// Stored as given, with no bounds check in this setter.
    /// </summary>
    public long RowsDisplayed { get { return _practiceSetting.RowsDisplayed; } set { if (value != _practiceSetting.RowsDisplayed) { _practiceSetting.RowsDisplayed = value; NotifyPropertyChanged(nameof(RowsDisplayed)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); } } }

    /// <summary>
    /// Each display box setter saves and then calls RefreshDisplayBoxTypes, so a change to one box
    /// triggers the shared refresh for all three.
    /// </summary>
    public DisplayBoxType DisplayBox1Type { get { return _practiceSetting.DisplayBox1Type; } set { if (_practiceSetting.DisplayBox1Type != value) { _practiceSetting.DisplayBox1Type = value; NotifyPropertyChanged(nameof(DisplayBox1Type)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); RefreshDisplayBoxTypes(); } } }
    public DisplayBoxType DisplayBox2Type { get { return _practiceSetting.DisplayBox2Type; } set { if (_practiceSetting.DisplayBox2Type != value) { _practiceSetting.DisplayBox2Type = value; NotifyPropertyChanged(nameof(DisplayBox2Type)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); RefreshDisplayBoxTypes(); } } }
    public DisplayBoxType DisplayBox3Type { get { return _practiceSetting.DisplayBox3Type; } set { if (_practiceSetting.DisplayBox3Type != value) { _practiceSetting.DisplayBox3Type = value; NotifyPropertyChanged(nameof(DisplayBox3Type)); ScoringEngineGlobal.DataManager.UpdatePracticeSetting(_practiceSetting); RefreshDisplayBoxTypes(); } } }
    #endregion
    #region columns
    public bool IsColumnsFlyoutVisible { get { return _isColumnsFlyoutVisible; } set { if (_isColumnsFlyoutVisible != value) { _isColumnsFlyoutVisible = value; NotifyPropertyChanged(nameof(IsColumnsFlyoutVisible)); } } }
    /// <summary>
    /// Column properties write straight to ScoringEngineGlobal and are not saved through
    /// DataManager here. Visibility setters also call RefreshRaceEntryLiveLeftDetailMargins,
    /// because showing or hiding a left-hand column changes the margins.
    /// </summary>
    public bool QueueStartCheckboxVisible { get { return ScoringEngineGlobal.QueueStartCheckboxVisible; } set { if (ScoringEngineGlobal.QueueStartCheckboxVisible != value) { ScoringEngineGlobal.QueueStartCheckboxVisible = value; NotifyPropertyChanged(nameof(QueueStartCheckboxVisible)); RefreshRaceEntryLiveLeftDetailMargins(); } } }
    /// <summary>
    /// Order-number setters only store and notify. Unlike the visibility setters they call no
    /// margin refresh, and no uniqueness between order numbers is enforced here.
    /// </summary>
    public long QueueStartCheckboxOrderNumber { get { return ScoringEngineGlobal.QueueStartCheckboxOrderNumber; } set { if (ScoringEngineGlobal.QueueStartCheckboxOrderNumber != value) { ScoringEngineGlobal.QueueStartCheckboxOrderNumber = value; NotifyPropertyChanged(nameof(QueueStartCheckboxOrderNumber)); } } }
    public long PositionOrderNumber { get { return ScoringEngineGlobal.PositionOrderNumber; } set { if (ScoringEngineGlobal.PositionOrderNumber != value) { ScoringEngineGlobal.PositionOrderNumber = value; NotifyPropertyChanged(nameof(PositionOrderNumber)); } } }
    /// <summary>
    /// Same visibility rule: a change also calls RefreshRaceEntryLiveLeftDetailMargins after the
    /// notification.
    /// </summary>
    public bool TransPaceVisible { get { return ScoringEngineGlobal.TransPaceVisible; } set { if (ScoringEngineGlobal.TransPaceVisible != value) { ScoringEngineGlobal.TransPaceVisible = value; NotifyPropertyChanged(nameof(TransPaceVisible)); RefreshRaceEntryLiveLeftDetailMargins(); } } }
    public long TransPaceOrderNumber { get { return ScoringEngineGlobal.TransPaceOrderNumber; } set { if (ScoringEngineGlobal.TransPaceOrderNumber != value) { ScoringEngineGlobal.TransPaceOrderNumber = value; NotifyPropertyChanged(nameof(TransPaceOrderNumber)); } } }
    public long CarNumberOrderNumber { get { return ScoringEngineGlobal.CarNumberOrderNumber; } set { if (ScoringEngineGlobal.CarNumberOrderNumber != value) { ScoringEngineGlobal.CarNumberOrderNumber = value; NotifyPropertyChanged(nameof(CarNumberOrderNumber)); } } }
    public long PermanentCarNumberOrderNumber { get { return ScoringEngineGlobal.PermanentCarNumberOrderNumber; } set { if (ScoringEngineGlobal.PermanentCarNumberOrderNumber != value) { ScoringEngineGlobal.PermanentCarNumberOrderNumber = value; NotifyPropertyChanged(nameof(PermanentCarNumberOrderNumber)); } } }
    /// <summary>
    /// Picture visibility follows the same store, notify, then refresh-margins order as the other
    /// visibility setters.
    /// </summary>
    public bool DriverPictureVisible { get { return ScoringEngineGlobal.DriverPictureVisible; } set { if (ScoringEngineGlobal.DriverPictureVisible != value) { ScoringEngineGlobal.DriverPictureVisible = value; NotifyPropertyChanged(nameof(DriverPictureVisible)); RefreshRaceEntryLiveLeftDetailMargins(); } } }
    public long DriverPictureOrderNumber { get { return ScoringEngineGlobal.DriverPictureOrderNumber; } set { if (ScoringEngineGlobal.DriverPictureOrderNumber != value) { ScoringEngineGlobal.DriverPictureOrderNumber = value; NotifyPropertyChanged(nameof(DriverPictureOrderNumber)); } } }
    #endregion

    #endregion
}
