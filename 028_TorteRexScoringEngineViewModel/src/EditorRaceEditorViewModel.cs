/*
 * Holds the editable state of one completed race in the scoring editor: which round and race are
 * selected, the race's scoring rules, the official sign-off, notes, flyout visibility, and the
 * start and end timestamps. Each public property follows the same setter pattern: compare with the
 * stored value, assign, raise a change notification, and, for settings that affect results, call
 * RecalculateRace immediately. Selecting a round calls LoadCompletedRacesForRound, and selecting a
 * race calls LoadSelectedRace, so selection drives loading. Implementing IDataErrorInfo lets WPF
 * bindings that validate on data errors ask this view model for per-property error text.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Windows.Data;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.ScoringEngine.ViewModel.Enums;
using System.ComponentModel;

using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Editor;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EditorRaceEditorViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Inputs for adding a timeline flag: the flag kind and a local PC timestamp. They are kept
        /// as plain fields with no notifying property here, so a binding to them sees changes only
        /// through members that raise notifications themselves.
        /// </summary>
        private TorteRex.TimingEngine.Enums.FlagType _addFlagFlagType;
        private DateTime _addFlagPCDateTime;
        /// <summary>
        /// Adjustment input is held in two numeric slots, a decimal and a long, next to a
        /// field-type selector, so one entry form can carry either a fractional or a whole-number
        /// amount. The notes, adjustment type and car ID travel with it.
        /// </summary>
        private decimal _adjustmentDecimalNumber;
        private TorteRex.TimingEngine.Enums.AdjustmentFieldType _adjustmentFieldType;
        private long _adjustmentLongNumber;
        private string _adjustmentNotes;
        private TorteRex.TimingEngine.Enums.AdjustmentType _adjustmentType;
        private long _carID;
        /// <summary>
        /// Per-race detail collections (entries, laps, sectors, segments, timeline records). Each
        /// is an ObservableCollection, so adding or removing items updates bound lists without
        /// replacing the collection.
        /// </summary>
        private ObservableCollection<EditorRaceEntryViewModel> _editorRaceEntryViewModels;
        /// <summary>
        /// A CollectionViewSource over race entries lets the flyout sort or filter a view of the
        /// entries while the underlying collection keeps its own order.
        /// </summary>
        private System.Windows.Data.CollectionViewSource _editorRaceEntryViewModelsFlyoutCollectionViewSource;
        private ObservableCollection<EditorRaceLapViewModel> _editorRaceLapViewModels;
        private ObservableCollection<EditorRaceSectorViewModel> _editorRaceSectorViewModels;
        private ObservableCollection<EditorRaceSegmentViewModel> _editorRaceSegmentViewModels;
        private ObservableCollection<EditorRaceTimelineRecordViewModel> _editorRaceTimelineRecordViewModels;
        /// <summary>
        /// Path chosen for importing race adjustments, kept separately from the import command so
        /// the open-dialog command and the import command can run as two steps.
        /// </summary>
        private string _importRaceAdjustmentsFilePath;
        /// <summary>
        /// Flag tied to the decimal adjustment amount, kept apart from the value itself so a
        /// cleared entry can be told apart from a real amount of zero.
        /// </summary>
        private bool _isAdjustmentDecimalNumberCleared;
        /// <summary>
        /// Visibility flags for flyouts whose public properties are declared outside this region.
        /// IsSettingsFlyoutVisible and IsNotesFlyoutVisible below use separate backing fields of
        /// their own.
        /// </summary>
        private bool _isLapsSplitsFlyoutVisible;
        private bool _isPassingsFlyoutVisible;
        private bool _isRaceAdjustmentsFlyoutVisible;
        private bool _isRaceStaggeredStart;
        private bool _isTimelineFlyoutVisible;
        private bool _isTrackingDevicesFlyoutVisible;
        /// <summary>
        /// Filter and type selectors for the laps and splits view. They live in the ViewModel Enums
        /// namespace, unlike the TimingEngine enums used for flags and adjustments.
        /// </summary>
        private TorteRex.ScoringEngine.ViewModel.Enums.LapSplitFilter _lapSplitFilter;
        private TorteRex.ScoringEngine.ViewModel.Enums.LapSplitType _lapSplitType;
        /// <summary>
        /// Records when a resent passing last arrived. It is a non-nullable DateTime, so before any
        /// assignment it holds DateTime.MinValue.
        /// </summary>
        private DateTime _lastResendPassingReceived;
        /// <summary>
        /// A plain List, not an observable collection, so manual passings gathered here do not
        /// update any bound view until they are moved into an observable collection.
        /// </summary>
        private System.Collections.Generic.List<TorteRex.TimingEngine.ViewModels.PassingRecordViewModel> _manualPassingRecordViewModelsTempBank;
        private ObservableCollection<TorteRex.TimingEngine.ViewModels.PassingRecordViewModel> _passingRecordViewModels;
        /// <summary>
        /// The passing range bounds are nullable longs, so either end can be left open. A null
        /// bound is distinct from zero, because lifted comparisons with null are false.
        /// </summary>
        private long? _passingRecordViewModelsFromMicrosecondsUTC;
        private long? _passingRecordViewModelsToMicrosecondsUTC;
        private ObservableCollection<TorteRex.TimingEngine.ViewModels.RaceAdjustmentViewModel> _raceAdjustmentViewModels;
        private TorteRex.ScoringEngine.ViewModel.Enums.RaceEntryFlyoutSortingType _raceEntryFlyoutSortingType;
        private ObservableCollection<TorteRex.TimingEngine.ViewModels.RaceJokerLaneViewModel> _raceJokerLaneViewModels;
        private ObservableCollection<TorteRex.TimingEngine.ViewModels.RacePitStopViewModel> _racePitStopViewModels;
        private ObservableCollection<TorteRex.TimingEngine.ViewModels.RaceSpeedTrapViewModel> _raceSpeedTrapViewModels;
        /// <summary>
        /// ConcurrentQueue allows enqueue and dequeue from several threads without an explicit
        /// lock, so resent passings can be queued off the UI thread and drained later in FIFO
        /// order.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentQueue<TorteRex.TimingEngine.ViewModels.PassingRecordViewModel> _resendPassingRecordViewModelsQueue;
        /// <summary>
        /// Current selections in the entry, timeline, adjustment and transponder lists. The
        /// commands that delete or edit act on these, so each may be null when nothing is selected.
        /// </summary>
        private EditorRaceEntryViewModel _selectedEditorRaceEntryViewModel;
        private EditorRaceTimelineRecordViewModel _selectedEditorRaceTimelineRecordViewModel;
        private TorteRex.TimingEngine.ViewModels.RaceAdjustmentViewModel _selectedRaceAdjustmentViewModel;
        private TorteRex.TimingEngine.ViewModels.RaceTransponderViewModel _selectedRaceTransponderViewModel;
        /// <summary>
        /// Transponder number is a string rather than a number, so leading zeros and non-digit
        /// characters survive as typed, and the type enum says how it is read.
        /// </summary>
        private string _transponderNumber;
        private TorteRex.TimingEngine.Enums.TransponderType _transponderType;

        /// <summary>
        /// Command objects for every editor action, from adding adjustments and flags to
        /// recalculating, saving, importing and toggling flyouts. Only the fields are declared
        /// here; each is null until assigned.
        /// </summary>
        private CommandStub _addAdjustmentCommand;
        private CommandStub _addRaceTimelineFlagCommand;
        private CommandStub _addRaceTransponderCommand;
        private CommandStub _addSectorCommand;
        private CommandStub _addStartRaceRaceTimelineFlagCommand;
        private CommandStub _copyTransponderToClipboardCommand;
        private CommandStub _deleteAllRaceAdjustmentsCommand;
        private CommandStub _deleteDriverRaceAdjustmentsCommand;
        private CommandStub _deleteRaceTimelineFlagCommand;
        private CommandStub _deleteRaceTransponderCommand;
        private CommandStub _downloadRaceFromDecoderCommand;
        private CommandStub _importRaceAdjustmentsCommand;
        private CommandStub _importRaceAdjustmentsOpenDialog;
        private CommandStub _importStatusChangesCommand;
        private CommandStub _notesFlyoutToggleCommand;
        private CommandStub _openTemplatesFolderCommand;
        private CommandStub _overrideAdjustmentCommand;
        private CommandStub _overrideWithEventClassSettingsCommand;
        private CommandStub _passingsFlyoutToggleCommand;
        private CommandStub _pushResultCommand;
        private CommandStub _raceAdjustmentsFlyoutToggleCommand;
        private CommandStub _raceLapsFlyoutToggleCommand;
        private CommandStub _recalculateRaceCommand;
        private CommandStub _refreshFlyoutDriverListCommand;
        private CommandStub _reloadDateTimeRangeFromRaceCommand;
        private CommandStub _reloadRaceCommand;
        private CommandStub _removeHighestSectorCommand;
        private CommandStub _saveEditsCommand;
        private CommandStub _settingsFlyoutToggleCommand;
        private CommandStub _smsResultsCommand;
        private CommandStub _sortResultsCommand;
        private CommandStub _subtractAdjustmentCommand;
        private CommandStub _timelineFlyoutToggleCommand;
        private CommandStub _trackingDevicesFlyoutToggleCommand;

        #endregion

        #region General Flyout

        /// <summary>
        /// Setters in this class compare before assigning, so writing the value already stored does
        /// nothing: no PropertyChanged event and, for scoring settings, no recalculation. The
        /// literal passed to NotifyPropertyChanged must match the property name exactly, or
        /// bindings stop updating after a rename.
        /// </summary>
        private bool _isAvailable;
        public bool IsAvailable
                        {
            get => _isAvailable;
            set
            {
                if (_isAvailable != value)
                {
                    _isAvailable = value;
                    NotifyPropertyChanged("IsAvailable");
                }
            }
        }

        private bool _isSettingsFlyoutVisible;
        /// <summary>
        /// Only a notification is raised here; opening or closing the settings flyout never
        /// triggers a recalculation.
        /// </summary>
        public bool IsSettingsFlyoutVisible
        {
            get => _isSettingsFlyoutVisible;
            set
            {
                if (_isSettingsFlyoutVisible != value)
                {
                    _isSettingsFlyoutVisible = value;
                    NotifyPropertyChanged("IsSettingsFlyoutVisible");
                }
            }
        }

        private int _tabIndex;
        /// <summary>
        /// The selected tab index is bound UI state only. Nothing here checks its range, so a value
        /// with no matching tab is stored as given.
        /// </summary>
        public int TabIndex
        {
            get => _tabIndex;
            set
            {
                if (_tabIndex != value)
                {
                    _tabIndex = value;
                    NotifyPropertyChanged("TabIndex");
                }
            }
        }

        private bool _isOfficial;
        /// <summary>
        /// IsOfficial, OfficialUTCDateTime and OfficialSignature record the sign-off and raise
        /// notifications only. Changing them never calls RecalculateRace, so marking a race
        /// official does not alter results.
        /// </summary>
        public bool IsOfficial
        {
            get => _isOfficial;
            set
            {
                if (_isOfficial != value)
                {
                    _isOfficial = value;
                    NotifyPropertyChanged("IsOfficial");
                }
            }
        }

        private DateTime? _officialUTCDateTime;
        public DateTime? OfficialUTCDateTime
        {
            get => _officialUTCDateTime;
            set
            {
                // Nullable DateTime comparison goes through DateTime equality, which compares
                // ticks and ignores Kind. A Local and a Utc value with the same ticks count as
                // equal, so swapping one for the other raises no notification.
                if (_officialUTCDateTime != value)
                {
                    _officialUTCDateTime = value;
                    NotifyPropertyChanged("OfficialUTCDateTime");
                }
            }
        }

        private string? _officialSignature;
        public string? OfficialSignature
        {
            get => _officialSignature;
            set
            {
                // String != compares by value, ordinal and case-sensitive. Changing only the case
                // of the signature ("abc" to "ABC") still counts as a change; replacing it with an
                // equal string does not.
                if (_officialSignature != value)
                {
                    _officialSignature = value;
                    NotifyPropertyChanged("OfficialSignature");
                }
            }
        }

        private LapMode _lapMode;
        /// <summary>
        /// This is the first of the scoring settings whose setter also calls RecalculateRace. The
        /// recalculation runs on the calling thread inside the setter, so every distinct
        /// assignment, including ones made while a race is loaded, pays for a full recalculation.
        /// </summary>
        public LapMode LapMode
        {
            get => _lapMode;
            set
            {
                if (_lapMode != value)
                {
                    _lapMode = value;
                    // The notification is raised before RecalculateRace, so bound controls already
                    // show the new lap mode while the recalculation runs, and an exception from
                    // the recalculation cannot undo the stored value.
                    NotifyPropertyChanged("LapMode");
                    RecalculateRace();
                }
            }
        }

        private decimal _minimumLapTimeSeconds;
        /// <summary>
        /// Decimal equality ignores scale. Changing 30.0 to 30.00 is treated as no change and skips
        /// the recalculation, while changing 30 to 25.5 notifies and then recalculates.
        /// </summary>
        public decimal MinimumLapTimeSeconds
        {
            get => _minimumLapTimeSeconds;
            set
            {
                if (_minimumLapTimeSeconds != value)
                {
                    _minimumLapTimeSeconds = value;
                    NotifyPropertyChanged("MinimumLapTimeSeconds");
                    RecalculateRace();
                }
            }
        }

        private decimal _maximumLapTimeSeconds;
        /// <summary>
        /// Nothing here checks the maximum against the minimum lap time, so a maximum below the
        /// minimum is stored and recalculated as given.
        /// </summary>
        public decimal MaximumLapTimeSeconds
        {
            get => _maximumLapTimeSeconds;
            set
            {
                if (_maximumLapTimeSeconds != value)
                {
                    _maximumLapTimeSeconds = value;
                    NotifyPropertyChanged("MaximumLapTimeSeconds");
                    RecalculateRace();
                }
            }
        }

        private HeadsUpFirstLapType _headsUpFirstLapType;
        /// <summary>
        /// Heads-up first-lap handling is split across a type, an alternative minimum lap time, and
        /// a flag for hole-shot time. Each has its own recalculating setter, so switching the type
        /// and then setting the time recalculates twice.
        /// </summary>
        public HeadsUpFirstLapType HeadsUpFirstLapType
        {
            get => _headsUpFirstLapType;
            set
            {
                if (_headsUpFirstLapType != value)
                {
                    _headsUpFirstLapType = value;
                    NotifyPropertyChanged("HeadsUpFirstLapType");
                    RecalculateRace();
                }
            }
        }

        private decimal _headsUpFirstLapAlternativeMinimumLapTimeSeconds;
        public decimal HeadsUpFirstLapAlternativeMinimumLapTimeSeconds
        {
            get => _headsUpFirstLapAlternativeMinimumLapTimeSeconds;
            set
            {
                if (_headsUpFirstLapAlternativeMinimumLapTimeSeconds != value)
                {
                    _headsUpFirstLapAlternativeMinimumLapTimeSeconds = value;
                    NotifyPropertyChanged("HeadsUpFirstLapAlternativeMinimumLapTimeSeconds");
                    RecalculateRace();
                }
            }
        }

        private bool _isHeadsUpHoleShotTimeCalculated;
        public bool IsHeadsUpHoleShotTimeCalculated
        {
            get => _isHeadsUpHoleShotTimeCalculated;
            set
            {
                if (_isHeadsUpHoleShotTimeCalculated != value)
                {
                    _isHeadsUpHoleShotTimeCalculated = value;
                    NotifyPropertyChanged("IsHeadsUpHoleShotTimeCalculated");
                    RecalculateRace();
                }
            }
        }

        private bool _isClockPausedUnderCaution;
        /// <summary>
        /// Caution and flag behaviour switches (paused clock, passing under yellow or red) each
        /// recalculate on change, because they alter how laps during those periods are scored.
        /// </summary>
        public bool IsClockPausedUnderCaution
        {
            get => _isClockPausedUnderCaution;
            set
            {
                if (_isClockPausedUnderCaution != value)
                {
                    _isClockPausedUnderCaution = value;
                    NotifyPropertyChanged("IsClockPausedUnderCaution");
                    RecalculateRace();
                }
            }
        }

        private bool _isPassingAllowedDuringYellowFlag;
        public bool IsPassingAllowedDuringYellowFlag
        {
            get => _isPassingAllowedDuringYellowFlag;
            set
            {
                if (_isPassingAllowedDuringYellowFlag != value)
                {
                    _isPassingAllowedDuringYellowFlag = value;
                    NotifyPropertyChanged("IsPassingAllowedDuringYellowFlag");
                    RecalculateRace();
                }
            }
        }

        private bool _isPassingAllowedDuringRedFlag;
        public bool IsPassingAllowedDuringRedFlag
        {
            get => _isPassingAllowedDuringRedFlag;
            set
            {
                if (_isPassingAllowedDuringRedFlag != value)
                {
                    _isPassingAllowedDuringRedFlag = value;
                    NotifyPropertyChanged("IsPassingAllowedDuringRedFlag");
                    RecalculateRace();
                }
            }
        }

        private bool _isStaggeredStartFirstLapAllowedInStatistics;
        /// <summary>
        /// The three statistics switches that follow each decide whether a class of lap is included
        /// in statistics, and each recalculates independently when flipped.
        /// </summary>
        public bool IsStaggeredStartFirstLapAllowedInStatistics
        {
            get => _isStaggeredStartFirstLapAllowedInStatistics;
            set
            {
                if (_isStaggeredStartFirstLapAllowedInStatistics != value)
                {
                    _isStaggeredStartFirstLapAllowedInStatistics = value;
                    NotifyPropertyChanged("IsStaggeredStartFirstLapAllowedInStatistics");
                    RecalculateRace();
                }
            }
        }

        private bool _isHeadsUpFirstLapAllowedInStatistics;
        public bool IsHeadsUpFirstLapAllowedInStatistics
        {
            get => _isHeadsUpFirstLapAllowedInStatistics;
            set
            {
                if (_isHeadsUpFirstLapAllowedInStatistics != value)
                {
                    _isHeadsUpFirstLapAllowedInStatistics = value;
                    NotifyPropertyChanged("IsHeadsUpFirstLapAllowedInStatistics");
                    RecalculateRace();
                }
            }
        }

        private bool _isCautionLapsAllowedInStatistics;
        public bool IsCautionLapsAllowedInStatistics
        {
            get => _isCautionLapsAllowedInStatistics;
            set
            {
                if (_isCautionLapsAllowedInStatistics != value)
                {
                    _isCautionLapsAllowedInStatistics = value;
                    NotifyPropertyChanged("IsCautionLapsAllowedInStatistics");
                    RecalculateRace();
                }
            }
        }

        private bool _isAutoCompleteEnabled;
        /// <summary>
        /// Auto-complete and the automatic did-not-start and did-not-finish switches all
        /// recalculate on change, so toggling one rescans the whole race rather than only affected
        /// entries.
        /// </summary>
        public bool IsAutoCompleteEnabled
        {
            get => _isAutoCompleteEnabled;
            set
            {
                if (_isAutoCompleteEnabled != value)
                {
                    _isAutoCompleteEnabled = value;
                    NotifyPropertyChanged("IsAutoCompleteEnabled");
                    RecalculateRace();
                }
            }
        }

        private bool _isAutoIsDidNotStart;
        public bool IsAutoIsDidNotStart
        {
            get => _isAutoIsDidNotStart;
            set
            {
                if (_isAutoIsDidNotStart != value)
                {
                    _isAutoIsDidNotStart = value;
                    NotifyPropertyChanged("IsAutoIsDidNotStart");
                    RecalculateRace();
                }
            }
        }

        private bool _isAutoIsDidNotFinish;
        public bool IsAutoIsDidNotFinish
        {
            get => _isAutoIsDidNotFinish;
            set
            {
                if (_isAutoIsDidNotFinish != value)
                {
                    _isAutoIsDidNotFinish = value;
                    NotifyPropertyChanged("IsAutoIsDidNotFinish");
                    RecalculateRace();
                }
            }
        }

        private StartType _startType;
        /// <summary>
        /// Start type and the forced-start switch recalculate on change. The separate
        /// _isForcedStartTripped field declared further down is not touched by this setter.
        /// </summary>
        public StartType StartType
        {
            get => _startType;
            set
            {
                if (_startType != value)
                {
                    _startType = value;
                    NotifyPropertyChanged("StartType");
                    RecalculateRace();
                }
            }
        }

        private bool _isForcedStart;
        public bool IsForcedStart
        {
            get => _isForcedStart;
            set
            {
                if (_isForcedStart != value)
                {
                    _isForcedStart = value;
                    NotifyPropertyChanged("IsForcedStart");
                    RecalculateRace();
                }
            }
        }

        private LengthType _lengthType;
        /// <summary>
        /// Race length is stored as a type plus both a seconds and a laps value. Both values are
        /// kept whatever the type, so switching LengthType back and forth keeps the other value for
        /// later use.
        /// </summary>
        public LengthType LengthType
        {
            get => _lengthType;
            set
            {
                if (_lengthType != value)
                {
                    _lengthType = value;
                    NotifyPropertyChanged("LengthType");
                    RecalculateRace();
                }
            }
        }

        private long _lengthSeconds;
        public long LengthSeconds
        {
            get => _lengthSeconds;
            set
            {
                if (_lengthSeconds != value)
                {
                    _lengthSeconds = value;
                    NotifyPropertyChanged("LengthSeconds");
                    RecalculateRace();
                }
            }
        }

        private long _lengthLaps;
        public long LengthLaps
        {
            get => _lengthLaps;
            set
            {
                if (_lengthLaps != value)
                {
                    _lengthLaps = value;
                    NotifyPropertyChanged("LengthLaps");
                    RecalculateRace();
                }
            }
        }

        private bool _isLapLimit;
        /// <summary>
        /// Lap limit is an on/off flag plus a count stored separately. Setting the count while the
        /// flag is off still recalculates, because the setter does not look at the flag.
        /// </summary>
        public bool IsLapLimit
        {
            get => _isLapLimit;
            set
            {
                if (_isLapLimit != value)
                {
                    _isLapLimit = value;
                    NotifyPropertyChanged("IsLapLimit");
                    RecalculateRace();
                }
            }
        }

        private long _lapLimitCount;
        public long LapLimitCount
        {
            get => _lapLimitCount;
            set
            {
                if (_lapLimitCount != value)
                {
                    _lapLimitCount = value;
                    NotifyPropertyChanged("LapLimitCount");
                    RecalculateRace();
                }
            }
        }

        private bool _isAllowLapsAfterTimeExpires;
        /// <summary>
        /// The after-time-expires allowance is likewise a flag plus a count, each recalculating on
        /// its own assignment.
        /// </summary>
        public bool IsAllowLapsAfterTimeExpires
        {
            get => _isAllowLapsAfterTimeExpires;
            set
            {
                if (_isAllowLapsAfterTimeExpires != value)
                {
                    _isAllowLapsAfterTimeExpires = value;
                    NotifyPropertyChanged("IsAllowLapsAfterTimeExpires");
                    RecalculateRace();
                }
            }
        }

        private long _allowLapsAfterTimeExpiresCount;
        public long AllowLapsAfterTimeExpiresCount
        {
            get => _allowLapsAfterTimeExpiresCount;
            set
            {
                if (_allowLapsAfterTimeExpiresCount != value)
                {
                    _allowLapsAfterTimeExpiresCount = value;
                    NotifyPropertyChanged("AllowLapsAfterTimeExpiresCount");
                    RecalculateRace();
                }
            }
        }

        private bool _isFinalLapAfterLeaderFinishes;
        /// <summary>
        /// The final-lap-after-leader switch recalculates on change like the other finish rules.
        /// </summary>
        public bool IsFinalLapAfterLeaderFinishes
        {
            get => _isFinalLapAfterLeaderFinishes;
            set
            {
                if (_isFinalLapAfterLeaderFinishes != value)
                {
                    _isFinalLapAfterLeaderFinishes = value;
                    NotifyPropertyChanged("IsFinalLapAfterLeaderFinishes");
                    RecalculateRace();
                }
            }
        }

        private RaceClassSortingType _raceClassSortingType;
        /// <summary>
        /// Class sorting and overall sorting each come as a normal type, an "is using finish"
        /// switch and a finish type. All of them recalculate, so changing the finish type triggers
        /// a recalculation even while the matching switch is off.
        /// </summary>
        public RaceClassSortingType RaceClassSortingType
        {
            get => _raceClassSortingType;
            set
            {
                if (_raceClassSortingType != value)
                {
                    _raceClassSortingType = value;
                    NotifyPropertyChanged("RaceClassSortingType");
                    RecalculateRace();
                }
            }
        }

        private bool _isUsingFinishRaceClassSorting;
        public bool IsUsingFinishRaceClassSorting
        {
            get => _isUsingFinishRaceClassSorting;
            set
            {
                if (_isUsingFinishRaceClassSorting != value)
                {
                    _isUsingFinishRaceClassSorting = value;
                    NotifyPropertyChanged("IsUsingFinishRaceClassSorting");
                    RecalculateRace();
                }
            }
        }

        private RaceClassSortingType _finishRaceClassSortingType;
        public RaceClassSortingType FinishRaceClassSortingType
        {
            get => _finishRaceClassSortingType;
            set
            {
                if (_finishRaceClassSortingType != value)
                {
                    _finishRaceClassSortingType = value;
                    NotifyPropertyChanged("FinishRaceClassSortingType");
                    RecalculateRace();
                }
            }
        }

        private SortingType _sortingType;
        public SortingType SortingType
        {
            get => _sortingType;
            set
            {
                if (_sortingType != value)
                {
                    _sortingType = value;
                    NotifyPropertyChanged("SortingType");
                    RecalculateRace();
                }
            }
        }

        private bool _isUsingFinishSorting;
        public bool IsUsingFinishSorting
        {
            get => _isUsingFinishSorting;
            set
            {
                if (_isUsingFinishSorting != value)
                {
                    _isUsingFinishSorting = value;
                    NotifyPropertyChanged("IsUsingFinishSorting");
                    RecalculateRace();
                }
            }
        }

        private SortingType _finishSortingType;
        public SortingType FinishSortingType
        {
            get => _finishSortingType;
            set
            {
                if (_finishSortingType != value)
                {
                    _finishSortingType = value;
                    NotifyPropertyChanged("FinishSortingType");
                    RecalculateRace();
                }
            }
        }

        private SplitEnforcementType _splitEnforcementType;
        /// <summary>
        /// Split enforcement and the sectors-after-hole-shot switch recalculate on change, since
        /// they decide which split crossings count.
        /// </summary>
        public SplitEnforcementType SplitEnforcementType
        {
            get => _splitEnforcementType;
            set
            {
                if (_splitEnforcementType != value)
                {
                    _splitEnforcementType = value;
                    NotifyPropertyChanged("SplitEnforcementType");
                    RecalculateRace();
                }
            }
        }

        private bool _isOnlyCountSectorsAfterHoleshot;
        public bool IsOnlyCountSectorsAfterHoleshot
        {
            get => _isOnlyCountSectorsAfterHoleshot;
            set
            {
                if (_isOnlyCountSectorsAfterHoleshot != value)
                {
                    _isOnlyCountSectorsAfterHoleshot = value;
                    NotifyPropertyChanged("IsOnlyCountSectorsAfterHoleshot");
                    RecalculateRace();
                }
            }
        }

        private ObservableCollection<EditorRaceSplitSettingViewModel> _editorRaceSplitSettingViewModels;
        /// <summary>
        /// Replacing the collection is a reference comparison with no recalculation. A different
        /// instance holding the same items still notifies, and edits to items inside the existing
        /// collection never reach this setter.
        /// </summary>
        public ObservableCollection<EditorRaceSplitSettingViewModel> EditorRaceSplitSettingViewModels
        {
            get { return _editorRaceSplitSettingViewModels; }
            set
            {
                if (_editorRaceSplitSettingViewModels != value)
                {
                    _editorRaceSplitSettingViewModels = value;
                    NotifyPropertyChanged("EditorRaceSplitSettingViewModels");
                }
            }
        }

        private bool _isJokerLaneCountedImmediately;
        /// <summary>
        /// Joker-lane rules (counted immediately, maximum per lap, minimum lap time, invalidation
        /// after the joker lane and its count, fastest-lap eligibility) each recalculate on change.
        /// None of the counts is range-checked here, so zero or negative values are stored as
        /// given.
        /// </summary>
        public bool IsJokerLaneCountedImmediately
        {
            get => _isJokerLaneCountedImmediately;
            set
            {
                if (_isJokerLaneCountedImmediately != value)
                {
                    _isJokerLaneCountedImmediately = value;
                    NotifyPropertyChanged("IsJokerLaneCountedImmediately");
                    RecalculateRace();
                }
            }
        }

        private long _jokerLaneMaximumCountsPerLap;
        public long JokerLaneMaximumCountsPerLap
        {
            get => _jokerLaneMaximumCountsPerLap;
            set
            {
                if (_jokerLaneMaximumCountsPerLap != value)
                {
                    _jokerLaneMaximumCountsPerLap = value;
                    NotifyPropertyChanged("JokerLaneMaximumCountsPerLap");
                    RecalculateRace();
                }
            }
        }

        private decimal _jokerLaneMinimumLapTimeSeconds;
        public decimal JokerLaneMinimumLapTimeSeconds
        {
            get => _jokerLaneMinimumLapTimeSeconds;
            set
            {
                if (_jokerLaneMinimumLapTimeSeconds != value)
                {
                    _jokerLaneMinimumLapTimeSeconds = value;
                    NotifyPropertyChanged("JokerLaneMinimumLapTimeSeconds");
                    RecalculateRace();
                }
            }
        }

        private bool _isInvalidAfterJokerLane;
        public bool IsInvalidAfterJokerLane
        {
            get => _isInvalidAfterJokerLane;
            set
            {
                if (_isInvalidAfterJokerLane != value)
                {
                    _isInvalidAfterJokerLane = value;
                    NotifyPropertyChanged("IsInvalidAfterJokerLane");
                    RecalculateRace();
                }
            }
        }

        private long _invalidAfterJokerLaneCount;
        public long InvalidAfterJokerLaneCount
        {
            get => _invalidAfterJokerLaneCount;
            set
            {
                if (_invalidAfterJokerLaneCount != value)
                {
                    _invalidAfterJokerLaneCount = value;
                    NotifyPropertyChanged("InvalidAfterJokerLaneCount");
                    RecalculateRace();
                }
            }
        }

        private bool _allowJokerLaneLapAsFastestLap;
        public bool AllowJokerLaneLapAsFastestLap
        {
            get => _allowJokerLaneLapAsFastestLap;
            set
            {
                if (_allowJokerLaneLapAsFastestLap != value)
                {
                    _allowJokerLaneLapAsFastestLap = value;
                    NotifyPropertyChanged("AllowJokerLaneLapAsFastestLap");
                    RecalculateRace();
                }
            }
        }

        private decimal _pitLaneMinimumTimeSeconds;
        /// <summary>
        /// The pit-lane minimum time is a decimal number of seconds, while the finish-line timeout
        /// is a whole number of seconds. Both recalculate on change.
        /// </summary>
        public decimal PitLaneMinimumTimeSeconds
        {
            get => _pitLaneMinimumTimeSeconds;
            set
            {
                if (_pitLaneMinimumTimeSeconds != value)
                {
                    _pitLaneMinimumTimeSeconds = value;
                    NotifyPropertyChanged("PitLaneMinimumTimeSeconds");
                    RecalculateRace();
                }
            }
        }

        private long _pitLaneFinishLineTimeoutSeconds;
        public long PitLaneFinishLineTimeoutSeconds
        {
            get => _pitLaneFinishLineTimeoutSeconds;
            set
            {
                if (_pitLaneFinishLineTimeoutSeconds != value)
                {
                    _pitLaneFinishLineTimeoutSeconds = value;
                    NotifyPropertyChanged("PitLaneFinishLineTimeoutSeconds");
                    RecalculateRace();
                }
            }
        }

        private bool _isSpeedTrapMaximumEnabled;
        /// <summary>
        /// Speed-trap and GPS speed limits are each an enable switch plus a KPH threshold. Changing
        /// a threshold recalculates even while its switch is off.
        /// </summary>
        public bool IsSpeedTrapMaximumEnabled
        {
            get => _isSpeedTrapMaximumEnabled;
            set
            {
                if (_isSpeedTrapMaximumEnabled != value)
                {
                    _isSpeedTrapMaximumEnabled = value;
                    NotifyPropertyChanged("IsSpeedTrapMaximumEnabled");
                    RecalculateRace();
                }
            }
        }

        private decimal _speedTrapMaximumSpeedKPH;
        public decimal SpeedTrapMaximumSpeedKPH
        {
            get => _speedTrapMaximumSpeedKPH;
            set
            {
                if (_speedTrapMaximumSpeedKPH != value)
                {
                    _speedTrapMaximumSpeedKPH = value;
                    NotifyPropertyChanged("SpeedTrapMaximumSpeedKPH");
                    RecalculateRace();
                }
            }
        }

        private bool _isGPSSpeedDisqualifyEnabled;
        public bool IsGPSSpeedDisqualifyEnabled
        {
            get => _isGPSSpeedDisqualifyEnabled;
            set
            {
                if (_isGPSSpeedDisqualifyEnabled != value)
                {
                    _isGPSSpeedDisqualifyEnabled = value;
                    NotifyPropertyChanged("IsGPSSpeedDisqualifyEnabled");
                    RecalculateRace();
                }
            }
        }

        private decimal _gpsSpeedDisqualifyKPH;
        /// <summary>
        /// The property name uses the upper-case "GPS" prefix while the field uses "gps"; the
        /// notification string must follow the property name for bindings to update.
        /// </summary>
        public decimal GPSSpeedDisqualifyKPH
        {
            get => _gpsSpeedDisqualifyKPH;
            set
            {
                if (_gpsSpeedDisqualifyKPH != value)
                {
                    _gpsSpeedDisqualifyKPH = value;
                    NotifyPropertyChanged("GPSSpeedDisqualifyKPH");
                    RecalculateRace();
                }
            }
        }

        /// <summary>
        /// This read-only property passes through a global setting and has no backing field.
        /// Nothing in this class raises a notification for it, so bindings read it once unless some
        /// other code signals a change.
        /// </summary>
        public MeasurementUnitType MeasurementUnitType
        {
            get => ScoringEngineGlobal.MeasurementUnitType;
        }

        #endregion

        #region Notes Flyout

        private bool _isNotesFlyoutVisible;
        /// <summary>
        /// Visibility of the notes flyout is UI state only and raises a notification without a
        /// recalculation.
        /// </summary>
        public bool IsNotesFlyoutVisible
        {
            get => _isNotesFlyoutVisible;
            set
            {
                if (_isNotesFlyoutVisible != value)
                {
                    _isNotesFlyoutVisible = value;
                    NotifyPropertyChanged("IsNotesFlyoutVisible");
                }
            }
        }

        private string? _notes;
        /// <summary>
        /// Notes allow null, and null differs from an empty string under !=, so clearing to ""
        /// after null counts as a change.
        /// </summary>
        public string? Notes
        {
            get => _notes;
            set
            {
                if (_notes != value)
                {
                    _notes = value;
                    NotifyPropertyChanged("Notes");
                }
            }
        }

        #endregion

        #region Races List

        /// <summary>
        /// Exposed without a setter, so the selected event can only change through the backing
        /// field, and no notification is raised here when it does.
        /// </summary>
        private Event? _selectedEvent;
        public Event? SelectedEvent { get => _selectedEvent; }

        private ObservableCollection<Round>? _rounds;
        /// <summary>
        /// Replacing the rounds collection only notifies. The current SelectedRound is left as it
        /// is, even if it is not in the new collection.
        /// </summary>
        public ObservableCollection<Round>? Rounds 
        { 
            get => _rounds; 
            set
            {
                if (_rounds != value)
                {
                    _rounds = value;
                    NotifyPropertyChanged("Rounds");
                }
            }        
        }

        private Round? _selectedRound;
        /// <summary>
        /// Selecting a round notifies for both SelectedRound and the dependent
        /// IsPointsColumnVisible, then loads that round's completed races. The load runs on every
        /// change, including a change to null.
        /// </summary>
        public Round? SelectedRound
        {
            get => _selectedRound;
            set
            {
                if (_selectedRound != value)
                {
                    _selectedRound = value;
                    NotifyPropertyChanged("SelectedRound");
                    // IsPointsColumnVisible has no setter here that would notify, so it is
                    // announced from this setter; without this line the column's visibility would
                    // not refresh when the round changes.
                    NotifyPropertyChanged("IsPointsColumnVisible");
                    // The load runs after both notifications, so by the time it fills the race
                    // list, bindings already show the new round.
                    LoadCompletedRacesForRound();
                }
            }
        }

        private ObservableCollection<EditorRaceViewModel>? _editorRaceViewModels;
        /// <summary>
        /// Like Rounds, replacing the race list only notifies and leaves
        /// SelectedEditorRaceViewModel as it is.
        /// </summary>
        public ObservableCollection<EditorRaceViewModel>? EditorRaceViewModels 
        { 
            get => _editorRaceViewModels;
            set
            {
                if (_editorRaceViewModels != value)
                {
                    _editorRaceViewModels = value;
                    NotifyPropertyChanged("EditorRaceViewModels");
                }
            }
        }

        private EditorRaceViewModel? _selectedEditorRaceViewModel;
        /// <summary>
        /// Selecting a race notifies first and then calls LoadSelectedRace, so selection is the
        /// trigger that fills this view model with that race's data. Setting the same race again
        /// skips the reload.
        /// </summary>
        public EditorRaceViewModel? SelectedEditorRaceViewModel 
        { 
            get => _selectedEditorRaceViewModel;
            set
            {
                if (_selectedEditorRaceViewModel != value)
                {
                    _selectedEditorRaceViewModel = value;
                    NotifyPropertyChanged("SelectedEditorRaceViewModel");

                    // If loading assigns the settings properties above through their setters, each
                    // distinct value triggers RecalculateRace in turn, so a single load can run
                    // several recalculations.
                    LoadSelectedRace();
                }
            }
        }
       
        #endregion

        #region General Race Settings

        private bool _isRecalculated;
        private bool _isForcedStartTripped;

        private bool _isPassingsAvailableForRace;
        /// <summary>
        /// Bound availability flag with notification only. In this class it is set by
        /// RefreshIsPassingsAvailableForRace, which the start and end setters call.
        /// </summary>
        public bool IsPassingsAvailableForRace
        {
            get => _isPassingsAvailableForRace;
            set
            {
                if (_isPassingsAvailableForRace != value)
                {
                    _isPassingsAvailableForRace = value;
                    NotifyPropertyChanged("IsPassingsAvailableForRace");
                }
            }
        }

        private long? _startMicrosecondsUTC;
        /// <summary>
        /// Changing the start timestamp refreshes passing availability, adjusts the initial
        /// timeline record, and then recalculates. The first two steps finish before
        /// RecalculateRace runs, so the recalculation sees the refreshed availability and the
        /// adjusted timeline.
        /// </summary>
        public long? StartMicrosecondsUTC
        {
            get => _startMicrosecondsUTC;
            set
            {
                if (_startMicrosecondsUTC != value)
                {
                    _startMicrosecondsUTC = value;
                    NotifyPropertyChanged("StartMicrosecondsUTC");
                    RefreshIsPassingsAvailableForRace();
                    // The new value is passed on as is and may be null when the start is cleared.
                    // For example, null to 5 runs all three steps with 5, while 5 to 5 runs none.
                    AdjustInitialRaceTimelineRecordViewModel(value);
                    RecalculateRace();
                }
            }
        }

        private long? _endMicrosecondsUTC;
        /// <summary>
        /// The end timestamp follows the same order as the start, refreshing passing availability
        /// before recalculating. It does not adjust the timeline, which is only tied to the start.
        /// </summary>
        public long? EndMicrosecondsUTC
        {
            get => _endMicrosecondsUTC;
            set
            {
                if (_endMicrosecondsUTC != value)
                {
                    _endMicrosecondsUTC = value;
                    NotifyPropertyChanged("EndMicrosecondsUTC");
                    // Availability is refreshed from both setters because it depends on the start
                    // and end values together; a change to either one can alter it.
                    RefreshIsPassingsAvailableForRace();
                    RecalculateRace();
                }
            }
        }

        private long _totalCautionMicroseconds;

        #endregion

        // Continued in further partial classes for EditorRaceEditorViewModel.
    }
}
