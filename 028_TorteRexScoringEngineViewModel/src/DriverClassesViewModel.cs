/*
 * Drives the race-class panel for the driver selected on a parent DriverViewModel. It builds one
 * DriverClassRegistrationViewModel row per race class, keeps totals across those rows, and loads
 * car details, transponders and transponder rentals for the selected row. The constructor runs
 * Initialize and then Load. Selecting a row runs LoadDriverClassSettings, which fills
 * _driverRaceClassCarInformation and the transponder collections and then calls
 * LoadEventInformation. Edits to car details and transponders are written at once through
 * ScoringEngineGlobal.DataManager, copied into the DriverClassesEventInformationViewModel when one
 * exists, and reported to the parent through its change flags and refresh methods. Which rows
 * appear depends on ScoringEngineGlobal.SelectedEvent and ShowRaceClassesFilter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Driver;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class DriverClassesViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Properties

        /// <summary>
        /// Parent view model. It supplies SelectedDriver and the filtered search results, and it
        /// receives IsDriverInformationChanged, IsRegistrationListChanged and the refresh calls
        /// made after edits.
        /// </summary>
        private DriverViewModel _driverViewModel;
        private DriverClassesEventInformationViewModel _driverClassesEventInformationViewModel;

        /// <summary>
        /// _raceClasses is the list shown when event rows do not apply. _raceClassesInEvent is used
        /// when an event is selected and the filter is 1. Both are stored by reference as passed to
        /// the constructor.
        /// </summary>
        private List<RaceClass> _raceClasses;
        private List<RaceClass> _raceClassesInEvent;

        private int _showRaceClassesFilter;
        /// <summary>
        /// Row filter. With an event selected, 1 lists only the event's classes with registration
        /// counts. Any other value, or no event, lists _raceClasses. A changed value rebuilds the
        /// rows at once through LoadRaceClasses. Setting the value it already holds does nothing,
        /// so callers that need a rebuild call LoadRaceClasses themselves.
        /// </summary>
        public int ShowRaceClassesFilter
        {
            get { return _showRaceClassesFilter; }
            set
            {
                if (value != _showRaceClassesFilter)
                {
                    _showRaceClassesFilter = value;
                    NotifyPropertyChanged("ShowRaceClassesFilter");

                    LoadRaceClasses();
                }
            }
        }

        private bool _isInEventRaceClassFilterVisible;
        /// <summary>
        /// Load sets this true when an event is selected and false otherwise.
        /// </summary>
        public bool IsInEventRaceClassFilterVisible
        {
            get { return _isInEventRaceClassFilterVisible; }
            set
            {
                if (_isInEventRaceClassFilterVisible != value)
                {
                    _isInEventRaceClassFilterVisible = value;
                    NotifyPropertyChanged("IsInEventRaceClassFilterVisible");
                }
            }
        }

        private bool _isMembershipExpired;
        /// <summary>
        /// Filled from CalculateIfMembershipExpired each time Load runs with a driver selected.
        /// </summary>
        public bool IsMembershipExpired
        {
            get { return _isMembershipExpired; }
            set
            {
                if (_isMembershipExpired != value)
                {
                    _isMembershipExpired = value;
                    NotifyPropertyChanged("IsMembershipExpired");
                }
            }
        }

        private bool _isCalneVoPilotIDMissing;
        /// <summary>
        /// Filled from CalculateIfMissingCalneVoPilotID each time Load runs with a driver selected.
        /// </summary>
        public bool IsCalneVoPilotIDMissing
        {
            get { return _isCalneVoPilotIDMissing; }
            set
            {
                if (_isCalneVoPilotIDMissing != value)
                {
                    _isCalneVoPilotIDMissing = value;
                    NotifyPropertyChanged("IsCalneVoPilotIDMissing");
                }
            }
        }

        /// <summary>
        /// This flag and the alternate, registered, late, paid and pill-number flags below are set
        /// by Load and again by LoadRaceClasses. Pre-registered and alternate follow a
        /// RegistrationEngine sync type, and late follows a non-null online registration event ID.
        /// The remaining three are true whenever event rows are shown.
        /// </summary>
        private bool _isPreRegisteredColumnVisible;
        public bool IsPreRegisteredColumnVisible
        {
            get { return _isPreRegisteredColumnVisible; }
            set
            {
                if (_isPreRegisteredColumnVisible != value)
                {
                    _isPreRegisteredColumnVisible = value;
                    NotifyPropertyChanged("IsPreRegisteredColumnVisible");
                }
            }
        }

        private bool _isAlternateColumnVisible;
        public bool IsAlternateColumnVisible
        {
            get { return _isAlternateColumnVisible; }
            set
            {
                if (_isAlternateColumnVisible != value)
                {
                    _isAlternateColumnVisible = value;
                    NotifyPropertyChanged("IsAlternateColumnVisible");
                }
            }
        }

        private bool _isRegisteredColumnVisible;
        public bool IsRegisteredColumnVisible
        {
            get { return _isRegisteredColumnVisible; }
            set
            {
                if (_isRegisteredColumnVisible != value)
                {
                    _isRegisteredColumnVisible = value;
                    NotifyPropertyChanged("IsRegisteredColumnVisible");
                }
            }
        }

        private bool _isLateColumnVisible;
        public bool IsLateColumnVisible
        {
            get { return _isLateColumnVisible; }
            set
            {
                if (_isLateColumnVisible != value)
                {
                    _isLateColumnVisible = value;
                    NotifyPropertyChanged("IsLateColumnVisible");
                }
            }
        } 

        private bool _isPaidColumnVisible;
        public bool IsPaidColumnVisible
        {
            get { return _isPaidColumnVisible; }
            set
            {
                if (_isPaidColumnVisible != value)
                {
                    _isPaidColumnVisible = value;
                    NotifyPropertyChanged("IsPaidColumnVisible");
                }
            }
        }

        private bool _isPillNumberVisible;
        public bool IsPillNumberColumnVisible
        {
            get { return _isPillNumberVisible; }
            set
            {
                if (_isPillNumberVisible != value)
                {
                    _isPillNumberVisible = value;
                    NotifyPropertyChanged("IsPillNumberColumnVisible");
                }
            }
        }

        /// <summary>
        /// LoadRaceClasses replaces this collection instead of clearing it, so bindings get one
        /// property change for the new collection.
        /// </summary>
        private ObservableCollection<DriverClassRegistrationViewModel> _driverClassRegistrationViewModels;
        public ObservableCollection<DriverClassRegistrationViewModel> DriverClassRegistrationViewModels
        {
            get { return _driverClassRegistrationViewModels; }
            set
            {
                if (value != _driverClassRegistrationViewModels)
                {
                    _driverClassRegistrationViewModels = value;
                    NotifyPropertyChanged("DriverClassRegistrationViewModels");
                }
            }
        }
        private DriverClassRegistrationViewModel _selectedDriverClassRegistrationViewModel;
        /// <summary>
        /// This setter has no equality check. Assigning the same row again still notifies and
        /// reruns LoadDriverClassSettings, and FocusOnSelectedRaceClass depends on that to reload
        /// the current row. A null value only hides the setup area; the car details and
        /// transponders already loaded are left as they were.
        /// </summary>
        public DriverClassRegistrationViewModel SelectedDriverClassRegistrationViewModel
        {
            get { return _selectedDriverClassRegistrationViewModel; }
            set
            {
                _selectedDriverClassRegistrationViewModel = value;
                NotifyPropertyChanged("SelectedDriverClassRegistrationViewModel");

                if (value != null)
                {
                    
                    IsRaceClassSetupVisible = true;

                    LoadDriverClassSettings();
                }
                else
                {
                    
                    IsRaceClassSetupVisible = false;
                }
            }
        }

        /// <summary>
        /// This and the four totals below are sums of the per-row counts, written by
        /// RecalculateRaceClassTotals. Each setter notifies only on a real change.
        /// </summary>
        private long _preRegisteredTotal;
        public long PreRegisteredTotal
        {
            get { return _preRegisteredTotal; }
            set
            {
                if (_preRegisteredTotal != value)
                {
                    _preRegisteredTotal = value;
                    NotifyPropertyChanged("PreRegisteredTotal");
                }
            }
        }

        private long _alternateTotal;
        public long AlternateTotal
        {
            get { return _alternateTotal; }
            set
            {
                if (_alternateTotal != value)
                {
                    _alternateTotal = value;
                    NotifyPropertyChanged("AlternateTotal");
                }
            }
        }

        private long _registeredTotal;
        public long RegisteredTotal
        {
            get { return _registeredTotal; }
            set
            {
                if (_registeredTotal != value)
                {
                    _registeredTotal = value;
                    NotifyPropertyChanged("RegisteredTotal");
                }
            }
        }

        private long _lateTotal;
        public long LateTotal
        {
            get { return _lateTotal; }
            set
            {
                if (_lateTotal != value)
                {
                    _lateTotal = value;
                    NotifyPropertyChanged("LateTotal");
                }
            }
        }  
        
        private long _paidTotal;
        public long PaidTotal
        {
            get { return _paidTotal; }
            set
            {
                if (_paidTotal != value)
                {
                    _paidTotal = value;
                    NotifyPropertyChanged("PaidTotal");
                }
            }
        }

        private bool _isRaceClassSetupVisible;
        public bool IsRaceClassSetupVisible
        {
            get { return _isRaceClassSetupVisible; }
            set
            {
                if (value != _isRaceClassSetupVisible)
                {
                    _isRaceClassSetupVisible = value;
                    NotifyPropertyChanged("IsRaceClassSetupVisible");
                }
            }
        }

        private long _tabIndex;
        public long TabIndex
        {
            get { return _tabIndex; }
            set
            {
                if (_tabIndex != value)
                {
                    _tabIndex = value;
                    NotifyPropertyChanged("TabIndex");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one always notifies, so setting true while it is already
        /// true still raises the change. It is set after a class is registered from the keyboard
        /// and after a transponder is added.
        /// </summary>
        private bool _newDriverRaceClassTransponderNumberFocus;
        public bool NewDriverRaceClassTransponderNumberFocus
        {
            get { return _newDriverRaceClassTransponderNumberFocus; }
            set
            {
                _newDriverRaceClassTransponderNumberFocus = value;
                NotifyPropertyChanged("NewDriverRaceClassTransponderNumberFocus");
            }
        }

        /// <summary>
        /// Inputs for a new transponder: the type, the number as typed text, and the car ID.
        /// LoadDriverClassSettings and a successful add reset them to Race, null and 0. The number
        /// is checked through ValidateProperty before it is used.
        /// </summary>
        private TransponderType _newDriverRaceClassTransponderType;
        public TransponderType NewDriverRaceClassTransponderType
        {
            get { return _newDriverRaceClassTransponderType; }
            set
            {
                if (value != _newDriverRaceClassTransponderType)
                {
                    _newDriverRaceClassTransponderType = value;
                    NotifyPropertyChanged("NewDriverRaceClassTransponderType");
                }
            }
        }

        private string _newDriverRaceClassTransponderNumber;
        public string NewDriverRaceClassTransponderNumber
        {
            get { return _newDriverRaceClassTransponderNumber; }
            set
            {
                if (value != _newDriverRaceClassTransponderNumber)
                {
                    _newDriverRaceClassTransponderNumber = value;
                    NotifyPropertyChanged("NewDriverRaceClassTransponderNumber");
                }
            }
        }

        private long _newDriverRaceClassCarID;
        public long NewDriverRaceClassCarID
        {
            get { return _newDriverRaceClassCarID; }
            set
            {
                if (value != _newDriverRaceClassCarID)
                {
                    _newDriverRaceClassCarID = value;
                    NotifyPropertyChanged("NewDriverRaceClassCarID");
                }
            }
        }

        /// <summary>
        /// Transponders of the selected driver in the selected class. The list is reloaded from the
        /// data manager after each add, delete or primary change. After a mark-primary, exactly one
        /// transponder of that type in this list is primary.
        /// </summary>
        private ObservableCollection<DriverRaceClassTransponder> _driverRaceClassTransponders;
        public ObservableCollection<DriverRaceClassTransponder> DriverRaceClassTransponders
        {
            get { return _driverRaceClassTransponders; }
            set
            {
                if (value != _driverRaceClassTransponders)
                {
                    _driverRaceClassTransponders = value;
                    NotifyPropertyChanged("DriverRaceClassTransponders");
                }
            }
        }

        private DriverRaceClassTransponder _selectedDriverRaceClassTransponder;
        public DriverRaceClassTransponder SelectedDriverRaceClassTransponder
        {
            get { return _selectedDriverRaceClassTransponder; }
            set
            {
                if (value != _selectedDriverRaceClassTransponder)
                {
                    _selectedDriverRaceClassTransponder = value;
                    NotifyPropertyChanged("SelectedDriverRaceClassTransponder");
                }
            }
        }

        /// <summary>
        /// Computed on each read from the global event, with no backing field. It is true only when
        /// an event is selected and its rental distribution type is PreRegistration.
        /// </summary>
        public bool IsEventDriverRaceClassTransponderRentalVisible
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null)
                    return false;

                if (ScoringEngineGlobal.SelectedEvent.TransponderRentalDistributionType != TransponderRentalDistributionType.PreRegistration)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Rentals from GetTransponderRentalsInUse, loaded for each selected row only when an event
        /// is selected. The first one is preselected for SelectTransponderRentalCommand.
        /// </summary>
        private ObservableCollection<TransponderRental> _transponderRentals;
        public ObservableCollection<TransponderRental> TransponderRentals
        {
            get
            {
                return _transponderRentals;
            }
            set
            {
                if (_transponderRentals != value)
                {
                    _transponderRentals = value;
                    NotifyPropertyChanged("TransponderRentals");
                }
            }
        }

        private TransponderRental _selectedTransponderRental;
        public TransponderRental SelectedTransponderRental
        {
            get
            {
                return _selectedTransponderRental;
            }
            set
            {
                if (_selectedTransponderRental != value)
                {
                    _selectedTransponderRental = value;
                    NotifyPropertyChanged("SelectedTransponderRental");
                }
            }
        }

        /// <summary>
        /// Rental choices stored for this event, driver and class.
        /// LoadEventDriverRaceClassTransponderRentalViewModels rebuilds them from the data manager
        /// after every rental command.
        /// </summary>
        private ObservableCollection<EventDriverRaceClassTransponderRentalViewModel> _eventDriverRaceClassTransponderRentalViewModels;
        public ObservableCollection<EventDriverRaceClassTransponderRentalViewModel> EventDriverRaceClassTransponderRentalViewModels
        {
            get
            {
                return _eventDriverRaceClassTransponderRentalViewModels;
            }
            set
            {
                if (_eventDriverRaceClassTransponderRentalViewModels != value)
                {
                    _eventDriverRaceClassTransponderRentalViewModels = value;
                    NotifyPropertyChanged("EventDriverRaceClassTransponderRentalViewModels");
                }
            }
        }

        private EventDriverRaceClassTransponderRentalViewModel _selectedEventDriverRaceClassTransponderRentalViewModel;
        public EventDriverRaceClassTransponderRentalViewModel SelectedEventDriverRaceClassTransponderRentalViewModel
        {
            get
            {
                return _selectedEventDriverRaceClassTransponderRentalViewModel;
            }
            set
            {
                if (_selectedEventDriverRaceClassTransponderRentalViewModel != value)
                {
                    _selectedEventDriverRaceClassTransponderRentalViewModel = value;
                    NotifyPropertyChanged("SelectedEventDriverRaceClassTransponderRentalViewModel");
                }
            }
        }

        /// <summary>
        /// Read from the global setting on each access; this class raises no change notification
        /// for it.
        /// </summary>
        public bool IsPermanentCarNumbersAvailable
        {
            get
            {
                return ScoringEngineGlobal.IsPermanentCarNumbersAvailable;
            }
        }

        /// <summary>
        /// Car details record for the selected driver and class. Initialize sets a blank instance
        /// so the getters below have an object before any row is selected. LoadDriverClassSettings
        /// replaces it with the stored or newly created record.
        /// </summary>
        private DriverRaceClassCarInformation _driverRaceClassCarInformation;

        /// <summary>
        /// The getter returns an empty string when there is no record. The setter writes the record
        /// and saves it, copies the value into the event information view model, marks the parent's
        /// driver information as changed, and refreshes the car details in the parent's search
        /// result.
        /// </summary>
        public string PermanentNumber
        {
            get
            {
                if (_driverRaceClassCarInformation == null)
                    return string.Empty;

                return _driverRaceClassCarInformation.PermanentNumber;
            }
            set
            {
                if (_driverRaceClassCarInformation.PermanentNumber != value)
                {
                    _driverRaceClassCarInformation.PermanentNumber = value;
                    NotifyPropertyChanged("PermanentNumber");

                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassCarInformation(_driverRaceClassCarInformation);

                    if (DriverClassesEventInformationViewModel != null)
                        DriverClassesEventInformationViewModel.PermanentNumber = value;

                    _driverViewModel.IsDriverInformationChanged = true;
                    
                    _driverViewModel.RefreshSelectedDriverSearchResultViewModelDriverRaceClassCarInformation();
                }
            }
        }

        /// <summary>
        /// Defaults to black (#000000) when there is no record or no stored color; new records are
        /// created with the same string. The setter saves and copies the value like PermanentNumber
        /// but does not refresh the search result.
        /// </summary>
        public string PrimaryColor
        {
            get
            {
                if (_driverRaceClassCarInformation == null)
                    return "#000000";

                if (_driverRaceClassCarInformation.PrimaryColor == null)
                    return "#000000";

                return _driverRaceClassCarInformation.PrimaryColor;
            }
            set
            {
                if (_driverRaceClassCarInformation.PrimaryColor != value)
                {
                    _driverRaceClassCarInformation.PrimaryColor = value;
                    NotifyPropertyChanged("PrimaryColor");

                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassCarInformation(_driverRaceClassCarInformation);

                    if (DriverClassesEventInformationViewModel != null)
                        DriverClassesEventInformationViewModel.PrimaryColor = value;

                    _driverViewModel.IsDriverInformationChanged = true;
                }
            }
        }

        /// <summary>
        /// Defaults to white (#FFFFFF) when the record or the color is missing, matching the value
        /// new records get. The setter follows the same steps as PrimaryColor.
        /// </summary>
        public string SecondaryColor
        {
            get
            {
                if (_driverRaceClassCarInformation == null)
                    return "#FFFFFF";

                if (_driverRaceClassCarInformation.SecondaryColor == null)
                    return "#FFFFFF";

                return _driverRaceClassCarInformation.SecondaryColor;
            }
            set
            {
                if (_driverRaceClassCarInformation.SecondaryColor != value)
                {
                    _driverRaceClassCarInformation.SecondaryColor = value;
                    NotifyPropertyChanged("SecondaryColor");

                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassCarInformation(_driverRaceClassCarInformation);

                    if (DriverClassesEventInformationViewModel != null)
                        DriverClassesEventInformationViewModel.SecondaryColor = value;

                    _driverViewModel.IsDriverInformationChanged = true;
                }
            }
        }

        /// <summary>
        /// Choice list built once by Initialize: a placeholder with ID 0 comes first, then the
        /// active manufacturers for the software edition, ordered by name.
        /// </summary>
        private List<GlobalManufacturer> _globalManufacturers;
        public List<GlobalManufacturer> GlobalManufacturers
        {
            get
            {
                return _globalManufacturers;
            }
            set
            {
                if (_globalManufacturers != value)
                {
                    _globalManufacturers = value;
                    NotifyPropertyChanged("GlobalManufacturers");
                }
            }
        }

        private GlobalManufacturer _selectedGlobalManufacturer;
        /// <summary>
        /// Handles a user selection. A null value or ID 0 (the placeholder) stores a null
        /// manufacturer ID; any other value saves its ID. Because this setter saves,
        /// LoadDriverClassSettings sets the backing field directly instead of calling it.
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

                    if (value == null || value.ID == 0)
                    {
                        _driverRaceClassCarInformation.GlobalManufacturerID = null;
                    }
                    else
                    {
                        _driverRaceClassCarInformation.GlobalManufacturerID = value.ID;
                    }

                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassCarInformation(_driverRaceClassCarInformation);

                    if (DriverClassesEventInformationViewModel != null)
                    {
                        if (value == null || value.ID == 0)
                        {
                            DriverClassesEventInformationViewModel.SelectedGlobalManufacturer = null;
                        }
                        else
                        {
                            // The event information view model has its own list, so its selection
                            // is looked up there by ID. FirstOrDefault gives null when that list
                            // lacks the ID.
                            DriverClassesEventInformationViewModel.SelectedGlobalManufacturer =
                                DriverClassesEventInformationViewModel.GlobalManufacturers.Where(x => x.ID == value.ID).FirstOrDefault();
                        }
                    }

                    // Unlike the color setters, manufacturer changes raise the global settings
                    // change and mark the parent's registration list, not its driver information,
                    // as changed.
                    ScoringEngineGlobal.OnSettingsChange();

                    _driverViewModel.IsRegistrationListChanged = true;
                }
            }
        }

        private List<GlobalChassisManufacturer> _globalChassisManufacturers;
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

        private GlobalChassisManufacturer _selectedGlobalChassisManufacturer;
        /// <summary>
        /// Same flow as SelectedGlobalManufacturer, applied to the chassis manufacturer ID and the
        /// chassis lists.
        /// </summary>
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

                    if (value == null || value.ID == 0)
                    {
                        _driverRaceClassCarInformation.GlobalChassisManufacturerID = null;
                    }
                    else
                    {
                        _driverRaceClassCarInformation.GlobalChassisManufacturerID = value.ID;
                    }

                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassCarInformation(_driverRaceClassCarInformation);

                    if (DriverClassesEventInformationViewModel != null)
                    {
                        if (value == null || value.ID == 0)
                        {
                            DriverClassesEventInformationViewModel.SelectedGlobalChassisManufacturer = null;
                        }
                        else
                        {
                            DriverClassesEventInformationViewModel.SelectedGlobalChassisManufacturer =
                                DriverClassesEventInformationViewModel.GlobalChassisManufacturers.Where(x => x.ID == value.ID).FirstOrDefault();
                        }
                    }

                    ScoringEngineGlobal.OnSettingsChange();

                    _driverViewModel.IsRegistrationListChanged = true;
                }
            }
        }

        /// <summary>
        /// Reads the record directly and depends on Initialize or LoadDriverClassSettings having
        /// set it. The setter saves, copies the value into the event information view model, and
        /// marks the parent's registration list as changed.
        /// </summary>
        public string ModelName
        {
            get
            {
                return _driverRaceClassCarInformation.ModelName;
            }
            set
            {
                if (_driverRaceClassCarInformation.ModelName != value)
                {
                    _driverRaceClassCarInformation.ModelName = value;
                    NotifyPropertyChanged("ModelName");

                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassCarInformation(_driverRaceClassCarInformation);

                    if (DriverClassesEventInformationViewModel != null)
                        DriverClassesEventInformationViewModel.ModelName = value;

                    _driverViewModel.IsRegistrationListChanged = true;
                }
            }
        }

        /// <summary>
        /// Nullable year. Null and a number compare unequal, so clearing a year that was set still
        /// saves. It uses the same save, copy and flag steps as ModelName.
        /// </summary>
        public long? ModelYear
        {
            get
            {
                return _driverRaceClassCarInformation.ModelYear;
            }
            set
            {
                if (_driverRaceClassCarInformation.ModelYear != value)
                {
                    _driverRaceClassCarInformation.ModelYear = value;
                    NotifyPropertyChanged("ModelYear");

                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassCarInformation(_driverRaceClassCarInformation);

                    if (DriverClassesEventInformationViewModel != null)
                        DriverClassesEventInformationViewModel.ModelYear = value;

                    _driverViewModel.IsRegistrationListChanged = true;
                }
            }
        }

        private bool _isEventInformationTabVisible;
        public bool IsEventInformationTabVisible
        {
            get { return _isEventInformationTabVisible; }
            set
            {
                if (_isEventInformationTabVisible != value)
                {
                    _isEventInformationTabVisible = value;
                    NotifyPropertyChanged("IsEventInformationTabVisible");
                }
            }
        }

        /// <summary>
        /// Null whenever LoadEventInformation finds no event, a filter other than 1, or no selected
        /// row. Every car-details setter checks for null before copying a value into it.
        /// </summary>
        public DriverClassesEventInformationViewModel DriverClassesEventInformationViewModel
        {
            get { return _driverClassesEventInformationViewModel; }
            set
            {
                if (_driverClassesEventInformationViewModel != value)
                {
                    _driverClassesEventInformationViewModel = value;
                    NotifyPropertyChanged("DriverClassesEventInformationViewModel");
                }
            }
        }

        #endregion

        /// <summary>
        /// Initialize must run first, because it creates the row collection and the manufacturer
        /// lists that Load and the selection logic use.
        /// </summary>
        public DriverClassesViewModel(DriverViewModel driverViewModel, List<RaceClass> raceClasses, List<RaceClass> raceClassesInEvent)
        {
            _driverViewModel = driverViewModel;

            _raceClasses = raceClasses;
            _raceClassesInEvent = raceClassesInEvent;

            Initialize();
            Load();
        }

        /// <summary>
        /// Does nothing when no driver is selected. Otherwise it sets the panel's visibility flags
        /// from the event, recomputes the membership and pilot ID warnings, rebuilds the rows, and
        /// selects one of them.
        /// </summary>
        public void Load()
        {
            if (_driverViewModel.SelectedDriver != null)
            {
                if (ScoringEngineGlobal.SelectedEvent != null)
                {
                    IsInEventRaceClassFilterVisible = true;

                    // LoadRaceClasses sets these same values again on its matching branch, so any
                    // change here must be made there as well.
                    IsPreRegisteredColumnVisible = ScoringEngineGlobal.SelectedEvent.OnlineRegistrationSyncType == OnlineRegistrationSyncType.RegistrationEngine;
                    IsAlternateColumnVisible = ScoringEngineGlobal.SelectedEvent.OnlineRegistrationSyncType == OnlineRegistrationSyncType.RegistrationEngine;
                    IsRegisteredColumnVisible = true;
                    IsLateColumnVisible = ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID != null;
                    IsPaidColumnVisible = true;
                    IsPillNumberColumnVisible = true;

                    // Setting 1 when the filter already holds 1 does not rebuild. Setting 2 from 1
                    // rebuilds once in the setter and once more below.
                    ShowRaceClassesFilter = 1;

                    IsEventInformationTabVisible = true;
                }
                else
                {
                    IsInEventRaceClassFilterVisible = false;

                    IsPreRegisteredColumnVisible = false;
                    IsAlternateColumnVisible = false;
                    IsRegisteredColumnVisible = false;
                    IsLateColumnVisible = false;
                    IsPaidColumnVisible = false;
                    IsPillNumberColumnVisible = false;

                    ShowRaceClassesFilter = 2;

                    IsEventInformationTabVisible = false;
                }

                IsMembershipExpired = CalculateIfMembershipExpired();
                IsCalneVoPilotIDMissing = CalculateIfMissingCalneVoPilotID();

                // This explicit rebuild is what fills the rows when the filter setter above saw no
                // change and did nothing.
                LoadRaceClasses();
                FocusOnSelectedRaceClass();
            }
        }

        /// <summary>
        /// Keeps the current row if there is one; otherwise it takes the first registered row, or
        /// failing that the first row. It then asks that row to take focus. Assigning through the
        /// property reruns LoadDriverClassSettings even when the row has not changed.
        /// </summary>
        public void FocusOnSelectedRaceClass()
        {
            // With no rows, the selection and focus are left untouched.
            if (DriverClassRegistrationViewModels.Count > 0)
            {
                var driverClassRegistrationViewModel = SelectedDriverClassRegistrationViewModel;

                if (driverClassRegistrationViewModel == null)
                {
                    SelectedDriverClassRegistrationViewModel = DriverClassRegistrationViewModels.Where(x => x.IsRegistered).FirstOrDefault();

                    if (SelectedDriverClassRegistrationViewModel == null)
                        SelectedDriverClassRegistrationViewModel = DriverClassRegistrationViewModels[0];
                }
                else
                {
                    SelectedDriverClassRegistrationViewModel = driverClassRegistrationViewModel;
                }

                // After the fallbacks above the selection is non-null here, because the list has
                // at least one row.
                SelectedDriverClassRegistrationViewModel.Focus = true;
            }
        }

        /// <summary>
        /// Adds up the five per-row counters into the totals. Example: rows with 3 and 5 registered
        /// drivers give RegisteredTotal 8. LoadRaceClasses assigns no counts to rows built for the
        /// all-classes view, so their totals come from the row defaults.
        /// </summary>
        public void RecalculateRaceClassTotals()
        {
            if (_driverClassRegistrationViewModels == null)
                return;

            long preRegisteredTotal = 0;
            long alternateTotal = 0;
            long registeredTotal = 0;
            long lateTotal = 0;
            long paidTotal = 0;

            foreach (var driverClassRegistrationViewModel in _driverClassRegistrationViewModels)
            {
                preRegisteredTotal = preRegisteredTotal + driverClassRegistrationViewModel.TotalPreRegisteredDrivers;
                alternateTotal = alternateTotal + driverClassRegistrationViewModel.TotalAlternateDrivers;
                registeredTotal = registeredTotal + driverClassRegistrationViewModel.TotalRegisteredDrivers;
                lateTotal = lateTotal + driverClassRegistrationViewModel.TotalLateDrivers;
                paidTotal = paidTotal + driverClassRegistrationViewModel.TotalPaidDrivers;
            }

            PreRegisteredTotal = preRegisteredTotal;
            AlternateTotal = alternateTotal;
            RegisteredTotal = registeredTotal;
            LateTotal = lateTotal;
            PaidTotal = paidTotal;
        }

        /// <summary>
        /// Marks the selected driver's search result as in the event when any row is registered,
        /// and sets false when none is. Nothing happens if the driver is not among the filtered
        /// search results.
        /// </summary>
        public void UpdateSelectedDriverSearchResultViewModel()
        {
            bool isInEvent = false;
            foreach (var driverClassRegistrationViewModel in _driverClassRegistrationViewModels)
            {
                if (driverClassRegistrationViewModel.IsRegistered)
                {
                    isInEvent = true;
                    break;
                }
            }

            var driverSearchResultViewModel = _driverViewModel.FilteredDriverSearchResultViewModels.Where(x => x.DriverLID == _driverViewModel.SelectedDriver.LID).FirstOrDefault();

            if (driverSearchResultViewModel != null)
                driverSearchResultViewModel.IsInEvent = isInEvent;
        }

        public void RefreshEventInformation()
        {
            LoadEventInformation();
        }

        /// <summary>
        /// Sets up the state the rest of the class depends on. It runs in the constructor before
        /// Load and before any row is selected.
        /// </summary>
        private void Initialize()
        {
            // The backing field starts at 0, so this counts as a change and the setter runs
            // LoadRaceClasses at once, with whatever event and driver are current.
            ShowRaceClassesFilter = 1;

            // Leaves the row list empty, discarding any rows the filter setter above just built.
            // Load refills it only when a driver is selected.
            DriverClassRegistrationViewModels = new ObservableCollection<DriverClassRegistrationViewModel>();

            // These fields are set directly, so no change notifications are raised for the
            // starting values.
            _registeredTotal = 0;
            _paidTotal = 0;

            _isRaceClassSetupVisible = false;

            // A blank record, so the car-detail getters work before any row is selected.
            _driverRaceClassCarInformation = new DriverRaceClassCarInformation();

            _driverRaceClassTransponders = new ObservableCollection<DriverRaceClassTransponder>();

            _globalManufacturers = new List<GlobalManufacturer>();
            // The ID 0 placeholder sits at index 0. LoadDriverClassSettings falls back to it, and
            // the selection setters turn its ID into a null stored value.
            _globalManufacturers.Add(new GlobalManufacturer() { ID = 0, Name = "(None Selected)", IsActive = true });
            _globalManufacturers.AddRange(ScoringEngineGlobal.DataManager.GetGlobalManufacturersActiveBySoftwareEditionOrderByName(ScoringEngineGlobal.SoftwareEdition));

            _globalChassisManufacturers = new List<GlobalChassisManufacturer>();
            _globalChassisManufacturers.Add(new GlobalChassisManufacturer() { ID = 0, Name = "(None Selected)", IsActive = true });
            _globalChassisManufacturers.AddRange(ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturersActiveBySoftwareEditionOrderByName(ScoringEngineGlobal.SoftwareEdition));
        }

        /// <summary>
        /// Rebuilds the rows from scratch and sets column visibility to match, then recomputes the
        /// totals and the event information view model. The event branch needs an event selected
        /// and the filter at 1; anything else lists all classes without registrations.
        /// </summary>
        private void LoadRaceClasses()
        {
            DriverClassRegistrationViewModels = new ObservableCollection<DriverClassRegistrationViewModel>();

            if (ScoringEngineGlobal.SelectedEvent != null && _showRaceClassesFilter == 1)
            {
                IsPreRegisteredColumnVisible = ScoringEngineGlobal.SelectedEvent.OnlineRegistrationSyncType == OnlineRegistrationSyncType.RegistrationEngine;
                IsAlternateColumnVisible = ScoringEngineGlobal.SelectedEvent.OnlineRegistrationSyncType == OnlineRegistrationSyncType.RegistrationEngine;
                IsRegisteredColumnVisible = true;
                IsLateColumnVisible = ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID != null;
                IsPaidColumnVisible = true;
                IsPillNumberColumnVisible = true;

                IsEventInformationTabVisible = true;

                // All registrations for the event are fetched once and filtered in memory for each
                // class, both for the driver's own entry and for the class counts.
                var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(ScoringEngineGlobal.SelectedEvent.LID);

                foreach (var raceClass in _raceClassesInEvent)
                {
                    //Get Driver Registration Information
                    var eventRegistration = eventRegistrations.Where(x => x.DriverLID == _driverViewModel.SelectedDriver?.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();

                    // eventRegistration is null when the driver has no entry in this class, and
                    // the row is still built. It is also null when no driver is selected, because
                    // the ?. operator gives null and no DriverLID matches null.
                    var driverClassRegistrationViewModel = new DriverClassRegistrationViewModel(_driverViewModel, this, raceClass, eventRegistration);

                    // These counts cover every driver in the class, not only the selected one.
                    // Example: a class with two registrations, one registered and paid and one
                    // only registered, gives TotalRegisteredDrivers 2 and TotalPaidDrivers 1.
                    var driverRegistrations = eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID).ToList();
                    driverClassRegistrationViewModel.TotalPreRegisteredDrivers = driverRegistrations.Count(x => x.IsPreRegistered);
                    driverClassRegistrationViewModel.TotalAlternateDrivers = driverRegistrations.Count(x => x.IsAlternate);
                    driverClassRegistrationViewModel.TotalRegisteredDrivers = driverRegistrations.Count(x => x.IsRegistered);
                    driverClassRegistrationViewModel.TotalLateDrivers = driverRegistrations.Count(x => x.IsLate);
                    driverClassRegistrationViewModel.TotalPaidDrivers = driverRegistrations.Count(x => x.IsPaid);

                    DriverClassRegistrationViewModels.Add(driverClassRegistrationViewModel);
                }
            }
            else
            {
                IsPreRegisteredColumnVisible = false;
                IsAlternateColumnVisible = false;
                IsRegisteredColumnVisible = false;
                IsLateColumnVisible = false;
                IsPaidColumnVisible = false;
                IsPillNumberColumnVisible = false;

                IsEventInformationTabVisible = false;

                // There is no registration data on this branch, so each row gets a null
                // registration.
                foreach (var raceClass in _raceClasses)
                {
                    DriverClassRegistrationViewModels.Add(new DriverClassRegistrationViewModel(_driverViewModel, this, raceClass, null));
                }
            }

            RecalculateRaceClassTotals();

            // Uses the selected row as it stands; the rebuild above does not change it.
            LoadEventInformation();
        }

        /// <summary>
        /// Builds DriverClassesEventInformationViewModel for the selected driver, event and class.
        /// If no registration exists yet, one is created and saved. It is seeded from the driver's
        /// team name, the car details record and the driver profile, and those two records are
        /// created first when missing. So selecting a row while event rows are shown can add
        /// records.
        /// </summary>
        private void LoadEventInformation()
        {
            // If any of the three conditions fails, the tab is hidden and the sub view model is
            // dropped; the car-details setters then skip it.
            if (ScoringEngineGlobal.SelectedEvent == null || _showRaceClassesFilter != 1 || _selectedDriverClassRegistrationViewModel == null)
            {
                IsEventInformationTabVisible = false;
                DriverClassesEventInformationViewModel = null;
            }
            else
            {
                IsEventInformationTabVisible = true;

                // A fresh lookup, not the registration the row was built with.
                var eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistration(_driverViewModel.SelectedDriver.LID, ScoringEngineGlobal.SelectedEvent.LID, _selectedDriverClassRegistrationViewModel.RaceClassLID);

                if (eventRegistration == null)
                {
                    // The driver is reloaded from the data manager, and its LID is used for the
                    // profile and car records below.
                    var driver = ScoringEngineGlobal.DataManager.GetDriver(_driverViewModel.SelectedDriver.LID);

                    var driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(driver.LID);

                    // A missing profile is created with only the driver LID passed, so the
                    // Hometown and Sponsors copied below come from that new profile.
                    if (driverProfile == null)
                    {
                        driverProfile = ScoringEngineGlobal.DataManager.CreateDriverProfile(
                             driver.LID,
                             null,
                             null,
                             null,
                             null,
                             null,
                             null,
                             null,
                             null,
                             null,
                             null,
                             null,
                             null,
                             null,
                             null,
                             null,
                             null);
                    }

                    var driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformation(driver.LID, _selectedDriverClassRegistrationViewModel.RaceClassLID);

                    // Uses the same defaults as LoadDriverClassSettings: an empty permanent
                    // number, a black primary color, a white secondary color, and null for the
                    // remaining values.
                    if (driverRaceClassCarInformation == null)
                    {
                        driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation
                            (driver.LID,
                            _selectedDriverClassRegistrationViewModel.RaceClassLID,
                            string.Empty,
                            "#000000",
                            "#FFFFFF",
                            null,
                            null,
                            null,
                            null);
                    }

                    // Car details and profile values are copied into the registration when it is
                    // created. Later car-detail edits in this class are copied into the event
                    // information view model by the setters above.
                    eventRegistration = ScoringEngineGlobal.DataManager.CreateEventRegistration(
                        ScoringEngineGlobal.SelectedEvent.LID,
                        _selectedDriverClassRegistrationViewModel.RaceClassLID,
                        _driverViewModel.SelectedDriver.LID,
                        false,
                        null,
                        false,
                        false,
                        null,
                        null,
                        false,
                        false,
                        null,
                        null,
                        null,
                        null,
                        false,
                        false,
                        false,
                        null,
                        null,
                        null,
                        driver.TeamName,
                        driverRaceClassCarInformation.PermanentNumber,
                        driverRaceClassCarInformation.PrimaryColor,
                        driverRaceClassCarInformation.SecondaryColor,
                        driverRaceClassCarInformation.GlobalManufacturerID,
                        driverRaceClassCarInformation.GlobalChassisManufacturerID,
                        driverRaceClassCarInformation.ModelName,
                        driverRaceClassCarInformation.ModelYear,
                        driverProfile.Hometown,
                        driverProfile.Sponsors);
                }

                // Built on every call, replacing any previous instance. It receives the parent and
                // this view model.
                DriverClassesEventInformationViewModel = new DriverClassesEventInformationViewModel(_driverViewModel, this, eventRegistration);
            }
        }

        /// <summary>
        /// True only when all of these hold: an event is selected, it requires an active
        /// membership, a driver is selected, and that driver's membership is missing, has no
        /// expiration date, or expired before today.
        /// </summary>
        private bool CalculateIfMembershipExpired()
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
                return false;

            if (ScoringEngineGlobal.SelectedEvent.IsRequiredActiveMembership == false)
                return false;

            if (_driverViewModel.SelectedDriver == null)
                return false;

            var driverMembership = ScoringEngineGlobal.DataManager.GetDriverMembershipByDriverLID(_driverViewModel.SelectedDriver.LID);

            if (driverMembership == null)
                return true;

            if (driverMembership.ExpirationDate == null)
                return true;

            // DateTime.Today is midnight today. Example: an expiration yesterday gives true, while
            // any time today is not less than Today and gives false.
            if (driverMembership.ExpirationDate.Value < DateTime.Today)
                return true;

            return false;
        }

        /// <summary>
        /// True only when the selected event has the CalneVo race type and the selected driver has
        /// no CalneVo pilot ID. A null race type or any other type gives false.
        /// </summary>
        private bool CalculateIfMissingCalneVoPilotID()
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
                return false;

            if (ScoringEngineGlobal.SelectedEvent.CalneVoRaceType == null)
                return false;

            if (_driverViewModel.SelectedDriver == null)
                return false;

            if (ScoringEngineGlobal.SelectedEvent.CalneVoRaceType == CalneVoRaceType.CalneVo)
            {
                if (_driverViewModel.SelectedDriver.CalneVoPilotID == null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Loads everything tied to the selected row: car details, cleared transponder inputs, the
        /// driver's transponders for the class and, with an event selected, the rental choices. It
        /// then pushes the car values to the bindings and rebuilds the event information. A
        /// selected driver and row are required.
        /// </summary>
        private void LoadDriverClassSettings()
        {
            //Race Class Raced Information
            _driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformation(_driverViewModel.SelectedDriver.LID, _selectedDriverClassRegistrationViewModel.RaceClassLID);

            //Event Driver Race Class Transponder Rentals
            NewDriverRaceClassTransponderType = TransponderType.Race;
            // Cleared so that values typed for the previous class are not carried into this one.
            NewDriverRaceClassTransponderNumber = null;
            NewDriverRaceClassCarID = 0;

            //Driver Race Class Transponders
            DriverRaceClassTransponders = new ObservableCollection<DriverRaceClassTransponder>(ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLID(_driverViewModel.SelectedDriver.LID, _selectedDriverClassRegistrationViewModel.RaceClassLID));

            //Transponder Rentals
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                // Loaded only when an event is selected; without one, the rental collections keep
                // their previous contents.
                TransponderRentals = new ObservableCollection<TransponderRental>(ScoringEngineGlobal.DataManager.GetTransponderRentalsInUse());

                if (TransponderRentals.Count > 0)
                    SelectedTransponderRental = TransponderRentals[0];

                LoadEventDriverRaceClassTransponderRentalViewModels();
            }

            // Created here, after the reads above, so the car-details properties have a stored
            // record for this driver and class.
            if (_driverRaceClassCarInformation == null)
            {
                _driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation
                    (_driverViewModel.SelectedDriver.LID,
                    _selectedDriverClassRegistrationViewModel.RaceClassLID,
                    string.Empty,
                    "#000000",
                    "#FFFFFF",
                    null,
                    null,
                    null,
                    null);
            }

            // The car-detail properties have no backing fields of their own, so swapping the
            // record needs explicit notifications before the bindings reread them.
            NotifyPropertyChanged("PermanentNumber");
            NotifyPropertyChanged("PrimaryColor");
            NotifyPropertyChanged("SecondaryColor");

            // A null manufacturer ID matches no item, because comparing an ID to null gives false,
            // so the ID 0 placeholder at index 0 is chosen. The backing fields are set directly to
            // skip the setters' save and change flags.
            var globalManufacturer = _globalManufacturers.Where(x => x.ID == _driverRaceClassCarInformation.GlobalManufacturerID).FirstOrDefault();

            if (globalManufacturer == null)
            {
                _selectedGlobalManufacturer = _globalManufacturers[0];

                NotifyPropertyChanged("SelectedGlobalManufacturer");
            }
            else
            {
                _selectedGlobalManufacturer = globalManufacturer;

                NotifyPropertyChanged("SelectedGlobalManufacturer");
            }

            // Same matching and fallback for the chassis manufacturer.
            var globalChassisManufacturer = _globalChassisManufacturers.Where(x => x.ID == _driverRaceClassCarInformation.GlobalChassisManufacturerID).FirstOrDefault();

            if (globalChassisManufacturer == null)
            {
                _selectedGlobalChassisManufacturer = _globalChassisManufacturers[0];

                NotifyPropertyChanged("SelectedGlobalChassisManufacturer");
            }
            else
            {
                _selectedGlobalChassisManufacturer = globalChassisManufacturer;

                NotifyPropertyChanged("SelectedGlobalChassisManufacturer");
            }

            NotifyPropertyChanged("ModelName");
            NotifyPropertyChanged("ModelYear");

            // Rebuilds the event information for the newly selected row. As described in
            // LoadEventInformation, this can create a registration.
            LoadEventInformation();
        }

        /// <summary>
        /// Needs an event, a driver and a selected row. It replaces the collection and wraps each
        /// stored rental choice in a view model, passing null as the first constructor argument.
        /// </summary>
        private void LoadEventDriverRaceClassTransponderRentalViewModels()
        {
            EventDriverRaceClassTransponderRentalViewModels = new ObservableCollection<EventDriverRaceClassTransponderRentalViewModel>();

            var eventDriverRaceClassTransponderRentals =
                ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLIDDriverLIDRaceClassLID
                    (ScoringEngineGlobal.SelectedEvent.LID, _driverViewModel.SelectedDriver.LID, _selectedDriverClassRegistrationViewModel.RaceClassLID);

            foreach (var eventDriverRaceClassTransponderRental in eventDriverRaceClassTransponderRentals)
            {
                var eventDriverRaceClassTransponderRentalViewModel = new EventDriverRaceClassTransponderRentalViewModel(null, eventDriverRaceClassTransponderRental);
                EventDriverRaceClassTransponderRentalViewModels.Add(eventDriverRaceClassTransponderRentalViewModel);
            }
        }

        #region Commands

        /// <summary>
        /// Each command is created on first read and then cached, so its handler is attached to
        /// OnExecuting once.
        /// </summary>
        private CommandStub _keyboardSelectRaceClassCommand = null;
        public System.Windows.Input.ICommand KeyboardSelectRaceClassCommand
        {
            get
            {
                if (_keyboardSelectRaceClassCommand == null)
                {
                    _keyboardSelectRaceClassCommand = new CommandStub();
                    _keyboardSelectRaceClassCommand.OnExecuting += new CommandStub.ExecutingEventHandler(keyboardSelectRaceClassCommand_OnExecuting);
                }
                return _keyboardSelectRaceClassCommand;
            }
        }

        /// <summary>
        /// Toggles registration for the selected row from the keyboard, allowed only while the
        /// registered column is visible. Registering also moves focus to the new transponder number
        /// input.
        /// </summary>
        private void keyboardSelectRaceClassCommand_OnExecuting(object parameter)
        {
            if (SelectedDriverClassRegistrationViewModel != null && IsRegisteredColumnVisible == true)
            {
                if (SelectedDriverClassRegistrationViewModel.IsRegistered == false)
                {
                    SelectedDriverClassRegistrationViewModel.IsRegistered = true;

                    NewDriverRaceClassTransponderNumberFocus = true;
                }
                else
                {
                    SelectedDriverClassRegistrationViewModel.IsRegistered = false;
                }
            }
        }

        private CommandStub _tabCarIDCommand = null;
        public System.Windows.Input.ICommand TabCarIDCommand
        {
            get
            {
                if (_tabCarIDCommand == null)
                {
                    _tabCarIDCommand = new CommandStub();
                    _tabCarIDCommand.OnExecuting += new CommandStub.ExecutingEventHandler(tabCarIDCommand_OnExecuting);
                }
                return _tabCarIDCommand;
            }
        }

        /// <summary>
        /// Reapplies the row selection and focus, which also reloads the selected row's settings.
        /// </summary>
        private void tabCarIDCommand_OnExecuting(object parameter)
        {
            FocusOnSelectedRaceClass();
        }

        private CommandStub _copyTransponderToClipboardCommand = null;
        public System.Windows.Input.ICommand CopyTransponderToClipboardCommand
        {
            get
            {
                if (_copyTransponderToClipboardCommand == null)
                {
                    _copyTransponderToClipboardCommand = new CommandStub();
                    _copyTransponderToClipboardCommand.OnExecuting += new CommandStub.ExecutingEventHandler(copyTransponderToClipboardCommand_OnExecuting);
                }
                return _copyTransponderToClipboardCommand;
            }
        }

        /// <summary>
        /// Copies the selected transponder's number as text; does nothing when no transponder is
        /// selected.
        /// </summary>
        private void copyTransponderToClipboardCommand_OnExecuting(object parameter)
        {
            if (_selectedDriverRaceClassTransponder == null)
                return;

            ClipboardHelper.CopyToClipboard(_selectedDriverRaceClassTransponder.TransponderNumber.ToString());
        }

        #region Transponders

        private CommandStub _addTransponderCommand = null;
        public System.Windows.Input.ICommand AddTransponderCommand
        {
            get
            {
                if (_addTransponderCommand == null)
                {
                    _addTransponderCommand = new CommandStub();
                    _addTransponderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addTransponderCommand_OnExecuting);
                }
                return _addTransponderCommand;
            }
        }

        /// <summary>
        /// Adds a transponder with the chosen type, number and car ID for the selected driver and
        /// class. The steps run in order. It validates the number and rejects an exact duplicate
        /// for this driver and class. Optionally it deletes the same number held elsewhere. It
        /// clears primary on this driver's existing transponders of that type and creates the new
        /// one. Finally it updates the search results, rentals and lists.
        /// </summary>
        private void addTransponderCommand_OnExecuting(object parameter)
        {
            // On a validation error the message is shown and nothing is saved. Passing the check
            // also means the Convert.ToInt64 calls below parse the same text without failing.
            if (ValidateProperty("NewDriverRaceClassTransponderNumber") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Transponder Add", ValidateProperty("NewDriverRaceClassTransponderNumber"));
                return;
            }

            // A duplicate has the same type, number and car ID in this driver's list for the
            // class. Example: number 1234 with car ID 0 is rejected if it already exists with car
            // ID 0, but accepted with car ID 1.
            var existingDriverRaceClassTransponder = _driverRaceClassTransponders
                .Where(x => x.Type == _newDriverRaceClassTransponderType && x.TransponderNumber == Convert.ToInt64(_newDriverRaceClassTransponderNumber) && x.CarID == _newDriverRaceClassCarID)
                .FirstOrDefault();

            if (existingDriverRaceClassTransponder != null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Add Transponder", "A transponder with a duplicate Transponder Number and Car ID can not be added");
                return;
            }

            //Clear out existing if any transponders have a duplicate transponder number (different driver)
            if (ScoringEngineGlobal.IsClearDuplicateTransponderNumbersWhenAddingNew)
            {
                // The lookup takes no driver or class, so matches can be in any class of any
                // driver, apart from the exact entry rejected above.
                var duplicateTransponderNumbers = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByTypeTransponderNumberCarID(_newDriverRaceClassTransponderType, Convert.ToInt64(_newDriverRaceClassTransponderNumber), _newDriverRaceClassCarID);
                if (duplicateTransponderNumbers.Count > 0)
                {
                    // Deletion goes ahead unless the prompt setting is on and the user answers no.
                    var approved = true;

                    if (ScoringEngineGlobal.IsPromptBeforeClearingDuplicateTransponderNumbers)
                    {
                        var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(duplicateTransponderNumbers.Select(x => x.RaceClassLID).ToList());
                        var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(duplicateTransponderNumbers.Select(x => x.DriverLID).ToList());

                        // Lists each match as the driver name followed by the class name. Matches
                        // whose class or driver cannot be found are left out of the message but
                        // stay in the set deleted below.
                        var message = string.Format("The following {0} have duplicate transponder numbers that will be deleted:", DisplayHelper.DriverDisplay(false, true, false)) + Environment.NewLine + Environment.NewLine;

                        foreach (var duplicateTransponderNumber in duplicateTransponderNumbers)
                        {
                            var raceClass = raceClasses.Where(x => x.LID == duplicateTransponderNumber.RaceClassLID).FirstOrDefault();

                            if (raceClass != null)
                            {
                                var driver = drivers.Where(x => x.LID == duplicateTransponderNumber.DriverLID).FirstOrDefault();

                                if (driver != null)
                                    message += string.Format("{0} ({1})", DisplayHelper.DriverNameDisplay(driver), raceClass.Name) + Environment.NewLine;
                            }
                        }

                        message += Environment.NewLine + "Are you sure you'd like to delete them?";

                        if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Duplicate Transponder Delete", message))
                            approved = false;
                    }

                    if (approved)
                    {
                        // Fetches every transponder of the new type held by the drivers with
                        // matches, so a replacement primary can be chosen for each primary that is
                        // deleted.
                        var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDListType(duplicateTransponderNumbers.Select(x => x.DriverLID).ToList(), _newDriverRaceClassTransponderType);

                        //Promote a transponder to primary if any transponders have a duplicate transponder number (different driver)
                        using (var scoringEngineDBContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                        {
                            // All primary changes share one context and are saved together before
                            // the bulk delete.
                            foreach (var duplicateTransponderNumber in duplicateTransponderNumbers)
                            {
                                if (duplicateTransponderNumber.IsPrimary == true)
                                {
                                    // The candidates are the same driver's transponders of this
                                    // type in the same class, excluding the one being deleted.
                                    var unPrimaryDriverRaceClassTransponders = driverRaceClassTransponders.Where(x => x.DriverLID == duplicateTransponderNumber.DriverLID &&
                                        x.RaceClassLID == duplicateTransponderNumber.RaceClassLID &&
                                        x.LID != duplicateTransponderNumber.LID).ToList();

                                    //Change the 1st one to primary
                                    foreach (var unPrimaryDriverRaceClassTransponder in unPrimaryDriverRaceClassTransponders)
                                    {
                                        // The first candidate becomes primary and the rest are set
                                        // non-primary. Example: candidates A, B and C leave A
                                        // primary and B and C not. IndexOf searches for the item,
                                        // which matches the loop position as long as no candidate
                                        // appears twice.
                                        if (unPrimaryDriverRaceClassTransponders.IndexOf(unPrimaryDriverRaceClassTransponder) == 0)
                                        {
                                            unPrimaryDriverRaceClassTransponder.IsPrimary = true;
                                            ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(unPrimaryDriverRaceClassTransponder, scoringEngineDBContext);
                                        }
                                        else
                                        {
                                            unPrimaryDriverRaceClassTransponder.IsPrimary = false;
                                            ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(unPrimaryDriverRaceClassTransponder, scoringEngineDBContext);
                                        }
                                    }
                                }
                            }

                            scoringEngineDBContext.SaveChanges();
                        }

                        //Remove duplicate transponder numbers
                        ScoringEngineGlobal.DataManager.BulkDeleteDriverRaceClassTransponders(duplicateTransponderNumbers);
                        // Also removes the number and car ID from the parent's search result rows,
                        // so those rows no longer show the deleted entries.
                        _driverViewModel.RemoveTransponderNumberCarIDFromDriverSearchResultViewModels(Convert.ToInt64(_newDriverRaceClassTransponderNumber), _newDriverRaceClassCarID);
                    }

                }
            }

            //Update Existing Transponders to not be primary
            using (var scoringEngineDBContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // Clears primary on this driver's current transponders of the new type in the
                // selected class before the new one is created. ToArray takes a snapshot for the
                // loop.
                foreach (var existingTransponder in DriverRaceClassTransponders.Where(x => x.Type == _newDriverRaceClassTransponderType).ToArray())
                {
                    existingTransponder.IsPrimary = false;
                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(existingTransponder, scoringEngineDBContext);
                }

                scoringEngineDBContext.SaveChanges();
            }

            // Created from the current inputs for the selected driver and class; the number text
            // is parsed again here.
            DriverRaceClassTransponder driverRaceClassTransponder = ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder
                (_driverViewModel.SelectedDriver.LID,
                _selectedDriverClassRegistrationViewModel.RaceClassLID,
                _newDriverRaceClassTransponderType,
                true,
                Convert.ToInt64(_newDriverRaceClassTransponderNumber),
                _newDriverRaceClassCarID);

            // If the driver is among the filtered results, the new transponder is added to that
            // search result in place.
            var driverSearchResultViewModel = _driverViewModel.FilteredDriverSearchResultViewModels.Where(x => x.DriverLID == _driverViewModel.SelectedDriver.LID).FirstOrDefault();

            if (driverSearchResultViewModel != null)
            {
                driverSearchResultViewModel.DriverRaceClassTransponders.Add(driverRaceClassTransponder);

                // A count of 1 for this class means the new transponder is the driver's first in
                // the class. Example: with none before the add the count is 1, so the event's
                // rental choices for this driver and class are cleared. With one already present
                // the count is 2, and the rentals are kept.
                if (driverSearchResultViewModel.DriverRaceClassTransponders.Where(x => x.RaceClassLID == _selectedDriverClassRegistrationViewModel.RaceClassLID).Count() == 1)
                {
                    if (ScoringEngineGlobal.SelectedEvent != null && _driverViewModel.SelectedDriver != null)
                    {
                        //After the 1st transponder rental added, remove all the Transponder Rentals from event that are chosen
                        EventHelper.ClearTransponderRentalsInEventForDriverRaceClass(ScoringEngineGlobal.SelectedEvent.LID, _driverViewModel.SelectedDriver.LID, _selectedDriverClassRegistrationViewModel.RaceClassLID);
                    }
                }
            }

            // Announces the new transponder through the global event before the local list is
            // reloaded.
            ScoringEngineGlobal.OnDriverRaceClassTransponderAdded(driverRaceClassTransponder);

            //After transponder is added, update collections and interface
            DriverRaceClassTransponders = new ObservableCollection<DriverRaceClassTransponder>(ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLID(_driverViewModel.SelectedDriver.LID, _selectedDriverClassRegistrationViewModel.RaceClassLID));

            // The inputs go back to their starting values and focus returns to the number input
            // for the next entry.
            NewDriverRaceClassTransponderType = TransponderType.Race;
            NewDriverRaceClassTransponderNumber = null;
            NewDriverRaceClassCarID = 0;
            NewDriverRaceClassTransponderNumberFocus = true;

            _driverViewModel.RefreshSelectedDriverSearchResultViewModelDriverRaceClassTransponders();
            ScoringEngineGlobal.OnRefreshTranspondersEventFPVFrequencies();

            _driverViewModel.ReSearchDriver();
        }

        private CommandStub _deleteTransponderCommand = null;
        public System.Windows.Input.ICommand DeleteTransponderCommand
        {
            get
            {
                if (_deleteTransponderCommand == null)
                {
                    _deleteTransponderCommand = new CommandStub();
                    _deleteTransponderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteTransponderCommand_OnExecuting);
                }
                return _deleteTransponderCommand;
            }
        }

        /// <summary>
        /// Deletes the selected transponder. If it was primary, the first remaining one of the same
        /// type becomes primary. The list is then reloaded and the frequency refresh is raised.
        /// </summary>
        private void deleteTransponderCommand_OnExecuting(object parameter)
        {
            if (_selectedDriverRaceClassTransponder == null)
                return;

            // The type and primary flag are read before the delete so the replacement step below
            // can use them.
            var wasType = _selectedDriverRaceClassTransponder.Type;

            var wasPrimary = _selectedDriverRaceClassTransponder.IsPrimary;

            ScoringEngineGlobal.DataManager.BulkDeleteDriverRaceClassTransponder(_selectedDriverRaceClassTransponder);

            var driverSearchResultViewModel = _driverViewModel.FilteredDriverSearchResultViewModels.Where(x => x.DriverLID == _driverViewModel.SelectedDriver.LID).FirstOrDefault();

            if (driverSearchResultViewModel != null)
            {
                // Matched by LID in the parent's search result, before the selected item is
                // removed from this view model's list.
                var driverRaceClassTransponder = driverSearchResultViewModel.DriverRaceClassTransponders.Where(x => x.LID == _selectedDriverRaceClassTransponder.LID).FirstOrDefault();
                if (driverRaceClassTransponder != null)
                {
                    driverSearchResultViewModel.DriverRaceClassTransponders.Remove(driverRaceClassTransponder);
                }
            }

            DriverRaceClassTransponders.Remove(_selectedDriverRaceClassTransponder);

            // Example: deleting primary Race transponder A, with Race transponders B and C left,
            // makes B primary. Deleting a non-primary leaves the others unchanged. "First" follows
            // the list order after removal.
            if (wasPrimary == true)
            {
                if (_driverRaceClassTransponders.Where(x => x.Type == wasType).ToList().Count > 0)
                {
                    var newPrimary = _driverRaceClassTransponders.Where(x => x.Type == wasType).First();

                    newPrimary.IsPrimary = true;

                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(newPrimary);
                }
            }

            // Reloaded from the data manager so the list shows the saved primary change.
            DriverRaceClassTransponders = new ObservableCollection<DriverRaceClassTransponder>(ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLID(_driverViewModel.SelectedDriver.LID, _selectedDriverClassRegistrationViewModel.RaceClassLID));

            ScoringEngineGlobal.OnRefreshTranspondersEventFPVFrequencies();

            _driverViewModel.ReSearchDriver();
        }

        private CommandStub _markTransponderPrimaryCommand = null;
        public System.Windows.Input.ICommand MarkTransponderPrimaryCommand
        {
            get
            {
                if (_markTransponderPrimaryCommand == null)
                {
                    _markTransponderPrimaryCommand = new CommandStub();
                    _markTransponderPrimaryCommand.OnExecuting += new CommandStub.ExecutingEventHandler(markTransponderPrimaryCommand_OnExecuting);
                }
                return _markTransponderPrimaryCommand;
            }
        }

        /// <summary>
        /// Makes the selected transponder the only primary of its type for this driver and class.
        /// It clears the flag on the others of that type, saving each one, then sets and saves the
        /// flag on the selection. A parent, a driver, a row and a transponder must be selected.
        /// </summary>
        private void markTransponderPrimaryCommand_OnExecuting(object parameter)
        {
            if (_driverViewModel == null)
                return;

            if (_driverViewModel.SelectedDriver == null)
                return;

            if (_selectedDriverClassRegistrationViewModel == null)
                return;

            if (_selectedDriverRaceClassTransponder == null)
                return;

            // ToList takes a snapshot before items are updated. Example: with Race transponders A
            // (primary) and B, marking B saves A as non-primary and then B as primary.
            // Transponders of other types keep their flags.
            foreach (var driverRaceClassTransponder in _driverRaceClassTransponders.Where(x => x.Type == _selectedDriverRaceClassTransponder.Type).ToList())
            {
                if (driverRaceClassTransponder.IsPrimary == true)
                {
                    driverRaceClassTransponder.IsPrimary = false;
                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponder);
                }
            }

            _selectedDriverRaceClassTransponder.IsPrimary = true;
            ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(_selectedDriverRaceClassTransponder);

            ScoringEngineGlobal.OnRefreshTranspondersEventFPVFrequencies();
            
            // Reloaded after the saves so the list shows the stored flags.
            DriverRaceClassTransponders = new ObservableCollection<DriverRaceClassTransponder>(ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLID(_driverViewModel.SelectedDriver.LID, _selectedDriverClassRegistrationViewModel.RaceClassLID));
        }

        #endregion

        #region Transponder Rental

        private CommandStub _selectTransponderRentalCommand = null;
        public System.Windows.Input.ICommand SelectTransponderRentalCommand
        {
            get
            {
                if (_selectTransponderRentalCommand == null)
                {
                    _selectTransponderRentalCommand = new CommandStub();
                    _selectTransponderRentalCommand.OnExecuting += new CommandStub.ExecutingEventHandler(selectTransponderRentalCommand_OnExecuting);
                }
                return _selectTransponderRentalCommand;
            }
        }

        /// <summary>
        /// Records the selected rental as a new choice for this event, driver and class, after
        /// clearing the in-use state of earlier choices of its type. An event, a driver and a row
        /// must be selected.
        /// </summary>
        private void selectTransponderRentalCommand_OnExecuting(object parameter)
        {
            if (_selectedTransponderRental == null)
                return;

            // A rental counts as already chosen when its type, color, number and transponder
            // number all match an existing choice. In that case an error is shown and nothing
            // changes.
            if (_eventDriverRaceClassTransponderRentalViewModels.Where(x => x.Type == _selectedTransponderRental.Type &&
                x.Color == _selectedTransponderRental.Color &&
                x.Number == _selectedTransponderRental.Number &&
                x.TransponderNumber == _selectedTransponderRental.TransponderNumber).Any())
            {
                ScoringEngineGlobal.ShowErrorMessage("Select Event Transponder Rentals Error", "The selected transponder rental is already chosen.");
                return;
            }

            // Only choices of the same type are cleared; choices of other types stay as they are.
            TransponderHelper.SetAllEventDriverRaceClassTransponderRentalsToNotBeInUse(ScoringEngineGlobal.SelectedEvent.LID, _driverViewModel.SelectedDriver.LID, _selectedDriverClassRegistrationViewModel.RaceClassLID, _selectedTransponderRental.Type);

            // The new choice is saved and announced through the global event in one expression.
            // The first flag after the transponder number is passed as true.
            ScoringEngineGlobal.OnEventDriverRaceClassTransponderRentalAdded(ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental(
                        ScoringEngineGlobal.SelectedEvent.LID,
                        _driverViewModel.SelectedDriver.LID,
                        _selectedDriverClassRegistrationViewModel.RaceClassLID,
                        _selectedTransponderRental.Type,
                        _selectedTransponderRental.Color,
                        _selectedTransponderRental.Number,
                        _selectedTransponderRental.TransponderNumber,
                        true,
                        false,
                        false,
                        null));

            ScoringEngineGlobal.OnRefreshTranspondersEventFPVFrequencies();

            // Rebuilds the choice list from the data manager instead of adding the new item by
            // hand.
            LoadEventDriverRaceClassTransponderRentalViewModels();
        }

        private CommandStub _removeEventTransponderRentalCommand = null;
        public System.Windows.Input.ICommand RemoveEventTransponderRentalCommand
        {
            get
            {
                if (_removeEventTransponderRentalCommand == null)
                {
                    _removeEventTransponderRentalCommand = new CommandStub();
                    _removeEventTransponderRentalCommand.OnExecuting += new CommandStub.ExecutingEventHandler(removeEventTransponderRentalCommand_OnExecuting);
                }
                return _removeEventTransponderRentalCommand;
            }
        }

        /// <summary>
        /// Deletes the selected rental choice. If it was in use, the first remaining choice is
        /// marked in use and saved. Example: removing in-use choice A, with B and C left, marks B
        /// in use.
        /// </summary>
        private void removeEventTransponderRentalCommand_OnExecuting(object parameter)
        {
            if (_selectedEventDriverRaceClassTransponderRentalViewModel == null)
                return;

            // Read before the delete so the replacement step can run.
            var wasInUse = _selectedEventDriverRaceClassTransponderRentalViewModel.InUse;

            ScoringEngineGlobal.DataManager.BulkDeleteEventDriverRaceClassTransponderRental(_selectedEventDriverRaceClassTransponderRentalViewModel.GetEventDriverRaceClassTransponderRental());

            EventDriverRaceClassTransponderRentalViewModels.Remove(_selectedEventDriverRaceClassTransponderRentalViewModel);

            if (wasInUse == true)
            {
                if (EventDriverRaceClassTransponderRentalViewModels.Count > 0)
                {
                    // Takes index 0 of the remaining list, with no filter on type.
                    var newInUse = EventDriverRaceClassTransponderRentalViewModels[0].GetEventDriverRaceClassTransponderRental();
                    newInUse.InUse = true;

                    ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(newInUse);
                }
            }

            ScoringEngineGlobal.OnRefreshTranspondersEventFPVFrequencies();

            LoadEventDriverRaceClassTransponderRentalViewModels();
        }

        private CommandStub _toggleEventTransponderRentalInUseCommand = null;
        public System.Windows.Input.ICommand ToggleEventTransponderRentalInUseCommand
        {
            get
            {
                if (_toggleEventTransponderRentalInUseCommand == null)
                {
                    _toggleEventTransponderRentalInUseCommand = new CommandStub();
                    _toggleEventTransponderRentalInUseCommand.OnExecuting += new CommandStub.ExecutingEventHandler(toggleEventTransponderRentalInUseCommand_OnExecuting);
                }
                return _toggleEventTransponderRentalInUseCommand;
            }
        }

        /// <summary>
        /// Toggles the selected choice. All choices of its type are set not in use first, then the
        /// selected one is set in use only if it was not in use before. Example: toggling an in-use
        /// choice leaves none of that type in use, while toggling an idle one makes it the only one
        /// in use.
        /// </summary>
        private void toggleEventTransponderRentalInUseCommand_OnExecuting(object parameter)
        {
            if (_driverViewModel == null)
                return;

            if (_driverViewModel.SelectedDriver == null)
                return;

            if (_selectedDriverClassRegistrationViewModel == null)
                return;

            if (_selectedEventDriverRaceClassTransponderRentalViewModel == null)
                return;

            // Captured before the reset below changes the stored state.
            var wasInUse = _selectedEventDriverRaceClassTransponderRentalViewModel.InUse;

            TransponderHelper.SetAllEventDriverRaceClassTransponderRentalsToNotBeInUse(ScoringEngineGlobal.SelectedEvent.LID, _driverViewModel.SelectedDriver.LID, _selectedDriverClassRegistrationViewModel.RaceClassLID, _selectedEventDriverRaceClassTransponderRentalViewModel.Type);

            if (!wasInUse)
            {
                // Set on the view model; the reload below then rebuilds the list from the data
                // manager.
                _selectedEventDriverRaceClassTransponderRentalViewModel.InUse = true;
            }

            ScoringEngineGlobal.OnRefreshTranspondersEventFPVFrequencies();

            LoadEventDriverRaceClassTransponderRentalViewModels();
        } 

        #endregion

        #endregion

        #region Error Handling

        /// <summary>
        /// No object-level error is ever reported; all validation goes through the indexer.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Per-property validation for IDataErrorInfo, delegated to ValidateProperty.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Returns an empty string for a valid value and for every property other than the
        /// transponder number. The add command also calls this directly.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string validationMessage = string.Empty;

            if (propertyName == "NewDriverRaceClassTransponderNumber")
            {
                long transponderNumber;
                // Any text that long.TryParse rejects produces the message. Example: "1234"
                // passes, while null, an empty string, "12a" or a value beyond the long range
                // fail.
                if (!long.TryParse(_newDriverRaceClassTransponderNumber, out transponderNumber))
                    validationMessage = "The transponder number must be a number";
            }

            return validationMessage;
        }

        #endregion
    }
}
