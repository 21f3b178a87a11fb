/*
 * Holds the state behind the race screen of the scoring engine: constants, backing fields for race
 * control, live entries, drag lanes, flyouts and commands, and the first group of bound
 * properties. Most properties follow one pattern: the getter returns a field, and the setter
 * stores a new value and raises NotifyPropertyChanged only when it differs, so bindings refresh
 * without redundant events. Display properties such as TimeElapsed, TimeLeft and Name build their
 * values from _currentRaceSelectionRaceViewModel and _raceTimeRemaining, and fall back to "0:00",
 * empty text or zero when no race is selected. Selecting a round or a race goes through setters
 * that ignore the change while ScoringEngineGlobal.IsRaceRunning is set, and that wrap the load
 * between OnWaitingRequest and OnAvailableRequest. Several read-only properties simply forward
 * values held in ScoringEngineGlobal.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using TorteRex.Broadcasting.Objects.Enums;
using TorteRex.Broadcasting.Objects.Methods;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Logging;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.Model.Helpers;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.TimeTable;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
{
    private const int RACE_TIMEOUT_SECONDS = 5000;

    #region Constants

    /// <summary>
    /// Width constants for the grid columns named in each constant, alongside a left margin and a
    /// left-side column count; because they are const, every use is fixed when the class is
    /// compiled.
    /// </summary>
    private const int COLUMN_WIDTH_QUEUE = 50;
    private const int COLUMN_WIDTH_POSITION = 45;
    private const int COLUMN_WIDTH_TRANS_PACE = 80;
    private const int COLUMN_WIDTH_CAR_NUMBER = 50;
    private const int COLUMN_WIDTH_PERMANENT_NUMBER = 75;
    private const int COLUMN_WIDTH_PIC = 39;
    private const int COLUMN_WIDTH_MANUFACTURER = 40;
    private const int COLUMN_WIDTH_CHASSIS_MANUFACTURER = 40;
    private const int COLUMN_WIDTH_FLAG = 60;
    private const int COLUMN_WIDTH_GP = 28;
    private const int COLUMN_WIDTH_LEFT_MARGIN = 5;
    private const int COLUMN_LEFT_SIDE_COUNT = 9;
    /// <summary>
    /// Typed long and paired by name with the nullable _lastHeartbeatLiveDataReconnectAttempt field
    /// below.
    /// </summary>
    private const long HEARTBEAT_LIVE_DATA_RECONNECT_ATTEMPT_DELAY_SECONDS = 15;
    #endregion Constants

    #region Member Variables

    /// <summary>
    /// Backs IsVisible; the setter writes it only when the incoming value differs.
    /// </summary>
    private bool _isVisible;
    private bool _raceVisible;
    private string _raceMessage;

    private bool _isUnknownTranspondersVisible;

    /// <summary>
    /// Nullable; the TimeTableWorker property notifies whenever the reference changes, including
    /// when it is cleared to null.
    /// </summary>
    private TimeTableWorker? _timeTableWorker;
    private bool _isTimeUntilStartVisible;
    /// <summary>
    /// The top-qualifier value is kept in two nullable forms, a long and a decimal, next to its
    /// display text; each can be null independently of the other.
    /// </summary>
    private long? _topQualifierLong;
    private decimal? _topQualifierDecimal;
    private string _topQualifierText;
    private string _topQualifierTextRoundTypeOrderNumber;
    private long _lapsLeft;
    private TimeSpan _lastRaceTimeRemaining;
    /// <summary>
    /// Stored as a long, like the other LID values in this class, for example RaceClassLID.
    /// </summary>
    private long _lastRaceLIDCallout;

    //RaceControl
    private ObservableCollection<Round> _rounds;
    /// <summary>
    /// The CurrentRound setter never writes this field itself; it reads it after LoadRound to keep
    /// the lineup, staging and race-browser selections in step.
    /// </summary>
    private Round? _currentRound;

    private ObservableCollection<RaceSelectionRaceViewModel> _raceSelectionRaceViewModels;

    private RaceSelectionRaceViewModel _nextRaceSelectedRaceViewModel;
    //End

    //RaceEntryLive

    private EventRaceClassSetting _eventRaceClassSetting;
    private EventRaceClassMainSetting _eventRaceClassMainSetting;
    private ObservableCollection<RaceSplitSettingLiveViewModel> _raceSplitSettingLiveViewModels;
    private bool _isRaceCompleteButtonsVisible;
    private RaceState _raceState;
    private DateTime _lastTickDateTime;
    private RaceClass _getNextZippyQRaceClass;

    //RaceSetting
    private RaceSetting _raceSetting;
    private RaceCameraSetting _raceCameraSetting;
    private ObservableCollection<RaceCameraSwitchSettingViewModel> _raceCameraSwitchSettingViewModels;
    //End
    
    private bool _isManualPassingClickingEnabled;

    private ObservableCollection<UnknownDecoderPassingRecordViewModel> _unknownDecoderPassingRecordViewModels;
    private List<RaceTimelineRecordLiveViewModel> _raceTimelineRecordLiveViewModels;
    //End

    //RaceControl
    private long _topQualiyingNumberOfDrivers;
    private bool _isRaceControlVisible;
    private bool _isStartEnabled;
    private FlagType _startRaceFlagType;
    private bool _isStartQueuedStaggeredStartsEnabled;
    private bool _isFalseStartEnabled;
    private bool _isFinishRaceEnabled;
    private bool _isStartNextRaceEnabled;
    private bool _isFalseStartNextRaceEnabled;
    private bool _isCautionFlagsEnabled;
    private bool _isLightsEnabled;
    private bool _isBumpUpsVisible;
    private bool _isGetNextZippyQVisible;
    private bool _isAddMainRaceVisible;
    private bool _isReplayButtonsVisible;
    private bool _isLiveRaceView;
    private bool _isBumpUpsView;
    private bool _isLadderMainBumpUpsView;
    private bool _isDragRaceView;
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
    private bool _isLaneStagingLineEnabled;
    private bool _isLaneSixtyFootLineEnabled;
    private bool _isLaneMidLineEnabled;
    private bool _isLaneSpeedTrapLineEnabled;

    private bool _isSettingsFlyoutTabsEnabled;
    private bool _refreshRoundsRacesOnceFinished;
    private bool _isFirstTwoLapsBrokenCheckDone;
    /// <summary>
    /// These last-sent snapshots are nullable, so "nothing stored yet" stays distinct from an empty
    /// dictionary or an empty header.
    /// </summary>
    private RaceData? _lastRaceData;
    private Dictionary<String, String>? _lastDriverData;
    private EstimatedPositionDataHeader? _lastEstimatedPositionDataHeader;
    private Dictionary<String, String>? _lastEstimatedPositionDataDrivers;
    private Dictionary<String, String>? _lastSeriesPointsData;
    private float _scaleX;
    private float _scaleY;
    /// <summary>
    /// Nullable start mode with an integer from/to delay pair.
    /// </summary>
    private CalraTiaStartMode? _calraTiaStartMode;
    private int _calraTiaStartDelayFrom;
    private int _calraTiaStartDelayTo;
    private bool _isDragRaceResultVisible;
    private bool _isClosing;
    /// <summary>
    /// Each background task is kept with its CancellationTokenSource and a token taken from it. A
    /// CancellationToken is a struct bound to its source, so cancelling the source also signals
    /// this stored copy.
    /// </summary>
    private Task? _calloutStaggeredStartTask;
    private CancellationToken _calloutStaggeredStartCancellationToken;
    private CancellationTokenSource? _calloutStaggeredStartCancellationTokenSource;
    /// <summary>
    /// Replay task state, laid out the same way as the staggered-start task above: the task, its
    /// token and its nullable source.
    /// </summary>
    private Task? _replayTask;
    private CancellationToken _replayCancellationToken;
    private CancellationTokenSource? _replayCancellationTokenSource;
    /// <summary>
    /// One ManualResetEvent for each start path: start race, start next race and queued staggered
    /// starts. A ManualResetEvent stays signalled after Set until Reset is called, so each one must
    /// be reset before it can hold back a later wait.
    /// </summary>
    private ManualResetEvent _decoderTimeReceivedForStartRaceEvent;
    private ManualResetEvent _decoderTimeReceivedForStartNextRaceEvent;
    private ManualResetEvent _decoderTimeReceivedForStartQueuedStaggeredStartsEvent;
    /// <summary>
    /// Nullable, so "no decoder time received" stays distinct from a received value of zero.
    /// </summary>
    private long? _decoderTimeReceivedMicrosecondsUTC;

    //End

    private bool _isForcedStartTripped;
    private bool _isStartOnFirstPassingTripped;
    private bool _isDragRaceStartFailure;
    private bool _isDragRaceFinished;
    private bool _isDecoderDisconnectDetected;
    private bool _isX2ServerDisconnectDetected;
    private bool _isHeartbeatClockProcessing;
    private bool _isHeartbeatProcessing;
    private DateTime? _lastHeartbeatLiveDataReconnectAttempt;
    private bool _playingStartRaceTones;
    private bool _isProcessingRaceFinish;
    private bool _isReplaying;

    //Resending Thread
    private ConcurrentQueue<PassingRecordViewModel>? _resendPassingRecordViewModelsQueue;
    /// <summary>
    /// Time of the last item taken on the resend path; as a non-nullable DateTime, it reads
    /// DateTime.MinValue until it is assigned.
    /// </summary>
    private DateTime _lastResendPassingReceived;

    //LiveRaceOutOfOrderChecking
    private bool _isLiveRaceMicrosecondsUTCOutOfOrderTriggered;
    private bool _isLiveRacePassingNumberOutOfOrderTriggered;
    private bool _isRecalculateRaceTriggered;
    private DateTime? _lastLiveRaceOutOfOrderRecalculateRaceDateTime;
    private long _lastTopDriversAnnouncedMicrosecondsUTC;
    private bool _isAllDriversFinishedAnnounced;

    //TimingRecord
    private ConcurrentQueue<TimingRecordViewModel>? _timingRecordViewModelQueue;
    private ConcurrentQueue<ForcedActionItem>? _forcedActionItems;
    /// <summary>
    /// Two separate broadcast timestamps: one for the once-a-second update and one for the last
    /// send of any kind.
    /// </summary>
    private DateTime _broadcastLastSecondUpdateSent;
    private DateTime _broadcastLastDateTimeSent;

    //Flyouts
    private bool _raceBrowserFocus;
    private bool _assignDriverSearchLastNameFocus;
    private bool _isSettingsFlyoutVisible;
    private bool _isNotesFlyoutVisible;
    private bool _isColumnsFlyoutVisible;
    private bool _isCamerasFlyoutVisible;
    private bool _isDriversFlyoutVisible;
    private bool _isReportsFlyoutVisible;
    private int _tabIndex;
    /// <summary>
    /// Lineup, staging and race-browser selected rounds are all set from _currentRound whenever
    /// CurrentRound loads a new round.
    /// </summary>
    private Round _lineupSelectedRound;
    private LineupReportType _lineupReportType;
    private Round _stagingSelectedRound;
    private StagingReportType _stagingReportType;
    private bool _isBestQualifierCombinedClassesVisible;
    private long _bestQualifierCombinedClassesBestNumberOfRounds;
    private long _bestQualifierCombinedClassesBestTotalNumberOfRounds;
    private bool _isLeaderboardVisible;
    private long _actualTotalNumberOfPracticeRounds;
    private long _actualTotalNumberOfSeedingRounds;
    private long _actualTotalNumberOfQualifyingRounds;
    private long _leaderboardBestNumberOfRounds;
    private long _leaderboardBestTotalNumberOfRounds;
    private RoundType _leaderboardRoundType;
    private ObservableCollection<RaceClass> _raceClassesInEvent;
    private ObservableCollection<RaceClass> _raceClassesInEventWithAllOption;
    private RaceClass _leaderboardSelectedRaceClass;
    private string _camerasLastSceneName;
    private long? _assignDriverTransponderNumber;
    private long? _assignDriverCarID;
    private long? _assignDriverVideoFrequency;
    private string _assignDriverSearchFirstName;
    private string _assignDriverSearchLastName;
    private string _assignDriverSearchNickName;
    private List<RaceDriverViewModel> _allRaceDriverViewModels;
    private ObservableCollection<RaceDriverViewModel> _raceDriverViewModels;
    private RaceDriverViewModel _selectedRaceDriverViewModel;
    private RaceEntryFlyoutSortingType _raceEntryFlyoutSortingType;
    /// <summary>
    /// A WPF CollectionViewSource wraps a source collection in a view that can be sorted or
    /// filtered without reordering the underlying list; here it sits next to the flyout sorting
    /// type field.
    /// </summary>
    private CollectionViewSource _raceEntryLiveViewModelsFlyoutCollectionViewSource;
    private bool _isRaceBrowserFlyoutVisible;
    private RaceBrowserAnnounceType _raceBrowserAnnounceType;
    private Round _raceBrowserSelectedRound;
    private ObservableCollection<RaceBrowserRaceViewModel> _raceBrowserRaceBrowserRaceViewModels;
    private RaceBrowserRaceViewModel _raceBrowserSelectedRaceBrowserRaceViewModel;
    private ObservableCollection<RaceBrowserRaceEntryViewModel> _raceBrowserRaceEntryViewModels;
    private bool _isRaceLapsFlyoutVisible;
    private RaceEntryLiveViewModel _selectedRaceLapsRaceEntryLiveViewModel;
    private LapSplitFilter _lapSplitFilter;
    private LapSplitType _lapSplitType;
    private RaceLapLiveViewModel _selectedRaceLapLiveViewModel;
    private bool _isRaceAdjustmentFlyoutVisible;
    private RaceEntryLiveViewModel _selectedRaceAdjustmentsRaceEntryLiveViewModel;
    private AdjustmentFieldType _adjustmentFieldType;
    private long _adjustmentLongNumber;
    private decimal _adjustmentDecimalNumber;
    private string _adjustmentNotes;
    private RaceAdjustmentViewModel _selectedRaceAdjustmentViewModel;
    private string _importRaceAdjustmentsFilePath;
    private bool _isRaceLineupFlyoutVisible;
    private ObservableCollection<RaceEntryLineupViewModel> _raceEntryLineupViewModels;
    private int _backToLap;
    private bool _isRaceTimelineFlyoutVisible;
    private DateTime _raceTimelineFromDateTime;
    private long _startMicrosecondsUTCChange;
    private RaceTimelineFilterType _raceTimelineFilterType;
    private bool _isTimeLineScrollLock;
    private ObservableCollection<RaceTimelineRecordLiveViewModel> _filteredRaceTimelineRecordLiveViewModels;
    private bool _isEstimatedPositionFlyoutEnabled;
    private bool _isEstimatedPositionFlyoutVisible;
    private int _estimatedPositionTabIndex;
    private bool _isEstimatedPositionRaceTabVisible;
    private ObservableCollection<RaceClass> _eventEQPRaceClasses;
    private RaceClass _selectedEventEQPRaceClass;
    private EventRoundTypePointRule _eventRoundTypePointRule;
    private List<EventRoundTypePositionPoint> _eventRoundTypePositionPoints;
    private bool _isEstimatedPositionFilterVisible;
    private int _estimatedPositionTopCount;
    private bool _isEstimatedPositionRoundFilterVisible;
    private EstimatedPostionRoundFilterType _estimatedPostionRoundFilterType;
    private int _estimatedPostionRoundFilterRoundCount;
    private ObservableCollection<EventEstimatedPositionViewModel> _eventEQPViewModels;
    private List<EventEstimatedPositionViewModel> _eventEFPViewModels;
    private ObservableCollection<EventEstimatedPositionViewModel> _raceEFPViewModels;
    private bool _isEstimatedPositionFirstSeriesTabVisible;
    private Series _firstSeriesEstimatedPositionSeries;
    private List<SeriesEventViewModel> _firstSeriesEventViewModels;
    private SeriesEvent _firstSeriesEvent;
    private List<SeriesPointTypePositionPointViewModel> _qualifyingFirstSeriesPositionPointViewModels;
    private List<SeriesPointTypePositionPointViewModel> _finalResultFirstSeriesPositionPointViewModels;
    private bool _isEstimatedPositionSecondSeriesTabVisible;
    private List<SeriesEventViewModel> _secondSeriesEventViewModels;
    private SeriesEvent _secondSeriesEvent;
    private List<SeriesPointTypePositionPointViewModel> _qualifyingSecondSeriesPositionPointViewModels;
    private List<SeriesPointTypePositionPointViewModel> _finalResultSecondSeriesPositionPointViewModels;
    private List<RaceClass> _secondSeriesManufacturerRaceClassesToUse;
    private bool _isEstimatedPositionThirdSeriesTabVisible;
    private List<SeriesEventViewModel> _thirdSeriesEventViewModels;
    private SeriesEvent _thirdSeriesEvent;
    private List<SeriesPointTypePositionPointViewModel> _qualifyingThirdSeriesPositionPointViewModels;
    private List<SeriesPointTypePositionPointViewModel> _finalResultThirdSeriesPositionPointViewModels;
    private ObservableCollection<SeriesEstimatedPositionViewModel> _thirdSeriesEstimatedPositionViewModels;
    private List<RaceClass> _thirdSeriesManufacturerRaceClassesToUse;
    private bool _isAnalysisFlyoutVisible;
    private RaceEntryLiveViewModel _selectedAnalysisRaceEntryLiveViewModel;
    private ObservableCollection<AnalysisRaceEntryViewModel> _analysisRaceEntryViewModels;
    private ObservableCollection<AnalysisPracticeSessionViewModel> _analysisPracticeSessionViewModels;
    private bool _isAnnouncementsFlyoutVisible;
    private ObservableCollection<RaceAnnouncementViewModel> _raceAnnouncementViewModels;

    //Commands
    private CommandStub _addRaceCameraSwitchCommand;
    private CommandStub _deleteRaceCameraSwitchCommand;
    private CommandStub _selectDriverCommand;
    private CommandStub _cancelAssignTransponderCommand;
    private CommandStub _viewLineupCommand;
    private CommandStub _printLineupCommand;
    private CommandStub _viewStagingCommand;
    private CommandStub _printStagingCommand;
    private CommandStub _viewReedyResultsCommand;
    private CommandStub _printReedyResultsCommand;
    private CommandStub _viewLeaderboardCommand;
    private CommandStub _printLeaderboardCommand;
    private CommandStub _switchRaceEntriesCommand;
    private CommandStub _toggleDisqualifyLeftLaneCommand;
    private CommandStub _toggleDisqualifyRightLaneCommand;
    private CommandStub _startRaceCommand;
    private CommandStub _startQueuedStaggeredStartsCommand;
    private CommandStub _falseStartCommand;
    private CommandStub _finishRaceCommand;
    private CommandStub _startNextRaceCommand;
    private CommandStub _falseStartNextRaceCommand;
    private CommandStub _testStartAudioCommand;
    private CommandStub _announceRaceInformationCommand;
    private CommandStub _noFlagCommand;
    private CommandStub _purpleFlagCommand;
    private CommandStub _greenFlagCommand;
    private CommandStub _yellowFlagCommand;
    private CommandStub _redFlagCommand;
    private CommandStub _whiteFlagCommand;
    private CommandStub _checkeredFlagCommand;
    private CommandStub _greenLightCommand;
    private CommandStub _yellowLightCommand;
    private CommandStub _finishBumpUpsCommand;
    private CommandStub _clearResultsCommand;
    private CommandStub _editorCommand;
    private CommandStub _gpsReplayCommand;
    private CommandStub _viewResultsCommand;
    private CommandStub _printResultsCommand;
    private CommandStub _smsResultsCommand;
    private CommandStub _viewRoundResultsCommand;
    private CommandStub _getNextZippyQCommand;
    private CommandStub _addMainRaceCommand;
    private CommandStub _replayCommand;
    private CommandStub _cancelReplayCommand;
    private CommandStub _dismissAllCommand;
    private CommandStub _raceBrowserFlyoutToggleCommand;
    private CommandStub _raceLapsFlyoutToggleCommand;
    private CommandStub _raceAdjustmentsFlyoutToggleCommand;
    private CommandStub _raceLineupFlyoutToggleCommand;
    private CommandStub _raceTimelineFlyoutToggleCommand;
    private CommandStub _estimatedPositionFlyoutToggleCommand;
    private CommandStub _analysisFlyoutToggleCommand;
    private CommandStub _announcementsFlyoutToggleCommand;
    private CommandStub _refreshFlyoutDriverListCommand;
    private CommandStub _raceBrowserAnnounceCommand;
    private CommandStub _raceBrowserViewResultsCommand;
    private CommandStub _raceBrowserPrintResultsCommand;
    private CommandStub _raceBrowserEditCommand;
    private CommandStub _addAdjustmentCommand;
    private CommandStub _subtractAdjustmentCommand;
    private CommandStub _deleteDriverRaceAdjustmentsCommand;
    private CommandStub _openTemplatesFolderCommand;
    private CommandStub _importRaceAdjustmentsOpenDialog;
    private CommandStub _importStatusChangesCommand;
    private CommandStub _importRaceAdjustmentsCommand;
    private CommandStub _deleteAllRaceAdjustmentsCommand;
    private CommandStub _clearGeneratedLineupCommand;
    private CommandStub _generateFreezeLineupCommand;
    private CommandStub _generateBackToLastCautionLineupCommand;
    private CommandStub _applyBackToLastCautionLineupCommand;
    private CommandStub _generateBackToLapLineupCommand;
    private CommandStub _applyBackToLapLineupCommand;
    private CommandStub _saveStartMicrosecondsUTCChangeCommand;
    private CommandStub _scrollLockToggleCommand;
    private CommandStub _resumeRaceCommand;
    #endregion Member Variables

    #region Properties
    /// <summary>
    /// The inequality check keeps NotifyPropertyChanged from firing when a binding writes back the
    /// value it already holds.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return _isVisible;
        }
        set
        {
            if (_isVisible != value)
            {
                _isVisible = value;
                NotifyPropertyChanged(nameof(IsVisible));
            }
        }
    }

    /// <summary>
    /// These three are read from ScoringEngineGlobal on every access and have no backing field. The
    /// properties themselves raise no notification when the global values change.
    /// </summary>
    public DragLaneType DragLaneType => ScoringEngineGlobal.DragLaneType;

    public DriverDisplayType DriverDisplayType => ScoringEngineGlobal.DriverDisplayType;

    public MeasurementUnitType MeasurementUnitType => ScoringEngineGlobal.MeasurementUnitType;

    /// <summary>
    /// Same guarded-setter pattern as IsVisible.
    /// </summary>
    public bool RaceVisible
    {
        get
        {
            return _raceVisible;
        }
        set
        {
            if (value != _raceVisible)
            {
                _raceVisible = value;
                NotifyPropertyChanged(nameof(RaceVisible));
            }
        }
    }

    

    #region RaceControl
    /// <summary>
    /// Elapsed time is the race length minus the time remaining. For example, a LengthSeconds of
    /// 300 with 2:15 remaining gives 2:45 elapsed. With no race selected, the fixed text "0:00" is
    /// returned, and _raceTimeRemaining is never read.
    /// </summary>
    public String TimeElapsed
    {
        get
        {
            if (_currentRaceSelectionRaceViewModel != null)
            {
                // TimeSpan.Subtract can return a negative span if _raceTimeRemaining is greater
                // than LengthSeconds; no clamping is applied here.
                TimeSpan timeElapsed = TimeSpan.FromSeconds(LengthSeconds).Subtract(_raceTimeRemaining);

                return DisplayHelper.ToSecondsString(timeElapsed, 0, false, true);
            }

            return "0:00";
        }
    }

    /// <summary>
    /// Same calculation as TimeElapsed, but it returns the raw TimeSpan rather than formatted text,
    /// so sorting compares durations instead of strings; it gives TimeSpan.Zero when no race is
    /// selected.
    /// </summary>
    public TimeSpan SortTimeElapsed
    {
        get
        {
            if (_currentRaceSelectionRaceViewModel != null)
            {
                TimeSpan timeElapsed = TimeSpan.FromSeconds(LengthSeconds).Subtract(_raceTimeRemaining);
                return timeElapsed;
            }

            return TimeSpan.Zero;
        }
    }

    /// <summary>
    /// Reference inequality decides the notification, so assigning the same worker instance again
    /// raises nothing.
    /// </summary>
    public TimeTableWorker? TimeTableWorker
    {
        get
        {
            return _timeTableWorker;
        }
        set
        {
            if (_timeTableWorker != value)
            {
                _timeTableWorker = value;
                NotifyPropertyChanged(nameof(TimeTableWorker));
            }
        }
    }

    public bool IsTimeUntilStartVisible
    {
        get
        {
            return _isTimeUntilStartVisible;
        }
        set
        {
            if (_isTimeUntilStartVisible != value)
            {
                _isTimeUntilStartVisible = value;
                NotifyPropertyChanged(nameof(IsTimeUntilStartVisible));
            }
        }
    }

    /// <summary>
    /// Three cases: with no race it shows "0:00"; with a completed race that is not replaying, it
    /// shows the race's full length; otherwise it shows the live _raceTimeRemaining.
    /// </summary>
    public String TimeLeft
    {
        get
        {
            if (_currentRaceSelectionRaceViewModel == null)
                return "0:00";

            // During a replay the complete-race shortcut is skipped, so the countdown follows
            // _raceTimeRemaining even for a finished race. A null LengthSeconds is treated as 0
            // seconds.
            if (_currentRaceSelectionRaceViewModel.IsComplete && !_isReplaying)
                return DisplayHelper.ToSecondsString((decimal)(_currentRaceSelectionRaceViewModel.LengthSeconds ?? 0), 0, false, true);

            return DisplayHelper.ToSecondsString(_raceTimeRemaining, 0, false, true);
        }
    }

    /// <summary>
    /// Read-only with no setter, so this property raises no change notification of its own when
    /// _lapsLeft changes.
    /// </summary>
    public long LapsLeft
    {
        get
        {
            return _lapsLeft;
        }
    }

    //CurrentEvent
    public ObservableCollection<Round> Rounds => _rounds;

    /// <summary>
    /// Selecting a round triggers a full LoadRound. The guard ignores the assignment when the value
    /// is unchanged or while a race is running, so the round cannot be swapped during a live race.
    /// </summary>
    public Round? CurrentRound
    {
        get
        {
            return _currentRound;
        }
        set
        {
            if (_currentRound != value && !ScoringEngineGlobal.IsRaceRunning)
            {
                // A null value loads nothing and leaves _currentRound as it was; only the IsMain
                // notification below still fires.
                if (value != null)
                {
                    // The waiting request comes before LoadRound and the available request after
                    // it. If LoadRound throws, the available request is never reached.
                    ScoringEngineGlobal.OnWaitingRequest();

                    LoadRound(value);

                    ScoringEngineGlobal.OnAvailableRequest();

                    RaceBrowserFocus = true;
                    // These assignments copy _currentRound, which LoadRound has just set, rather
                    // than value, so the report and browser selections follow whatever round was
                    // actually loaded.
                    LineupSelectedRound = _currentRound;
                    StagingSelectedRound = _currentRound;
                    RaceBrowserSelectedRound = _currentRound;

                }

                // Raised for every accepted assignment, null included, so IsMain is re-read even
                // when no round was loaded.
                NotifyPropertyChanged(nameof(IsMain));
            }
        }
    }

    public ObservableCollection<RaceSelectionRaceViewModel> RaceSelectionRaceViewModels
    {
        get
        {
            return _raceSelectionRaceViewModels;
        }
    }

    /// <summary>
    /// The setter loads a race only for a non-null value that differs from the current one while no
    /// race is running; every other assignment is silently dropped.
    /// </summary>
    public RaceSelectionRaceViewModel? CurrentRaceSelectionRaceViewModel
    {
        get
        {
            return _currentRaceSelectionRaceViewModel;
        }
        set
        {

            // The field compared here is not assigned in this setter; LoadRace is relied on to
            // update it, since the getter returns it directly.
            if (_currentRaceSelectionRaceViewModel != value)
            {
                if (value == null)
                    return;

                if (ScoringEngineGlobal.IsRaceRunning)
                    return;

                // Same bracket as for rounds: the waiting request before LoadRace and the
                // available request after it, then focus moves to the race browser.
                ScoringEngineGlobal.OnWaitingRequest();

                LoadRace(value);

                ScoringEngineGlobal.OnAvailableRequest();

                RaceBrowserFocus = true;
            }
        }
    }

    /// <summary>
    /// Name, Information and RaceClassLID all pass through the selected race's values; with no race
    /// selected they give String.Empty or 0.
    /// </summary>
    public String Name
    {
        get
        {
            if (_currentRaceSelectionRaceViewModel != null)
                return _currentRaceSelectionRaceViewModel.Name;

            return String.Empty;
        }
    }

    public String Information
    {
        get
        {
            if (_currentRaceSelectionRaceViewModel != null)
                return _currentRaceSelectionRaceViewModel.Information;

            return String.Empty;
        }
    }

    public long RaceClassLID
    {
        get
        {
            if (_currentRaceSelectionRaceViewModel != null)
                return _currentRaceSelectionRaceViewModel.RaceClassLID;
            return 0;
        }
    }
    //End

    public bool IsFullScreen => ScoringEngineGlobal.IsFullScreen;

    /// <summary>
    /// Guarded setter; visibility changes notify only on a real change.
    /// </summary>
    public bool IsRaceCompleteButtonsVisible
    {
        get
        {
            return _isRaceCompleteButtonsVisible;
        }
        set
        {
            if (_isRaceCompleteButtonsVisible != value)
            {
                _isRaceCompleteButtonsVisible = value;
                NotifyPropertyChanged(nameof(IsRaceCompleteButtonsVisible));
            }
        }
    }

    /// <summary>
    /// IsGPSVisible and IsStartNextRaceVisible are read from ScoringEngineGlobal on every access
    /// and raise no notification from this class.
    /// </summary>
    public Boolean IsGPSVisible => ScoringEngineGlobal.IsGPSAddOnAvailable;

    public Boolean IsStartNextRaceVisible => ScoringEngineGlobal.IsStartNextRaceVisible;
    #endregion RaceControl

    #region RaceEntryLive

    /// <summary>
    /// Same guarded-setter pattern; a binding that writes an unchanged value raises no event.
    /// </summary>
    public Boolean IsManualPassingClickingEnabled
    {
        get
        {
            return _isManualPassingClickingEnabled;
        }
        set
        {
            if (_isManualPassingClickingEnabled != value)
            {
                _isManualPassingClickingEnabled = value;
                NotifyPropertyChanged(nameof(IsManualPassingClickingEnabled));
            }
        }
    }

    /// <summary>
    /// Exposes the live entry collection directly rather than a copy; it is nullable, so bindings
    /// and callers must allow for it being null.
    /// </summary>
    public ObservableCollection<RaceEntryLiveViewModel>? RaceEntryLiveViewModels => _raceEntryLiveViewModels;
    #endregion RaceEntryLive

    #endregion Properties
}
