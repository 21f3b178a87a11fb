/*
 * Holds one speed trap reading for binding: its time in microseconds UTC, the trap number, the
 * speed in KPH, the start and finish lap numbers, and edited and valid flags. Each setter compares
 * the new value with its backing field. Only when they differ does it store the value and pass the
 * property's name to NotifyPropertyChanged from ViewModelBase, so assigning an unchanged value
 * raises nothing. The constructor runs the base constructor and then Initialize.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.TimingEngine.ViewModels
{
    public class PracticeSpeedTrapViewModel : ViewModelBase
    {
        #region Constructors
        public PracticeSpeedTrapViewModel()
            : base()
        {
            Initialize();
        }
        #endregion

        #region Fields
        private bool _isEdited;
        private bool _isValid;
        private long _microsecondsUTC;
        private long _speedTrapNumber;
        private decimal _speedTrapKPH;
        private long _lapNumberStart;
        private long _lapNumberFinish;
        #endregion

        #region Properties
        public bool IsEdited
        {
            get
            {
                return _isEdited;
            }
            set
            {
                // Setting IsEdited to true twice raises a single notification, for the first
                // assignment only.
                if (_isEdited != value)
                {
                    _isEdited = value;
                    // The string must match the property name exactly in every setter, since it is
                    // the only thing tying the notification to this property.
                    NotifyPropertyChanged("IsEdited");
                }
            }
        }

        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                if (_isValid != value)
                {
                    _isValid = value;
                    NotifyPropertyChanged("IsValid");
                }
            }
        }

        public long MicrosecondsUTC
        {
            get
            {
                return _microsecondsUTC;
            }
            set
            {
                if (_microsecondsUTC != value)
                {
                    _microsecondsUTC = value;
                    NotifyPropertyChanged("MicrosecondsUTC");
                }
            }
        }

        public long SpeedTrapNumber
        {
            get
            {
                return _speedTrapNumber;
            }
            set
            {
                if (_speedTrapNumber != value)
                {
                    _speedTrapNumber = value;
                    NotifyPropertyChanged("SpeedTrapNumber");
                }
            }
        }

        public decimal SpeedTrapKPH
        {
            get
            {
                return _speedTrapKPH;
            }
            set
            {
                // Decimal equality ignores scale, so assigning 1.00m when the field holds 1.0m
                // counts as unchanged: no notification is raised and the stored value keeps its
                // old scale.
                if (_speedTrapKPH != value)
                {
                    _speedTrapKPH = value;
                    NotifyPropertyChanged("SpeedTrapKPH");
                }
            }
        }

        public long LapNumberStart
        {
            get
            {
                return _lapNumberStart;
            }
            set
            {
                if (_lapNumberStart != value)
                {
                    _lapNumberStart = value;
                    NotifyPropertyChanged("LapNumberStart");
                }
            }
        }

        public long LapNumberFinish
        {
            get
            {
                return _lapNumberFinish;
            }
            set
            {
                if (_lapNumberFinish != value)
                {
                    _lapNumberFinish = value;
                    NotifyPropertyChanged("LapNumberFinish");
                }
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Has no body, so a new instance starts with every field at its default: both flags false,
        /// the whole numbers 0 and the speed 0m.
        /// </summary>
        private void Initialize()
        {
        }
        #endregion
    }
}
