/*
 * Backs one race-class row in the selected driver's registration grid. It tracks the
 * pre-registered, alternate, registered, late and paid flags, a pill number and the per-class
 * driver totals. The constructor fills the flags from a passed EventRegistration without
 * persisting anything. Later changes to registered, late, paid or pill number go through private
 * Update methods: each writes through ScoringEngineGlobal.DataManager, creating the event
 * registration and the driver's class car information if they are missing, and then reports back
 * to the shared DriverClassesViewModel. That parent also decides column visibility, receives focus
 * requests and reloads all rows after the two bulk-removal commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// One instance exists per race class shown for a driver. It keeps no copy of the selected
    /// event and only reads it from ScoringEngineGlobal when persisting.
    /// </summary>
    public class DriverClassRegistrationViewModel : ViewModelBase
    {
        /// <summary>
        /// Parent view models from the constructor. The driver view model supplies SelectedDriver
        /// and search focus; the classes view model supplies column state, totals recalculation,
        /// the selected row and transponder focus.
        /// </summary>
        private DriverViewModel _driverViewModel;
        private DriverClassesViewModel _driverClassesViewModel;

        private Boolean _focus;
        /// <summary>
        /// Raises a change notification only when the value differs; no code in this class assigns
        /// it.
        /// </summary>
        public Boolean Focus
        {
            get { return _focus; }
            set
            {
                if (_focus != value)
                {
                    _focus = value;
                    NotifyPropertyChanged("Focus");
                }
            }
        }

        // Race class
        private RaceClass _raceClass;

        /// <summary>
        /// Name, Color and RaceClassLID are read from _raceClass on each access and never raise
        /// notifications; _raceClass is set once in the constructor.
        /// </summary>
        public String Name => _raceClass.Name;
        
        public String Color => _raceClass.Color;

        public Int64 RaceClassLID => _raceClass.LID;

        /// <summary>
        /// The column visibility properties are delegated to the parent on every read, so their
        /// change notifications must come from elsewhere.
        /// </summary>
        public Boolean IsPreRegisteredColumnVisible => _driverClassesViewModel.IsPreRegisteredColumnVisible;

        public Boolean IsAlternateColumnVisible => _driverClassesViewModel.IsAlternateColumnVisible;

        public Boolean IsRegisteredColumnVisible => _driverClassesViewModel.IsRegisteredColumnVisible;
        /// <summary>
        /// False when the parent reports an expired membership or a missing CalneVo pilot ID.
        /// UpdateIsRegistered and the keyboard registered command both consult it.
        /// </summary>
        public Boolean IsRegisteredColumnEnabled
        {
            get
            {
                if (_driverClassesViewModel.IsMembershipExpired) return false;
                if (_driverClassesViewModel.IsCalneVoPilotIDMissing) return false;
                return true;
            }
        }

        public Boolean IsLateColumnVisible => _driverClassesViewModel.IsLateColumnVisible;

        public Boolean IsPaidColumnVisible => _driverClassesViewModel.IsPaidColumnVisible;

        public Boolean IsPillNumberColumnVisible => _driverClassesViewModel.IsPillNumberColumnVisible;

        /// <summary>
        /// Pre-registered and alternate are read-only here and are only assigned in
        /// LoadEventRegistration, so they show what was loaded and never raise notifications.
        /// </summary>
        private Boolean _isPreRegistered;
        public Boolean IsPreRegistered => _isPreRegistered;

        private Int64 _totalPreRegisteredDrivers;
        /// <summary>
        /// The Update methods move each of these totals by one through the public setter, so a
        /// change notification fires only when the number really changes.
        /// </summary>
        public Int64 TotalPreRegisteredDrivers
        {
            get { return _totalPreRegisteredDrivers; }
            set
            {
                if (_totalPreRegisteredDrivers != value)
                {
                    _totalPreRegisteredDrivers = value;
                    NotifyPropertyChanged("TotalPreRegisteredDrivers");
                }
            }
        }

        private Boolean _isAlternate;
        public Boolean IsAlternate => _isAlternate;

        private Int64 _totalAlternateDrivers;
        public Int64 TotalAlternateDrivers
        {
            get { return _totalAlternateDrivers; }
            set
            {
                if (_totalAlternateDrivers != value)
                {
                    _totalAlternateDrivers = value;
                    NotifyPropertyChanged("TotalAlternateDrivers");
                }
            }
        }

        private Boolean _isRegistered;
        /// <summary>
        /// The setter always asks the parent to recalculate totals, even when UpdateIsRegistered
        /// returned early because the value was unchanged, the column was disabled or the plan
        /// limit was reached.
        /// </summary>
        public Boolean IsRegistered
        {
            get => _isRegistered;

            set
            {
                UpdateIsRegistered(value);
                _driverClassesViewModel.RecalculateRaceClassTotals();
            }
        }

        private Int64 _totalRegisteredDrivers;
        public Int64 TotalRegisteredDrivers
        {
            get { return _totalRegisteredDrivers; }
            set
            {
                if (_totalRegisteredDrivers != value)
                {
                    _totalRegisteredDrivers = value;
                    NotifyPropertyChanged("TotalRegisteredDrivers");
                }
            }
        }

        private Boolean _isLate;
        public Boolean IsLate
        {
            get => _isLate;

            set
            {
                UpdateIsLate(value);
                _driverClassesViewModel.RecalculateRaceClassTotals();
            }
        }

        private Int64 _totalLateDrivers;
        public Int64 TotalLateDrivers
        {
            get { return _totalLateDrivers; }
            set
            {
                if (_totalLateDrivers != value)
                {
                    _totalLateDrivers = value;
                    NotifyPropertyChanged("TotalLateDrivers");
                }
            }
        }

        private Boolean _isPaid;
        /// <summary>
        /// Same shape as IsRegistered. UpdateIsPaid may set IsRegistered in turn, so one paid
        /// change can trigger two total recalculations.
        /// </summary>
        public Boolean IsPaid
        {
            get => _isPaid;

            set
            {
                UpdateIsPaid(value);
                _driverClassesViewModel.RecalculateRaceClassTotals();
            }
        }

        private Int64 _totalPaidDrivers;
        public Int64 TotalPaidDrivers
        {
            get { return _totalPaidDrivers; }
            set
            {
                if (_totalPaidDrivers != value)
                {
                    _totalPaidDrivers = value;
                    NotifyPropertyChanged("TotalPaidDrivers");
                }
            }
        }

        private Int64? _pillNumber;
        /// <summary>
        /// Unlike the flag setters, a pill number change does not trigger a totals recalculation.
        /// </summary>
        public Int64? PillNumber
        {
            get => _pillNumber;
            set => UpdatePillNumber(value);
        }
        
        
        
        /// <summary>
        /// The fields must be assigned before LoadEventRegistration, because it reads
        /// _driverViewModel.SelectedDriver.
        /// </summary>
        public DriverClassRegistrationViewModel(DriverViewModel driverViewModel, DriverClassesViewModel driverClassesViewModel, RaceClass raceClass, EventRegistration eventRegistration)
        {
            _driverViewModel = driverViewModel;
            _driverClassesViewModel = driverClassesViewModel;
            _raceClass = raceClass;

            Initialize();
            LoadEventRegistration(eventRegistration);
        }

        private void Initialize()
        {
            
        }

        /// <summary>
        /// Writes backing fields directly instead of calling the setters, so nothing is persisted,
        /// no notifications fire and no totals move. With no selected event or driver, or with a
        /// null registration, every flag is false and the pill number is null; otherwise all six
        /// values are copied from the registration.
        /// </summary>
        private void LoadEventRegistration(EventRegistration eventRegistration)
        {
            if (ScoringEngineGlobal.SelectedEvent == null || _driverViewModel.SelectedDriver == null)
            {
                _isPreRegistered = false;
                _isAlternate = false;
                _isRegistered = false;
                _isLate = false;
                _isPaid = false;
                _pillNumber = null;
                return;
            }

            if (eventRegistration != null)
            {
                _isPreRegistered = eventRegistration.IsPreRegistered;
                _isAlternate = eventRegistration.IsAlternate;
                _isRegistered = eventRegistration.IsRegistered;
                _isLate = eventRegistration.IsLate;
                _isPaid = eventRegistration.IsPaid;
                _pillNumber = eventRegistration.PillNumber;
                return;
            }

            _isPreRegistered = false;
            _isAlternate = false;
            _isRegistered = false;
            _isLate = false;
            _isPaid = false;
            _pillNumber = null;
        }

        /// <summary>
        /// Persists a change to the registered flag, then updates this row's count, focus and the
        /// parent's event information. The public setter follows it with a totals recalculation.
        /// </summary>
        private void UpdateIsRegistered(Boolean isRegistered)
        {
            // A driver with an expired membership or a missing CalneVo pilot ID cannot change
            // registration either way, even through the setter. The keyboard command repeats this
            // check before toggling.
            if (!IsRegisteredColumnEnabled) return;
            // Returning on an unchanged value keeps repeated sets from changing the count twice.
            if (_isRegistered == isRegistered) return;

            // The plan limit applies only when registering, and it counts the parent's current
            // RegisteredTotal plus this one. With a limit of 50 and 50 already registered, 51 > 50
            // shows the dialog and the flag stays false. With 49 registered, 50 is not greater
            // than 50, so registering proceeds.
            if (isRegistered && (_driverClassesViewModel.RegisteredTotal + 1L) > PlanTypeHelper.GetEventRegistrationLimitPerEvent())
            {
                PlanTypeHelper.ShowEventRegistrationNotAllowedDialog();
                return;
            }
            
            // The field and notification change before the database write, so the checkbox updates
            // even if the write fails.
            _isRegistered = isRegistered;
            NotifyPropertyChanged("IsRegistered");

            // The lookup is keyed by driver, event and class, and it dereferences SelectedDriver
            // and SelectedEvent directly, so both must be set before this runs.
            var eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistration(_driverViewModel.SelectedDriver.LID, ScoringEngineGlobal.SelectedEvent.LID, _raceClass.LID);
            if (eventRegistration == null)
            {
                // With no registration yet, the new row takes the driver's team name, the
                // profile's hometown and sponsors, and this class's car details. Missing car
                // information is created first with an empty string and primary "#000000",
                // secondary "#FFFFFF".
                var driver = ScoringEngineGlobal.DataManager.GetDriver(_driverViewModel.SelectedDriver.LID);
                var driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(driver.LID);
                var driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformation(driver.LID, _raceClass.LID);
                if (driverRaceClassCarInformation == null)
                {
                    driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(driver.LID, _raceClass.LID, String.Empty, "#000000", "#FFFFFF", null, null, null, null);
                }

                // The new row carries only this change: isRegistered, plus DateTime.Now as the
                // registered time when registering. The other flag arguments are false and the
                // optional ones null.
                eventRegistration = ScoringEngineGlobal.DataManager.CreateEventRegistration(
                    ScoringEngineGlobal.SelectedEvent.LID, 
                    _raceClass.LID,
                    _driverViewModel.SelectedDriver.LID,
                    false,
                    null,
                    false,
                    isRegistered,
                    null,
                    isRegistered ? DateTime.Now : null,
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
            else
            {
                eventRegistration.IsRegistered = isRegistered;
                // Unregistering keeps the earlier registered time; registering stamps the current
                // local time. A driver registered at 9:00, removed and re-added at 10:30 ends with
                // 10:30.
                eventRegistration.LocalRegisteredDateTime = isRegistered == false ? eventRegistration.LocalRegisteredDateTime : DateTime.Now;
                ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
            }

            // Marks this row as the parent's selected row before the totals and focus change.
            _driverClassesViewModel.SelectedDriverClassRegistrationViewModel = this;

            if (isRegistered)
            {
                TotalRegisteredDrivers = _totalRegisteredDrivers + 1;

                // A driver with no transponders for the class gets focus moved to the new
                // transponder number entry; otherwise focus returns to the last-name search for
                // the next driver.
                if (_driverClassesViewModel.DriverRaceClassTransponders.Count == 0)
                {
                    _driverClassesViewModel.NewDriverRaceClassTransponderNumberFocus = true;
                }
                else
                {
                    _driverViewModel.SearchDriverLastNameFocus = true;
                }
            }
            else
            {
                TotalRegisteredDrivers = _totalRegisteredDrivers - 1;
            }

            // Refreshes the search result, flags the registration list as changed and refreshes
            // the event information, in that order, after the database write.
            _driverClassesViewModel.UpdateSelectedDriverSearchResultViewModel();

            _driverViewModel.IsRegistrationListChanged = true;
            _driverClassesViewModel.RefreshEventInformation();
        }

        /// <summary>
        /// Mirrors UpdateIsRegistered for the late flag, but with no enabled check, no plan limit,
        /// no timestamp and no focus change.
        /// </summary>
        private void UpdateIsLate(Boolean isLate)
        {
            if (_isLate == isLate) return;

            _isLate = isLate;
            NotifyPropertyChanged("IsLate");
            
            var eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistration(_driverViewModel.SelectedDriver.LID, ScoringEngineGlobal.SelectedEvent.LID, _raceClass.LID);
            if (eventRegistration == null)
            {
                var driver = ScoringEngineGlobal.DataManager.GetDriver(_driverViewModel.SelectedDriver.LID);
                var driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(driver.LID);
                var driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformation(driver.LID, _raceClass.LID);
                if (driverRaceClassCarInformation == null)
                {
                    driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(driver.LID, _raceClass.LID, String.Empty, "#000000", "#FFFFFF", null, null, null, null);
                }

                // A new row created here holds only isLate; registered and paid start false.
                eventRegistration = ScoringEngineGlobal.DataManager.CreateEventRegistration(
                    ScoringEngineGlobal.SelectedEvent.LID, 
                    _raceClass.LID,
                    _driverViewModel.SelectedDriver.LID,
                    false,
                    null,
                    false,
                    false,
                    null,
                    null,
                    isLate,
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
            else
            {
                // Only the late flag changes on an existing row; the registered time is left
                // alone.
                eventRegistration.IsLate = isLate;
                ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
            }

            _driverClassesViewModel.SelectedDriverClassRegistrationViewModel = this;

            if (isLate)
            {
                TotalLateDrivers = _totalLateDrivers + 1;
            }
            else
            {
                TotalLateDrivers = _totalLateDrivers - 1;
            }
            
            _driverClassesViewModel.RefreshEventInformation();
        }

        /// <summary>
        /// Mirrors UpdateIsLate for the paid flag, and additionally makes a paid driver registered.
        /// </summary>
        private void UpdateIsPaid(Boolean isPaid)
        {
            if (_isPaid == isPaid) return;

            _isPaid = isPaid;
            NotifyPropertyChanged("IsPaid");
            
            var eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistration(_driverViewModel.SelectedDriver.LID, ScoringEngineGlobal.SelectedEvent.LID, _raceClass.LID);
            if (eventRegistration == null)
            {
                var driver = ScoringEngineGlobal.DataManager.GetDriver(_driverViewModel.SelectedDriver.LID);
                var driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(driver.LID);
                var driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformation(driver.LID, _raceClass.LID);
                if (driverRaceClassCarInformation == null)
                {
                    driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(driver.LID, _raceClass.LID, String.Empty, "#000000", "#FFFFFF", null, null, null, null);
                }

                // A new row created here holds only isPaid; registered starts false until the step
                // below.
                eventRegistration = ScoringEngineGlobal.DataManager.CreateEventRegistration(
                    ScoringEngineGlobal.SelectedEvent.LID, 
                    _raceClass.LID,
                    _driverViewModel.SelectedDriver.LID,
                    false,
                    null,
                    false,
                    false,
                    null, 
                    null, 
                    false, 
                    isPaid,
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
            else
            {
                eventRegistration.IsPaid = isPaid;
                ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
            }

            _driverClassesViewModel.SelectedDriverClassRegistrationViewModel = this;

            if (isPaid)
            {
                TotalPaidDrivers = _totalPaidDrivers + 1;
            }
            else
            {
                TotalPaidDrivers = _totalPaidDrivers - 1;
            }

            // Marking paid also sets IsRegistered through its setter, so the enabled check and
            // plan limit apply there. If either refuses, paid stays true while registered stays
            // false. Clearing paid leaves the registration as it is.
            if (_isPaid == true && IsRegistered == false)
            {
                IsRegistered = true;
            }
            
            _driverClassesViewModel.RefreshEventInformation();
        }

        /// <summary>
        /// Persists the pill number. The nullable comparison treats null to null as unchanged and
        /// null to a number as a change. No totals are touched.
        /// </summary>
        private void UpdatePillNumber(Int64? pillNumber)
        {
            if (_pillNumber == pillNumber) return;
            _pillNumber = pillNumber;
            NotifyPropertyChanged("PillNumber");

            EventRegistration eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistration(_driverViewModel.SelectedDriver.LID, ScoringEngineGlobal.SelectedEvent.LID, _raceClass.LID);
            if (eventRegistration == null)
            {
                Driver driver = ScoringEngineGlobal.DataManager.GetDriver(_driverViewModel.SelectedDriver.LID);
                DriverProfile driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(driver.LID);
                DriverRaceClassCarInformation driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformation(driver.LID, _raceClass.LID);
                if (driverRaceClassCarInformation == null)
                {
                    driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(driver.LID, _raceClass.LID, String.Empty, "#000000", "#FFFFFF", null, null, null, null);
                }

                // A new row created here holds only the pill number, with every flag false.
                eventRegistration = ScoringEngineGlobal.DataManager.CreateEventRegistration(
                    ScoringEngineGlobal.SelectedEvent.LID, 
                    _raceClass.LID,
                    _driverViewModel.SelectedDriver.LID,
                    false,
                    null,
                    false,
                    false, 
                    null,
                    null,
                    false,
                    false,
                    _pillNumber,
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
            else
            {
                eventRegistration.PillNumber = pillNumber;
                ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
            }

            _driverClassesViewModel.SelectedDriverClassRegistrationViewModel = this;

            _driverClassesViewModel.RefreshEventInformation();
        }

        private CommandStub _keyboardSelectRaceClassCommand;
        /// <summary>
        /// Each command is created on first read and reused, so its handler is attached only once.
        /// </summary>
        public ICommand KeyboardSelectRaceClassCommand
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
        /// Toggles registration. There is no enabled check here, but UpdateIsRegistered applies it.
        /// The transponder focus request is made whether or not the registration was accepted, and
        /// after any focus UpdateIsRegistered already set.
        /// </summary>
        private void keyboardSelectRaceClassCommand_OnExecuting(Object parameter)
        {
            if (IsRegistered == false)
            {
                IsRegistered = true;
                _driverClassesViewModel.NewDriverRaceClassTransponderNumberFocus = true;
            }
            else
            {
                IsRegistered = false;
            }
        }

        private CommandStub _keyboardIsRegisteredCommand;
        public ICommand KeyboardIsRegisteredCommand
        {
            get
            {
                if (_keyboardIsRegisteredCommand == null)
                {
                    _keyboardIsRegisteredCommand = new CommandStub();
                    _keyboardIsRegisteredCommand.OnExecuting += new CommandStub.ExecutingEventHandler(keyboardIsRegisteredCommand_OnExecuting);
                }
                return _keyboardIsRegisteredCommand;
            }
        }

        /// <summary>
        /// Same toggle as the select command, but a disabled column returns before anything
        /// changes, including focus.
        /// </summary>
        private void keyboardIsRegisteredCommand_OnExecuting(Object parameter)
        {
            if (IsRegisteredColumnEnabled == false) return;
            
            if (IsRegistered == false)
            {
                IsRegistered = true;
                _driverClassesViewModel.NewDriverRaceClassTransponderNumberFocus = true;
            }
            else
            {
                IsRegistered = false;
            }
        }

        private CommandStub _removeAllRegistrationsCommand;
        public ICommand RemoveAllRegistrationsCommand
        {
            get
            {
                if (_removeAllRegistrationsCommand == null)
                {
                    _removeAllRegistrationsCommand = new CommandStub();
                    _removeAllRegistrationsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(removeAllRegistrationsCommand_OnExecuting);
                }
                return _removeAllRegistrationsCommand;
            }
        }

        /// <summary>
        /// Clears the registered flag for the whole class in the selected event. With no event
        /// selected, the lookup uses event LID 0.
        /// </summary>
        private void removeAllRegistrationsCommand_OnExecuting(Object parameter)
        {
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent?.LID ?? 0, _raceClass.LID);

            // Shows an error and stops when no loaded row is registered, so an empty class never
            // reaches the confirmation.
            if (!eventRegistrations.Where(x => x.IsRegistered).Any())
            {
                ScoringEngineGlobal.ShowErrorMessage("Remove All Registrations Error", "No registrations for this class have been found.");
                return;
            }

            // The confirmation counts only registered rows. With 12 rows, 5 of them registered, it
            // mentions 5 registrations, yet the loop below writes all 12 rows.
            if (ScoringEngineGlobal.ShowYesNoWarningMessage("Remove All Registrations Warning", String.Format("Removal of all {0} registrations for {1} can not be undone.  Are you sure you'd like to continue?", eventRegistrations.Where(x => x.IsRegistered).Count(), _raceClass.Name)) == false)
            {
                return;
            }

            // One shared context collects every update, and a single SaveChanges commits them all
            // together.
            using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (EventRegistration eventRegistration in eventRegistrations)
                {
                   eventRegistration.IsRegistered = false;
                   ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration, dbContext);
                }

                dbContext.SaveChanges();
            }

            // Reloads the parent instead of adjusting totals here, so every row and count is
            // rebuilt from the database.
            _driverClassesViewModel.Load();
        }

        private CommandStub _removeAllPaidsCommand;
        public ICommand RemoveAllPaidsCommand
        {
            get
            {
                if (_removeAllPaidsCommand == null)
                {
                    _removeAllPaidsCommand = new CommandStub();
                    _removeAllPaidsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(removeAllPaidsCommand_OnExecuting);
                }
                return _removeAllPaidsCommand;
            }
        }

        /// <summary>
        /// Same flow as removing registrations, but only the paid flag is cleared; registration
        /// flags are left unchanged.
        /// </summary>
        private void removeAllPaidsCommand_OnExecuting(Object parameter)
        {
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent?.LID ?? 0, _raceClass.LID);
            
            if (!eventRegistrations.Where(x => x.IsPaid).Any())
            {
                ScoringEngineGlobal.ShowErrorMessage("Remove All Paids Error", "No paids checked for this class have been found.");
                return;
            }

            if (ScoringEngineGlobal.ShowYesNoWarningMessage("Remove All Paids Warning", String.Format("Removal of all {0} paids checked for {1} can not be undone.  Are you sure you'd like to continue?", eventRegistrations.Where(x => x.IsPaid).Count(), _raceClass.Name)) == false)
            {
                return;
            }

            // As above, all paid updates share one context and are saved together.
            using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (EventRegistration eventRegistration in eventRegistrations)
                {
                   eventRegistration.IsPaid = false;
                   ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration, dbContext);
                }

                dbContext.SaveChanges();
            }

            // The parent reload rebuilds the paid totals and rows from the saved data.
            _driverClassesViewModel.Load();
        }

    }
}
