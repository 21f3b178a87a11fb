/*
 * Holds the live timing state of one race entry as bindable properties: identity and rental
 * details, status flags, start times, drag-race times, sector, split and segment progress, lap
 * statistics, gaps to other entries and eight observable collections of recorded items. Every
 * setter stores the value and raises a base-class change notification only when the value differs.
 * The constructor seeds the start lap numbers and creates empty collections. Clear later returns
 * the timing state to its start values through the setters. RefreshAdjustmentIndicators re-raises
 * notifications that an unchanged collection reference could never produce through its setter.
 */
using TorteRex.TimingEngine.Enums;
using System.Collections.ObjectModel;

namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// Timing state of one entry in a race: start times, drag-race times, the current sector, split and segment, statistics and the recorded lists.
    /// </summary>
    public class RaceEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// The manual number, the video frequency and its changed flag are never touched by Clear,
        /// so they keep their values across a reset, as the other identity fields do.
        /// </summary>
        private long? _manualNumber;
        private long? _videoFrequency;
        private bool _isVideoFrequencyChanged;
        /// <summary>
        /// Rental colour and number are nullable, so an entry without a rental holds null.
        /// Assigning null when the field is already null raises nothing, because the lifted !=
        /// operator treats two nulls as equal.
        /// </summary>
        private TransponderRentalColor? _transponderRentalColor;
        private long? _transponderRentalNumber;
        private TransponderRentalColor? _gPSTransponderRentalColor;
        private long? _gPSTransponderRentalNumber;
        private bool _isComplete;
        private bool _isBroken;
        private bool _isDisqualified;
        /// <summary>
        /// This field is compared with string !=, which compares text rather than references. An
        /// equal string from a different instance therefore raises no notification, while null and
        /// empty text count as different.
        /// </summary>
        private string _disqualifiedReason;
        private bool _isDidNotStart;
        private bool _isFalseStart;
        private bool _isDidNotFinish;
        /// <summary>
        /// Clear keeps this forced flag but nulls the staggered start lap type and start time, so
        /// after a reset the flag can be true while no staggered start has been recorded.
        /// </summary>
        private bool _isStaggeredStartForced;
        private PassingRecordType? _staggeredStartLapType;
        private long? _staggeredStartMicrosecondsUTC;
        private long? _dragRaceStartMicrosecondsUTC;
        private long? _finalPositionOverall;
        private long? _finalPositionInClass;
        /// <summary>
        /// Clear does not reset the dial-in time, unlike the reaction, sixty-foot, mid, final and
        /// hole-shot times. A dial-in set before a reset is still there afterwards.
        /// </summary>
        private decimal? _dialInTime;
        private decimal? _reactionTime;
        private decimal? _sixtyFootTime;
        private decimal? _midElapsedTime;
        private decimal? _finalElapsedTime;
        private decimal? _holeShotTime;
        /// <summary>
        /// Counters and accumulated times such as this one are non-nullable and go back to 0 on
        /// Clear. Values that may be absent are nullable and go back to null, so for a reader 0 and
        /// null carry different meanings.
        /// </summary>
        private long _completedLaps;
        /// <summary>
        /// Each field ending in BeforeAdjustments is stored beside its adjusted partner. This class
        /// does no arithmetic between the two, so whoever applies adjustments writes both, and
        /// Clear zeroes both.
        /// </summary>
        private long _completedLapsBeforeAdjustments;
        private decimal _completedTime;
        private long _currentSectorNumber;
        private long _currentSectorNumberBeforeAdjustments;
        /// <summary>
        /// The sector, split, segment and speed-trap groups each pair a nullable start timestamp
        /// with a start lap number. A null timestamp marks a group whose start has not been
        /// recorded, and Clear restores that state with the lap number at 1.
        /// </summary>
        private long? _sectorStartMicrosecondsUTC;
        private long _sectorStartLapNumber;
        private decimal _sectorTimeSinceLastLap;
        private decimal _sectorTimeSinceLastLapBeforeAdjustments;
        private long _currentSplitNumber;
        private long _currentSplitNumberBeforeAdjustments;
        private long? _splitStartMicrosecondsUTC;
        private long _splitStartLapNumber;
        private decimal _splitTimeSinceLastLap;
        /// <summary>
        /// The segment number is nullable, whereas the sector and split numbers are plain longs.
        /// After Clear the segment number reads null while the other two read 0.
        /// </summary>
        private long? _currentSegmentNumber;
        private long? _segmentStartMicrosecondsUTC;
        private long _segmentStartLapNumber;
        /// <summary>
        /// The fastest, second and third fastest laps, the averages, the consecutive bests, the
        /// deviation and the consistency percentage are stored exactly as given. Nothing here
        /// computes or orders them.
        /// </summary>
        private decimal? _fastestLap;
        private long? _fastestLapNumber;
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
        /// <summary>
        /// This count is kept apart from the joker-lane collection. Adding a pass to the collection
        /// leaves the count unchanged; Clear zeroes the count and replaces the collection in the
        /// same call.
        /// </summary>
        private long _jokerLanePassedCount;
        /// <summary>
        /// The active pit-lane and speed-trap order numbers are nullable, and both read null after
        /// construction and after Clear.
        /// </summary>
        private long? _pitLaneOrderNumberActive;
        private long _pitLaneCount;
        private decimal? _pitLaneTime;
        private long? _speedTrapOrderNumberActive;
        private decimal? _fastestSpeedTrapKPH;
        private decimal? _fastestRaceLineKPH;
        private decimal? _lastVoltage;
        /// <summary>
        /// A whole-number long holds the temperature, so any fraction has to be dropped or rounded
        /// before the value is assigned.
        /// </summary>
        private long? _lastTemperatureCelcius;
        private long _lapsAheadOfNext;
        private decimal _timeAheadOfNext;
        /// <summary>
        /// The constructor creates each collection field once, and its setter may swap it later.
        /// The setter compares references, so assigning the same instance raises nothing. Edits
        /// inside a collection raise only that collection's own CollectionChanged event, never
        /// PropertyChanged on this entry.
        /// </summary>
        private ObservableCollection<RaceAdjustmentViewModel> _raceAdjustmentViewModels;
        private ObservableCollection<RaceJokerLaneViewModel> _raceJokerLaneViewModels;
        private ObservableCollection<RaceLapViewModel> _raceLapViewModels;
        private ObservableCollection<RacePitStopViewModel> _racePitStopViewModels;
        private ObservableCollection<RaceSectorViewModel> _raceSectorViewModels;
        private ObservableCollection<RaceSegmentViewModel> _raceSegmentViewModels;
        private ObservableCollection<RaceSpeedTrapViewModel> _raceSpeedTrapViewModels;
        private long _orderNumber;
        private long _raceClassLID;
        private long _eventRaceClassSettingsOrderNumber;
        private long _stackingPosition;
        private long? _transponderRentalTransponderNumber;
        private long? _gPSTransponderRentalTransponderNumber;
        private long? _lapsBehindLeaderOverall;
        private long? _lapsBehindLeaderInClass;
        private long? _lapsBehindPrecedingOverall;
        private long? _lapsBehindPrecedingInClass;
        private decimal? _timeBehindLeaderOverall;
        private decimal? _timeBehindLeaderInClass;
        private decimal? _timeBehindPrecedingOverall;
        private decimal? _timeBehindPrecedingInClass;
        private long _paceLaps;
        private decimal _paceTotalTimeSeconds;
        /// <summary>
        /// DateTime equality compares ticks only, so a new value that differs only in Kind raises
        /// no notification and is not stored.
        /// </summary>
        private DateTime? _estimatedFinishDateTime;
        private bool _isFastestLapInRace;
        private bool _isLastLapFastestLapInRace;
        private bool _isFastestHoleShotInRace;
        private long? _holeShotPositionOverall;
        private long? _holeShotPositionOverallToCurrentPositionOverallDifferential;
        private bool _isJokerLaneLap;
        private bool _isInvalidJokerLaneLap;
        private bool _isPitLaneLap;
        private long? _pitLaneInMicrosecondsUTC;
        /// <summary>
        /// This TimeSpan is non-nullable, so "not set" reads as TimeSpan.Zero. That is its value
        /// after construction and again after Clear.
        /// </summary>
        private TimeSpan _pitLaneLastEnterTime;
        private long? _speedTrapStartMicrosecondsUTC;
        private long _speedTrapStartLapNumber;
        private decimal? _gPSSpeedKPH;
        private ObservableCollection<RaceTransponderViewModel> _raceTransponderViewModels;

        public long? ManualNumber
        {
            get { return _manualNumber; }
            // As in every setter below, the comparison comes first and the notification follows
            // the store, so a handler of the notification reads the new value.
            set { if (_manualNumber != value) { _manualNumber = value; NotifyPropertyChanged("ManualNumber"); } }
        }
        public long? VideoFrequency
        {
            get { return _videoFrequency; }
            set { if (_videoFrequency != value) { _videoFrequency = value; NotifyPropertyChanged("VideoFrequency"); } }
        }
        public bool IsVideoFrequencyChanged
        {
            get { return _isVideoFrequencyChanged; }
            set { if (_isVideoFrequencyChanged != value) { _isVideoFrequencyChanged = value; NotifyPropertyChanged("IsVideoFrequencyChanged"); } }
        }
        /// <summary>
        /// The property has the same name as its enum type. C# resolves this case, so the GPS
        /// rental property below still declares the enum type rather than this property.
        /// </summary>
        public TransponderRentalColor? TransponderRentalColor
        {
            get { return _transponderRentalColor; }
            set { if (_transponderRentalColor != value) { _transponderRentalColor = value; NotifyPropertyChanged("TransponderRentalColor"); } }
        }
        public long? TransponderRentalNumber
        {
            get { return _transponderRentalNumber; }
            set { if (_transponderRentalNumber != value) { _transponderRentalNumber = value; NotifyPropertyChanged("TransponderRentalNumber"); } }
        }
        public TransponderRentalColor? GPSTransponderRentalColor
        {
            get { return _gPSTransponderRentalColor; }
            set { if (_gPSTransponderRentalColor != value) { _gPSTransponderRentalColor = value; NotifyPropertyChanged("GPSTransponderRentalColor"); } }
        }
        public long? GPSTransponderRentalNumber
        {
            get { return _gPSTransponderRentalNumber; }
            set { if (_gPSTransponderRentalNumber != value) { _gPSTransponderRentalNumber = value; NotifyPropertyChanged("GPSTransponderRentalNumber"); } }
        }
        public bool IsComplete
        {
            get { return _isComplete; }
            set { if (_isComplete != value) { _isComplete = value; NotifyPropertyChanged("IsComplete"); } }
        }
        public bool IsBroken
        {
            get { return _isBroken; }
            set { if (_isBroken != value) { _isBroken = value; NotifyPropertyChanged("IsBroken"); } }
        }
        public bool IsDisqualified
        {
            get { return _isDisqualified; }
            set { if (_isDisqualified != value) { _isDisqualified = value; NotifyPropertyChanged("IsDisqualified"); } }
        }
        public string DisqualifiedReason
        {
            get { return _disqualifiedReason; }
            // Because of the text comparison, clearing the reason with null when it holds an empty
            // string counts as a change and notifies.
            set { if (_disqualifiedReason != value) { _disqualifiedReason = value; NotifyPropertyChanged("DisqualifiedReason"); } }
        }
        public bool IsDidNotStart
        {
            get { return _isDidNotStart; }
            set { if (_isDidNotStart != value) { _isDidNotStart = value; NotifyPropertyChanged("IsDidNotStart"); } }
        }
        public bool IsFalseStart
        {
            get { return _isFalseStart; }
            set { if (_isFalseStart != value) { _isFalseStart = value; NotifyPropertyChanged("IsFalseStart"); } }
        }
        public bool IsDidNotFinish
        {
            get { return _isDidNotFinish; }
            set { if (_isDidNotFinish != value) { _isDidNotFinish = value; NotifyPropertyChanged("IsDidNotFinish"); } }
        }
        public bool IsStaggeredStartForced
        {
            get { return _isStaggeredStartForced; }
            set { if (_isStaggeredStartForced != value) { _isStaggeredStartForced = value; NotifyPropertyChanged("IsStaggeredStartForced"); } }
        }
        public PassingRecordType? StaggeredStartLapType
        {
            get { return _staggeredStartLapType; }
            // A null lap type together with a null staggered start time is the state Clear
            // produces.
            set { if (_staggeredStartLapType != value) { _staggeredStartLapType = value; NotifyPropertyChanged("StaggeredStartLapType"); } }
        }
        public long? StaggeredStartMicrosecondsUTC
        {
            get { return _staggeredStartMicrosecondsUTC; }
            set { if (_staggeredStartMicrosecondsUTC != value) { _staggeredStartMicrosecondsUTC = value; NotifyPropertyChanged("StaggeredStartMicrosecondsUTC"); } }
        }
        public long? DragRaceStartMicrosecondsUTC
        {
            get { return _dragRaceStartMicrosecondsUTC; }
            // The drag-race start time is kept apart from the staggered start time; each has its
            // own setter and neither is derived from the other.
            set { if (_dragRaceStartMicrosecondsUTC != value) { _dragRaceStartMicrosecondsUTC = value; NotifyPropertyChanged("DragRaceStartMicrosecondsUTC"); } }
        }
        public long? FinalPositionOverall
        {
            get { return _finalPositionOverall; }
            // Final positions stay null until a caller assigns them; Clear nulls both the overall
            // and in-class positions.
            set { if (_finalPositionOverall != value) { _finalPositionOverall = value; NotifyPropertyChanged("FinalPositionOverall"); } }
        }
        public long? FinalPositionInClass
        {
            get { return _finalPositionInClass; }
            set { if (_finalPositionInClass != value) { _finalPositionInClass = value; NotifyPropertyChanged("FinalPositionInClass"); } }
        }
        public decimal? DialInTime
        {
            get { return _dialInTime; }
            set { if (_dialInTime != value) { _dialInTime = value; NotifyPropertyChanged("DialInTime"); } }
        }
        public decimal? ReactionTime
        {
            get { return _reactionTime; }
            // Decimal != ignores trailing zeros. Changing 0.50 to 0.500 therefore counts as no
            // change: nothing is raised and the stored value keeps its original scale.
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
        public decimal? HoleShotTime
        {
            get { return _holeShotTime; }
            set { if (_holeShotTime != value) { _holeShotTime = value; NotifyPropertyChanged("HoleShotTime"); } }
        }
        public long CompletedLaps
        {
            get { return _completedLaps; }
            // Worked example: with CompletedLaps at 12, assigning 12 does nothing, while assigning
            // 13 stores 13 and then raises "CompletedLaps".
            set { if (_completedLaps != value) { _completedLaps = value; NotifyPropertyChanged("CompletedLaps"); } }
        }
        public long CompletedLapsBeforeAdjustments
        {
            get { return _completedLapsBeforeAdjustments; }
            set { if (_completedLapsBeforeAdjustments != value) { _completedLapsBeforeAdjustments = value; NotifyPropertyChanged("CompletedLapsBeforeAdjustments"); } }
        }
        public decimal CompletedTime
        {
            get { return _completedTime; }
            // The completed time is non-nullable, so an entry with no laps reads 0 rather than
            // null.
            set { if (_completedTime != value) { _completedTime = value; NotifyPropertyChanged("CompletedTime"); } }
        }
        public long CurrentSectorNumber
        {
            get { return _currentSectorNumber; }
            set { if (_currentSectorNumber != value) { _currentSectorNumber = value; NotifyPropertyChanged("CurrentSectorNumber"); } }
        }
        public long CurrentSectorNumberBeforeAdjustments
        {
            get { return _currentSectorNumberBeforeAdjustments; }
            set { if (_currentSectorNumberBeforeAdjustments != value) { _currentSectorNumberBeforeAdjustments = value; NotifyPropertyChanged("CurrentSectorNumberBeforeAdjustments"); } }
        }
        public long? SectorStartMicrosecondsUTC
        {
            get { return _sectorStartMicrosecondsUTC; }
            // The sector start time is written independently of the sector number and start lap,
            // so a caller that moves to a new sector sets all three.
            set { if (_sectorStartMicrosecondsUTC != value) { _sectorStartMicrosecondsUTC = value; NotifyPropertyChanged("SectorStartMicrosecondsUTC"); } }
        }
        public long SectorStartLapNumber
        {
            get { return _sectorStartLapNumber; }
            set { if (_sectorStartLapNumber != value) { _sectorStartLapNumber = value; NotifyPropertyChanged("SectorStartLapNumber"); } }
        }
        public decimal SectorTimeSinceLastLap
        {
            get { return _sectorTimeSinceLastLap; }
            set { if (_sectorTimeSinceLastLap != value) { _sectorTimeSinceLastLap = value; NotifyPropertyChanged("SectorTimeSinceLastLap"); } }
        }
        public decimal SectorTimeSinceLastLapBeforeAdjustments
        {
            get { return _sectorTimeSinceLastLapBeforeAdjustments; }
            set { if (_sectorTimeSinceLastLapBeforeAdjustments != value) { _sectorTimeSinceLastLapBeforeAdjustments = value; NotifyPropertyChanged("SectorTimeSinceLastLapBeforeAdjustments"); } }
        }
        public long CurrentSplitNumber
        {
            get { return _currentSplitNumber; }
            set { if (_currentSplitNumber != value) { _currentSplitNumber = value; NotifyPropertyChanged("CurrentSplitNumber"); } }
        }
        public long CurrentSplitNumberBeforeAdjustments
        {
            get { return _currentSplitNumberBeforeAdjustments; }
            set { if (_currentSplitNumberBeforeAdjustments != value) { _currentSplitNumberBeforeAdjustments = value; NotifyPropertyChanged("CurrentSplitNumberBeforeAdjustments"); } }
        }
        public long? SplitStartMicrosecondsUTC
        {
            get { return _splitStartMicrosecondsUTC; }
            set { if (_splitStartMicrosecondsUTC != value) { _splitStartMicrosecondsUTC = value; NotifyPropertyChanged("SplitStartMicrosecondsUTC"); } }
        }
        public long SplitStartLapNumber
        {
            get { return _splitStartLapNumber; }
            set { if (_splitStartLapNumber != value) { _splitStartLapNumber = value; NotifyPropertyChanged("SplitStartLapNumber"); } }
        }
        public decimal SplitTimeSinceLastLap
        {
            get { return _splitTimeSinceLastLap; }
            // The split group has no BeforeAdjustments time field, unlike the sector group, which
            // stores both the adjusted and unadjusted time since the last lap.
            set { if (_splitTimeSinceLastLap != value) { _splitTimeSinceLastLap = value; NotifyPropertyChanged("SplitTimeSinceLastLap"); } }
        }
        public long? CurrentSegmentNumber
        {
            get { return _currentSegmentNumber; }
            set { if (_currentSegmentNumber != value) { _currentSegmentNumber = value; NotifyPropertyChanged("CurrentSegmentNumber"); } }
        }
        public long? SegmentStartMicrosecondsUTC
        {
            get { return _segmentStartMicrosecondsUTC; }
            set { if (_segmentStartMicrosecondsUTC != value) { _segmentStartMicrosecondsUTC = value; NotifyPropertyChanged("SegmentStartMicrosecondsUTC"); } }
        }
        public long SegmentStartLapNumber
        {
            get { return _segmentStartLapNumber; }
            set { if (_segmentStartLapNumber != value) { _segmentStartLapNumber = value; NotifyPropertyChanged("SegmentStartLapNumber"); } }
        }
        public decimal? FastestLap
        {
            get { return _fastestLap; }
            set { if (_fastestLap != value) { _fastestLap = value; NotifyPropertyChanged("FastestLap"); } }
        }
        public long? FastestLapNumber
        {
            get { return _fastestLapNumber; }
            // The fastest lap number is stored separately from the fastest lap time; keeping the
            // two in step is up to the caller.
            set { if (_fastestLapNumber != value) { _fastestLapNumber = value; NotifyPropertyChanged("FastestLapNumber"); } }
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
        public long JokerLanePassedCount
        {
            get { return _jokerLanePassedCount; }
            set { if (_jokerLanePassedCount != value) { _jokerLanePassedCount = value; NotifyPropertyChanged("JokerLanePassedCount"); } }
        }
        public long? PitLaneOrderNumberActive
        {
            get { return _pitLaneOrderNumberActive; }
            set { if (_pitLaneOrderNumberActive != value) { _pitLaneOrderNumberActive = value; NotifyPropertyChanged("PitLaneOrderNumberActive"); } }
        }
        public long PitLaneCount
        {
            get { return _pitLaneCount; }
            set { if (_pitLaneCount != value) { _pitLaneCount = value; NotifyPropertyChanged("PitLaneCount"); } }
        }
        public decimal? PitLaneTime
        {
            get { return _pitLaneTime; }
            set { if (_pitLaneTime != value) { _pitLaneTime = value; NotifyPropertyChanged("PitLaneTime"); } }
        }
        public long? SpeedTrapOrderNumberActive
        {
            get { return _speedTrapOrderNumberActive; }
            set { if (_speedTrapOrderNumberActive != value) { _speedTrapOrderNumberActive = value; NotifyPropertyChanged("SpeedTrapOrderNumberActive"); } }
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
        public long? LastTemperatureCelcius
        {
            get { return _lastTemperatureCelcius; }
            set { if (_lastTemperatureCelcius != value) { _lastTemperatureCelcius = value; NotifyPropertyChanged("LastTemperatureCelcius"); } }
        }
        public long LapsAheadOfNext
        {
            get { return _lapsAheadOfNext; }
            set { if (_lapsAheadOfNext != value) { _lapsAheadOfNext = value; NotifyPropertyChanged("LapsAheadOfNext"); } }
        }
        public decimal TimeAheadOfNext
        {
            get { return _timeAheadOfNext; }
            set { if (_timeAheadOfNext != value) { _timeAheadOfNext = value; NotifyPropertyChanged("TimeAheadOfNext"); } }
        }
        public ObservableCollection<RaceAdjustmentViewModel> RaceAdjustmentViewModels
        {
            get { return _raceAdjustmentViewModels; }
            // Assigning null is accepted and stored, after which readers of this property get null
            // instead of an empty list.
            set { if (_raceAdjustmentViewModels != value) { _raceAdjustmentViewModels = value; NotifyPropertyChanged("RaceAdjustmentViewModels"); } }
        }
        public ObservableCollection<RaceJokerLaneViewModel> RaceJokerLaneViewModels
        {
            get { return _raceJokerLaneViewModels; }
            set { if (_raceJokerLaneViewModels != value) { _raceJokerLaneViewModels = value; NotifyPropertyChanged("RaceJokerLaneViewModels"); } }
        }
        public ObservableCollection<RaceLapViewModel> RaceLapViewModels
        {
            get { return _raceLapViewModels; }
            set { if (_raceLapViewModels != value) { _raceLapViewModels = value; NotifyPropertyChanged("RaceLapViewModels"); } }
        }
        public ObservableCollection<RacePitStopViewModel> RacePitStopViewModels
        {
            get { return _racePitStopViewModels; }
            set { if (_racePitStopViewModels != value) { _racePitStopViewModels = value; NotifyPropertyChanged("RacePitStopViewModels"); } }
        }
        public ObservableCollection<RaceSectorViewModel> RaceSectorViewModels
        {
            get { return _raceSectorViewModels; }
            set { if (_raceSectorViewModels != value) { _raceSectorViewModels = value; NotifyPropertyChanged("RaceSectorViewModels"); } }
        }
        public ObservableCollection<RaceSegmentViewModel> RaceSegmentViewModels
        {
            get { return _raceSegmentViewModels; }
            set { if (_raceSegmentViewModels != value) { _raceSegmentViewModels = value; NotifyPropertyChanged("RaceSegmentViewModels"); } }
        }
        public ObservableCollection<RaceSpeedTrapViewModel> RaceSpeedTrapViewModels
        {
            get { return _raceSpeedTrapViewModels; }
            set { if (_raceSpeedTrapViewModels != value) { _raceSpeedTrapViewModels = value; NotifyPropertyChanged("RaceSpeedTrapViewModels"); } }
        }

        /// <summary>
        /// Fields are written directly rather than through the setters, so construction raises no
        /// change notifications. Afterwards no collection property is null until a caller assigns
        /// null.
        /// </summary>
        public RaceEntryViewModel()
        {
            // Start lap numbers begin at 1 and the recorded lists start empty, as in a cleared
            // practice session.
            _sectorStartLapNumber = 1;
            _splitStartLapNumber = 1;
            _segmentStartLapNumber = 1;
            _raceAdjustmentViewModels = new ObservableCollection<RaceAdjustmentViewModel>();
            _raceJokerLaneViewModels = new ObservableCollection<RaceJokerLaneViewModel>();
            _raceLapViewModels = new ObservableCollection<RaceLapViewModel>();
            _racePitStopViewModels = new ObservableCollection<RacePitStopViewModel>();
            _raceSectorViewModels = new ObservableCollection<RaceSectorViewModel>();
            _raceSegmentViewModels = new ObservableCollection<RaceSegmentViewModel>();
            _raceSpeedTrapViewModels = new ObservableCollection<RaceSpeedTrapViewModel>();
            // The transponder collection is created here along with the others, although its
            // property is declared further down the class.
            _raceTransponderViewModels = new ObservableCollection<RaceTransponderViewModel>();
        }
        /// <summary>
        /// Clear resets none of the order number, class link, class-settings order number or
        /// stacking position, so they keep their values across it.
        /// </summary>
        public long OrderNumber
        {
            get { return _orderNumber; }
            set { if (_orderNumber != value) { _orderNumber = value; NotifyPropertyChanged("OrderNumber"); } }
        }
        public long RaceClassLID
        {
            get { return _raceClassLID; }
            set { if (_raceClassLID != value) { _raceClassLID = value; NotifyPropertyChanged("RaceClassLID"); } }
        }
        public long EventRaceClassSettingsOrderNumber
        {
            get { return _eventRaceClassSettingsOrderNumber; }
            set { if (_eventRaceClassSettingsOrderNumber != value) { _eventRaceClassSettingsOrderNumber = value; NotifyPropertyChanged("EventRaceClassSettingsOrderNumber"); } }
        }
        public long StackingPosition
        {
            get { return _stackingPosition; }
            set { if (_stackingPosition != value) { _stackingPosition = value; NotifyPropertyChanged("StackingPosition"); } }
        }
        public long? TransponderRentalTransponderNumber
        {
            get { return _transponderRentalTransponderNumber; }
            // The rental transponder numbers for both the standard and the GPS rental are also
            // left untouched by Clear.
            set { if (_transponderRentalTransponderNumber != value) { _transponderRentalTransponderNumber = value; NotifyPropertyChanged("TransponderRentalTransponderNumber"); } }
        }
        public long? GPSTransponderRentalTransponderNumber
        {
            get { return _gPSTransponderRentalTransponderNumber; }
            set { if (_gPSTransponderRentalTransponderNumber != value) { _gPSTransponderRentalTransponderNumber = value; NotifyPropertyChanged("GPSTransponderRentalTransponderNumber"); } }
        }
        /// <summary>
        /// The gaps behind the leader and behind the preceding entry are nullable and go back to
        /// null on Clear. LapsAheadOfNext and TimeAheadOfNext are plain values that go back to 0,
        /// so a reader cannot tell a cleared ahead gap from a real zero gap.
        /// </summary>
        public long? LapsBehindLeaderOverall
        {
            get { return _lapsBehindLeaderOverall; }
            set { if (_lapsBehindLeaderOverall != value) { _lapsBehindLeaderOverall = value; NotifyPropertyChanged("LapsBehindLeaderOverall"); } }
        }
        public long? LapsBehindLeaderInClass
        {
            get { return _lapsBehindLeaderInClass; }
            set { if (_lapsBehindLeaderInClass != value) { _lapsBehindLeaderInClass = value; NotifyPropertyChanged("LapsBehindLeaderInClass"); } }
        }
        public long? LapsBehindPrecedingOverall
        {
            get { return _lapsBehindPrecedingOverall; }
            set { if (_lapsBehindPrecedingOverall != value) { _lapsBehindPrecedingOverall = value; NotifyPropertyChanged("LapsBehindPrecedingOverall"); } }
        }
        public long? LapsBehindPrecedingInClass
        {
            get { return _lapsBehindPrecedingInClass; }
            set { if (_lapsBehindPrecedingInClass != value) { _lapsBehindPrecedingInClass = value; NotifyPropertyChanged("LapsBehindPrecedingInClass"); } }
        }
        public decimal? TimeBehindLeaderOverall
        {
            get { return _timeBehindLeaderOverall; }
            set { if (_timeBehindLeaderOverall != value) { _timeBehindLeaderOverall = value; NotifyPropertyChanged("TimeBehindLeaderOverall"); } }
        }
        public decimal? TimeBehindLeaderInClass
        {
            get { return _timeBehindLeaderInClass; }
            set { if (_timeBehindLeaderInClass != value) { _timeBehindLeaderInClass = value; NotifyPropertyChanged("TimeBehindLeaderInClass"); } }
        }
        public decimal? TimeBehindPrecedingOverall
        {
            get { return _timeBehindPrecedingOverall; }
            set { if (_timeBehindPrecedingOverall != value) { _timeBehindPrecedingOverall = value; NotifyPropertyChanged("TimeBehindPrecedingOverall"); } }
        }
        public decimal? TimeBehindPrecedingInClass
        {
            get { return _timeBehindPrecedingInClass; }
            set { if (_timeBehindPrecedingInClass != value) { _timeBehindPrecedingInClass = value; NotifyPropertyChanged("TimeBehindPrecedingInClass"); } }
        }
        public long PaceLaps
        {
            get { return _paceLaps; }
            // Pace laps and pace total time are stored apart, and no average is formed here. A
            // reader that divides them gets, for example, 150 / 5 = 30, but after Clear both are
            // 0, and decimal division by zero throws.
            set { if (_paceLaps != value) { _paceLaps = value; NotifyPropertyChanged("PaceLaps"); } }
        }
        public decimal PaceTotalTimeSeconds
        {
            get { return _paceTotalTimeSeconds; }
            set { if (_paceTotalTimeSeconds != value) { _paceTotalTimeSeconds = value; NotifyPropertyChanged("PaceTotalTimeSeconds"); } }
        }
        public DateTime? EstimatedFinishDateTime
        {
            get { return _estimatedFinishDateTime; }
            set { if (_estimatedFinishDateTime != value) { _estimatedFinishDateTime = value; NotifyPropertyChanged("EstimatedFinishDateTime"); } }
        }
        public bool IsFastestLapInRace
        {
            get { return _isFastestLapInRace; }
            set { if (_isFastestLapInRace != value) { _isFastestLapInRace = value; NotifyPropertyChanged("IsFastestLapInRace"); } }
        }
        public bool IsLastLapFastestLapInRace
        {
            get { return _isLastLapFastestLapInRace; }
            set { if (_isLastLapFastestLapInRace != value) { _isLastLapFastestLapInRace = value; NotifyPropertyChanged("IsLastLapFastestLapInRace"); } }
        }
        public bool IsFastestHoleShotInRace
        {
            get { return _isFastestHoleShotInRace; }
            set { if (_isFastestHoleShotInRace != value) { _isFastestHoleShotInRace = value; NotifyPropertyChanged("IsFastestHoleShotInRace"); } }
        }
        public long? HoleShotPositionOverall
        {
            get { return _holeShotPositionOverall; }
            set { if (_holeShotPositionOverall != value) { _holeShotPositionOverall = value; NotifyPropertyChanged("HoleShotPositionOverall"); } }
        }
        public long? HoleShotPositionOverallToCurrentPositionOverallDifferential
        {
            get { return _holeShotPositionOverallToCurrentPositionOverallDifferential; }
            // This differential is stored, not computed from the hole-shot position here, so the
            // caller updates it whenever either position changes; Clear nulls both.
            set { if (_holeShotPositionOverallToCurrentPositionOverallDifferential != value) { _holeShotPositionOverallToCurrentPositionOverallDifferential = value; NotifyPropertyChanged("HoleShotPositionOverallToCurrentPositionOverallDifferential"); } }
        }
        public bool IsJokerLaneLap
        {
            get { return _isJokerLaneLap; }
            // The joker-lane lap and invalid joker-lane lap flags are independent booleans, and
            // this class keeps no rule between them.
            set { if (_isJokerLaneLap != value) { _isJokerLaneLap = value; NotifyPropertyChanged("IsJokerLaneLap"); } }
        }
        public bool IsInvalidJokerLaneLap
        {
            get { return _isInvalidJokerLaneLap; }
            set { if (_isInvalidJokerLaneLap != value) { _isInvalidJokerLaneLap = value; NotifyPropertyChanged("IsInvalidJokerLaneLap"); } }
        }
        public bool IsPitLaneLap
        {
            get { return _isPitLaneLap; }
            set { if (_isPitLaneLap != value) { _isPitLaneLap = value; NotifyPropertyChanged("IsPitLaneLap"); } }
        }
        public long? PitLaneInMicrosecondsUTC
        {
            get { return _pitLaneInMicrosecondsUTC; }
            // The pit-lane entry timestamp is nullable, while the last entry time is a TimeSpan,
            // so the two use different "not set" values: null and TimeSpan.Zero.
            set { if (_pitLaneInMicrosecondsUTC != value) { _pitLaneInMicrosecondsUTC = value; NotifyPropertyChanged("PitLaneInMicrosecondsUTC"); } }
        }
        public TimeSpan PitLaneLastEnterTime
        {
            get { return _pitLaneLastEnterTime; }
            set { if (_pitLaneLastEnterTime != value) { _pitLaneLastEnterTime = value; NotifyPropertyChanged("PitLaneLastEnterTime"); } }
        }
        public long? SpeedTrapStartMicrosecondsUTC
        {
            get { return _speedTrapStartMicrosecondsUTC; }
            set { if (_speedTrapStartMicrosecondsUTC != value) { _speedTrapStartMicrosecondsUTC = value; NotifyPropertyChanged("SpeedTrapStartMicrosecondsUTC"); } }
        }
        public long SpeedTrapStartLapNumber
        {
            get { return _speedTrapStartLapNumber; }
            // The speed-trap start lap number is reset to 1 by Clear, like the sector, split and
            // segment start lap numbers.
            set { if (_speedTrapStartLapNumber != value) { _speedTrapStartLapNumber = value; NotifyPropertyChanged("SpeedTrapStartLapNumber"); } }
        }
        public decimal? GPSSpeedKPH
        {
            get { return _gPSSpeedKPH; }
            set { if (_gPSSpeedKPH != value) { _gPSSpeedKPH = value; NotifyPropertyChanged("GPSSpeedKPH"); } }
        }
        public ObservableCollection<RaceTransponderViewModel> RaceTransponderViewModels
        {
            get { return _raceTransponderViewModels; }
            set { if (_raceTransponderViewModels != value) { _raceTransponderViewModels = value; NotifyPropertyChanged("RaceTransponderViewModels"); } }
        }

        /// <summary>
        /// Clear puts the timing and statistics values back to their starting state and empties the
        /// recorded lists and the transponders (callers that keep them put them back afterwards).
        /// Identity and status (number, class, rental, disqualified, did not start/finish, false
        /// start, broken, complete) and the adjustments are left as they are.
        /// </summary>
        public void Clear()
        {
            // Every reset goes through the public setter, so each value that actually changes
            // raises its own notification, while values already at their start value raise none.
            // Listeners see the changes one at a time in this order and can observe a partly reset
            // entry between them.
            StaggeredStartLapType = null;
            StaggeredStartMicrosecondsUTC = null;
            DragRaceStartMicrosecondsUTC = null;
            FinalPositionOverall = null;
            FinalPositionInClass = null;
            ReactionTime = null;
            SixtyFootTime = null;
            MidElapsedTime = null;
            FinalElapsedTime = null;
            HoleShotTime = null;
            // Counts and accumulated times go to 0 rather than null, because their properties are
            // non-nullable.
            CompletedLaps = 0;
            CompletedLapsBeforeAdjustments = 0;
            CompletedTime = 0;
            CurrentSectorNumber = 0;
            CurrentSectorNumberBeforeAdjustments = 0;
            SectorStartMicrosecondsUTC = null;
            // Start lap numbers go back to 1, the same value the constructor gives them, while the
            // current sector and split numbers go to 0.
            SectorStartLapNumber = 1;
            SectorTimeSinceLastLap = 0;
            SectorTimeSinceLastLapBeforeAdjustments = 0;
            CurrentSplitNumber = 0;
            CurrentSplitNumberBeforeAdjustments = 0;
            SplitStartMicrosecondsUTC = null;
            SplitStartLapNumber = 1;
            SplitTimeSinceLastLap = 0;
            // Only the segment number goes to null here, matching its nullable type.
            CurrentSegmentNumber = null;
            SegmentStartMicrosecondsUTC = null;
            SegmentStartLapNumber = 1;
            // All lap statistics are nulled together, so a reader sees no fastest lap, averages or
            // consistency until a caller recomputes and assigns them.
            FastestLap = null;
            FastestLapNumber = null;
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
            PitLaneOrderNumberActive = null;
            PitLaneCount = 0;
            PitLaneTime = null;
            SpeedTrapOrderNumberActive = null;
            FastestSpeedTrapKPH = null;
            FastestRaceLineKPH = null;
            LastVoltage = null;
            LastTemperatureCelcius = null;
            LapsAheadOfNext = 0;
            TimeAheadOfNext = 0;
            LapsBehindLeaderOverall = null;
            LapsBehindLeaderInClass = null;
            LapsBehindPrecedingOverall = null;
            LapsBehindPrecedingInClass = null;
            TimeBehindLeaderOverall = null;
            TimeBehindLeaderInClass = null;
            TimeBehindPrecedingOverall = null;
            TimeBehindPrecedingInClass = null;
            PaceLaps = 0;
            PaceTotalTimeSeconds = 0;
            EstimatedFinishDateTime = null;
            // Clear touches only this entry. Flags such as IsFastestLapInRace on other entries
            // keep their values.
            IsFastestLapInRace = false;
            IsLastLapFastestLapInRace = false;
            IsFastestHoleShotInRace = false;
            HoleShotPositionOverall = null;
            HoleShotPositionOverallToCurrentPositionOverallDifferential = null;
            IsJokerLaneLap = false;
            IsInvalidJokerLaneLap = false;
            IsPitLaneLap = false;
            PitLaneInMicrosecondsUTC = null;
            // TimeSpan.Zero stands for "no pit entry" because this property cannot hold null.
            PitLaneLastEnterTime = TimeSpan.Zero;
            SpeedTrapStartMicrosecondsUTC = null;
            SpeedTrapStartLapNumber = 1;
            GPSSpeedKPH = null;
            // The collections are replaced with new instances instead of being emptied in place.
            // One property notification per list tells bindings to switch lists, and any code
            // still holding an old instance keeps its old items. The adjustments collection is not
            // replaced, so adjustments survive the reset.
            RaceJokerLaneViewModels = new ObservableCollection<RaceJokerLaneViewModel>();
            RaceLapViewModels = new ObservableCollection<RaceLapViewModel>();
            RacePitStopViewModels = new ObservableCollection<RacePitStopViewModel>();
            RaceSectorViewModels = new ObservableCollection<RaceSectorViewModel>();
            RaceSegmentViewModels = new ObservableCollection<RaceSegmentViewModel>();
            RaceSpeedTrapViewModels = new ObservableCollection<RaceSpeedTrapViewModel>();
            // Transponders are replaced as well; a caller that needs them after the reset adds
            // them to this new collection.
            RaceTransponderViewModels = new ObservableCollection<RaceTransponderViewModel>();
        }

        /// <summary>
        /// Raises the adjustments again, so the screens' adjustment markers and the values derived
        /// from them follow the adjustments just applied.
        /// </summary>
        public void RefreshAdjustmentIndicators()
        {
            // Re-raises the collection's name although its reference is unchanged, which the
            // setter would never do, so listeners re-read the adjustment list.
            NotifyPropertyChanged("RaceAdjustmentViewModels");
            // Raising a name only tells listeners to re-read it and changes no stored value here,
            // so repeated calls have no effect beyond extra refreshes.
            NotifyPropertyChanged("AdjustmentLaps");
            NotifyPropertyChanged("AdjustmentTime");
        }
    }
}
