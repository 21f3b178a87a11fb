/*
 * Drives a live race display. It holds race-level state, one row view model per race entry and a
 * list of estimated positions, and it exposes column, color and tower settings that read and write
 * RaceVisionGlobal directly. Initialize subscribes to global setting events and to ClientWorker
 * responses. NavigateTo and an accepted login send four live requests, and each response is
 * applied by its own handler: race state, time sync, entries and estimated positions. Between
 * server syncs a heartbeat advances the local clocks by the wall time since _lastTick and ticks
 * each row. Rows are matched by their ids and reordered in place with Move calls on the
 * dispatcher. Unload detaches every handler that Initialize attached.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.Logging;
using TorteRex.RaceVision.ViewModel.EventArguments;
using TorteRex.RaceVision.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace TorteRex.RaceVision.ViewModel
{
    public class RaceViewModel : ViewModelBase
    {
        /// <summary>
        /// Built in the constructor from the synchronization context current at that moment. Entry
        /// and estimated position updates queue their work through it, so that work runs on the
        /// thread that created this view model.
        /// </summary>
        private TaskFactory _uiTaskFactory;
        /// <summary>
        /// Widths of the left-side columns. UpdateTimingColumnSetting adds together the ones whose
        /// visibility flags are on to produce LeftDetailMargin; no other code in this class reads
        /// them.
        /// </summary>
        private const int COLUMN_WIDTH_POSITION = 45;
        private const int COLUMN_WIDTH_TRANS_PACE = 80;
        private const int COLUMN_WIDTH_CAR_NUMBER = 50;
        /// <summary>
        /// Used in place of COLUMN_WIDTH_CAR_NUMBER when permanent numbers are shown. The margin
        /// calculation adds exactly one of the two widths.
        /// </summary>
        private const int COLUMN_WIDTH_PERMANENT_NUMBER = 75;
        private const int COLUMN_WIDTH_PIC = 39;
        private const int COLUMN_WIDTH_MANUFACTURER = 40;
        private const int COLUMN_WIDTH_CHASSIS_MANUFACTURER = 40;
        private const int COLUMN_WIDTH_FLAG = 60;
        private const int COLUMN_WIDTH_GP = 28;
        /// <summary>
        /// Added once at the end of every margin calculation, after all the visible left-side
        /// columns have been added.
        /// </summary>
        private const int COLUMN_WIDTH_LEFT_MARGIN = 5;
        /// <summary>
        /// Count of order positions held by the left-side columns. Every right-side OrderNumber
        /// setter rejects values up to and including this count, while the left-side order setters
        /// take any value.
        /// </summary>
        private const int COLUMN_LEFT_SIDE_COUNT = 8;

        #region General Settings

        /// <summary>
        /// Has no backing field, so a change in the global width reaches bindings only when the
        /// WindowResizeRequest handler raises this name.
        /// </summary>
        public long WindowWidth
        {
            get { return RaceVisionGlobal.WindowWidth; }
        }
        /// <summary>
        /// The three color properties below have no setter. RaceVisionGlobal_GeneralSettingChanged
        /// re-notifies them when the global settings change.
        /// </summary>
        public string PrimaryForegroundColor
        {
            get { return RaceVisionGlobal.PrimaryForegroundColor; }
        }
        public string PrimaryBackgroundColor
        {
            get { return RaceVisionGlobal.PrimaryBackgroundColor; }
        }
        public string LiveContentBackgroundColor
        {
            get { return RaceVisionGlobal.LiveContentBackgroundColor; }
        }

        #endregion

        #region Race Settings

        private bool _isPermanentNumberVisible;
        /// <summary>
        /// Set from each race state response. The setter stores the value, notifies and then
        /// recomputes the left margin, because the car number and permanent number columns have
        /// different widths.
        /// </summary>
        public bool IsPermanentNumberVisible
        {
            get { return _isPermanentNumberVisible; }
            set
            {
                // The value has to be stored before UpdateTimingColumnSetting runs, since that
                // method reads this property to choose between the two number widths.
                if (_isPermanentNumberVisible != value)
                {
                    _isPermanentNumberVisible = value;
                    NotifyPropertyChanged("IsPermanentNumberVisible");
                    UpdateTimingColumnSetting();
                }
            }
        }

        private RaceState _raceState;
        /// <summary>
        /// Set from the converted server display state in UpdateLiveRaceState. The setter does not
        /// rebuild RaceMessage; the caller runs UpdateRaceState afterwards. The tick logic, the
        /// message and the time displays all branch on the backing field.
        /// </summary>
        public RaceState RaceState
        {
            get { return _raceState; }
            set
            {
                if (_raceState != value)
                {
                    _raceState = value;
                    NotifyPropertyChanged("RaceState");
                }
            }
        }

        private bool _isLiveRaceView;
        /// <summary>
        /// Set only by UpdateRaceView from the software edition. It and IsDragRaceView are set as
        /// opposites for each edition listed there, and an unlisted edition leaves both as they
        /// were.
        /// </summary>
        public bool IsLiveRaceView
        {
            get { return _isLiveRaceView; }
            set
            {
                if (_isLiveRaceView != value)
                {
                    _isLiveRaceView = value;
                    NotifyPropertyChanged("IsLiveRaceView");
                }
            }
        }

        /// <summary>
        /// True only for the Elimination edition. That is also the edition in which rows are sorted
        /// by ManualNumber instead of Position.
        /// </summary>
        private bool _isDragRaceView;
        public bool IsDragRaceView
        {
            get { return _isDragRaceView; }
            set
            {
                if (_isDragRaceView != value)
                {
                    _isDragRaceView = value;
                    NotifyPropertyChanged("IsDragRaceView");
                }
            }
        }

        /// <summary>
        /// Guard for the heartbeat handler. A heartbeat that arrives while the previous one is
        /// still inside the handler returns at once instead of running the ticks a second time.
        /// </summary>
        private bool _heartbeatProcessing;

        /// <summary>
        /// Baseline for the clock ticks. Each tick adds DateTime.Now minus this value to a running
        /// clock, so it is moved forward after every completed heartbeat. Time syncs do not reset
        /// it, so the first tick after a sync still adds the whole interval since the previous
        /// heartbeat.
        /// </summary>
        private DateTime _lastTick;

        private bool _isRaceRunning;
        /// <summary>
        /// Set only by TickRaceInformation. It is true for the staggered start, racing, waiting for
        /// finishers and bump-up selection states, false before the start and after the finish, and
        /// left unchanged for Unknown.
        /// </summary>
        public bool IsRaceRunning
        {
            get { return _isRaceRunning; }
            set
            {
                if (_isRaceRunning != value)
                {
                    _isRaceRunning = value;
                    NotifyPropertyChanged("IsRaceRunning");
                }
            }
        }

        /// <summary>
        /// True only while waiting for drivers or drivers ready, and only while a countdown value
        /// exists. It has no change notification of its own; NotifyAllTime raises it along with the
        /// other time properties.
        /// </summary>
        public bool IsTimeUntilStartVisible
        {
            get
            {
                if (IsRaceStateShowingTimeUntilStart() && _timeUntilStart != null)
                {
                    return true;
                }

                return false;
            }
        }

        private bool _isTimerRunning;
        /// <summary>
        /// Copied from each time sync. The pre-start countdown in TickRaceInformation shrinks only
        /// while the backing field is true, so a stopped timer keeps the countdown frozen between
        /// syncs.
        /// </summary>
        public bool IsTimerRunning
        {
            get { return _isTimerRunning; }
            set
            {
                if (_isTimerRunning != value)
                {
                    _isTimerRunning = value;
                    NotifyPropertyChanged("IsTimerRunning");
                }
            }
        }

        /// <summary>
        /// Countdown to the start, where null means there is no countdown. Each time sync replaces
        /// it. Each pre-start tick with the timer running shrinks it. Any running or finished state
        /// clears it to null.
        /// </summary>
        private TimeSpan? _timeUntilStart;
        /// <summary>
        /// Formats the countdown through the DisplayHelper rounding and formatting calls. When the
        /// countdown is null, TimeSpan.Zero is formatted the same way instead of returning null.
        /// </summary>
        public string TimeUntilStartDisplay
        {
            get
            {
                if (_timeUntilStart != null)
                {
                    return DisplayHelper.ToStringSecondsDynamic(DisplayHelper.RoundDownTimeSpan(_timeUntilStart.Value, 0), 0, true, 0);
                }
                else
                {
                    return DisplayHelper.ToStringSecondsDynamic(DisplayHelper.RoundDownTimeSpan(TimeSpan.Zero, 0), 0, true, 0);
                }
            }
        }

        /// <summary>
        /// Total race duration taken from the last time sync. UpdateLiveRaceTimeSync is the only
        /// writer, and ticks never change it.
        /// </summary>
        private TimeSpan _raceLength;
        /// <summary>
        /// Race length minus elapsed time. For example, a 15:00 length with 9:20 elapsed passes
        /// 5:40 to the helpers. Once elapsed time passes the length, the negative difference is
        /// passed on unchanged. Unlike the elapsed display, this one is not gated on the race
        /// state.
        /// </summary>
        public string TimeLeftDisplay
        {
            get
            {
                return DisplayHelper.ToStringSecondsDynamic(DisplayHelper.RoundDownTimeSpan(_raceLength.Subtract(_timeElapsed), 0), 0, true, 0);
            }
        }
        /// <summary>
        /// Read-only view of the synced length. It raises no change notification.
        /// </summary>
        public TimeSpan RaceLength
        {
            get { return _raceLength; }
        }

        /// <summary>
        /// Race clock. Each time sync replaces it, and between syncs every racing tick that is not
        /// under caution advances it.
        /// </summary>
        private TimeSpan _timeElapsed;
        /// <summary>
        /// Uses the round-up helper, while the countdown and time-left displays use round-down.
        /// With no race loaded it formats zero rather than any leftover elapsed value; Unknown
        /// still shows the stored value.
        /// </summary>
        public string TimeElapsedDisplay
        {
            get
            {
                if (_raceState != RaceState.NoRaceLoaded)
                {
                    return DisplayHelper.ToStringSecondsDynamic(DisplayHelper.RoundUpTimeSpan(_timeElapsed, 0), 0, true, 0);
                }
                else
                {
                    return DisplayHelper.ToStringSecondsDynamic(DisplayHelper.RoundUpTimeSpan(TimeSpan.Zero, 0), 0, true, 0);
                }
            }
        }

        /// <summary>
        /// Copied from each time sync. This class only stores and notifies it and does not branch
        /// on it.
        /// </summary>
        private LengthType _lengthType;
        public LengthType LengthType
        {
            get { return _lengthType; }
            set
            {
                if (_lengthType != value)
                {
                    _lengthType = value;
                    NotifyPropertyChanged("LengthType");
                }
            }
        }

        /// <summary>
        /// Copied from each time sync only. Ticks do not change it, so it moves only when the
        /// server sends a new value.
        /// </summary>
        private long _lapsLeft;
        public long LapsLeft
        {
            get { return _lapsLeft; }
            set
            {
                if (_lapsLeft != value)
                {
                    _lapsLeft = value;
                    NotifyPropertyChanged("LapsLeft");
                }
            }
        }

        /// <summary>
        /// The setter notifies but does not rebuild RaceMessage. UpdateLiveRaceTimeSync runs
        /// UpdateRaceState right after assigning it, and Initialize writes the backing field
        /// directly.
        /// </summary>
        private FlagType _flagType;
        public FlagType FlagType
        {
            get { return _flagType; }
            set
            {
                if (_flagType != value)
                {
                    _flagType = value;
                    NotifyPropertyChanged("FlagType");
                }
            }
        }

        /// <summary>
        /// While this is true, ticks move wall time into _cautionElapsed instead of _timeElapsed,
        /// so the race clock stands still for the length of the caution.
        /// </summary>
        private bool _isInCaution;
        public bool IsInCaution
        {
            get { return _isInCaution; }
            set
            {
                if (_isInCaution != value)
                {
                    _isInCaution = value;
                    NotifyPropertyChanged("IsInCaution");
                }
            }
        }

        /// <summary>
        /// Caution clock. Each time sync replaces it, and racing ticks under caution advance it.
        /// </summary>
        private TimeSpan _cautionElapsed;
        /// <summary>
        /// Returns null rather than a formatted zero when no race is loaded or the caution time is
        /// exactly zero, so the text is absent outside a caution. Unlike the other time displays,
        /// the value is formatted without a rounding step.
        /// </summary>
        public string CautionElapsedDisplay
        {
            get
            {
                if (_raceState != RaceState.NoRaceLoaded)
                {
                    return _cautionElapsed == TimeSpan.Zero ? null : DisplayHelper.ToStringSecondsDynamic(_cautionElapsed, 0, true, 0);
                }
                else
                {
                    return null;
                }
            }
        }

        private bool _isClockPausedUnderCaution;

        /// <summary>
        /// UpdateLiveRaceState compares this with the incoming round display before overwriting it.
        /// A difference there replaces both row collections with empty ones.
        /// </summary>
        private string _roundName;
        public string RoundName
        {
            get { return _roundName; }
            set
            {
                if (_roundName != value)
                {
                    _roundName = value;
                    NotifyPropertyChanged("RoundName");
                }
            }
        }

        /// <summary>
        /// Id of the race for which the prior-race entries were last requested. It starts at 0, so
        /// the first state response sends a request unless its race id is also 0.
        /// </summary>
        private long _raceLID;

        private string _raceName;
        /// <summary>
        /// Takes part in the same new-race test as RoundName. A different name alone is enough to
        /// discard the current rows.
        /// </summary>
        public string RaceName
        {
            get { return _raceName; }
            set
            {
                if (_raceName != value)
                {
                    _raceName = value;
                    NotifyPropertyChanged("RaceName");
                }
            }
        }

        /// <summary>
        /// Held as text, assigned from the response's numeric order number through ToString.
        /// </summary>
        private string _raceOrderNumber;
        public string RaceOrderNumber
        {
            get { return _raceOrderNumber; }
            set
            {
                if (_raceOrderNumber != value)
                {
                    _raceOrderNumber = value;
                    NotifyPropertyChanged("RaceOrderNumber");
                }
            }
        }

        /// <summary>
        /// Set from every race state response together with the class color and class information.
        /// </summary>
        private string _raceClassName;
        public string RaceClassName
        {
            get { return _raceClassName; }
            set
            {
                if (_raceClassName != value)
                {
                    _raceClassName = value;
                    NotifyPropertyChanged("RaceClassName");
                }
            }
        }

        private string _raceClassColor;
        public string RaceClassColor
        {
            // Falls back to a fixed color only when the stored value is null. An empty string is
            // returned as it is, unlike EstimatedPositionRaceClassColor, which also treats blank
            // text as missing.
            get { return _raceClassColor ?? "#01B2F0"; }
            set
            {
                if (_raceClassColor != value)
                {
                    _raceClassColor = value;
                    NotifyPropertyChanged("RaceClassColor");
                }
            }
        }

        private string _raceClassInformation;
        public string RaceClassInformation
        {
            get { return _raceClassInformation; }
            set
            {
                if (_raceClassInformation != value)
                {
                    _raceClassInformation = value;
                    NotifyPropertyChanged("RaceClassInformation");
                }
            }
        }

        /// <summary>
        /// Written only by UpdateRaceState. For a state and flag pair that selects no text, the
        /// previous message stays.
        /// </summary>
        private string _raceMessage;
        public string RaceMessage
        {
            get { return _raceMessage; }
            set
            {
                if (_raceMessage != value)
                {
                    _raceMessage = value;
                    NotifyPropertyChanged("RaceMessage");
                }
            }
        }

        /// <summary>
        /// Derived from TopQualifierDisplay: null, empty or whitespace hides it. It has no field,
        /// so the TopQualifierDisplay setter raises its notification.
        /// </summary>
        public bool IsTopQualifierVisible
        {
            get
            {
                if (string.IsNullOrWhiteSpace(TopQualifierDisplay))
                {
                    return false;
                }

                return true;
            }
        }

        private string _topQualifierDisplay;
        public string TopQualifierDisplay
        {
            get { return _topQualifierDisplay; }
            set
            {
                if (_topQualifierDisplay != value)
                {
                    _topQualifierDisplay = value;
                    NotifyPropertyChanged("TopQualifierDisplay");
                    // A second notification is raised because IsTopQualifierVisible is computed
                    // from this value and cannot notify on its own.
                    NotifyPropertyChanged("IsTopQualifierVisible");
                }
            }
        }

        #endregion

        #region Race Entry Live View Models

        /// <summary>
        /// One row view model per race entry, matched to server data by RaceEntryLID. Initialize
        /// assigns the field, and a race change replaces it through the property. Sorting and tick
        /// code use the field, while the queued entry update reads the property when it runs.
        /// </summary>
        private ObservableCollection<RaceEntryLiveViewModel> _raceEntryLiveViewModels;
        /// <summary>
        /// Compared by reference, so the setter notifies only when a different collection instance
        /// is assigned. Changes inside the collection reach the view through ObservableCollection's
        /// own events.
        /// </summary>
        public ObservableCollection<RaceEntryLiveViewModel> RaceEntryLiveViewModels
        {
            get { return _raceEntryLiveViewModels; }
            set
            {
                if (!ReferenceEquals(_raceEntryLiveViewModels, value))
                {
                    _raceEntryLiveViewModels = value;
                    NotifyPropertyChanged("RaceEntryLiveViewModels");
                }
            }
        }

        /// <summary>
        /// Sum of the widths of the visible left-side columns plus the fixed margin. Each
        /// UpdateTimingColumnSetting call rebuilds it from zero.
        /// </summary>
        private int _leftDetailMargin;
        /// <summary>
        /// Raises no change notification. After recomputing the value, UpdateTimingColumnSetting
        /// calls UpdateLeftDetailMargin on each row instead.
        /// </summary>
        public int LeftDetailMargin
        {
            get { return _leftDetailMargin; }
        }

        #endregion

        #region Race Display Zoom

        /// <summary>
        /// Written only by UpdateDisplayZoom, which always gives X and Y the same value.
        /// </summary>
        private float _scaleX;
        public float ScaleX
        {
            get { return _scaleX; }
            set
            {
                if (_scaleX != value)
                {
                    _scaleX = value;
                    NotifyPropertyChanged("ScaleX");
                }
            }
        }

        /// <summary>
        /// Kept equal to ScaleX; a zoom change never produces a non-uniform scale.
        /// </summary>
        private float _scaleY;
        public float ScaleY
        {
            get { return _scaleY; }
            set
            {
                if (_scaleY != value)
                {
                    _scaleY = value;
                    NotifyPropertyChanged("ScaleY");
                }
            }
        }

        #endregion

        #region Tower Settings

        /// <summary>
        /// The tower settings below are read from RaceVisionGlobal on every access and have no
        /// setters. RaceVisionGlobal_LiveSettingChange re-notifies all of them.
        /// </summary>
        public DragLaneType DragLaneType
        {
            get { return RaceVisionGlobal.DragLaneType; }
        }
        public DriverDisplayType DriverDisplayType
        {
            get { return RaceVisionGlobal.DriverDisplayType; }
        }
        public MeasurementUnitType MeasurementUnitType
        {
            get { return RaceVisionGlobal.MeasurementUnitType; }
        }

        /// <summary>
        /// Twenty sector names follow, each read straight from its own RaceVisionGlobal entry, and
        /// the twenty segment names further down use the same pattern.
        /// </summary>
        public string Sector1Name
        {
            get { return RaceVisionGlobal.Sector1Name; }
        }
        public string Sector2Name
        {
            get { return RaceVisionGlobal.Sector2Name; }
        }
        public string Sector3Name
        {
            get { return RaceVisionGlobal.Sector3Name; }
        }
        public string Sector4Name
        {
            get { return RaceVisionGlobal.Sector4Name; }
        }
        public string Sector5Name
        {
            get { return RaceVisionGlobal.Sector5Name; }
        }
        public string Sector6Name
        {
            get { return RaceVisionGlobal.Sector6Name; }
        }
        public string Sector7Name
        {
            get { return RaceVisionGlobal.Sector7Name; }
        }
        public string Sector8Name
        {
            get { return RaceVisionGlobal.Sector8Name; }
        }
        public string Sector9Name
        {
            get { return RaceVisionGlobal.Sector9Name; }
        }
        public string Sector10Name
        {
            get { return RaceVisionGlobal.Sector10Name; }
        }
        public string Sector11Name
        {
            get { return RaceVisionGlobal.Sector11Name; }
        }
        public string Sector12Name
        {
            get { return RaceVisionGlobal.Sector12Name; }
        }
        public string Sector13Name
        {
            get { return RaceVisionGlobal.Sector13Name; }
        }
        public string Sector14Name
        {
            get { return RaceVisionGlobal.Sector14Name; }
        }
        public string Sector15Name
        {
            get { return RaceVisionGlobal.Sector15Name; }
        }
        public string Sector16Name
        {
            get { return RaceVisionGlobal.Sector16Name; }
        }
        public string Sector17Name
        {
            get { return RaceVisionGlobal.Sector17Name; }
        }
        public string Sector18Name
        {
            get { return RaceVisionGlobal.Sector18Name; }
        }
        public string Sector19Name
        {
            get { return RaceVisionGlobal.Sector19Name; }
        }
        public string Sector20Name
        {
            get { return RaceVisionGlobal.Sector20Name; }
        }

        /// <summary>
        /// Segment names are notified in the same live-setting handler as the sector names, so both
        /// sets are always refreshed together.
        /// </summary>
        public string Segment1Name
        {
            get { return RaceVisionGlobal.Segment1Name; }
        }
        public string Segment2Name
        {
            get { return RaceVisionGlobal.Segment2Name; }
        }
        public string Segment3Name
        {
            get { return RaceVisionGlobal.Segment3Name; }
        }
        public string Segment4Name
        {
            get { return RaceVisionGlobal.Segment4Name; }
        }
        public string Segment5Name
        {
            get { return RaceVisionGlobal.Segment5Name; }
        }
        public string Segment6Name
        {
            get { return RaceVisionGlobal.Segment6Name; }
        }
        public string Segment7Name
        {
            get { return RaceVisionGlobal.Segment7Name; }
        }
        public string Segment8Name
        {
            get { return RaceVisionGlobal.Segment8Name; }
        }
        public string Segment9Name
        {
            get { return RaceVisionGlobal.Segment9Name; }
        }
        public string Segment10Name
        {
            get { return RaceVisionGlobal.Segment10Name; }
        }
        public string Segment11Name
        {
            get { return RaceVisionGlobal.Segment11Name; }
        }
        public string Segment12Name
        {
            get { return RaceVisionGlobal.Segment12Name; }
        }
        public string Segment13Name
        {
            get { return RaceVisionGlobal.Segment13Name; }
        }
        public string Segment14Name
        {
            get { return RaceVisionGlobal.Segment14Name; }
        }
        public string Segment15Name
        {
            get { return RaceVisionGlobal.Segment15Name; }
        }
        public string Segment16Name
        {
            get { return RaceVisionGlobal.Segment16Name; }
        }
        public string Segment17Name
        {
            get { return RaceVisionGlobal.Segment17Name; }
        }
        public string Segment18Name
        {
            get { return RaceVisionGlobal.Segment18Name; }
        }
        public string Segment19Name
        {
            get { return RaceVisionGlobal.Segment19Name; }
        }
        public string Segment20Name
        {
            get { return RaceVisionGlobal.Segment20Name; }
        }

        #endregion

        #region Column Settings

        /// <summary>
        /// The column settings write straight into RaceVisionGlobal, so a change made here is seen
        /// by every other reader of that global. Like the other left-side order numbers, this one
        /// accepts any value, including one of 8 or below.
        /// </summary>
        public long PositionOrderNumber
        {
            get { return RaceVisionGlobal.PositionOrderNumber; }
            set
            {
                if (RaceVisionGlobal.PositionOrderNumber != value)
                {
                    RaceVisionGlobal.PositionOrderNumber = value;
                    NotifyPropertyChanged("PositionOrderNumber");
                }
            }
        }

        /// <summary>
        /// A change notifies only this name. LeftDetailMargin, which depends on this flag, is
        /// recomputed only when UpdateTimingColumnSetting runs, for example on a
        /// TimingColumnSettingChanged event or a permanent number change.
        /// </summary>
        public bool TransPaceVisible
        {
            get { return RaceVisionGlobal.TransPaceVisible; }
            set
            {
                if (RaceVisionGlobal.TransPaceVisible != value)
                {
                    RaceVisionGlobal.TransPaceVisible = value;
                    NotifyPropertyChanged("TransPaceVisible");
                }
            }
        }
        public long TransPaceOrderNumber
        {
            get { return RaceVisionGlobal.TransPaceOrderNumber; }
            set
            {
                if (RaceVisionGlobal.TransPaceOrderNumber != value)
                {
                    RaceVisionGlobal.TransPaceOrderNumber = value;
                    NotifyPropertyChanged("TransPaceOrderNumber");
                }
            }
        }

        /// <summary>
        /// Left-side order number with no range check. It is re-notified by
        /// UpdateTimingColumnSetting together with all the other column properties.
        /// </summary>
        public long CarNumberOrderNumber
        {
            get { return RaceVisionGlobal.CarNumberOrderNumber; }
            set
            {
                if (RaceVisionGlobal.CarNumberOrderNumber != value)
                {
                    RaceVisionGlobal.CarNumberOrderNumber = value;
                    NotifyPropertyChanged("CarNumberOrderNumber");
                }
            }
        }

        /// <summary>
        /// Pairs with CarNumberOrderNumber. Which of the two number columns counts toward the
        /// margin is decided by IsPermanentNumberVisible, not by these order numbers.
        /// </summary>
        public long PermanentCarNumberOrderNumber
        {
            get { return RaceVisionGlobal.PermanentCarNumberOrderNumber; }
            set
            {
                if (RaceVisionGlobal.PermanentCarNumberOrderNumber != value)
                {
                    RaceVisionGlobal.PermanentCarNumberOrderNumber = value;
                    NotifyPropertyChanged("PermanentCarNumberOrderNumber");
                }
            }
        }

        /// <summary>
        /// Adds COLUMN_WIDTH_PIC to the margin the next time UpdateTimingColumnSetting runs.
        /// </summary>
        public bool DriverPictureVisible
        {
            get { return RaceVisionGlobal.DriverPictureVisible; }
            set
            {
                if (RaceVisionGlobal.DriverPictureVisible != value)
                {
                    RaceVisionGlobal.DriverPictureVisible = value;
                    NotifyPropertyChanged("DriverPictureVisible");
                }
            }
        }
        public long DriverPictureOrderNumber
        {
            get { return RaceVisionGlobal.DriverPictureOrderNumber; }
            set
            {
                if (RaceVisionGlobal.DriverPictureOrderNumber != value)
                {
                    RaceVisionGlobal.DriverPictureOrderNumber = value;
                    NotifyPropertyChanged("DriverPictureOrderNumber");
                }
            }
        }

        /// <summary>
        /// The getter combines the plan check with the stored flag, so it reads false on plans
        /// without manufacturers even when the stored setting is true. The setter compares and
        /// writes the stored flag, not the gated value.
        /// </summary>
        public bool ManufacturerVisible
        {
            get
            {
                if (!PlanTypeHelper.IsManufacturersAvailable())
                {
                    return false;
                }

                return RaceVisionGlobal.ManufacturerVisible;
            }
            set
            {
                // Because this comparison uses the stored flag, writing true on a plan without
                // manufacturers still stores and notifies, while the getter keeps returning false.
                if (RaceVisionGlobal.ManufacturerVisible != value)
                {
                    RaceVisionGlobal.ManufacturerVisible = value;
                    NotifyPropertyChanged("ManufacturerVisible");
                }
            }
        }

        public long ManufacturerOrderNumber
        {
            get { return RaceVisionGlobal.ManufacturerOrderNumber; }
            set
            {
                if (RaceVisionGlobal.ManufacturerOrderNumber != value)
                {
                    RaceVisionGlobal.ManufacturerOrderNumber = value;
                    NotifyPropertyChanged("ManufacturerOrderNumber");
                }
            }
        }

        /// <summary>
        /// Same gating as ManufacturerVisible, using the chassis manufacturer plan check. The
        /// margin calculation reads this gated getter.
        /// </summary>
        public bool ChassisManufacturerVisible
        {
            get
            {
                if (!PlanTypeHelper.IsChassisManufacturersAvailable())
                {
                    return false;
                }

                return RaceVisionGlobal.ChassisManufacturerVisible;
            }
            set
            {
                if (RaceVisionGlobal.ChassisManufacturerVisible != value)
                {
                    RaceVisionGlobal.ChassisManufacturerVisible = value;
                    NotifyPropertyChanged("ChassisManufacturerVisible");
                }
            }
        }

        public long ChassisManufacturerOrderNumber
        {
            get { return RaceVisionGlobal.ChassisManufacturerOrderNumber; }
            set
            {
                if (RaceVisionGlobal.ChassisManufacturerOrderNumber != value)
                {
                    RaceVisionGlobal.ChassisManufacturerOrderNumber = value;
                    NotifyPropertyChanged("ChassisManufacturerOrderNumber");
                }
            }
        }

        /// <summary>
        /// Adds COLUMN_WIDTH_FLAG to the margin when it is true and the margin is recomputed.
        /// </summary>
        public bool CountryFlagVisible
        {
            get { return RaceVisionGlobal.CountryFlagVisible; }
            set
            {
                if (RaceVisionGlobal.CountryFlagVisible != value)
                {
                    RaceVisionGlobal.CountryFlagVisible = value;
                    NotifyPropertyChanged("CountryFlagVisible");
                }
            }
        }
        public long CountryFlagOrderNumber
        {
            get { return RaceVisionGlobal.CountryFlagOrderNumber; }
            set
            {
                if (RaceVisionGlobal.CountryFlagOrderNumber != value)
                {
                    RaceVisionGlobal.CountryFlagOrderNumber = value;
                    NotifyPropertyChanged("CountryFlagOrderNumber");
                }
            }
        }

        /// <summary>
        /// Adds COLUMN_WIDTH_GP to the margin. It is the last left-side column before the fixed
        /// margin is added.
        /// </summary>
        public bool GroupingsVisible
        {
            get { return RaceVisionGlobal.GroupingsVisible; }
            set
            {
                if (RaceVisionGlobal.GroupingsVisible != value)
                {
                    RaceVisionGlobal.GroupingsVisible = value;
                    NotifyPropertyChanged("GroupingsVisible");
                }
            }
        }
        public long GroupingsOrderNumber
        {
            get { return RaceVisionGlobal.GroupingsOrderNumber; }
            set
            {
                if (RaceVisionGlobal.GroupingsOrderNumber != value)
                {
                    RaceVisionGlobal.GroupingsOrderNumber = value;
                    NotifyPropertyChanged("GroupingsOrderNumber");
                }
            }
        }

        /// <summary>
        /// Right-side columns start here. None of the flags from here down affect LeftDetailMargin.
        /// </summary>
        public bool DriverNameVisible
        {
            get { return RaceVisionGlobal.DriverNameVisible; }
            set
            {
                if (RaceVisionGlobal.DriverNameVisible != value)
                {
                    RaceVisionGlobal.DriverNameVisible = value;
                    NotifyPropertyChanged("DriverNameVisible");
                }
            }
        }
        public long DriverNameOrderNumber
        {
            get
            {
                return RaceVisionGlobal.DriverNameOrderNumber;
            }
            set
            {
                // Unchanged values are filtered first, so setting the value already stored raises
                // nothing. For example, with 12 stored, setting 8 is dropped and setting 9 is
                // stored and notified.
                if (RaceVisionGlobal.DriverNameOrderNumber != value)
                {
                    // Order numbers 1 to COLUMN_LEFT_SIDE_COUNT (8) belong to the fixed left-side
                    // columns. Right-side columns only accept positions after them. A rejected
                    // value is dropped silently and raises no notification.
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.DriverNameOrderNumber = value;
                        NotifyPropertyChanged("DriverNameOrderNumber");
                    }
                }
            }
        }

        public bool LapsVisible
        {
            get { return RaceVisionGlobal.LapsVisible; }
            set
            {
                if (RaceVisionGlobal.LapsVisible != value)
                {
                    RaceVisionGlobal.LapsVisible = value;
                    NotifyPropertyChanged("LapsVisible");
                }
            }
        }

        /// <summary>
        /// Same range rule as DriverNameOrderNumber: 9 and above are stored and notified, and 8 and
        /// below are dropped.
        /// </summary>
        public long LapsOrderNumber
        {
            get
            {
                return RaceVisionGlobal.LapsOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.LapsOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.LapsOrderNumber = value;
                        NotifyPropertyChanged("LapsOrderNumber");
                    }
                }
            }
        }

        public bool LapTimeVisible
        {
            get { return RaceVisionGlobal.LapTimeVisible; }
            set
            {
                if (RaceVisionGlobal.LapTimeVisible != value)
                {
                    RaceVisionGlobal.LapTimeVisible = value;
                    NotifyPropertyChanged("LapTimeVisible");
                }
            }
        }

        /// <summary>
        /// The same two-step filter applies: an unchanged value or one of 8 or below leaves the
        /// global untouched.
        /// </summary>
        public long LapTimeOrderNumber
        {
            get
            {
                return RaceVisionGlobal.LapTimeOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.LapTimeOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.LapTimeOrderNumber = value;
                        NotifyPropertyChanged("LapTimeOrderNumber");
                    }
                }
            }
        }

        public bool SpeedVisible
        {
            get { return RaceVisionGlobal.SpeedVisible; }
            set
            {
                if (RaceVisionGlobal.SpeedVisible != value)
                {
                    RaceVisionGlobal.SpeedVisible = value;
                    NotifyPropertyChanged("SpeedVisible");
                }
            }
        }

        public long SpeedOrderNumber
        {
            get
            {
                return RaceVisionGlobal.SpeedOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.SpeedOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.SpeedOrderNumber = value;
                        NotifyPropertyChanged("SpeedOrderNumber");
                    }
                }
            }
        }

        public bool RaceLineVisible
        {
            get { return RaceVisionGlobal.RaceLineVisible; }
            set
            {
                if (RaceVisionGlobal.RaceLineVisible != value)
                {
                    RaceVisionGlobal.RaceLineVisible = value;
                    NotifyPropertyChanged("RaceLineVisible");
                }
            }
        }

        public long RaceLineOrderNumber
        {
            get
            {
                return RaceVisionGlobal.RaceLineOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.RaceLineOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.RaceLineOrderNumber = value;
                        NotifyPropertyChanged("RaceLineOrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// Sector visibility flags 1 to 20 all read and write their own RaceVisionGlobal entry and
        /// are re-notified together by UpdateTimingColumnSetting.
        /// </summary>
        public bool Sector1Visible
        {
            get { return RaceVisionGlobal.Sector1Visible; }
            set
            {
                if (RaceVisionGlobal.Sector1Visible != value)
                {
                    RaceVisionGlobal.Sector1Visible = value;
                    NotifyPropertyChanged("Sector1Visible");
                }
            }
        }

        /// <summary>
        /// Each sector and segment order setter repeats this pattern: skip when unchanged, drop
        /// values of 8 or below, otherwise write the global and notify. No uniqueness check is
        /// made, so two columns can hold the same position.
        /// </summary>
        public long Sector1OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector1OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector1OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector1OrderNumber = value;
                        NotifyPropertyChanged("Sector1OrderNumber");
                    }
                }
            }
        }

        public bool Sector2Visible
        {
            get { return RaceVisionGlobal.Sector2Visible; }
            set
            {
                if (RaceVisionGlobal.Sector2Visible != value)
                {
                    RaceVisionGlobal.Sector2Visible = value;
                    NotifyPropertyChanged("Sector2Visible");
                }
            }
        }

        public long Sector2OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector2OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector2OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector2OrderNumber = value;
                        NotifyPropertyChanged("Sector2OrderNumber");
                    }
                }
            }
        }

        public bool Sector3Visible
        {
            get { return RaceVisionGlobal.Sector3Visible; }
            set
            {
                if (RaceVisionGlobal.Sector3Visible != value)
                {
                    RaceVisionGlobal.Sector3Visible = value;
                    NotifyPropertyChanged("Sector3Visible");
                }
            }
        }

        public long Sector3OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector3OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector3OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector3OrderNumber = value;
                        NotifyPropertyChanged("Sector3OrderNumber");
                    }
                }
            }
        }

        public bool Sector4Visible
        {
            get { return RaceVisionGlobal.Sector4Visible; }
            set
            {
                if (RaceVisionGlobal.Sector4Visible != value)
                {
                    RaceVisionGlobal.Sector4Visible = value;
                    NotifyPropertyChanged("Sector4Visible");
                }
            }
        }

        public long Sector4OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector4OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector4OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector4OrderNumber = value;
                        NotifyPropertyChanged("Sector4OrderNumber");
                    }
                }
            }
        }

        public bool Sector5Visible
        {
            get { return RaceVisionGlobal.Sector5Visible; }
            set
            {
                if (RaceVisionGlobal.Sector5Visible != value)
                {
                    RaceVisionGlobal.Sector5Visible = value;
                    NotifyPropertyChanged("Sector5Visible");
                }
            }
        }

        public long Sector5OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector5OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector5OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector5OrderNumber = value;
                        NotifyPropertyChanged("Sector5OrderNumber");
                    }
                }
            }
        }

        public bool Sector6Visible
        {
            get { return RaceVisionGlobal.Sector6Visible; }
            set
            {
                if (RaceVisionGlobal.Sector6Visible != value)
                {
                    RaceVisionGlobal.Sector6Visible = value;
                    NotifyPropertyChanged("Sector6Visible");
                }
            }
        }

        public long Sector6OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector6OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector6OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector6OrderNumber = value;
                        NotifyPropertyChanged("Sector6OrderNumber");
                    }
                }
            }
        }

        public bool Sector7Visible
        {
            get { return RaceVisionGlobal.Sector7Visible; }
            set
            {
                if (RaceVisionGlobal.Sector7Visible != value)
                {
                    RaceVisionGlobal.Sector7Visible = value;
                    NotifyPropertyChanged("Sector7Visible");
                }
            }
        }

        public long Sector7OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector7OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector7OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector7OrderNumber = value;
                        NotifyPropertyChanged("Sector7OrderNumber");
                    }
                }
            }
        }

        public bool Sector8Visible
        {
            get { return RaceVisionGlobal.Sector8Visible; }
            set
            {
                if (RaceVisionGlobal.Sector8Visible != value)
                {
                    RaceVisionGlobal.Sector8Visible = value;
                    NotifyPropertyChanged("Sector8Visible");
                }
            }
        }

        public long Sector8OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector8OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector8OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector8OrderNumber = value;
                        NotifyPropertyChanged("Sector8OrderNumber");
                    }
                }
            }
        }

        public bool Sector9Visible
        {
            get { return RaceVisionGlobal.Sector9Visible; }
            set
            {
                if (RaceVisionGlobal.Sector9Visible != value)
                {
                    RaceVisionGlobal.Sector9Visible = value;
                    NotifyPropertyChanged("Sector9Visible");
                }
            }
        }

        public long Sector9OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector9OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector9OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector9OrderNumber = value;
                        NotifyPropertyChanged("Sector9OrderNumber");
                    }
                }
            }
        }

        public bool Sector10Visible
        {
            get { return RaceVisionGlobal.Sector10Visible; }
            set
            {
                if (RaceVisionGlobal.Sector10Visible != value)
                {
                    RaceVisionGlobal.Sector10Visible = value;
                    NotifyPropertyChanged("Sector10Visible");
                }
            }
        }

        public long Sector10OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector10OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector10OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector10OrderNumber = value;
                        NotifyPropertyChanged("Sector10OrderNumber");
                    }
                }
            }
        }

        public bool Sector11Visible
        {
            get { return RaceVisionGlobal.Sector11Visible; }
            set
            {
                if (RaceVisionGlobal.Sector11Visible != value)
                {
                    RaceVisionGlobal.Sector11Visible = value;
                    NotifyPropertyChanged("Sector11Visible");
                }
            }
        }

        public long Sector11OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector11OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector11OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector11OrderNumber = value;
                        NotifyPropertyChanged("Sector11OrderNumber");
                    }
                }
            }
        }

        public bool Sector12Visible
        {
            get { return RaceVisionGlobal.Sector12Visible; }
            set
            {
                if (RaceVisionGlobal.Sector12Visible != value)
                {
                    RaceVisionGlobal.Sector12Visible = value;
                    NotifyPropertyChanged("Sector12Visible");
                }
            }
        }

        public long Sector12OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector12OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector12OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector12OrderNumber = value;
                        NotifyPropertyChanged("Sector12OrderNumber");
                    }
                }
            }
        }

        public bool Sector13Visible
        {
            get { return RaceVisionGlobal.Sector13Visible; }
            set
            {
                if (RaceVisionGlobal.Sector13Visible != value)
                {
                    RaceVisionGlobal.Sector13Visible = value;
                    NotifyPropertyChanged("Sector13Visible");
                }
            }
        }

        public long Sector13OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector13OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector13OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector13OrderNumber = value;
                        NotifyPropertyChanged("Sector13OrderNumber");
                    }
                }
            }
        }

        public bool Sector14Visible
        {
            get { return RaceVisionGlobal.Sector14Visible; }
            set
            {
                if (RaceVisionGlobal.Sector14Visible != value)
                {
                    RaceVisionGlobal.Sector14Visible = value;
                    NotifyPropertyChanged("Sector14Visible");
                }
            }
        }

        public long Sector14OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector14OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector14OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector14OrderNumber = value;
                        NotifyPropertyChanged("Sector14OrderNumber");
                    }
                }
            }
        }

        public bool Sector15Visible
        {
            get { return RaceVisionGlobal.Sector15Visible; }
            set
            {
                if (RaceVisionGlobal.Sector15Visible != value)
                {
                    RaceVisionGlobal.Sector15Visible = value;
                    NotifyPropertyChanged("Sector15Visible");
                }
            }
        }

        public long Sector15OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector15OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector15OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector15OrderNumber = value;
                        NotifyPropertyChanged("Sector15OrderNumber");
                    }
                }
            }
        }

        public bool Sector16Visible
        {
            get { return RaceVisionGlobal.Sector16Visible; }
            set
            {
                if (RaceVisionGlobal.Sector16Visible != value)
                {
                    RaceVisionGlobal.Sector16Visible = value;
                    NotifyPropertyChanged("Sector16Visible");
                }
            }
        }

        public long Sector16OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector16OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector16OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector16OrderNumber = value;
                        NotifyPropertyChanged("Sector16OrderNumber");
                    }
                }
            }
        }

        public bool Sector17Visible
        {
            get { return RaceVisionGlobal.Sector17Visible; }
            set
            {
                if (RaceVisionGlobal.Sector17Visible != value)
                {
                    RaceVisionGlobal.Sector17Visible = value;
                    NotifyPropertyChanged("Sector17Visible");
                }
            }
        }

        public long Sector17OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector17OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector17OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector17OrderNumber = value;
                        NotifyPropertyChanged("Sector17OrderNumber");
                    }
                }
            }
        }

        public bool Sector18Visible
        {
            get { return RaceVisionGlobal.Sector18Visible; }
            set
            {
                if (RaceVisionGlobal.Sector18Visible != value)
                {
                    RaceVisionGlobal.Sector18Visible = value;
                    NotifyPropertyChanged("Sector18Visible");
                }
            }
        }

        public long Sector18OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector18OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector18OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector18OrderNumber = value;
                        NotifyPropertyChanged("Sector18OrderNumber");
                    }
                }
            }
        }

        public bool Sector19Visible
        {
            get { return RaceVisionGlobal.Sector19Visible; }
            set
            {
                if (RaceVisionGlobal.Sector19Visible != value)
                {
                    RaceVisionGlobal.Sector19Visible = value;
                    NotifyPropertyChanged("Sector19Visible");
                }
            }
        }

        public long Sector19OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector19OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector19OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector19OrderNumber = value;
                        NotifyPropertyChanged("Sector19OrderNumber");
                    }
                }
            }
        }

        public bool Sector20Visible
        {
            get { return RaceVisionGlobal.Sector20Visible; }
            set
            {
                if (RaceVisionGlobal.Sector20Visible != value)
                {
                    RaceVisionGlobal.Sector20Visible = value;
                    NotifyPropertyChanged("Sector20Visible");
                }
            }
        }

        public long Sector20OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Sector20OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Sector20OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Sector20OrderNumber = value;
                        NotifyPropertyChanged("Sector20OrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// Segments 1 to 20 mirror the sector properties, each backed by its own RaceVisionGlobal
        /// entry.
        /// </summary>
        public bool Segment1Visible
        {
            get { return RaceVisionGlobal.Segment1Visible; }
            set
            {
                if (RaceVisionGlobal.Segment1Visible != value)
                {
                    RaceVisionGlobal.Segment1Visible = value;
                    NotifyPropertyChanged("Segment1Visible");
                }
            }
        }

        /// <summary>
        /// Uses the same above-8 range rule as the sector order setters.
        /// </summary>
        public long Segment1OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment1OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment1OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment1OrderNumber = value;
                        NotifyPropertyChanged("Segment1OrderNumber");
                    }
                }
            }
        }

        public bool Segment2Visible
        {
            get { return RaceVisionGlobal.Segment2Visible; }
            set
            {
                if (RaceVisionGlobal.Segment2Visible != value)
                {
                    RaceVisionGlobal.Segment2Visible = value;
                    NotifyPropertyChanged("Segment2Visible");
                }
            }
        }

        public long Segment2OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment2OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment2OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment2OrderNumber = value;
                        NotifyPropertyChanged("Segment2OrderNumber");
                    }
                }
            }
        }

        public bool Segment3Visible
        {
            get { return RaceVisionGlobal.Segment3Visible; }
            set
            {
                if (RaceVisionGlobal.Segment3Visible != value)
                {
                    RaceVisionGlobal.Segment3Visible = value;
                    NotifyPropertyChanged("Segment3Visible");
                }
            }
        }

        public long Segment3OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment3OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment3OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment3OrderNumber = value;
                        NotifyPropertyChanged("Segment3OrderNumber");
                    }
                }
            }
        }

        public bool Segment4Visible
        {
            get { return RaceVisionGlobal.Segment4Visible; }
            set
            {
                if (RaceVisionGlobal.Segment4Visible != value)
                {
                    RaceVisionGlobal.Segment4Visible = value;
                    NotifyPropertyChanged("Segment4Visible");
                }
            }
        }

        public long Segment4OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment4OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment4OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment4OrderNumber = value;
                        NotifyPropertyChanged("Segment4OrderNumber");
                    }
                }
            }
        }

        public bool Segment5Visible
        {
            get { return RaceVisionGlobal.Segment5Visible; }
            set
            {
                if (RaceVisionGlobal.Segment5Visible != value)
                {
                    RaceVisionGlobal.Segment5Visible = value;
                    NotifyPropertyChanged("Segment5Visible");
                }
            }
        }

        public long Segment5OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment5OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment5OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment5OrderNumber = value;
                        NotifyPropertyChanged("Segment5OrderNumber");
                    }
                }
            }
        }

        public bool Segment6Visible
        {
            get { return RaceVisionGlobal.Segment6Visible; }
            set
            {
                if (RaceVisionGlobal.Segment6Visible != value)
                {
                    RaceVisionGlobal.Segment6Visible = value;
                    NotifyPropertyChanged("Segment6Visible");
                }
            }
        }

        public long Segment6OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment6OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment6OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment6OrderNumber = value;
                        NotifyPropertyChanged("Segment6OrderNumber");
                    }
                }
            }
        }

        public bool Segment7Visible
        {
            get { return RaceVisionGlobal.Segment7Visible; }
            set
            {
                if (RaceVisionGlobal.Segment7Visible != value)
                {
                    RaceVisionGlobal.Segment7Visible = value;
                    NotifyPropertyChanged("Segment7Visible");
                }
            }
        }

        public long Segment7OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment7OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment7OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment7OrderNumber = value;
                        NotifyPropertyChanged("Segment7OrderNumber");
                    }
                }
            }
        }

        public bool Segment8Visible
        {
            get { return RaceVisionGlobal.Segment8Visible; }
            set
            {
                if (RaceVisionGlobal.Segment8Visible != value)
                {
                    RaceVisionGlobal.Segment8Visible = value;
                    NotifyPropertyChanged("Segment8Visible");
                }
            }
        }

        public long Segment8OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment8OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment8OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment8OrderNumber = value;
                        NotifyPropertyChanged("Segment8OrderNumber");
                    }
                }
            }
        }

        public bool Segment9Visible
        {
            get { return RaceVisionGlobal.Segment9Visible; }
            set
            {
                if (RaceVisionGlobal.Segment9Visible != value)
                {
                    RaceVisionGlobal.Segment9Visible = value;
                    NotifyPropertyChanged("Segment9Visible");
                }
            }
        }

        public long Segment9OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment9OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment9OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment9OrderNumber = value;
                        NotifyPropertyChanged("Segment9OrderNumber");
                    }
                }
            }
        }

        public bool Segment10Visible
        {
            get { return RaceVisionGlobal.Segment10Visible; }
            set
            {
                if (RaceVisionGlobal.Segment10Visible != value)
                {
                    RaceVisionGlobal.Segment10Visible = value;
                    NotifyPropertyChanged("Segment10Visible");
                }
            }
        }

        public long Segment10OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment10OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment10OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment10OrderNumber = value;
                        NotifyPropertyChanged("Segment10OrderNumber");
                    }
                }
            }
        }

        public bool Segment11Visible
        {
            get { return RaceVisionGlobal.Segment11Visible; }
            set
            {
                if (RaceVisionGlobal.Segment11Visible != value)
                {
                    RaceVisionGlobal.Segment11Visible = value;
                    NotifyPropertyChanged("Segment11Visible");
                }
            }
        }

        public long Segment11OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment11OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment11OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment11OrderNumber = value;
                        NotifyPropertyChanged("Segment11OrderNumber");
                    }
                }
            }
        }

        public bool Segment12Visible
        {
            get { return RaceVisionGlobal.Segment12Visible; }
            set
            {
                if (RaceVisionGlobal.Segment12Visible != value)
                {
                    RaceVisionGlobal.Segment12Visible = value;
                    NotifyPropertyChanged("Segment12Visible");
                }
            }
        }

        public long Segment12OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment12OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment12OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment12OrderNumber = value;
                        NotifyPropertyChanged("Segment12OrderNumber");
                    }
                }
            }
        }

        public bool Segment13Visible
        {
            get { return RaceVisionGlobal.Segment13Visible; }
            set
            {
                if (RaceVisionGlobal.Segment13Visible != value)
                {
                    RaceVisionGlobal.Segment13Visible = value;
                    NotifyPropertyChanged("Segment13Visible");
                }
            }
        }

        public long Segment13OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment13OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment13OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment13OrderNumber = value;
                        NotifyPropertyChanged("Segment13OrderNumber");
                    }
                }
            }
        }

        public bool Segment14Visible
        {
            get { return RaceVisionGlobal.Segment14Visible; }
            set
            {
                if (RaceVisionGlobal.Segment14Visible != value)
                {
                    RaceVisionGlobal.Segment14Visible = value;
                    NotifyPropertyChanged("Segment14Visible");
                }
            }
        }

        public long Segment14OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment14OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment14OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment14OrderNumber = value;
                        NotifyPropertyChanged("Segment14OrderNumber");
                    }
                }
            }
        }

        public bool Segment15Visible
        {
            get { return RaceVisionGlobal.Segment15Visible; }
            set
            {
                if (RaceVisionGlobal.Segment15Visible != value)
                {
                    RaceVisionGlobal.Segment15Visible = value;
                    NotifyPropertyChanged("Segment15Visible");
                }
            }
        }

        public long Segment15OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment15OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment15OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment15OrderNumber = value;
                        NotifyPropertyChanged("Segment15OrderNumber");
                    }
                }
            }
        }

        public bool Segment16Visible
        {
            get { return RaceVisionGlobal.Segment16Visible; }
            set
            {
                if (RaceVisionGlobal.Segment16Visible != value)
                {
                    RaceVisionGlobal.Segment16Visible = value;
                    NotifyPropertyChanged("Segment16Visible");
                }
            }
        }

        public long Segment16OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment16OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment16OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment16OrderNumber = value;
                        NotifyPropertyChanged("Segment16OrderNumber");
                    }
                }
            }
        }

        public bool Segment17Visible
        {
            get { return RaceVisionGlobal.Segment17Visible; }
            set
            {
                if (RaceVisionGlobal.Segment17Visible != value)
                {
                    RaceVisionGlobal.Segment17Visible = value;
                    NotifyPropertyChanged("Segment17Visible");
                }
            }
        }

        public long Segment17OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment17OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment17OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment17OrderNumber = value;
                        NotifyPropertyChanged("Segment17OrderNumber");
                    }
                }
            }
        }

        public bool Segment18Visible
        {
            get { return RaceVisionGlobal.Segment18Visible; }
            set
            {
                if (RaceVisionGlobal.Segment18Visible != value)
                {
                    RaceVisionGlobal.Segment18Visible = value;
                    NotifyPropertyChanged("Segment18Visible");
                }
            }
        }

        public long Segment18OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment18OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment18OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment18OrderNumber = value;
                        NotifyPropertyChanged("Segment18OrderNumber");
                    }
                }
            }
        }

        public bool Segment19Visible
        {
            get { return RaceVisionGlobal.Segment19Visible; }
            set
            {
                if (RaceVisionGlobal.Segment19Visible != value)
                {
                    RaceVisionGlobal.Segment19Visible = value;
                    NotifyPropertyChanged("Segment19Visible");
                }
            }
        }

        public long Segment19OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment19OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment19OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment19OrderNumber = value;
                        NotifyPropertyChanged("Segment19OrderNumber");
                    }
                }
            }
        }

        public bool Segment20Visible
        {
            get { return RaceVisionGlobal.Segment20Visible; }
            set
            {
                if (RaceVisionGlobal.Segment20Visible != value)
                {
                    RaceVisionGlobal.Segment20Visible = value;
                    NotifyPropertyChanged("Segment20Visible");
                }
            }
        }

        public long Segment20OrderNumber
        {
            get
            {
                return RaceVisionGlobal.Segment20OrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Segment20OrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Segment20OrderNumber = value;
                        NotifyPropertyChanged("Segment20OrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// Right-side column flag. Its order setter below uses the same above-8 rule.
        /// </summary>
        public bool JokerLaneVisible
        {
            get { return RaceVisionGlobal.JokerLaneVisible; }
            set
            {
                if (RaceVisionGlobal.JokerLaneVisible != value)
                {
                    RaceVisionGlobal.JokerLaneVisible = value;
                    NotifyPropertyChanged("JokerLaneVisible");
                }
            }
        }

        public long JokerLaneOrderNumber
        {
            get
            {
                return RaceVisionGlobal.JokerLaneOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.JokerLaneOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.JokerLaneOrderNumber = value;
                        NotifyPropertyChanged("JokerLaneOrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// Pit time and pit last each have a flag and an order number, with the usual range check
        /// on the order.
        /// </summary>
        public bool PitTimeVisible
        {
            get { return RaceVisionGlobal.PitTimeVisible; }
            set
            {
                if (RaceVisionGlobal.PitTimeVisible != value)
                {
                    RaceVisionGlobal.PitTimeVisible = value;
                    NotifyPropertyChanged("PitTimeVisible");
                }
            }
        }
        public long PitTimeOrderNumber
        {
            get { return RaceVisionGlobal.PitTimeOrderNumber; }
            set
            {
                if (RaceVisionGlobal.PitTimeOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.PitTimeOrderNumber = value;
                        NotifyPropertyChanged("PitTimeOrderNumber");
                    }
                }
            }
        }

        public bool PitLastVisible
        {
            get { return RaceVisionGlobal.PitLastVisible; }
            set
            {
                if (RaceVisionGlobal.PitLastVisible != value)
                {
                    RaceVisionGlobal.PitLastVisible = value;
                    NotifyPropertyChanged("PitLastVisible");
                }
            }
        }
        public long PitLastOrderNumber
        {
            get { return RaceVisionGlobal.PitLastOrderNumber; }
            set
            {
                if (RaceVisionGlobal.PitLastOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.PitLastOrderNumber = value;
                        NotifyPropertyChanged("PitLastOrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// The order setter after this flag is the only one written with an early return; its
        /// accepted range matches the rest.
        /// </summary>
        public bool PaceVisible
        {
            get { return RaceVisionGlobal.PaceVisible; }
            set
            {
                if (RaceVisionGlobal.PaceVisible != value)
                {
                    RaceVisionGlobal.PaceVisible = value;
                    NotifyPropertyChanged("PaceVisible");
                }
            }
        }

        /// <summary>
        /// Like the other right-side order setters, values of COLUMN_LEFT_SIDE_COUNT or less are ignored without a
        /// notification. The bound control keeps showing the rejected value until the next refresh.
        /// </summary>
        public long PaceOrderNumber
        {
            get
            {
                return RaceVisionGlobal.PaceOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.PaceOrderNumber != value)
                {
                    // Values of 8 or below exit here, before the global is written.
                    if (value <= COLUMN_LEFT_SIDE_COUNT)
                    {
                        return;
                    }

                    RaceVisionGlobal.PaceOrderNumber = value;
                    NotifyPropertyChanged("PaceOrderNumber");
                }
            }
        }

        /// <summary>
        /// The behind-lead and behind-next columns share the right-side pattern of a free flag and
        /// a range-checked order.
        /// </summary>
        public bool BehindLeadVisible
        {
            get { return RaceVisionGlobal.BehindLeadVisible; }
            set
            {
                if (RaceVisionGlobal.BehindLeadVisible != value)
                {
                    RaceVisionGlobal.BehindLeadVisible = value;
                    NotifyPropertyChanged("BehindLeadVisible");
                }
            }
        }
        public long BehindLeadOrderNumber
        {
            get
            {
                return RaceVisionGlobal.BehindLeadOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.BehindLeadOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.BehindLeadOrderNumber = value;
                        NotifyPropertyChanged("BehindLeadOrderNumber");
                    }
                }
            }
        }

        public bool BehindNextVisible
        {
            get { return RaceVisionGlobal.BehindNextVisible; }
            set
            {
                if (RaceVisionGlobal.BehindNextVisible != value)
                {
                    RaceVisionGlobal.BehindNextVisible = value;
                    NotifyPropertyChanged("BehindNextVisible");
                }
            }
        }
        public long BehindNextOrderNumber
        {
            get
            {
                return RaceVisionGlobal.BehindNextOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.BehindNextOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.BehindNextOrderNumber = value;
                        NotifyPropertyChanged("BehindNextOrderNumber");
                    }
                }
            }
        }

        public bool TimeVisible
        {
            get { return RaceVisionGlobal.TimeVisible; }
            set
            {
                if (RaceVisionGlobal.TimeVisible != value)
                {
                    RaceVisionGlobal.TimeVisible = value;
                    NotifyPropertyChanged("TimeVisible");
                }
            }
        }
        public long TimeOrderNumber
        {
            get
            {
                return RaceVisionGlobal.TimeOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.TimeOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.TimeOrderNumber = value;
                        NotifyPropertyChanged("TimeOrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// The clock-up and clock-down columns follow the same flag and order pattern.
        /// </summary>
        public bool ClockUpVisible
        {
            get { return RaceVisionGlobal.ClockUpVisible; }
            set
            {
                if (RaceVisionGlobal.ClockUpVisible != value)
                {
                    RaceVisionGlobal.ClockUpVisible = value;
                    NotifyPropertyChanged("ClockUpVisible");
                }
            }
        }
        public long ClockUpOrderNumber
        {
            get
            {
                return RaceVisionGlobal.ClockUpOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.ClockUpOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.ClockUpOrderNumber = value;
                        NotifyPropertyChanged("ClockUpOrderNumber");
                    }
                }
            }
        }

        public bool ClockDownVisible
        {
            get { return RaceVisionGlobal.ClockDownVisible; }
            set
            {
                if (RaceVisionGlobal.ClockDownVisible != value)
                {
                    RaceVisionGlobal.ClockDownVisible = value;
                    NotifyPropertyChanged("ClockDownVisible");
                }
            }
        }
        public long ClockDownOrderNumber
        {
            get
            {
                return RaceVisionGlobal.ClockDownOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.ClockDownOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.ClockDownOrderNumber = value;
                        NotifyPropertyChanged("ClockDownOrderNumber");
                    }
                }
            }
        }

        public bool AverageVisible
        {
            get { return RaceVisionGlobal.AverageVisible; }
            set
            {
                if (RaceVisionGlobal.AverageVisible != value)
                {
                    RaceVisionGlobal.AverageVisible = value;
                    NotifyPropertyChanged("AverageVisible");
                }
            }
        }
        public long AverageOrderNumber
        {
            get
            {
                return RaceVisionGlobal.AverageOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.AverageOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.AverageOrderNumber = value;
                        NotifyPropertyChanged("AverageOrderNumber");
                    }
                }
            }
        }

        public bool FastVisible
        {
            get { return RaceVisionGlobal.FastVisible; }
            set
            {
                if (RaceVisionGlobal.FastVisible != value)
                {
                    RaceVisionGlobal.FastVisible = value;
                    NotifyPropertyChanged("FastVisible");
                }
            }
        }
        public long FastOrderNumber
        {
            get
            {
                return RaceVisionGlobal.FastOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.FastOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.FastOrderNumber = value;
                        NotifyPropertyChanged("FastOrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// The consecutive-lap and average columns below follow the same flag and order pattern.
        /// </summary>
        public bool Top2ConsecutiveVisible
        {
            get { return RaceVisionGlobal.Top2ConsecutiveVisible; }
            set
            {
                if (RaceVisionGlobal.Top2ConsecutiveVisible != value)
                {
                    RaceVisionGlobal.Top2ConsecutiveVisible = value;
                    NotifyPropertyChanged("Top2ConsecutiveVisible");
                }
            }
        }
        public long Top2ConsecutiveOrderNumber
        {
            get
            {
                return RaceVisionGlobal.Top2ConsecutiveOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Top2ConsecutiveOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Top2ConsecutiveOrderNumber = value;
                        NotifyPropertyChanged("Top2ConsecutiveOrderNumber");
                    }
                }
            }
        }

        public bool Top3ConsecutiveVisible
        {
            get { return RaceVisionGlobal.Top3ConsecutiveVisible; }
            set
            {
                if (RaceVisionGlobal.Top3ConsecutiveVisible != value)
                {
                    RaceVisionGlobal.Top3ConsecutiveVisible = value;
                    NotifyPropertyChanged("Top3ConsecutiveVisible");
                }
            }
        }
        public long Top3ConsecutiveOrderNumber
        {
            get
            {
                return RaceVisionGlobal.Top3ConsecutiveOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Top3ConsecutiveOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Top3ConsecutiveOrderNumber = value;
                        NotifyPropertyChanged("Top3ConsecutiveOrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// Server-side availability. UpdateLiveRaceState sets it true only when the round type is
        /// Final.
        /// </summary>
        private bool _liveEQPAvailable;
        /// <summary>
        /// The getter needs both server availability and the user's visibility flag, so a Final
        /// round with LiveEQPVisible false reads false. The setter compares only the backing field,
        /// so it notifies when availability changes even if the combined result stays false.
        /// </summary>
        public bool LiveEQPAvailable
        {
            get
            {
                if (_liveEQPAvailable && LiveEQPVisible)
                {
                    return true;
                }

                return false;
            }
            set
            {
                if (_liveEQPAvailable != value)
                {
                    _liveEQPAvailable = value;
                    NotifyPropertyChanged("LiveEQPAvailable");
                }
            }
        }
        /// <summary>
        /// Reads and writes the global user setting. Availability from the server is kept
        /// separately in _liveEQPAvailable.
        /// </summary>
        public bool LiveEQPVisible
        {
            get { return RaceVisionGlobal.LiveEQPVisible; }
            set
            {
                if (RaceVisionGlobal.LiveEQPVisible != value)
                {
                    RaceVisionGlobal.LiveEQPVisible = value;
                    NotifyPropertyChanged("LiveEQPVisible");
                    // LiveEQPAvailable's getter reads this flag, so its notification is raised
                    // here too.
                    NotifyPropertyChanged("LiveEQPAvailable");
                }
            }
        }
        public long LiveEQPOrderNumber
        {
            get
            {
                return RaceVisionGlobal.LiveEQPOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.LiveEQPOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.LiveEQPOrderNumber = value;
                        NotifyPropertyChanged("LiveEQPOrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// Server-side availability for the start column, set under the same Final-round rule as
        /// _liveEQPAvailable.
        /// </summary>
        private bool _startEQPAvailable;
        /// <summary>
        /// Combines availability with StartEQPVisible in the same way as LiveEQPAvailable; both
        /// must be true.
        /// </summary>
        public bool StartEQPAvailable
        {
            get
            {
                if (_startEQPAvailable && StartEQPVisible)
                {
                    return true;
                }

                return false;
            }
            set
            {
                if (_startEQPAvailable != value)
                {
                    _startEQPAvailable = value;
                    NotifyPropertyChanged("StartEQPAvailable");
                }
            }
        }
        /// <summary>
        /// Also raises StartEQPAvailable, whose value depends on this flag.
        /// </summary>
        public bool StartEQPVisible
        {
            get { return RaceVisionGlobal.StartEQPVisible; }
            set
            {
                if (RaceVisionGlobal.StartEQPVisible != value)
                {
                    RaceVisionGlobal.StartEQPVisible = value;
                    NotifyPropertyChanged("StartEQPVisible");
                    NotifyPropertyChanged("StartEQPAvailable");
                }
            }
        }
        public long StartEQPOrderNumber
        {
            get
            {
                return RaceVisionGlobal.StartEQPOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.StartEQPOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.StartEQPOrderNumber = value;
                        NotifyPropertyChanged("StartEQPOrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// Ordinary right-side column with a free flag and an order restricted to values above 8.
        /// </summary>
        public bool TransponderInfoVisible
        {
            get { return RaceVisionGlobal.TransponderInfoVisible; }
            set
            {
                if (RaceVisionGlobal.TransponderInfoVisible != value)
                {
                    RaceVisionGlobal.TransponderInfoVisible = value;
                    NotifyPropertyChanged("TransponderInfoVisible");
                }
            }
        }
        public long TransponderInfoOrderNumber
        {
            get
            {
                return RaceVisionGlobal.TransponderInfoOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.TransponderInfoOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.TransponderInfoOrderNumber = value;
                        NotifyPropertyChanged("TransponderInfoOrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// The Top5, Top10 and Top15 average columns each repeat the flag and order pattern.
        /// </summary>
        public bool Top5AverageVisible
        {
            get { return RaceVisionGlobal.Top5AverageVisible; }
            set
            {
                if (RaceVisionGlobal.Top5AverageVisible != value)
                {
                    RaceVisionGlobal.Top5AverageVisible = value;
                    NotifyPropertyChanged("Top5AverageVisible");
                }
            }
        }
        public long Top5AverageOrderNumber
        {
            get
            {
                return RaceVisionGlobal.Top5AverageOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Top5AverageOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Top5AverageOrderNumber = value;
                        NotifyPropertyChanged("Top5AverageOrderNumber");
                    }
                }
            }
        }

        public bool Top10AverageVisible
        {
            get { return RaceVisionGlobal.Top10AverageVisible; }
            set
            {
                if (RaceVisionGlobal.Top10AverageVisible != value)
                {
                    RaceVisionGlobal.Top10AverageVisible = value;
                    NotifyPropertyChanged("Top10AverageVisible");
                }
            }
        }
        public long Top10AverageOrderNumber
        {
            get
            {
                return RaceVisionGlobal.Top10AverageOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Top10AverageOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Top10AverageOrderNumber = value;
                        NotifyPropertyChanged("Top10AverageOrderNumber");
                    }
                }
            }
        }

        public bool Top15AverageVisible
        {
            get { return RaceVisionGlobal.Top15AverageVisible; }
            set
            {
                if (RaceVisionGlobal.Top15AverageVisible != value)
                {
                    RaceVisionGlobal.Top15AverageVisible = value;
                    NotifyPropertyChanged("Top15AverageVisible");
                }
            }
        }
        public long Top15AverageOrderNumber
        {
            get
            {
                return RaceVisionGlobal.Top15AverageOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.Top15AverageOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.Top15AverageOrderNumber = value;
                        NotifyPropertyChanged("Top15AverageOrderNumber");
                    }
                }
            }
        }

        public bool HoleShotTimeVisible
        {
            get { return RaceVisionGlobal.HoleShotTimeVisible; }
            set
            {
                if (RaceVisionGlobal.HoleShotTimeVisible != value)
                {
                    RaceVisionGlobal.HoleShotTimeVisible = value;
                    NotifyPropertyChanged("HoleShotTimeVisible");
                }
            }
        }
        public long HoleShotTimeOrderNumber
        {
            get
            {
                return RaceVisionGlobal.HoleShotTimeOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.HoleShotTimeOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.HoleShotTimeOrderNumber = value;
                        NotifyPropertyChanged("HoleShotTimeOrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// The sector order and split order columns are also right-side columns with range-checked
        /// orders.
        /// </summary>
        public bool SectorOrderNumberVisible
        {
            get { return RaceVisionGlobal.SectorOrderNumberVisible; }
            set
            {
                if (RaceVisionGlobal.SectorOrderNumberVisible != value)
                {
                    RaceVisionGlobal.SectorOrderNumberVisible = value;
                    NotifyPropertyChanged("SectorOrderNumberVisible");
                }
            }
        }
        public long SectorOrderNumberOrderNumber
        {
            get
            {
                return RaceVisionGlobal.SectorOrderNumberOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.SectorOrderNumberOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.SectorOrderNumberOrderNumber = value;
                        NotifyPropertyChanged("SectorOrderNumberOrderNumber");
                    }
                }
            }
        }

        public bool SplitOrderNumberVisible
        {
            get { return RaceVisionGlobal.SplitOrderNumberVisible; }
            set
            {
                if (RaceVisionGlobal.SplitOrderNumberVisible != value)
                {
                    RaceVisionGlobal.SplitOrderNumberVisible = value;
                    NotifyPropertyChanged("SplitOrderNumberVisible");
                }
            }
        }
        public long SplitOrderNumberOrderNumber
        {
            get
            {
                return RaceVisionGlobal.SplitOrderNumberOrderNumber;
            }
            set
            {
                if (RaceVisionGlobal.SplitOrderNumberOrderNumber != value)
                {
                    if (value > COLUMN_LEFT_SIDE_COUNT)
                    {
                        RaceVisionGlobal.SplitOrderNumberOrderNumber = value;
                        NotifyPropertyChanged("SplitOrderNumberOrderNumber");
                    }
                }
            }
        }

        /// <summary>
        /// The three Details flags have no order number. They are re-notified with the columns at
        /// the end of UpdateTimingColumnSetting.
        /// </summary>
        public bool DetailsClassVisible
        {
            get { return RaceVisionGlobal.DetailsClassVisible; }
            set
            {
                if (RaceVisionGlobal.DetailsClassVisible != value)
                {
                    RaceVisionGlobal.DetailsClassVisible = value;
                    NotifyPropertyChanged("DetailsClassVisible");
                }
            }
        }

        public bool DetailsPersonalBestVisible
        {
            get { return RaceVisionGlobal.DetailsPersonalBestVisible; }
            set
            {
                if (RaceVisionGlobal.DetailsPersonalBestVisible != value)
                {
                    RaceVisionGlobal.DetailsPersonalBestVisible = value;
                    NotifyPropertyChanged("DetailsPersonalBestVisible");
                }
            }
        }

        public bool DetailsLapsVisible
        {
            get { return RaceVisionGlobal.DetailsLapsVisible; }
            set
            {
                if (RaceVisionGlobal.DetailsLapsVisible != value)
                {
                    RaceVisionGlobal.DetailsLapsVisible = value;
                    NotifyPropertyChanged("DetailsLapsVisible");
                }
            }
        }

        #endregion

        #region Timing Color Settings

        /// <summary>
        /// The timing color settings read and write RaceVisionGlobal directly.
        /// UpdateTimingColorSetting re-notifies all of them and then has each row recompute its
        /// background.
        /// </summary>
        public long ChaseGroupingsFirstSeconds
        {
            get
            {
                return RaceVisionGlobal.ChaseGroupingsFirstSeconds;
            }
            set
            {
                if (RaceVisionGlobal.ChaseGroupingsFirstSeconds != value)
                {
                    RaceVisionGlobal.ChaseGroupingsFirstSeconds = value;
                    NotifyPropertyChanged("ChaseGroupingsFirstSeconds");
                }
            }
        }
        /// <summary>
        /// Pairs with ChaseGroupingsFirstSeconds. The second threshold and color below form a
        /// second pair of the same kind.
        /// </summary>
        public string ChaseGroupingsFirstColor
        {
            get
            {
                return RaceVisionGlobal.ChaseGroupingsFirstColor;
            }
            set
            {
                if (RaceVisionGlobal.ChaseGroupingsFirstColor != value)
                {
                    RaceVisionGlobal.ChaseGroupingsFirstColor = value;
                    NotifyPropertyChanged("ChaseGroupingsFirstColor");
                }
            }
        }

        public long ChaseGroupingsSecondSeconds
        {
            get
            {
                return RaceVisionGlobal.ChaseGroupingsSecondSeconds;
            }
            set
            {
                if (RaceVisionGlobal.ChaseGroupingsSecondSeconds != value)
                {
                    RaceVisionGlobal.ChaseGroupingsSecondSeconds = value;
                    NotifyPropertyChanged("ChaseGroupingsSecondSeconds");
                }
            }
        }
        public string ChaseGroupingsSecondColor
        {
            get
            {
                return RaceVisionGlobal.ChaseGroupingsSecondColor;
            }
            set
            {
                if (RaceVisionGlobal.ChaseGroupingsSecondColor != value)
                {
                    RaceVisionGlobal.ChaseGroupingsSecondColor = value;
                    NotifyPropertyChanged("ChaseGroupingsSecondColor");
                }
            }
        }

        /// <summary>
        /// The status colors below each hold a color string in the global settings, one for each
        /// row condition.
        /// </summary>
        public string ColorNotCheckedIn
        {
            get { return RaceVisionGlobal.ColorNotCheckedIn; }
            set
            {
                if (RaceVisionGlobal.ColorNotCheckedIn != value)
                {
                    RaceVisionGlobal.ColorNotCheckedIn = value;
                    NotifyPropertyChanged("ColorNotCheckedIn");
                }
            }
        }

        public string ColorLapCrossed
        {
            get { return RaceVisionGlobal.ColorLapCrossed; }
            set
            {
                if (RaceVisionGlobal.ColorLapCrossed != value)
                {
                    RaceVisionGlobal.ColorLapCrossed = value;
                    NotifyPropertyChanged("ColorLapCrossed");
                }
            }
        }

        public string ColorInvalidLap
        {
            get { return RaceVisionGlobal.ColorInvalidLap; }
            set
            {
                if (RaceVisionGlobal.ColorInvalidLap != value)
                {
                    RaceVisionGlobal.ColorInvalidLap = value;
                    NotifyPropertyChanged("ColorInvalidLap");
                }
            }
        }

        public string ColorExceededTime
        {
            get { return RaceVisionGlobal.ColorExceededTime; }
            set
            {
                if (RaceVisionGlobal.ColorExceededTime != value)
                {
                    RaceVisionGlobal.ColorExceededTime = value;
                    NotifyPropertyChanged("ColorExceededTime");
                }
            }
        }

        public string ColorLastLapFastest
        {
            get { return RaceVisionGlobal.ColorLastLapFastest; }
            set
            {
                if (RaceVisionGlobal.ColorLastLapFastest != value)
                {
                    RaceVisionGlobal.ColorLastLapFastest = value;
                    NotifyPropertyChanged("ColorLastLapFastest");
                }
            }
        }

        public string ColorLastLapBad
        {
            get { return RaceVisionGlobal.ColorLastLapBad; }
            set
            {
                if (RaceVisionGlobal.ColorLastLapBad != value)
                {
                    RaceVisionGlobal.ColorLastLapBad = value;
                    NotifyPropertyChanged("ColorLastLapBad");
                }
            }
        }

        public string ColorFastestLapOfRace
        {
            get { return RaceVisionGlobal.ColorFastestLapOfRace; }
            set
            {
                if (RaceVisionGlobal.ColorFastestLapOfRace != value)
                {
                    RaceVisionGlobal.ColorFastestLapOfRace = value;
                    NotifyPropertyChanged("ColorFastestLapOfRace");
                }
            }
        }

        public string ColorSectorActive
        {
            get { return RaceVisionGlobal.ColorSectorActive; }
            set
            {
                if (RaceVisionGlobal.ColorSectorActive != value)
                {
                    RaceVisionGlobal.ColorSectorActive = value;
                    NotifyPropertyChanged("ColorSectorActive");
                }
            }
        }

        public string ColorSegmentActive
        {
            get { return RaceVisionGlobal.ColorSegmentActive; }
            set
            {
                if (RaceVisionGlobal.ColorSegmentActive != value)
                {
                    RaceVisionGlobal.ColorSegmentActive = value;
                    NotifyPropertyChanged("ColorSegmentActive");
                }
            }
        }

        public string ColorJokerLaneActive
        {
            get { return RaceVisionGlobal.ColorJokerLaneActive; }
            set
            {
                if (RaceVisionGlobal.ColorJokerLaneActive != value)
                {
                    RaceVisionGlobal.ColorJokerLaneActive = value;
                    NotifyPropertyChanged("ColorJokerLaneActive");
                }
            }
        }

        public string ColorPitLaneActive
        {
            get { return RaceVisionGlobal.ColorPitLaneActive; }
            set
            {
                if (RaceVisionGlobal.ColorPitLaneActive != value)
                {
                    RaceVisionGlobal.ColorPitLaneActive = value;
                    NotifyPropertyChanged("ColorPitLaneActive");
                }
            }
        }

        public string ColorFinalLap
        {
            get { return RaceVisionGlobal.ColorFinalLap; }
            set
            {
                if (RaceVisionGlobal.ColorFinalLap != value)
                {
                    RaceVisionGlobal.ColorFinalLap = value;
                    NotifyPropertyChanged("ColorFinalLap");
                }
            }
        }

        public string ColorLapCrossedForFinish
        {
            get { return RaceVisionGlobal.ColorLapCrossedForFinish; }
            set
            {
                if (RaceVisionGlobal.ColorLapCrossedForFinish != value)
                {
                    RaceVisionGlobal.ColorLapCrossedForFinish = value;
                    NotifyPropertyChanged("ColorLapCrossedForFinish");
                }
            }
        }

        public string ColorRaceComplete
        {
            get { return RaceVisionGlobal.ColorRaceComplete; }
            set
            {
                if (RaceVisionGlobal.ColorRaceComplete != value)
                {
                    RaceVisionGlobal.ColorRaceComplete = value;
                    NotifyPropertyChanged("ColorRaceComplete");
                }
            }
        }

        #endregion

        #region Ticker

        /// <summary>
        /// Set from RaceShowNextRaceTicker in Initialize and on each RaceSettingChanged event.
        /// Turning it on in either place also raises NextRaceAnimationChange.
        /// </summary>
        private bool _isNextRaceTickerVisible;
        public bool IsNextRaceTickerVisible
        {
            get { return _isNextRaceTickerVisible; }
            set
            {
                if (_isNextRaceTickerVisible != value)
                {
                    _isNextRaceTickerVisible = value;
                    NotifyPropertyChanged("IsNextRaceTickerVisible");
                }
            }
        }

        /// <summary>
        /// Race from the last prior-race response. While it is null, the NextRace text properties
        /// return empty text and the color returns Transparent.
        /// </summary>
        private Race _nextRace;

        /// <summary>
        /// Replaced by a new collection on each prior-race response rather than updated in place,
        /// and compared by reference in the setter.
        /// </summary>
        private ObservableCollection<RaceEntry> _nextRaceTickerRaceEntries;
        public ObservableCollection<RaceEntry> NextRaceTickerRaceEntries
        {
            get { return _nextRaceTickerRaceEntries; }
            set
            {
                if (!ReferenceEquals(_nextRaceTickerRaceEntries, value))
                {
                    _nextRaceTickerRaceEntries = value;
                    NotifyPropertyChanged("NextRaceTickerRaceEntries");
                }
            }
        }

        /// <summary>
        /// Width of the ticker content. It feeds the scroll distance computed in
        /// NextRaceTickerScrollTo.
        /// </summary>
        private long _nextRaceTickerWidth;
        /// <summary>
        /// The setter notifies NextRaceTickerScrollTo rather than its own name, because the scroll
        /// distance is derived from this width, and then raises NextRaceAnimationChange.
        /// </summary>
        public long NextRaceTickerWidth
        {
            get { return _nextRaceTickerWidth; }
            set
            {
                if (_nextRaceTickerWidth != value)
                {
                    _nextRaceTickerWidth = value;
                    NotifyPropertyChanged("NextRaceTickerScrollTo");
                    OnNextRaceAnimationChange();
                }
            }
        }
        /// <summary>
        /// Negative sum of the ticker width and the window width. A 1200-wide ticker in a 1920
        /// window gives -3120. The window part changes on resize, which is why the resize handler
        /// also re-notifies this property.
        /// </summary>
        public long NextRaceTickerScrollTo
        {
            get { return -1 * (_nextRaceTickerWidth + RaceVisionGlobal.WindowWidth); }
        }
        public long NextRaceTickerLoopSeconds
        {
            get { return RaceVisionGlobal.RaceNextRaceTickerLoopSeconds; }
        }

        /// <summary>
        /// The four next-race properties are notified together by UpdateNextRaceTicker when a new
        /// race arrives.
        /// </summary>
        public string NextRaceOrderNumber
        {
            get
            {
                if (_nextRace == null)
                {
                    return string.Empty;
                }

                return _nextRace.OrderNumber.ToString();
            }
        }
        /// <summary>
        /// Returns the string Transparent when there is no next race; the other next-race texts
        /// fall back to empty instead.
        /// </summary>
        public string NextRaceClassColor
        {
            get
            {
                if (_nextRace == null)
                {
                    return "Transparent";
                }

                return _nextRace.RaceClassColor;
            }
        }
        public string NextRaceClassName
        {
            get
            {
                if (_nextRace == null)
                {
                    return string.Empty;
                }

                return _nextRace.RaceClassName;
            }
        }
        public string NextRaceInformation
        {
            get
            {
                if (_nextRace == null)
                {
                    return string.Empty;
                }

                return _nextRace.RaceInformation;
            }
        }

        #endregion

        #region New

        /// <summary>
        /// Exposes _startType, which every race state response overwrites through the field, so
        /// this property raises no change notification.
        /// </summary>
        public TorteRex.TimingEngine.Enums.StartType StartType
        {
            get { return _startType; }
        }

        #endregion

        #region New Estimated Positions

        private bool _isEstimatedPositionVisible;
        /// <summary>
        /// Needs at least one estimated row and the global ShowEstimatedPositions switch.
        /// UpdateIsEstimatedPositionsVisible and inline copies of the same test in Initialize and
        /// RaceSettingChanged set it.
        /// </summary>
        public bool IsEstimatedPositionsVisible
        {
            get { return _isEstimatedPositionVisible; }
            set
            {
                if (_isEstimatedPositionVisible != value)
                {
                    _isEstimatedPositionVisible = value;
                    NotifyPropertyChanged("IsEstimatedPositionsVisible");
                }
            }
        }

        /// <summary>
        /// Copied from each estimated position response before the rows are reconciled.
        /// </summary>
        private string _estimatedPositionSortText;
        public string EstimatedPositionSortText
        {
            get { return _estimatedPositionSortText; }
            set
            {
                if (_estimatedPositionSortText != value)
                {
                    _estimatedPositionSortText = value;
                    NotifyPropertyChanged("EstimatedPositionSortText");
                }
            }
        }

        /// <summary>
        /// Copied from each estimated position response. This class does not branch on it.
        /// </summary>
        private bool _isEstimatedFinalPositionVisible;
        public bool IsEstimatedFinalPositionVisible
        {
            get { return _isEstimatedFinalPositionVisible; }
            set
            {
                if (_isEstimatedFinalPositionVisible != value)
                {
                    _isEstimatedFinalPositionVisible = value;
                    NotifyPropertyChanged("IsEstimatedFinalPositionVisible");
                }
            }
        }

        /// <summary>
        /// Treats null, empty and whitespace as missing and returns the fixed fallback color, which
        /// is wider than the null-only fallback in RaceClassColor.
        /// </summary>
        private string _estimatedPositionRaceClassColor;
        public string EstimatedPositionRaceClassColor
        {
            get { return string.IsNullOrWhiteSpace(_estimatedPositionRaceClassColor) ? "#01B2F0" : _estimatedPositionRaceClassColor; }
            set
            {
                if (_estimatedPositionRaceClassColor != value)
                {
                    _estimatedPositionRaceClassColor = value;
                    NotifyPropertyChanged("EstimatedPositionRaceClassColor");
                }
            }
        }

        /// <summary>
        /// Compared with the incoming class name before being overwritten. A different class clears
        /// all estimated rows before the reconcile starts.
        /// </summary>
        private string _estimatedPositionRaceClassName;
        public string EstimatedPositionRaceClassName
        {
            get { return _estimatedPositionRaceClassName; }
            set
            {
                if (_estimatedPositionRaceClassName != value)
                {
                    _estimatedPositionRaceClassName = value;
                    NotifyPropertyChanged("EstimatedPositionRaceClassName");
                }
            }
        }

        /// <summary>
        /// Rows matched to server data by DriverLID. A race change replaces the collection, and a
        /// class change clears it.
        /// </summary>
        private ObservableCollection<EstimatedPositionViewModel> _estimatedPositionViewModels;
        public ObservableCollection<EstimatedPositionViewModel> EstimatedPositionViewModels
        {
            get { return _estimatedPositionViewModels; }
            set
            {
                if (!ReferenceEquals(_estimatedPositionViewModels, value))
                {
                    _estimatedPositionViewModels = value;
                    NotifyPropertyChanged("EstimatedPositionViewModels");
                }
            }
        }

        #endregion

        /// <summary>
        /// Last sorting mode received from the server. A change triggers a resort, and the initial
        /// value is the enum default.
        /// </summary>
        private RaceClassSortingType _raceClassSortingType;

        /// <summary>
        /// Overwritten on every race state response and exposed only through the StartType
        /// property.
        /// </summary>
        private StartType _startType;

        /// <summary>
        /// Copied from every race state response; this class does not read it.
        /// </summary>
        private bool _isDragRaceResultVisible;
        public bool IsDragRaceResultVisible
        {
            get { return _isDragRaceResultVisible; }
            set
            {
                if (_isDragRaceResultVisible != value)
                {
                    _isDragRaceResultVisible = value;
                    NotifyPropertyChanged("IsDragRaceResultVisible");
                }
            }
        }

        /// <summary>
        /// Must be created on a thread with a synchronization context, because
        /// TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException when
        /// none is current.
        /// </summary>
        public RaceViewModel()
        {
            // The factory is created before Initialize subscribes to ClientWorker, so it exists
            // before any response handler can use it.
            _uiTaskFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
            Initialize();
        }

        /// <summary>
        /// Only sends requests. The data arrives later through the ClientWorker response handlers.
        /// </summary>
        public void NavigateTo()
        {
            UpdateAll();
        }

        /// <summary>
        /// Removes the fourteen handlers that Initialize attached: eight from RaceVisionGlobal and
        /// six from ClientWorker. While any of them stays attached, the global objects keep a
        /// reference to this instance and keep calling it.
        /// </summary>
        public void Unload()
        {
            RaceVisionGlobal.HeartbeatTimerElapsed -= RaceVisionGlobal_HeartbeatTimerElapsed;
            RaceVisionGlobal.WindowResizeRequest -= RaceVisionGlobal_WindowResizeRequest;
            RaceVisionGlobal.KeyPressed -= RaceVisionGlobal_KeyPressed;
            RaceVisionGlobal.GeneralSettingChanged -= RaceVisionGlobal_GeneralSettingChanged;
            RaceVisionGlobal.LiveSettingChange -= RaceVisionGlobal_LiveSettingChange;
            RaceVisionGlobal.RaceSettingChanged -= RaceVisionGlobal_RaceSettingChanged;
            RaceVisionGlobal.TimingColorSettingChanged -= RaceVisionGlobal_TimingColorSettingChanged;
            RaceVisionGlobal.TimingColumnSettingChanged -= RaceVisionGlobal_TimingColumnSettingChanged;

            // ClientWorker is read again here, so if RaceVisionGlobal now holds a different
            // worker, these removals act on that one and not on the worker Initialize subscribed
            // to.
            RaceVisionGlobal.ClientWorker.LoginResponse -= ClientWorker_LoginResponse;
            RaceVisionGlobal.ClientWorker.LiveEstimatedPositionResponse -= ClientWorker_LiveEstimatedPositionResponse;
            RaceVisionGlobal.ClientWorker.LiveRaceEntryResponse -= ClientWorker_LiveRaceEntryResponse;
            RaceVisionGlobal.ClientWorker.LiveRaceStateResponse -= ClientWorker_LiveRaceStateResponse;
            RaceVisionGlobal.ClientWorker.RaceEntryByRacePriorResponse -= ClientWorker_RaceEntryByRacePriorResponse;
            RaceVisionGlobal.ClientWorker.LiveRaceTimeSyncResponse -= ClientWorker_LiveRaceTimeSyncResponse;
        }

        /// <summary>
        /// Sets up state in order: clock baseline, collections, margin, visibility, zoom, view type
        /// and message. Only then does it subscribe to events, so no handler runs against a
        /// half-built instance.
        /// </summary>
        private void Initialize()
        {
            // The first heartbeat adds only the time since construction, not the time since some
            // earlier value.
            _lastTick = DateTime.Now;
            _heartbeatProcessing = false;

            // Both collections must exist before UpdateTimingColumnSetting and UpdateRaceState,
            // which iterate the rows, and before any response can add to them.
            _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>();
            _estimatedPositionViewModels = new ObservableCollection<EstimatedPositionViewModel>();

            // Computes the first LeftDetailMargin. IsPermanentNumberVisible is still false here,
            // so the car number width is used.
            UpdateTimingColumnSetting();

            // The collection was just created empty, so this test always takes the first branch
            // and estimated positions start hidden.
            if (_estimatedPositionViewModels == null || _estimatedPositionViewModels.Count == 0 || !RaceVisionGlobal.ShowEstimatedPositions)
            {
                IsEstimatedPositionsVisible = false;
            }
            else
            {
                IsEstimatedPositionsVisible = true;
            }

            // Shows the ticker according to the global setting. Turning it on also raises the
            // animation event, which has no subscribers yet if none were added after construction.
            if (!RaceVisionGlobal.RaceShowNextRaceTicker)
            {
                IsNextRaceTickerVisible = false;
            }
            else
            {
                IsNextRaceTickerVisible = true;
                OnNextRaceAnimationChange();
            }

            // Sets the scales from the zoom setting.
            UpdateDisplayZoom();
            // Sets the live or drag view flags from the software edition.
            UpdateRaceView();
            // Writes the field directly, so no FlagType notification is raised, before
            // UpdateRaceState builds the first message from it.
            _flagType = FlagType.None;
            UpdateRaceState();

            // The global setting events are subscribed here; Unload removes this same set.
            RaceVisionGlobal.HeartbeatTimerElapsed += RaceVisionGlobal_HeartbeatTimerElapsed;
            RaceVisionGlobal.WindowResizeRequest += RaceVisionGlobal_WindowResizeRequest;
            RaceVisionGlobal.KeyPressed += RaceVisionGlobal_KeyPressed;
            RaceVisionGlobal.GeneralSettingChanged += RaceVisionGlobal_GeneralSettingChanged;
            RaceVisionGlobal.LiveSettingChange += RaceVisionGlobal_LiveSettingChange;
            RaceVisionGlobal.RaceSettingChanged += RaceVisionGlobal_RaceSettingChanged;
            RaceVisionGlobal.TimingColorSettingChanged += RaceVisionGlobal_TimingColorSettingChanged;
            RaceVisionGlobal.TimingColumnSettingChanged += RaceVisionGlobal_TimingColumnSettingChanged;

            // RaceVisionGlobal.ClientWorker must already be assigned, because it is dereferenced
            // for each subscription.
            RaceVisionGlobal.ClientWorker.LoginResponse += ClientWorker_LoginResponse;
            RaceVisionGlobal.ClientWorker.LiveEstimatedPositionResponse += ClientWorker_LiveEstimatedPositionResponse;
            RaceVisionGlobal.ClientWorker.LiveRaceEntryResponse += ClientWorker_LiveRaceEntryResponse;
            RaceVisionGlobal.ClientWorker.LiveRaceStateResponse += ClientWorker_LiveRaceStateResponse;
            RaceVisionGlobal.ClientWorker.RaceEntryByRacePriorResponse += ClientWorker_RaceEntryByRacePriorResponse;
            RaceVisionGlobal.ClientWorker.LiveRaceTimeSyncResponse += ClientWorker_LiveRaceTimeSyncResponse;
        }

        /// <summary>
        /// Sends the four live requests without waiting. Each response is applied by its own
        /// handler whenever it arrives. Called from NavigateTo and after an accepted login.
        /// </summary>
        private void UpdateAll()
        {
            RaceVisionGlobal.ClientWorker.SendLiveRaceStateRequest(new LiveRaceStateRequest());
            RaceVisionGlobal.ClientWorker.SendLiveRaceTimeSyncRequest(new LiveRaceTimeSyncRequest());
            RaceVisionGlobal.ClientWorker.SendLiveRaceEntryRequest(new LiveRaceEntryRequest());
            RaceVisionGlobal.ClientWorker.SendLiveEstimatedPositionRequest(new LiveEstimatedPositionRequest());
        }

        #region Update

        /// <summary>
        /// Reconciles the estimated rows with a server snapshot. It clears them on a class change,
        /// removes rows whose DriverLID is absent, updates matching rows, adds new ones, then
        /// resorts and recomputes visibility.
        /// </summary>
        private void UpdateRaceLiveEstimatedPositions(LiveEstimatedPositionResponse liveEstimatedPositionResponse)
        {
            // The whole body is queued on the UI task factory and the caller returns before it
            // runs, so the bound collection changes only on that thread.
            _uiTaskFactory.StartNew(() =>
            {
                // This test must stay above the assignment of EstimatedPositionRaceClassName. If
                // it moved below, a class change would never clear the list. Clearing means every
                // row of a new class is created fresh rather than updated.
                if (EstimatedPositionRaceClassName != liveEstimatedPositionResponse.EstimatedPositionRaceClassName)
                {
                    EstimatedPositionViewModels.Clear();
                }

                // Scalar fields are copied before the rows are touched. Each setter raises a
                // notification only when its value changed.
                EstimatedPositionSortText = liveEstimatedPositionResponse.EstimatedPositionSortText;
                IsEstimatedFinalPositionVisible = liveEstimatedPositionResponse.IsEstimatedFinalPositionVisible;
                EstimatedPositionRaceClassColor = liveEstimatedPositionResponse.EstimatedPositionRaceClassColor;
                EstimatedPositionRaceClassName = liveEstimatedPositionResponse.EstimatedPositionRaceClassName;

                #region Remove Estimated Position View Model

                // Iterates a ToArray copy because removing items while enumerating the live
                // collection would throw.
                foreach (var estimatedPositionViewModel in EstimatedPositionViewModels.ToArray())
                {
                    // A row stays when any response entry has the same DriverLID. Duplicate ids in
                    // the response keep one row, and that row is updated once for each duplicate
                    // below.
                    if (!liveEstimatedPositionResponse.LiveEstimatedPositions.Where(x => x.DriverLID == estimatedPositionViewModel.DriverLID).Any())
                    {
                        EstimatedPositionViewModels.Remove(estimatedPositionViewModel);
                    }
                }

                #endregion

                #region Update or Add Race Entry Live View Model

                // Example: rows A and B with a response of B and C. A was removed above, B is
                // updated in place and C is appended at the end. The order is fixed by the sort
                // afterwards.
                foreach (var liveEstimatedPosition in liveEstimatedPositionResponse.LiveEstimatedPositions)
                {
                    var estimatedPositionViewModel = EstimatedPositionViewModels.Where(x => x.DriverLID == liveEstimatedPosition.DriverLID).FirstOrDefault();
                    if (estimatedPositionViewModel != null)
                    {
                        estimatedPositionViewModel.UpdateRaceDriverInformation(liveEstimatedPosition);
                    }
                    else
                    {
                        // New rows receive this view model as their parent.
                        EstimatedPositionViewModels.Add(new EstimatedPositionViewModel(this, liveEstimatedPosition));
                    }
                }

                #endregion

                // Sorting runs after the adds, so rows appended at the end move to their Position.
                // The Dispatcher.Invoke inside runs inline because this task is already on the UI
                // thread.
                ResortEstimatedPositions();
                // Recomputed after every update, so an empty response hides the list and the first
                // rows can show it.
                UpdateIsEstimatedPositionsVisible();
            });
        }

        /// <summary>
        /// Visible only with at least one row and the global switch on; either test failing hides
        /// the list. Called after each estimated position update and from the key handler's toggle.
        /// </summary>
        private void UpdateIsEstimatedPositionsVisible()
        {
            if (EstimatedPositionViewModels.Count == 0)
            {
                IsEstimatedPositionsVisible = false;
                return;
            }

            // The switch is read at call time, so a toggle takes effect here without waiting for
            // new data.
            if (!RaceVisionGlobal.ShowEstimatedPositions)
            {
                IsEstimatedPositionsVisible = false;
                return;
            }

            IsEstimatedPositionsVisible = true;
        }

        /// <summary>
        /// Applies a race state snapshot. Unlike the entry and estimated position updates, it is
        /// not queued through _uiTaskFactory and runs on the thread that raised the response event.
        /// </summary>
        private void UpdateLiveRaceState(LiveRaceStateResponse liveRaceStateResponse)
        {
            // A null response is ignored and all previous state stays as it was.
            if (liveRaceStateResponse == null)
            {
                return;
            }

            // Assigned first. A change recomputes LeftDetailMargin through the setter before the
            // rows are touched below.
            IsPermanentNumberVisible = liveRaceStateResponse.IsUsingPermanentCarNumbers;

            // The setter does not refresh RaceMessage, so UpdateRaceState runs right after, using
            // the new state with the current flag.
            RaceState = ConvertServiceRaceDisplayStateToRaceState(liveRaceStateResponse.RaceDisplayState);
            UpdateRaceState();

            // Every row's progress bar is reset to zero on each state response, whether or not the
            // state changed.
            foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
            {
                raceEntryLiveViewModel.UpdateProgressBar(TimeSpan.Zero);
            }

            // The setter also raises IsTopQualifierVisible when the text changes.
            TopQualifierDisplay = liveRaceStateResponse.TopQualifierDisplay;

            // A different round display or race name counts as a new race, and both row
            // collections are replaced with new empty ones for the next responses to fill. This
            // test must run before RoundName and RaceName are overwritten below.
            if (RoundName != liveRaceStateResponse.RoundLetterTypeOrderNumberDisplay || RaceName != liveRaceStateResponse.RaceName)
            {
                RaceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>();
                EstimatedPositionViewModels = new ObservableCollection<EstimatedPositionViewModel>();
            }

            RoundName = liveRaceStateResponse.RoundLetterTypeOrderNumberDisplay;
            RaceName = liveRaceStateResponse.RaceName;
            RaceOrderNumber = liveRaceStateResponse.RaceOrderNumber.ToString();
            // Runs after the names are set. It sends a prior-race request only when the race id
            // has changed.
            CheckForRaceChange(liveRaceStateResponse.RaceLID);

            RaceClassName = liveRaceStateResponse.RaceClassName;
            RaceClassColor = liveRaceStateResponse.RaceClassColor;
            RaceClassInformation = liveRaceStateResponse.RaceClassInformation;

            // Both EQP columns are available only for the Final round type; a missing round type
            // and any other round make both unavailable.
            if (!liveRaceStateResponse.RoundType.HasValue)
            {
                LiveEQPAvailable = false;
                StartEQPAvailable = false;
            }
            else if (liveRaceStateResponse.RoundType == RoundType.Final)
            {
                LiveEQPAvailable = true;
                StartEQPAvailable = true;
            }
            else
            {
                LiveEQPAvailable = false;
                StartEQPAvailable = false;
            }

            // Resorts only when the sorting mode changes. Between mode changes, entry updates keep
            // the rows sorted.
            if (_raceClassSortingType != liveRaceStateResponse.RaceClassSortingType)
            {
                _raceClassSortingType = liveRaceStateResponse.RaceClassSortingType;
                ResortRaceEntryLiveViewModels();
            }

            // Written through the field, so StartType raises no change notification.
            _startType = liveRaceStateResponse.StartType;
            IsDragRaceResultVisible = liveRaceStateResponse.IsDragRaceResultVisible;

            // Raises every time display so the new state's rules apply at once; for example, the
            // countdown hides when the state leaves the pre-start states.
            NotifyAllTime();
        }

        /// <summary>
        /// Sends a RaceEntryByRacePriorRequest with the new race id when it differs from the stored
        /// one. Repeated responses for the same race send nothing, and the reply is handled by
        /// UpdateNextRaceTicker.
        /// </summary>
        private void CheckForRaceChange(long raceLID)
        {
            if (_raceLID != raceLID)
            {
                // The request carries the current race id in LastRaceLID.
                var request = new RaceEntryByRacePriorRequest();
                request.LastRaceLID = raceLID;

                RaceVisionGlobal.ClientWorker.SendRaceEntryByRacePriorRequest(request);
                // Stored only after the send, so if the send throws, the id stays old and the next
                // state response tries again.
                _raceLID = raceLID;
            }
        }

        /// <summary>
        /// Reconciles the row view models with a server snapshot, matched by RaceEntryLID.
        /// </summary>
        private void UpdateLiveRaceEntry(LiveRaceEntryResponse liveRaceEntryResponse)
        {
            // A null response or a missing collection leaves the rows unchanged.
            if (liveRaceEntryResponse == null)
            {
                return;
            }

            // Checked on the calling thread. The queued work reads the property again when it
            // runs, so it uses whatever collection is current then, including one just replaced by
            // a race change.
            if (RaceEntryLiveViewModels == null)
            {
                return;
            }

            // Queued so the bound collection is changed only on the thread that created this view
            // model.
            _uiTaskFactory.StartNew(() =>
            {
                #region Update or Add Race Entry Live View Model

                // Updates and adds come before removals here, the reverse of the estimated
                // position code. Example: rows 1 and 2 with a response of 2 and 3 update 2, add 3,
                // then remove 1.
                foreach (var liveRaceEntry in liveRaceEntryResponse.LiveRaceEntries)
                {
                    var raceEntryLiveViewModel = RaceEntryLiveViewModels.Where(x => x.RaceEntryLID == liveRaceEntry.RaceEntryLID).FirstOrDefault();
                    if (raceEntryLiveViewModel != null)
                    {
                        raceEntryLiveViewModel.UpdateRaceDriverInformation(liveRaceEntry);
                    }
                    else
                    {
                        RaceEntryLiveViewModels.Add(new RaceEntryLiveViewModel(this, liveRaceEntry));
                    }
                }

                #endregion

                #region Remove Race Entry Live View Model

                // The ToArray copy allows removing while iterating. Each row is kept if any
                // response entry has the same RaceEntryLID.
                foreach (var raceEntryLiveViewModel in RaceEntryLiveViewModels.ToArray())
                {
                    if (!liveRaceEntryResponse.LiveRaceEntries.Where(x => x.RaceEntryLID == raceEntryLiveViewModel.RaceEntryLID).Any())
                    {
                        RaceEntryLiveViewModels.Remove(raceEntryLiveViewModel);
                    }
                }

                #endregion

                // Runs inside the queued task, so the sort sees the rows just added and removed.
                ResortRaceEntryLiveViewModels();
            });
        }

        /// <summary>
        /// Replaces the locally ticked clocks with the server's values, and the heartbeat continues
        /// from them. A null response is ignored.
        /// </summary>
        private void UpdateLiveRaceTimeSync(LiveRaceTimeSyncResponse liveRaceTimeSyncResponse)
        {
            if (liveRaceTimeSyncResponse == null)
            {
                return;
            }

            // Notifying properties are set through their setters. The countdown, race length,
            // elapsed and caution clocks are plain fields whose displays NotifyAllTime raises at
            // the end.
            IsTimerRunning = liveRaceTimeSyncResponse.IsTimerRunning;
            // A null value here means no countdown, which hides IsTimeUntilStartVisible.
            _timeUntilStart = liveRaceTimeSyncResponse.TimeUntilStart;
            LengthType = liveRaceTimeSyncResponse.LengthType;
            _raceLength = liveRaceTimeSyncResponse.RaceLength;
            _timeElapsed = liveRaceTimeSyncResponse.TimeElapsed;
            LapsLeft = liveRaceTimeSyncResponse.LapsLeft;
            FlagType = liveRaceTimeSyncResponse.FlagType;
            IsInCaution = liveRaceTimeSyncResponse.IsInCaution;
            _cautionElapsed = liveRaceTimeSyncResponse.CautionElapsed;
            _isClockPausedUnderCaution = liveRaceTimeSyncResponse.IsClockPausedUnderCaution;

            // Runs after FlagType is set, because the message depends on both the state and the
            // flag.
            UpdateRaceState();
            NotifyAllTime();
        }
        #endregion

        /// <summary>
        /// Maps each server display state onto one RaceState. Note the spelling of
        /// RaceTimerFinsihedWaitingForDrivers, which must match the enum member.
        /// </summary>
        private RaceState ConvertServiceRaceDisplayStateToRaceState(RaceDisplayState raceDisplayState)
        {
            switch (raceDisplayState)
            {
                // A missing subscription is shown as Unknown, which gets the same no-race message
                // as NoRace.
                case RaceDisplayState.NoSubscription:
                    return RaceState.Unknown;
                case RaceDisplayState.BumpUpSelection:
                    return RaceState.BumpUpSelection;
                case RaceDisplayState.DriversReady:
                    return RaceState.DriversReady;
                case RaceDisplayState.NoRace:
                    return RaceState.NoRaceLoaded;
                case RaceDisplayState.RaceFinished:
                    return RaceState.RaceFinished;
                case RaceDisplayState.RaceTimeElapsedWaitForRiders:
                    return RaceState.RaceTimerFinsihedWaitingForDrivers;
                case RaceDisplayState.Racing:
                    return RaceState.Racing;
                case RaceDisplayState.StaggeredStartAwaitAllRidersLap1:
                    return RaceState.StaggeredStartAwaitingAllToPassLoop;
                case RaceDisplayState.WaitingOnRiders:
                    return RaceState.WaitingForDriversCrossLoop;
                // Any state not listed above also becomes Unknown.
                default:
                    return RaceState.Unknown;
            }
        }

        /// <summary>
        /// Chooses between the live and drag layouts from the software edition.
        /// </summary>
        private void UpdateRaceView()
        {
            switch (RaceVisionGlobal.SoftwareEdition)
            {
                case SoftwareEdition.Start:
                case SoftwareEdition.Basic:
                case SoftwareEdition.Standard:
                case SoftwareEdition.Pro:
                case SoftwareEdition.Cloud:
                    IsLiveRaceView = true;
                    IsDragRaceView = false;
                    break;
                // Elimination is the only edition that gets the drag layout. It is also the
                // edition that sorts rows by ManualNumber.
                case SoftwareEdition.Elimination:
                    IsLiveRaceView = false;
                    IsDragRaceView = true;
                    break;
                // An unlisted edition leaves both flags as they were, which is false for both on
                // the first call.
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds RaceMessage from _raceState and _flagType. A flag that a state's inner switch
        /// does not list leaves the previous message in place, so Racing with FlagType.None keeps
        /// whatever was shown before.
        /// </summary>
        private void UpdateRaceState()
        {
            switch (_raceState)
            {
                // Unknown, including a missing subscription, shows the same text as no race
                // loaded.
                case RaceState.Unknown:
                case RaceState.NoRaceLoaded:
                    RaceMessage = "No race available to be loaded";
                    break;
                // Before the start, only None and Warmup produce a message. None means crossings
                // are not checked in.
                case RaceState.WaitingForDriversCrossLoop:
                    switch (_flagType)
                    {
                        case FlagType.None:
                            RaceMessage = "Track is cold, crossings do not check in";
                            break;
                        case FlagType.Warmup:
                            // The driver noun comes from DisplayHelper.DriverDisplay. Its second
                            // argument is false everywhere except the finishing message below.
                            RaceMessage = string.Format("Waiting for the {0}(s) to check in", DisplayHelper.DriverDisplay(false, false));
                            break;
                        default:
                            break;
                    }
                    break;
                case RaceState.DriversReady:
                    switch (_flagType)
                    {
                        case FlagType.None:
                            RaceMessage = "Track is cold, crossings do not check in";
                            break;
                        case FlagType.Warmup:
                            RaceMessage = string.Format("All {0}(s) checked in", DisplayHelper.DriverDisplay(false, false));
                            break;
                        default:
                            break;
                    }
                    break;
                // Green, Red and White share one message. Yellow and Caution give the same caution
                // text through separate cases.
                case RaceState.StaggeredStartAwaitingAllToPassLoop:
                    switch (_flagType)
                    {
                        // The same flag grouping repeats for Racing and for the timer-finished
                        // state below.
                        case FlagType.Green:
                        case FlagType.Red:
                        case FlagType.White:
                            RaceMessage = string.Format("Waiting for the {0}(s) to all cross the loop for their staggered start", DisplayHelper.DriverDisplay(false, false));
                            break;
                        case FlagType.Yellow:
                            RaceMessage = "Caution on the track";
                            break;
                        case FlagType.Caution:
                            RaceMessage = "Caution on the track";
                            break;
                        default:
                            break;
                    }
                    break;
                case RaceState.Racing:
                    switch (_flagType)
                    {
                        case FlagType.Green:
                        case FlagType.Red:
                        case FlagType.White:
                            RaceMessage = "Racing in progress";
                            break;
                        case FlagType.Yellow:
                            RaceMessage = "Caution on the track";
                            break;
                        case FlagType.Caution:
                            RaceMessage = "Caution on the track";
                            break;
                        default:
                            break;
                    }
                    break;
                // State spelled as in the RaceState enum. Reached after the race timer runs out
                // while drivers are still finishing.
                case RaceState.RaceTimerFinsihedWaitingForDrivers:
                    switch (_flagType)
                    {
                        case FlagType.Green:
                        case FlagType.Red:
                        case FlagType.White:
                            // The only message that passes true as the second DriverDisplay
                            // argument.
                            RaceMessage = string.Format("Waiting for {0} to finish", DisplayHelper.DriverDisplay(false, true));
                            break;
                        case FlagType.Yellow:
                            RaceMessage = "Caution on the track";
                            break;
                        case FlagType.Caution:
                            RaceMessage = "Caution on the track";
                            break;
                        default:
                            break;
                    }
                    break;
                // BumpUpSelection and RaceFinished set their message whatever the flag is.
                case RaceState.BumpUpSelection:
                    RaceMessage = string.Format("Waiting for selection of advancing {0}(s) to finish", DisplayHelper.DriverDisplay(false, false));
                    break;
                case RaceState.RaceFinished:
                    RaceMessage = "Race is finished";
                    break;
                default:
                    break;
            }

            //Work around. Force last position reachers to refresh animation.
            foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
            {
                // Runs on every UpdateRaceState call, so it fires on each state and time sync
                // response as well as at start-up and after a culture change.
                raceEntryLiveViewModel.RefreshIsRaceFinished();
            }
        }

        /// <summary>
        /// Elimination orders rows by ManualNumber. Other editions order by Position, or by class
        /// order number and then Position when sorting by race class. OrderBy is stable, so ties
        /// keep their current relative order.
        /// </summary>
        private void ResortRaceEntryLiveViewModels()
        {
            if (RaceVisionGlobal.SoftwareEdition == SoftwareEdition.Elimination)
            {
                // Sorted into a separate list first, so the in-place moves below work against a
                // fixed target order.
                var sortedRaceEntryLiveViewModels = _raceEntryLiveViewModels.OrderBy(x => x.ManualNumber).ToList();
                SortRaceOnUIThread(sortedRaceEntryLiveViewModels, true);
            }
            else
            {
                // The Position order is computed first and then replaced when sorting by class, so
                // only one of the two lists is used.
                var sortedRaceEntryLiveViewModels = _raceEntryLiveViewModels.OrderBy(x => x.Position).ToList();
                if (_raceClassSortingType == RaceClassSortingType.ByRaceClass)
                {
                    // Example: class orders 1 and 2 with positions 3, 1 and 2 give all class 1
                    // rows by position, then all class 2 rows by position.
                    sortedRaceEntryLiveViewModels = _raceEntryLiveViewModels.OrderBy(x => x.EventRaceClassSettingsOrderNumber).ThenBy(x => x.Position).ToList();
                }

                SortRaceOnUIThread(sortedRaceEntryLiveViewModels, true);
            }

            // Raises the collection property after the moves. The moves themselves already raise
            // collection change events.
            NotifyPropertyChanged("RaceEntryLiveViewModels");
        }

        /// <summary>
        /// Orders the estimated rows by Position and moves them into place on the dispatcher, using
        /// the same algorithm as the race rows.
        /// </summary>
        private void ResortEstimatedPositions()
        {
            var sortedRaceEntryLiveViewModels = _estimatedPositionViewModels.OrderBy(x => x.Position).ToList();
            SortEstimatedPositionsOnUIThread(sortedRaceEntryLiveViewModels, true);

            NotifyPropertyChanged("RaceEntryLiveViewModels");
        }

        /// <summary>
        /// Rearranges the collection into the sorted order using only Move calls, so bound items
        /// keep their identity. The loop takes each target index i from 0 upward and moves the item
        /// that belongs there from wherever it is. Example: current C,A,B and sorted A,B,C. At i=0,
        /// A moves from 1 to 0, giving A,C,B. At i=1, B moves from 2 to 1, giving A,B,C. At i=2
        /// nothing moves. The list must hold the same items as the collection.
        /// </summary>
        private void SortRaceOnUIThread(System.Collections.Generic.List<RaceEntryLiveViewModel> sortedRaceEntryLiveViewModels, bool forceUIThread)
        {
            if (forceUIThread)
            {
                // Dispatcher.Invoke runs the loop synchronously on the UI thread and blocks the
                // caller until it finishes. From the UI thread itself, it runs inline.
                RaceVisionGlobal.App.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        for (int i = 0; i < sortedRaceEntryLiveViewModels.Count(); i++)
                        {
                            // IndexOf is a linear search called up to twice for each position, so
                            // the cost grows with the square of the row count.
                            if (_raceEntryLiveViewModels.IndexOf(sortedRaceEntryLiveViewModels[i]) != i)
                            {
                                _raceEntryLiveViewModels.Move(_raceEntryLiveViewModels.IndexOf(sortedRaceEntryLiveViewModels[i]), i);
                            }
                        }
                    }));
            }
            else
            {
                // Without forcing, the same loop runs on the caller's thread. Every call in this
                // class passes true.
                for (int i = 0; i < sortedRaceEntryLiveViewModels.Count(); i++)
                {
                    if (_raceEntryLiveViewModels.IndexOf(sortedRaceEntryLiveViewModels[i]) != i)
                    {
                        _raceEntryLiveViewModels.Move(_raceEntryLiveViewModels.IndexOf(sortedRaceEntryLiveViewModels[i]), i);
                    }
                }
            }
        }

        /// <summary>
        /// Same in-place Move algorithm as SortRaceOnUIThread, applied to the estimated position
        /// collection.
        /// </summary>
        private void SortEstimatedPositionsOnUIThread(System.Collections.Generic.List<EstimatedPositionViewModel> sortedEstimatedPositionViewModels, bool forceUIThread)
        {
            if (forceUIThread)
            {
                RaceVisionGlobal.App.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        for (int i = 0; i < sortedEstimatedPositionViewModels.Count(); i++)
                        {
                            if (_estimatedPositionViewModels.IndexOf(sortedEstimatedPositionViewModels[i]) != i)
                            {
                                _estimatedPositionViewModels.Move(_estimatedPositionViewModels.IndexOf(sortedEstimatedPositionViewModels[i]), i);
                            }
                        }
                    }));
            }
            else
            {
                for (int i = 0; i < sortedEstimatedPositionViewModels.Count(); i++)
                {
                    if (_estimatedPositionViewModels.IndexOf(sortedEstimatedPositionViewModels[i]) != i)
                    {
                        _estimatedPositionViewModels.Move(_estimatedPositionViewModels.IndexOf(sortedEstimatedPositionViewModels[i]), i);
                    }
                }
            }
        }

        /// <summary>
        /// The countdown belongs only to the two pre-start states in which drivers check in.
        /// </summary>
        private bool IsRaceStateShowingTimeUntilStart()
        {
            if (_raceState == RaceState.WaitingForDriversCrossLoop || _raceState == RaceState.DriversReady)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises the five computed time properties together. Their getters read fields that ticks
        /// and syncs change without notification, so this call is how the view sees new times.
        /// </summary>
        private void NotifyAllTime()
        {
            NotifyPropertyChanged("IsTimeUntilStartVisible");
            NotifyPropertyChanged("TimeUntilStartDisplay");

            NotifyPropertyChanged("TimeElapsedDisplay");
            NotifyPropertyChanged("TimeLeftDisplay");

            NotifyPropertyChanged("CautionElapsedDisplay");
        }

        /// <summary>
        /// Advances the local clocks by the wall time since _lastTick. Example: with _lastTick 0.25
        /// s ago and racing without caution, 0.25 s is added to _timeElapsed. Under caution, the
        /// same 0.25 s goes to _cautionElapsed and the race clock does not move.
        /// </summary>
        private void TickRaceInformation()
        {
            try
            {
                switch (_raceState)
                {
                    // No race, waiting and ready share the pre-start handling. NoRaceLoaded also
                    // ticks an existing countdown.
                    case RaceState.NoRaceLoaded:
                    case RaceState.WaitingForDriversCrossLoop:
                    case RaceState.DriversReady:
                        IsRaceRunning = false;
                        if (_timeUntilStart != null && _isTimerRunning)
                        {
                            // The countdown shrinks only when it exists and the timer runs.
                            // Without a fresh sync it keeps shrinking past zero into negative
                            // values.
                            _timeUntilStart = _timeUntilStart.Value.Subtract(DateTime.Now.Subtract(_lastTick));
                        }
                        break;
                    // Running states clear the countdown, which also hides
                    // IsTimeUntilStartVisible, and advance exactly one of the two clocks.
                    case RaceState.StaggeredStartAwaitingAllToPassLoop:
                    case RaceState.Racing:
                    case RaceState.RaceTimerFinsihedWaitingForDrivers:
                        IsRaceRunning = true;
                        _timeUntilStart = null;
                        // Reads the IsInCaution property, which holds the value from the last time
                        // sync.
                        if (IsInCaution)
                        {
                            _cautionElapsed = _cautionElapsed.Add(DateTime.Now.Subtract(_lastTick));
                        }
                        else
                        {
                            _timeElapsed = _timeElapsed.Add(DateTime.Now.Subtract(_lastTick));
                        }
                        break;
                    // Bump-up selection counts as running but advances no clock.
                    case RaceState.BumpUpSelection:
                        IsRaceRunning = true;
                        _timeUntilStart = null;
                        break;
                    // After the finish, both clocks stop at their last values until the next sync.
                    case RaceState.RaceFinished:
                        IsRaceRunning = false;
                        _timeUntilStart = null;
                        break;
                    // Unknown falls to the default case, leaving IsRaceRunning and the countdown
                    // untouched.
                    default:
                        break;
                }

                NotifyAllTime();
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the heartbeat handler goes on to the
                // row ticks.
                Logger.Log("TickRaceInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Calls Tick on each row. An exception from any row, including one caused by a collection
        /// change during the loop, is logged and ends the pass, so later rows miss that tick.
        /// </summary>
        private void TickRaceDriverInformation()
        {
            // The property and the field refer to the same collection; this check runs before the
            // loop over the field.
            if (RaceEntryLiveViewModels == null)
            {
                return;
            }

            try
            {
                // Iterates the live collection rather than a copy, unlike most other row loops in
                // this class.
                foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels)
                {
                    raceEntryLiveViewModel.Tick();
                }
            }
            catch (Exception ex)
            {
                Logger.Log("TickRaceDriverInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Maps the zoom setting linearly to scale: 0.5 plus 0.05 per step, so 10 gives 1.0 and 20
        /// gives 1.5. Both axes always get the same factor.
        /// </summary>
        private void UpdateDisplayZoom()
        {
            ScaleX = 0.50f + 0.05f * RaceVisionGlobal.RaceDisplayZoom;
            ScaleY = 0.50f + 0.05f * RaceVisionGlobal.RaceDisplayZoom;
        }

        /// <summary>
        /// Re-notifies every timing color property, then calls UpdateBackgroundColor on each row.
        /// </summary>
        private void UpdateTimingColorSetting()
        {
            NotifyPropertyChanged("ChaseGroupingsFirstSeconds");
            NotifyPropertyChanged("ChaseGroupingsFirstColor");
            NotifyPropertyChanged("ChaseGroupingsSecondSeconds");
            NotifyPropertyChanged("ChaseGroupingsSecondColor");

            NotifyPropertyChanged("ColorNotCheckedIn");
            NotifyPropertyChanged("ColorLapCrossed");
            NotifyPropertyChanged("ColorInvalidLap");
            NotifyPropertyChanged("ColorExceededTime");
            NotifyPropertyChanged("ColorLastLapFastest");
            NotifyPropertyChanged("ColorLastLapBad");
            NotifyPropertyChanged("ColorFastestLapOfRace");
            NotifyPropertyChanged("ColorSectorActive");
            NotifyPropertyChanged("ColorSegmentActive");
            NotifyPropertyChanged("ColorJokerLaneActive");
            NotifyPropertyChanged("ColorPitLaneActive");
            NotifyPropertyChanged("ColorFinalLap");
            NotifyPropertyChanged("ColorLapCrossedForFinish");
            NotifyPropertyChanged("ColorRaceComplete");

            // Iterates a copy of the rows, so the call on each row works against a fixed list.
            foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
            {
                raceEntryLiveViewModel.UpdateBackgroundColor();
            }
        }
        /// <summary>
        /// Re-notifies every column visibility and order property, rebuilds LeftDetailMargin from
        /// zero and then informs each row. Called from Initialize, on TimingColumnSettingChanged
        /// events and when IsPermanentNumberVisible changes.
        /// </summary>
        private void UpdateTimingColumnSetting()
        {
            NotifyPropertyChanged("PositionOrderNumber");

            NotifyPropertyChanged("TransPaceVisible");
            NotifyPropertyChanged("TransPaceOrderNumber");

            NotifyPropertyChanged("CarNumberOrderNumber");
            NotifyPropertyChanged("PermanentCarNumberOrderNumber");
            NotifyPropertyChanged("DriverPictureVisible");
            NotifyPropertyChanged("DriverPictureOrderNumber");
            NotifyPropertyChanged("ManufacturerVisible");
            NotifyPropertyChanged("ManufacturerOrderNumber");
            NotifyPropertyChanged("ChassisManufacturerVisible");
            NotifyPropertyChanged("ChassisManufacturerOrderNumber");
            NotifyPropertyChanged("CountryFlagVisible");
            NotifyPropertyChanged("CountryFlagOrderNumber");
            NotifyPropertyChanged("GroupingsVisible");
            NotifyPropertyChanged("GroupingsOrderNumber");
            NotifyPropertyChanged("DriverNameVisible");
            NotifyPropertyChanged("DriverNameOrderNumber");
            NotifyPropertyChanged("LapsVisible");
            NotifyPropertyChanged("LapsOrderNumber");
            NotifyPropertyChanged("LapTimeVisible");
            NotifyPropertyChanged("LapTimeOrderNumber");
            NotifyPropertyChanged("SpeedVisible");
            NotifyPropertyChanged("SpeedOrderNumber");
            NotifyPropertyChanged("RaceLineVisible");
            NotifyPropertyChanged("RaceLineOrderNumber");

            NotifyPropertyChanged("Sector1Visible");
            NotifyPropertyChanged("Sector1OrderNumber");
            NotifyPropertyChanged("Sector2Visible");
            NotifyPropertyChanged("Sector2OrderNumber");
            NotifyPropertyChanged("Sector3Visible");
            NotifyPropertyChanged("Sector3OrderNumber");
            NotifyPropertyChanged("Sector4Visible");
            NotifyPropertyChanged("Sector4OrderNumber");
            NotifyPropertyChanged("Sector5Visible");
            NotifyPropertyChanged("Sector5OrderNumber");
            NotifyPropertyChanged("Sector6Visible");
            NotifyPropertyChanged("Sector6OrderNumber");
            NotifyPropertyChanged("Sector7Visible");
            NotifyPropertyChanged("Sector7OrderNumber");
            NotifyPropertyChanged("Sector8Visible");
            NotifyPropertyChanged("Sector8OrderNumber");
            NotifyPropertyChanged("Sector9Visible");
            NotifyPropertyChanged("Sector9OrderNumber");
            NotifyPropertyChanged("Sector10Visible");
            NotifyPropertyChanged("Sector10OrderNumber");
            NotifyPropertyChanged("Sector11Visible");
            NotifyPropertyChanged("Sector11OrderNumber");
            NotifyPropertyChanged("Sector12Visible");
            NotifyPropertyChanged("Sector12OrderNumber");
            NotifyPropertyChanged("Sector13Visible");
            NotifyPropertyChanged("Sector13OrderNumber");
            NotifyPropertyChanged("Sector14Visible");
            NotifyPropertyChanged("Sector14OrderNumber");
            NotifyPropertyChanged("Sector15Visible");
            NotifyPropertyChanged("Sector15OrderNumber");
            NotifyPropertyChanged("Sector16Visible");
            NotifyPropertyChanged("Sector16OrderNumber");
            NotifyPropertyChanged("Sector17Visible");
            NotifyPropertyChanged("Sector17OrderNumber");
            NotifyPropertyChanged("Sector18Visible");
            NotifyPropertyChanged("Sector18OrderNumber");
            NotifyPropertyChanged("Sector19Visible");
            NotifyPropertyChanged("Sector19OrderNumber");
            NotifyPropertyChanged("Sector20Visible");
            NotifyPropertyChanged("Sector20OrderNumber");

            NotifyPropertyChanged("Segment1Visible");
            NotifyPropertyChanged("Segment1OrderNumber");
            NotifyPropertyChanged("Segment2Visible");
            NotifyPropertyChanged("Segment2OrderNumber");
            NotifyPropertyChanged("Segment3Visible");
            NotifyPropertyChanged("Segment3OrderNumber");
            NotifyPropertyChanged("Segment4Visible");
            NotifyPropertyChanged("Segment4OrderNumber");
            NotifyPropertyChanged("Segment5Visible");
            NotifyPropertyChanged("Segment5OrderNumber");
            NotifyPropertyChanged("Segment6Visible");
            NotifyPropertyChanged("Segment6OrderNumber");
            NotifyPropertyChanged("Segment7Visible");
            NotifyPropertyChanged("Segment7OrderNumber");
            NotifyPropertyChanged("Segment8Visible");
            NotifyPropertyChanged("Segment8OrderNumber");
            NotifyPropertyChanged("Segment9Visible");
            NotifyPropertyChanged("Segment9OrderNumber");
            NotifyPropertyChanged("Segment10Visible");
            NotifyPropertyChanged("Segment10OrderNumber");
            NotifyPropertyChanged("Segment11Visible");
            NotifyPropertyChanged("Segment11OrderNumber");
            NotifyPropertyChanged("Segment12Visible");
            NotifyPropertyChanged("Segment12OrderNumber");
            NotifyPropertyChanged("Segment13Visible");
            NotifyPropertyChanged("Segment13OrderNumber");
            NotifyPropertyChanged("Segment14Visible");
            NotifyPropertyChanged("Segment14OrderNumber");
            NotifyPropertyChanged("Segment15Visible");
            NotifyPropertyChanged("Segment15OrderNumber");
            NotifyPropertyChanged("Segment16Visible");
            NotifyPropertyChanged("Segment16OrderNumber");
            NotifyPropertyChanged("Segment17Visible");
            NotifyPropertyChanged("Segment17OrderNumber");
            NotifyPropertyChanged("Segment18Visible");
            NotifyPropertyChanged("Segment18OrderNumber");
            NotifyPropertyChanged("Segment19Visible");
            NotifyPropertyChanged("Segment19OrderNumber");
            NotifyPropertyChanged("Segment20Visible");
            NotifyPropertyChanged("Segment20OrderNumber");

            NotifyPropertyChanged("JokerLaneVisible");
            NotifyPropertyChanged("JokerLaneOrderNumber");
            NotifyPropertyChanged("PitTimeVisible");
            NotifyPropertyChanged("PitTimeOrderNumber");
            NotifyPropertyChanged("PitLastVisible");
            NotifyPropertyChanged("PitLastOrderNumber");
            NotifyPropertyChanged("PaceVisible");
            NotifyPropertyChanged("PaceOrderNumber");
            NotifyPropertyChanged("BehindLeadVisible");
            NotifyPropertyChanged("BehindLeadOrderNumber");
            NotifyPropertyChanged("BehindNextVisible");
            NotifyPropertyChanged("BehindNextOrderNumber");
            NotifyPropertyChanged("TimeVisible");
            NotifyPropertyChanged("TimeOrderNumber");
            NotifyPropertyChanged("ClockUpVisible");
            NotifyPropertyChanged("ClockUpOrderNumber");
            NotifyPropertyChanged("ClockDownVisible");
            NotifyPropertyChanged("ClockDownOrderNumber");
            NotifyPropertyChanged("AverageVisible");
            NotifyPropertyChanged("AverageOrderNumber");
            NotifyPropertyChanged("FastVisible");
            NotifyPropertyChanged("FastOrderNumber");
            NotifyPropertyChanged("Top2ConsecutiveVisible");
            NotifyPropertyChanged("Top2ConsecutiveOrderNumber");
            NotifyPropertyChanged("Top3ConsecutiveVisible");
            NotifyPropertyChanged("Top3ConsecutiveOrderNumber");
            NotifyPropertyChanged("LiveEQPAvailable");
            NotifyPropertyChanged("LiveEQPVisible");
            NotifyPropertyChanged("LiveEQPOrderNumber");
            NotifyPropertyChanged("StartEQPAvailable");
            NotifyPropertyChanged("StartEQPVisible");
            NotifyPropertyChanged("StartEQPOrderNumber");
            NotifyPropertyChanged("TransponderInfoVisible");
            NotifyPropertyChanged("TransponderInfoOrderNumber");
            NotifyPropertyChanged("Top5AverageVisible");
            NotifyPropertyChanged("Top5AverageOrderNumber");
            NotifyPropertyChanged("Top10AverageVisible");
            NotifyPropertyChanged("Top10AverageOrderNumber");
            NotifyPropertyChanged("Top15AverageVisible");
            NotifyPropertyChanged("Top15AverageOrderNumber");
            NotifyPropertyChanged("HoleShotTimeVisible");
            NotifyPropertyChanged("HoleShotTimeOrderNumber");
            NotifyPropertyChanged("SectorOrderNumberVisible");
            NotifyPropertyChanged("SectorOrderNumberOrderNumber");
            NotifyPropertyChanged("SplitOrderNumberVisible");
            NotifyPropertyChanged("SplitOrderNumberOrderNumber");

            NotifyPropertyChanged("DetailsClassVisible");
            NotifyPropertyChanged("DetailsPersonalBestVisible");
            NotifyPropertyChanged("DetailsLapsVisible");

            // Starts from the position width and adds each visible left-side column. Example:
            // trans pace hidden, car numbers shown, picture and flag visible, manufacturers and
            // groupings hidden: 45 + 50 + 39 + 60 + 5 = 199.
            _leftDetailMargin = COLUMN_WIDTH_POSITION;
            if (TransPaceVisible)
            {
                _leftDetailMargin += COLUMN_WIDTH_TRANS_PACE;
            }
            // Exactly one of car number (50) and permanent number (75) is added, chosen by
            // IsPermanentNumberVisible.
            if (!IsPermanentNumberVisible)
            {
                _leftDetailMargin += COLUMN_WIDTH_CAR_NUMBER;
            }
            if (IsPermanentNumberVisible)
            {
                _leftDetailMargin += COLUMN_WIDTH_PERMANENT_NUMBER;
            }
            if (DriverPictureVisible)
            {
                _leftDetailMargin += COLUMN_WIDTH_PIC;
            }
            // Uses the plan-gated getters, so the manufacturer columns add nothing on plans
            // without them, even when enabled in settings.
            if (ManufacturerVisible)
            {
                _leftDetailMargin += COLUMN_WIDTH_MANUFACTURER;
            }
            if (ChassisManufacturerVisible)
            {
                _leftDetailMargin += COLUMN_WIDTH_CHASSIS_MANUFACTURER;
            }
            if (CountryFlagVisible)
            {
                _leftDetailMargin += COLUMN_WIDTH_FLAG;
            }
            if (GroupingsVisible)
            {
                _leftDetailMargin += COLUMN_WIDTH_GP;
            }

            // The fixed margin is added last, after all optional columns.
            _leftDetailMargin += COLUMN_WIDTH_LEFT_MARGIN;

            // Rows are informed only after the margin is final. During Initialize the collection
            // is still empty, so no row is called.
            foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels)
            {
                raceEntryLiveViewModel.UpdateLeftDetailMargin();
            }
        }

        /// <summary>
        /// Stores the race from the prior-race response and re-notifies its four derived texts; the
        /// getters handle a null race. The ticker entries are copied into a new
        /// ObservableCollection.
        /// </summary>
        private void UpdateNextRaceTicker(RaceEntryByRacePriorResponse raceEntryByRacePriorResponse)
        {
            _nextRace = raceEntryByRacePriorResponse.Race;
            NotifyPropertyChanged("NextRaceOrderNumber");
            NotifyPropertyChanged("NextRaceClassColor");
            NotifyPropertyChanged("NextRaceClassName");
            NotifyPropertyChanged("NextRaceInformation");

            // Building a new collection from the response list copies the entries, so later
            // changes to the response's list do not reach the view.
            NextRaceTickerRaceEntries = new ObservableCollection<RaceEntry>(raceEntryByRacePriorResponse.RaceEntries);
        }

        /// <summary>
        /// Raised with a null sender when the ticker width changes and when the ticker is switched
        /// on in Initialize or RaceSettingChanged.
        /// </summary>
        public event EventHandler NextRaceAnimationChange;
        /// <summary>
        /// The null check skips the call when nothing has subscribed.
        /// </summary>
        public void OnNextRaceAnimationChange()
        {
            if (NextRaceAnimationChange != null)
            {
                NextRaceAnimationChange(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Per-heartbeat work: tick the race clocks, tick each row, then move the tick baseline
        /// forward.
        /// </summary>
        private void RaceVisionGlobal_HeartbeatTimerElapsed(object sender, EventArgs e)
        {
            // A heartbeat that arrives during a running pass is skipped. Its time is not lost,
            // because _lastTick has not moved yet and the next pass covers the whole interval.
            if (_heartbeatProcessing)
            {
                return;
            }

            _heartbeatProcessing = true;
            try
            {
                TickRaceInformation();
                TickRaceDriverInformation();
                // Moved only after both ticks, so the interval since the previous heartbeat is
                // added once.
                _lastTick = DateTime.Now;
            }
            catch (Exception ex)
            {
                Logger.Log("RaceVisionGlobal_HeartbeatTimerElapsed Error", ex.ToString(), "ErrorLog.txt");
            }

            // Cleared after the catch, so a logged exception still releases the guard for the next
            // heartbeat.
            _heartbeatProcessing = false;
        }

        /// <summary>
        /// Raises the window width and the ticker scroll distance derived from it; the ticker width
        /// itself is unchanged.
        /// </summary>
        private void RaceVisionGlobal_WindowResizeRequest(object sender, EventArgs e)
        {
            NotifyPropertyChanged("WindowWidth");
            NotifyPropertyChanged("NextRaceTickerScrollTo");
        }

        /// <summary>
        /// Re-notifies the driver display and unit types and rebuilds RaceMessage, whose wording
        /// comes from DisplayHelper.DriverDisplay.
        /// </summary>
        private void RaceVisionGlobal_AfterCultureChange(object sender, EventArgs e)
        {
            NotifyPropertyChanged("DriverDisplayType");
            NotifyPropertyChanged("MeasurementUnitType");

            UpdateRaceState();
        }

        /// <summary>
        /// Casts the arguments to KeyDownEventArgs, which throws InvalidCastException for any other
        /// type. When E is true it flips the global ShowEstimatedPositions switch and recomputes
        /// visibility.
        /// </summary>
        private void RaceVisionGlobal_KeyPressed(object sender, EventArgs e)
        {
            if (((KeyDownEventArgs)e).E)
            {
                RaceVisionGlobal.ShowEstimatedPositions = !RaceVisionGlobal.ShowEstimatedPositions;
                UpdateIsEstimatedPositionsVisible();
            }
        }

        /// <summary>
        /// Re-notifies the three general colors and asks each estimated row to update its row
        /// color.
        /// </summary>
        private void RaceVisionGlobal_GeneralSettingChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged("PrimaryForegroundColor");
            NotifyPropertyChanged("PrimaryBackgroundColor");
            NotifyPropertyChanged("LiveContentBackgroundColor");

            // Iterates the live collection of estimated rows, not a copy.
            foreach (var estimatedPositionViewModel in _estimatedPositionViewModels)
            {
                estimatedPositionViewModel.UpdateRowColor();
            }
        }

        /// <summary>
        /// Re-notifies the lane, display and unit types and every sector and segment name, then
        /// asks each row to refresh its speed trap and race line data.
        /// </summary>
        private void RaceVisionGlobal_LiveSettingChange(object sender, EventArgs e)
        {
            NotifyPropertyChanged("DragLaneType");
            NotifyPropertyChanged("DriverDisplayType");
            NotifyPropertyChanged("MeasurementUnitType");

            #region Notify Tower Settings

            NotifyPropertyChanged("Sector1Name");
            NotifyPropertyChanged("Sector2Name");
            NotifyPropertyChanged("Sector3Name");
            NotifyPropertyChanged("Sector4Name");
            NotifyPropertyChanged("Sector5Name");
            NotifyPropertyChanged("Sector6Name");
            NotifyPropertyChanged("Sector7Name");
            NotifyPropertyChanged("Sector8Name");
            NotifyPropertyChanged("Sector9Name");
            NotifyPropertyChanged("Sector10Name");
            NotifyPropertyChanged("Sector11Name");
            NotifyPropertyChanged("Sector12Name");
            NotifyPropertyChanged("Sector13Name");
            NotifyPropertyChanged("Sector14Name");
            NotifyPropertyChanged("Sector15Name");
            NotifyPropertyChanged("Sector16Name");
            NotifyPropertyChanged("Sector17Name");
            NotifyPropertyChanged("Sector18Name");
            NotifyPropertyChanged("Sector19Name");
            NotifyPropertyChanged("Sector20Name");

            NotifyPropertyChanged("Segment1Name");
            NotifyPropertyChanged("Segment2Name");
            NotifyPropertyChanged("Segment3Name");
            NotifyPropertyChanged("Segment4Name");
            NotifyPropertyChanged("Segment5Name");
            NotifyPropertyChanged("Segment6Name");
            NotifyPropertyChanged("Segment7Name");
            NotifyPropertyChanged("Segment8Name");
            NotifyPropertyChanged("Segment9Name");
            NotifyPropertyChanged("Segment10Name");
            NotifyPropertyChanged("Segment11Name");
            NotifyPropertyChanged("Segment12Name");
            NotifyPropertyChanged("Segment13Name");
            NotifyPropertyChanged("Segment14Name");
            NotifyPropertyChanged("Segment15Name");
            NotifyPropertyChanged("Segment16Name");
            NotifyPropertyChanged("Segment17Name");
            NotifyPropertyChanged("Segment18Name");
            NotifyPropertyChanged("Segment19Name");
            NotifyPropertyChanged("Segment20Name");

            #endregion

            // Iterates the live row collection, not a copy.
            foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels)
            {
                raceEntryLiveViewModel.ForceRefreshSpeedTrapRaceLineData();
            }

            // Re-evaluates the live or drag layout from the current software edition.
            UpdateRaceView();
        }

        /// <summary>
        /// Applies the same estimated position, ticker and zoom rules as Initialize. Unlike at
        /// start-up, the collection may now hold rows, so estimated positions can become visible
        /// here.
        /// </summary>
        private void RaceVisionGlobal_RaceSettingChanged(object sender, EventArgs e)
        {
            // Repeats the visibility test of UpdateIsEstimatedPositionsVisible inline, with an
            // added null check on the collection.
            if (_estimatedPositionViewModels == null || _estimatedPositionViewModels.Count == 0 || !RaceVisionGlobal.ShowEstimatedPositions)
            {
                IsEstimatedPositionsVisible = false;
            }
            else
            {
                IsEstimatedPositionsVisible = true;
            }

            if (!RaceVisionGlobal.RaceShowNextRaceTicker)
            {
                IsNextRaceTickerVisible = false;
            }
            else
            {
                IsNextRaceTickerVisible = true;
                // Raised every time this handler runs with the ticker enabled, even if the ticker
                // was already visible.
                OnNextRaceAnimationChange();
            }

            // Reapplies the zoom, since a race setting change may carry a new zoom value.
            UpdateDisplayZoom();
        }

        /// <summary>
        /// Forwards to UpdateTimingColorSetting, which re-notifies the colors and updates the row
        /// backgrounds.
        /// </summary>
        private void RaceVisionGlobal_TimingColorSettingChanged(object sender, EventArgs e)
        {
            UpdateTimingColorSetting();
        }

        /// <summary>
        /// Forwards to UpdateTimingColumnSetting, which re-notifies the columns and rebuilds the
        /// margin.
        /// </summary>
        private void RaceVisionGlobal_TimingColumnSettingChanged(object sender, EventArgs e)
        {
            UpdateTimingColumnSetting();
        }

        /// <summary>
        /// An accepted login sends the full set of live requests again, and a rejected login
        /// changes nothing.
        /// </summary>
        private void ClientWorker_LoginResponse(object sender, EventArgs e)
        {
            // Each ClientWorker handler casts its arguments to the ClientResponseEventArgs type
            // for its response, and any other argument type throws InvalidCastException.
            var loginResponse = ((ClientResponseEventArgs<LoginResponse>)e).Response;
            if (loginResponse.IsLoginAccepted)
            {
                UpdateAll();
            }

        }

        /// <summary>
        /// Passes the response on. The update itself is queued onto the UI task factory.
        /// </summary>
        private void ClientWorker_LiveEstimatedPositionResponse(object sender, EventArgs e)
        {
            var liveEstimatedPositionResponse = ((ClientResponseEventArgs<LiveEstimatedPositionResponse>)e).Response;
            UpdateRaceLiveEstimatedPositions(liveEstimatedPositionResponse);
        }


        /// <summary>
        /// Passes the response on. The state update runs on this handler's thread, not through the
        /// task factory.
        /// </summary>
        private void ClientWorker_LiveRaceStateResponse(object sender, EventArgs e)
        {
            var liveRaceStateResponse = ((ClientResponseEventArgs<LiveRaceStateResponse>)e).Response;
            UpdateLiveRaceState(liveRaceStateResponse);
        }

        /// <summary>
        /// Feeds the ticker with the race and entries returned for the id sent by
        /// CheckForRaceChange.
        /// </summary>
        private void ClientWorker_RaceEntryByRacePriorResponse(object sender, EventArgs e)
        {
            var raceEntryByRacePriorResponse = ((ClientResponseEventArgs<RaceEntryByRacePriorResponse>)e).Response;
            UpdateNextRaceTicker(raceEntryByRacePriorResponse);
        }

        /// <summary>
        /// Passes the response on. UpdateLiveRaceEntry checks for null and queues the reconcile.
        /// </summary>
        private void ClientWorker_LiveRaceEntryResponse(object sender, EventArgs e)
        {
            var liveRaceEntryResponse = ((ClientResponseEventArgs<LiveRaceEntryResponse>)e).Response;
            UpdateLiveRaceEntry(liveRaceEntryResponse);
        }

        /// <summary>
        /// Passes the response on. UpdateLiveRaceTimeSync checks for null and replaces the local
        /// clocks.
        /// </summary>
        private void ClientWorker_LiveRaceTimeSyncResponse(object sender, EventArgs e)
        {
            var liveRaceTimeSyncResponse = ((ClientResponseEventArgs<LiveRaceTimeSyncResponse>)e).Response;
            UpdateLiveRaceTimeSync(liveRaceTimeSyncResponse);
        }
    }
}
