/*
 * Describes one heat in a round, built from either a race view schedule heat or an
 * additional-rounds heat. Only the heat name comes from the response; the race type, race class
 * and three order numbers are passed in by the caller. It links back to its round and holds an
 * entry collection that is assigned later through its setter. The race class properties fall back
 * to fixed values when no class is set. UpdateRaceClass swaps the class and refreshes the
 * displayed class name and color.
 */
using TorteRex.CalneVo.Objects.Methods.Race.GetAdditionalRounds;
using TorteRex.CalneVo.Objects.Methods.Race.RaceView;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class CalneVoRaceViewModel : ViewModelBase, IDataErrorInfo
    {
        private CalneVoRoundViewModel _calneVoRoundViewModel;

        private string _name;

        private RaceType _type;

        private RaceClass _raceClass;

        /// <summary>
        /// Overall order plus the class order and class total numbers; only the last two feed
        /// RaceInformation.
        /// </summary>
        private long _orderNumber;
        private long _raceClassOrderNumber;
        private long _raceClassTotalNumber;

        private ObservableCollection<CalneVoRaceEntryViewModel> _calneVoRaceEntryViewModels;

        public CalneVoRoundViewModel CalneVoRoundViewModel
        {
            get { return _calneVoRoundViewModel; }
            set
            {
                if (_calneVoRoundViewModel != value)
                {
                    _calneVoRoundViewModel = value;
                    NotifyPropertyChanged("CalneVoRoundViewModel");
                }
            }
        }

        public string Name
        {
            get { return _name; }
        }

        public RaceType Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    NotifyPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// A null class reads as id 0 here, as "Unknown" for the name and as a fixed fallback color
        /// string, so bindings get a value before any class is assigned.
        /// </summary>
        public long RaceClassLID
        {
            get
            {
                if (_raceClass == null)
                {
                    return 0;
                }

                return _raceClass.LID;
            }
        }

        public string RaceClassName
        {
            get
            {
                if (_raceClass == null)
                {
                    return "Unknown";
                }

                return _raceClass.Name;
            }
        }

        public string RaceClassColor
        {
            get
            {
                if (_raceClass == null)
                {
                    return "#01B2F0";
                }

                return _raceClass.Color;
            }
        }


        public long OrderNumber
        {
            get { return _orderNumber; }
        }

        public long RaceClassOrderNumber
        {
            get { return _raceClassOrderNumber; }
        }

        public long RaceClassTotalNumber
        {
            get { return _raceClassTotalNumber; }
        }

        /// <summary>
        /// DisplayHelper builds this on every read from a fixed RaceType.Qualifying and the class
        /// order and total numbers. For example, a class order of 2 and a total of 5 are passed
        /// through unchanged. The race's own Type and the other fixed arguments do not vary between
        /// races.
        /// </summary>
        public string RaceInformation
        {
            get 
            {
                return DisplayHelper.RaceInformationDisplay(RaceType.Qualifying, null, null, 01, null, null, null, null, null, _raceClassOrderNumber, _raceClassTotalNumber, true);
            }
        }

        /// <summary>
        /// Null until assigned; the setter compares by reference, so assigning the same collection
        /// again raises no notification.
        /// </summary>
        public ObservableCollection<CalneVoRaceEntryViewModel> CalneVoRaceEntryViewModels
        {
            get
            {
                return _calneVoRaceEntryViewModels;
            }
            set
            {
                if (_calneVoRaceEntryViewModels != value)
                {
                    _calneVoRaceEntryViewModels = value;
                    NotifyPropertyChanged("CalneVoRaceEntryViewModels");
                }
            }
        }

        /// <summary>
        /// The heat argument is read only for its name. Both constructors store the same values and
        /// differ only in the response type they accept.
        /// </summary>
        public CalneVoRaceViewModel(CalneVoRoundViewModel calneVoRoundViewModel, RaceViewResponseDataScheduleRoundHeat raceViewResponseDataScheduleGroupHeat, RaceType type, RaceClass raceClass, long orderNumber, long raceClassOrderNumber, long raceClassTotalNumber)
        {
            _calneVoRoundViewModel = calneVoRoundViewModel;

            _name = raceViewResponseDataScheduleGroupHeat.name;
            _type = type;
            _raceClass = raceClass;
            _orderNumber = orderNumber;
            _raceClassOrderNumber = raceClassOrderNumber;
            _raceClassTotalNumber = raceClassTotalNumber;
        }

        public CalneVoRaceViewModel(CalneVoRoundViewModel calneVoRoundViewModel, GetAdditionalRoundsResponseDataRoundHeat getAdditionalRoundsResponseDataRoundHeat, RaceType type, RaceClass raceClass, long orderNumber, long raceClassOrderNumber, long raceClassTotalNumber)
        {
            _calneVoRoundViewModel = calneVoRoundViewModel;

            _name = getAdditionalRoundsResponseDataRoundHeat.name;
            _type = type;
            _raceClass = raceClass;
            _orderNumber = orderNumber;
            _raceClassOrderNumber = raceClassOrderNumber;
            _raceClassTotalNumber = raceClassTotalNumber;
        }

        /// <summary>
        /// Replaces the class, which may be null to return to the fallback values, and raises
        /// notifications for the class name and color so that bound views refresh.
        /// </summary>
        public void UpdateRaceClass(RaceClass raceClass)
        {
            _raceClass = raceClass;
            NotifyPropertyChanged("RaceClassName");
            NotifyPropertyChanged("RaceClassColor");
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
