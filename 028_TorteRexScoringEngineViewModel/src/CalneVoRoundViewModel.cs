/*
 * Describes one round of an event, built from either a race view schedule round or an
 * additional-rounds round. Only the name comes from the response; the round type and both order
 * numbers come from the caller. It links back to its event and holds a heats collection that is
 * assigned later through its setter. DisplayHelper computes a short label from the round type and
 * the type order number.
 */
using TorteRex.CalneVo.Objects.Methods.Race.GetAdditionalRounds;
using TorteRex.CalneVo.Objects.Methods.Race.RaceView;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class CalneVoRoundViewModel : ViewModelBase, IDataErrorInfo
    {
        private CalneVoEventViewModel _calneVoEventViewModel;

        private string _name;

        private RoundType _roundType;

        /// <summary>
        /// The overall order of the round and its order among rounds of the same type; only the
        /// type order feeds the display label.
        /// </summary>
        private long _orderNumber;
        private long _typeOrderNumber;


        private ObservableCollection<CalneVoRaceViewModel> _calneVoRaceViewModels;

        public string Name
        {
            get { return _name; }
        }

        public RoundType RoundType
        {
            get { return _roundType; }
            set
            {
                if (_roundType != value)
                {
                    _roundType = value;
                    NotifyPropertyChanged("RoundType");
                }
            }
        }

        /// <summary>
        /// Recomputed on every read from the current round type and type order number.
        /// </summary>
        public string RoundLetterTypeOrderNumberDisplay
        {
            get { return DisplayHelper.RoundLetterTypeOrderNumberDisplay(_roundType, _typeOrderNumber); }
        }

        public long OrderNumber
        {
            get { return _orderNumber; }
        }

        public long TypeOrderNumber
        {
            get { return _typeOrderNumber; }
            set
            {
                if (_typeOrderNumber != value)
                {
                    _typeOrderNumber = value;
                    NotifyPropertyChanged("TypeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Null until assigned; the setter compares by reference, so assigning the same collection
        /// instance again raises no notification.
        /// </summary>
        public ObservableCollection<CalneVoRaceViewModel> CalneVoRaceViewModels
        {
            get
            {
                return _calneVoRaceViewModels;
            }
            set
            {
                if (_calneVoRaceViewModels != value)
                {
                    _calneVoRaceViewModels = value;
                    NotifyPropertyChanged("CalneVoRaceViewModels");
                }
            }
        }

        /// <summary>
        /// Both constructors store the same fields and differ only in which response type supplies
        /// the name.
        /// </summary>
        public CalneVoRoundViewModel(CalneVoEventViewModel calneVoEventViewModel, RaceViewResponseDataScheduleRound raceViewResponseDataScheduleRound, RoundType roundType, long orderNumber, long typeOrderNumber)
        {
            _calneVoEventViewModel = calneVoEventViewModel;

            _name = raceViewResponseDataScheduleRound.name;
            _roundType = roundType;
            _orderNumber = orderNumber;
            _typeOrderNumber = typeOrderNumber;
        }

        public CalneVoRoundViewModel(CalneVoEventViewModel calneVoEventViewModel, GetAdditionalRoundsResponseDataRound getAdditionalRoundsResponseDataRound, RoundType roundType, long orderNumber, long typeOrderNumber)
        {
            _calneVoEventViewModel = calneVoEventViewModel;

            _name = getAdditionalRoundsResponseDataRound.name;
            _roundType = roundType;
            _orderNumber = orderNumber;
            _typeOrderNumber = typeOrderNumber;
        }

        /// <summary>
        /// Error and ValidateProperty return an empty string for every property, so bound controls
        /// see no errors.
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
