/*
 * Wraps one transponder rental record for a rentals list. It adds driver names, a phone number,
 * and the class name and colour from related objects that may be absent. Most rental fields are
 * read-only here; InUse, IsPaid and IsReturned have setters that change the record, raise
 * notifications and save it through DataManager. The IsPaid and IsReturned setters also ask the
 * owning rentals view model to refresh its counts. With the two-argument constructor, the related
 * objects stay null, so their properties return null, or "Transparent" for the class colour.
 */
using System;

using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventDriverRaceClassTransponderRentalViewModel : ViewModelBase
    {
        /// <summary>
        /// Owner that keeps the rental counts. It may be null, so calls on it use the
        /// null-conditional operator.
        /// </summary>
        private EventTransponderRentalsViewModel _eventTransponderRentalsViewModel;

        private EventDriverRaceClassTransponderRental _eventDriverRaceClassTransponderRental;
        /// <summary>
        /// The driver, profile and class are set only by the five-argument constructor; otherwise
        /// they stay null.
        /// </summary>
        private Driver _driver;
        private DriverProfile _driverProfile;
        private RaceClass _raceClass;

        /*
         * EventDriverRaceClassTransponderRental Data View
        */

        public String FirstName
        {
            get
            {
                return _driver?.FirstName;
            }
        }

        public String LastName
        {
            get
            {
                return _driver?.LastName;
            }
        }

        public String NickName
        {
            get
            {
                return _driver?.NickName;
            }
        }

        public String PhoneNumber
        {
            get
            {
                return _driverProfile?.PhoneNumber;
            }
        }

        public String RaceClassColor
        {
            get
            {
                if (_raceClass == null)
                {
                    // Colour name returned when there is no class, so a bound colour still has a
                    // value.
                    return "Transparent";
                }

                return _raceClass.Color;
            }
        }

        public String RaceClassName
        {
            get
            {
                return _raceClass?.Name;
            }
        }

        public TorteRex.TimingEngine.Enums.TransponderType Type
        {
            get
            {
                return _eventDriverRaceClassTransponderRental.Type;
            }
        }

        public TorteRex.TimingEngine.Enums.TransponderRentalColor Color
        {
            get
            {
                return _eventDriverRaceClassTransponderRental.Color;
            }
        }

        public Int64 Number
        {
            get
            {
                return _eventDriverRaceClassTransponderRental.Number;
            }
        }

        public Int64 TransponderNumber
        {
            get
            {
                return _eventDriverRaceClassTransponderRental.TransponderNumber;
            }
        }

        /// <summary>
        /// Each flag setter acts only when the value changes, so setting the same value neither
        /// saves nor notifies.
        /// </summary>
        public Boolean InUse
        {
            get
            {
                return _eventDriverRaceClassTransponderRental.InUse;
            }
            set
            {
                if (_eventDriverRaceClassTransponderRental.InUse != value)
                {
                    _eventDriverRaceClassTransponderRental.InUse = value;
                    this.NotifyPropertyChanged("InUse");

                    ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(_eventDriverRaceClassTransponderRental);
                }
            }
        }

        public Boolean IsPaid
        {
            get
            {
                return _eventDriverRaceClassTransponderRental.IsPaid;
            }
            set
            {
                if (_eventDriverRaceClassTransponderRental.IsPaid != value)
                {
                    _eventDriverRaceClassTransponderRental.IsPaid = value;
                    this.NotifyPropertyChanged("IsPaid");

                    ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(_eventDriverRaceClassTransponderRental);

                    _eventTransponderRentalsViewModel?.RefreshCounts();
                }
            }
        }

        /// <summary>
        /// Setting true stamps ReturnedDateTime with the local time now, and setting false clears
        /// it. The record is saved after the flag changes and again after the timestamp.
        /// ReturnedDateTime is notified because its getter reads straight from the record.
        /// </summary>
        public Boolean IsReturned
        {
            get
            {
                return _eventDriverRaceClassTransponderRental.IsReturned;
            }
            set
            {
                if (_eventDriverRaceClassTransponderRental.IsReturned != value)
                {
                    _eventDriverRaceClassTransponderRental.IsReturned = value;
                    this.NotifyPropertyChanged("IsReturned");

                    ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(_eventDriverRaceClassTransponderRental);

                    if (_eventDriverRaceClassTransponderRental.IsReturned == true)
                    {
                        _eventDriverRaceClassTransponderRental.ReturnedDateTime = DateTime.Now;
                    }
                    else
                    {
                        _eventDriverRaceClassTransponderRental.ReturnedDateTime = null;
                    }

                    this.NotifyPropertyChanged("ReturnedDateTime");

                    ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(_eventDriverRaceClassTransponderRental);

                    _eventTransponderRentalsViewModel?.RefreshCounts();
                }
            }
        }

        public DateTime? ReturnedDateTime
        {
            get
            {
                return _eventDriverRaceClassTransponderRental.ReturnedDateTime;
            }
        }

        /*
         * Constructors
        */

        public EventDriverRaceClassTransponderRentalViewModel(EventTransponderRentalsViewModel eventTransponderRentalsViewModel, EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental)
        {
            _eventTransponderRentalsViewModel = eventTransponderRentalsViewModel;

            _eventDriverRaceClassTransponderRental = eventDriverRaceClassTransponderRental;
        }

        public EventDriverRaceClassTransponderRentalViewModel(EventTransponderRentalsViewModel eventTransponderRentalsViewModel, EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental, Driver driver, DriverProfile driverProfile, RaceClass raceClass)
        {
            _eventTransponderRentalsViewModel = eventTransponderRentalsViewModel;

            _eventDriverRaceClassTransponderRental = eventDriverRaceClassTransponderRental;

            _driver = driver;
            _driverProfile = driverProfile;
            _raceClass = raceClass;
        }

        /// <summary>
        /// Gives callers the wrapped record, the same instance that the setters change and save.
        /// </summary>
        public EventDriverRaceClassTransponderRental GetEventDriverRaceClassTransponderRental()
        {
            return _eventDriverRaceClassTransponderRental;
        }
    }
}
