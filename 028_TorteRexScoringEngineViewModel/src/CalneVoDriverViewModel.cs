/*
 * Wraps one driver entry from either of two remote response shapes, a race view entry or an
 * additional-rounds heat entry. It copies the entry's ids and names into fields and normalizes the
 * names once, during construction. Ids and names are read-only afterward. The nullable local ids
 * and the new-driver flag start empty, are set from outside, and raise change notifications. The
 * class keeps a reference to the event view model passed in and reports no validation errors.
 */
using TorteRex.CalneVo.Objects.Methods.Race.GetAdditionalRounds;
using TorteRex.CalneVo.Objects.Methods.Race.RaceView;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class CalneVoDriverViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Event view model passed in by both constructors.
        /// </summary>
        private CalneVoEventViewModel _calneVoEventViewModel;
        private long _entryID;
        private long _pilotID;
        private string _userName;
        private string _firstName;
        private string _lastName;
        private string _scannableID;
        /// <summary>
        /// These start false or null and change only through their setters below, each of which
        /// raises a notification only when the new value differs from the stored one.
        /// </summary>
        private bool _isNewDriver;
        private long? _driverLID;
        private long? _eventRegistrationLID;

        public long EntryID
        {
            get { return _entryID; }
        }

        public long PilotID
        {
            get { return _pilotID; }
        }

        public bool IsNewDriver
        {
            get
            {
                return _isNewDriver;
            }
            set
            {
                if (_isNewDriver != value)
                {
                    _isNewDriver = value;
                    NotifyPropertyChanged("IsNewDriver");
                }
            }
        }

        public long? DriverLID
        {
            get
            {
                return _driverLID;
            }
            set
            {
                if (_driverLID != value)
                {
                    _driverLID = value;
                    NotifyPropertyChanged("DriverLID");
                }
            }
        }

        public string NickName
        {
            get { return _userName; }
        }

        public string FirstName
        {
            get { return _firstName; }
        }

        public string LastName
        {
            get { return _lastName; }
        }

        public long? EventRegistrationLID
        {
            get
            {
                return _eventRegistrationLID;
            }
            set
            {
                if (_eventRegistrationLID != value)
                {
                    _eventRegistrationLID = value;
                    NotifyPropertyChanged("EventRegistrationLID");
                }
            }
        }

        /// <summary>
        /// Parses the stored text on every read: "1234" gives 1234, while null, empty or
        /// non-numeric text such as "12a", or a number outside the long range, gives null.
        /// </summary>
        public long? ScannableID
        {
            get
            {
                long scannableIDOutValue;

                if (!long.TryParse(_scannableID, out scannableIDOutValue))
                {
                    return null;
                }

                return scannableIDOutValue;
            }
        }

        public CalneVoDriverViewModel(CalneVoEventViewModel calneVoEventViewModel, RaceViewResponseDataEntry raceViewResponseDataEntry)
        {
            _calneVoEventViewModel = calneVoEventViewModel;

            // Race view entries carry the entry id in id, whereas the additional-rounds
            // constructor reads it from raceEntryId.
            _entryID = raceViewResponseDataEntry.id;
            _pilotID = raceViewResponseDataEntry.pilotId;
            _userName = raceViewResponseDataEntry.userName;
            _firstName = raceViewResponseDataEntry.firstName;
            _lastName = raceViewResponseDataEntry.lastName;

            _scannableID = raceViewResponseDataEntry.scannableId;

            // Must run after the name fields are assigned, because it rewrites those fields in
            // place.
            ConformNameToScoringEngine();
        }

        public CalneVoDriverViewModel(CalneVoEventViewModel calneVoEventViewModel, GetAdditionalRoundsResponseDataRoundHeatEntry getAdditionalRoundsResponseDataRoundHeatEntry)
        {
            _calneVoEventViewModel = calneVoEventViewModel;

            _entryID = getAdditionalRoundsResponseDataRoundHeatEntry.raceEntryId;
            _pilotID = getAdditionalRoundsResponseDataRoundHeatEntry.pilotId;
            _userName = getAdditionalRoundsResponseDataRoundHeatEntry.userName;
            _firstName = getAdditionalRoundsResponseDataRoundHeatEntry.firstName;
            _lastName = getAdditionalRoundsResponseDataRoundHeatEntry.lastName;

            _scannableID = getAdditionalRoundsResponseDataRoundHeatEntry.scannableId;

            ConformNameToScoringEngine();
        }

        /// <summary>
        /// Fits names to 25 characters: a null, empty or whitespace-only first or last name becomes
        /// "-", and any longer value is cut to its first 25 characters, so a 30-character last name
        /// keeps characters 0 to 24. The placeholder step for each name runs before its length
        /// check, so those checks never see a null first or last name. The user name is only
        /// truncated and gets no placeholder.
        /// </summary>
        public void ConformNameToScoringEngine()
        {
            if (string.IsNullOrWhiteSpace(_firstName))
            {
                _firstName = "-";
            }

            if (_firstName.Length > 25)
            {
                _firstName = _firstName.Substring(0, 25);
            }

            if (string.IsNullOrWhiteSpace(_lastName))
            {
                _lastName = "-";
            }

            if (_lastName.Length > 25)
            {
                _lastName = _lastName.Substring(0, 25);
            }

            if (_userName.Length > 25)
            {
                _userName = _userName.Substring(0, 25);
            }
        }

        /// <summary>
        /// Error and the indexer satisfy IDataErrorInfo, and ValidateProperty returns an empty
        /// string for every property name, so bound controls show no errors.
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
