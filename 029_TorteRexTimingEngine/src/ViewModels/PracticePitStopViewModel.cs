namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// ViewModel for a single practice/qualifying pit stop.
    /// This is the information that is needed when recording and managing practice or qualifying pit stops.
    /// </summary>
    public class PracticePitStopViewModel : ViewModelBase
    {
        /// <summary>
        /// Each setter here likewise assigns and raises a change notification only when the new
        /// value differs from the stored one, so repeating a value causes no refresh.
        /// </summary>
        private bool _isEdited;
        private bool _isValid;

        /// <summary>
        /// Stored as a raw count of microseconds, with no unit conversion done in this class.
        /// </summary>
        private long _microsecondsUTC;

        private long _pitStopNumber;
        private decimal _pitStopTimeSeconds;
        /// <summary>
        /// No check enforces that the finish lap is at or after the start lap; both are set
        /// independently and each notifies on its own.
        /// </summary>
        private long _lapNumberStart;
        private long _lapNumberFinish;

        /// <summary>
        /// Whether a pit stop has been user-edited in some way.
        /// </summary>
        public bool IsEdited
        {
            get => _isEdited;
            set
            {
                if (_isEdited != value)
                {
                    _isEdited = value;
                    NotifyPropertyChanged(nameof(IsEdited));
                }
            }
        }

        /// <summary>
        /// Whether a Qualifying pit stop is currently considered valid.
        /// </summary>
        public bool IsValid
        {
            get => _isValid;
            set
            {
                if (_isValid != value)
                {
                    _isValid = value;
                    NotifyPropertyChanged(nameof(IsValid));
                }
            }
        }

        /// <summary>
        /// The UTC Time of this pit stop, in microseconds.
        /// </summary>
        public long MicrosecondsUTC
        {
            get => _microsecondsUTC;
            set
            {
                if (_microsecondsUTC != value)
                {
                    _microsecondsUTC = value;
                    NotifyPropertyChanged(nameof(MicrosecondsUTC));
                }
            }
        }

        /// <summary>
        /// Pit Stop number for this pit stop.
        /// </summary>
        public long PitStopNumber
        {
            get => _pitStopNumber;
            set
            {
                if (_pitStopNumber != value)
                {
                    _pitStopNumber = value;
                    NotifyPropertyChanged(nameof(PitStopNumber));
                }
            }
        }

        /// <summary>
        /// Time for this pit stop in seconds.
        /// </summary>
        public decimal PitStopTimeSeconds
        {
            // Compared as decimal, so values differing only in trailing zeros, such as 12.30 and
            // 12.3, count as equal and raise no notification.
            get => _pitStopTimeSeconds;
            set
            {
                if (_pitStopTimeSeconds != value)
                {
                    _pitStopTimeSeconds = value;
                    NotifyPropertyChanged(nameof(PitStopTimeSeconds));
                }
            }
        }

        /// <summary>
        /// The lap number at the moment that the stop began.
        /// </summary>
        public long LapNumberStart
        {
            get => _lapNumberStart;
            set
            {
                if (_lapNumberStart != value)
                {
                    _lapNumberStart = value;
                    NotifyPropertyChanged(nameof(LapNumberStart));
                }
            }
        }

        /// <summary>
        /// The lap number at the moment that the stop finished.
        /// </summary>
        public long LapNumberFinish
        {
            get => _lapNumberFinish;
            set
            {
                if (_lapNumberFinish != value)
                {
                    _lapNumberFinish = value;
                    NotifyPropertyChanged(nameof(LapNumberFinish));
                }
            }
        }

        /// <summary>
        /// All fields start at their defaults, so a new stop reads as not edited, not valid, and
        /// with zero number, time and laps until set.
        /// </summary>
        public PracticePitStopViewModel()
        {
            Initialize();
        }

        private void Initialize()
        {

        }
    }
}
