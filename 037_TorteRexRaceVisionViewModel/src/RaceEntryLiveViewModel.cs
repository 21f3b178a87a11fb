/*
 * Shows one race entry's live timing row in a data-bound view. It copies each LiveRaceEntry
 * snapshot into properties that raise change notifications, then works out row colours, clock text
 * and a lap progress bar from them. The constructor stores the parent RaceViewModel, seeds the
 * timing state in Initialize and loads the first snapshot through RefreshData. Later snapshots
 * arrive through UpdateRaceDriverInformation, which accepts only the entry with the same
 * RaceEntryLID. Between snapshots, Tick advances local stopwatches (hit flash, pit lane, staggered
 * race time, progress bar) by the wall-clock gap since the previous tick. Colours depend on the
 * parent's RaceState, StartType and LengthType, and chase bands are written on this entry and on
 * the entry above it in the parent's RaceEntryLiveViewModels list.
 */
using TorteRex.TimingEngine.Enums;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.RaceVision.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TorteRex.RaceVision.ViewModel
{
    /// <summary>
    /// Each instance belongs to one RaceViewModel. SetChaseGroupings finds its neighbours by
    /// position in that parent's RaceEntryLiveViewModels list, so chase bands only appear while the
    /// instance is in that list.
    /// </summary>
    public class RaceEntryLiveViewModel : ViewModelBase
    {
        #region Declarations
        /// <summary>
        /// Parent that supplies race-wide state: RaceState, StartType, LengthType, RaceLength, the
        /// shared clock strings and the detail margin. The constructor assigns it before anything
        /// else because RefreshData already reads it.
        /// </summary>
        private RaceViewModel _raceViewModel;

        /// <summary>
        /// Full width of the lap progress bar in the view's units. ProgressBarWidth returns it
        /// whole when there is no average lap to scale against, or when the current lap has run
        /// past that average.
        /// </summary>
        private const int PROGRESS_BAR_WIDTH = 70;

        /// <summary>
        /// Identity of the entry. UpdateRaceDriverInformation compares incoming snapshots against
        /// it and drops those for other entries.
        /// </summary>
        private long _raceEntryLID;

        /// <summary>
        /// Row background chosen by UpdateBackgroundColor from race state, hit flash and
        /// completion. Initialize writes the field directly, so the idle colour is in place without
        /// raising a notification during construction.
        /// </summary>
        private string _backgroundColor;

        /// <summary>
        /// Wall-clock time of the previous Tick. Each Tick measures its step as now minus this
        /// value, so the first Tick measures from Initialize.
        /// </summary>
        private DateTime _lastTick;
        /// <summary>
        /// Remaining time of the short highlight shown after a loop crossing or check-in.
        /// UpdateHitTimerChanges sets it to 2 seconds and Tick subtracts each step, so it can end
        /// slightly below zero. UpdateBackgroundColor shows the crossed colour only while it is
        /// above zero.
        /// </summary>
        private TimeSpan _hitTimerSecondsRemaining;

        private long _position;

        /// <summary>
        /// Frequency label and its two colours, copied from each snapshot. No derived property here
        /// reads them.
        /// </summary>
        private string _frequencyName;
        private string _frequencyPrimaryColor;
        private string _frequencySecondaryColor;

        /// <summary>
        /// Elapsed lap seconds, copied from _progressBarTime and used only for the colour
        /// thresholds in UpdateProgressBar. ProgressBarWidth reads _progressBarTime instead.
        /// </summary>
        private double _progressBarValue;
        /// <summary>
        /// Time spent on the current lap. UpdateProgressBar adds each Tick step to it, and
        /// UpdateHitTimerChanges resets it to zero when a new lap is counted or the staggered-start
        /// flag changes.
        /// </summary>
        private TimeSpan _progressBarTime;
        /// <summary>
        /// Full scale of the bar: the average lap rounded to whole seconds. Zero means there is no
        /// scale, and ProgressBarWidth then returns the full width.
        /// </summary>
        private double _progressBarMaximum;
        /// <summary>
        /// One of Gray, Green, Orange or Red, set by Initialize and UpdateProgressBar.
        /// </summary>
        private string _progressBarColor;

        /// <summary>
        /// Numeric manual number and the display number text, both copied from each snapshot
        /// without conversion between them.
        /// </summary>
        private long _manualNumber;
        private string _number;

        private string _primaryColor;

        private string _secondaryColor;

        /// <summary>
        /// Check-in state from the previous snapshot. It has no public property. RefreshData
        /// overwrites it only after UpdateHitTimerChanges has compared it with the incoming value,
        /// which is how a new check-in is detected.
        /// </summary>
        private bool _isDriverTransponderCheckedIn;

        /// <summary>
        /// Staggered-start flag from the previous snapshot. It is kept only so
        /// UpdateHitTimerChanges can spot a toggle and flash the row.
        /// </summary>
        private bool _isDriverStaggeredStartBegin;

        /// <summary>
        /// Status flags of the entry. _isDisqualified and _isBroken also drive PositionColor and
        /// Stroke. _isComplete stops Tick from advancing the race-time, pit and progress-bar
        /// stopwatches.
        /// </summary>
        private bool _isRacingStarted;
        private bool _isDisqualified;
        private bool _isDidNotStart;
        private bool _isFalseStart;
        private bool _isDidNotFinish;
        private bool _isBroken;
        private bool _isComplete;

        /// <summary>
        /// Raw image bytes for the driver. RefreshData does not assign this field.
        /// </summary>
        private byte[] _driverPicture;

        /// <summary>
        /// Location fields passed through from the snapshot for display only.
        /// </summary>
        private string _hometown;
        private string _cityName;
        private string _stateName;
        private string _countryName;
        private string _countryAbbreviationThreeLetter;

        /// <summary>
        /// Nullable: it stays null whenever the snapshot supplies no value.
        /// </summary>
        private decimal? _lastDragRaceFinalElapsedTime;

        private string _globalManufacturerName;

        private string _globalChassisManufacturerName;

        /// <summary>
        /// Bands that link this row visually to its neighbours. The bottom colour is normally
        /// written by the row below through its SetChaseGroupings, not by this row.
        /// </summary>
        private string _chaseTopColor;
        private string _chaseBottomColor;

        #region General Race Information
        private string _driverName;

        /// <summary>
        /// Raw lap count behind the Laps text. UpdateHitTimerChanges compares it with the incoming
        /// count, so it must still hold the previous value when that method runs.
        /// </summary>
        private long _laps;

        private string _lapTime;

        private decimal? _speedTrapKPH;

        private decimal? _raceLineKPH;

        /// <summary>
        /// Last-lap text and active flag for each of up to 20 sectors, copied from every snapshot.
        /// Each flag alone decides its sector's background colour.
        /// </summary>
        private string _s1LastLap;
        private bool _s1IsActive;
        private string _s2LastLap;
        private bool _s2IsActive;
        private string _s3LastLap;
        private bool _s3IsActive;
        private string _s4LastLap;
        private bool _s4IsActive;
        private string _s5LastLap;
        private bool _s5IsActive;
        private string _s6LastLap;
        private bool _s6IsActive;
        private string _s7LastLap;
        private bool _s7IsActive;
        private string _s8LastLap;
        private bool _s8IsActive;
        private string _s9LastLap;
        private bool _s9IsActive;
        private string _s10LastLap;
        private bool _s10IsActive;
        private string _s11LastLap;
        private bool _s11IsActive;
        private string _s12LastLap;
        private bool _s12IsActive;
        private string _s13LastLap;
        private bool _s13IsActive;
        private string _s14LastLap;
        private bool _s14IsActive;
        private string _s15LastLap;
        private bool _s15IsActive;
        private string _s16LastLap;
        private bool _s16IsActive;
        private string _s17LastLap;
        private bool _s17IsActive;
        private string _s18LastLap;
        private bool _s18IsActive;
        private string _s19LastLap;
        private bool _s19IsActive;
        private string _s20LastLap;
        private bool _s20IsActive;

        /// <summary>
        /// Same layout as the sector fields, for up to 20 timing segments. Their active flags
        /// choose ColorSegmentActive instead of the sector colour.
        /// </summary>
        private string _sg1LastLap;
        private bool _sg1IsActive;
        private string _sg2LastLap;
        private bool _sg2IsActive;
        private string _sg3LastLap;
        private bool _sg3IsActive;
        private string _sg4LastLap;
        private bool _sg4IsActive;
        private string _sg5LastLap;
        private bool _sg5IsActive;
        private string _sg6LastLap;
        private bool _sg6IsActive;
        private string _sg7LastLap;
        private bool _sg7IsActive;
        private string _sg8LastLap;
        private bool _sg8IsActive;
        private string _sg9LastLap;
        private bool _sg9IsActive;
        private string _sg10LastLap;
        private bool _sg10IsActive;
        private string _sg11LastLap;
        private bool _sg11IsActive;
        private string _sg12LastLap;
        private bool _sg12IsActive;
        private string _sg13LastLap;
        private bool _sg13IsActive;
        private string _sg14LastLap;
        private bool _sg14IsActive;
        private string _sg15LastLap;
        private bool _sg15IsActive;
        private string _sg16LastLap;
        private bool _sg16IsActive;
        private string _sg17LastLap;
        private bool _sg17IsActive;
        private string _sg18LastLap;
        private bool _sg18IsActive;
        private string _sg19LastLap;
        private bool _sg19IsActive;
        private string _sg20LastLap;
        private bool _sg20IsActive;

        /// <summary>
        /// Joker lane text and flag. The flag picks JokerLaneBackgroundColor.
        /// </summary>
        private string _jokerLaneTime;
        private bool _jokerLaneIsActive;

        /// <summary>
        /// Wall-clock moment the entry was seen entering the pit lane. While PitLaneIsActive is
        /// true, Tick recomputes _pitLaneTimeElapsed from it, so the live pit time is always now
        /// minus this stamp.
        /// </summary>
        private DateTime _pitLaneInDateTime;
        private TimeSpan _pitLaneTimeElapsed;
        /// <summary>
        /// Pit time text from the snapshot, shown whenever the entry is not in the pit lane.
        /// _pitLaneLast is passed through unchanged.
        /// </summary>
        private string _pitLaneTime;
        private string _pitLaneLast;
        private bool _pitLaneIsActive;

        private string _pace;

        /// <summary>
        /// Gap to the leader in seconds, as received. Only its formatted text reaches the view,
        /// through BehindLeader.
        /// </summary>
        private decimal? _sortTimeBehindLeader;
        private string _behindLeader;

        /// <summary>
        /// Gap to the entry above in seconds. Besides the BehindPositionAbove text, it decides
        /// which chase-band colour SetChaseGroupings uses.
        /// </summary>
        private decimal? _sortTimeBehindPositionAbove;
        private string _behindPositionAbove;

        private string _time;
        /// <summary>
        /// The entry's own elapsed race time for staggered starts. Each RefreshData overwrites it
        /// from the snapshot, and Tick adds wall-clock steps between snapshots while a clock is
        /// visible.
        /// </summary>
        private TimeSpan _staggeredRaceTimeElapsed;

        private string _averageLap;
        /// <summary>
        /// Average lap in seconds. A non-null value switches on the progress bar in
        /// UpdateProgressBar and becomes its rounded scale.
        /// </summary>
        private decimal? _sortAverageLap;

        private string _fastestLap;
        /// <summary>
        /// Race-wide best flags from the snapshot. Each one drives its own background colour
        /// property.
        /// </summary>
        private bool _isFastestLapInRace;
        private bool _isFastestHoleShotInRace;

        private string _top2Consecutive;

        private string _top3Consecutive;
        /// <summary>
        /// Live and starting estimated qualifying positions as text.
        /// LiveEstimatedQualifyingPositionBackgroundColor parses and compares them.
        /// </summary>
        private string _liveEstimatedQualifyingPosition;

        private string _startEstimatedQualifyingPosition;
        #endregion

        #region HPLap
        /// <summary>
        /// Backing fields for the HPLap properties further down. Writing one of these fields
        /// directly, rather than through its property, raises no change notification.
        /// </summary>
        public Int64? _signalStrength;
        public Int64? _numberOfHits;
        public decimal? _voltage;
        public Int64? _temperatureCelcius;
        public string _top5Average;
        public string _top10Average;
        public string _top15Average;
        #endregion

        #region Drag Race
        /// <summary>
        /// Drag race timing values, nullable and passed through from each snapshot without
        /// conversion.
        /// </summary>
        private decimal? _dialInTime;
        private decimal? _reactionTime;
        private decimal? _sixtyFootTime;
        private decimal? _midElapsedTime;
        private decimal? _finalElapsedTime;
        private decimal? _holeShotTime;
        #endregion

        /// <summary>
        /// Backing fields for CurrentSectorNumber and CurrentSplitNumber. The field and property
        /// names differ.
        /// </summary>
        private long _sectorOrderNumber;
        private long _splitOrderNumber;
        private string _personalBest;

        /// <summary>
        /// Race class identity, colour and name, copied from each snapshot for display.
        /// </summary>
        private long _raceClassLID;
        private string _raceClassColor;
        private string _raceClassName;

        /// <summary>
        /// Ordering value copied from the snapshot. No logic in this class sorts by it.
        /// </summary>
        private long _eventRaceClassSettingsOrderNumber;
        #endregion

        #region Properties
        #region Race Management

        /// <summary>
        /// The RaceEntry line ident so that we can identify the driver
        /// </summary>
        public long RaceEntryLID
        {
            get
            {
                return _raceEntryLID;
            }
            set
            {
                // Every setter in this class follows this pattern: assign and notify only when the
                // value differs. Repeated snapshots with unchanged data therefore raise no change
                // events.
                if (_raceEntryLID != value)
                {
                    _raceEntryLID = value;
                    NotifyPropertyChanged(nameof(RaceEntryLID));
                }
            }
        }

        /// <summary>
        /// Hit Timer Background Color
        /// </summary>
        public string BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                // UpdateBackgroundColor writes this on every Tick, and the equality check keeps
                // those repeated writes from raising an event each time.
                if (_backgroundColor != value)
                {
                    _backgroundColor = value;
                    NotifyPropertyChanged(nameof(BackgroundColor));
                }
            }
        }

        /// <summary>
        /// Current race position
        /// </summary>
        public Int64 Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    NotifyPropertyChanged(nameof(Position));
                }
            }
        }

        /// <summary>
        /// Disqualification takes precedence over a broken entry; any other entry gets a fixed
        /// blue. The value is computed on read and announced at the end of RefreshData, so a flag
        /// change shows after the next snapshot.
        /// </summary>
        public string PositionColor
        {
            get
            {
                if (_isDisqualified)
                    return "Black";

                if (_isBroken)
                    return "Red";

                return "#FF1D8FB8";
            }
        }

        /// <summary>
        /// Display-only text; nothing here derives from it.
        /// </summary>
        public string FrequencyName
        {
            get { return _frequencyName; }
            set
            {
                if (_frequencyName != value)
                {
                    _frequencyName = value;
                    NotifyPropertyChanged(nameof(FrequencyName));
                }
            }
        }

        public string FrequencyPrimaryColor
        {
            get { return _frequencyPrimaryColor; }
            set
            {
                if (_frequencyPrimaryColor != value)
                {
                    _frequencyPrimaryColor = value;
                    NotifyPropertyChanged(nameof(FrequencyPrimaryColor));
                }
            }
        }

        public string FrequencySecondaryColor
        {
            get { return _frequencySecondaryColor; }
            set
            {
                if (_frequencySecondaryColor != value)
                {
                    _frequencySecondaryColor = value;
                    NotifyPropertyChanged(nameof(FrequencySecondaryColor));
                }
            }
        }

        /// <summary>
        /// Colour of the progress bar, written by Initialize and UpdateProgressBar and announced
        /// through this setter.
        /// </summary>
        public string ProgressBarColor
        {
            get 
            { 
                return _progressBarColor;
            }
            set
            {
                if (_progressBarColor != value)
                {
                    _progressBarColor = value;
                    NotifyPropertyChanged(nameof(ProgressBarColor));
                }
            }
        }

        /// <summary>
        /// Turns elapsed lap time into a width out of PROGRESS_BAR_WIDTH. With a 40-second scale
        /// and 30 seconds elapsed, 30 / 40 = 0.75, times 70 = 52.5, rounded up to 53. A zero scale
        /// or a ratio above 1 gives the full 70.
        /// </summary>
        public Int64 ProgressBarWidth
        {
            get
            {
                // Checked first so that the division below never divides by zero; this also covers
                // the gray, no-average state.
                if (_progressBarMaximum == 0)
                    return PROGRESS_BAR_WIDTH;

                // Decimal arithmetic keeps the ratio exact before Math.Ceiling. The numerator is
                // _progressBarTime, not _progressBarValue.
                var percentCompletedDecimal = (Decimal)_progressBarTime.TotalSeconds / (Decimal)_progressBarMaximum;
                
                // An overrun lap stays pinned at full width; UpdateProgressBar turns the bar red
                // in that case.
                if (percentCompletedDecimal > 1)
                    return PROGRESS_BAR_WIDTH;

                return (Int64)Math.Ceiling(percentCompletedDecimal * (Decimal)PROGRESS_BAR_WIDTH);
            }
        }
        #endregion

        #region Driver Information

        /// <summary>
        /// Numeric counterpart to Number, copied separately from the snapshot.
        /// </summary>
        public Int64 ManualNumber
        {
            get
            {
                return _manualNumber;
            }
            set
            {
                if (_manualNumber != value)
                {
                    _manualNumber = value;
                    NotifyPropertyChanged(nameof(ManualNumber));
                }
            }
        }

        /// <summary>
        /// Display number as text from the snapshot; it is not derived from ManualNumber.
        /// </summary>
        public string Number
        {
            get
            {
                return _number;
            }
            set
            {
                if (_number != value)
                {
                    _number = value;
                    NotifyPropertyChanged(nameof(Number));
                }
            }
        }

        /// <summary>
        /// Outline colour: black for a broken or disqualified entry, otherwise the entry's primary
        /// colour, read fresh on each access.
        /// </summary>
        public string Stroke
        {
            get
            {
                if (_isBroken)
                    return "Black";

                if (_isDisqualified)
                    return "Black";

                return _primaryColor;
            }
        }

        public string PrimaryColor
        {
            get { return _primaryColor; }
            set
            {
                if (_primaryColor != value)
                {
                    _primaryColor = value;
                    NotifyPropertyChanged(nameof(PrimaryColor));
                }
            }
        }

        /// <summary>
        /// Passed through from the snapshot; unlike PrimaryColor, nothing here derives from it.
        /// </summary>
        public string SecondaryColor
        {
            get { return _secondaryColor; }
            set
            {
                if (_secondaryColor != value)
                {
                    _secondaryColor = value;
                    NotifyPropertyChanged(nameof(SecondaryColor));
                }
            }
        }

        /// <summary>
        /// Gates Laps, LapTimeBackgroundColor, ClockUp, ClockDown and the progress bar. Tick's pit
        /// and race-time stopwatches only run while it is true.
        /// </summary>
        public bool IsRacingStarted
        {
            get
            {
                return _isRacingStarted;
            }
            set
            {
                if (_isRacingStarted != value)
                {
                    _isRacingStarted = value;
                    NotifyPropertyChanged(nameof(IsRacingStarted));
                }
            }
        }

        /// <summary>
        /// While true, both clock texts are empty, the last-lap highlight is suppressed, and
        /// PositionColor and Stroke turn black.
        /// </summary>
        public bool IsDisqualified
        {
            get
            {
                return _isDisqualified;
            }
            set
            {
                if (_isDisqualified != value)
                {
                    _isDisqualified = value;
                    NotifyPropertyChanged(nameof(IsDisqualified));
                }
            }
        }

        /// <summary>
        /// Copied from the snapshot. Unlike IsDisqualified or IsBroken, it changes no derived
        /// colour or text in this class.
        /// </summary>
        public bool IsDidNotStart
        {
            get
            {
                return _isDidNotStart;
            }
            set
            {
                if (_isDidNotStart != value)
                {
                    _isDidNotStart = value;
                    NotifyPropertyChanged(nameof(IsDidNotStart));
                }
            }
        }

        /// <summary>
        /// Copied from the snapshot only; no derived value here reads it.
        /// </summary>
        public bool IsFalseStart
        {
            get
            {
                return _isFalseStart;
            }
            set
            {
                if (_isFalseStart != value)
                {
                    _isFalseStart = value;
                    NotifyPropertyChanged(nameof(IsFalseStart));
                }
            }
        }

        /// <summary>
        /// Copied from the snapshot only; no derived value here reads it.
        /// </summary>
        public bool IsDidNotFinish
        {
            get
            {
                return _isDidNotFinish;
            }
            set
            {
                if (_isDidNotFinish != value)
                {
                    _isDidNotFinish = value;
                    NotifyPropertyChanged(nameof(IsDidNotFinish));
                }
            }
        }

        /// <summary>
        /// Turns PositionColor red and Stroke black. In SetChaseGroupings it breaks the band
        /// between this row and the row above.
        /// </summary>
        public bool IsBroken
        {
            get
            {
                return _isBroken;
            }
            set
            {
                if (_isBroken != value)
                {
                    _isBroken = value;
                    NotifyPropertyChanged(nameof(IsBroken));
                }
            }
        }

        /// <summary>
        /// Once true, Tick stops advancing the race-time, pit and progress-bar stopwatches, and
        /// UpdateBackgroundColor switches to the finish colours.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return _isComplete;
            }
            set
            {
                if (_isComplete != value)
                {
                    _isComplete = value;
                    NotifyPropertyChanged(nameof(IsComplete));
                }
            }
        }

        /// <summary>
        /// Arrays compare by reference, so assigning a new array with the same bytes still raises a
        /// notification.
        /// </summary>
        public byte[] DriverPicture
        {
            get
            {
                return _driverPicture;
            }
            set
            {
                if (_driverPicture != value)
                {
                    _driverPicture = value;
                    NotifyPropertyChanged(nameof(DriverPicture));
                }
            }
        }

        public string Hometown
        {
            get
            {
                return _hometown;
            }
            set
            {
                if (_hometown != value)
                {
                    _hometown = value;
                    NotifyPropertyChanged(nameof(Hometown));
                }
            }
        }

        public string CityName
        {
            get
            {
                return _cityName;
            }
            set
            {
                if (_cityName != value)
                {
                    _cityName = value;
                    NotifyPropertyChanged(nameof(CityName));
                }
            }
        }

        public string StateName
        {
            get
            {
                return _stateName;
            }
            set
            {
                if (_stateName != value)
                {
                    _stateName = value;
                    NotifyPropertyChanged(nameof(StateName));
                }
            }
        }

        public string CountryName
        {
            get
            {
                return _countryName;
            }
            set
            {
                if (_countryName != value)
                {
                    _countryName = value;
                    NotifyPropertyChanged(nameof(CountryName));
                }
            }
        }

        /// <summary>
        /// Passed through as received; no length check is made here.
        /// </summary>
        public string CountryAbbreviationThreeLetter
        {
            get
            {
                return _countryAbbreviationThreeLetter;
            }
            set
            {
                if (_countryAbbreviationThreeLetter != value)
                {
                    _countryAbbreviationThreeLetter = value;
                    NotifyPropertyChanged(nameof(CountryAbbreviationThreeLetter));
                }
            }
        }

        public decimal? LastDragRaceFinalElapsedTime
        {
            get
            {
                return _lastDragRaceFinalElapsedTime;
            }
            set
            {
                if (_lastDragRaceFinalElapsedTime != value)
                {
                    _lastDragRaceFinalElapsedTime = value;
                    NotifyPropertyChanged(nameof(LastDragRaceFinalElapsedTime));
                }
            }
        }

        /// <summary>
        /// Manufacturer names from the snapshot, shown as given.
        /// </summary>
        public string GlobalManufacturerName
        {
            get
            {
                return _globalManufacturerName;
            }
            set
            {
                if (_globalManufacturerName != value)
                {
                    _globalManufacturerName = value;
                    NotifyPropertyChanged(nameof(GlobalManufacturerName));
                }
            }
        }

        public string GlobalChassisManufacturerName
        {
            get
            {
                return _globalChassisManufacturerName;
            }
            set
            {
                if (_globalChassisManufacturerName != value)
                {
                    _globalChassisManufacturerName = value;
                    NotifyPropertyChanged(nameof(GlobalChassisManufacturerName));
                }
            }
        }

        /// <summary>
        /// Written by this row's SetChaseGroupings and cleared by ClearChaseGroupings.
        /// </summary>
        public string ChaseTopColor
        {
            get
            {
                return _chaseTopColor;
            }
            set
            {
                if (_chaseTopColor != value)
                {
                    _chaseTopColor = value;
                    NotifyPropertyChanged(nameof(ChaseTopColor));
                }
            }
        }

        /// <summary>
        /// Usually written by the row below: its SetChaseGroupings sets this bottom band to match
        /// its own top band. This row clears it itself only when it is last in the list, or through
        /// ClearChaseGroupings.
        /// </summary>
        public string ChaseBottomColor
        {
            get
            {
                return _chaseBottomColor;
            }
            set
            {
                if (_chaseBottomColor != value)
                {
                    _chaseBottomColor = value;
                    NotifyPropertyChanged(nameof(ChaseBottomColor));
                }
            }
        }
        #endregion

        #region General Race Information
        /// <summary>
        /// Copied from the snapshot on every refresh.
        /// </summary>
        public string DriverName
        {
            get
            {
                return _driverName;
            }
            set
            {
                if (_driverName != value)
                {
                    _driverName = value;
                    NotifyPropertyChanged(nameof(DriverName));
                }
            }
        }

        #region Drag
        /// <summary>
        /// Drag values are set one by one in RefreshData; each raises its own change only when it
        /// differs.
        /// </summary>
        public decimal? DialInTime
        {
            get
            {
                return _dialInTime;
            }
            set
            {
                if (_dialInTime != value)
                {
                    _dialInTime = value;
                    NotifyPropertyChanged(nameof(DialInTime));
                }
            }
        }

        /// <summary>
        /// Nullable; null values pass through unchanged.
        /// </summary>
        public decimal? ReactionTime
        {
            get
            {
                return _reactionTime;
            }
            set
            {
                if (_reactionTime != value)
                {
                    _reactionTime = value;
                    NotifyPropertyChanged(nameof(ReactionTime));
                }
            }
        }

        public decimal? SixtyFootTime
        {
            get
            {
                return _sixtyFootTime;
            }
            set
            {
                if (_sixtyFootTime != value)
                {
                    _sixtyFootTime = value;
                    NotifyPropertyChanged(nameof(SixtyFootTime));
                }
            }
        }

        public decimal? MidElapsedTime
        {
            get
            {
                return _midElapsedTime;
            }
            set
            {
                if (_midElapsedTime != value)
                {
                    _midElapsedTime = value;
                    NotifyPropertyChanged(nameof(MidElapsedTime));
                }
            }
        }

        public decimal? FinalElapsedTime
        {
            get
            {
                return _finalElapsedTime;
            }
            set
            {
                if (_finalElapsedTime != value)
                {
                    _finalElapsedTime = value;
                    NotifyPropertyChanged(nameof(FinalElapsedTime));
                }
            }
        }

        /// <summary>
        /// Paired with IsFastestHoleShotInRace, which colours this value's background.
        /// </summary>
        public decimal? HoleShotTime
        {
            get
            {
                return _holeShotTime;
            }
            set
            {
                if (_holeShotTime != value)
                {
                    _holeShotTime = value;
                    NotifyPropertyChanged(nameof(HoleShotTime));
                }
            }
        }
        #endregion

        /// <summary>
        /// Read-only text: empty until racing starts, so a pre-race count is not shown, then the
        /// raw count. RefreshData writes _laps directly and raises this notification itself.
        /// </summary>
        public string Laps
        {
            get
            {
                if (!_isRacingStarted)
                    return string.Empty;

                return _laps.ToString();
            }
        }

        /// <summary>
        /// Besides its own change, the setter re-announces the four lap-state properties that
        /// depend on the latest lap.
        /// </summary>
        public string LapTime
        {
            get
            {
                return _lapTime;
            }
            set
            {
                if (_lapTime != value)
                {
                    _lapTime = value;
                    NotifyPropertyChanged(nameof(LapTime));

                    // These derived values read the last item of RaceLapViewModels, which
                    // RefreshData replaces just before setting LapTime. They are re-announced only
                    // when the lap time text itself changes.
                    NotifyPropertyChanged(nameof(IsNormalLap));
                    NotifyPropertyChanged(nameof(IsFastestLap));
                    NotifyPropertyChanged(nameof(IsBadLap));
                    NotifyPropertyChanged(nameof(LapTimeBackgroundColor));
                }
            }
        }

        /// <summary>
        /// True when the latest lap is neither fastest nor bad, which includes the case of no laps
        /// at all.
        /// </summary>
        public bool IsNormalLap
        {
            get
            {
                return !IsFastestLap && !IsBadLap;
            }
        }

        /// <summary>
        /// Looks only at the most recent lap, and an empty list yields false. RaceLapViewModels
        /// must already be assigned; the constructor's RefreshData does this.
        /// </summary>
        public bool IsFastestLap
        {
            get
            {
                return RaceLapViewModels.LastOrDefault()?.IsFastestLap ?? false;
            }
        }

        /// <summary>
        /// Same rule as IsFastestLap, for the bad-lap flag of the most recent lap.
        /// </summary>
        public bool IsBadLap
        {
            get
            {
                return RaceLapViewModels.LastOrDefault()?.IsBadLap ?? false;
            }
        }

        /// <summary>
        /// Each guard returns Transparent: no lap time text, racing not started, disqualified, or
        /// no fastest lap recorded yet. Only after all of them does the latest lap's flag pick a
        /// colour, and the fastest colour takes precedence when both flags are set.
        /// </summary>
        public string LapTimeBackgroundColor
        {
            get
            {
                if (_lapTime == null)
                    return "Transparent";

                if (_lapTime == string.Empty)
                    return "Transparent";

                if (!IsRacingStarted)
                    return "Transparent";

                if (IsDisqualified)
                    return "Transparent";

                if (FastestLap == null)
                    return "Transparent";

                if (IsFastestLap)
                    return RaceVisionGlobal.ColorLastLapFastest;

                if (IsBadLap)
                    return RaceVisionGlobal.ColorLastLapBad;

                return "Transparent";
            }
        }

        // Speed Trap KPH
        public decimal? SpeedTrapKPH
        {
            // Speed values are announced by their setters and again by
            // ForceRefreshSpeedTrapRaceLineData.
            get
            {
                return _speedTrapKPH;
            }
            set
            {
                if (_speedTrapKPH != value)
                {
                    _speedTrapKPH = value;
                    NotifyPropertyChanged(nameof(SpeedTrapKPH));
                }
            }
        }

        // Race Line KPH
        public decimal? RaceLineKPH
        {
            get
            {
                return _raceLineKPH;
            }
            set
            {
                if (_raceLineKPH != value)
                {
                    _raceLineKPH = value;
                    NotifyPropertyChanged(nameof(RaceLineKPH));
                }
            }
        }

        /// <summary>
        /// Sector 1 text from the snapshot. S2 to S20 below repeat the same text, flag and colour
        /// trio.
        /// </summary>
        public string S1LastLap
        {
            get
            {
                return _s1LastLap;
            }
            set
            {
                if (_s1LastLap != value)
                {
                    _s1LastLap = value;
                    NotifyPropertyChanged(nameof(S1LastLap));
                }
            }
        }

        /// <summary>
        /// This setter announces only S1IsActive. RefreshData announces S1BackgroundColor
        /// separately after setting it.
        /// </summary>
        public bool S1IsActive
        {
            get
            {
                return _s1IsActive;
            }
            set
            {
                if (_s1IsActive != value)
                {
                    _s1IsActive = value;
                    NotifyPropertyChanged(nameof(S1IsActive));
                }
            }
        }

        /// <summary>
        /// Shared sector-active colour while active, otherwise Transparent.
        /// </summary>
        public string S1BackgroundColor
        {
            get
            {
                if (S1IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S2LastLap
        {
            get
            {
                return _s2LastLap;
            }
            set
            {
                if (_s2LastLap != value)
                {
                    _s2LastLap = value;
                    NotifyPropertyChanged(nameof(S2LastLap));
                }
            }
        }

        public bool S2IsActive
        {
            get
            {
                return _s2IsActive;
            }
            set
            {
                if (_s2IsActive != value)
                {
                    _s2IsActive = value;
                    NotifyPropertyChanged(nameof(S2IsActive));
                }
            }
        }

        public string S2BackgroundColor
        {
            get
            {
                if (S2IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S3LastLap
        {
            get
            {
                return _s3LastLap;
            }
            set
            {
                if (_s3LastLap != value)
                {
                    _s3LastLap = value;
                    NotifyPropertyChanged(nameof(S3LastLap));
                }
            }
        }

        public bool S3IsActive
        {
            get
            {
                return _s3IsActive;
            }
            set
            {
                if (_s3IsActive != value)
                {
                    _s3IsActive = value;
                    NotifyPropertyChanged(nameof(S3IsActive));
                }
            }
        }

        public string S3BackgroundColor
        {
            get
            {
                if (S3IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S4LastLap
        {
            get
            {
                return _s4LastLap;
            }
            set
            {
                if (_s4LastLap != value)
                {
                    _s4LastLap = value;
                    NotifyPropertyChanged(nameof(S4LastLap));
                }
            }
        }

        public bool S4IsActive
        {
            get
            {
                return _s4IsActive;
            }
            set
            {
                if (_s4IsActive != value)
                {
                    _s4IsActive = value;
                    NotifyPropertyChanged(nameof(S4IsActive));
                }
            }
        }

        public string S4BackgroundColor
        {
            get
            {
                if (S4IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S5LastLap
        {
            get
            {
                return _s5LastLap;
            }
            set
            {
                if (_s5LastLap != value)
                {
                    _s5LastLap = value;
                    NotifyPropertyChanged(nameof(S5LastLap));
                }
            }
        }

        public bool S5IsActive
        {
            get
            {
                return _s5IsActive;
            }
            set
            {
                if (_s5IsActive != value)
                {
                    _s5IsActive = value;
                    NotifyPropertyChanged(nameof(S5IsActive));
                }
            }
        }

        public string S5BackgroundColor
        {
            get
            {
                if (S5IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S6LastLap
        {
            get
            {
                return _s6LastLap;
            }
            set
            {
                if (_s6LastLap != value)
                {
                    _s6LastLap = value;
                    NotifyPropertyChanged(nameof(S6LastLap));
                }
            }
        }

        public bool S6IsActive
        {
            get
            {
                return _s6IsActive;
            }
            set
            {
                if (_s6IsActive != value)
                {
                    _s6IsActive = value;
                    NotifyPropertyChanged(nameof(S6IsActive));
                }
            }
        }

        public string S6BackgroundColor
        {
            get
            {
                if (S6IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S7LastLap
        {
            get
            {
                return _s7LastLap;
            }
            set
            {
                if (_s7LastLap != value)
                {
                    _s7LastLap = value;
                    NotifyPropertyChanged(nameof(S7LastLap));
                }
            }
        }

        public bool S7IsActive
        {
            get
            {
                return _s7IsActive;
            }
            set
            {
                if (_s7IsActive != value)
                {
                    _s7IsActive = value;
                    NotifyPropertyChanged(nameof(S7IsActive));
                }
            }
        }

        public string S7BackgroundColor
        {
            get
            {
                if (S7IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S8LastLap
        {
            get
            {
                return _s8LastLap;
            }
            set
            {
                if (_s8LastLap != value)
                {
                    _s8LastLap = value;
                    NotifyPropertyChanged(nameof(S8LastLap));
                }
            }
        }

        public bool S8IsActive
        {
            get
            {
                return _s8IsActive;
            }
            set
            {
                if (_s8IsActive != value)
                {
                    _s8IsActive = value;
                    NotifyPropertyChanged(nameof(S8IsActive));
                }
            }
        }

        public string S8BackgroundColor
        {
            get
            {
                if (S8IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S9LastLap
        {
            get
            {
                return _s9LastLap;
            }
            set
            {
                if (_s9LastLap != value)
                {
                    _s9LastLap = value;
                    NotifyPropertyChanged(nameof(S9LastLap));
                }
            }
        }

        public bool S9IsActive
        {
            get
            {
                return _s9IsActive;
            }
            set
            {
                if (_s9IsActive != value)
                {
                    _s9IsActive = value;
                    NotifyPropertyChanged(nameof(S9IsActive));
                }
            }
        }

        public string S9BackgroundColor
        {
            get
            {
                if (S9IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S10LastLap
        {
            get
            {
                return _s10LastLap;
            }
            set
            {
                if (_s10LastLap != value)
                {
                    _s10LastLap = value;
                    NotifyPropertyChanged(nameof(S10LastLap));
                }
            }
        }

        public bool S10IsActive
        {
            get
            {
                return _s10IsActive;
            }
            set
            {
                if (_s10IsActive != value)
                {
                    _s10IsActive = value;
                    NotifyPropertyChanged(nameof(S10IsActive));
                }
            }
        }

        public string S10BackgroundColor
        {
            get
            {
                if (S10IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S11LastLap
        {
            get
            {
                return _s11LastLap;
            }
            set
            {
                if (_s11LastLap != value)
                {
                    _s11LastLap = value;
                    NotifyPropertyChanged(nameof(S11LastLap));
                }
            }
        }

        public bool S11IsActive
        {
            get
            {
                return _s11IsActive;
            }
            set
            {
                if (_s11IsActive != value)
                {
                    _s11IsActive = value;
                    NotifyPropertyChanged(nameof(S11IsActive));
                }
            }
        }

        public string S11BackgroundColor
        {
            get
            {
                if (S11IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S12LastLap
        {
            get
            {
                return _s12LastLap;
            }
            set
            {
                if (_s12LastLap != value)
                {
                    _s12LastLap = value;
                    NotifyPropertyChanged(nameof(S12LastLap));
                }
            }
        }

        public bool S12IsActive
        {
            get
            {
                return _s12IsActive;
            }
            set
            {
                if (_s12IsActive != value)
                {
                    _s12IsActive = value;
                    NotifyPropertyChanged(nameof(S12IsActive));
                }
            }
        }

        public string S12BackgroundColor
        {
            get
            {
                if (S12IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S13LastLap
        {
            get
            {
                return _s13LastLap;
            }
            set
            {
                if (_s13LastLap != value)
                {
                    _s13LastLap = value;
                    NotifyPropertyChanged(nameof(S13LastLap));
                }
            }
        }

        public bool S13IsActive
        {
            get
            {
                return _s13IsActive;
            }
            set
            {
                if (_s13IsActive != value)
                {
                    _s13IsActive = value;
                    NotifyPropertyChanged(nameof(S13IsActive));
                }
            }
        }

        public string S13BackgroundColor
        {
            get
            {
                if (S13IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S14LastLap
        {
            get
            {
                return _s14LastLap;
            }
            set
            {
                if (_s14LastLap != value)
                {
                    _s14LastLap = value;
                    NotifyPropertyChanged(nameof(S14LastLap));
                }
            }
        }

        public bool S14IsActive
        {
            get
            {
                return _s14IsActive;
            }
            set
            {
                if (_s14IsActive != value)
                {
                    _s14IsActive = value;
                    NotifyPropertyChanged(nameof(S14IsActive));
                }
            }
        }

        public string S14BackgroundColor
        {
            get
            {
                if (S14IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S15LastLap
        {
            get
            {
                return _s15LastLap;
            }
            set
            {
                if (_s15LastLap != value)
                {
                    _s15LastLap = value;
                    NotifyPropertyChanged(nameof(S15LastLap));
                }
            }
        }

        public bool S15IsActive
        {
            get
            {
                return _s15IsActive;
            }
            set
            {
                if (_s15IsActive != value)
                {
                    _s15IsActive = value;
                    NotifyPropertyChanged(nameof(S15IsActive));
                }
            }
        }

        public string S15BackgroundColor
        {
            get
            {
                if (S15IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S16LastLap
        {
            get
            {
                return _s16LastLap;
            }
            set
            {
                if (_s16LastLap != value)
                {
                    _s16LastLap = value;
                    NotifyPropertyChanged(nameof(S16LastLap));
                }
            }
        }

        public bool S16IsActive
        {
            get
            {
                return _s16IsActive;
            }
            set
            {
                if (_s16IsActive != value)
                {
                    _s16IsActive = value;
                    NotifyPropertyChanged(nameof(S16IsActive));
                }
            }
        }

        public string S16BackgroundColor
        {
            get
            {
                if (S16IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S17LastLap
        {
            get
            {
                return _s17LastLap;
            }
            set
            {
                if (_s17LastLap != value)
                {
                    _s17LastLap = value;
                    NotifyPropertyChanged(nameof(S17LastLap));
                }
            }
        }

        public bool S17IsActive
        {
            get
            {
                return _s17IsActive;
            }
            set
            {
                if (_s17IsActive != value)
                {
                    _s17IsActive = value;
                    NotifyPropertyChanged(nameof(S17IsActive));
                }
            }
        }

        public string S17BackgroundColor
        {
            get
            {
                if (S17IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S18LastLap
        {
            get
            {
                return _s18LastLap;
            }
            set
            {
                if (_s18LastLap != value)
                {
                    _s18LastLap = value;
                    NotifyPropertyChanged(nameof(S18LastLap));
                }
            }
        }

        public bool S18IsActive
        {
            get
            {
                return _s18IsActive;
            }
            set
            {
                if (_s18IsActive != value)
                {
                    _s18IsActive = value;
                    NotifyPropertyChanged(nameof(S18IsActive));
                }
            }
        }

        public string S18BackgroundColor
        {
            get
            {
                if (S18IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        public string S19LastLap
        {
            get
            {
                return _s19LastLap;
            }
            set
            {
                if (_s19LastLap != value)
                {
                    _s19LastLap = value;
                    NotifyPropertyChanged(nameof(S19LastLap));
                }
            }
        }

        public bool S19IsActive
        {
            get
            {
                return _s19IsActive;
            }
            set
            {
                if (_s19IsActive != value)
                {
                    _s19IsActive = value;
                    NotifyPropertyChanged(nameof(S19IsActive));
                }
            }
        }

        public string S19BackgroundColor
        {
            get
            {
                if (S19IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        /// <summary>
        /// Last of the twenty sector slots that RefreshData copies.
        /// </summary>
        public string S20LastLap
        {
            get
            {
                return _s20LastLap;
            }
            set
            {
                if (_s20LastLap != value)
                {
                    _s20LastLap = value;
                    NotifyPropertyChanged(nameof(S20LastLap));
                }
            }
        }

        public bool S20IsActive
        {
            get
            {
                return _s20IsActive;
            }
            set
            {
                if (_s20IsActive != value)
                {
                    _s20IsActive = value;
                    NotifyPropertyChanged(nameof(S20IsActive));
                }
            }
        }

        public string S20BackgroundColor
        {
            get
            {
                if (S20IsActive)
                    return RaceVisionGlobal.ColorSectorActive;

                return "Transparent";
            }
        }

        //Segment Timing

        public string SG1LastLap
        {
            get
            {
                return _sg1LastLap;
            }
            set
            {
                if (_sg1LastLap != value)
                {
                    _sg1LastLap = value;
                    NotifyPropertyChanged(nameof(SG1LastLap));
                }
            }
        }

        /// <summary>
        /// Segment slots 1 to 20 work like the sector slots: RefreshData sets the text, then the
        /// flag, then announces the background colour.
        /// </summary>
        public bool SG1IsActive
        {
            get
            {
                return _sg1IsActive;
            }
            set
            {
                if (_sg1IsActive != value)
                {
                    _sg1IsActive = value;
                    NotifyPropertyChanged(nameof(SG1IsActive));
                }
            }
        }

        /// <summary>
        /// Segments use ColorSegmentActive rather than the sector colour.
        /// </summary>
        public string SG1BackgroundColor
        {
            get
            {
                if (SG1IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG2LastLap
        {
            get
            {
                return _sg2LastLap;
            }
            set
            {
                if (_sg2LastLap != value)
                {
                    _sg2LastLap = value;
                    NotifyPropertyChanged(nameof(SG2LastLap));
                }
            }
        }

        public bool SG2IsActive
        {
            get
            {
                return _sg2IsActive;
            }
            set
            {
                if (_sg2IsActive != value)
                {
                    _sg2IsActive = value;
                    NotifyPropertyChanged(nameof(SG2IsActive));
                }
            }
        }

        public string SG2BackgroundColor
        {
            get
            {
                if (SG2IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG3LastLap
        {
            get
            {
                return _sg3LastLap;
            }
            set
            {
                if (_sg3LastLap != value)
                {
                    _sg3LastLap = value;
                    NotifyPropertyChanged(nameof(SG3LastLap));
                }
            }
        }

        public bool SG3IsActive
        {
            get
            {
                return _sg3IsActive;
            }
            set
            {
                if (_sg3IsActive != value)
                {
                    _sg3IsActive = value;
                    NotifyPropertyChanged(nameof(SG3IsActive));
                }
            }
        }

        public string SG3BackgroundColor
        {
            get
            {
                if (SG3IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG4LastLap
        {
            get
            {
                return _sg4LastLap;
            }
            set
            {
                if (_sg4LastLap != value)
                {
                    _sg4LastLap = value;
                    NotifyPropertyChanged(nameof(SG4LastLap));
                }
            }
        }

        public bool SG4IsActive
        {
            get
            {
                return _sg4IsActive;
            }
            set
            {
                if (_sg4IsActive != value)
                {
                    _sg4IsActive = value;
                    NotifyPropertyChanged(nameof(SG4IsActive));
                }
            }
        }

        public string SG4BackgroundColor
        {
            get
            {
                if (SG4IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG5LastLap
        {
            get
            {
                return _sg5LastLap;
            }
            set
            {
                if (_sg5LastLap != value)
                {
                    _sg5LastLap = value;
                    NotifyPropertyChanged(nameof(SG5LastLap));
                }
            }
        }

        public bool SG5IsActive
        {
            get
            {
                return _sg5IsActive;
            }
            set
            {
                if (_sg5IsActive != value)
                {
                    _sg5IsActive = value;
                    NotifyPropertyChanged(nameof(SG5IsActive));
                }
            }
        }

        public string SG5BackgroundColor
        {
            get
            {
                if (SG5IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG6LastLap
        {
            get
            {
                return _sg6LastLap;
            }
            set
            {
                if (_sg6LastLap != value)
                {
                    _sg6LastLap = value;
                    NotifyPropertyChanged(nameof(SG6LastLap));
                }
            }
        }

        public bool SG6IsActive
        {
            get
            {
                return _sg6IsActive;
            }
            set
            {
                if (_sg6IsActive != value)
                {
                    _sg6IsActive = value;
                    NotifyPropertyChanged(nameof(SG6IsActive));
                }
            }
        }

        public string SG6BackgroundColor
        {
            get
            {
                if (SG6IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG7LastLap
        {
            get
            {
                return _sg7LastLap;
            }
            set
            {
                if (_sg7LastLap != value)
                {
                    _sg7LastLap = value;
                    NotifyPropertyChanged(nameof(SG7LastLap));
                }
            }
        }

        public bool SG7IsActive
        {
            get
            {
                return _sg7IsActive;
            }
            set
            {
                if (_sg7IsActive != value)
                {
                    _sg7IsActive = value;
                    NotifyPropertyChanged(nameof(SG7IsActive));
                }
            }
        }

        public string SG7BackgroundColor
        {
            get
            {
                if (SG7IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG8LastLap
        {
            get
            {
                return _sg8LastLap;
            }
            set
            {
                if (_sg8LastLap != value)
                {
                    _sg8LastLap = value;
                    NotifyPropertyChanged(nameof(SG8LastLap));
                }
            }
        }

        public bool SG8IsActive
        {
            get
            {
                return _sg8IsActive;
            }
            set
            {
                if (_sg8IsActive != value)
                {
                    _sg8IsActive = value;
                    NotifyPropertyChanged(nameof(SG8IsActive));
                }
            }
        }

        public string SG8BackgroundColor
        {
            get
            {
                if (SG8IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG9LastLap
        {
            get
            {
                return _sg9LastLap;
            }
            set
            {
                if (_sg9LastLap != value)
                {
                    _sg9LastLap = value;
                    NotifyPropertyChanged(nameof(SG9LastLap));
                }
            }
        }

        public bool SG9IsActive
        {
            get
            {
                return _sg9IsActive;
            }
            set
            {
                if (_sg9IsActive != value)
                {
                    _sg9IsActive = value;
                    NotifyPropertyChanged(nameof(SG9IsActive));
                }
            }
        }

        public string SG9BackgroundColor
        {
            get
            {
                if (SG9IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG10LastLap
        {
            get
            {
                return _sg10LastLap;
            }
            set
            {
                if (_sg10LastLap != value)
                {
                    _sg10LastLap = value;
                    NotifyPropertyChanged(nameof(SG10LastLap));
                }
            }
        }

        public bool SG10IsActive
        {
            get
            {
                return _sg10IsActive;
            }
            set
            {
                if (_sg10IsActive != value)
                {
                    _sg10IsActive = value;
                    NotifyPropertyChanged(nameof(SG10IsActive));
                }
            }
        }

        public string SG10BackgroundColor
        {
            get
            {
                if (SG10IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG11LastLap
        {
            get
            {
                return _sg11LastLap;
            }
            set
            {
                if (_sg11LastLap != value)
                {
                    _sg11LastLap = value;
                    NotifyPropertyChanged(nameof(SG11LastLap));
                }
            }
        }

        public bool SG11IsActive
        {
            get
            {
                return _sg11IsActive;
            }
            set
            {
                if (_sg11IsActive != value)
                {
                    _sg11IsActive = value;
                    NotifyPropertyChanged(nameof(SG11IsActive));
                }
            }
        }

        public string SG11BackgroundColor
        {
            get
            {
                if (SG11IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG12LastLap
        {
            get
            {
                return _sg12LastLap;
            }
            set
            {
                if (_sg12LastLap != value)
                {
                    _sg12LastLap = value;
                    NotifyPropertyChanged(nameof(SG12LastLap));
                }
            }
        }

        public bool SG12IsActive
        {
            get
            {
                return _sg12IsActive;
            }
            set
            {
                if (_sg12IsActive != value)
                {
                    _sg12IsActive = value;
                    NotifyPropertyChanged(nameof(SG12IsActive));
                }
            }
        }

        public string SG12BackgroundColor
        {
            get
            {
                if (SG12IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG13LastLap
        {
            get
            {
                return _sg13LastLap;
            }
            set
            {
                if (_sg13LastLap != value)
                {
                    _sg13LastLap = value;
                    NotifyPropertyChanged(nameof(SG13LastLap));
                }
            }
        }

        public bool SG13IsActive
        {
            get
            {
                return _sg13IsActive;
            }
            set
            {
                if (_sg13IsActive != value)
                {
                    _sg13IsActive = value;
                    NotifyPropertyChanged(nameof(SG13IsActive));
                }
            }
        }

        public string SG13BackgroundColor
        {
            get
            {
                if (SG13IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG14LastLap
        {
            get
            {
                return _sg14LastLap;
            }
            set
            {
                if (_sg14LastLap != value)
                {
                    _sg14LastLap = value;
                    NotifyPropertyChanged(nameof(SG14LastLap));
                }
            }
        }

        public bool SG14IsActive
        {
            get
            {
                return _sg14IsActive;
            }
            set
            {
                if (_sg14IsActive != value)
                {
                    _sg14IsActive = value;
                    NotifyPropertyChanged(nameof(SG14IsActive));
                }
            }
        }

        public string SG14BackgroundColor
        {
            get
            {
                if (SG14IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG15LastLap
        {
            get
            {
                return _sg15LastLap;
            }
            set
            {
                if (_sg15LastLap != value)
                {
                    _sg15LastLap = value;
                    NotifyPropertyChanged(nameof(SG15LastLap));
                }
            }
        }

        public bool SG15IsActive
        {
            get
            {
                return _sg15IsActive;
            }
            set
            {
                if (_sg15IsActive != value)
                {
                    _sg15IsActive = value;
                    NotifyPropertyChanged(nameof(SG15IsActive));
                }
            }
        }

        public string SG15BackgroundColor
        {
            get
            {
                if (SG15IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG16LastLap
        {
            get
            {
                return _sg16LastLap;
            }
            set
            {
                if (_sg16LastLap != value)
                {
                    _sg16LastLap = value;
                    NotifyPropertyChanged(nameof(SG16LastLap));
                }
            }
        }

        public bool SG16IsActive
        {
            get
            {
                return _sg16IsActive;
            }
            set
            {
                if (_sg16IsActive != value)
                {
                    _sg16IsActive = value;
                    NotifyPropertyChanged(nameof(SG16IsActive));
                }
            }
        }

        public string SG16BackgroundColor
        {
            get
            {
                if (SG16IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG17LastLap
        {
            get
            {
                return _sg17LastLap;
            }
            set
            {
                if (_sg17LastLap != value)
                {
                    _sg17LastLap = value;
                    NotifyPropertyChanged(nameof(SG17LastLap));
                }
            }
        }

        public bool SG17IsActive
        {
            get
            {
                return _sg17IsActive;
            }
            set
            {
                if (_sg17IsActive != value)
                {
                    _sg17IsActive = value;
                    NotifyPropertyChanged(nameof(SG17IsActive));
                }
            }
        }

        public string SG17BackgroundColor
        {
            get
            {
                if (SG17IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG18LastLap
        {
            get
            {
                return _sg18LastLap;
            }
            set
            {
                if (_sg18LastLap != value)
                {
                    _sg18LastLap = value;
                    NotifyPropertyChanged(nameof(SG18LastLap));
                }
            }
        }

        public bool SG18IsActive
        {
            get
            {
                return _sg18IsActive;
            }
            set
            {
                if (_sg18IsActive != value)
                {
                    _sg18IsActive = value;
                    NotifyPropertyChanged(nameof(SG18IsActive));
                }
            }
        }

        public string SG18BackgroundColor
        {
            get
            {
                if (SG18IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG19LastLap
        {
            get
            {
                return _sg19LastLap;
            }
            set
            {
                if (_sg19LastLap != value)
                {
                    _sg19LastLap = value;
                    NotifyPropertyChanged(nameof(SG19LastLap));
                }
            }
        }

        public bool SG19IsActive
        {
            get
            {
                return _sg19IsActive;
            }
            set
            {
                if (_sg19IsActive != value)
                {
                    _sg19IsActive = value;
                    NotifyPropertyChanged(nameof(SG19IsActive));
                }
            }
        }

        public string SG19BackgroundColor
        {
            get
            {
                if (SG19IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        public string SG20LastLap
        {
            get
            {
                return _sg20LastLap;
            }
            set
            {
                if (_sg20LastLap != value)
                {
                    _sg20LastLap = value;
                    NotifyPropertyChanged(nameof(SG20LastLap));
                }
            }
        }

        public bool SG20IsActive
        {
            get
            {
                return _sg20IsActive;
            }
            set
            {
                if (_sg20IsActive != value)
                {
                    _sg20IsActive = value;
                    NotifyPropertyChanged(nameof(SG20IsActive));
                }
            }
        }

        public string SG20BackgroundColor
        {
            get
            {
                if (SG20IsActive)
                    return RaceVisionGlobal.ColorSegmentActive;

                return "Transparent";
            }
        }

        /// <summary>
        /// Joker lane text from the snapshot.
        /// </summary>
        public string JokerLaneTime
        {
            get
            {
                return _jokerLaneTime;
            }
            set
            {
                if (_jokerLaneTime != value)
                {
                    _jokerLaneTime = value;
                    NotifyPropertyChanged(nameof(JokerLaneTime));
                }
            }
        }

        public bool JokerLaneIsActive
        {
            get
            {
                return _jokerLaneIsActive;
            }
            set
            {
                if (_jokerLaneIsActive != value)
                {
                    _jokerLaneIsActive = value;
                    NotifyPropertyChanged(nameof(JokerLaneIsActive));
                }
            }
        }

        /// <summary>
        /// Announced from RefreshData after JokerLaneIsActive has been set, because that setter
        /// does not announce it.
        /// </summary>
        public string JokerLaneBackgroundColor
        {
            get
            {
                if (JokerLaneIsActive)
                    return RaceVisionGlobal.ColorJokerLaneActive;

                return "Transparent";
            }
        }

        /// <summary>
        /// Passed through as text; no formatting is applied here.
        /// </summary>
        public string Pace
        {
            get
            {
                return _pace;
            }
            set
            {
                if (_pace != value)
                {
                    _pace = value;
                    NotifyPropertyChanged(nameof(Pace));
                }
            }
        }

        /// <summary>
        /// Formatted by RefreshData from _sortTimeBehindLeader. It is empty when the gap is
        /// missing, zero or negative.
        /// </summary>
        public string BehindLeader
        {
            get
            {
                return _behindLeader;
            }
            set
            {
                if (_behindLeader != value)
                {
                    _behindLeader = value;
                    NotifyPropertyChanged(nameof(BehindLeader));
                }
            }
        }

        /// <summary>
        /// Formatted by RefreshData from _sortTimeBehindPositionAbove, with the same empty-text
        /// rule as BehindLeader.
        /// </summary>
        public string BehindPositionAbove
        {
            get
            {
                return _behindPositionAbove;
            }
            set
            {
                if (_behindPositionAbove != value)
                {
                    _behindPositionAbove = value;
                    NotifyPropertyChanged(nameof(BehindPositionAbove));
                }
            }
        }

        /// <summary>
        /// Time text passed through from the snapshot; the clocks below do not use it.
        /// </summary>
        public string Time
        {
            get
            {
                return _time;
            }
            set
            {
                if (_time != value)
                {
                    _time = value;
                    NotifyPropertyChanged(nameof(Time));
                }
            }
        }

        /// <summary>
        /// Elapsed-clock text, empty before racing or when disqualified. A staggered start shows
        /// this entry's own elapsed time rounded and formatted through DisplayHelper; other starts
        /// show the parent's shared elapsed display. Tick re-announces it each step while a clock
        /// is visible.
        /// </summary>
        public string ClockUp
        {
            get
            {
                if (!IsRacingStarted)
                    return string.Empty;

                if (IsDisqualified)
                    return string.Empty;

                if (_raceViewModel.StartType == StartType.Staggered)
                    return DisplayHelper.ToStringSecondsDynamic(DisplayHelper.RoundUpTimeSpan(_staggeredRaceTimeElapsed, 0), 0, true, 0d);

                return _raceViewModel.TimeElapsedDisplay;
            }
        }

        /// <summary>
        /// Remaining-time text. A staggered start subtracts this entry's elapsed time from
        /// RaceLength; for example, a 10-minute race with 6 minutes 30 seconds elapsed leaves 3
        /// minutes 30 seconds to round and format. Other starts use the parent's TimeLeftDisplay.
        /// </summary>
        public string ClockDown
        {
            get
            {
                if (!IsRacingStarted)
                    return string.Empty;

                if (IsDisqualified)
                    return string.Empty;

                // Races with any LengthType other than Final have no countdown, so the cell stays
                // blank.
                if (_raceViewModel.LengthType != LengthType.Final)
                    return string.Empty;

                if (_raceViewModel.StartType == StartType.Staggered)
                    return DisplayHelper.ToStringSecondsDynamic(
                        DisplayHelper.RoundUpTimeSpan(_raceViewModel.RaceLength.Subtract(_staggeredRaceTimeElapsed), 0), 
                        0, true, 0d);

                return _raceViewModel.TimeLeftDisplay;
            }
        }

        /// <summary>
        /// Formatted from _sortAverageLap by RefreshData; empty when the average is null.
        /// </summary>
        public string AverageLap
        {
            get
            {
                return _averageLap;
            }
            set
            {
                if (_averageLap != value)
                {
                    _averageLap = value;
                    NotifyPropertyChanged(nameof(AverageLap));
                }
            }
        }

        /// <summary>
        /// Also gates LapTimeBackgroundColor: while this is null, the last-lap cell is never
        /// highlighted.
        /// </summary>
        public string FastestLap
        {
            get
            {
                return _fastestLap;
            }
            set
            {
                if (_fastestLap != value)
                {
                    _fastestLap = value;
                    NotifyPropertyChanged(nameof(FastestLap));
                }
            }
        }

        /// <summary>
        /// The setter re-announces FastestLapBackgroundColor because that colour is derived from
        /// this flag.
        /// </summary>
        public bool IsFastestLapInRace
        {
            get
            {
                return _isFastestLapInRace;
            }
            set
            {
                if (_isFastestLapInRace != value)
                {
                    _isFastestLapInRace = value;
                    NotifyPropertyChanged(nameof(IsFastestLapInRace));
                    NotifyPropertyChanged(nameof(FastestLapBackgroundColor));
                }
            }
        }

        public string FastestLapBackgroundColor
        {
            get
            {
                if (_isFastestLapInRace)
                    return RaceVisionGlobal.ColorFastestLapOfRace;

                return "Transparent";
            }
        }

        /// <summary>
        /// The setter re-announces HoleShotBackgroundColor because that colour is derived from this
        /// flag.
        /// </summary>
        public bool IsFastestHoleShotInRace
        {
            get
            {
                return _isFastestHoleShotInRace;
            }
            set
            {
                if (_isFastestHoleShotInRace != value)
                {
                    _isFastestHoleShotInRace = value;
                    NotifyPropertyChanged(nameof(IsFastestHoleShotInRace));
                    NotifyPropertyChanged(nameof(HoleShotBackgroundColor));
                }
            }
        }

        /// <summary>
        /// Uses the same fastest-of-race colour as the fastest-lap cell.
        /// </summary>
        public string HoleShotBackgroundColor
        {
            get
            {
                if (_isFastestHoleShotInRace)
                    return RaceVisionGlobal.ColorFastestLapOfRace;

                return "Transparent";
            }
        }

        #region Lap Comparison Box
        /// <summary>
        /// Consecutive-lap text copied from the snapshot without parsing.
        /// </summary>
        public string Top2Consecutive
        {
            get
            {
                return _top2Consecutive;
            }
            set
            {
                if (_top2Consecutive != value)
                {
                    _top2Consecutive = value;
                    NotifyPropertyChanged(nameof(Top2Consecutive));
                }
            }
        }

        public string Top3Consecutive
        {
            get
            {
                return _top3Consecutive;
            }
            set
            {
                if (_top3Consecutive != value)
                {
                    _top3Consecutive = value;
                    NotifyPropertyChanged(nameof(Top3Consecutive));
                }
            }
        }

        /// <summary>
        /// The setter also re-announces the background colour derived from this value. A change to
        /// StartEstimatedQualifyingPosition alone does not trigger that.
        /// </summary>
        public string LiveEstimatedQualifyingPosition
        {
            get
            {
                return _liveEstimatedQualifyingPosition;
            }
            set
            {
                if (_liveEstimatedQualifyingPosition != value)
                {
                    _liveEstimatedQualifyingPosition = value;
                    NotifyPropertyChanged(nameof(LiveEstimatedQualifyingPosition));
                    NotifyPropertyChanged(nameof(LiveEstimatedQualifyingPositionBackgroundColor));
                }
            }
        }

        /// <summary>
        /// Compares the live estimate with the starting estimate to show direction of movement.
        /// Null or empty live text gives no colour; otherwise both are read as whole numbers, where
        /// a lower number means a better position.
        /// </summary>
        public string LiveEstimatedQualifyingPositionBackgroundColor
        {
            get
            {
                // To remove the color from the grid
                if (_liveEstimatedQualifyingPosition == null)
                    return "Transparent";

                if (_liveEstimatedQualifyingPosition == string.Empty)
                    return "Transparent";

                // Start with the current LIVE position
                int positionToCompare = 0;

                try
                {
                    // Keeps only the text before the first space, so a value such as "3 x" is
                    // compared as 3.
                    string positionStripped = _liveEstimatedQualifyingPosition;
                    if (_liveEstimatedQualifyingPosition.IndexOf(' ') != -1)
                        positionStripped = _liveEstimatedQualifyingPosition.Substring(0, _liveEstimatedQualifyingPosition.IndexOf(' '));

                    // TryParse leaves 0 when the text is not a whole number, so unreadable data
                    // compares as position 0.
                    int.TryParse(positionStripped, out positionToCompare);
                }
                catch
                {
                    // Safeguard against being -Infinity or +Infinity due to wifi issues and other bad data
                }

                // The start value is parsed whole, without stripping at a space. Null or
                // unreadable text gives 0.
                int startPositionToCompare = 0;
                int.TryParse(_startEstimatedQualifyingPosition, out startPositionToCompare);

                // Live 3 against start 5 gives LightGreen, live 7 against start 5 gives Pink, and
                // equal numbers, including both 0, give Yellow.
                if (positionToCompare < startPositionToCompare)
                    return "LightGreen";

                if (positionToCompare > startPositionToCompare)
                    return "Pink";

                return "Yellow";
            }
        }

        /// <summary>
        /// Only read by the colour above; its setter does not re-announce that colour.
        /// </summary>
        public string StartEstimatedQualifyingPosition
        {
            get
            {
                return _startEstimatedQualifyingPosition;
            }
            set
            {
                if (_startEstimatedQualifyingPosition != value)
                {
                    _startEstimatedQualifyingPosition = value;
                    NotifyPropertyChanged(nameof(StartEstimatedQualifyingPosition));
                }
            }
        }
        #endregion

        #region HPLap
        /// <summary>
        /// HPLap values are passed through from each snapshot and drive no derived property here.
        /// </summary>
        public Int64? SignalStrength
        {
            get
            {
                return _signalStrength;
            }
            set
            {
                if (_signalStrength != value)
                {
                    _signalStrength = value;
                    NotifyPropertyChanged(nameof(SignalStrength));
                }
            }
        }

        /// <summary>
        /// Nullable count, copied as received.
        /// </summary>
        public Int64? NumberOfHits
        {
            get
            {
                return _numberOfHits;
            }
            set
            {
                if (_numberOfHits != value)
                {
                    _numberOfHits = value;
                    NotifyPropertyChanged(nameof(NumberOfHits));
                }
            }
        }

        /// <summary>
        /// Nullable decimal, copied as received.
        /// </summary>
        public decimal? Voltage
        {
            get
            {
                return _voltage;
            }
            set
            {
                if (_voltage != value)
                {
                    _voltage = value;
                    NotifyPropertyChanged(nameof(Voltage));
                }
            }
        }

        public Int64? TemperatureCelcius
        {
            get
            {
                return _temperatureCelcius;
            }
            set
            {
                if (_temperatureCelcius != value)
                {
                    _temperatureCelcius = value;
                    NotifyPropertyChanged(nameof(TemperatureCelcius));
                }
            }
        }

        /// <summary>
        /// Average texts copied from the snapshot as received.
        /// </summary>
        public string Top5Average
        {
            get
            {
                return _top5Average;
            }
            set
            {
                if (_top5Average != value)
                {
                    _top5Average = value;
                    NotifyPropertyChanged(nameof(Top5Average));
                }
            }
        }

        public string Top10Average
        {
            get
            {
                return _top10Average;
            }
            set
            {
                if (_top10Average != value)
                {
                    _top10Average = value;
                    NotifyPropertyChanged(nameof(Top10Average));
                }
            }
        }

        public string Top15Average
        {
            get
            {
                return _top15Average;
            }
            set
            {
                if (_top15Average != value)
                {
                    _top15Average = value;
                    NotifyPropertyChanged(nameof(Top15Average));
                }
            }
        }

        /// <summary>
        /// Exposes _sectorOrderNumber under this name; copied from the snapshot's
        /// CurrentSectorNumber.
        /// </summary>
        public long CurrentSectorNumber
        {
            get
            {
                return _sectorOrderNumber;
            }
            set
            {
                if (_sectorOrderNumber != value)
                {
                    _sectorOrderNumber = value;
                    NotifyPropertyChanged(nameof(CurrentSectorNumber));
                }
            }
        }

        /// <summary>
        /// Exposes _splitOrderNumber under this name; copied from the snapshot's
        /// CurrentSplitNumber.
        /// </summary>
        public long CurrentSplitNumber
        {
            get
            {
                return _splitOrderNumber;
            }
            set
            {
                if (_splitOrderNumber != value)
                {
                    _splitOrderNumber = value;
                    NotifyPropertyChanged(nameof(CurrentSplitNumber));
                }
            }
        }

        /// <summary>
        /// Text passed through from the snapshot.
        /// </summary>
        public string PersonalBest
        {
            get
            {
                return _personalBest;
            }
            set
            {
                if (_personalBest != value)
                {
                    _personalBest = value;
                    NotifyPropertyChanged(nameof(PersonalBest));
                }
            }
        }

        /// <summary>
        /// Race class values copied from the snapshot for display.
        /// </summary>
        public long RaceClassLID
        {
            get
            {
                return _raceClassLID;
            }
            set
            {
                if (_raceClassLID != value)
                {
                    _raceClassLID = value;
                    NotifyPropertyChanged(nameof(RaceClassLID));
                }
            }
        }

        public string RaceClassColor
        {
            get
            {
                return _raceClassColor;
            }
            set
            {
                if (_raceClassColor != value)
                {
                    _raceClassColor = value;
                    NotifyPropertyChanged(nameof(RaceClassColor));
                }
            }
        }

        public string RaceClassName
        {
            get
            {
                return _raceClassName;
            }
            set
            {
                if (_raceClassName != value)
                {
                    _raceClassName = value;
                    NotifyPropertyChanged(nameof(RaceClassName));
                }
            }
        }

        /// <summary>
        /// Copied from the snapshot; no method in this class sorts by it.
        /// </summary>
        public long EventRaceClassSettingsOrderNumber
        {
            get
            {
                return _eventRaceClassSettingsOrderNumber;
            }
            set
            {
                if (_eventRaceClassSettingsOrderNumber != value)
                {
                    _eventRaceClassSettingsOrderNumber = value;
                    NotifyPropertyChanged(nameof(EventRaceClassSettingsOrderNumber));
                }
            }
        }
        #endregion

        /// <summary>
        /// Forwards the parent's margin. This class gets no notice when the parent's value changes,
        /// so UpdateLeftDetailMargin exists to re-announce it.
        /// </summary>
        public int LeftDetailMargin
        {
            get
            {
                return _raceViewModel.LeftDetailMargin;
            }
        }

        private ObservableCollection<RaceLapViewModel> _raceLapViewModels;

        /// <summary>
        /// RefreshData replaces this with a new collection on every snapshot instead of editing it
        /// in place. The reference check in the setter therefore always passes, and bindings see a
        /// property change rather than item-level collection events.
        /// </summary>
        public ObservableCollection<RaceLapViewModel> RaceLapViewModels
        {
            get
            {
                return _raceLapViewModels;
            }
            set
            {
                if (_raceLapViewModels != value)
                {
                    _raceLapViewModels = value;
                    NotifyPropertyChanged(nameof(RaceLapViewModels));
                }
            }
        }
        #endregion

        #region Pit Lane Timing

        /// <summary>
        /// While in the pit lane the getter returns the live stopwatch from _pitLaneTimeElapsed,
        /// refreshed by Tick. Otherwise it returns the snapshot text. The setter stores only that
        /// snapshot text.
        /// </summary>
        public string PitLaneTime
        {
            get
            {
                if (PitLaneIsActive)
                    return DisplayHelper.ToStringSecondsDynamic(DisplayHelper.RoundUpTimeSpan(_pitLaneTimeElapsed, 0), 0, true, 0d);

                return _pitLaneTime;
            }
            set
            {
                if (_pitLaneTime != value)
                {
                    _pitLaneTime = value;
                    NotifyPropertyChanged(nameof(PitLaneTime));
                }
            }
        }

        /// <summary>
        /// Text of the previous pit visit from the snapshot, shown as given.
        /// </summary>
        public string PitLaneLast
        {
            get
            {
                return _pitLaneLast;
            }
            set
            {
                if (_pitLaneLast != value)
                {
                    _pitLaneLast = value;
                    NotifyPropertyChanged(nameof(PitLaneLast));
                }
            }
        }

        /// <summary>
        /// Entering the pit lane stamps _pitLaneInDateTime so Tick's stopwatch counts from now.
        /// Leaving keeps the last stamp and elapsed value, but the getter of PitLaneTime then
        /// switches back to the snapshot text.
        /// </summary>
        public bool PitLaneIsActive
        {
            get
            {
                return _pitLaneIsActive;
            }
            set
            {
                if (_pitLaneIsActive != value)
                {
                    _pitLaneIsActive = value;
                    NotifyPropertyChanged(nameof(PitLaneIsActive));

                    if (_pitLaneIsActive)
                    {
                        _pitLaneInDateTime = DateTime.Now;
                    }
                }
            }
        }

        /// <summary>
        /// Announced by RefreshData only when the pit state actually changes.
        /// </summary>
        public string PitLaneBackgroundColor
        {
            get
            {
                if (PitLaneIsActive)
                    return RaceVisionGlobal.ColorPitLaneActive;

                return "Transparent";
            }
        }
        #endregion

        /// <summary>
        /// Derived from the parent's RaceState. RefreshIsRaceFinished re-announces it because this
        /// class does not observe the parent.
        /// </summary>
        public bool IsRaceFinished
        {
            get
            {
                return _raceViewModel.RaceState == RaceState.RaceFinished;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="raceViewModel">Parent View Model</param>
        /// <param name="liveRaceEntry">Race entry being loaded in</param>
        public RaceEntryLiveViewModel(RaceViewModel raceViewModel, LiveRaceEntry liveRaceEntry)
        {
            // Must be assigned first: Initialize and RefreshData call UpdateBackgroundColor and
            // UpdateChaseGroupings, which read the parent.
            _raceViewModel = raceViewModel;

            // Seeds the tick clock, idle colour, gray bar and pit stopwatch before the first
            // snapshot is applied.
            Initialize();

            // On this first load the row cannot be in the parent's list yet, so SetChaseGroupings
            // finds index -1 and changes nothing. A driver who is already checked in also starts a
            // hit flash here, because the stored check-in flag is still false.
            RefreshData(liveRaceEntry);
        }
        #endregion

        #region Refresh Methods
        /// <summary>
        /// Works from the real wall-clock gap between calls, so the calling interval does not need
        /// to be fixed or regular.
        /// </summary>
        public void Tick()
        {
            // Ticks 250 ms apart give a 250 ms step. The step is measured before _lastTick moves
            // forward, so no time is counted twice.
            var timeSinceLastTick = DateTime.Now.Subtract(_lastTick);
            _lastTick = DateTime.Now;

            // Stopwatches run only while the parent race is running and this entry has not
            // completed.
            if (_raceViewModel.IsRaceRunning && !_isComplete)
            {
                // Racing has started
                if (_isRacingStarted)
                {
                    // Pit time is derived from the entry stamp rather than summed, so irregular or
                    // missed ticks do not lose time.
                    if (PitLaneIsActive)
                    {
                        _pitLaneTimeElapsed = DateTime.Now - _pitLaneInDateTime;
                    }
                    // Announced even outside the pit lane, where bindings simply re-read the
                    // stored snapshot text.
                    NotifyPropertyChanged(nameof(PitLaneTime));

                    // Keep track of total time
                    if (_raceViewModel.ClockUpVisible || _raceViewModel.ClockDownVisible)
                    {
                        // Summed between snapshots only. The next RefreshData replaces it with the
                        // snapshot value, which cancels any drift that built up.
                        _staggeredRaceTimeElapsed = _staggeredRaceTimeElapsed.Add(timeSinceLastTick);

                        NotifyPropertyChanged(nameof(ClockUp));
                        NotifyPropertyChanged(nameof(ClockDown));
                    }
                }

                // Also runs before this entry starts racing, in which case UpdateProgressBar
                // resets the bar to gray.
                UpdateProgressBar(timeSinceLastTick);
            }

            #region Update Hit Time

            // HitTime Countdown
            if (_hitTimerSecondsRemaining.TotalSeconds > 0)
                _hitTimerSecondsRemaining = _hitTimerSecondsRemaining.Subtract(timeSinceLastTick);
            #endregion

            // Recomputed every tick so that the hit flash ends as soon as the countdown drops to
            // zero or below; for example, a 2000 ms flash with 500 ms ticks ends on the fourth
            // tick.
            UpdateBackgroundColor();

            // Also runs every tick, reading the parent's state and list order afresh each time.
            UpdateChaseGroupings();
        }

        /// <summary>
        /// Updates all current race information of driver (not last lap or best lap)
        /// </summary>
        /// <param name="liveRaceEntry"></param>
        public void UpdateRaceDriverInformation(LiveRaceEntry liveRaceEntry)
        {
            // Snapshots for other entries are ignored, so a caller may offer every snapshot to
            // every row.
            if (_raceEntryLID != liveRaceEntry.RaceEntryLID)
                return;

            RefreshData(liveRaceEntry);
        }

        /// <summary>
        /// Updates the progress bar
        /// </summary>
        public void UpdateProgressBar(TimeSpan timeElapsed)
        {
            // Before racing starts the bar has no scale and is gray. ProgressBarWidth renders a
            // zero scale at full width.
            if (!_isRacingStarted)
            {
                _progressBarValue = 0;
                _progressBarMaximum = 0;
                NotifyPropertyChanged(nameof(ProgressBarWidth));
                ProgressBarColor = "Gray";
                return;
            }

            // The average lap is the bar's scale; without one the bar goes gray.
            if (_sortAverageLap != null)
            {
                // Lap time accumulates here. UpdateHitTimerChanges resets it when a new lap is
                // counted.
                _progressBarTime = _progressBarTime.Add(timeElapsed);

                _progressBarValue = _progressBarTime.TotalSeconds;
                // Rounded to whole seconds with decimal Math.Round, which rounds midpoints to
                // even: 42.6 gives 43 and 42.5 gives 42.
                _progressBarMaximum = (double)Math.Round(_sortAverageLap.Value);

                // With a 43-second scale the bar is green up to 32.25 seconds, orange above that,
                // and red once past 43 seconds.
                NotifyPropertyChanged(nameof(ProgressBarWidth));

                //For color changes. Green -> Orange -> Red
                if (_progressBarValue > _progressBarMaximum)
                    ProgressBarColor = "Red";
                else if (_progressBarValue > _progressBarMaximum * 0.75)
                    ProgressBarColor = "Orange";
                else
                    ProgressBarColor = "Green";
            }
            else
            {
                // Same reset as the not-started case, used when the snapshot supplies no average
                // lap.
                _progressBarValue = 0;
                _progressBarMaximum = 0;

                NotifyPropertyChanged(nameof(ProgressBarWidth));
                ProgressBarColor = "Gray";
            }
        }

        /// <summary>
        /// Picks the row colour from the parent's RaceState. It runs on every Tick, at the end of
        /// RefreshData, and at the moment a hit flash starts.
        /// </summary>
        public void UpdateBackgroundColor()
        {
            switch (_raceViewModel.RaceState)
            {
                case RaceState.NoRaceLoaded:
                case RaceState.WaitingForDriversCrossLoop:
                case RaceState.DriversReady:

                    // Before the race, a recent crossing flashes; otherwise the colour shows
                    // whether the transponder is checked in.
                    if (_hitTimerSecondsRemaining.TotalSeconds > 0)
                        BackgroundColor = RaceVisionGlobal.ColorLapCrossed;
                    else if (_isDriverTransponderCheckedIn)
                        BackgroundColor = RaceVisionGlobal.ColorIdle;
                    else
                        BackgroundColor = RaceVisionGlobal.ColorNotCheckedIn;

                    break;
                case RaceState.StaggeredStartAwaitingAllToPassLoop:
                case RaceState.Racing:
                case RaceState.RaceTimerFinsihedWaitingForDrivers:

                    // During the race a fresh crossing flashes, with a separate colour when the
                    // entry is already complete at that moment.
                    if (_hitTimerSecondsRemaining.TotalSeconds > 0)
                    {
                        if (IsComplete)
                            BackgroundColor = RaceVisionGlobal.ColorLapCrossedForFinish;
                        else
                            BackgroundColor = RaceVisionGlobal.ColorLapCrossed;
                    }
                    else if (IsComplete)
                        BackgroundColor = RaceVisionGlobal.ColorRaceComplete;
                    else
                    {
                        // For staggered starts, once this entry's own elapsed time passes
                        // RaceLength, the row shows the final-lap colour until the entry
                        // completes.
                        if (_raceViewModel.StartType == StartType.Staggered)
                        {
                            if (_staggeredRaceTimeElapsed > _raceViewModel.RaceLength)
                                BackgroundColor = RaceVisionGlobal.ColorFinalLap;
                            else
                                BackgroundColor = RaceVisionGlobal.ColorIdle;
                        }
                        else
                        {
                            BackgroundColor = RaceVisionGlobal.ColorIdle;
                        }
                    }

                    break;
                case RaceState.Unknown:
                case RaceState.BumpUpSelection:
                case RaceState.RaceFinished:

                    // Zeroes the countdown so no flash is pending once the race is over or
                    // unloaded.
                    _hitTimerSecondsRemaining = TimeSpan.Zero;
                    BackgroundColor = RaceVisionGlobal.ColorRaceComplete;

                    break;
            }
        }

        /// <summary>
        /// Re-announces LeftDetailMargin so bindings read the parent's current value.
        /// </summary>
        public void UpdateLeftDetailMargin()
        {
            NotifyPropertyChanged(nameof(LeftDetailMargin));
        }

        /// <summary>
        /// Bands are set only while Racing or RaceTimerFinsihedWaitingForDrivers. Every other
        /// listed state clears this row's own bands but not the above row's bottom band, and
        /// unlisted states change nothing.
        /// </summary>
        public void UpdateChaseGroupings()
        {
            switch (_raceViewModel.RaceState)
            {
                case RaceState.NoRaceLoaded:
                case RaceState.WaitingForDriversCrossLoop:
                case RaceState.DriversReady:
                case RaceState.StaggeredStartAwaitingAllToPassLoop:
                    ClearChaseGroupings();
                    break;
                case RaceState.Racing:
                case RaceState.RaceTimerFinsihedWaitingForDrivers:
                    SetChaseGroupings();
                    break;
                case RaceState.Unknown:
                case RaceState.BumpUpSelection:
                case RaceState.RaceFinished:
                    ClearChaseGroupings();
                    break;
            }
        }

        /// <summary>
        /// Re-raises change notifications for both speed values without changing them, so bound
        /// views read them again.
        /// </summary>
        public void ForceRefreshSpeedTrapRaceLineData()
        {
            NotifyPropertyChanged(nameof(SpeedTrapKPH));
            NotifyPropertyChanged(nameof(RaceLineKPH));
        }

        /// <summary>
        /// Lets the parent prompt a re-read of IsRaceFinished after its RaceState changes.
        /// </summary>
        public void RefreshIsRaceFinished()
        {
            NotifyPropertyChanged(nameof(IsRaceFinished));
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs once from the constructor, before the first snapshot.
        /// </summary>
        private void Initialize()
        {
            // Starting point for the first Tick's step.
            _lastTick = DateTime.Now;

            _backgroundColor = RaceVisionGlobal.ColorIdle;

            _progressBarValue = 0;
            _progressBarMaximum = 0;
            NotifyPropertyChanged(nameof(ProgressBarWidth));
            ProgressBarColor = "Gray";

            // The pit stopwatch starts cleared. RefreshData restamps it if the first snapshot
            // already shows the entry in the pit lane.
            _pitLaneInDateTime = DateTime.Now;
            _pitLaneTimeElapsed = TimeSpan.Zero;
        }

        /// <summary>
        /// Applies one snapshot in a fixed order. It first detects events against the old values,
        /// then copies the fields, rebuilds the laps before setting LapTime, and finally recomputes
        /// chase, position and row colours from the new values.
        /// </summary>
        private void RefreshData(LiveRaceEntry liveRaceEntry)
        {
            // Gaps arrive in seconds; this factor turns them into milliseconds for
            // TimeSpan.FromMilliseconds.
            int millisecondTranslation = 1000;

            // Must run before _isDriverTransponderCheckedIn, _isDriverStaggeredStartBegin and
            // _laps are overwritten below, because it compares them with the new values.
            UpdateHitTimerChanges(liveRaceEntry.IsDriverTransponderCheckedIn, liveRaceEntry.IsDriverStaggeredStartBegin, liveRaceEntry.Laps);

            RaceEntryLID = liveRaceEntry.RaceEntryLID;

            Position = liveRaceEntry.Position;

            FrequencyName = liveRaceEntry.FrequencyName;
            FrequencyPrimaryColor = liveRaceEntry.FrequencyPrimaryColor;
            FrequencySecondaryColor = liveRaceEntry.FrequencySecondaryColor;

            ManualNumber = liveRaceEntry.ManualNumber;

            Number = liveRaceEntry.Number;

            PrimaryColor = liveRaceEntry.PrimaryColor;

            SecondaryColor = liveRaceEntry.SecondaryColor;
            // This flag has no property or notification; it reaches the view only through
            // UpdateBackgroundColor.
            _isDriverTransponderCheckedIn = liveRaceEntry.IsDriverTransponderCheckedIn;

            _isDriverStaggeredStartBegin = liveRaceEntry.IsDriverStaggeredStartBegin;

            // Status flags are set through their properties, so each raises its own change only
            // when it differs.
            IsRacingStarted = liveRaceEntry.IsRacingStarted;
            IsDisqualified = liveRaceEntry.IsDisqualified;
            IsDidNotStart = liveRaceEntry.IsDidNotStart;
            IsFalseStart = liveRaceEntry.IsFalseStart;
            IsDidNotFinish = liveRaceEntry.IsDidNotFinish;
            IsBroken = liveRaceEntry.IsBroken;
            IsComplete = liveRaceEntry.IsComplete;

            Hometown = liveRaceEntry.Hometown;
            CityName = liveRaceEntry.CityName;
            StateName = liveRaceEntry.StateName;
            CountryName = liveRaceEntry.CountryName;
            CountryAbbreviationThreeLetter = liveRaceEntry.CountryAbbreviationThreeLetter;
            LastDragRaceFinalElapsedTime = liveRaceEntry.LastDragRaceFinalElapsedTime;
            GlobalManufacturerName = liveRaceEntry.GlobalManufacturerName;
            GlobalChassisManufacturerName = liveRaceEntry.GlobalChassisManufacturerName;

            #region General Race Information
            DriverName = liveRaceEntry.DriverName;

            DialInTime = liveRaceEntry.DialInTime;
            ReactionTime = liveRaceEntry.ReactionTime;
            SixtyFootTime = liveRaceEntry.SixtyFootTime;
            MidElapsedTime = liveRaceEntry.MidElapsedTime;
            FinalElapsedTime = liveRaceEntry.FinalElapsedTime;
            HoleShotTime = liveRaceEntry.HoleShotTime;

            // Written directly and then announced by hand, because Laps is read-only text computed
            // from this field.
            _laps = liveRaceEntry.Laps;
            NotifyPropertyChanged(nameof(Laps));

            SpeedTrapKPH = liveRaceEntry.SpeedTrapKPH;
            RaceLineKPH = liveRaceEntry.RaceLineKPH;

            // Each sector's background colour is announced after both its text and flag are set,
            // because the flag's setter does not announce it.
            S1LastLap = liveRaceEntry.S1LastLap;
            S1IsActive = liveRaceEntry.S1IsActive;
            NotifyPropertyChanged(nameof(S1BackgroundColor));
            S2LastLap = liveRaceEntry.S2LastLap;
            S2IsActive = liveRaceEntry.S2IsActive;
            NotifyPropertyChanged(nameof(S2BackgroundColor));
            S3LastLap = liveRaceEntry.S3LastLap;
            S3IsActive = liveRaceEntry.S3IsActive;
            NotifyPropertyChanged(nameof(S3BackgroundColor));
            S4LastLap = liveRaceEntry.S4LastLap;
            S4IsActive = liveRaceEntry.S4IsActive;
            NotifyPropertyChanged(nameof(S4BackgroundColor));
            S5LastLap = liveRaceEntry.S5LastLap;
            S5IsActive = liveRaceEntry.S5IsActive;
            NotifyPropertyChanged(nameof(S5BackgroundColor));
            S6LastLap = liveRaceEntry.S6LastLap;
            S6IsActive = liveRaceEntry.S6IsActive;
            NotifyPropertyChanged(nameof(S6BackgroundColor));
            S7LastLap = liveRaceEntry.S7LastLap;
            S7IsActive = liveRaceEntry.S7IsActive;
            NotifyPropertyChanged(nameof(S7BackgroundColor));
            S8LastLap = liveRaceEntry.S8LastLap;
            S8IsActive = liveRaceEntry.S8IsActive;
            NotifyPropertyChanged(nameof(S8BackgroundColor));
            S9LastLap = liveRaceEntry.S9LastLap;
            S9IsActive = liveRaceEntry.S9IsActive;
            NotifyPropertyChanged(nameof(S9BackgroundColor));
            S10LastLap = liveRaceEntry.S10LastLap;
            S10IsActive = liveRaceEntry.S10IsActive;
            NotifyPropertyChanged(nameof(S10BackgroundColor));
            S11LastLap = liveRaceEntry.S11LastLap;
            S11IsActive = liveRaceEntry.S11IsActive;
            NotifyPropertyChanged(nameof(S11BackgroundColor));
            S12LastLap = liveRaceEntry.S12LastLap;
            S12IsActive = liveRaceEntry.S12IsActive;
            NotifyPropertyChanged(nameof(S12BackgroundColor));
            S13LastLap = liveRaceEntry.S13LastLap;
            S13IsActive = liveRaceEntry.S13IsActive;
            NotifyPropertyChanged(nameof(S13BackgroundColor));
            S14LastLap = liveRaceEntry.S14LastLap;
            S14IsActive = liveRaceEntry.S14IsActive;
            NotifyPropertyChanged(nameof(S14BackgroundColor));
            S15LastLap = liveRaceEntry.S15LastLap;
            S15IsActive = liveRaceEntry.S15IsActive;
            NotifyPropertyChanged(nameof(S15BackgroundColor));
            S16LastLap = liveRaceEntry.S16LastLap;
            S16IsActive = liveRaceEntry.S16IsActive;
            NotifyPropertyChanged(nameof(S16BackgroundColor));
            S17LastLap = liveRaceEntry.S17LastLap;
            S17IsActive = liveRaceEntry.S17IsActive;
            NotifyPropertyChanged(nameof(S17BackgroundColor));
            S18LastLap = liveRaceEntry.S18LastLap;
            S18IsActive = liveRaceEntry.S18IsActive;
            NotifyPropertyChanged(nameof(S18BackgroundColor));
            S19LastLap = liveRaceEntry.S19LastLap;
            S19IsActive = liveRaceEntry.S19IsActive;
            NotifyPropertyChanged(nameof(S19BackgroundColor));
            S20LastLap = liveRaceEntry.S20LastLap;
            S20IsActive = liveRaceEntry.S20IsActive;
            NotifyPropertyChanged(nameof(S20BackgroundColor));

            // Segments follow the same set-text, set-flag, announce-colour order as the sectors.
            SG1LastLap = liveRaceEntry.SG1LastLap;
            SG1IsActive = liveRaceEntry.SG1IsActive;
            NotifyPropertyChanged(nameof(SG1BackgroundColor));
            SG2LastLap = liveRaceEntry.SG2LastLap;
            SG2IsActive = liveRaceEntry.SG2IsActive;
            NotifyPropertyChanged(nameof(SG2BackgroundColor));
            SG3LastLap = liveRaceEntry.SG3LastLap;
            SG3IsActive = liveRaceEntry.SG3IsActive;
            NotifyPropertyChanged(nameof(SG3BackgroundColor));
            SG4LastLap = liveRaceEntry.SG4LastLap;
            SG4IsActive = liveRaceEntry.SG4IsActive;
            NotifyPropertyChanged(nameof(SG4BackgroundColor));
            SG5LastLap = liveRaceEntry.SG5LastLap;
            SG5IsActive = liveRaceEntry.SG5IsActive;
            NotifyPropertyChanged(nameof(SG5BackgroundColor));
            SG6LastLap = liveRaceEntry.SG6LastLap;
            SG6IsActive = liveRaceEntry.SG6IsActive;
            NotifyPropertyChanged(nameof(SG6BackgroundColor));
            SG7LastLap = liveRaceEntry.SG7LastLap;
            SG7IsActive = liveRaceEntry.SG7IsActive;
            NotifyPropertyChanged(nameof(SG7BackgroundColor));
            SG8LastLap = liveRaceEntry.SG8LastLap;
            SG8IsActive = liveRaceEntry.SG8IsActive;
            NotifyPropertyChanged(nameof(SG8BackgroundColor));
            SG9LastLap = liveRaceEntry.SG9LastLap;
            SG9IsActive = liveRaceEntry.SG9IsActive;
            NotifyPropertyChanged(nameof(SG9BackgroundColor));
            SG10LastLap = liveRaceEntry.SG10LastLap;
            SG10IsActive = liveRaceEntry.SG10IsActive;
            NotifyPropertyChanged(nameof(SG10BackgroundColor));
            SG11LastLap = liveRaceEntry.SG11LastLap;
            SG11IsActive = liveRaceEntry.SG11IsActive;
            NotifyPropertyChanged(nameof(SG11BackgroundColor));
            SG12LastLap = liveRaceEntry.SG12LastLap;
            SG12IsActive = liveRaceEntry.SG12IsActive;
            NotifyPropertyChanged(nameof(SG12BackgroundColor));
            SG13LastLap = liveRaceEntry.SG13LastLap;
            SG13IsActive = liveRaceEntry.SG13IsActive;
            NotifyPropertyChanged(nameof(SG13BackgroundColor));
            SG14LastLap = liveRaceEntry.SG14LastLap;
            SG14IsActive = liveRaceEntry.SG14IsActive;
            NotifyPropertyChanged(nameof(SG14BackgroundColor));
            SG15LastLap = liveRaceEntry.SG15LastLap;
            SG15IsActive = liveRaceEntry.SG15IsActive;
            NotifyPropertyChanged(nameof(SG15BackgroundColor));
            SG16LastLap = liveRaceEntry.SG16LastLap;
            SG16IsActive = liveRaceEntry.SG16IsActive;
            NotifyPropertyChanged(nameof(SG16BackgroundColor));
            SG17LastLap = liveRaceEntry.SG17LastLap;
            SG17IsActive = liveRaceEntry.SG17IsActive;
            NotifyPropertyChanged(nameof(SG17BackgroundColor));
            SG18LastLap = liveRaceEntry.SG18LastLap;
            SG18IsActive = liveRaceEntry.SG18IsActive;
            NotifyPropertyChanged(nameof(SG18BackgroundColor));
            SG19LastLap = liveRaceEntry.SG19LastLap;
            SG19IsActive = liveRaceEntry.SG19IsActive;
            NotifyPropertyChanged(nameof(SG19BackgroundColor));
            SG20LastLap = liveRaceEntry.SG20LastLap;
            SG20IsActive = liveRaceEntry.SG20IsActive;
            NotifyPropertyChanged(nameof(SG20BackgroundColor));

            JokerLaneTime = liveRaceEntry.JokerLaneTime;
            JokerLaneIsActive = liveRaceEntry.JokerLaneIsActive;
            NotifyPropertyChanged(nameof(JokerLaneBackgroundColor));

            // Acts only when the pit state changes. Entering restamps the entry time and clears
            // the stopwatch before the property flips, so the first Tick in the lane counts from
            // now.
            if (PitLaneIsActive != liveRaceEntry.PitLaneIsActive)
            {
                if (liveRaceEntry.PitLaneIsActive)
                {
                    _pitLaneInDateTime = DateTime.Now;
                    _pitLaneTimeElapsed = TimeSpan.Zero;
                }

                PitLaneIsActive = liveRaceEntry.PitLaneIsActive;
                NotifyPropertyChanged(nameof(PitLaneBackgroundColor));
            }

            // Stored even while in the pit lane, where the getter shows the live stopwatch
            // instead.
            PitLaneTime = liveRaceEntry.PitLaneTime;
            PitLaneLast = liveRaceEntry.PitLaneLast;

            Pace = liveRaceEntry.Pace;

            _sortTimeBehindLeader = liveRaceEntry.SortTimeBehindLeader;

            // The leader, or an unknown gap, shows empty text. For example, 1.2345 seconds becomes
            // 1234.5 ms, rounded up to 1235 ms before formatting.
            if (_sortTimeBehindLeader == null || _sortTimeBehindLeader <= 0)
                BehindLeader = string.Empty;
            else
                BehindLeader = DisplayHelper.ToStringSecondsDynamic(TimeSpan.FromMilliseconds((double)Math.Ceiling((double)(_sortTimeBehindLeader * millisecondTranslation))));

            _sortTimeBehindPositionAbove = liveRaceEntry.SortTimeBehindPositionAbove;

            // Same conversion for the gap to the entry above. The raw value stays in the field for
            // SetChaseGroupings.
            if (_sortTimeBehindPositionAbove == null || _sortTimeBehindPositionAbove <= 0)
                BehindPositionAbove = string.Empty;
            else
                BehindPositionAbove = DisplayHelper.ToStringSecondsDynamic(TimeSpan.FromMilliseconds((double)Math.Ceiling((double)(_sortTimeBehindPositionAbove * millisecondTranslation))));

            Time = liveRaceEntry.Time;
            // Resyncs the staggered stopwatch with the snapshot value, then refreshes both clocks
            // to match.
            _staggeredRaceTimeElapsed = liveRaceEntry.StaggeredRaceTimeElapsed;
            NotifyPropertyChanged(nameof(ClockUp));
            NotifyPropertyChanged(nameof(ClockDown));

            _sortAverageLap = liveRaceEntry.SortAverageLap;

            // The average passes through float before double, so digits beyond float precision may
            // differ from the decimal value in the formatted text.
            if (_sortAverageLap == null)
                AverageLap = string.Empty;
            else
                AverageLap = DisplayHelper.ToStringSecondsDynamic(TimeSpan.FromSeconds((double)(float)_sortAverageLap));

            // Set before LapTime, so when LapTime announces LapTimeBackgroundColor the current
            // fastest-lap value is already in place.
            FastestLap = liveRaceEntry.FastestLap;
            IsFastestLapInRace = liveRaceEntry.IsFastestLapInRace;
            IsFastestHoleShotInRace = liveRaceEntry.IsFastestHoleShotInRace;
            #endregion

            #region Lap Comparison Box
            Top2Consecutive = liveRaceEntry.Top2Consecutive;
            Top3Consecutive = liveRaceEntry.Top3Consecutive;

            // The live setter announces the background colour using whatever start value is stored
            // at that moment; the start value is copied right after.
            LiveEstimatedQualifyingPosition = liveRaceEntry.LiveEstimatedQualifyingPosition;
            StartEstimatedQualifyingPosition = liveRaceEntry.StartEstimatedQualifyingPosition;
            #endregion

            #region HPLap
            SignalStrength = liveRaceEntry.SignalStrength;
            NumberOfHits = liveRaceEntry.NumberOfHits;
            Voltage = liveRaceEntry.Voltage;
            TemperatureCelcius = liveRaceEntry.TemperatureCelcius;

            Top5Average = liveRaceEntry.Top5Average;
            Top10Average = liveRaceEntry.Top10Average;
            Top15Average = liveRaceEntry.Top15Average;
            #endregion

            CurrentSectorNumber = liveRaceEntry.CurrentSectorNumber;
            CurrentSplitNumber = liveRaceEntry.CurrentSplitNumber;
            PersonalBest = liveRaceEntry.PersonalBest;

            RaceClassLID = liveRaceEntry.RaceClassLID;
            RaceClassColor = liveRaceEntry.RaceClassColor;
            RaceClassName = liveRaceEntry.RaceClassName;

            EventRaceClassSettingsOrderNumber = liveRaceEntry.EventRaceClassSettingsOrderNumber;

            // Built afresh from this snapshot and assigned before LapTime, so IsFastestLap and
            // IsBadLap read this snapshot's last lap when LapTime announces them.
            RaceLapViewModels = ConvertLiveRaceEntryLapsToRaceLapViewModels(liveRaceEntry.LiveRaceEntryLaps);

            LapTime = liveRaceEntry.LapTime;

            // These final steps read the freshly copied values: chase bands from the new gap, and
            // position and row colours from the new flags.
            UpdateChaseGroupings();
            NotifyPropertyChanged(nameof(PositionColor));
            UpdateBackgroundColor();
        }

        /// <summary>
        /// Detects events by comparing the stored previous values with the incoming ones, and
        /// starts a 2-second highlight with an immediate colour refresh.
        /// </summary>
        private void UpdateHitTimerChanges(bool isDriverTransponderCheckedIn, bool isDriverStaggeredStartBegin, long laps)
        {
            // A change in check-in state flashes only on check-in, from false to true. That case
            // returns without resetting the progress bar, and a check-out does nothing here.
            if (_isDriverTransponderCheckedIn != isDriverTransponderCheckedIn)
            {
                if (isDriverTransponderCheckedIn)
                {
                    _hitTimerSecondsRemaining = TimeSpan.FromMilliseconds(2000); // will cause a color flash
                    UpdateBackgroundColor(); // quick refresh
                    return;
                }
            }
            else if (_isDriverStaggeredStartBegin != isDriverStaggeredStartBegin || _laps < laps)
            {
                // Reached only when check-in did not change. A toggle of the staggered-start flag,
                // or a higher lap count such as 4 stored and 5 incoming, flashes the row.
                _hitTimerSecondsRemaining = TimeSpan.FromMilliseconds(2000); // will cause a color flash
                UpdateBackgroundColor(); // quick refresh

                // A new lap also restarts the lap progress bar from zero.
                _progressBarTime = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Builds a fresh collection in snapshot order, passing each lap's seconds and flags to
        /// RaceLapViewModel. An empty list gives an empty collection, so the latest-lap flags read
        /// false.
        /// </summary>
        private ObservableCollection<RaceLapViewModel> ConvertLiveRaceEntryLapsToRaceLapViewModels(List<LiveRaceEntryLap> liveRaceEntryLaps)
        {
            var raceLapViewModels = new ObservableCollection<RaceLapViewModel>();

            foreach (var liveRaceEntryLap in liveRaceEntryLaps)
            {
                var raceLapViewModel = new RaceLapViewModel(
                    liveRaceEntryLap.LapTimeSeconds,
                    liveRaceEntryLap.IsBadLap,
                    liveRaceEntryLap.IsFastestLap);

                raceLapViewModels.Add(raceLapViewModel);
            }

            return raceLapViewModels;
        }

        /// <summary>
        /// Clears only this row's own bands. The row above keeps any bottom band that this row set
        /// earlier until something else rewrites it.
        /// </summary>
        public void ClearChaseGroupings()
        {
            ChaseTopColor = "Transparent";
            ChaseBottomColor = "Transparent";
        }

        /// <summary>
        /// Each row colours the band between itself and the row above, setting both its own top and
        /// the above row's bottom from the gap to the row above.
        /// </summary>
        public void SetChaseGroupings()
        {
            // An exception inside leaves whatever colours were already set; the empty catch lets
            // Tick and RefreshData carry on.
            try
            {
                // This row's position in the parent's list; -1 means the row is not in it, as
                // during construction.
                int currentIndex = _raceViewModel.RaceEntryLiveViewModels.IndexOf(this);

                if (currentIndex == -1)
                    return;

                // The first row has nothing above it, so only its top band is cleared. Its bottom
                // band is left to the row below.
                if (currentIndex == 0)
                {
                    ChaseTopColor = "Transparent";

                    return;
                }

                // Only the last row clears its own bottom band, because no row below it will write
                // that band.
                if (currentIndex == _raceViewModel.RaceEntryLiveViewModels.Count - 1)
                    ChaseBottomColor = "Transparent";

                var aboveDriver = _raceViewModel.RaceEntryLiveViewModels[currentIndex - 1];

                // A broken entry never joins the group above it, whatever the gap.
                if (_isBroken)
                {
                    aboveDriver.ChaseBottomColor = "Transparent";
                    ChaseTopColor = "Transparent";
                }
                else if (_sortTimeBehindPositionAbove < (decimal)RaceVisionGlobal.ChaseGroupingsFirstSeconds)
                {
                    // Closer gaps get the first colour. If the first threshold were 1 second and
                    // the second 3 seconds, a gap of 0.8 takes the first colour, 2.0 the second
                    // and 3.5 none. A null gap fails both comparisons and falls through to
                    // Transparent.
                    aboveDriver.ChaseBottomColor = RaceVisionGlobal.ChaseGroupingsFirstColor;
                    ChaseTopColor = RaceVisionGlobal.ChaseGroupingsFirstColor;
                }
                else if (_sortTimeBehindPositionAbove < (decimal)RaceVisionGlobal.ChaseGroupingsSecondSeconds)
                {
                    aboveDriver.ChaseBottomColor = RaceVisionGlobal.ChaseGroupingsSecondColor;
                    ChaseTopColor = RaceVisionGlobal.ChaseGroupingsSecondColor;
                }
                else
                {
                    aboveDriver.ChaseBottomColor = "Transparent";
                    ChaseTopColor = "Transparent";
                }
            }
            catch
            {

            }
        }
        #endregion
    }
}
