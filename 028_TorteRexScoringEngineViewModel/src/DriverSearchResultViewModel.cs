/*
 * Holds one driver found by a driver search, together with that driver's membership, per-class
 * transponders, per-class car information and event registrations, for display as a search result
 * row. The constructor stores the data and computes the expired-membership flag once, against the
 * event selected in ScoringEngineGlobal at that moment. Name properties read through to the stored
 * Driver. The Refresh methods replace the driver or its lists with copies newly loaded from the
 * data manager by the driver's LID.
 */
using TorteRex.ScoringEngine.Model;
using System;
using System.Collections.Generic;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class DriverSearchResultViewModel : ViewModelBase
    {
        #region Private Members
        private DriverViewModel _driverViewModel;
        private Driver _driver;
        private DriverMembership _driverMembership;
        private List<DriverRaceClassTransponder> _driverRaceClassTransponders;
        private List<DriverRaceClassCarInformation> _driverRaceClassCarInformations;
        private List<EventRegistration> _eventRegistrations;
        /// <summary>
        /// The caller supplies this at construction, and this class never computes it.
        /// </summary>
        private bool _isInEvent;
        private bool _isActive;
        /// <summary>
        /// Computed once at construction. It changes only through the property setter, not when the
        /// selected event changes later.
        /// </summary>
        private bool _isExpiredMembership;
        #endregion
        #region Public Properties
        public Driver Driver
        {
            get
            {
                return _driver;
            }
        }
        public long DriverLID
        {
            get
            {
                return _driver.LID;
            }
        }
        public bool IsDriverLiveRC
        {
            get
            {
                // True whenever PGID has a value, whatever that value is.
                if (_driver.PGID.HasValue)
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsDriverCalneVo
        {
            get
            {
                // True whenever CalneVoPilotID has a value, whatever that value is.
                if (_driver.CalneVoPilotID.HasValue)
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsInEvent
        {
            get
            {
                return _isInEvent;
            }
            set
            {
                if (_isInEvent != value)
                {
                    _isInEvent = value;
                    NotifyPropertyChanged("IsInEvent");
                }
            }
        }
        public string FirstName
        {
            get
            {
                return _driver.FirstName;
            }
        }
        public string FirstNameUppercase
        {
            get
            {
                // ToUpper uses the current culture.
                return _driver.FirstName.ToUpper();
            }
        }
        public string LastName
        {
            get
            {
                return _driver.LastName;
            }
        }
        public string LastNameUppercase
        {
            get
            {
                return _driver.LastName.ToUpper();
            }
        }
        public string NickName
        {
            get
            {
                return _driver.NickName;
            }
        }
        public string NickNameUppercase
        {
            get
            {
                // NickName is read with null-conditional access, so a null nickname gives null
                // instead of an upper-cased string.
                return _driver.NickName?.ToUpper();
            }
        }
        public string TeamName
        {
            get
            {
                return _driver.TeamName;
            }
        }
        public List<DriverRaceClassTransponder> DriverRaceClassTransponders
        {
            get
            {
                return _driverRaceClassTransponders;
            }
            set
            {
                if (_driverRaceClassTransponders != value)
                {
                    _driverRaceClassTransponders = value;
                    NotifyPropertyChanged("DriverRaceClassTransponders");
                }
            }
        }
        public List<DriverRaceClassCarInformation> DriverRaceClassCarInformations
        {
            get
            {
                return _driverRaceClassCarInformations;
            }
        }
        public List<EventRegistration> EventRegistrations
        {
            get
            {
                return _eventRegistrations;
            }
        }
        /// <summary>
        /// The setter writes straight to the stored Driver object and raises the notification, but
        /// nothing here saves the change. After RefreshDriverFromDatabase, the getter reads from
        /// the newly loaded object.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _driver.IsActive;
            }
            set
            {
                if (_driver.IsActive != value)
                {
                    _driver.IsActive = value;
                    NotifyPropertyChanged("IsActive");
                }
            }
        }
        public bool IsExpiredMembership
        {
            get
            {
                return _isExpiredMembership;
            }
            set
            {
                if (_isExpiredMembership != value)
                {
                    _isExpiredMembership = value;
                    NotifyPropertyChanged("IsExpiredMembership");
                }
            }
        }
        #endregion
        #region Constructor
        public DriverSearchResultViewModel(DriverViewModel driverViewModel,
                                           Driver driver,
                                           DriverMembership driverMembership,
                                           List<DriverRaceClassTransponder> driverRaceClassTransponders,
                                           List<DriverRaceClassCarInformation> driverRaceClassCarInformations,
                                           List<EventRegistration> eventRegistrations,
                                           bool isInEvent)
        {
            _driverViewModel = driverViewModel;
            _driver = driver;
            _driverMembership = driverMembership;
            _driverRaceClassTransponders = driverRaceClassTransponders;
            _driverRaceClassCarInformations = driverRaceClassCarInformations;
            _eventRegistrations = eventRegistrations;
            _isInEvent = isInEvent;
            DetermineBackgroundColorStatuses();
        }
        #endregion
        #region Public Methods
        public void RefreshDriverFromDatabase()
        {
            // Replaces the stored driver with a copy loaded by the same LID, then raises
            // notifications for FirstName, LastName, NickName and TeamName.
            _driver = ScoringEngineGlobal.DataManager.GetDriver(_driver.LID);
            NotifyPropertyChanged("FirstName");
            NotifyPropertyChanged("LastName");
            NotifyPropertyChanged("NickName");
            NotifyPropertyChanged("TeamName");
        }
        public void RefreshDriverRaceClassTranspondersFromDatabase()
        {
            // Assigns the field directly, bypassing the property setter, so no change notification
            // is raised for this list.
            _driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLID(_driver.LID);
        }
        public void RefreshDriverRaceClassCarInformationFromDatabase()
        {
            // Like the transponder refresh, this replaces the list without raising a notification.
            _driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLID(_driver.LID);
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Called from the constructor after every field is set, because the expiry check reads
        /// _driverMembership.
        /// </summary>
        private void DetermineBackgroundColorStatuses()
        {
            _isActive = _driver.IsActive;
            _isExpiredMembership = IsMembershipExpired();
        }
        /// <summary>
        /// Returns not expired when no event is selected or the event does not require an active
        /// membership. Otherwise it returns expired when there is no membership, no expiration
        /// date, or an expiration date before today. For example, with a required membership, an
        /// expiry of today is still valid but yesterday counts as expired.
        /// </summary>
        private bool IsMembershipExpired()
        {
            // there is no selected event
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return false;
            }
            // membership is not required
            if (!ScoringEngineGlobal.SelectedEvent.IsRequiredActiveMembership)
            {
                return false;
            }
            // this driver does not have a membership
            if (_driverMembership == null)
            {
                return true;
            }
            // this driver has a membership with no expiration date
            if (!_driverMembership.ExpirationDate.HasValue)
            {
                // When the event requires a membership, one without an expiration date counts as
                // expired rather than open-ended.
                return true;
            }
            // this driver has a membership that expired before today
            if (_driverMembership.ExpirationDate.HasValue && _driverMembership.ExpirationDate.Value < DateTime.Today)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
