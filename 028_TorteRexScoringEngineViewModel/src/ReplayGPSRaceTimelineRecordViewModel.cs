/*
 * Describes one segment of a race timeline during replay: an optional flag, light and lane value
 * over a fixed microsecond span, plus a left margin and width for placing it. The span and values
 * are fixed at construction. LeftMargin and Width are the only members that change afterwards, and
 * each raises a change notification only when its value differs.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class ReplayGPSRaceTimelineRecordViewModel : ViewModelBase
    {
        private FlagType? _flagType;
        private LightType? _lightType;
        private long? _laneNumber;
        private long _fromMicrosecondsUTC;
        private long _toMicrosecondsUTC;

        private long _leftMargin;
        private long _width;

        public FlagType? FlagType { get { return _flagType; } }
        public LightType? LightType { get { return _lightType; } }
        public long? LaneNumber { get { return _laneNumber; } }
        public long FromMicrosecondsUTC { get { return _fromMicrosecondsUTC; } }
        public long ToMicrosecondsUTC { get { return _toMicrosecondsUTC; } }

        public long LeftMargin
        {
            get { return _leftMargin; }
            set
            {
                if (_leftMargin != value)
                {
                    _leftMargin = value;
                    NotifyPropertyChanged("LeftMargin");
                }
            }
        }

        public long Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    NotifyPropertyChanged("Width");
                }
            }
        }

        /// <summary>
        /// Values are stored as given; flag, light and lane are each optional, and the order of the
        /// span's ends is left to the caller.
        /// </summary>
        public ReplayGPSRaceTimelineRecordViewModel(FlagType? flagType, LightType? lightType, long? laneNumber, long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            _flagType = flagType;
            _lightType = lightType;
            _laneNumber = laneNumber;
            _fromMicrosecondsUTC = fromMicrosecondsUTC;
            _toMicrosecondsUTC = toMicrosecondsUTC;
        }
    }
}
