/*
 * Presents one event registration's editable details (numbers, colours, team, skill flags, car
 * manufacturers) as bindable properties for a driver screen. Nearly every property reads and
 * writes straight through to the wrapped EventRegistration. A setter acts only when the value
 * changes: it raises PropertyChanged, passes the registration to
 * ScoringEngineGlobal.DataManager.UpdateEventRegistration and, for many fields, sets change flags
 * on the owning driver view model. The manufacturer and chassis manufacturer choices are held here
 * as list entries and mapped to nullable IDs on the registration. The constructor fills these
 * choices from the parent classes view model through LoadManufacturers, which sets the fields
 * directly so that loading saves nothing and sets no change flags.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.Logging;

namespace TorteRex.ScoringEngine.ViewModel.ViewModels.Driver
{
    public class DriverClassesEventInformationViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Member declarations

        /// <summary>
        /// Owning driver view model: setters raise its IsRegistrationListChanged and
        /// IsDriverInformationChanged flags and, for the permanent number, ask it to refresh the
        /// selected search result.
        /// </summary>
        DriverViewModel _driverViewModel;
        /// <summary>
        /// Source of the manufacturer and chassis manufacturer lists that LoadManufacturers copies;
        /// it must be non-null when the constructor runs.
        /// </summary>
        DriverClassesViewModel _driverClassesViewModel;

        /// <summary>
        /// Registration record behind nearly every property; each setter mutates this same instance
        /// before handing it to the data manager, so the object passed to the constructor sees each
        /// edit at once.
        /// </summary>
        EventRegistration _eventRegistration;

        /// <summary>
        /// Holds the same list instance the classes view model exposes, not a copy; the selection
        /// below is one of its entries, shown alongside the ID stored on the registration.
        /// </summary>
        List<GlobalManufacturer> _globalManufacturers;
        GlobalManufacturer? _selectedGlobalManufacturer;

        /// <summary>
        /// Same pattern as the manufacturer pair above, for chassis manufacturers and
        /// GlobalChassisManufacturerID.
        /// </summary>
        List<GlobalChassisManufacturer> _globalChassisManufacturers;
        GlobalChassisManufacturer? _selectedGlobalChassisManufacturer;

        #endregion Member declarations

        #region Properties

        /// <summary>
        /// A change is saved through UpdateEventRegistration but, like the region, frame, tire and
        /// additional info fields, raises no flags on the driver view model.
        /// </summary>
        public DateTime? LocalRegisteredDateTime
        {
            get
            {
                return _eventRegistration.LocalRegisteredDateTime;
            }
            set
            {
                // The inequality check makes writing back the current value a no-op, so a binding
                // that re-sends an unchanged value triggers neither a notification nor a save.
                if (_eventRegistration.LocalRegisteredDateTime != value)
                {
                    _eventRegistration.LocalRegisteredDateTime = value;

                    // The string passed here must match the property name exactly, or bound
                    // controls will not refresh.
                    NotifyPropertyChanged("LocalRegisteredDateTime");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);
                }
            }
        }

        /// <summary>
        /// Computed on every read from the currently selected event, and false when no event is
        /// selected; this class never raises a notification for it, so a binding only sees a new
        /// value when it re-reads.
        /// </summary>
        public bool IsNumberColumnVisible => ScoringEngineGlobal.SelectedEvent?.IsUsingRegistrationNumbers ?? false;

        public string RegistrationNumber
        {
            get
            {
                return _eventRegistration.RegistrationNumber;
            }
            set
            {
                // String comparison is by value, so retyping identical text does not save again.
                if (_eventRegistration.RegistrationNumber != value)
                {
                    _eventRegistration.RegistrationNumber = value;

                    NotifyPropertyChanged("RegistrationNumber");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);
                }

            }
        }

        public Region? Region
        {
            get
            {
                return _eventRegistration.Region;
            }
            set
            {
                if (_eventRegistration.Region != value)
                {
                    _eventRegistration.Region = value;

                    NotifyPropertyChanged("Region");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                }

            }
        }
        public string FrameNumber
        {
            get
            {
                return _eventRegistration.FrameNumber;
            }
            set
            {
                if (_eventRegistration.FrameNumber != value)
                {
                    _eventRegistration.FrameNumber = value;

                    NotifyPropertyChanged("FrameNumber");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);
                }


            }
        }
        public string TireNumber
        {
            get
            {
                return _eventRegistration.TireNumber;
            }
            set
            {
                if (_eventRegistration.TireNumber != value)
                {
                    _eventRegistration.TireNumber = value;

                    NotifyPropertyChanged("TireNumber");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                }
            }
        }
        public string AdditionalInfo
        {
            get
            {
                return _eventRegistration.AdditionalInfo;
            }
            set
            {
                if (_eventRegistration.AdditionalInfo != value)
                {
                    _eventRegistration.AdditionalInfo = value;

                    NotifyPropertyChanged("AdditionalInfo");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                }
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
                if (_eventRegistration.TeamName != value)
                {
                    _eventRegistration.TeamName = value;

                    NotifyPropertyChanged("TeamName");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                    // Team name, hometown and sponsors mark only the registration list as changed,
                    // whereas colours, manufacturers and model details also mark the driver
                    // information.
                    _driverViewModel.IsRegistrationListChanged = true;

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

                    _driverViewModel.IsRegistrationListChanged = true;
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

                    _driverViewModel.IsRegistrationListChanged = true;

                }

            }
        }
        public FENNELIXSkillLevel? FENNELIXSkillLevel
        {
            get
            {
                return _eventRegistration.FENNELIXSkillLevel;
            }
            set
            {
                if (_eventRegistration.FENNELIXSkillLevel != value)
                {
                    _eventRegistration.FENNELIXSkillLevel = value;

                    NotifyPropertyChanged("FENNELIXSkillLevel");

                    // The skill level and the three boolean flags that follow are saved without
                    // touching any flag on the driver view model.
                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                }
            }
        }
        public bool FENNELIXIsYoungJunior
        {
            get
            {
                return _eventRegistration.FENNELIXIsYoungJunior;
            }
            set
            {
                if (_eventRegistration.FENNELIXIsYoungJunior != value)
                {
                    _eventRegistration.FENNELIXIsYoungJunior = value;

                    NotifyPropertyChanged("FENNELIXIsYoungJunior");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                }

            }
        }
        public bool FENNELIXIsJunior
        {
            get
            {
                return _eventRegistration.FENNELIXIsJunior;
            }
            set
            {
                if (_eventRegistration.FENNELIXIsJunior != value)
                {
                    _eventRegistration.FENNELIXIsJunior = value;

                    NotifyPropertyChanged("FENNELIXIsJunior");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                }

            }
        }
        public bool FENNELIXIsMasters
        {
            get
            {
                return _eventRegistration.FENNELIXIsMasters;
            }
            set
            {
                if (_eventRegistration.FENNELIXIsMasters != value)
                {
                    _eventRegistration.FENNELIXIsMasters = value;

                    NotifyPropertyChanged("FENNELIXIsMasters");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                }

            }
        }
        public string PermanentNumber
        {
            get
            {
                return _eventRegistration.PermanentNumber;
            }
            set
            {
                if (_eventRegistration.PermanentNumber != value)
                {
                    _eventRegistration.PermanentNumber = value;

                    NotifyPropertyChanged("PermanentNumber");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                    // The permanent number has the widest effect of any field: save, both change
                    // flags, queued race results, then a refresh of the selected search result, in
                    // that order.
                    _driverViewModel.IsRegistrationListChanged = true;

                    _driverViewModel.IsDriverInformationChanged = true;

                    // Runs after UpdateEventRegistration, so the race results for this
                    // registration's LID are queued only once the new number has been handed to
                    // the data manager.
                    CloudHelper.QueueAllRaceResultsByEventRegistrationLID(ScoringEngineGlobal.DataManager, _eventRegistration.LID);

                    _driverViewModel.RefreshSelectedDriverSearchResultViewModelDriverRaceClassCarInformation();
                }
            }
        }
        public string PrimaryColor
        {
            get
            {
                return _eventRegistration.PrimaryColor;
            }
            set
            {
                if (_eventRegistration.PrimaryColor != value)
                {
                    _eventRegistration.PrimaryColor = value;

                    NotifyPropertyChanged("PrimaryColor");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                    _driverViewModel.IsRegistrationListChanged = true;

                    _driverViewModel.IsDriverInformationChanged = true;
                }
            }
        }
        public string SecondaryColor
        {
            get
            {
                return _eventRegistration.SecondaryColor;
            }
            set
            {
                if (_eventRegistration.SecondaryColor != value)
                {
                    _eventRegistration.SecondaryColor = value;

                    NotifyPropertyChanged("SecondaryColor");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                    _driverViewModel.IsRegistrationListChanged = true;

                    _driverViewModel.IsDriverInformationChanged = true;

                }
            }
        }
        public List<GlobalManufacturer> GlobalManufacturers
        {
            get
            {
                return _globalManufacturers;
            }
            set
            {
                // List references are compared, not contents, so assigning the same instance again
                // raises nothing; the setter never saves, because the lists are not part of the
                // registration.
                if (_globalManufacturers != value)
                {
                    _globalManufacturers = value;
                    NotifyPropertyChanged("GlobalManufacturers");
                }
            }
        }
        public GlobalManufacturer? SelectedGlobalManufacturer
        {
            get
            {
                return _selectedGlobalManufacturer;
            }
            set
            {
                // Only a different selection proceeds; LoadManufacturers bypasses this setter by
                // writing the field, which keeps loading from saving or raising change flags.
                if (_selectedGlobalManufacturer != value)
                {
                    _selectedGlobalManufacturer = value;
                    NotifyPropertyChanged("SelectedGlobalManufacturer");


                    // Both a null selection and an entry whose ID is 0 clear the stored ID. For
                    // example, choosing an entry with ID 7 stores 7, while choosing one with ID 0
                    // stores null.
                    if (value == null || value.ID == 0)
                    {
                        _eventRegistration.GlobalManufacturerID = null;
                    }
                    else
                    {
                        _eventRegistration.GlobalManufacturerID = value.ID;
                    }

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                    // Unlike the plain text fields, a manufacturer change also calls
                    // ScoringEngineGlobal.OnSettingsChange, after the save.
                    ScoringEngineGlobal.OnSettingsChange();

                    _driverViewModel.IsRegistrationListChanged = true;

                    _driverViewModel.IsDriverInformationChanged = true;
                }


            }
        }
        public List<GlobalChassisManufacturer> GlobalChassisManufacturers
        {
            get
            {
                return _globalChassisManufacturers;
            }
            set
            {
                if (_globalChassisManufacturers != value)
                {
                    _globalChassisManufacturers = value;
                    NotifyPropertyChanged("GlobalChassisManufacturers");
                }
            }
        }
        public GlobalChassisManufacturer? SelectedGlobalChassisManufacturer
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


                    // Same mapping as for manufacturers: null or ID 0 clears
                    // GlobalChassisManufacturerID, and any other ID is stored as is.
                    if (value == null || value.ID == 0)
                    {
                        _eventRegistration.GlobalChassisManufacturerID = null;
                    }
                    else
                    {
                        _eventRegistration.GlobalChassisManufacturerID = value.ID;
                    }

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                    ScoringEngineGlobal.OnSettingsChange();

                    _driverViewModel.IsRegistrationListChanged = true;

                    _driverViewModel.IsDriverInformationChanged = true;
                }


            }
        }

        public string ModelName
        {
            get
            {
                return _eventRegistration.ModelName;
            }
            set
            {
                if (_eventRegistration.ModelName != value)
                {
                    _eventRegistration.ModelName = value;

                    NotifyPropertyChanged("ModelName");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                    // Model name and year mark both the registration list and the driver
                    // information as changed.
                    _driverViewModel.IsRegistrationListChanged = true;

                    _driverViewModel.IsDriverInformationChanged = true;

                }
            }
        }
        public long? ModelYear
        {
            get
            {
                return _eventRegistration.ModelYear;
            }
            set
            {
                if (_eventRegistration.ModelYear != value)
                {
                    // A null year clears the stored value, and this too counts as a change that is
                    // saved and flagged.
                    _eventRegistration.ModelYear = value;

                    NotifyPropertyChanged("ModelYear");

                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                    _driverViewModel.IsRegistrationListChanged = true;

                    _driverViewModel.IsDriverInformationChanged = true;
                }
            }
        }

        #endregion Properties


        #region Constructors
        /// <summary>
        /// LoadManufacturers reads both the classes view model and the registration, so all fields
        /// are assigned before it is called.
        /// </summary>
        public DriverClassesEventInformationViewModel(DriverViewModel driverViewModel, DriverClassesViewModel driverClassesViewModel, EventRegistration eventRegistration)
        {
            _driverViewModel = driverViewModel;
            _driverClassesViewModel = driverClassesViewModel;

            _eventRegistration = eventRegistration;

            LoadManufacturers();
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Copies both lists from the classes view model and selects the entry whose ID matches the
        /// registration, falling back to the first entry when none does. It sets the selection
        /// fields directly and only raises notifications, so, unlike the property setters, it saves
        /// nothing, calls no OnSettingsChange and sets no change flags.
        /// </summary>
        public void LoadManufacturers()
        {
            GlobalManufacturers = _driverClassesViewModel.GlobalManufacturers;
            GlobalChassisManufacturers = _driverClassesViewModel.GlobalChassisManufacturers;

            // When no entry's ID equals the registration's ID, FirstOrDefault yields null and the
            // first entry is shown. For example, a stored ID of 12 missing from the list shows
            // entry 0 while the registration still holds 12, because nothing is written back here.
            GlobalManufacturer? matchingGlobalManufacturer = _globalManufacturers.Where(x => x.ID == _eventRegistration.GlobalManufacturerID).FirstOrDefault();

            if (matchingGlobalManufacturer == null)
            {
                // The list must hold at least one entry; an empty list makes this index throw
                // ArgumentOutOfRangeException, which during construction aborts the view model.
                _selectedGlobalManufacturer = _globalManufacturers[0];
                NotifyPropertyChanged("SelectedGlobalManufacturer");
            }
            else
            {
                _selectedGlobalManufacturer = matchingGlobalManufacturer;
                NotifyPropertyChanged("SelectedGlobalManufacturer");

            }


            // Chassis manufacturers follow the same match-or-first-entry rule and the same
            // requirement of a non-empty list.
            GlobalChassisManufacturer? matchingGlobalChassisManufacturer = _globalChassisManufacturers.Where(x => x.ID == _eventRegistration.GlobalChassisManufacturerID).FirstOrDefault();

            if (matchingGlobalChassisManufacturer == null)
            {
                _selectedGlobalChassisManufacturer = _globalChassisManufacturers[0];
                NotifyPropertyChanged("SelectedGlobalChassisManufacturer");
            }
            else
            {
                _selectedGlobalChassisManufacturer = matchingGlobalChassisManufacturer;
                NotifyPropertyChanged("SelectedGlobalChassisManufacturer");
            }
        }

        #endregion Methods

        #region IDataErrorInfo Members
        /// <summary>
        /// Always empty, so bindings never receive an error for the object as a whole.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Bindings that validate query this indexer once per property name; it forwards every name
        /// to ValidateProperty.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }
        #endregion IDataErrorInfo Members
        #region Validation
        /// <summary>
        /// Returns an empty string for every property name, which IDataErrorInfo treats as valid,
        /// so no field is ever marked in error.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }
        #endregion Validation

    }
}
