/*
 * Backs a registrations screen for the selected event: it loads each registration with its driver,
 * class, car and transponder data into row view models, builds per-class entry summaries and
 * event-wide totals, and exposes commands for reports, SMS announcements, payment, clipboard,
 * navigation and removal. The constructor fills the country and manufacturer lookup lists once,
 * and Load rebuilds everything else. Load must set EventRegistrations before building the
 * summaries, because the no-transponder totals are counted from those rows. Removing a
 * registration calls Load again, so rows, summaries, totals and most report options go back to
 * their loaded state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using TorteRex.Cloud.Objects.Methods.NotificationSendSMS;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
	/// <summary>
	/// Validation through IDataErrorInfo is present, but it reports no errors for any property.
	/// </summary>
	public class EventRegistrationsViewModel : ViewModelBase, IDataErrorInfo
	{
		#region Member.
		/// <summary>
		/// Owning event view model; the two verification report commands read its selected event's
		/// registration-number and permanent-number flags.
		/// </summary>
		private EventViewModel _eventViewModel;

		/// <summary>
		/// Options for the verifications-by-name report. Load resets the name order, sort and
		/// detail column each time, but the alternates and paid-column flags keep their values
		/// across reloads.
		/// </summary>
		private NameDisplayOrder _eventRegistrationsByNameNameDisplayOrder;
		private EventRegistrationSortType _eventRegistrationsByNameEventRegistrationSortType;
		private EventRegistrationDetailColumnType _eventRegistrationsByNameEventRegistrationDetailColumnType;
		private bool _eventRegistrationsByNameIsAlternatesVisible;
		private bool _eventRegistrationsByNameIsPaidColumnVisible;

		/// <summary>
		/// Options for the verifications-by-class report, kept separate from the by-name set so
		/// each report has its own settings. Load resets them the same way it resets the by-name
		/// set.
		/// </summary>
		private NameDisplayOrder _eventRegistrationsByClassNameDisplayOrder;
		private EventRegistrationSortType _eventRegistrationsByClassEventRegistrationSortType;
		private EventRegistrationDetailColumnType _eventRegistrationsByClassEventRegistrationDetailColumnType;
		private bool _eventRegistrationsByClassIsAlternatesVisible;
		private bool _eventRegistrationsByClassIsPaidColumnVisible;

		/// <summary>
		/// Text of the next SMS announcement; it is cleared only after a send that succeeds.
		/// </summary>
		private string _sendSMSAnnouncementMessage;

		private bool _isPermanentNumberColumnVisible;
		private bool _isPreRegisteredColumnVisible;
		private bool _isAlternateColumnVisible;
		private bool _isLateColumnVisible;
		private EventRegistrationUpdateType _eventRegistrationUpdateType;
		private ObservableCollection<Country> _countries;
		private ObservableCollection<GlobalChassisManufacturer> _globalChassisManufacturers;
		private ObservableCollection<GlobalManufacturer> _globalManufacturers;
		private ObservableCollection<EventRegistrationViewModel> _eventRegistrations;
		private EventRegistrationViewModel _selectedEventRegistration;
		private ObservableCollection<EventRegistrationsEntrySummaryViewModel> _eventRegistrationsEntrySummaryViewModels;
		private EventRegistrationsEntrySummaryViewModel _selectedEventRegistrationsEntrySummaryViewModel;

		/// <summary>
		/// Event-wide totals, recomputed by CreateEventRegistrationsEntrySummaryViewModels on every
		/// Load.
		/// </summary>
		private long _totalEntriesRegistered;
		private long _totalEntriesPreRegistered;
		private long _totalUniqueDriversRegistered;
		private long _totalUniqueDriversPreRegistered;
		private bool _isTotalNoTransponderCountVisible;
		private long _totalNoTransponderCount;
		private bool _isTotalNoGPSTransponderCountVisible;
		private long _totalNoGPSTransponderCount;

		/// <summary>
		/// Command objects, each created on first read of its property so its handler is attached
		/// only once.
		/// </summary>
		private CommandStub _viewEventVerificationsByNameCommand;
		private CommandStub _viewEventVerificationsByClassCommand;
		private CommandStub _viewClassListingsCommand;
		private CommandStub _sendSMSAnnouncementCommand;
		private CommandStub _markEventRegistrationIsPaidCommand;
		private CommandStub _copyTransponderToClipboardCommand;
		private CommandStub _editTranspondersCommand;
		private CommandStub _editNumberColorsManufacturerCommand;
		private CommandStub _removeEventRegistrationCommand;
		#endregion

		#region Properties.
		public NameDisplayOrder EventRegistrationsByNameNameDisplayOrder
		{
			get { return _eventRegistrationsByNameNameDisplayOrder; }
			set { if (_eventRegistrationsByNameNameDisplayOrder != value) { _eventRegistrationsByNameNameDisplayOrder = value; NotifyPropertyChanged("EventRegistrationsByNameNameDisplayOrder"); } }
		}
		public EventRegistrationSortType EventRegistrationsByNameEventRegistrationSortType
		{
			get { return _eventRegistrationsByNameEventRegistrationSortType; }
			set { if (_eventRegistrationsByNameEventRegistrationSortType != value) { _eventRegistrationsByNameEventRegistrationSortType = value; NotifyPropertyChanged("EventRegistrationsByNameEventRegistrationSortType"); } }
		}
		public EventRegistrationDetailColumnType EventRegistrationsByNameEventRegistrationDetailColumnType
		{
			get { return _eventRegistrationsByNameEventRegistrationDetailColumnType; }
			set { if (_eventRegistrationsByNameEventRegistrationDetailColumnType != value) { _eventRegistrationsByNameEventRegistrationDetailColumnType = value; NotifyPropertyChanged("EventRegistrationsByNameEventRegistrationDetailColumnType"); } }
		}
		public bool EventRegistrationsByNameIsAlternatesVisible
		{
			get { return _eventRegistrationsByNameIsAlternatesVisible; }
			set { if (_eventRegistrationsByNameIsAlternatesVisible != value) { _eventRegistrationsByNameIsAlternatesVisible = value; NotifyPropertyChanged("EventRegistrationsByNameIsAlternatesVisible"); } }
		}
		public bool EventRegistrationsByNameIsPaidColumnVisible
		{
			get { return _eventRegistrationsByNameIsPaidColumnVisible; }
			set { if (_eventRegistrationsByNameIsPaidColumnVisible != value) { _eventRegistrationsByNameIsPaidColumnVisible = value; NotifyPropertyChanged("EventRegistrationsByNameIsPaidColumnVisible"); } }
		}

		public NameDisplayOrder EventRegistrationsByClassNameDisplayOrder
		{
			get { return _eventRegistrationsByClassNameDisplayOrder; }
			set { if (_eventRegistrationsByClassNameDisplayOrder != value) { _eventRegistrationsByClassNameDisplayOrder = value; NotifyPropertyChanged("EventRegistrationsByClassNameDisplayOrder"); } }
		}
		public EventRegistrationSortType EventRegistrationsByClassEventRegistrationSortType
		{
			get { return _eventRegistrationsByClassEventRegistrationSortType; }
			set { if (_eventRegistrationsByClassEventRegistrationSortType != value) { _eventRegistrationsByClassEventRegistrationSortType = value; NotifyPropertyChanged("EventRegistrationsByClassEventRegistrationSortType"); } }
		}
		public EventRegistrationDetailColumnType EventRegistrationsByClassEventRegistrationDetailColumnType
		{
			get { return _eventRegistrationsByClassEventRegistrationDetailColumnType; }
			set { if (_eventRegistrationsByClassEventRegistrationDetailColumnType != value) { _eventRegistrationsByClassEventRegistrationDetailColumnType = value; NotifyPropertyChanged("EventRegistrationsByClassEventRegistrationDetailColumnType"); } }
		}
		public bool EventRegistrationsByClassIsAlternatesVisible
		{
			get { return _eventRegistrationsByClassIsAlternatesVisible; }
			set { if (_eventRegistrationsByClassIsAlternatesVisible != value) { _eventRegistrationsByClassIsAlternatesVisible = value; NotifyPropertyChanged("EventRegistrationsByClassIsAlternatesVisible"); } }
		}
		public bool EventRegistrationsByClassIsPaidColumnVisible
		{
			get { return _eventRegistrationsByClassIsPaidColumnVisible; }
			set { if (_eventRegistrationsByClassIsPaidColumnVisible != value) { _eventRegistrationsByClassIsPaidColumnVisible = value; NotifyPropertyChanged("EventRegistrationsByClassIsPaidColumnVisible"); } }
		}

		public string SendSMSAnnouncementMessage
		{
			get { return _sendSMSAnnouncementMessage; }
			set { if (_sendSMSAnnouncementMessage != value) { _sendSMSAnnouncementMessage = value; NotifyPropertyChanged("SendSMSAnnouncementMessage"); } }
		}

		public bool IsPermanentNumberColumnVisible
		{
			get { return _isPermanentNumberColumnVisible; }
			set { if (_isPermanentNumberColumnVisible != value) { _isPermanentNumberColumnVisible = value; NotifyPropertyChanged("IsPermanentNumberColumnVisible"); } }
		}
		/// <summary>
		/// Computed on every read from the current user name. It has no backing field, so no change
		/// notification is raised when the user changes.
		/// </summary>
		public bool IsRegistrationTabEditableTextFieldsVisible
		{
			get { return AccountOverrideHelper.IsRegistrationTabEditableTextFieldsAvailable(ScoringEngineGlobal.UserName); }
		}
		/// <summary>
		/// Set by Load from the selected event's online-registration sync type.
		/// </summary>
		public bool IsPreRegisteredColumnVisible
		{
			get { return _isPreRegisteredColumnVisible; }
			set { if (_isPreRegisteredColumnVisible != value) { _isPreRegisteredColumnVisible = value; NotifyPropertyChanged("IsPreRegisteredColumnVisible"); } }
		}
		/// <summary>
		/// Set by Load from the same sync-type test as the pre-registered column, so the two
		/// columns always appear or hide together.
		/// </summary>
		public bool IsAlternateColumnVisible
		{
			get { return _isAlternateColumnVisible; }
			set { if (_isAlternateColumnVisible != value) { _isAlternateColumnVisible = value; NotifyPropertyChanged("IsAlternateColumnVisible"); } }
		}
		/// <summary>
		/// Set by Load to true when the selected event has an online registration event ID,
		/// whatever its sync type.
		/// </summary>
		public bool IsLateColumnVisible
		{
			get { return _isLateColumnVisible; }
			set { if (_isLateColumnVisible != value) { _isLateColumnVisible = value; NotifyPropertyChanged("IsLateColumnVisible"); } }
		}
		public EventRegistrationUpdateType EventRegistrationUpdateType
		{
			get { return _eventRegistrationUpdateType; }
			set { if (_eventRegistrationUpdateType != value) { _eventRegistrationUpdateType = value; NotifyPropertyChanged("EventRegistrationUpdateType"); } }
		}
		public ObservableCollection<Country> Countries
		{
			get { return this._countries; }
			set { if (this._countries != value) { this._countries = value; NotifyPropertyChanged("Countries"); } }
		}
		public ObservableCollection<GlobalChassisManufacturer> GlobalChassisManufacturers
		{
			get { return this._globalChassisManufacturers; }
			set { if (this._globalChassisManufacturers != value) { this._globalChassisManufacturers = value; NotifyPropertyChanged("GlobalChassisManufacturers"); } }
		}
		public ObservableCollection<GlobalManufacturer> GlobalManufacturers
		{
			get { return this._globalManufacturers; }
			set { if (this._globalManufacturers != value) { this._globalManufacturers = value; NotifyPropertyChanged("GlobalManufacturers"); } }
		}
		/// <summary>
		/// Rows shown in the grid, replaced with a new collection on each Load rather than edited
		/// in place.
		/// </summary>
		public ObservableCollection<EventRegistrationViewModel> EventRegistrations
		{
			get { return this._eventRegistrations; }
			set { if (this._eventRegistrations != value) { this._eventRegistrations = value; NotifyPropertyChanged("EventRegistrations"); } }
		}
		/// <summary>
		/// Row that the mark-paid, copy, edit and remove commands act on; each of those commands
		/// does nothing while this is null.
		/// </summary>
		public EventRegistrationViewModel SelectedEventRegistration
		{
			get { return this._selectedEventRegistration; }
			set { if (this._selectedEventRegistration != value) { this._selectedEventRegistration = value; NotifyPropertyChanged("SelectedEventRegistration"); } }
		}
		/// <summary>
		/// One summary per race class that has registrations. Load selects the first one whenever
		/// the list is not empty.
		/// </summary>
		public ObservableCollection<EventRegistrationsEntrySummaryViewModel> EventRegistrationsEntrySummaryViewModels
		{
			get { return this._eventRegistrationsEntrySummaryViewModels; }
			set { if (this._eventRegistrationsEntrySummaryViewModels != value) { this._eventRegistrationsEntrySummaryViewModels = value; NotifyPropertyChanged("EventRegistrationsEntrySummaryViewModels"); } }
		}
		public EventRegistrationsEntrySummaryViewModel SelectedEventRegistrationsEntrySummaryViewModel
		{
			get { return this._selectedEventRegistrationsEntrySummaryViewModel; }
			set { if (this._selectedEventRegistrationsEntrySummaryViewModel != value) { this._selectedEventRegistrationsEntrySummaryViewModel = value; NotifyPropertyChanged("SelectedEventRegistrationsEntrySummaryViewModel"); } }
		}

		public long TotalEntriesRegistered
		{
			get { return this._totalEntriesRegistered; }
			set { if (this._totalEntriesRegistered != value) { this._totalEntriesRegistered = value; NotifyPropertyChanged("TotalEntriesRegistered"); } }
		}

		public long TotalEntriesPreRegistered
		{
			get { return this._totalEntriesPreRegistered; }
			set { if (this._totalEntriesPreRegistered != value) { this._totalEntriesPreRegistered = value; NotifyPropertyChanged("TotalEntriesPreRegistered"); } }
		}

		public long TotalUniqueDriversRegistered
		{
			get { return this._totalUniqueDriversRegistered; }
			set { if (this._totalUniqueDriversRegistered != value) { this._totalUniqueDriversRegistered = value; NotifyPropertyChanged("TotalUniqueDriversRegistered"); } }
		}

		public long TotalUniqueDriversPreRegistered
		{
			get { return this._totalUniqueDriversPreRegistered; }
			set { if (this._totalUniqueDriversPreRegistered != value) { this._totalUniqueDriversPreRegistered = value; NotifyPropertyChanged("TotalUniqueDriversPreRegistered"); } }
		}
		public bool IsTotalNoTransponderCountVisible
		{
			get { return this._isTotalNoTransponderCountVisible; }
			set { if (this._isTotalNoTransponderCountVisible != value) { this._isTotalNoTransponderCountVisible = value; NotifyPropertyChanged("IsTotalNoTransponderCountVisible"); } }
		}

		public long TotalNoTransponderCount
		{
			get { return this._totalNoTransponderCount; }
			set { if (this._totalNoTransponderCount != value) { this._totalNoTransponderCount = value; NotifyPropertyChanged("TotalNoTransponderCount"); } }
		}
		public bool IsTotalNoGPSTransponderCountVisible
		{
			get { return this._isTotalNoGPSTransponderCountVisible; }
			set { if (this._isTotalNoGPSTransponderCountVisible != value) { this._isTotalNoGPSTransponderCountVisible = value; NotifyPropertyChanged("IsTotalNoGPSTransponderCountVisible"); } }
		}

		public long TotalNoGPSTransponderCount
		{
			get { return this._totalNoGPSTransponderCount; }
			set { if (this._totalNoGPSTransponderCount != value) { this._totalNoGPSTransponderCount = value; NotifyPropertyChanged("TotalNoGPSTransponderCount"); } }
		}
		#endregion

		#region Constructors.
		/// <summary>
		/// Lookup lists are filled here once; registrations stay empty until Load is called.
		/// </summary>
		public EventRegistrationsViewModel(EventViewModel eventViewModel)
		{
			_eventViewModel = eventViewModel;
			this.Initialize();
		}
		#endregion

		#region Public Methods.
		/// <summary>
		/// Rebuilds all registration data for ScoringEngineGlobal.SelectedEvent and does nothing
		/// when no event is selected. The steps run in a fixed order: column visibility, then the
		/// rows, then the summaries, whose transponder totals read the rows just assigned, then the
		/// report defaults.
		/// </summary>
		public void Load()
		{
			if (ScoringEngineGlobal.SelectedEvent == null) { return; }

			// Event Registration Data.
			List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsPreRegisteredOrIsRegisteredForEventFilterRaceClass(ScoringEngineGlobal.SelectedEvent.LID, null);
			// Column visibility follows the event settings and is recomputed on every reload.
			IsPermanentNumberColumnVisible = ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers;
			IsPreRegisteredColumnVisible = ScoringEngineGlobal.SelectedEvent.OnlineRegistrationSyncType == OnlineRegistrationSyncType.SyncWithOnlineRegistration;
			IsAlternateColumnVisible = ScoringEngineGlobal.SelectedEvent.OnlineRegistrationSyncType == OnlineRegistrationSyncType.SyncWithOnlineRegistration;
			IsLateColumnVisible = ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID != null;
			// Every Load sets the update type back to DriverAndEvent.
			this.EventRegistrationUpdateType = EventRegistrationUpdateType.DriverAndEvent;
			List<EventRegistrationViewModel> eventRegistrationViewModels = LoadEventRegistrationsIntoEventRegistrationViewModels(eventRegistrations);
			// Rows are sorted by first name and then by last name, so "Ann Zeller" comes before
			// "Bob Adams".
			this.EventRegistrations = new ObservableCollection<EventRegistrationViewModel>(eventRegistrationViewModels.OrderBy(x => x.DriverFirstName).ThenBy(x => x.DriverLastName).ToList());
			// Receives the raw registration list, not the rows, because the counts come from the
			// model flags. This call reads this.EventRegistrations, so it has to stay after the
			// assignment above.
			this.EventRegistrationsEntrySummaryViewModels = new ObservableCollection<EventRegistrationsEntrySummaryViewModel>(this.CreateEventRegistrationsEntrySummaryViewModels(eventRegistrations));
			// With no registrations there is no summary to select, and the previous selection is
			// left as it was.
			if (this.EventRegistrationsEntrySummaryViewModels.Any())
			{
				this.SelectedEventRegistrationsEntrySummaryViewModel = this.EventRegistrationsEntrySummaryViewModels[0];
			}

			// Report Options Data.
			this.EventRegistrationsByNameNameDisplayOrder = ScoringEngineGlobal.NameDisplayOrder;
			this.EventRegistrationsByNameEventRegistrationSortType = EventRegistrationSortType.Number;
			this.EventRegistrationsByNameEventRegistrationDetailColumnType = EventRegistrationDetailColumnType.CarNumberAndRegistrationNumber;
			this.EventRegistrationsByClassNameDisplayOrder = ScoringEngineGlobal.NameDisplayOrder;
			this.EventRegistrationsByClassEventRegistrationSortType = EventRegistrationSortType.Number;
			this.EventRegistrationsByClassEventRegistrationDetailColumnType = EventRegistrationDetailColumnType.CarNumberAndRegistrationNumber;
		}
		/// <summary>
		/// Refreshes the country shown on every row of one driver. A driver entered in three
		/// classes has three rows, and all three are refreshed. Load must have filled the row
		/// collection before this is called.
		/// </summary>
		public void UpdateDriverCountry(long driverLID)
		{
			List<EventRegistrationViewModel> driverEventRegistrations = this._eventRegistrations.Where(x => x.DriverLID == driverLID).ToList();
			foreach (var driverEventRegistration in driverEventRegistrations)
			{
				driverEventRegistration.RefreshCountry();
			}
		}
		#endregion

		#region Private Methods.
		/// <summary>
		/// Builds the three lookup lists. Each list starts with one row that has ID 0 and a
		/// single-space name, followed by the rows from the data manager in name order.
		/// Manufacturer and chassis lists are limited to the active entries for the current
		/// software edition.
		/// </summary>
		private void Initialize()
		{
			List<Country> countries = new List<Country>();
			countries.Add(new Country() { ID = 0, Name = " " });
			countries.AddRange(ScoringEngineGlobal.DataManager.GetCountriesOrderedByName());
			this.Countries = new ObservableCollection<Country>(countries);
			List<GlobalManufacturer> globalManufacturers = new List<GlobalManufacturer>();
			globalManufacturers.Add(new GlobalManufacturer() { ID = 0, Name = " " });
			globalManufacturers.AddRange(ScoringEngineGlobal.DataManager.GetGlobalManufacturersActiveBySoftwareEditionOrderByName(ScoringEngineGlobal.SoftwareEdition));
			this.GlobalManufacturers = new ObservableCollection<GlobalManufacturer>(globalManufacturers);
			List<GlobalChassisManufacturer> globalChassisManufacturers = new List<GlobalChassisManufacturer>();
			globalChassisManufacturers.Add(new GlobalChassisManufacturer() { ID = 0, Name = " " });
			globalChassisManufacturers.AddRange(ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturersActiveBySoftwareEditionOrderByName(ScoringEngineGlobal.SoftwareEdition));
			this.GlobalChassisManufacturers = new ObservableCollection<GlobalChassisManufacturer>(globalChassisManufacturers);
		}
		/// <summary>
		/// Joins each registration with its related records. Six batch queries run first, and each
		/// registration is then matched in memory with FirstOrDefault. A null or empty input
		/// returns an empty list before any query runs. When a lookup finds no match, null is
		/// passed to the row view model for that part.
		/// </summary>
		private List<EventRegistrationViewModel> LoadEventRegistrationsIntoEventRegistrationViewModels(List<EventRegistration> eventRegistrations)
		{
			var eventRegistrationViewModels = new List<EventRegistrationViewModel>();
			if (eventRegistrations == null) { return eventRegistrationViewModels; }
			if (eventRegistrations.Count == 0) { return eventRegistrationViewModels; }

			// Driver and car-information queries are keyed by registration LIDs, while the profile
			// query is keyed by driver LIDs.
			var drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
			var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(eventRegistrations.Select(x => x.DriverLID).ToList());
			// Race classes and rentals are fetched for the event of the first registration. Load
			// only supplies registrations of a single event, so every row shares that event.
			var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventLID(eventRegistrations[0].EventLID);
			var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
			var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
			var eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsInUseByEventLID(eventRegistrations[0].EventLID);
			// Each registration scans the fetched lists in full, so the cost grows with the number
			// of registrations times the size of those lists.
			foreach (var eventRegistration in eventRegistrations)
			{
				var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
				var driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
				var raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
				var driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();
				// The primary transponder and the GPS add-on transponder come from the same
				// fetched lists and are told apart only by their Type. Owned transponders and
				// rentals are matched separately, so a row can carry an owned transponder, a
				// rental, both or neither.
				var transponder = driverRaceClassTransponders.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.Primary).FirstOrDefault();
				var transponderRental = eventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.Primary).FirstOrDefault();
				var gpsTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.GPSAddOn).FirstOrDefault();
				var gpsTransponderRental = eventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.GPSAddOn).FirstOrDefault();
				// Passes this view model as the row's parent along with every matched record.
				eventRegistrationViewModels.Add(new EventRegistrationViewModel(this, eventRegistration, driver, driverProfile, raceClass, driverRaceClassCarInformation, transponder, transponderRental, gpsTransponder, gpsTransponderRental));
			}
			return eventRegistrationViewModels;
		}
		/// <summary>
		/// Builds one summary per race class and, as a side effect, sets every total property. For
		/// example, registrations A (class 1, pre-registered and registered), B (class 1,
		/// registered and paid) and C (class 2, late) give class 1 entries 2, pre 1, registered 2,
		/// paid 1, and class 2 entries 1, late 1.
		/// </summary>
		private List<EventRegistrationsEntrySummaryViewModel> CreateEventRegistrationsEntrySummaryViewModels(List<EventRegistration> eventRegistrations)
		{
			var eventRegistrationsEntrySummaryViewModels = new List<EventRegistrationsEntrySummaryViewModel>();

			var eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();
			var drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
			// Class LIDs are de-duplicated before the query so each class is fetched once. The
			// loop then follows the order of the returned classes.
			var raceClassLIDs = eventRegistrations.Select(x => x.RaceClassLID).Distinct().ToList();
			var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);
			foreach (var raceClass in raceClasses)
			{
				EventRegistrationsEntrySummaryViewModel eventRegistrationsEntrySummaryViewModel = new EventRegistrationsEntrySummaryViewModel();
				eventRegistrationsEntrySummaryViewModel.RaceClassName = raceClass.Name;
				// Each count rescans the whole registration list with the class filter and its own
				// flag test. A registration can count under several flags at once.
				eventRegistrationsEntrySummaryViewModel.RaceClassEntries = eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID).Count();
				eventRegistrationsEntrySummaryViewModel.IsPreRegistrationCount = eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID && x.IsPreRegistered == true).Count();
				eventRegistrationsEntrySummaryViewModel.IsRegistrationCount = eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID && x.IsRegistered == true).Count();
				eventRegistrationsEntrySummaryViewModel.IsLateCount = eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID && x.IsLate == true).Count();
				eventRegistrationsEntrySummaryViewModel.IsPaidCount = eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID && x.IsPaid == true).Count();
				eventRegistrationsEntrySummaryViewModels.Add(eventRegistrationsEntrySummaryViewModel);
			}
			this.TotalEntriesPreRegistered = eventRegistrations.Where(x => x.IsPreRegistered == true).Count();
			this.TotalEntriesRegistered = eventRegistrations.Where(x => x.IsRegistered == true).Count();
			// Unique-driver totals count distinct driver LIDs. One driver registered in two
			// classes adds 2 to TotalEntriesRegistered but only 1 to TotalUniqueDriversRegistered.
			this.TotalUniqueDriversRegistered = eventRegistrations.Where(x => x.IsRegistered == true).Select(x => x.DriverLID).Distinct().Count();
			this.TotalUniqueDriversPreRegistered = eventRegistrations.Where(x => x.IsPreRegistered == true).Select(x => x.DriverLID).Distinct().Count();
			// No-transponder totals count rows whose display text is null or empty, so they depend
			// on how each row view model builds TransponderDisplay. The row collection must
			// already be assigned when this runs.
			this.IsTotalNoTransponderCountVisible = this.EventRegistrations.Where(x => string.IsNullOrEmpty(x.TransponderDisplay)).Any();
			this.TotalNoTransponderCount = this.EventRegistrations.Where(x => string.IsNullOrEmpty(x.TransponderDisplay)).Count();
			// GPS totals are computed only when the GPS add-on is available. Otherwise they are
			// forced to hidden and 0, so values from an earlier load do not remain.
			if (ScoringEngineGlobal.IsGPSAddOnAvailable)
			{
				this.IsTotalNoGPSTransponderCountVisible = this.EventRegistrations.Where(x => string.IsNullOrEmpty(x.GPSTransponderDisplay)).Any();
				this.TotalNoGPSTransponderCount = this.EventRegistrations.Where(x => string.IsNullOrEmpty(x.GPSTransponderDisplay)).Count();
			}
			else
			{
				this.IsTotalNoGPSTransponderCountVisible = false;
				this.TotalNoGPSTransponderCount = 0;
			}
			return eventRegistrationsEntrySummaryViewModels;
		}

		public ICommand ViewEventVerificationsByNameCommand
		{
			get
			{
				if (_viewEventVerificationsByNameCommand == null)
				{
					_viewEventVerificationsByNameCommand = new CommandStub();
					_viewEventVerificationsByNameCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewEventVerificationsByNameCommand_OnExecuting);
				}
				return _viewEventVerificationsByNameCommand;
			}
		}
		/// <summary>
		/// Opens the by-name verifications report. The event LID comes from
		/// ScoringEngineGlobal.SelectedEvent, and the two numbering flags come from the owning
		/// event view model. The settings passed are the by-name option fields as they stand when
		/// the command runs.
		/// </summary>
		private void viewEventVerificationsByNameCommand_OnExecuting(Object parameter)
		{
			ScoringEngineGlobal.ReportViewModel.DisplayEventVerificationsReportByNameReport(ScoringEngineGlobal.SelectedEvent.LID, this._eventRegistrationsByNameNameDisplayOrder, this._eventRegistrationsByNameEventRegistrationSortType, this._eventRegistrationsByNameEventRegistrationDetailColumnType, this._eventRegistrationsByNameIsAlternatesVisible, this._eventRegistrationsByNameIsPaidColumnVisible, this._eventViewModel.SelectedEvent.IsUsingRegistrationNumbers, this._eventViewModel.SelectedEvent.IsUsingPermanentCarNumbers);
		}

		public ICommand ViewEventVerificationsByClassCommand
		{
			get
			{
				if (_viewEventVerificationsByClassCommand == null)
				{
					_viewEventVerificationsByClassCommand = new CommandStub();
					_viewEventVerificationsByClassCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewEventVerificationsByClassCommand_OnExecuting);
				}
				return _viewEventVerificationsByClassCommand;
			}
		}
		/// <summary>
		/// Same as the by-name report, but it passes the by-class option set instead.
		/// </summary>
		private void viewEventVerificationsByClassCommand_OnExecuting(Object parameter)
		{
			ScoringEngineGlobal.ReportViewModel.DisplayEventVerificationsReportByClassReport(ScoringEngineGlobal.SelectedEvent.LID, this._eventRegistrationsByClassNameDisplayOrder, this._eventRegistrationsByClassEventRegistrationSortType, this._eventRegistrationsByClassEventRegistrationDetailColumnType, this._eventRegistrationsByClassIsAlternatesVisible, this._eventRegistrationsByClassIsPaidColumnVisible, this._eventViewModel.SelectedEvent.IsUsingRegistrationNumbers, this._eventViewModel.SelectedEvent.IsUsingPermanentCarNumbers);
		}

		public ICommand ViewClassListingsCommand
		{
			get
			{
				if (_viewClassListingsCommand == null)
				{
					_viewClassListingsCommand = new CommandStub();
					_viewClassListingsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewClassListingsCommand_OnExecuting);
				}
				return _viewClassListingsCommand;
			}
		}
		/// <summary>
		/// Needs only the selected event's LID; the report options are not used.
		/// </summary>
		private void viewClassListingsCommand_OnExecuting(Object parameter)
		{
			ScoringEngineGlobal.ReportViewModel.DisplayClassListingsReport(ScoringEngineGlobal.SelectedEvent.LID);
		}
		public ICommand SendSMSAnnouncementCommand
		{
			get
			{
				if (_sendSMSAnnouncementCommand == null)
				{
					_sendSMSAnnouncementCommand = new CommandStub();
					_sendSMSAnnouncementCommand.OnExecuting += new CommandStub.ExecutingEventHandler(sendSMSAnnouncementCommand_OnExecuting);
				}
				return _sendSMSAnnouncementCommand;
			}
		}
		/// <summary>
		/// Sends SendSMSAnnouncementMessage to the phone numbers of all loaded rows through the
		/// cloud worker. SMSHelper converts the raw numbers first. If it returns none, an error is
		/// shown and no request is sent.
		/// </summary>
		private void sendSMSAnnouncementCommand_OnExecuting(Object parameter)
		{
			var phoneNumbers = new List<string>();
			// Every row adds its number, so a driver with several class entries adds the same
			// number several times until the Distinct step below.
			foreach (var eventRegistration in this._eventRegistrations)
			{
				phoneNumbers.Add(eventRegistration.PhoneNumber);
			}
			var smsPhoneNumbers = SMSHelper.PhoneNumbersToSMSPhoneNumbers(phoneNumbers);
			if (smsPhoneNumbers.Count == 0)
			{
				ScoringEngineGlobal.ShowErrorMessage("Send SMS Announcement", "No registrations or phone numbers to send an SMS to");
				return;
			}
			// De-duplication happens after the empty check. It can shrink the list but never empty
			// it, so a driver in two classes receives one message.
			smsPhoneNumbers = smsPhoneNumbers.Distinct().ToList();
			NotificationSendSMSRequest requestData = new NotificationSendSMSRequest()
			{
				to = String.Join(",", smsPhoneNumbers),
				msg = this.SendSMSAnnouncementMessage,
				type = 2
			};
			var result = ScoringEngineGlobal.CloudWorker.SendNotificationSendSMSRequest(requestData);
			// A state of 1 counts as success: the used and remaining credits from the response are
			// shown and the message box is cleared. A null result fails this test and also passes
			// the next one, so it gets the generic error message.
			if (result?.state == 1)
			{
				ScoringEngineGlobal.ShowInformationMessage("Send SMS Announcement", "Announcement sent successfully." + Environment.NewLine + "Used Credits: " + result.data.used_credits.ToString() + Environment.NewLine + "Remaining Credits: " + result.data.remaining_credits.ToString());
				this.SendSMSAnnouncementMessage = string.Empty;
			}
			else if (result?.error == null)
			{
				ScoringEngineGlobal.ShowErrorMessage("Send SMS Announcement Error", "An error occurred sending your SMS announcement.  Please try again, and if the problem persists, contact TorteRex support.");
			}
			else
			{
				ScoringEngineGlobal.ShowErrorMessage("Send SMS Announcement Error", result.error.message);
			}
		}

		public ICommand MarkEventRegistrationIsPaidCommand
		{
			get
			{
				if (_markEventRegistrationIsPaidCommand == null)
				{
					_markEventRegistrationIsPaidCommand = new CommandStub();
					_markEventRegistrationIsPaidCommand.OnExecuting += new CommandStub.ExecutingEventHandler(markEventRegistrationIsPaidCommand_OnExecuting);
				}
				return _markEventRegistrationIsPaidCommand;
			}
		}
		/// <summary>
		/// Marks only the selected row as paid. The summary paid counts are not rebuilt here and
		/// change only on the next Load.
		/// </summary>
		private void markEventRegistrationIsPaidCommand_OnExecuting(Object parameter)
		{
			if (this._selectedEventRegistration == null) { return; }
			this._selectedEventRegistration.MarkIsPaid();
		}

		public ICommand CopyTransponderToClipboardCommand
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
		/// Copies the selected row's TransponderNumber as text, formatted with its default
		/// ToString.
		/// </summary>
		private void copyTransponderToClipboardCommand_OnExecuting(Object parameter)
		{
			if (this._selectedEventRegistration == null) { return; }
			ClipboardHelper.CopyToClipboard(this._selectedEventRegistration.TransponderNumber.ToString());
		}

		public ICommand EditTranspondersCommand
		{
			get
			{
				if (_editTranspondersCommand == null)
				{
					_editTranspondersCommand = new CommandStub();
					_editTranspondersCommand.OnExecuting += new CommandStub.ExecutingEventHandler(editTranspondersCommand_OnExecuting);
				}
				return _editTranspondersCommand;
			}
		}
		/// <summary>
		/// Switches to the Drivers view and opens the selected driver's entry for this row's race
		/// class on the transponders section. The selected row supplies both the driver LID and the
		/// race class LID.
		/// </summary>
		private void editTranspondersCommand_OnExecuting(Object parameter)
		{
			if (this._selectedEventRegistration == null) { return; }
			var driverViewNavigationOptions = new DriverViewNavigationOptions()
			{
				DriverLID = this._selectedEventRegistration.DriverLID,
				Type = DriverViewNavigationOptionType.Classes,
				RaceClassLID = this._selectedEventRegistration.RaceClassLID,
				ClassesType = DriverViewNavigationClassesOptionType.Transponders
			};
			ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Drivers, driverViewNavigationOptions);
		}

		public ICommand EditNumberColorsManufacturerCommand
		{
			get
			{
				if (_editNumberColorsManufacturerCommand == null)
				{
					_editNumberColorsManufacturerCommand = new CommandStub();
					_editNumberColorsManufacturerCommand.OnExecuting += new CommandStub.ExecutingEventHandler(editNumberColorsManufacturerCommand_OnExecuting);
				}
				return _editNumberColorsManufacturerCommand;
			}
		}
		/// <summary>
		/// Uses the same navigation as the transponder edit, but opens the car information section
		/// instead.
		/// </summary>
		private void editNumberColorsManufacturerCommand_OnExecuting(Object parameter)
		{
			if (this._selectedEventRegistration == null) { return; }
			var driverViewNavigationOptions = new DriverViewNavigationOptions()
			{
				DriverLID = this._selectedEventRegistration.DriverLID,
				Type = DriverViewNavigationOptionType.Classes,
				RaceClassLID = this._selectedEventRegistration.RaceClassLID,
				ClassesType = DriverViewNavigationClassesOptionType.CarInformation
			};
			ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Drivers, driverViewNavigationOptions);
		}

		public ICommand RemoveEventRegistrationCommand
		{
			get
			{
				if (_removeEventRegistrationCommand == null)
				{
					_removeEventRegistrationCommand = new CommandStub();
					_removeEventRegistrationCommand.OnExecuting += new CommandStub.ExecutingEventHandler(removeEventRegistrationCommand_OnExecuting);
				}
				return _removeEventRegistrationCommand;
			}
		}
		/// <summary>
		/// Asks for confirmation, naming the driver, and does nothing unless the answer is yes.
		/// After the removal it queues the entry list for the event when one is selected, then
		/// calls Load so the rows, summaries and totals match the data again.
		/// </summary>
		private void removeEventRegistrationCommand_OnExecuting(Object parameter)
		{
			if (this._selectedEventRegistration == null) { return; }
			// The second placeholder is filled by DisplayHelper.DriverDisplay with all three flags
			// false, and the first by the driver's first and last names.
			if (ScoringEngineGlobal.ShowYesNoWarningMessage("Remove Event Registration", string.Format("Are you sure you want to remove {0} from the event?  The {1} will no longer be in TQ lists, and will not be placed into new rounds.", $"{this._selectedEventRegistration.DriverFirstName} {this._selectedEventRegistration.DriverLastName}", DisplayHelper.DriverDisplay(false, false, false)) ) == true)
			{
				this._selectedEventRegistration.RemoveEventRegistration();
				if (ScoringEngineGlobal.SelectedEvent != null)
				{
					CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);
				}
				// Reloading also resets the report sort, detail column and name order to their
				// defaults.
				this.Load();
			}
		}
		#endregion

		#region IDataErrorInfo Members
		/// <summary>
		/// Always empty, so the object as a whole never reports an error.
		/// </summary>
		public string Error
		{
			get { return string.Empty; }
		}
		/// <summary>
		/// Bindings that validate per property come here, and the call goes to ValidateProperty.
		/// </summary>
		public string this[string propertyName]
		{
			get { return this.ValidateProperty(propertyName); }
		}
		/// <summary>
		/// Returns an empty string for every property name, so no field is ever shown as invalid.
		/// </summary>
		public string ValidateProperty(string propertyName)
		{
			return string.Empty;
		}
		#endregion
	}
}
