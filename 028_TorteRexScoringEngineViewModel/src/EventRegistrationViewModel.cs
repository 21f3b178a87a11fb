/*
 * Wraps one event registration together with its driver, driver profile, race class, car
 * information and transponder records, so that one row of an event registrations list can be shown
 * and edited. Each editable setter writes the new value into the wrapped model object, saves it
 * through ScoringEngineGlobal.DataManager and raises change notification. For team name, hometown
 * and sponsors, the setter also copies the value onto the driver's other registrations in the
 * selected event. When the parent list's update type is Connected, edits also go to the driver,
 * the profile or the car information record. The constructor runs Initialize, which resolves the
 * country and manufacturer selections against the parent's lookup lists and computes the
 * permanent-number sort key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// One row of the registrations list; most getters read straight through to the model objects
    /// passed to the constructor, so the view sees their current field values.
    /// </summary>
    public class EventRegistrationViewModel : ViewModelBase
    {
        /// <summary>
        /// Parent list that supplies the Countries, GlobalManufacturers and
        /// GlobalChassisManufacturers lookups, the EventRegistrationUpdateType that decides whether
        /// edits also reach driver-level records, and UpdateDriverCountry.
        /// </summary>
        private EventRegistrationsViewModel _eventRegistrationsViewModel;
        private EventRegistration _eventRegistration;
        private Driver _driver;
        private DriverProfile _driverProfile;
        /// <summary>
        /// Selection objects are kept here because the registration and profile store only IDs;
        /// Initialize and LoadCountrySelected map those IDs to entries of the parent's lists.
        /// </summary>
        private Country _countrySelected;
        private RaceClass _raceClass;
        private GlobalManufacturer _selectedGlobalManufacturer;
        private GlobalChassisManufacturer _selectedGlobalChassisManufacturer; 
        private DriverRaceClassCarInformation _driverRaceClassCarInformation;
        /// <summary>
        /// Computed once in Initialize from PermanentNumber; nothing in this class changes
        /// PermanentNumber, so the key is not recomputed.
        /// </summary>
        private long _sortPermanentNumber;
        /// <summary>
        /// Any of the four transponder records may be null; the display properties prefer a rental
        /// over the driver's own transponder.
        /// </summary>
        private DriverRaceClassTransponder _driverRaceClassTransponder; 
        private EventDriverRaceClassTransponderRental _eventDriverRaceClassTransponderRental;
        private DriverRaceClassTransponder _driverRaceClassGPSTransponder;
        private EventDriverRaceClassTransponderRental _eventDriverRaceClassGPSTransponderRental;

        public string PrimaryColor
        {
            get
            {
                return _eventRegistration.PrimaryColor;
            }
        }

        public string SecondaryColor
        {
            get
            {
                return _eventRegistration.SecondaryColor;
            }
        }

        public string PermanentNumber
        {
            get
            {
                return _eventRegistration.PermanentNumber;
            }
        }

        /// <summary>
        /// Numeric key derived by SortingHelper so the list can sort on the permanent number as a
        /// number rather than as text.
        /// </summary>
        public long SortPermanentNumber
        {
            get
            {
                return _sortPermanentNumber;
            }
        }

        public long DriverLID
        {
            get
            {
                return _driver.LID;
            }
        }

        public string DriverFirstName
        {
            get
            {
                return _driver.FirstName;
            }
        }

        public string DriverLastName
        {
            get
            {
                return _driver.LastName;
            }
        }

        public string DriverNickName
        {
            get
            {
                return _driver.NickName;
            }
        }

        public string TeamName
        {
            get
            {
                return _eventRegistration.TeamName;
            }
            set
            {
                // Unchanged values return early, so re-binding the same text triggers no saves and
                // no cloud sync.
                if (_eventRegistration.TeamName != value)
                {
                    _eventRegistration.TeamName = value;
                    NotifyPropertyChanged("TeamName");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                    // Obtain the related event registrations and update the same fields as NOT all of the fields in event registration read/write to driver and driver profile!!!
                    IEnumerable<EventRegistration> driverOtherEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDDriverLID(ScoringEngineGlobal.SelectedEvent?.LID ?? 0, _driver.LID);

					// The lookup by event and driver also returns the registration being edited;
					// the LID check skips it because it was already saved just above.
					foreach (EventRegistration driverOtherEventRegistration in driverOtherEventRegistrations)
                    {
                        if (driverOtherEventRegistration.LID != _eventRegistration.LID)
                        {
                            driverOtherEventRegistration.TeamName = value;

                            ScoringEngineGlobal.DataManager.UpdateEventRegistration(driverOtherEventRegistration);
                        }
                    }

                    // Team name goes to the Driver record, while hometown and sponsors go to the
                    // DriverProfile.
                    if (_eventRegistrationsViewModel.EventRegistrationUpdateType == TorteRex.ScoringEngine.ViewModel.Enums.EventRegistrationUpdateType.Connected)
                    {
                        _driver.TeamName = value;

                        ScoringEngineGlobal.DataManager.UpdateDriver(_driver);
                    }

                    // The cloud sync entry for the selected event is created after all local
                    // saves, once per change.
                    ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Event, ScoringEngineGlobal.SelectedEvent.LID);
                }
            }
        }

        public string Hometown
        {
            get
            {
                return _eventRegistration.Hometown;
            }
            set
            {
                if (_eventRegistration.Hometown != value)
                {
                    _eventRegistration.Hometown = value;
                    NotifyPropertyChanged("Hometown"); 

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                    // Obtain the related event registrations and update the same fields as NOT all of the fields in event registration read/write to driver and driver profile!!!
                    IEnumerable<EventRegistration> driverOtherEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDDriverLID(ScoringEngineGlobal.SelectedEvent?.LID ?? 0, _driver.LID);

                    foreach (EventRegistration driverOtherEventRegistration in driverOtherEventRegistrations)
                    {
                        if (driverOtherEventRegistration.LID != _eventRegistration.LID)
                        {
                            driverOtherEventRegistration.Hometown = value;

                            ScoringEngineGlobal.DataManager.UpdateEventRegistration(driverOtherEventRegistration);
                        }
                    }

                    if (_eventRegistrationsViewModel.EventRegistrationUpdateType == TorteRex.ScoringEngine.ViewModel.Enums.EventRegistrationUpdateType.Connected)
                    {
                        // Only the profile is written here; the driver's other registrations were
                        // already updated in the loop above.
                        _driverProfile.Hometown = value;

                        ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                    }

                    ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Event, ScoringEngineGlobal.SelectedEvent.LID);
                }
            }
        }

        public string Sponsors
        {
            get
            {
                return _eventRegistration.Sponsors;
            }
            set
            {
                if (_eventRegistration.Sponsors != value)
                {
                    _eventRegistration.Sponsors = value;
                    NotifyPropertyChanged("Sponsors");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                    // Obtain the related event registrations and update the same fields as NOT all of the fields in event registration read/write to driver and driver profile!!!
                    IEnumerable<EventRegistration> driverOtherEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDDriverLID(ScoringEngineGlobal.SelectedEvent?.LID ?? 0, _driver.LID);

                    foreach (EventRegistration driverOtherEventRegistration in driverOtherEventRegistrations)
                    {
                        if (driverOtherEventRegistration.LID != _eventRegistration.LID)
                        {
                            driverOtherEventRegistration.Sponsors = value;

                            ScoringEngineGlobal.DataManager.UpdateEventRegistration(driverOtherEventRegistration);
                        }
                    }

                    if (_eventRegistrationsViewModel.EventRegistrationUpdateType == TorteRex.ScoringEngine.ViewModel.Enums.EventRegistrationUpdateType.Connected)
                    {
                        _driverProfile.Sponsors = value;

                        ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                    }

                    ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Event, ScoringEngineGlobal.SelectedEvent.LID);
                }
            }
        }

        public string PhoneNumber
        {
            get
            {
                return _driverProfile.PhoneNumber;
            }
        }

        /// <summary>
        /// The country lives on the driver profile, not on the registration, so a change affects
        /// every registration of this driver.
        /// </summary>
        public Country CountrySelected
        {
            get
            {
                return _countrySelected;
            }
            set
            {
                if (_countrySelected != value)
                {
                    _countrySelected = value;
                    NotifyPropertyChanged("CountrySelected");

                    // Null or an entry with ID 0 both store a null CountryID; an entry with ID 5
                    // stores 5.
                    if (value == null || value.ID == 0)
                    {
                        _driverProfile.CountryID = null;
                    }
                    else
                    {
                        _driverProfile.CountryID = value.ID;
                    }

                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(_driverProfile);
                    // The profile save is followed by a settings-change notification before the
                    // parent is told to refresh this driver's rows.
                    ScoringEngineGlobal.OnSettingsChange();

                    // Asks the parent to update the rows for this driver's LID; RefreshCountry on
                    // a row reloads the profile and reselects the country.
                    _eventRegistrationsViewModel.UpdateDriverCountry(_driver.LID);
                }
            }
        }

        public long RaceClassLID
        {
            get
            {
                return _raceClass.LID;
            }
        }

        public string RaceClassColor
        {
            get
            {
                return _raceClass.Color;
            }
        }

        public string RaceClassName
        {
            get
            {
                return _raceClass.Name;
            }
        }

        /// <summary>
        /// Manufacturer choice for this registration; the ID is stored on the registration and,
        /// when Connected, on the driver's car information for the class.
        /// </summary>
        public GlobalManufacturer SelectedGlobalManufacturer
        {
            get
            {
                return _selectedGlobalManufacturer;
            }
            set
            {
                if (_selectedGlobalManufacturer != value)
                {
                    _selectedGlobalManufacturer = value;
                    NotifyPropertyChanged("SelectedGlobalManufacturer");

                    // Null or ID 0 becomes a null GlobalManufacturerID; choosing an entry with ID
                    // 12 stores 12 in both records.
                    if (value == null || value.ID == 0)
                    {
                        _eventRegistration.GlobalManufacturerID = null;
                    }
                    else
                    {
                        _eventRegistration.GlobalManufacturerID = value.ID;
                    }

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                    // Only in Connected mode does the choice also reach the car information record
                    // passed to the constructor.
                    if (_eventRegistrationsViewModel.EventRegistrationUpdateType == TorteRex.ScoringEngine.ViewModel.Enums.EventRegistrationUpdateType.Connected)
                    {
                        // Update the associated in driver car info

                        if (value == null || value.ID == 0)
                        {
                            _driverRaceClassCarInformation.GlobalManufacturerID = null;
                        }
                        else
                        {
                            _driverRaceClassCarInformation.GlobalManufacturerID = value.ID;
                        }

                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassCarInformation(_driverRaceClassCarInformation);
                    }

                    // The settings-change notification and cloud sync run in both modes, after the
                    // saves.
                    ScoringEngineGlobal.OnSettingsChange();

                    ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Event, ScoringEngineGlobal.SelectedEvent.LID);
                }
            }
        }

        public GlobalChassisManufacturer SelectedGlobalChassisManufacturer
        {
            get
            {
                return _selectedGlobalChassisManufacturer;
            }
            set
            {
                if (_selectedGlobalChassisManufacturer != value)
                {
                    _selectedGlobalChassisManufacturer = value;
                    NotifyPropertyChanged("SelectedGlobalChassisManufacturer");

                    // Same null-or-zero rule as the manufacturer: either stores a null
                    // GlobalChassisManufacturerID.
                    if (value == null || value.ID == 0)
                    {
                        _eventRegistration.GlobalChassisManufacturerID = null;
                    }
                    else
                    {
                        _eventRegistration.GlobalChassisManufacturerID = value.ID;
                    }

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

					// In Connected mode the chassis ID is mirrored to the car information record,
					// as with the manufacturer.
					if (_eventRegistrationsViewModel.EventRegistrationUpdateType == TorteRex.ScoringEngine.ViewModel.Enums.EventRegistrationUpdateType.Connected)
                    {
                        // Update the associated in driver car info

                        if (value == null || value.ID == 0)
                        {
                            _driverRaceClassCarInformation.GlobalChassisManufacturerID = null;
                        }
                        else
                        {
                            _driverRaceClassCarInformation.GlobalChassisManufacturerID = value.ID;
                        }

                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassCarInformation(_driverRaceClassCarInformation);
                    }

                    ScoringEngineGlobal.OnSettingsChange();

                    ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Event, ScoringEngineGlobal.SelectedEvent.LID);
                }
            }
        }

        public Boolean IsPreRegistered
        {
            get
            {
                return _eventRegistration.IsPreRegistered;
            }
        }

        public Boolean IsAlternate
        {
            get
            {
                return _eventRegistration.IsAlternate;
            }
        }

        public Boolean IsRegistered
        {
            get
            {
                return _eventRegistration.IsRegistered;
            }
        }

        public DateTime? LocalRegisteredDateTime
        {
            get
            {
                return _eventRegistration.LocalRegisteredDateTime;
            }
        }

        public Boolean IsLate
        {
            get
            {
                return _eventRegistration.IsLate;
            }
        }

        /// <summary>
        /// Unlike the text fields, a paid change is saved locally only; no cloud sync entry is
        /// created and other registrations are not touched.
        /// </summary>
        public Boolean IsPaid
        {
            get
            {
                return _eventRegistration.IsPaid;
            }
            set
            {
                if (_eventRegistration.IsPaid != value)
                {
                    _eventRegistration.IsPaid = value;
                    NotifyPropertyChanged("IsPaid");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);
                }
            }
        }

        /// <summary>
        /// Null when the driver has no owned transponder for this race class.
        /// </summary>
        public long? TransponderNumber 
        { 
            get
            {
                return _driverRaceClassTransponder?.TransponderNumber;
            }
        }

        public long? TransponderRentalNumber
        {
            get
            {
                return _eventDriverRaceClassTransponderRental?.TransponderNumber;
            }
        }

        /// <summary>
        /// A rental wins over an owned transponder: with both set, the rental's color and number
        /// are shown; with neither, the result is an empty string.
        /// </summary>
        public string TransponderDisplay
        {
            get
            {
                if (_eventDriverRaceClassTransponderRental != null)
                {
                    return DisplayHelper.TransponderRentalDisplay(_eventDriverRaceClassTransponderRental.Color, _eventDriverRaceClassTransponderRental.Number);
                }
                else if (_driverRaceClassTransponder != null)
                {
                    return DisplayHelper.DriverTransponderDisplay(_driverRaceClassTransponder.TransponderNumber, _driverRaceClassTransponder.CarID);
                }

                return string.Empty;
            }
        } 

        public long? GPSTransponderNumber
        {
            get
            {
                return _driverRaceClassGPSTransponder?.TransponderNumber;
            }
        }

        public long? GPSTransponderRentalNumber
        {
            get
            {
                return _eventDriverRaceClassGPSTransponderRental?.TransponderNumber;
            }
        }

        /// <summary>
        /// Same precedence as TransponderDisplay, using the GPS rental and the GPS transponder.
        /// </summary>
        public string GPSTransponderDisplay
        {
            get
            {
                if (_eventDriverRaceClassGPSTransponderRental != null)
                {
                    return DisplayHelper.TransponderRentalDisplay(_eventDriverRaceClassGPSTransponderRental.Color, _eventDriverRaceClassGPSTransponderRental.Number);
                }
                else if (_driverRaceClassGPSTransponder != null)
                {
                    return DisplayHelper.DriverTransponderDisplay(_driverRaceClassGPSTransponder.TransponderNumber, _driverRaceClassGPSTransponder.CarID);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Saved on change without cloud sync, like IsPaid.
        /// </summary>
        public long? PillNumber
        {
            get
            {
                return _eventRegistration.PillNumber;
            }
            set
            {
                if (_eventRegistration.PillNumber != value)
                {
                    _eventRegistration.PillNumber = value;
                    NotifyPropertyChanged("PillNumber");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);
                }
            }
        }

        /// <summary>
        /// All fields must be assigned before Initialize runs, because it reads the registration,
        /// the profile and the parent's lookup lists.
        /// </summary>
        public EventRegistrationViewModel(EventRegistrationsViewModel eventRegistrationsViewModel, EventRegistration eventRegistration, Driver driver, DriverProfile driverProfile, RaceClass raceClass, DriverRaceClassCarInformation driverRaceClassCarInformation, DriverRaceClassTransponder driverRaceClassTransponder, EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental, DriverRaceClassTransponder driverRaceClassGPSTransponder, EventDriverRaceClassTransponderRental eventDriverRaceClassGPSTransponderRental)
        {
            _eventRegistrationsViewModel = eventRegistrationsViewModel;
            _eventRegistration = eventRegistration;
            _driver = driver;
            _driverProfile = driverProfile;
            _raceClass = raceClass;
            _driverRaceClassCarInformation = driverRaceClassCarInformation;
            _driverRaceClassTransponder = driverRaceClassTransponder;
            _eventDriverRaceClassTransponderRental = eventDriverRaceClassTransponderRental;
            _driverRaceClassGPSTransponder = driverRaceClassGPSTransponder;
            _eventDriverRaceClassGPSTransponderRental = eventDriverRaceClassGPSTransponderRental;

            Initialize();
        }

        /// <summary>
        /// Called after another row of the same driver changes the country, so this row shows the
        /// stored value.
        /// </summary>
        public void RefreshCountry()
        {
            // The profile is reloaded from storage by the driver's LID, so a country change saved
            // through another row of the same driver shows up here.
            _driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(_driver.LID);

            LoadCountrySelected();
        }

        /// <summary>
        /// Sets paid and notifies even when it is already true, unlike the IsPaid setter, which
        /// skips unchanged values.
        /// </summary>
        public void MarkIsPaid()
        {
            _eventRegistration.IsPaid = true;
            NotifyPropertyChanged("IsPaid");

            ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);
        }

        /// <summary>
        /// Only the flag is cleared and saved; this object stays in whatever list holds it.
        /// </summary>
        public void RemoveEventRegistration()
        {
            // This needs to remain false to "undo" the pre-regsitration that was expected to be imported from calnevo, in the case of a disconnect it is expected to be started over!
            _eventRegistration.IsRegistered = false;

            ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);
        }

        /// <summary>
        /// Writes the backing fields directly instead of going through the setters, so construction
        /// causes no saves, settings notifications or cloud syncs.
        /// </summary>
        private void Initialize()
        {
            LoadCountrySelected();

            // Global Manufacturer

            GlobalManufacturer globalManufacturer = _eventRegistrationsViewModel.GlobalManufacturers.Where(x => x.ID == _eventRegistration.GlobalManufacturerID).FirstOrDefault();

            if (globalManufacturer == null)
            {
                _selectedGlobalManufacturer = _eventRegistrationsViewModel.GlobalManufacturers[0];
            }
            else
            {
                _selectedGlobalManufacturer = globalManufacturer;
            }

            // Global Chassis Manufacturer

            GlobalChassisManufacturer globalChassisManufacturer = _eventRegistrationsViewModel.GlobalChassisManufacturers.Where(x => x.ID == _eventRegistration.GlobalChassisManufacturerID).FirstOrDefault();

            if (globalChassisManufacturer == null)
            {
                _selectedGlobalChassisManufacturer = _eventRegistrationsViewModel.GlobalChassisManufacturers[0];
            }
            else
            {
                _selectedGlobalChassisManufacturer = globalChassisManufacturer;
            }

            // Permenant Number / Sort Helper

            _sortPermanentNumber = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(_eventRegistration.PermanentNumber);
        }

        /// <summary>
        /// Shared by Initialize and RefreshCountry; it maps the profile's CountryID to an entry of
        /// the parent's Countries.
        /// </summary>
        private void LoadCountrySelected()
        {
            Country country = _eventRegistrationsViewModel.Countries.Where(x => x.ID == _driverProfile.CountryID).FirstOrDefault();

            // When no country matches the profile's CountryID, the first entry is used, so
            // Countries must not be empty.
            if (country == null)
            {
                _countrySelected = _eventRegistrationsViewModel.Countries[0];
            }
            else
            {
                _countrySelected = country;
            }

            // Notification is raised by hand because the backing field is set directly rather than
            // through the CountrySelected setter.
            NotifyPropertyChanged("CountrySelected");
        }
    }
}
