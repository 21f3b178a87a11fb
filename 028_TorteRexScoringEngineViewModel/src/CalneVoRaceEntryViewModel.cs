/*
 * Places one driver in one race at a given order and car number with an assigned frequency,
 * linking a race view model to a driver view model and a frequency view model. The pilot id, name,
 * frequency name and color properties forward to those two linked objects on every read, so both
 * must be non-null. The race link and the order and car numbers can change later and notify on
 * change. The driver and frequency links are fixed at construction.
 */
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class CalneVoRaceEntryViewModel : ViewModelBase, IDataErrorInfo
    {
        private CalneVoRaceViewModel _calneVoRaceViewModel;
        private long _orderNumber;
        private long _carNumber;
        private CalneVoDriverViewModel _calneVoDriverViewModel;
        private CalneVoEventFPVFrequencyViewModel _calneVoEventFPVFrequencyViewModel;

        /// <summary>
        /// Reference back to the race whose entry list holds this entry; the setter notifies only
        /// when a different instance is assigned.
        /// </summary>
        public CalneVoRaceViewModel CalneVoRaceViewModel
        {
            get { return _calneVoRaceViewModel; }
            set
            {
                if (_calneVoRaceViewModel != value)
                {
                    _calneVoRaceViewModel = value;
                    NotifyPropertyChanged("CalneVoRaceViewModel");
                }
            }
        }

        public long OrderNumber
        {
            get { return _orderNumber; }
            set
            {
                if (_orderNumber != value)
                {
                    _orderNumber = value;
                    NotifyPropertyChanged("OrderNumber");
                }
            }
        }

        public long CarNumber
        {
            get { return _carNumber; }
            set
            {
                if (_carNumber != value)
                {
                    _carNumber = value;
                    NotifyPropertyChanged("CarNumber");
                }
            }
        }

        public CalneVoDriverViewModel CalneVoDriverViewModel
        {
            get { return _calneVoDriverViewModel; }
        }

        /// <summary>
        /// Forwards to the driver, whose names were already cut to 25 characters, with "-" for a
        /// blank first or last name, when the driver was constructed.
        /// </summary>
        public long PilotID
        {
            get { return _calneVoDriverViewModel.PilotID; }
        }

        public string NickName
        {
            get { return _calneVoDriverViewModel.NickName; }
        }

        public string FirstName
        {
            get { return _calneVoDriverViewModel.FirstName; }
        }

        public string LastName
        {
            get { return _calneVoDriverViewModel.LastName; }
        }

        public CalneVoEventFPVFrequencyViewModel CalneVoEventFPVFrequencyViewModel
        {
            get { return _calneVoEventFPVFrequencyViewModel; }
        }

        /// <summary>
        /// Read through to the frequency view model on every access, so this class raises no
        /// notification of its own when that model changes.
        /// </summary>
        public string FrequencyName
        {
            get { return _calneVoEventFPVFrequencyViewModel.FrequencyName; }
        }

        public string Color
        {
            get { return _calneVoEventFPVFrequencyViewModel.Color; }
        }

        /// <summary>
        /// Stores the arguments as given, with no checks.
        /// </summary>
        public CalneVoRaceEntryViewModel(CalneVoRaceViewModel calneVoRaceViewModel, long orderNumber, long carNumber, CalneVoDriverViewModel calneVoDriverViewModel, CalneVoEventFPVFrequencyViewModel calneVoEventFPVFrequencyViewModel)
        {
            _calneVoRaceViewModel = calneVoRaceViewModel;
            _orderNumber = orderNumber;
            _carNumber = carNumber;
            _calneVoDriverViewModel = calneVoDriverViewModel;
            _calneVoEventFPVFrequencyViewModel = calneVoEventFPVFrequencyViewModel;
        }

        /// <summary>
        /// Error and ValidateProperty return an empty string for every property.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }
    }
}
