using TorteRex.TimingEngine.Enums;

namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// ViewModel for a single practice/qualifying lap.
    /// This is the information that is needed when recording and managing practice or qualifying laps.
    /// </summary>
    public class PracticeLapViewModel : ViewModelBase
    {
        private bool _isEdited;
        private PassingRecordType _lapType;
        private bool _isForced;
        private bool _isValid;
        private bool _isBreakout;
        /// <summary>
        /// These two backing fields are public, so code that writes them directly changes the value
        /// without raising a change notification; only the properties notify bound screens.
        /// </summary>
        public bool _isJokerLaneLap;
        public bool _isPitLaneLap;

        private long _microsecondsUTC;
        /// <summary>
        /// Null means the strength is not known; the property's inequality test treats null versus
        /// a number as a change, and null versus null as no change.
        /// </summary>
        private long? _signalStrength;

        private long _lapNumber;
        private decimal _lapTimeSeconds;
        private decimal _elapsedTimeSeconds;

        private long _paceLaps;
        private decimal _paceTotalTimeSeconds;

        /// <summary>
        /// Null means the race line speed is not known; a change between null and a value still
        /// raises a notification.
        /// </summary>
        private decimal? _raceLineKPH;
        private long _lapStartMicrosecondsUTC;

        /// <summary>
        /// Every setter in this class follows the same pattern: assign and notify only when the
        /// value differs, so writing the current value again raises no change event and bound
        /// screens do not refresh needlessly.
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
        /// Holds the kind of passing record this lap came from, as a PassingRecordType value.
        /// </summary>
        public PassingRecordType LapType
        {
            get => _lapType;
            set
            {
                if (_lapType != value)
                {
                    _lapType = value;
                    NotifyPropertyChanged(nameof(LapType));
                }
            }
        }

        /// <summary>
        /// Set independently of IsValid; nothing in this class ties the validity, forced, breakout,
        /// joker lane and pit lane flags to one another.
        /// </summary>
        public bool IsForced
        {
            get => _isForced;
            set
            {
                if (_isForced != value)
                {
                    _isForced = value;
                    NotifyPropertyChanged(nameof(IsForced));
                }
            }
        }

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

        public bool IsBreakout
        {
            get => _isBreakout;
            set
            {
                if (_isBreakout != value)
                {
                    _isBreakout = value;
                    NotifyPropertyChanged(nameof(IsBreakout));
                }
            }
        }

        public bool IsJokerLaneLap
        {
            get => _isJokerLaneLap;
            set
            {
                if (_isJokerLaneLap != value)
                {
                    _isJokerLaneLap = value;
                    NotifyPropertyChanged(nameof(IsJokerLaneLap));
                }
            }
        }

        public bool IsPitLaneLap
        {
            get => _isPitLaneLap;
            set
            {
                if (_isPitLaneLap != value)
                {
                    _isPitLaneLap = value;
                    NotifyPropertyChanged(nameof(IsPitLaneLap));
                }
            }
        }

        /// <summary>
        /// The UTC Time when this lap was completed, in microseconds, or where not supplied by a timing probe, a UTC Time estimated
        /// at the time a passing record was received by the logging queue to record this lap.  Used to identify time periods
        /// when probes did not operate for some reason.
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
        /// Signal strength of the transponder detection for this lap, where known.  Otherwise null.
        /// </summary>
        public long? SignalStrength
        {
            get => _signalStrength;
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
        /// Lap number for this lap.
        /// </summary>
        public long LapNumber
        {
            get => _lapNumber;
            set
            {
                if (_lapNumber != value)
                {
                    _lapNumber = value;
                    NotifyPropertyChanged(nameof(LapNumber));
                }
            }
        }

        /// <summary>
        /// Elapsed lap time in seconds, which is the could be imported from the decoder, emulated from UTC Times
        /// of two passing records, or adjusted for loss of signal conditions.
        /// </summary>
        public decimal LapTimeSeconds
        {
            // The decimal comparison is numeric, so 61.50 and 61.5 count as equal and setting one
            // after the other raises no notification.
            get => _lapTimeSeconds;
            set
            {
                if (_lapTimeSeconds != value)
                {
                    _lapTimeSeconds = value;
                    NotifyPropertyChanged(nameof(LapTimeSeconds));
                }
            }
        }

        /// <summary>
        /// Cumulative time for the entire session in seconds after this lap, which is the could be imported from the decoder, emulated from UTC Times
        /// of two passing records, or adjusted for loss of signal conditions.
        /// </summary>
        public decimal ElapsedTimeSeconds
        {
            // No check ties this to LapTimeSeconds; a caller that changes one must update the
            // other itself if they are to stay consistent.
            get => _elapsedTimeSeconds;
            set
            {
                if (_elapsedTimeSeconds != value)
                {
                    _elapsedTimeSeconds = value;
                    NotifyPropertyChanged(nameof(ElapsedTimeSeconds));
                }
            }
        }

        /// <summary>
        /// Most recent Pace Laps of a given number.  Used to set and adjust minimum lap rules for a session.
        /// </summary>
        public long PaceLaps
        {
            // Paired with PaceTotalTimeSeconds: an average pace per lap is the total divided by
            // this count, for example 3 laps totalling 186.0 seconds gives 62.0 seconds, so a zero
            // count cannot be divided by.
            get => _paceLaps;
            set
            {
                if (_paceLaps != value)
                {
                    _paceLaps = value;
                    NotifyPropertyChanged(nameof(PaceLaps));
                }
            }
        }

        /// <summary>
        /// Total time for most recent Pace Laps.  Used to set and adjust minimum lap rules for a session.
        /// </summary>
        public decimal PaceTotalTimeSeconds
        {
            get => _paceTotalTimeSeconds;
            set
            {
                if (_paceTotalTimeSeconds != value)
                {
                    _paceTotalTimeSeconds = value;
                    NotifyPropertyChanged(nameof(PaceTotalTimeSeconds));
                }
            }
        }

        /// <summary>
        /// The equivalent kilometers/hour of the Race Line, where it is known.  Otherwise null.
        /// </summary>
        public decimal? RaceLineKPH
        {
            get => _raceLineKPH;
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
        /// All fields start at their defaults: flags false, numbers zero, and the nullable values
        /// null.
        /// </summary>
        public PracticeLapViewModel()
        {
            Initialize();
        }

        private void Initialize()
        {

        }
        public long LapStartMicrosecondsUTC
        {
            get { return _lapStartMicrosecondsUTC; }
            set { if (_lapStartMicrosecondsUTC != value) { _lapStartMicrosecondsUTC = value; NotifyPropertyChanged("LapStartMicrosecondsUTC"); } }
        }
    }
}
