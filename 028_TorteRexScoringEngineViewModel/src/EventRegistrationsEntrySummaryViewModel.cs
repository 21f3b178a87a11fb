/*
 * Holds per-class entry totals for display: the class name, the number of entries, and counts of
 * pre-registered, registered, late and paid entries. Callers set the values and they stay only in
 * memory. Each setter raises a change notification only when the value differs, and nothing here
 * saves or computes the counts.
 */
namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventRegistrationsEntrySummaryViewModel : ViewModelBase
    {
        #region Property members

        /// <summary>
        /// The name starts as null and the counts start at zero until a caller assigns them.
        /// </summary>
        string _raceClassName;
        long _raceClassEntries;
        long _isPreRegistrationCount;
        long _isRegistrationCount;
        long _isLateCount;
        long _isPaidCount;

        #endregion Property members

        #region Public Properties

        public string RaceClassName
        {
            get
            {
                return _raceClassName;
            }

            set
            {
                // Strings compare by value, so reassigning an equal name raises no notification.
                if (_raceClassName != value)
                {
                    _raceClassName = value;
                    NotifyPropertyChanged("RaceClassName");
                }                
            }
        }

        /// <summary>
        /// No link to the other counts is enforced, so entries need not match any sum of them.
        /// </summary>
        public long RaceClassEntries
        {
            get
            {
                return _raceClassEntries;
            }

            set
            {
                if (_raceClassEntries != value)
                {
                    _raceClassEntries = value;
                    NotifyPropertyChanged("RaceClassEntries");
                }                
            }
        }

        public long IsPreRegistrationCount
        {
            get
            {
                return _isPreRegistrationCount;
            }

            set
            {
                // Same compare-then-notify pattern as the other counts; only a differing value
                // reaches bindings.
                if (_isPreRegistrationCount != value)
                {
                    _isPreRegistrationCount = value;
                    NotifyPropertyChanged("IsPreRegistrationCount");
                }
            }
        }

        public long IsRegistrationCount
        {
            get
            {
                return _isRegistrationCount;
            }

            set
            {
                if (_isRegistrationCount != value)
                {
                    _isRegistrationCount = value;
                    NotifyPropertyChanged("IsRegistrationCount");
                }
            }
        }

        public long IsLateCount
        {
            get
            {
                return _isLateCount;
            }

            set
            {
                if (_isLateCount != value)
                {
                    _isLateCount = value;
                    NotifyPropertyChanged("IsLateCount");
                }
            }
        }

        /// <summary>
        /// Like the other counts, this accepts any long, including negative values, without
        /// checking.
        /// </summary>
        public long IsPaidCount
        {
            get
            {
                return _isPaidCount;
            }

            set
            {
                if (_isPaidCount != value)
                {
                    _isPaidCount = value;
                    NotifyPropertyChanged("IsPaidCount");
                }
            }
        }

        #endregion Public Properties
    }
}
