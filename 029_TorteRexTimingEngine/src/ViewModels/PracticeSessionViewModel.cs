/*
 * Holds the state of one practice session as bindable properties: configuration values, results
 * and statistics, in-progress tracking values, and six child collections. Each setter writes its
 * backing field and calls NotifyPropertyChanged from ViewModelBase with the property's name, but
 * only when the new value differs from the stored one. Construction runs Initialize, which
 * allocates the six collections and then calls Clear to set the result and tracking values to
 * their starting points. Clear can be called again later to reset those values and empty the
 * collections. The configuration values and the collection instances stay in place.
 */
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.ObjectModel;

namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// Every member is a backing field, a property that wraps one, the constructor, Clear or
    /// Initialize. No property computes its value from another, so derived numbers such as
    /// AverageLap, ConsistencyPercent or TimeBehindLeader only change when outside code writes
    /// them.
    /// </summary>
    public class PracticeSessionViewModel : ViewModelBase
    {
        /// <summary>
        /// Before the constructor body runs, the fields hold language defaults: false, null, 0,
        /// TimeSpan.Zero and null collection references. Initialize replaces the collection nulls,
        /// and Clear then overwrites the result and tracking fields.
        /// </summary>
        private bool _isActive;
        private TransponderType? _transponderType;
        private long? _transponderNumber;
        private long? _carID;
        private long? _videoFrequency;
        /// <summary>
        /// The start and end timestamps are non-nullable, so an unset value reads as 0.
        /// DragRaceStartMicrosecondsUTC is nullable, so it can tell "not set" apart from zero.
        /// </summary>
        private long _startMicrosecondsUTC;
        private long? _dragRaceStartMicrosecondsUTC;
        private long _endMicrosecondsUTC;
        private StartType _startType;
        private LapMode _lapMode;
        /// <summary>
        /// The lap time bounds are stored exactly as given. Nothing here checks how minimum and
        /// maximum relate, so a minimum above the maximum is accepted.
        /// </summary>
        private decimal _minimumLapTimeSeconds;
        private decimal _maximumLapTimeSeconds;
        private long _paceTimeMinutes;
        private bool _isLapLimit;
        private long _lapLimitCount;
        private bool _isSpeedTrapMaximumEnabled;
        private decimal _speedTrapMaximumSpeedKPH;
        private bool _isGPSSpeedDisqualifyEnabled;
        private decimal _gpsSpeedDisqualifyKPH;
        private bool _isDisqualified;
        private bool _isFalseStart;
        private bool _isComplete;
        private long? _finalPositionOverall;
        private long? _finalPositionInClass;
        private decimal? _dialInTime;
        private decimal? _reactionTime;
        private decimal? _sixtyFootTime;
        private decimal? _midElapsedTime;
        private decimal? _finalElapsedTime;
        private long _completedLaps;
        private decimal _completedTime;
        private decimal? _fastestLap;
        private decimal? _secondFastestLap;
        private decimal? _thirdFastestLap;
        private decimal? _averageLap;
        private decimal? _top5Average;
        private decimal? _top10Average;
        private decimal? _top15Average;
        private decimal? _top2Consecutive;
        private decimal? _top3Consecutive;
        private decimal? _standardDeviation;
        private decimal? _consistencyPercent;
        private long _jokerLanePassedCount;
        private decimal? _fastestSpeedTrapKPH;
        private decimal? _fastestRaceLineKPH;
        private decimal? _lastVoltage;
        private long? _lastTemperatureCelcius;
        /// <summary>
        /// Like the configuration fields above, _isEdited and _manualNumber are never touched by
        /// Clear, so their values survive a reset.
        /// </summary>
        private bool _isEdited;
        private long _manualNumber;
        private decimal? _timeBehindLeader;
        private long? _lapsBehindLeader;
        private decimal? _timeBehindPreceding;
        private long? _lapsBehindPreceding;
        private long? _fastestLapNumber;
        /// <summary>
        /// The fields from here down to _pitLaneInLapNumber hold in-progress tracking values. Clear
        /// resets all of them, and the three lap-number fields restart at 1 rather than 0.
        /// </summary>
        private long _decoderOrderNumber;
        private long? _sectorOrderNumber;
        private long? _sectorMicrosecondsUTC;
        private long _sectorStartLapNumber;
        private long? _speedTrapOrderNumberActive;
        private long? _speedTrapStartMicrosecondsUTC;
        private long _speedTrapStartLapNumber;
        private decimal? _speedTrapKPHThisLap;
        private decimal? _lastSpeedTrapKPH;
        private decimal? _lastSpeedTrapKPHDiff;
        private decimal? _gpsSpeedKPH;
        private decimal _sectorTimeSinceLastLap;
        private decimal _splitTimeSinceLastLap;
        private bool _isJokerLaneLap;
        private TimeSpan _jokerLaneLastEnterTime;
        private bool _isPitLaneLap;
        private long? _pitLaneOrderNumberActive;
        private decimal? _pitLaneTime;
        private long _pitLaneCount;
        private TimeSpan _pitLanePreviousLastEnterTime;
        private TimeSpan _pitLaneLastEnterTime;
        private long? _pitLaneInMicrosecondsUTC;
        private long _pitLaneInLapNumber;
        /// <summary>
        /// Initialize assigns the six collection fields directly, with no notification, because no
        /// listener can be attached during construction. After that they change only through their
        /// property setters.
        /// </summary>
        private ObservableCollection<PracticeJokerLaneViewModel> _practiceJokerLaneViewModels;
        private ObservableCollection<PracticeLapViewModel> _practiceLapViewModels;
        private ObservableCollection<PracticePitStopViewModel> _practicePitStopViewModels;
        private ObservableCollection<PracticeSectorViewModel> _practiceSectorViewModels;
        private ObservableCollection<PracticeSpeedTrapViewModel> _practiceSpeedTrapViewModels;
        private ObservableCollection<PracticeSessionTimelineRecordViewModel> _practiceSessionTimelineRecordViewModels;

        /// <summary>
        /// This setter, like every other one, compares before assigning, so writing the current
        /// value again raises no notification. For nullable types the comparison is lifted: going
        /// from null to null is silent, while going from null to 5 notifies.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set { if (_isActive != value) { _isActive = value; NotifyPropertyChanged("IsActive"); } }
        }
        /// <summary>
        /// TransponderType is nullable, so a session can exist with no type chosen. Clear leaves
        /// this value and the identifying numbers below unchanged.
        /// </summary>
        public TransponderType? TransponderType
        {
            get { return _transponderType; }
            set { if (_transponderType != value) { _transponderType = value; NotifyPropertyChanged("TransponderType"); } }
        }
        public long? TransponderNumber
        {
            get { return _transponderNumber; }
            set { if (_transponderNumber != value) { _transponderNumber = value; NotifyPropertyChanged("TransponderNumber"); } }
        }
        public long? CarID
        {
            get { return _carID; }
            set { if (_carID != value) { _carID = value; NotifyPropertyChanged("CarID"); } }
        }
        public long? VideoFrequency
        {
            get { return _videoFrequency; }
            set { if (_videoFrequency != value) { _videoFrequency = value; NotifyPropertyChanged("VideoFrequency"); } }
        }
        /// <summary>
        /// The name passed to NotifyPropertyChanged is a string literal matching the property. If a
        /// property is renamed without changing its literal, listeners keep watching the old name.
        /// </summary>
        public long StartMicrosecondsUTC
        {
            get { return _startMicrosecondsUTC; }
            set { if (_startMicrosecondsUTC != value) { _startMicrosecondsUTC = value; NotifyPropertyChanged("StartMicrosecondsUTC"); } }
        }
        public long? DragRaceStartMicrosecondsUTC
        {
            get { return _dragRaceStartMicrosecondsUTC; }
            set { if (_dragRaceStartMicrosecondsUTC != value) { _dragRaceStartMicrosecondsUTC = value; NotifyPropertyChanged("DragRaceStartMicrosecondsUTC"); } }
        }
        public long EndMicrosecondsUTC
        {
            get { return _endMicrosecondsUTC; }
            set { if (_endMicrosecondsUTC != value) { _endMicrosecondsUTC = value; NotifyPropertyChanged("EndMicrosecondsUTC"); } }
        }
        public StartType StartType
        {
            get { return _startType; }
            set { if (_startType != value) { _startType = value; NotifyPropertyChanged("StartType"); } }
        }
        public LapMode LapMode
        {
            get { return _lapMode; }
            set { if (_lapMode != value) { _lapMode = value; NotifyPropertyChanged("LapMode"); } }
        }
        /// <summary>
        /// Decimal equality ignores trailing zeros, so changing 12.5 to 12.50 counts as no change.
        /// Nothing is raised, and the stored value keeps its old scale of 12.5.
        /// </summary>
        public decimal MinimumLapTimeSeconds
        {
            get { return _minimumLapTimeSeconds; }
            set { if (_minimumLapTimeSeconds != value) { _minimumLapTimeSeconds = value; NotifyPropertyChanged("MinimumLapTimeSeconds"); } }
        }
        public decimal MaximumLapTimeSeconds
        {
            get { return _maximumLapTimeSeconds; }
            set { if (_maximumLapTimeSeconds != value) { _maximumLapTimeSeconds = value; NotifyPropertyChanged("MaximumLapTimeSeconds"); } }
        }
        public long PaceTimeMinutes
        {
            get { return _paceTimeMinutes; }
            set { if (_paceTimeMinutes != value) { _paceTimeMinutes = value; NotifyPropertyChanged("PaceTimeMinutes"); } }
        }
        /// <summary>
        /// IsLapLimit and LapLimitCount are independent properties. Nothing here ties the count to
        /// the flag, so a count is kept even while the flag is false.
        /// </summary>
        public bool IsLapLimit
        {
            get { return _isLapLimit; }
            set { if (_isLapLimit != value) { _isLapLimit = value; NotifyPropertyChanged("IsLapLimit"); } }
        }
        public long LapLimitCount
        {
            get { return _lapLimitCount; }
            set { if (_lapLimitCount != value) { _lapLimitCount = value; NotifyPropertyChanged("LapLimitCount"); } }
        }
        /// <summary>
        /// Each enable flag and its speed limit are separate values with no coupling. Clear leaves
        /// both pairs as they are, so a limit set before a reset still applies afterwards.
        /// </summary>
        public bool IsSpeedTrapMaximumEnabled
        {
            get { return _isSpeedTrapMaximumEnabled; }
            set { if (_isSpeedTrapMaximumEnabled != value) { _isSpeedTrapMaximumEnabled = value; NotifyPropertyChanged("IsSpeedTrapMaximumEnabled"); } }
        }
        public decimal SpeedTrapMaximumSpeedKPH
        {
            get { return _speedTrapMaximumSpeedKPH; }
            set { if (_speedTrapMaximumSpeedKPH != value) { _speedTrapMaximumSpeedKPH = value; NotifyPropertyChanged("SpeedTrapMaximumSpeedKPH"); } }
        }
        public bool IsGPSSpeedDisqualifyEnabled
        {
            get { return _isGPSSpeedDisqualifyEnabled; }
            set { if (_isGPSSpeedDisqualifyEnabled != value) { _isGPSSpeedDisqualifyEnabled = value; NotifyPropertyChanged("IsGPSSpeedDisqualifyEnabled"); } }
        }
        public decimal GPSSpeedDisqualifyKPH
        {
            get { return _gpsSpeedDisqualifyKPH; }
            set { if (_gpsSpeedDisqualifyKPH != value) { _gpsSpeedDisqualifyKPH = value; NotifyPropertyChanged("GPSSpeedDisqualifyKPH"); } }
        }
        /// <summary>
        /// Clear resets every property from IsDisqualified through PitLaneInLapNumber except
        /// IsEdited and ManualNumber. Everything above this point is left alone by Clear.
        /// </summary>
        public bool IsDisqualified
        {
            get { return _isDisqualified; }
            set { if (_isDisqualified != value) { _isDisqualified = value; NotifyPropertyChanged("IsDisqualified"); } }
        }
        public bool IsFalseStart
        {
            get { return _isFalseStart; }
            set { if (_isFalseStart != value) { _isFalseStart = value; NotifyPropertyChanged("IsFalseStart"); } }
        }
        public bool IsComplete
        {
            get { return _isComplete; }
            set { if (_isComplete != value) { _isComplete = value; NotifyPropertyChanged("IsComplete"); } }
        }
        /// <summary>
        /// Final positions are nullable and Clear sets them to null. Null means no position has
        /// been assigned, which is different from a position of zero.
        /// </summary>
        public long? FinalPositionOverall
        {
            get { return _finalPositionOverall; }
            set { if (_finalPositionOverall != value) { _finalPositionOverall = value; NotifyPropertyChanged("FinalPositionOverall"); } }
        }
        public long? FinalPositionInClass
        {
            get { return _finalPositionInClass; }
            set { if (_finalPositionInClass != value) { _finalPositionInClass = value; NotifyPropertyChanged("FinalPositionInClass"); } }
        }
        /// <summary>
        /// The drag timing values are nullable and reset to null. A session that never records them
        /// reads as null rather than 0.
        /// </summary>
        public decimal? DialInTime
        {
            get { return _dialInTime; }
            set { if (_dialInTime != value) { _dialInTime = value; NotifyPropertyChanged("DialInTime"); } }
        }
        public decimal? ReactionTime
        {
            get { return _reactionTime; }
            set { if (_reactionTime != value) { _reactionTime = value; NotifyPropertyChanged("ReactionTime"); } }
        }
        public decimal? SixtyFootTime
        {
            get { return _sixtyFootTime; }
            set { if (_sixtyFootTime != value) { _sixtyFootTime = value; NotifyPropertyChanged("SixtyFootTime"); } }
        }
        public decimal? MidElapsedTime
        {
            get { return _midElapsedTime; }
            set { if (_midElapsedTime != value) { _midElapsedTime = value; NotifyPropertyChanged("MidElapsedTime"); } }
        }
        public decimal? FinalElapsedTime
        {
            get { return _finalElapsedTime; }
            set { if (_finalElapsedTime != value) { _finalElapsedTime = value; NotifyPropertyChanged("FinalElapsedTime"); } }
        }
        /// <summary>
        /// CompletedLaps and CompletedTime are non-nullable and reset to 0, while the lap
        /// statistics below reset to null. An empty session therefore shows zero laps in zero time
        /// but no fastest or average lap.
        /// </summary>
        public long CompletedLaps
        {
            get { return _completedLaps; }
            set { if (_completedLaps != value) { _completedLaps = value; NotifyPropertyChanged("CompletedLaps"); } }
        }
        public decimal CompletedTime
        {
            get { return _completedTime; }
            set { if (_completedTime != value) { _completedTime = value; NotifyPropertyChanged("CompletedTime"); } }
        }
        /// <summary>
        /// The fastest, second fastest and third fastest laps are stored separately. Nothing here
        /// enforces their order, so any ranking comes from the code that sets them.
        /// </summary>
        public decimal? FastestLap
        {
            get { return _fastestLap; }
            set { if (_fastestLap != value) { _fastestLap = value; NotifyPropertyChanged("FastestLap"); } }
        }
        public decimal? SecondFastestLap
        {
            get { return _secondFastestLap; }
            set { if (_secondFastestLap != value) { _secondFastestLap = value; NotifyPropertyChanged("SecondFastestLap"); } }
        }
        public decimal? ThirdFastestLap
        {
            get { return _thirdFastestLap; }
            set { if (_thirdFastestLap != value) { _thirdFastestLap = value; NotifyPropertyChanged("ThirdFastestLap"); } }
        }
        public decimal? AverageLap
        {
            get { return _averageLap; }
            set { if (_averageLap != value) { _averageLap = value; NotifyPropertyChanged("AverageLap"); } }
        }
        public decimal? Top5Average
        {
            get { return _top5Average; }
            set { if (_top5Average != value) { _top5Average = value; NotifyPropertyChanged("Top5Average"); } }
        }
        public decimal? Top10Average
        {
            get { return _top10Average; }
            set { if (_top10Average != value) { _top10Average = value; NotifyPropertyChanged("Top10Average"); } }
        }
        public decimal? Top15Average
        {
            get { return _top15Average; }
            set { if (_top15Average != value) { _top15Average = value; NotifyPropertyChanged("Top15Average"); } }
        }
        /// <summary>
        /// The consecutive and top-N averages have no link to the lap collection. Emptying
        /// PracticeLapViewModels through Clear also nulls these values, but removing single laps
        /// elsewhere does not.
        /// </summary>
        public decimal? Top2Consecutive
        {
            get { return _top2Consecutive; }
            set { if (_top2Consecutive != value) { _top2Consecutive = value; NotifyPropertyChanged("Top2Consecutive"); } }
        }
        public decimal? Top3Consecutive
        {
            get { return _top3Consecutive; }
            set { if (_top3Consecutive != value) { _top3Consecutive = value; NotifyPropertyChanged("Top3Consecutive"); } }
        }
        public decimal? StandardDeviation
        {
            get { return _standardDeviation; }
            set { if (_standardDeviation != value) { _standardDeviation = value; NotifyPropertyChanged("StandardDeviation"); } }
        }
        public decimal? ConsistencyPercent
        {
            get { return _consistencyPercent; }
            set { if (_consistencyPercent != value) { _consistencyPercent = value; NotifyPropertyChanged("ConsistencyPercent"); } }
        }
        /// <summary>
        /// JokerLanePassedCount is a plain counter that resets to 0. It is not recomputed from
        /// PracticeJokerLaneViewModels.
        /// </summary>
        public long JokerLanePassedCount
        {
            get { return _jokerLanePassedCount; }
            set { if (_jokerLanePassedCount != value) { _jokerLanePassedCount = value; NotifyPropertyChanged("JokerLanePassedCount"); } }
        }
        public decimal? FastestSpeedTrapKPH
        {
            get { return _fastestSpeedTrapKPH; }
            set { if (_fastestSpeedTrapKPH != value) { _fastestSpeedTrapKPH = value; NotifyPropertyChanged("FastestSpeedTrapKPH"); } }
        }
        public decimal? FastestRaceLineKPH
        {
            get { return _fastestRaceLineKPH; }
            set { if (_fastestRaceLineKPH != value) { _fastestRaceLineKPH = value; NotifyPropertyChanged("FastestRaceLineKPH"); } }
        }
        public decimal? LastVoltage
        {
            get { return _lastVoltage; }
            set { if (_lastVoltage != value) { _lastVoltage = value; NotifyPropertyChanged("LastVoltage"); } }
        }
        /// <summary>
        /// LastTemperatureCelcius is a nullable long, so temperatures are whole numbers here, while
        /// LastVoltage keeps decimal precision. Both reset to null.
        /// </summary>
        public long? LastTemperatureCelcius
        {
            get { return _lastTemperatureCelcius; }
            set { if (_lastTemperatureCelcius != value) { _lastTemperatureCelcius = value; NotifyPropertyChanged("LastTemperatureCelcius"); } }
        }
        /// <summary>
        /// IsEdited and ManualNumber are skipped by Clear, so a reset keeps both the edited flag
        /// and the manual number.
        /// </summary>
        public bool IsEdited
        {
            get { return _isEdited; }
            set { if (_isEdited != value) { _isEdited = value; NotifyPropertyChanged("IsEdited"); } }
        }
        public long ManualNumber
        {
            get { return _manualNumber; }
            set { if (_manualNumber != value) { _manualNumber = value; NotifyPropertyChanged("ManualNumber"); } }
        }
        /// <summary>
        /// The gap values are nullable and reset to null. A null gap is different from a zero gap,
        /// and changing from null to 0 counts as a change and notifies.
        /// </summary>
        public decimal? TimeBehindLeader
        {
            get { return _timeBehindLeader; }
            set { if (_timeBehindLeader != value) { _timeBehindLeader = value; NotifyPropertyChanged("TimeBehindLeader"); } }
        }
        public long? LapsBehindLeader
        {
            get { return _lapsBehindLeader; }
            set { if (_lapsBehindLeader != value) { _lapsBehindLeader = value; NotifyPropertyChanged("LapsBehindLeader"); } }
        }
        public decimal? TimeBehindPreceding
        {
            get { return _timeBehindPreceding; }
            set { if (_timeBehindPreceding != value) { _timeBehindPreceding = value; NotifyPropertyChanged("TimeBehindPreceding"); } }
        }
        public long? LapsBehindPreceding
        {
            get { return _lapsBehindPreceding; }
            set { if (_lapsBehindPreceding != value) { _lapsBehindPreceding = value; NotifyPropertyChanged("LapsBehindPreceding"); } }
        }
        public long? FastestLapNumber
        {
            get { return _fastestLapNumber; }
            set { if (_fastestLapNumber != value) { _fastestLapNumber = value; NotifyPropertyChanged("FastestLapNumber"); } }
        }
        /// <summary>
        /// DecoderOrderNumber is non-nullable and resets to 0.
        /// </summary>
        public long DecoderOrderNumber
        {
            get { return _decoderOrderNumber; }
            set { if (_decoderOrderNumber != value) { _decoderOrderNumber = value; NotifyPropertyChanged("DecoderOrderNumber"); } }
        }
        /// <summary>
        /// SectorOrderNumber is nullable, but Clear sets it to 0, not null. After a reset it reads
        /// as 0, while SpeedTrapOrderNumberActive and PitLaneOrderNumberActive read as null.
        /// </summary>
        public long? SectorOrderNumber
        {
            get { return _sectorOrderNumber; }
            set { if (_sectorOrderNumber != value) { _sectorOrderNumber = value; NotifyPropertyChanged("SectorOrderNumber"); } }
        }
        public long? SectorMicrosecondsUTC
        {
            get { return _sectorMicrosecondsUTC; }
            set { if (_sectorMicrosecondsUTC != value) { _sectorMicrosecondsUTC = value; NotifyPropertyChanged("SectorMicrosecondsUTC"); } }
        }
        /// <summary>
        /// SectorStartLapNumber resets to 1. Because its field default is 0, the first Clear during
        /// construction changes it and raises a notification.
        /// </summary>
        public long SectorStartLapNumber
        {
            get { return _sectorStartLapNumber; }
            set { if (_sectorStartLapNumber != value) { _sectorStartLapNumber = value; NotifyPropertyChanged("SectorStartLapNumber"); } }
        }
        public long? SpeedTrapOrderNumberActive
        {
            get { return _speedTrapOrderNumberActive; }
            set { if (_speedTrapOrderNumberActive != value) { _speedTrapOrderNumberActive = value; NotifyPropertyChanged("SpeedTrapOrderNumberActive"); } }
        }
        public long? SpeedTrapStartMicrosecondsUTC
        {
            get { return _speedTrapStartMicrosecondsUTC; }
            set { if (_speedTrapStartMicrosecondsUTC != value) { _speedTrapStartMicrosecondsUTC = value; } }
        }
        /// <summary>
        /// SpeedTrapStartLapNumber resets to 1, matching SectorStartLapNumber and
        /// PitLaneInLapNumber.
        /// </summary>
        public long SpeedTrapStartLapNumber
        {
            get { return _speedTrapStartLapNumber; }
            set { if (_speedTrapStartLapNumber != value) { _speedTrapStartLapNumber = value; NotifyPropertyChanged("SpeedTrapStartLapNumber"); } }
        }
        /// <summary>
        /// The per-lap, last and difference speed trap values are independent nullable properties.
        /// Nothing here derives LastSpeedTrapKPHDiff from the other two.
        /// </summary>
        public decimal? SpeedTrapKPHThisLap
        {
            get { return _speedTrapKPHThisLap; }
            set { if (_speedTrapKPHThisLap != value) { _speedTrapKPHThisLap = value; NotifyPropertyChanged("SpeedTrapKPHThisLap"); } }
        }
        public decimal? LastSpeedTrapKPH
        {
            get { return _lastSpeedTrapKPH; }
            set { if (_lastSpeedTrapKPH != value) { _lastSpeedTrapKPH = value; NotifyPropertyChanged("LastSpeedTrapKPH"); } }
        }
        public decimal? LastSpeedTrapKPHDiff
        {
            get { return _lastSpeedTrapKPHDiff; }
            set { if (_lastSpeedTrapKPHDiff != value) { _lastSpeedTrapKPHDiff = value; NotifyPropertyChanged("LastSpeedTrapKPHDiff"); } }
        }
        public decimal? GPSSpeedKPH
        {
            get { return _gpsSpeedKPH; }
            set { if (_gpsSpeedKPH != value) { _gpsSpeedKPH = value; NotifyPropertyChanged("GPSSpeedKPH"); } }
        }
        /// <summary>
        /// SectorTimeSinceLastLap and SplitTimeSinceLastLap are non-nullable decimals that reset to
        /// 0, so they read as zero, never null, between laps.
        /// </summary>
        public decimal SectorTimeSinceLastLap
        {
            get { return _sectorTimeSinceLastLap; }
            set { if (_sectorTimeSinceLastLap != value) { _sectorTimeSinceLastLap = value; NotifyPropertyChanged("SectorTimeSinceLastLap"); } }
        }
        public decimal SplitTimeSinceLastLap
        {
            get { return _splitTimeSinceLastLap; }
            set { if (_splitTimeSinceLastLap != value) { _splitTimeSinceLastLap = value; NotifyPropertyChanged("SplitTimeSinceLastLap"); } }
        }
        public bool IsJokerLaneLap
        {
            get { return _isJokerLaneLap; }
            set { if (_isJokerLaneLap != value) { _isJokerLaneLap = value; NotifyPropertyChanged("IsJokerLaneLap"); } }
        }
        /// <summary>
        /// TimeSpan values compare by ticks, so any difference of even one tick notifies. Clear
        /// sets them back to TimeSpan.Zero.
        /// </summary>
        public TimeSpan JokerLaneLastEnterTime
        {
            get { return _jokerLaneLastEnterTime; }
            set { if (_jokerLaneLastEnterTime != value) { _jokerLaneLastEnterTime = value; NotifyPropertyChanged("JokerLaneLastEnterTime"); } }
        }
        public bool IsPitLaneLap
        {
            get { return _isPitLaneLap; }
            set { if (_isPitLaneLap != value) { _isPitLaneLap = value; NotifyPropertyChanged("IsPitLaneLap"); } }
        }
        public long? PitLaneOrderNumberActive
        {
            get { return _pitLaneOrderNumberActive; }
            set { if (_pitLaneOrderNumberActive != value) { _pitLaneOrderNumberActive = value; NotifyPropertyChanged("PitLaneOrderNumberActive"); } }
        }
        public decimal? PitLaneTime
        {
            get { return _pitLaneTime; }
            set { if (_pitLaneTime != value) { _pitLaneTime = value; NotifyPropertyChanged("PitLaneTime"); } }
        }
        /// <summary>
        /// PitLaneCount is a plain counter that resets to 0. It is not recomputed from
        /// PracticePitStopViewModels.
        /// </summary>
        public long PitLaneCount
        {
            get { return _pitLaneCount; }
            set { if (_pitLaneCount != value) { _pitLaneCount = value; NotifyPropertyChanged("PitLaneCount"); } }
        }
        /// <summary>
        /// PitLanePreviousLastEnterTime and PitLaneLastEnterTime are separate properties. Nothing
        /// here copies one into the other, so any shift from last to previous happens only in code
        /// that sets both.
        /// </summary>
        public TimeSpan PitLanePreviousLastEnterTime
        {
            get { return _pitLanePreviousLastEnterTime; }
            set { if (_pitLanePreviousLastEnterTime != value) { _pitLanePreviousLastEnterTime = value; NotifyPropertyChanged("PitLanePreviousLastEnterTime"); } }
        }
        public TimeSpan PitLaneLastEnterTime
        {
            get { return _pitLaneLastEnterTime; }
            set { if (_pitLaneLastEnterTime != value) { _pitLaneLastEnterTime = value; NotifyPropertyChanged("PitLaneLastEnterTime"); } }
        }
        public long? PitLaneInMicrosecondsUTC
        {
            get { return _pitLaneInMicrosecondsUTC; }
            set { if (_pitLaneInMicrosecondsUTC != value) { _pitLaneInMicrosecondsUTC = value; NotifyPropertyChanged("PitLaneInMicrosecondsUTC"); } }
        }
        /// <summary>
        /// PitLaneInLapNumber resets to 1, and like the other lap-number fields it differs from its
        /// field default of 0.
        /// </summary>
        public long PitLaneInLapNumber
        {
            get { return _pitLaneInLapNumber; }
            set { if (_pitLaneInLapNumber != value) { _pitLaneInLapNumber = value; NotifyPropertyChanged("PitLaneInLapNumber"); } }
        }
        /// <summary>
        /// Collection setters compare references, not contents. Assigning the same instance is
        /// silent, and assigning a new instance notifies even if its items are equal. Clear works
        /// on whichever instance is current and throws NullReferenceException if one has been set
        /// to null.
        /// </summary>
        public ObservableCollection<PracticeJokerLaneViewModel> PracticeJokerLaneViewModels
        {
            get { return _practiceJokerLaneViewModels; }
            set { if (_practiceJokerLaneViewModels != value) { _practiceJokerLaneViewModels = value; NotifyPropertyChanged("PracticeJokerLaneViewModels"); } }
        }
        public ObservableCollection<PracticeLapViewModel> PracticeLapViewModels
        {
            get { return _practiceLapViewModels; }
            set { if (_practiceLapViewModels != value) { _practiceLapViewModels = value; NotifyPropertyChanged("PracticeLapViewModels"); } }
        }
        public ObservableCollection<PracticePitStopViewModel> PracticePitStopViewModels
        {
            get { return _practicePitStopViewModels; }
            set { if (_practicePitStopViewModels != value) { _practicePitStopViewModels = value; NotifyPropertyChanged("PracticePitStopViewModels"); } }
        }
        public ObservableCollection<PracticeSectorViewModel> PracticeSectorViewModels
        {
            get { return _practiceSectorViewModels; }
            set { if (_practiceSectorViewModels != value) { _practiceSectorViewModels = value; NotifyPropertyChanged("PracticeSectorViewModels"); } }
        }
        public ObservableCollection<PracticeSpeedTrapViewModel> PracticeSpeedTrapViewModels
        {
            get { return _practiceSpeedTrapViewModels; }
            set { if (_practiceSpeedTrapViewModels != value) { _practiceSpeedTrapViewModels = value; NotifyPropertyChanged("PracticeSpeedTrapViewModels"); } }
        }
        public ObservableCollection<PracticeSessionTimelineRecordViewModel> PracticeSessionTimelineRecordViewModels
        {
            get { return _practiceSessionTimelineRecordViewModels; }
            set { if (_practiceSessionTimelineRecordViewModels != value) { _practiceSessionTimelineRecordViewModels = value; NotifyPropertyChanged("PracticeSessionTimelineRecordViewModels"); } }
        }

        /// <summary>
        /// Construction always ends with Initialize, so a new instance has six empty collections
        /// and its result and tracking values at the values Clear writes.
        /// </summary>
        public PracticeSessionViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// Resets results, statistics and tracking values, then empties each collection in place.
        /// Emptying keeps the same instances, so bindings stay attached and see a Reset
        /// CollectionChanged event rather than a property change. Configuration values, identity
        /// values, IsActive, IsEdited and ManualNumber are left as they are, so the same setup
        /// carries over.
        /// </summary>
        public void Clear()
        {
            // The scalar values are reset first, and each one notifies only if it actually
            // changes. Listeners therefore see these changes before any collection is emptied.
            IsDisqualified = false;
            IsFalseStart = false;
            IsComplete = false;
            FinalPositionOverall = null;
            FinalPositionInClass = null;
            DialInTime = null;
            ReactionTime = null;
            SixtyFootTime = null;
            MidElapsedTime = null;
            FinalElapsedTime = null;
            CompletedLaps = 0;
            CompletedTime = 0;
            FastestLap = null;
            SecondFastestLap = null;
            ThirdFastestLap = null;
            AverageLap = null;
            Top5Average = null;
            Top10Average = null;
            Top15Average = null;
            Top2Consecutive = null;
            Top3Consecutive = null;
            StandardDeviation = null;
            ConsistencyPercent = null;
            JokerLanePassedCount = 0;
            FastestSpeedTrapKPH = null;
            FastestRaceLineKPH = null;
            LastVoltage = null;
            LastTemperatureCelcius = null;
            TimeBehindLeader = null;
            LapsBehindLeader = null;
            TimeBehindPreceding = null;
            LapsBehindPreceding = null;
            FastestLapNumber = null;
            DecoderOrderNumber = 0;
            SectorOrderNumber = 0;
            SectorMicrosecondsUTC = null;
            SectorStartLapNumber = 1;
            SpeedTrapOrderNumberActive = null;
            SpeedTrapStartMicrosecondsUTC = null;
            SpeedTrapStartLapNumber = 1;
            SpeedTrapKPHThisLap = null;
            LastSpeedTrapKPH = null;
            LastSpeedTrapKPHDiff = null;
            GPSSpeedKPH = null;
            SectorTimeSinceLastLap = 0;
            SplitTimeSinceLastLap = 0;
            IsJokerLaneLap = false;
            JokerLaneLastEnterTime = TimeSpan.Zero;
            IsPitLaneLap = false;
            PitLaneOrderNumberActive = null;
            PitLaneTime = null;
            PitLaneCount = 0;
            PitLanePreviousLastEnterTime = TimeSpan.Zero;
            PitLaneLastEnterTime = TimeSpan.Zero;
            PitLaneInMicrosecondsUTC = null;
            PitLaneInLapNumber = 1;
            // These calls need every collection property to be non-null. On construction,
            // Initialize meets this by allocating the collections before it calls Clear.
            PracticeJokerLaneViewModels.Clear();
            PracticeLapViewModels.Clear();
            PracticePitStopViewModels.Clear();
            PracticeSectorViewModels.Clear();
            PracticeSpeedTrapViewModels.Clear();
            PracticeSessionTimelineRecordViewModels.Clear();
        }

        /// <summary>
        /// Allocates the collections through the backing fields, which skips the setters and their
        /// notifications. Only then does it call Clear, because Clear empties each collection and
        /// would throw on a null reference if it ran first.
        /// </summary>
        private void Initialize()
        {
            _practiceJokerLaneViewModels = new ObservableCollection<PracticeJokerLaneViewModel>();
            _practiceLapViewModels = new ObservableCollection<PracticeLapViewModel>();
            _practicePitStopViewModels = new ObservableCollection<PracticePitStopViewModel>();
            _practiceSectorViewModels = new ObservableCollection<PracticeSectorViewModel>();
            _practiceSpeedTrapViewModels = new ObservableCollection<PracticeSpeedTrapViewModel>();
            _practiceSessionTimelineRecordViewModels = new ObservableCollection<PracticeSessionTimelineRecordViewModel>();
            // On a new instance, only four values differ from their field defaults after this
            // call: SectorOrderNumber goes from null to 0, and the three lap-number fields go from
            // 0 to 1. Every other field already holds what Clear writes.
            Clear();
        }
    }
}
