/*
 * Holds one decoder record as a flat set of properties. They cover its source (record, decoder and
 * connection type, raw text), its timing (decoder clock, UTC adjustment, order number, receive
 * time), the transponder and car it names, hardware readings, and the line roles and before/after
 * order numbers it carried. Every setter calls NotifyPropertyChanged with its own property name
 * only when the new value differs from the stored one. IsEditedAndInvalid is the only computed
 * member and has no setter.
 */
using TorteRex.TimingEngine.Enums;
using System;

namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// A passing, photocell or status record as a decoder hands it to the manager, with the line roles the decoder had when it was read.
    /// </summary>
    public class PassingRecordViewModel : TimingRecordViewModel
    {
        private bool _isResend;
        /// <summary>
        /// The string fields compare by text through string's != operator. Assigning a different
        /// string instance with equal text raises nothing, while replacing null with any string, or
        /// any string with null, notifies.
        /// </summary>
        private string _recordType;
        private string _decoderType;
        private string _connectionType;
        private bool _isEdited;
        private PassingRecordType _type;
        private bool _isFlagsPreset;
        /// <summary>
        /// These flags are bool?, so each holds true, false or null. IsEditedAndInvalid treats only
        /// false as invalid; null there counts the same as true.
        /// </summary>
        private bool? _isValidLap;
        private bool? _isValidSector;
        private bool? _isValidSegment;
        private bool? _isBreakout;
        private bool _isForced;
        /// <summary>
        /// The decoder clock value and its UTC adjustment are kept as two separate nullable
        /// numbers. Nothing in this class combines them, so either can be null while the other is
        /// set.
        /// </summary>
        private long? _decoderMicroseconds;
        private long? _decoderMicrosecondsUTCAdjustment;
        /// <summary>
        /// DecoderOrderNumber is not nullable, so a record whose order number is never assigned
        /// reads 0.
        /// </summary>
        private long _decoderOrderNumber;
        /// <summary>
        /// DateTime's != compares ticks only and ignores Kind. Assigning the same instant with a
        /// different Kind therefore neither stores it nor notifies. The field reads
        /// DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _receivedDateTimeUTC;
        private long? _manualNumber;
        private TransponderType? _transponderType;
        private long? _transponderNumber;
        private long? _carID;
        private string _band;
        private long? _channel;
        private long? _videoFrequency;
        private long? _laneNumber;
        private long? _passingNumber;
        private long? _numberOfHits;
        private long? _signalStrength;
        /// <summary>
        /// Voltage is decimal? and temperature is long?, so a record without those readings keeps
        /// null rather than 0.
        /// </summary>
        private decimal? _voltage;
        private long? _temperatureCelcius;
        private string _rawRecordData;
        /// <summary>
        /// Each line role is an independent bool. Nothing here keeps them exclusive, so one record
        /// can be, say, both IsLapCounter and IsFinishLine at once.
        /// </summary>
        private bool _isCheckIn;
        private bool _isStagingLine;
        private bool _isStartTrigger;
        private bool _isSixtyFootLine;
        private bool _isMidLine;
        private bool _isHoleShot;
        private bool _isLapCounter;
        private bool _isFinishLine;
        /// <summary>
        /// Sector and split order numbers are plain longs and read 0 when unassigned. The segment,
        /// pit lane and speed trap pairs below are nullable and can hold null instead.
        /// </summary>
        private long _sectorOrderNumberBefore;
        private long _sectorOrderNumberAfter;
        private long _splitOrderNumberBefore;
        private long _splitOrderNumberAfter;
        private long? _segmentOrderNumberBefore;
        private long? _segmentOrderNumberAfter;
        /// <summary>
        /// The joker lane has a trigger flag and one order number, not the before/after pair used
        /// for sectors, splits, segments, pit lane and speed trap.
        /// </summary>
        private bool _isJokerLaneTrigger;
        private long? _jokerLaneOrderNumber;
        private long? _pitLaneOrderNumberBefore;
        private long? _pitLaneOrderNumberAfter;
        private long? _speedTrapOrderNumberBefore;
        private long? _speedTrapOrderNumberAfter;
        /// <summary>
        /// SpeedTrapBeforeLengthMeters is decimal? and is the only length in this record. The speed
        /// trap order numbers above carry no distance of their own.
        /// </summary>
        private decimal? _speedTrapBeforeLengthMeters;

        public bool IsResend
        {
            get { return _isResend; }
            // Each setter passes its property name to NotifyPropertyChanged as a string literal.
            // Renaming a property without changing that literal leaves the notification carrying
            // the old name.
            set { if (_isResend != value) { _isResend = value; NotifyPropertyChanged("IsResend"); } }
        }
        public string RecordType
        {
            get { return _recordType; }
            set { if (_recordType != value) { _recordType = value; NotifyPropertyChanged("RecordType"); } }
        }
        public string DecoderType
        {
            get { return _decoderType; }
            set { if (_decoderType != value) { _decoderType = value; NotifyPropertyChanged("DecoderType"); } }
        }
        public string ConnectionType
        {
            get { return _connectionType; }
            set { if (_connectionType != value) { _connectionType = value; NotifyPropertyChanged("ConnectionType"); } }
        }
        public bool IsEdited
        {
            get { return _isEdited; }
            set { if (_isEdited != value) { _isEdited = value; NotifyPropertyChanged("IsEdited"); } }
        }
        public PassingRecordType Type
        {
            get { return _type; }
            // Type is compared as an enum value. A record whose Type is never assigned holds the
            // enum's 0 value, and assigning that same value first raises nothing.
            set { if (_type != value) { _type = value; NotifyPropertyChanged("Type"); } }
        }
        public bool IsFlagsPreset
        {
            get { return _isFlagsPreset; }
            set { if (_isFlagsPreset != value) { _isFlagsPreset = value; NotifyPropertyChanged("IsFlagsPreset"); } }
        }
        public bool? IsValidLap
        {
            get { return _isValidLap; }
            set { if (_isValidLap != value) { _isValidLap = value; NotifyPropertyChanged("IsValidLap"); } }
        }
        public bool? IsValidSector
        {
            get { return _isValidSector; }
            set { if (_isValidSector != value) { _isValidSector = value; NotifyPropertyChanged("IsValidSector"); } }
        }
        public bool? IsValidSegment
        {
            get { return _isValidSegment; }
            set { if (_isValidSegment != value) { _isValidSegment = value; NotifyPropertyChanged("IsValidSegment"); } }
        }
        public bool? IsBreakout
        {
            get { return _isBreakout; }
            set { if (_isBreakout != value) { _isBreakout = value; NotifyPropertyChanged("IsBreakout"); } }
        }
        public bool IsForced
        {
            get { return _isForced; }
            set { if (_isForced != value) { _isForced = value; NotifyPropertyChanged("IsForced"); } }
        }
        public long? DecoderMicroseconds
        {
            get { return _decoderMicroseconds; }
            set { if (_decoderMicroseconds != value) { _decoderMicroseconds = value; NotifyPropertyChanged("DecoderMicroseconds"); } }
        }
        public long? DecoderMicrosecondsUTCAdjustment
        {
            get { return _decoderMicrosecondsUTCAdjustment; }
            set { if (_decoderMicrosecondsUTCAdjustment != value) { _decoderMicrosecondsUTCAdjustment = value; NotifyPropertyChanged("DecoderMicrosecondsUTCAdjustment"); } }
        }
        public long DecoderOrderNumber
        {
            get { return _decoderOrderNumber; }
            set { if (_decoderOrderNumber != value) { _decoderOrderNumber = value; NotifyPropertyChanged("DecoderOrderNumber"); } }
        }
        public DateTime ReceivedDateTimeUTC
        {
            get { return _receivedDateTimeUTC; }
            set { if (_receivedDateTimeUTC != value) { _receivedDateTimeUTC = value; NotifyPropertyChanged("ReceivedDateTimeUTC"); } }
        }
        public long? ManualNumber
        {
            get { return _manualNumber; }
            set { if (_manualNumber != value) { _manualNumber = value; NotifyPropertyChanged("ManualNumber"); } }
        }
        /// <summary>
        /// The property has the same name as its enum type. Inside this class a bare
        /// TransponderType can refer to either, and C# picks the type or the property depending on
        /// how it is used.
        /// </summary>
        public TransponderType? TransponderType
        {
            get { return _transponderType; }
            set { if (_transponderType != value) { _transponderType = value; NotifyPropertyChanged("TransponderType"); } }
        }
        /// <summary>
        /// TransponderNumber and CarID are both nullable, so a record can name neither, one or
        /// both.
        /// </summary>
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
        public string Band
        {
            get { return _band; }
            set { if (_band != value) { _band = value; NotifyPropertyChanged("Band"); } }
        }
        public long? Channel
        {
            get { return _channel; }
            set { if (_channel != value) { _channel = value; NotifyPropertyChanged("Channel"); } }
        }
        public long? VideoFrequency
        {
            get { return _videoFrequency; }
            set { if (_videoFrequency != value) { _videoFrequency = value; NotifyPropertyChanged("VideoFrequency"); } }
        }
        public long? LaneNumber
        {
            get { return _laneNumber; }
            set { if (_laneNumber != value) { _laneNumber = value; NotifyPropertyChanged("LaneNumber"); } }
        }
        public long? PassingNumber
        {
            get { return _passingNumber; }
            set { if (_passingNumber != value) { _passingNumber = value; NotifyPropertyChanged("PassingNumber"); } }
        }
        public long? NumberOfHits
        {
            get { return _numberOfHits; }
            set { if (_numberOfHits != value) { _numberOfHits = value; NotifyPropertyChanged("NumberOfHits"); } }
        }
        public long? SignalStrength
        {
            get { return _signalStrength; }
            set { if (_signalStrength != value) { _signalStrength = value; NotifyPropertyChanged("SignalStrength"); } }
        }
        public decimal? Voltage
        {
            get { return _voltage; }
            // decimal equality ignores scale: 1.5m and 1.50m are equal. Assigning 1.50m over a
            // stored 1.5m raises nothing and the field keeps 1.5m with its old scale.
            set { if (_voltage != value) { _voltage = value; NotifyPropertyChanged("Voltage"); } }
        }
        public long? TemperatureCelcius
        {
            get { return _temperatureCelcius; }
            set { if (_temperatureCelcius != value) { _temperatureCelcius = value; NotifyPropertyChanged("TemperatureCelcius"); } }
        }
        public string RawRecordData
        {
            get { return _rawRecordData; }
            set { if (_rawRecordData != value) { _rawRecordData = value; NotifyPropertyChanged("RawRecordData"); } }
        }
        public bool IsCheckIn
        {
            get { return _isCheckIn; }
            set { if (_isCheckIn != value) { _isCheckIn = value; NotifyPropertyChanged("IsCheckIn"); } }
        }
        public bool IsStagingLine
        {
            get { return _isStagingLine; }
            set { if (_isStagingLine != value) { _isStagingLine = value; NotifyPropertyChanged("IsStagingLine"); } }
        }
        public bool IsStartTrigger
        {
            get { return _isStartTrigger; }
            set { if (_isStartTrigger != value) { _isStartTrigger = value; NotifyPropertyChanged("IsStartTrigger"); } }
        }
        public bool IsSixtyFootLine
        {
            get { return _isSixtyFootLine; }
            set { if (_isSixtyFootLine != value) { _isSixtyFootLine = value; NotifyPropertyChanged("IsSixtyFootLine"); } }
        }
        public bool IsMidLine
        {
            get { return _isMidLine; }
            set { if (_isMidLine != value) { _isMidLine = value; NotifyPropertyChanged("IsMidLine"); } }
        }
        public bool IsHoleShot
        {
            get { return _isHoleShot; }
            set { if (_isHoleShot != value) { _isHoleShot = value; NotifyPropertyChanged("IsHoleShot"); } }
        }
        public bool IsLapCounter
        {
            get { return _isLapCounter; }
            set { if (_isLapCounter != value) { _isLapCounter = value; NotifyPropertyChanged("IsLapCounter"); } }
        }
        public bool IsFinishLine
        {
            get { return _isFinishLine; }
            set { if (_isFinishLine != value) { _isFinishLine = value; NotifyPropertyChanged("IsFinishLine"); } }
        }
        public long SectorOrderNumberBefore
        {
            get { return _sectorOrderNumberBefore; }
            set { if (_sectorOrderNumberBefore != value) { _sectorOrderNumberBefore = value; NotifyPropertyChanged("SectorOrderNumberBefore"); } }
        }
        public long SectorOrderNumberAfter
        {
            get { return _sectorOrderNumberAfter; }
            set { if (_sectorOrderNumberAfter != value) { _sectorOrderNumberAfter = value; NotifyPropertyChanged("SectorOrderNumberAfter"); } }
        }
        public long SplitOrderNumberBefore
        {
            get { return _splitOrderNumberBefore; }
            set { if (_splitOrderNumberBefore != value) { _splitOrderNumberBefore = value; NotifyPropertyChanged("SplitOrderNumberBefore"); } }
        }
        public long SplitOrderNumberAfter
        {
            get { return _splitOrderNumberAfter; }
            set { if (_splitOrderNumberAfter != value) { _splitOrderNumberAfter = value; NotifyPropertyChanged("SplitOrderNumberAfter"); } }
        }
        public long? SegmentOrderNumberBefore
        {
            get { return _segmentOrderNumberBefore; }
            set { if (_segmentOrderNumberBefore != value) { _segmentOrderNumberBefore = value; NotifyPropertyChanged("SegmentOrderNumberBefore"); } }
        }
        public long? SegmentOrderNumberAfter
        {
            get { return _segmentOrderNumberAfter; }
            set { if (_segmentOrderNumberAfter != value) { _segmentOrderNumberAfter = value; NotifyPropertyChanged("SegmentOrderNumberAfter"); } }
        }
        public bool IsJokerLaneTrigger
        {
            get { return _isJokerLaneTrigger; }
            set { if (_isJokerLaneTrigger != value) { _isJokerLaneTrigger = value; NotifyPropertyChanged("IsJokerLaneTrigger"); } }
        }
        public long? JokerLaneOrderNumber
        {
            get { return _jokerLaneOrderNumber; }
            set { if (_jokerLaneOrderNumber != value) { _jokerLaneOrderNumber = value; NotifyPropertyChanged("JokerLaneOrderNumber"); } }
        }
        public long? PitLaneOrderNumberBefore
        {
            get { return _pitLaneOrderNumberBefore; }
            set { if (_pitLaneOrderNumberBefore != value) { _pitLaneOrderNumberBefore = value; NotifyPropertyChanged("PitLaneOrderNumberBefore"); } }
        }
        public long? PitLaneOrderNumberAfter
        {
            get { return _pitLaneOrderNumberAfter; }
            set { if (_pitLaneOrderNumberAfter != value) { _pitLaneOrderNumberAfter = value; NotifyPropertyChanged("PitLaneOrderNumberAfter"); } }
        }
        public long? SpeedTrapOrderNumberBefore
        {
            get { return _speedTrapOrderNumberBefore; }
            set { if (_speedTrapOrderNumberBefore != value) { _speedTrapOrderNumberBefore = value; NotifyPropertyChanged("SpeedTrapOrderNumberBefore"); } }
        }
        public long? SpeedTrapOrderNumberAfter
        {
            get { return _speedTrapOrderNumberAfter; }
            // The speed trap order numbers follow the nullable pattern of the segment and pit lane
            // pairs. Setting either to null over a number notifies.
            set { if (_speedTrapOrderNumberAfter != value) { _speedTrapOrderNumberAfter = value; NotifyPropertyChanged("SpeedTrapOrderNumberAfter"); } }
        }
        public decimal? SpeedTrapBeforeLengthMeters
        {
            get { return _speedTrapBeforeLengthMeters; }
            set { if (_speedTrapBeforeLengthMeters != value) { _speedTrapBeforeLengthMeters = value; NotifyPropertyChanged("SpeedTrapBeforeLengthMeters"); } }
        }

        /// <summary>
        /// An edited passing that was marked as not a valid lap.
        /// </summary>
        public bool IsEditedAndInvalid
        {
            // IsValidLap == false is a lifted comparison that yields false for null. With IsEdited
            // true: IsValidLap false gives true, while IsValidLap null or true gives false. With
            // IsEdited false the result is always false. The IsEdited and IsValidLap setters
            // notify only under their own names, never under IsEditedAndInvalid.
            get { return IsEdited == true && IsValidLap == false; }
        }
    }
}
