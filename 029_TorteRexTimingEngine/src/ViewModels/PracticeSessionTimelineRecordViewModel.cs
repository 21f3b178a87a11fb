/*
 * Represents one entry on a practice session's timeline as a bindable object: a record type, an
 * optional flag, an optional light, an optional lane number and a timestamp count. Each setter
 * stores the value and calls NotifyPropertyChanged with its own name only when the value differs.
 * The optional fields do not depend on the record type, and no setter sets or clears another.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.TimingEngine.ViewModels
{
    public class PracticeSessionTimelineRecordViewModel : ViewModelBase
    {
        /// <summary>
        /// This field has no initializer, so it holds the enum's zero value until it is assigned.
        /// </summary>
        private TimelineRecordType _timelineRecordType;
        /// <summary>
        /// Null means no flag, light or lane is set. Because the != guard uses lifted comparison,
        /// going from null to a value or back to null raises a notification, but setting null on a
        /// field that is already null does not.
        /// </summary>
        private FlagType? _flagType = null;
        private LightType? _lightType = null;
        private long? _laneNumber = null;
        private long _microsecondsUTC = 0L;

        public TimelineRecordType TimelineRecordType
        {
            get { return _timelineRecordType; }
            set
            {
                if (_timelineRecordType != value)
                {
                    _timelineRecordType = value;
                    NotifyPropertyChanged(nameof(TimelineRecordType));
                }
            }
        }

        public FlagType? FlagType
        {
            get { return _flagType; }
            set
            {
                if (_flagType != value)
                {
                    _flagType = value;
                    NotifyPropertyChanged(nameof(FlagType));
                }
            }
        }

        public LightType? LightType
        {
            get { return _lightType; }
            set
            {
                if (_lightType != value)
                {
                    _lightType = value;
                    NotifyPropertyChanged(nameof(LightType));
                }
            }
        }

        public long? LaneNumber
        {
            get { return _laneNumber; }
            set
            {
                if (_laneNumber != value)
                {
                    _laneNumber = value;
                    NotifyPropertyChanged(nameof(LaneNumber));
                }
            }
        }

        public long MicrosecondsUTC
        {
            get { return _microsecondsUTC; }
            set
            {
                if (_microsecondsUTC != value)
                {
                    _microsecondsUTC = value;
                    NotifyPropertyChanged(nameof(MicrosecondsUTC));
                }
            }
        }

        public PracticeSessionTimelineRecordViewModel()
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }
}
