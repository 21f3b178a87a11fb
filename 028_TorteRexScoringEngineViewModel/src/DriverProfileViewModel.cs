/*
 * Exposes one driver's profile record to the view for two-way editing, and writes each changed
 * field straight through to the data manager. The constructor builds state and country pick lists,
 * each headed by an ID-0 "(None Selected)" entry. It then calls Load, which fetches the profile
 * for the parent view model's selected driver, creates one if none is stored, and maps the stored
 * state and country IDs onto list items. Each property setter compares the new value, assigns it
 * to the wrapped profile, raises a change notice and persists the profile. Hometown and Sponsors
 * also copy the value into the driver's registrations for the selected event and into the
 * event-information view model, then flag the parent as changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class DriverProfileViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Parent view model; it supplies the selected driver and the event-information view model,
        /// and it receives the driver-information-changed flag.
        /// </summary>
        private DriverViewModel _driverViewModel;
        /// <summary>
        /// The model object that every data-bound profile property reads and writes; Load replaces
        /// it, so setters always act on the current driver's profile.
        /// </summary>
        private TorteRex.ScoringEngine.Model.DriverProfile _driverProfile;
        private List<TorteRex.ScoringEngine.Model.State> _states;
        /// <summary>
        /// The selected list item is held here while the profile stores only its ID, so the two are
        /// kept in step by the StateSelected setter and by Load.
        /// </summary>
        private TorteRex.ScoringEngine.Model.State? _stateSelected;
        private List<TorteRex.ScoringEngine.Model.Country> _countries;
        private TorteRex.ScoringEngine.Model.Country? _countrySelected;

        #endregion

        #region Properties

        public string? Email
        {
            get { return _driverProfile.Email; }
            set
            {
                // The equality check stops a change notice and a database write when the binding
                // pushes back an unchanged value.
                if (_driverProfile.Email != value)
                {
                    _driverProfile.Email = value;
                    NotifyPropertyChanged("Email");
                    // The whole profile is saved on every single-field change, so each edit costs
                    // one update call.
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                }
            }
        }

        public string? PhoneNumber
        {
            get { return _driverProfile.PhoneNumber; }
            set
            {
                if (_driverProfile.PhoneNumber != value)
                {
                    _driverProfile.PhoneNumber = value;
                    NotifyPropertyChanged("PhoneNumber");
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                }
            }
        }

        public DateTime? Birthday
        {
            get { return _driverProfile.Birthday; }
            set
            {
                if (_driverProfile.Birthday != value)
                {
                    _driverProfile.Birthday = value;
                    NotifyPropertyChanged("Birthday");
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                }
            }
        }

        public Model.Enums.Gender? Gender
        {
            get { return _driverProfile.Gender; }
            set
            {
                if (_driverProfile.Gender != value)
                {
                    _driverProfile.Gender = value;
                    NotifyPropertyChanged("Gender");
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                }
            }
        }

        public string? Address1
        {
            get { return _driverProfile.Address1; }
            set
            {
                if (_driverProfile.Address1 != value)
                {
                    _driverProfile.Address1 = value;
                    NotifyPropertyChanged("Address1");
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                }
            }
        }

        public string? Address2
        {
            get { return _driverProfile.Address2; }
            set
            {
                if (_driverProfile.Address2 != value)
                {
                    _driverProfile.Address2 = value;
                    NotifyPropertyChanged("Address2");
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                }
            }
        }

        public string? City
        {
            get { return _driverProfile.City; }
            set
            {
                if (_driverProfile.City != value)
                {
                    _driverProfile.City = value;
                    NotifyPropertyChanged("City");
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                }
            }
        }

        public List<TorteRex.ScoringEngine.Model.State> States
        {
            get { return _states; }
            set
            {
                if (_states != value)
                {
                    _states = value;
                    NotifyPropertyChanged("States");
                }
            }
        }

        /// <summary>
        /// Setting the selection also rewrites the profile's StateID and saves the profile.
        /// </summary>
        public TorteRex.ScoringEngine.Model.State? StateSelected
        {
            get { return _stateSelected; }
            set
            {
                if (_stateSelected != value)
                {
                    _stateSelected = value;
                    NotifyPropertyChanged("StateSelected");
                    // ID 0 is the placeholder row added in Initialize, so choosing it or clearing
                    // the selection stores null rather than 0; on the next Load no state matches
                    // null and the placeholder is chosen again.
                    if ((value == null) || (value.ID == 0))
                        _driverProfile.StateID = null;
                    else
                        _driverProfile.StateID = value.ID;
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                }
            }
        }

        public string? ZipCode
        {
            get { return _driverProfile.ZipCode; }
            set
            {
                if (_driverProfile.ZipCode != value)
                {
                    _driverProfile.ZipCode = value;
                    NotifyPropertyChanged("ZipCode");
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                }
            }
        }

        public List<TorteRex.ScoringEngine.Model.Country> Countries
        {
            get { return _countries; }
            set
            {
                if (_countries != value)
                {
                    _countries = value;
                    NotifyPropertyChanged("Countries");
                }
            }
        }

        /// <summary>
        /// Works like StateSelected, but it also raises the global settings-change notification
        /// after saving.
        /// </summary>
        public TorteRex.ScoringEngine.Model.Country? CountrySelected
        {
            get { return _countrySelected; }
            set
            {
                if (_countrySelected != value)
                {
                    _countrySelected = value;
                    NotifyPropertyChanged("CountrySelected");
                    if ((value == null) || (value.ID == 0))
                        _driverProfile.CountryID = null;
                    else
                        _driverProfile.CountryID = value.ID;
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                    ScoringEngineGlobal.OnSettingsChange();
                }
            }
        }

        public string? Hometown
        {
            get { return _driverProfile.Hometown; }
            set
            {
                if (_driverProfile.Hometown != value)
                {
                    _driverProfile.Hometown = value;
                    NotifyPropertyChanged("Hometown");
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);

                    // Registrations are looked up for the currently selected event; when no event
                    // is selected, 0 is passed as the event LID.
                    List<TorteRex.ScoringEngine.Model.EventRegistration> eventRegistrationList = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDDriverLID(ScoringEngineGlobal.SelectedEvent?.LID ?? 0, _driverProfile.DriverLID);

                    foreach (var eventRegistration in eventRegistrationList)
                    {
                        // Each registration gets its own copy of the value and is saved one at a
                        // time.
                        eventRegistration.Hometown = value;
                        ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
                    }

                    // The event-information view model can be null; the value is forwarded only
                    // when it exists.
                    if (_driverViewModel.DriverClassesViewModel.DriverClassesEventInformationViewModel != null)
                    {
                        _driverViewModel.DriverClassesViewModel.DriverClassesEventInformationViewModel.Hometown = value;
                    }

                    // Tells the parent that driver information was edited.
                    _driverViewModel.IsDriverInformationChanged = true;
                }
            }
        }

        public long? YearStartedRacing
        {
            get { return _driverProfile.YearStartedRacing; }
            set
            {
                if (_driverProfile.YearStartedRacing != value)
                {
                    _driverProfile.YearStartedRacing = value;
                    NotifyPropertyChanged("YearStartedRacing");
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                }
            }
        }

        public string? Sponsors
        {
            get { return _driverProfile.Sponsors; }
            set
            {
                if (_driverProfile.Sponsors != value)
                {
                    _driverProfile.Sponsors = value;
                    NotifyPropertyChanged("Sponsors");
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);

                    // The same propagation as Hometown: the selected event's registrations, then
                    // the event-information view model, then the parent's change flag.
                    List<TorteRex.ScoringEngine.Model.EventRegistration> eventRegistrationList = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDDriverLID(ScoringEngineGlobal.SelectedEvent?.LID ?? 0, _driverProfile.DriverLID);

                    foreach (var eventRegistration in eventRegistrationList)
                    {
                        eventRegistration.Sponsors = value;
                        ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
                    }

                    if (_driverViewModel.DriverClassesViewModel.DriverClassesEventInformationViewModel != null)
                    {
                        _driverViewModel.DriverClassesViewModel.DriverClassesEventInformationViewModel.Sponsors = value;
                    }

                    _driverViewModel.IsDriverInformationChanged = true;
                }
            }
        }

        public string? Shoutout
        {
            get { return _driverProfile.Shoutout; }
            set
            {
                if (_driverProfile.Shoutout != value)
                {
                    _driverProfile.Shoutout = value;
                    NotifyPropertyChanged("Shoutout");
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize must run before Load, because Load falls back to _states[0] and
        /// _countries[0], which exist only after the placeholders are added.
        /// </summary>
        public DriverProfileViewModel(DriverViewModel driverViewModel)
        {
            _driverViewModel = driverViewModel;
            Initialize();
            Load();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads or reloads the profile for the parent's selected driver and resolves the list
        /// selections. Backing fields are set directly, so none of this triggers a save.
        /// </summary>
        public void Load()
        {
            if (_driverViewModel.SelectedDriver != null)
            {
                _driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(_driverViewModel.SelectedDriver.LID);

                if (_driverProfile == null)
                {
                    // A driver with no stored profile gets one created through the data manager,
                    // so later setters always update an existing record.
                    _driverProfile = ScoringEngineGlobal.DataManager.CreateDriverProfile(_driverViewModel.SelectedDriver.LID);
                }
            }
            else
            {
                // With no driver selected, a blank in-memory profile is used and no data manager
                // call is made here.
                _driverProfile = new TorteRex.ScoringEngine.Model.DriverProfile();
            }

            // For example, a StateID of 12 picks the list entry with ID 12, while a null StateID
            // or an ID missing from the list falls back to the placeholder at index 0.
            TorteRex.ScoringEngine.Model.State? itemState = _states.Where(x => x.ID == _driverProfile.StateID).FirstOrDefault();

            if (itemState == null)
            {
                _stateSelected = _states[0];
            }
            else
            {
                _stateSelected = itemState;
            }

            // Country resolution follows the same rule as state, including the fallback to the
            // placeholder.
            TorteRex.ScoringEngine.Model.Country? itemCountry = _countries.Where(x => x.ID == _driverProfile.CountryID).FirstOrDefault();

            if (itemCountry == null)
            {
                _countrySelected = _countries[0];
            }
            else
            {
                _countrySelected = itemCountry;
            }

            // Because the fields above bypass the setters, one notification pass refreshes every
            // binding at once.
            NotifyAll();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Placeholders go first so they sit at index 0; the data manager's entries are appended in
        /// the order it returns them.
        /// </summary>
        private void Initialize()
        {
            _driverProfile = new TorteRex.ScoringEngine.Model.DriverProfile();

            _states = new List<TorteRex.ScoringEngine.Model.State>();
            _states.Add(new TorteRex.ScoringEngine.Model.State() { ID = 0, Name = "(None Selected)" });
            _states.AddRange(ScoringEngineGlobal.DataManager.GetStatesByName());

            _countries = new List<TorteRex.ScoringEngine.Model.Country>();
            _countries.Add(new TorteRex.ScoringEngine.Model.Country() { ID = 0, Name = "(None Selected)" });
            _countries.AddRange(ScoringEngineGlobal.DataManager.GetCountriesOrderedByName());
        }

        /// <summary>
        /// Holds the name of every bound property; a new property left out here will not refresh
        /// after Load.
        /// </summary>
        private void NotifyAll()
        {
            NotifyPropertyChanged("Email");
            NotifyPropertyChanged("PhoneNumber");
            NotifyPropertyChanged("Birthday");
            NotifyPropertyChanged("Gender");
            NotifyPropertyChanged("Address1");
            NotifyPropertyChanged("Address2");
            NotifyPropertyChanged("City");
            NotifyPropertyChanged("States");
            NotifyPropertyChanged("StateSelected");
            NotifyPropertyChanged("ZipCode");
            NotifyPropertyChanged("Countries");
            NotifyPropertyChanged("CountrySelected");
            NotifyPropertyChanged("Hometown");
            NotifyPropertyChanged("YearStartedRacing");
            NotifyPropertyChanged("Sponsors");
            NotifyPropertyChanged("Shoutout");
        }

        /// <summary>
        /// Never reports an object-level error.
        /// </summary>
        public string Error => string.Empty;

        public string? this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        /// <summary>
        /// Returns an empty string for every name, so the indexer above never reports a field
        /// error.
        /// </summary>
        public string? ValidateProperty(string propertyName)
        {
            return string.Empty;
        }

        #endregion
    }
}
