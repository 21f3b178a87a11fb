/*
 * Holds one practice sector entry as bindable state: edited and valid flags, a timestamp count,
 * the sector number, the sector time in seconds, and the lap numbers at start and finish. Every
 * setter uses the same pattern: it stores the value and calls NotifyPropertyChanged with its own
 * property name only when the value really changes. The fields are independent, and no setter
 * checks or updates another.
 */
namespace TorteRex.TimingEngine.ViewModels
{
    public class PracticeSectorViewModel : ViewModelBase
    {
        /// <summary>
        /// All fields start at false or zero, so a new instance reports sector 0 on laps 0 to 0
        /// until the setters are called.
        /// </summary>
        private bool _isEdited = false;
        private bool _isValid = false;
        private long _microsecondsUTC = 0L;
        private long _sectorNumber = 0L;
        /// <summary>
        /// This field has no initializer, so it starts at 0m like the other numbers; decimal keeps
        /// fractional seconds exact, so 23.456 stays 23.456 and is not a binary approximation.
        /// </summary>
        private decimal _sectorTimeSeconds;
        private long _lapNumberStart = 0L;
        private long _lapNumberFinish = 0L;

        public bool IsEdited
        {
            get { return _isEdited; }
            set
            {
                // This guard skips the call when the value is already held, so setting IsEdited to
                // false on a new instance raises no change event.
                if (_isEdited != value)
                {
                    _isEdited = value;
                    NotifyPropertyChanged(nameof(IsEdited));
                }
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                if (_isValid != value)
                {
                    _isValid = value;
                    NotifyPropertyChanged(nameof(IsValid));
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

        public long SectorNumber
        {
            get { return _sectorNumber; }
            set
            {
                if (_sectorNumber != value)
                {
                    _sectorNumber = value;
                    NotifyPropertyChanged(nameof(SectorNumber));
                }
            }
        }

        public decimal SectorTimeSeconds
        {
            get { return _sectorTimeSeconds; }
            set
            {
                if (_sectorTimeSeconds != value)
                {
                    _sectorTimeSeconds = value;
                    NotifyPropertyChanged(nameof(SectorTimeSeconds));
                }
            }
        }

        public long LapNumberStart
        {
            get { return _lapNumberStart; }
            set
            {
                if (_lapNumberStart != value)
                {
                    _lapNumberStart = value;
                    NotifyPropertyChanged(nameof(LapNumberStart));
                }
            }
        }

        public long LapNumberFinish
        {
            get { return _lapNumberFinish; }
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
        /// The constructor only calls Initialize, so the starting values come from the field
        /// initializers above.
        /// </summary>
        public PracticeSectorViewModel()
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }
}
