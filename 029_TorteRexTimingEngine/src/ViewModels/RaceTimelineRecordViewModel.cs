/*
 * Holds one timeline entry's record type, optional flag, light and lane, and its timestamp value
 * as bindable properties. Each setter notifies by property name only when the value changes.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// One record on a race timeline: a flag change, a light, a start or a passing marker.
    /// </summary>
    public class RaceTimelineRecordViewModel : ViewModelBase
    {
        private TimelineRecordType _timelineRecordType;
        private FlagType? _flagType;
        private LightType? _lightType;
        private long? _laneNumber;
        private long _microsecondsUTC;

        public TimelineRecordType TimelineRecordType
        {
            get { return _timelineRecordType; }
            set { if (_timelineRecordType != value) { _timelineRecordType = value; NotifyPropertyChanged("TimelineRecordType"); } }
        }
        /// <summary>
        /// FlagType, LightType and LaneNumber are nullable and independent of TimelineRecordType,
        /// so a record can carry any combination of them. Going from null to a value, or back,
        /// raises a notification.
        /// </summary>
        public FlagType? FlagType
        {
            get { return _flagType; }
            set { if (_flagType != value) { _flagType = value; NotifyPropertyChanged("FlagType"); } }
        }
        public LightType? LightType
        {
            get { return _lightType; }
            set { if (_lightType != value) { _lightType = value; NotifyPropertyChanged("LightType"); } }
        }
        public long? LaneNumber
        {
            get { return _laneNumber; }
            set { if (_laneNumber != value) { _laneNumber = value; NotifyPropertyChanged("LaneNumber"); } }
        }
        public long MicrosecondsUTC
        {
            get { return _microsecondsUTC; }
            set { if (_microsecondsUTC != value) { _microsecondsUTC = value; NotifyPropertyChanged("MicrosecondsUTC"); } }
        }
    }
}
