/*
 * Lets the user pick a "bad" and a "good" driver from the active drivers and merges the bad
 * driver's records into the good one. Load builds the driver list, flags drivers registered for
 * the selected event, sorts the list by the global name display order and selects the first driver
 * on both sides. Each selection setter reloads that side's registrations, events and practice
 * sessions into private lists and raises the summary text. The merge command reads those cached
 * lists, so it relies on the setters having run. It validates the selection, refuses on
 * registration or round conflicts, then moves the bad driver's data to the good driver, deletes
 * the bad driver's transponders, resyncs the affected events and deactivates the bad driver.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
	/// <summary>
	/// The IDataErrorInfo indexer routes to ValidateProperty, which the merge command also calls
	/// directly.
	/// </summary>
	public class DataAdvancedToolsViewModel : ViewModelBase, IDataErrorInfo
	{
		#region Public Memembers

		private ObservableCollection<DataDriverViewModel> _dataDriverViewModels;
		/// <summary>
		/// Load assigns a whole new collection rather than mutating this one, so the setter's
		/// notification is what refreshes bound lists.
		/// </summary>
		public ObservableCollection<DataDriverViewModel> DataDriverViewModels
		{
			get
			{ return _dataDriverViewModels; }
			set
			{
				if (_dataDriverViewModels != value)
				{
					_dataDriverViewModels = value;
					NotifyPropertyChanged("DataDriverViewModels");
				}
			}
		}

		private DataDriverViewModel _selectedBadDataDriverViewModel;
		public DataDriverViewModel SelectedBadDataDriverViewModel
		{
			get { return _selectedBadDataDriverViewModel; }
			set
			{
				if (_selectedBadDataDriverViewModel != value)
				{
					_selectedBadDataDriverViewModel = value;
					NotifyPropertyChanged("SelectedBadDataDriverViewModel");
					// Every real change of selection queries the data manager again. Assigning the
					// same instance does nothing, so the cached lists are not refreshed.
					LoadBadDriverInformation();
				}
			}
		}

		/// <summary>
		/// Recomputed on each read from the cached bad-side lists. The latest event is chosen by
		/// EndDateTime, and the latest practice by EndMicrosecondsUTC converted to local time.
		/// Either one shows "N/A" when its list is empty.
		/// </summary>
		public string BadDriverInformation
		{
			get
			{
				// The lists are created empty in Initialize, so reading before any selection
				// yields zero counts and "N/A" rather than a null reference.
				var lastEvent = _badDriverEvents.OrderByDescending(x => x.EndDateTime).FirstOrDefault();
				var lastPracticeSession = _badDriverPracticeSessions.OrderByDescending(x => x.EndMicrosecondsUTC).FirstOrDefault();
				return $"{_badEventRegistrations.Count} registration(s) found" + System.Environment.NewLine +
					$"Last event ended {(lastEvent == null ? "N/A" : $"{lastEvent.EndDateTime.ToString("MM/dd/yyyy")}")}" + System.Environment.NewLine +
					$"{_badDriverPracticeSessions.Count} practice session(s) found" + System.Environment.NewLine +
					$"Last practice ended {(lastPracticeSession == null ? "N/A" : $"{TorteRex.TimingEngine.Helpers.TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(lastPracticeSession.EndMicrosecondsUTC).ToString("MM/dd/yyyy")}")}";
			}
		}

		private DataDriverViewModel _selectedGoodDataDriverViewModel;
		public DataDriverViewModel SelectedGoodDataDriverViewModel
		{
			get { return _selectedGoodDataDriverViewModel; }
			set
			{
				if (_selectedGoodDataDriverViewModel != value)
				{
					_selectedGoodDataDriverViewModel = value;
					NotifyPropertyChanged("SelectedGoodDataDriverViewModel");
					LoadGoodDriverInformation();
				}
			}
		}

		/// <summary>
		/// Mirrors BadDriverInformation for the good side. The good side caches no car information,
		/// because the merge only copies car information from the bad driver.
		/// </summary>
		public string GoodDriverInformation
		{
			get
			{
				var lastEvent = _goodDriverEvents.OrderByDescending(x => x.EndDateTime).FirstOrDefault();
				var lastPracticeSession = _goodDriverPracticeSessions.OrderByDescending(x => x.EndMicrosecondsUTC).FirstOrDefault();
				return $"{_goodEventRegistrations.Count} registration(s) found" + System.Environment.NewLine +
					$"Last event ended {(lastEvent == null ? "N/A" : $"{lastEvent.EndDateTime.ToString("MM/dd/yyyy")}")}" + System.Environment.NewLine +
					$"{_goodDriverPracticeSessions.Count} practice session(s) found" + System.Environment.NewLine +
					$"Last practice ended {(lastPracticeSession == null ? "N/A" : $"{TorteRex.TimingEngine.Helpers.TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(lastPracticeSession.EndMicrosecondsUTC).ToString("MM/dd/yyyy")}")}";
			}
		}

		#endregion

		#region Constructor & Public Methods

		public DataAdvancedToolsViewModel()
		{
			// Initialize must run before any binding reads the information strings, since both
			// getters enumerate the lists.
			Initialize();
		}

		/// <summary>
		/// Rebuilds the driver list from active drivers and selects the first entry on both sides.
		/// The merge command calls it again afterwards so the deactivated bad driver drops out.
		/// </summary>
		public void Load()
		{
			var drivers = ScoringEngineGlobal.DataManager.GetDriversActive();
			// With no selected event the lookup falls back to LID 0.
			var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(ScoringEngineGlobal.SelectedEvent?.LID ?? 0);

			DataDriverViewModels = new ObservableCollection<DataDriverViewModel>();

			foreach (var driver in drivers)
			{
				// The flag passed to DataDriverViewModel only records whether any registration for
				// this driver exists in the selected event.
				var eventRegistration = eventRegistrations.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

				var driverDataDriverViewModel = new DataDriverViewModel(driver, eventRegistration != null);
				DataDriverViewModels.Add(driverDataDriverViewModel);
			}

			// With no drivers the collection stays empty and both previous selections keep their
			// old values.
			if (DataDriverViewModels.Count > 0)
			{
				// Each case builds a new sorted collection. Blank or whitespace nicknames and team
				// names map to null, so they sort together with missing ones; the default string
				// comparer puts null first, so such drivers lead in nickname-first orders.
				switch (ScoringEngineGlobal.NameDisplayOrder)
				{
					case TorteRex.ScoringEngine.Model.Enums.NameDisplayOrder.FirstNameLastName:
						DataDriverViewModels = new ObservableCollection<DataDriverViewModel>(DataDriverViewModels.OrderBy(x => x.Driver.FirstName).ThenBy(x => x.Driver.LastName));
						break;
					case TorteRex.ScoringEngine.Model.Enums.NameDisplayOrder.FirstNameLastNameNickName:
						DataDriverViewModels = new ObservableCollection<DataDriverViewModel>(DataDriverViewModels.OrderBy(x => x.Driver.FirstName).ThenBy(x => x.Driver.LastName).ThenBy(x => string.IsNullOrWhiteSpace(x.Driver.NickName) ? null : x.Driver.NickName));
						break;
					case TorteRex.ScoringEngine.Model.Enums.NameDisplayOrder.LastNameFirstName:
						DataDriverViewModels = new ObservableCollection<DataDriverViewModel>(DataDriverViewModels.OrderBy(x => x.Driver.LastName).ThenBy(x => x.Driver.FirstName));
						break;
					case TorteRex.ScoringEngine.Model.Enums.NameDisplayOrder.LastNameFirstNameNickName:
						DataDriverViewModels = new ObservableCollection<DataDriverViewModel>(DataDriverViewModels.OrderBy(x => x.Driver.LastName).ThenBy(x => x.Driver.FirstName).ThenBy(x => string.IsNullOrWhiteSpace(x.Driver.NickName) ? null : x.Driver.NickName));
						break;
					case TorteRex.ScoringEngine.Model.Enums.NameDisplayOrder.NickNameFirstNameLastName:
						DataDriverViewModels = new ObservableCollection<DataDriverViewModel>(DataDriverViewModels.OrderBy(x => string.IsNullOrWhiteSpace(x.Driver.NickName) ? null : x.Driver.NickName).ThenBy(x => x.Driver.FirstName).ThenBy(x => x.Driver.LastName));
						break;
					case TorteRex.ScoringEngine.Model.Enums.NameDisplayOrder.NickNameLastNameFirstName:
						DataDriverViewModels = new ObservableCollection<DataDriverViewModel>(DataDriverViewModels.OrderBy(x => string.IsNullOrWhiteSpace(x.Driver.NickName) ? null : x.Driver.NickName).ThenBy(x => x.Driver.LastName).ThenBy(x => x.Driver.FirstName));
						break;
					case TorteRex.ScoringEngine.Model.Enums.NameDisplayOrder.NickName:
						DataDriverViewModels = new ObservableCollection<DataDriverViewModel>(DataDriverViewModels.OrderBy(x => string.IsNullOrWhiteSpace(x.Driver.NickName) ? null : x.Driver.NickName).ThenBy(x => x.Driver.FirstName).ThenBy(x => x.Driver.LastName));
						break;
					// Sorts exactly like LastNameFirstName, using the full first name as the
					// tie-breaker.
					case TorteRex.ScoringEngine.Model.Enums.NameDisplayOrder.LastNameFirstInitial:
						DataDriverViewModels = new ObservableCollection<DataDriverViewModel>(DataDriverViewModels.OrderBy(x => x.Driver.LastName).ThenBy(x => x.Driver.FirstName));
						break;
					case TorteRex.ScoringEngine.Model.Enums.NameDisplayOrder.TeamNickNameFirstNameLastName:
						DataDriverViewModels = new ObservableCollection<DataDriverViewModel>(DataDriverViewModels.OrderBy(x => string.IsNullOrWhiteSpace(x.Driver.TeamName) ? null : x.Driver.TeamName).ThenBy(x => string.IsNullOrWhiteSpace(x.Driver.NickName) ? null : x.Driver.NickName).ThenBy(x => x.Driver.FirstName).ThenBy(x => x.Driver.LastName));
						break;
					// Unlisted display orders keep the order returned by GetDriversActive.
					default:
						break;
				}

				// Both setters fire their loads. Because both sides now hold the same driver,
				// validation reports the same-driver error until the user changes one side.
				SelectedBadDataDriverViewModel = DataDriverViewModels[0];
				SelectedGoodDataDriverViewModel = DataDriverViewModels[0];
			}
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Filled by LoadBadDriverInformation and read by both the summary text and the merge
		/// command.
		/// </summary>
		private List<EventRegistration> _badEventRegistrations;
		/// <summary>
		/// Consulted during the merge to copy car details onto the good driver for classes the good
		/// driver lacks.
		/// </summary>
		private List<DriverRaceClassCarInformation> _badDriverRaceClassCarInformations;
		private List<Event> _badDriverEvents;
		private List<PracticeSession> _badDriverPracticeSessions;

		private List<EventRegistration> _goodEventRegistrations;
		private List<Event> _goodDriverEvents;
		private List<PracticeSession> _goodDriverPracticeSessions;

		private void Initialize()
		{
			_goodEventRegistrations = new List<EventRegistration>();
			_goodDriverEvents = new List<Event>();
			_goodDriverPracticeSessions = new List<PracticeSession>();

			_badEventRegistrations = new List<EventRegistration>();
			_badDriverRaceClassCarInformations = new List<DriverRaceClassCarInformation>();
			_badDriverEvents = new List<Event>();
			_badDriverPracticeSessions = new List<PracticeSession>();
		}

		/// <summary>
		/// A null selection queries with driver LID 0.
		/// </summary>
		private void LoadBadDriverInformation()
		{
			_badEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByDriverLID(_selectedBadDataDriverViewModel?.Driver.LID ?? 0);
			_badDriverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLID(_selectedBadDataDriverViewModel?.Driver.LID ?? 0);
			// The events are fetched by the event LIDs of the registrations just loaded, so this
			// call must follow the registration query.
			_badDriverEvents = ScoringEngineGlobal.DataManager.GetEventsActiveByEventLIDList(_badEventRegistrations.Select(x => x.EventLID).ToList());
			_badDriverPracticeSessions = ScoringEngineGlobal.DataManager.GetPracticeSessionsByDriverLIDOrderByStartMicrosecondsUTCDesc(_selectedBadDataDriverViewModel?.Driver.LID ?? 0);
			// Raised only after every list is replaced, so the summary never mixes old and new
			// data.
			NotifyPropertyChanged("BadDriverInformation");
		}

		private void LoadGoodDriverInformation()
		{
			_goodEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByDriverLID(_selectedGoodDataDriverViewModel?.Driver.LID ?? 0);
			_goodDriverEvents = ScoringEngineGlobal.DataManager.GetEventsActiveByEventLIDList(_goodEventRegistrations.Select(x => x.EventLID).ToList());
			_goodDriverPracticeSessions = ScoringEngineGlobal.DataManager.GetPracticeSessionsByDriverLIDOrderByStartMicrosecondsUTCDesc(_selectedGoodDataDriverViewModel?.Driver.LID ?? 0);
			NotifyPropertyChanged("GoodDriverInformation");
		}

		#endregion

		#region Merge Drivers

		private CommandStub _mergeDriversCommand;
		/// <summary>
		/// The command stub is created lazily on first access, so the handler is attached exactly
		/// once.
		/// </summary>
		public System.Windows.Input.ICommand MergeDriversCommand
		{
			get
			{
				if (_mergeDriversCommand == null)
				{
					_mergeDriversCommand = new CommandStub();
					_mergeDriversCommand.OnExecuting += new CommandStub.ExecutingEventHandler(mergeDriversCommand_OnExecuting);
				}

				return _mergeDriversCommand;
			}
		}

		private void mergeDriversCommand_OnExecuting(object parameter)
		{
			// The message comes from the same validation used for binding errors. It catches a
			// missing selection or the same driver chosen on both sides.
			if (ValidateProperty("SelectedBadDriver") != null)
			{
				ScoringEngineGlobal.ShowErrorMessage("Merge Drivers Error", ValidateProperty("SelectedBadDriver"));
				return;
			}

			if (ValidateProperty("SelectedGoodDriver") != null)
			{
				ScoringEngineGlobal.ShowErrorMessage("Merge Drivers Error", ValidateProperty("SelectedGoodDriver"));
				return;
			}

			// Race entries and races are derived from the cached registrations, so they reflect
			// the state at the last selection load.
			var badDriverRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByEventRegistrationLIDList(_badEventRegistrations.Select(x => x.LID).ToList());
			var badDriverRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRaceLIDList(badDriverRaceEntries.Select(x => x.RaceLID).ToList());
			var goodDriverRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByEventRegistrationLIDList(_goodEventRegistrations.Select(x => x.LID).ToList());
			var goodDriverRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRaceLIDList(goodDriverRaceEntries.Select(x => x.RaceLID).ToList());

			var relevantEventLIDs = _badDriverEvents.Select(x => x.LID).ToList();
			relevantEventLIDs.AddRange(_goodDriverEvents.Select(x => x.LID).ToList());
			// The combined event LIDs are deduplicated so each event is checked once.
			// badAndGoodEvents below keeps duplicates but is only used to look up a name.
			relevantEventLIDs = relevantEventLIDs.Distinct().ToList();

			var badAndGoodEvents = _badDriverEvents.Concat(_goodDriverEvents).ToList();
			var relevantRaceClassLIDs = _badEventRegistrations.Select(x => x.RaceClassLID).ToList();
			relevantRaceClassLIDs.AddRange(_goodEventRegistrations.Select(x => x.RaceClassLID).ToList());
			relevantRaceClassLIDs = relevantRaceClassLIDs.Distinct().ToList();

			var badAndGoodRaces = badDriverRaces.Concat(goodDriverRaces).ToList();

			// Despite the variable name, this holds the rounds of every relevant event, including
			// events only the good driver attended.
			var badDriverRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByEventLIDList(relevantEventLIDs);

			// First conflict check, per event and class. Example: if both drivers have
			// IsRegistered registrations in class X at event E, the merge stops before any write.
			// If either registration is unregistered, the check passes and the write step later
			// reconciles them.
			foreach (var eventLID in relevantEventLIDs)
			{
				foreach (var raceClassLID in relevantRaceClassLIDs)
				{
					var badEventRegistration = _badEventRegistrations.Where(x => x.EventLID == eventLID && x.RaceClassLID == raceClassLID).FirstOrDefault();
					var goodEventRegistration = _goodEventRegistrations.Where(x => x.EventLID == eventLID && x.RaceClassLID == raceClassLID).FirstOrDefault();

					// Only the first registration found per event and class pair on each side is
					// compared.
					if (badEventRegistration != null && goodEventRegistration != null
						&& badEventRegistration.IsRegistered && goodEventRegistration.IsRegistered)
					{
						var conflictEvent = badAndGoodEvents.Where(x => x.LID == eventLID).FirstOrDefault();
						var raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(raceClassLID);
						ScoringEngineGlobal.ShowErrorMessage("Driver Merge Error", $"Drivers can not be merged.  They are both registered for {raceClass.Name} in the event {conflictEvent.Name}");
						return;
					}
				}
			}

			// Second conflict check, per round. The drivers cannot both have race entries in the
			// same round under the same class, even if the event-level check passed.
			foreach (var round in badDriverRounds)
			{
				var badDriverRacesInRound = badDriverRaces.Where(x => x.RoundLID == round.LID).ToList();
				var goodDriverRacesInRound = goodDriverRaces.Where(x => x.RoundLID == round.LID).ToList();

				// Race entries are narrowed to this round's races, then to the registrations that
				// own those entries.
				var badDriverRaceEntriesInRound = badDriverRaceEntries.Where(x => badDriverRacesInRound.Select(y => y.LID).Contains(x.RaceLID)).ToList();
				var goodDriverRaceEntriesInRound = goodDriverRaceEntries.Where(x => goodDriverRacesInRound.Select(y => y.LID).Contains(x.RaceLID)).ToList();

				var badEventRegistrationsInRound = _badEventRegistrations.Where(x => badDriverRaceEntriesInRound.Select(y => y.EventRegistrationLID).Contains(x.LID)).ToList();
				var goodEventRegistrationsInRound = _goodEventRegistrations.Where(x => goodDriverRaceEntriesInRound.Select(y => y.EventRegistrationLID).Contains(x.LID)).ToList();

				foreach (var badEventRegistrationInRound in badEventRegistrationsInRound)
				{
					if (goodEventRegistrationsInRound.Where(x => x.RaceClassLID == badEventRegistrationInRound.RaceClassLID).Any())
					{
						var conflictEvent = badAndGoodEvents.Where(x => x.LID == round.EventLID).FirstOrDefault();
						var raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(badEventRegistrationInRound.RaceClassLID);
						ScoringEngineGlobal.ShowErrorMessage("Driver Merge Error", $"Drivers can not be merged.  They are both registered for {raceClass.Name} in round {DisplayHelper.RoundLetterTypeOrderNumberDisplay(round)} for event {conflictEvent.Name}");
						return;
					}
				}
			}

			// Everything above this point only reads. Writes begin only after both conflict checks
			// pass.
			ScoringEngineGlobal.OnWaitingRequest();

			// All registration and race-entry changes share one context and are committed by a
			// single SaveChanges.
			using (var dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
			{
				foreach (var badEventRegistration in _badEventRegistrations)
				{
					var goodEventRegistration = _goodEventRegistrations.Where(x => x.EventLID == badEventRegistration.EventLID && x.RaceClassLID == badEventRegistration.RaceClassLID).FirstOrDefault();

					// With no matching good registration, the bad registration itself is handed to
					// the good driver, and its race entries follow it unchanged.
					if (goodEventRegistration == null)
					{
						// First requires a car-information row for the bad driver in this class.
						// When none exists it throws InvalidOperationException before SaveChanges,
						// so nothing in this context is saved.
						var badDriverRaceClassCarInformation = _badDriverRaceClassCarInformations.Where(x => x.DriverLID == badEventRegistration.DriverLID && x.RaceClassLID == badEventRegistration.RaceClassLID).First();
						ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(_selectedGoodDataDriverViewModel.Driver.LID, badDriverRaceClassCarInformation.RaceClassLID, badDriverRaceClassCarInformation.PermanentNumber, badDriverRaceClassCarInformation.PrimaryColor, badDriverRaceClassCarInformation.SecondaryColor, badDriverRaceClassCarInformation.GlobalManufacturerID, badDriverRaceClassCarInformation.GlobalChassisManufacturerID, badDriverRaceClassCarInformation.ModelName, badDriverRaceClassCarInformation.ModelYear, dbContext);

						badEventRegistration.DriverLID = _selectedGoodDataDriverViewModel.Driver.LID;
						ScoringEngineGlobal.DataManager.UpdateEventRegistration(badEventRegistration, dbContext);
					}
					else
					{
						// With a matching good registration, the bad registration's race entries
						// are re-pointed to the good registration.
						foreach (var raceEntry in badDriverRaceEntries.Where(x => x.EventRegistrationLID == badEventRegistration.LID).ToList())
						{
							raceEntry.EventRegistrationLID = goodEventRegistration.LID;
							ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry, dbContext);
						}

						// The bad registration is kept but unregistered, and the good one is
						// forced to registered, so the surviving registration carries the entries.
						badEventRegistration.IsRegistered = false;
						ScoringEngineGlobal.DataManager.UpdateEventRegistration(badEventRegistration, dbContext);

						goodEventRegistration.IsRegistered = true;
						ScoringEngineGlobal.DataManager.UpdateEventRegistration(goodEventRegistration, dbContext);
					}
				}

				dbContext.SaveChanges();
			}

			// Runs after the registration changes are saved and outside that context. It removes
			// every transponder row for the bad driver rather than transferring them.
			var badDriverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLID(_selectedBadDataDriverViewModel.Driver.LID);
			ScoringEngineGlobal.DataManager.BulkDeleteDriverRaceClassTransponders(badDriverRaceClassTransponders);

			// Each distinct event the bad driver had registrations in is resynced once.
			foreach (var eventLID in _badEventRegistrations.Select(x => x.EventLID).Distinct().ToList())
			CloudHelper.ResyncEventItems(ScoringEngineGlobal.DataManager, eventLID);

			// Practice sessions are reassigned in a separate context with its own SaveChanges.
			using (var dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
			{
				foreach (var badPracticeSession in _badDriverPracticeSessions)
				{
					badPracticeSession.DriverLID = _selectedGoodDataDriverViewModel.Driver.LID;
					ScoringEngineGlobal.DataManager.UpdatePracticeSession(badPracticeSession, dbContext);
				}

				dbContext.SaveChanges();
			}

			// The bad driver is deactivated, not deleted, which removes it from GetDriversActive
			// in the Load that follows.
			_selectedBadDataDriverViewModel.Driver.IsActive = false;
			ScoringEngineGlobal.DataManager.UpdateDriver(_selectedBadDataDriverViewModel.Driver, null);

			// Load rebuilds the list and resets both selections to the first driver, which also
			// refreshes both summaries.
			ScoringEngineGlobal.OnAvailableRequest();
			Load();
		}
		#endregion

		#region IDataErrorInfo Members

		public string Error
		{
			// Object-level validation never reports an error.
			get { return string.Empty; }
		}

		public string this[string propertyName]
		{
			// Validation keys are "SelectedBadDriver" and "SelectedGoodDriver". Any other name,
			// including the actual selection property names, returns null.
			get { return ValidateProperty(propertyName); }
		}

		/// <summary>
		/// Returns null when the selection is valid or the name is unrecognised, so callers treat
		/// non-null as failure.
		/// </summary>
		public string ValidateProperty(string propertyName)
		{
			string result = null;

			switch (propertyName)
			{
				case ("SelectedBadDriver"):
					{
						// Drivers are compared by Driver.LID, so two different view models
						// wrapping the same driver still fail.
						if (SelectedBadDataDriverViewModel == null)
						{
							result = "A bad driver must be selected";
						}
						else if (SelectedBadDataDriverViewModel?.Driver.LID == SelectedGoodDataDriverViewModel?.Driver.LID)
						{
							result = "The bad and good driver can not be the same driver";
						}
						break;
					}
				case ("SelectedGoodDriver"):
					{
						if (SelectedGoodDataDriverViewModel == null)
						{
							result = "A good driver must be selected";
						}
						else if (SelectedBadDataDriverViewModel?.Driver.LID == SelectedGoodDataDriverViewModel?.Driver.LID)
						{
							result = "The bad and good driver can not be the same driver";
						}
						break;
					}
			}

			return result;
		}

		#endregion
	}
}
