/*
 * Backs a data-maintenance screen where each command runs one bulk operation against the shared
 * ScoringEngineGlobal state and its DataManager. Every public command property creates a
 * CommandStub on first read and hooks a private OnExecuting handler to it. Handlers usually check
 * preconditions and ask for confirmation. They bracket the work with OnWaitingRequest and
 * OnAvailableRequest, then report the result in a message box. Handlers that edit many records
 * open one database context, pass it to every Update call and call SaveChanges once after the
 * loop. Two date properties, defaulting to today, choose the time window of practice sessions that
 * the find and reassign tools scan.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Handles data tool operations.
    /// </summary>
    public class DataToolsViewModel : ViewModelBase, IDataErrorInfo
    {
        #region --- Private Variables ---

        /// <summary>
        /// Start of the window used by the find-unknown-drivers tool. The window runs from this
        /// local value to the same time the next day, so a value at midnight covers exactly one
        /// local calendar day.
        /// </summary>
        private DateTime _findUnknownDriversDate;
        /// <summary>
        /// Start of the window used by the reassign tool, with the same one-day span as the find
        /// window.
        /// </summary>
        private DateTime _reassignAllDriversDate;

        /// <summary>
        /// Each command field stays null until its property is first read. The getter then creates
        /// the stub and subscribes the handler once, so later reads return the same instance and
        /// never add a second subscription.
        /// </summary>
        private CommandStub? _compressDatabaseCommand;
        private CommandStub? _applyNameSmartCapitalizationCommand;
        private CommandStub? _deletePersonalTranspondersMatchingRentalsCommand;
        private CommandStub? _deleteAllPersonalTranspondersCommand;
        private CommandStub? _deleteAllPersonalNonPrimaryTranspondersCommand;
        private CommandStub? _findUnknownDriversCommand;
        private CommandStub? _reassignAllDriversCommand;
        private CommandStub? _deleteUnfinishedPracticeSessionsCommand;
        private CommandStub? _removeAllPreRegistrationsCommand;
        private CommandStub? _unRegisterAllDriversNotInRacesCommand;
        private CommandStub? _removeAllEventTranspondersCommand;
        private CommandStub? _recheckAllEventsForCompletenessCommand;

        #endregion

        #region --- Public Variables ---

        /// <summary>
        /// Bound date for the find tool. The handler reads the backing field directly, so a value
        /// set here takes effect on the next run.
        /// </summary>
        public DateTime FindUnknownDriversDate
        {
            get => _findUnknownDriversDate;
            set
            {
                // An unchanged value returns early, so writing the same date raises no
                // PropertyChanged notification.
                if (_findUnknownDriversDate == value)
                    return;

                _findUnknownDriversDate = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Bound date for the reassign tool, with the same no-op check as FindUnknownDriversDate.
        /// </summary>
        public DateTime ReassignAllDriversDate
        {
            get => _reassignAllDriversDate;
            set
            {
                if (_reassignAllDriversDate == value)
                    return;

                _reassignAllDriversDate = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region --- Constructor ---

        /// <summary>
        /// Initialize writes the backing fields directly, so construction raises no change
        /// notifications.
        /// </summary>
        public DataToolsViewModel()
        {
            Initialize();
        }

        #endregion

        #region --- Data ---

        public void Load()
        {
        }

        /// <summary>
        /// DateTime.Today has a zero time part, so both windows start at local midnight until the
        /// user picks another value.
        /// </summary>
        private void Initialize()
        {
            _findUnknownDriversDate = DateTime.Today;
            _reassignAllDriversDate = DateTime.Today;
        }

        #endregion

        #region --- Commands ---

        #region --- Data Tools ---
        /// <summary>
        /// Every command property below follows this lazy create-and-subscribe pattern.
        /// </summary>
        public ICommand CompressDatabaseCommand
        {
            get
            {
                if (_compressDatabaseCommand == null)
                {
                    _compressDatabaseCommand = new CommandStub();
                    _compressDatabaseCommand.OnExecuting += compressDatabaseCommand_OnExecuting;
                }

                return _compressDatabaseCommand;
            }
        }

        /// <summary>
        /// Compresses the database with the background workers stopped. It first records which
        /// services are running: the device-center modules, both broadcast workers and the cloud
        /// sync speed. It then stops all background threads, runs VacuumDatabase, restarts the
        /// threads, and restarts only the services that were on before. The snapshot is taken
        /// before StopBackgroundThreads so that it reflects what the user had running.
        /// </summary>
        private void compressDatabaseCommand_OnExecuting(object parameter)
        {
            // Declining returns before the wait state starts or anything is stopped.
            if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Compress Database", "TorteRex will turn off cloud syncing, TorteRex service, and broadcasting while the backup is in progress.  Do you still wish to continue?"))
                return;
            ScoringEngineGlobal.OnWaitingRequest();

            //save current STE and broadcasting status
            var serviceRunningStatus = ScoringEngineGlobal.DeviceCenterManager != null && ScoringEngineGlobal.DeviceCenterManager.IsModulesStarted;
            // The device-center check treats a missing DeviceCenterManager as not running, so no
            // restart is attempted later in that case.
            var broadcastingRunningStatus = ScoringEngineGlobal.BroadcastWorker.IsBroadcasting;
            // The second broadcast worker's state is saved separately because it is restarted
            // through its own helper below.
            var alvedorBroadcastingRunningStatus = ScoringEngineGlobal.AlvedorBroadcastWorker.IsBroadcasting;
            // With no cloud worker, 5 is passed as the sync speed when threads restart. Otherwise
            // the current speed is carried over.
            var prevCloudSyncSpeed = ScoringEngineGlobal.CloudWorker == null ? 5 : ScoringEngineGlobal.CloudWorker.SyncSpeed;

            //stop everything
            ScoringEngineGlobal.StopBackgroundThreads();

            //run compression
            try
            {
                // An exception from the vacuum is shown and logged but not rethrown. Control
                // therefore always reaches the restart steps below, whether compression succeeded
                // or not.
                ScoringEngineGlobal.DataManager.VacuumDatabase();
                ScoringEngineGlobal.ShowInformationMessage("Compress Database",
                    "Database compression has been completed successfully");
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("Compress Database", ex.ToString());
                Logger.LogAndSend("Compress Database", ex.ToString(), "ErrorLog.txt");
            }

            // Runs on both the success and the failure path. Only the saved sync speed comes from
            // the snapshot; the other two arguments are fixed to false.
            ScoringEngineGlobal.StartBackgroundThreads(false, prevCloudSyncSpeed, false);

            // The wait state ends before services are restarted, so the restarts below happen with
            // the UI already available.
            ScoringEngineGlobal.OnAvailableRequest();

            //start device center if it was running before
            if (serviceRunningStatus && ScoringEngineGlobal.DeviceCenterManager != null)
            {
                try
                {
                    // A start failure shows only the exception message. Execution then continues
                    // to the broadcast restarts, so one failed service does not block the others.
                    ScoringEngineGlobal.DeviceCenterManager.StartModules();
                }
                catch (Exception ex)
                {
                    ScoringEngineGlobal.ShowErrorMessage("TorteRex Service ON Error", ex.Message);
                }
            }

            //start broadcasting if it was running before
            if (broadcastingRunningStatus)
            {
                Helpers.LiveDataHelper.StartLiveData(false);
            }

            //start alvedor broadcasting if it was running before
            if (alvedorBroadcastingRunningStatus)
            {
                Helpers.AlvedorLiveDataHelper.StartLiveData(false);
            }
        }

        public ICommand ApplyNameSmartCapitalizationCommand
        {
            get
            {
                if (_applyNameSmartCapitalizationCommand == null)
                {
                    _applyNameSmartCapitalizationCommand = new CommandStub();
                    _applyNameSmartCapitalizationCommand.OnExecuting += applyNameSmartCapitalizationCommand_OnExecuting;
                }

                return _applyNameSmartCapitalizationCommand;
            }
        }

        /// <summary>
        /// Applies DisplayHelper.ApplySmartCapitalization to every driver's first and last name.
        /// Each driver goes to UpdateDriver with the same context, and SaveChanges is called once
        /// after the loop. There is no filtering, so every driver is passed to UpdateDriver even
        /// when the name comes back unchanged.
        /// </summary>
        private void applyNameSmartCapitalizationCommand_OnExecuting(object parameter)
        {
            if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Apply Name Smart Capitalization", "TorteRex will update all names to using smart capitalization.  There is no undo.  Do you still wish to continue?"))
                return;
            ScoringEngineGlobal.OnWaitingRequest();

            try
            {
                // Drivers are loaded before the context is created, so they do not come from db.
                var drivers = ScoringEngineGlobal.DataManager.GetDrivers();
                using (var db = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    foreach (var driver in drivers)
                    {
                        driver.FirstName = DisplayHelper.ApplySmartCapitalization(driver.FirstName);
                        driver.LastName = DisplayHelper.ApplySmartCapitalization(driver.LastName);
                        ScoringEngineGlobal.DataManager.UpdateDriver(driver, db);
                    }
                    db.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack, is shown.
                ScoringEngineGlobal.ShowErrorMessage("Apply Name Smart Capitalization", ex.ToString());
            }
            finally
            {
                // The finally block releases the wait state whether the loop finished or threw.
                ScoringEngineGlobal.OnAvailableRequest();
                ScoringEngineGlobal.ShowInformationMessage("Apply Name Smart Capitalization", "Updates completed.");
            }
        }

        public ICommand DeletePersonalTranspondersMatchingRentalsCommand
        {
            get
            {
                if (_deletePersonalTranspondersMatchingRentalsCommand == null)
                {
                    _deletePersonalTranspondersMatchingRentalsCommand = new CommandStub();
                    _deletePersonalTranspondersMatchingRentalsCommand.OnExecuting += deletePersonalTranspondersMatchingRentalsCommand_OnExecuting;
                }

                return _deletePersonalTranspondersMatchingRentalsCommand;
            }
        }

        /// <summary>
        /// Gathers the personal transponders whose Type and TransponderNumber both equal those of
        /// some rental, confirms with the count, and bulk-deletes them. This tool shows no wait
        /// state.
        /// </summary>
        private void deletePersonalTranspondersMatchingRentalsCommand_OnExecuting(object parameter)
        {
            var personalTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponders();
            var matchingTransponders = new List<DriverRaceClassTransponder>();
            foreach (var rental in ScoringEngineGlobal.DataManager.GetTransponderRentals())
            {
                // Personal transponders are checked once per rental. With rentals (A,100) and
                // (A,200) and personal entries (A,100), (B,100) and (A,200), the list holds two
                // items. If two rentals share a type and number, a personal entry matching them is
                // added once per rental.
                matchingTransponders.AddRange(personalTransponders.Where(x => x.Type == rental.Type && x.TransponderNumber == rental.TransponderNumber).ToList());
            }

            // An empty match list ends with an information message before any question, so nothing
            // is deleted and no prompt appears.
            if (matchingTransponders.Count() == 0)
            {
                ScoringEngineGlobal.ShowInformationMessage("Delete Personal Transponders Matching Rentals", "No personal transponders matched rental transponders.  No transponders to delete.");
                return;
            }

            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Delete Personal Transponders Matching Rentals", $"{matchingTransponders.Count()} personal transponder(s) found that match a rental transponder.  Proceed to delete?"))
                return;

            // Reached only after the user confirms. The whole collected list goes to one bulk
            // call.
            ScoringEngineGlobal.DataManager.BulkDeleteDriverRaceClassTransponders(matchingTransponders);

            ScoringEngineGlobal.ShowInformationMessage("Delete Personal Transponders Matching Rentals", "All personal transponders matching rentals have been deleted.");
        }

        public ICommand DeleteAllPersonalTranspondersCommand
        {
            get
            {
                if (_deleteAllPersonalTranspondersCommand == null)
                {
                    _deleteAllPersonalTranspondersCommand = new CommandStub();
                    _deleteAllPersonalTranspondersCommand.OnExecuting += deleteAllPersonalTranspondersCommand_OnExecuting;
                }

                return _deleteAllPersonalTranspondersCommand;
            }
        }

        /// <summary>
        /// Deletes every personal transponder with no confirmation step in this handler. Only the
        /// single DataManager call sits inside the wait state.
        /// </summary>
        private void deleteAllPersonalTranspondersCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            ScoringEngineGlobal.DataManager.DeleteDriverRaceClassTransponders();
            ScoringEngineGlobal.OnAvailableRequest();

            ScoringEngineGlobal.ShowInformationMessage("Delete All Personal Transponders", "All personal transponders have been deleted.");
        }

        public ICommand DeleteAllPersonalNonPrimaryTranspondersCommand
        {
            get
            {
                if (_deleteAllPersonalNonPrimaryTranspondersCommand == null)
                {
                    _deleteAllPersonalNonPrimaryTranspondersCommand = new CommandStub();
                    _deleteAllPersonalNonPrimaryTranspondersCommand.OnExecuting += deleteAllPersonalNonPrimaryTranspondersCommand_OnExecuting;
                }

                return _deleteAllPersonalNonPrimaryTranspondersCommand;
            }
        }

        /// <summary>
        /// Same flow as the delete-all handler, but calls the non-primary variant of the
        /// DataManager delete.
        /// </summary>
        private void deleteAllPersonalNonPrimaryTranspondersCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            ScoringEngineGlobal.DataManager.DeleteDriverRaceClassTranspondersNonPrimary();
            ScoringEngineGlobal.OnAvailableRequest();

            ScoringEngineGlobal.ShowInformationMessage("Delete All Personal Transponders", "All personal non-primary transponders have been deleted.");
        }

        public ICommand FindUnknownDriversCommand
        {
            get
            {
                if (_findUnknownDriversCommand == null)
                {
                    _findUnknownDriversCommand = new CommandStub();
                    _findUnknownDriversCommand.OnExecuting += findUnknownDriversCommand_OnExecuting;
                }

                return _findUnknownDriversCommand;
            }
        }

        /// <summary>
        /// Fills in the driver and class on practice sessions for the selected track. It scans the
        /// chosen one-day window, using sessions returned by the DriverLID-null query. Each
        /// session's transponder type, number and car ID are looked up through TransponderHelper,
        /// and a session is assigned only when both a driver and a race class are found.
        /// </summary>
        private void findUnknownDriversCommand_OnExecuting(object parameter)
        {
            // Both guards run before OnWaitingRequest, so their early returns leave the UI
            // available with nothing to undo.
            if (ScoringEngineGlobal.SelectedTrack == null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Practice Running Error", "A track must be selected.");
                return;
            }

            if (ScoringEngineGlobal.IsPracticeRunning)
            {
                ScoringEngineGlobal.ShowErrorMessage("Practice Running Error", "Tools can not be run while practice is running");
                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();

            var unknownUpdateCount = 0;
            using (var db = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // The window bounds are the local start value and that value plus one day, each
                // converted to UTC microseconds, for the selected track's LID.
                foreach (var practice in ScoringEngineGlobal.DataManager.GetPracticeSessionsWithDriverLIDNullStartMicrosecondsUTCRange(ScoringEngineGlobal.SelectedTrack.LID, TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(_findUnknownDriversDate), TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(_findUnknownDriversDate.AddDays(1))))
                {
                    // A session missing any of type, number or car ID is skipped. That check is
                    // also why the casts on the next line cannot see a null.
                    if (practice.TransponderType == null || practice.TransponderNumber == null || practice.CarID == null) continue;
                    // SelectedEvent may be null, in which case a null event LID is passed to the
                    // lookup.
                    var driverInformation = TransponderHelper.FindDriverInformationByTransponder(ScoringEngineGlobal.SelectedEvent?.LID, (TransponderType)practice.TransponderType, (long)practice.TransponderNumber, (long)practice.CarID);
                    // Sessions without a resolved driver or class are left untouched and
                    // uncounted. For example, with five sessions where one lacks a car ID and one
                    // has no known driver, the count reported is 3.
                    if (driverInformation.Driver == null || driverInformation.RaceClass == null) continue;
                    practice.DriverLID = driverInformation.Driver.LID;
                    practice.RaceClassLID = driverInformation.RaceClass.LID;
                    // Every update shares db, and SaveChanges runs once after the loop.
                    ScoringEngineGlobal.DataManager.UpdatePracticeSession(practice, db);
                    unknownUpdateCount += 1;
                }

                db.SaveChanges();
            }

            ScoringEngineGlobal.OnAvailableRequest();

            // The count reported here is the number of sessions updated.
            ScoringEngineGlobal.ShowInformationMessage($"Find Unknown {Helpers.DisplayHelper.DriverDisplay(true, true)}", $"Update completed.  TorteRex was able to find {unknownUpdateCount} unknown {Helpers.DisplayHelper.DriverDisplay()}(s) and assign their practice session(s).");
        }

        public ICommand ReassignAllDriversCommand
        {
            get
            {
                if (_reassignAllDriversCommand == null)
                {
                    _reassignAllDriversCommand = new CommandStub();
                    _reassignAllDriversCommand.OnExecuting += reassignAllDriversCommand_OnExecuting;
                }

                return _reassignAllDriversCommand;
            }
        }

        /// <summary>
        /// Like the find tool, but it queries every session in the window whatever its current
        /// driver, so existing assignments can be overwritten. The query runs inside the context so
        /// the confirmation can show the session count.
        /// </summary>
        private void reassignAllDriversCommand_OnExecuting(object parameter)
        {
            if (ScoringEngineGlobal.SelectedTrack == null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Practice Running Error", "A track must be selected.");
                return;
            }

            if (ScoringEngineGlobal.IsPracticeRunning)
            {
                ScoringEngineGlobal.ShowErrorMessage("Practice Running Error", "Tools can not be run while practice is running");
                return;
            }

            var updateCount = 0;
            using (var db = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // The window is built the same way as in the find tool, from
                // _reassignAllDriversDate.
                var practices = ScoringEngineGlobal.DataManager.GetPracticeSessionsByStartMicrosecondsUTCRange(ScoringEngineGlobal.SelectedTrack.LID, TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(_reassignAllDriversDate), TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(_reassignAllDriversDate.AddDays(1)));
                // Declining returns from inside the using block. The context is disposed without
                // SaveChanges, and no wait state has started yet.
                if (!ScoringEngineGlobal.ShowYesNoQuestionMessage($"Re-Assign All {Helpers.DisplayHelper.DriverDisplay(true, true)}", $"This feature will attempt to assign {practices.Count} practice session(s) to {Helpers.DisplayHelper.DriverDisplay(false, true)} based on current {Helpers.DisplayHelper.DriverDisplay()} transponders.  This could re-assign existing practice sessions from one {Helpers.DisplayHelper.DriverDisplay()} to another.  Are you sure you'd like to continue?"))
                    return;

                // The wait state starts only after the user confirms, so the prompt is shown with
                // the UI available.
                ScoringEngineGlobal.OnWaitingRequest();

                foreach (var practice in practices)
                {
                    // The same skip rule as the find tool protects the casts below.
                    if (practice.TransponderType == null || practice.TransponderNumber == null || practice.CarID == null) continue;
                    var driverInformation = TransponderHelper.FindDriverInformationByTransponder(ScoringEngineGlobal.SelectedEvent?.LID, (TransponderType)practice.TransponderType, (long)practice.TransponderNumber, (long)practice.CarID);
                    if (driverInformation.Driver == null || driverInformation.RaceClass == null) continue;
                    // Overwrites any existing DriverLID and RaceClassLID, which is how a session
                    // moves from one driver to another.
                    practice.DriverLID = driverInformation.Driver.LID;
                    practice.RaceClassLID = driverInformation.RaceClass.LID;
                    ScoringEngineGlobal.DataManager.UpdatePracticeSession(practice, db);
                    // Counts every assigned session, including those whose driver and class came
                    // out the same as before.
                    updateCount += 1;
                }

                db.SaveChanges();
            }

            ScoringEngineGlobal.OnAvailableRequest();

            ScoringEngineGlobal.ShowInformationMessage($"Re-Assign All {Helpers.DisplayHelper.DriverDisplay(true, true)}", $"Update completed.  TorteRex was able to find {updateCount} practice session(s) that matched a {Helpers.DisplayHelper.DriverDisplay()} transponder and assigned them as appropriate.");
        }

        public ICommand DeleteUnfinishedPracticeSessionsCommand
        {
            get
            {
                if (_deleteUnfinishedPracticeSessionsCommand == null)
                {
                    _deleteUnfinishedPracticeSessionsCommand = new CommandStub();
                    _deleteUnfinishedPracticeSessionsCommand.OnExecuting += deleteUnfinishedPracticeSessionsCommand_OnExecuting;
                }

                return _deleteUnfinishedPracticeSessionsCommand;
            }
        }

        /// <summary>
        /// Marks every session returned by GetPracticeSessionsByMatchingStartAndEndMicrosecondsUTC
        /// as inactive, without asking for confirmation. It is refused while practice is running.
        /// </summary>
        private void deleteUnfinishedPracticeSessionsCommand_OnExecuting(object parameter)
        {
            if (ScoringEngineGlobal.IsPracticeRunning)
            {
                ScoringEngineGlobal.ShowErrorMessage("Delete Unfinished Practice Sessions Error", "Tools can not be run while practice is running");
                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();
            using (var db = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (var practice in ScoringEngineGlobal.DataManager.GetPracticeSessionsByMatchingStartAndEndMicrosecondsUTC())
                {
                    // Only IsActive is cleared; the row stays in the database and is saved through
                    // UpdatePracticeSession.
                    practice.IsActive = false;
                    ScoringEngineGlobal.DataManager.UpdatePracticeSession(practice, db);
                }

                db.SaveChanges();
            }
            ScoringEngineGlobal.OnAvailableRequest();

            ScoringEngineGlobal.ShowInformationMessage("Delete Unfinished Practice Sessions", "Deletions complete.");
        }

        public ICommand RemoveAllPreRegistrationsCommand
        {
            get
            {
                if (_removeAllPreRegistrationsCommand == null)
                {
                    _removeAllPreRegistrationsCommand = new CommandStub();
                    _removeAllPreRegistrationsCommand.OnExecuting += removeAllPreRegistrationsCommand_OnExecuting;
                }

                return _removeAllPreRegistrationsCommand;
            }
        }

        /// <summary>
        /// Clears IsPreRegistered on every registration of the selected event. The wait state
        /// starts before the event check, so the no-event branch must release it before showing the
        /// error.
        /// </summary>
        private void removeAllPreRegistrationsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                ScoringEngineGlobal.OnAvailableRequest();
                ScoringEngineGlobal.ShowErrorMessage("Remove All Pre-Registrations", "An event must be selected.");
                return;
            }

            // The collection expression passes a one-element list holding the selected event's
            // LID.
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDList([ScoringEngineGlobal.SelectedEvent.LID]);

            ScoringEngineGlobal.OnWaitingRequest();

            using (var db = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (var eventRegistration in eventRegistrations)
                {
                    // Only registrations currently pre-registered are sent to
                    // UpdateEventRegistration; all others are left alone.
                    if (eventRegistration.IsPreRegistered)
                    {
                        eventRegistration.IsPreRegistered = false;
                        ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration, db);
                    }
                }
                // SaveChanges runs even when no registration needed changing.
                db.SaveChanges();
            }

            ScoringEngineGlobal.OnAvailableRequest();
            ScoringEngineGlobal.ShowInformationMessage("Remove All Pre-Registrations", "Removal complete.");
        }

        public ICommand UnRegisterAllDriversNotInRacesCommand
        {
            get
            {
                if (_unRegisterAllDriversNotInRacesCommand == null)
                {
                    _unRegisterAllDriversNotInRacesCommand = new CommandStub();
                    _unRegisterAllDriversNotInRacesCommand.OnExecuting += unRegisterAllDriversNotInRacesCommand_OnExecuting;
                }

                return _unRegisterAllDriversNotInRacesCommand;
            }
        }

        /// <summary>
        /// Un-registers the selected event's registrations that are still registered but have no
        /// race entry pointing at their LID. The candidates are found first, then the count is
        /// confirmed, and only then are records written.
        /// </summary>
        private void unRegisterAllDriversNotInRacesCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                ScoringEngineGlobal.OnAvailableRequest();
                ScoringEngineGlobal.ShowErrorMessage("Un-Register All Drivers Not In Races", "An event must be selected.");
                return;
            }

            //all drivers that aren't in a race
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDList([ScoringEngineGlobal.SelectedEvent.LID]);
            // Race entries for the event are loaded once and reused for every registration check
            // below.
            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByEventLID(ScoringEngineGlobal.SelectedEvent.LID);

            var updateRegistrations = new List<EventRegistration>();
            foreach (var eventRegistration in eventRegistrations)
            {
                // For each registration, all race entries are searched, so the cost is
                // registrations times entries. For example, with registered LIDs 1, 2 and 3 and
                // entries referencing only 2, registrations 1 and 3 are selected.
                if (eventRegistration.IsRegistered && !raceEntries.Where(x => x.EventRegistrationLID == eventRegistration.LID).Any())
                {
                    updateRegistrations.Add(eventRegistration);
                }
            }

            // The wait state ends before the empty check and the question, so both dialogs appear
            // with the UI available. It is raised again only after the user confirms.
            ScoringEngineGlobal.OnAvailableRequest();
            if (updateRegistrations.Count() == 0)
            {
                // An empty result is reported through the error dialog, and nothing is written.
                ScoringEngineGlobal.ShowErrorMessage("Un-Register All Drivers Not In Races", "No registrations were found not tied to a race.");
                return;
            }

            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Un-Register All Drivers Not In Races", $"{updateRegistrations.Count()} registration(s) that are not in any races were found.  Un-register them?"))
                return;

            ScoringEngineGlobal.OnWaitingRequest();

            using (var db = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (var eventRegistration in updateRegistrations)
                {
                    // Only the registrations collected above are changed, each through the shared
                    // context and one SaveChanges call.
                    eventRegistration.IsRegistered = false;
                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration, db);
                }
                db.SaveChanges();
            }

            ScoringEngineGlobal.OnAvailableRequest();
            ScoringEngineGlobal.ShowInformationMessage("Un-Register All Drivers Not In Races", "Un-registration complete.");
        }

        public ICommand RemoveAllEventTranspondersCommand
        {
            get
            {
                if (_removeAllEventTranspondersCommand == null)
                {
                    _removeAllEventTranspondersCommand = new CommandStub();
                    _removeAllEventTranspondersCommand.OnExecuting += removeAllEventTranspondersCommand_OnExecuting;
                }

                return _removeAllEventTranspondersCommand;
            }
        }

        /// <summary>
        /// Deletes all event transponder rentals assigned for the selected event. The wait state
        /// starts first, so both the no-event path and the declined path release it before
        /// returning.
        /// </summary>
        private void removeAllEventTranspondersCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                ScoringEngineGlobal.OnAvailableRequest();
                ScoringEngineGlobal.ShowErrorMessage("Remove All Event Transponders", "An event must be selected.");
                return;
            }

            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Remove All Event Transponders", "This will remove all assigned event transponder rentals for the current event.  This can not be undone.  Continue?"))
            {
                ScoringEngineGlobal.OnAvailableRequest();
                return;
            }

            // A single DataManager call keyed by the event LID does the removal. No context is
            // opened in this handler.
            ScoringEngineGlobal.DataManager.DeleteEventDriverRaceClassTransponderRentalsFromEvent(ScoringEngineGlobal.SelectedEvent.LID);
            ScoringEngineGlobal.OnAvailableRequest();
            ScoringEngineGlobal.ShowInformationMessage("Remove All Event Transponders", "All event transponders have been removed.");
        }

        public ICommand RecheckAllEventsForCompletenessCommand
        {
            get
            {
                if (_recheckAllEventsForCompletenessCommand == null)
                {
                    _recheckAllEventsForCompletenessCommand = new CommandStub();
                    _recheckAllEventsForCompletenessCommand.OnExecuting += recheckAllEventsForCompletenessCommand_OnExecuting;
                }

                return _recheckAllEventsForCompletenessCommand;
            }
        }

        /// <summary>
        /// UpdateAllEventsIsComplete returns the number of events whose completion status changed,
        /// and that number is shown in the final message.
        /// </summary>
        private void recheckAllEventsForCompletenessCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            var updatedEventCount = Helpers.EventHelper.UpdateAllEventsIsComplete();

            // The selected event object held in ScoringEngineGlobal is rechecked separately, so it
            // carries the new IsComplete value and not the one it had when it was loaded.
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                ScoringEngineGlobal.SelectedEvent.IsComplete = Helpers.EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);
            }

            ScoringEngineGlobal.OnAvailableRequest();
            ScoringEngineGlobal.ShowInformationMessage("Re-Check All Events For Completeness", $"Checks complete.  {updatedEventCount} event(s) changed completion status.");
        }

        #endregion

        #region --- IDataErrorInfo Validation ---

        /// <summary>
        /// Error is always empty, and the indexer defers to ValidateProperty, which returns null
        /// for every name, so no property on this view model ever reports a validation error.
        /// </summary>
        public string Error => string.Empty;

        public string this[string propertyName] => ValidateProperty(propertyName);

        public string? ValidateProperty(string propertyName)
        {
            return null;
        }

        #endregion

        #endregion
    }
}
