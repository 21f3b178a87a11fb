/*
 * Drives the schedule screen for the globally selected event. Reload fills the event's active
 * rounds. Selecting a round runs LoadRoundRaces, which rebuilds the race view models, re-points
 * the locked column, marks drivers racing back to back and rebuilds the drivers-out list. Entry
 * moves, swaps and race deletes first refuse a running race. They then write through the entry
 * view models, helpers or data manager, refresh the back-to-back marks (and the drivers-out list
 * where an entry leaves the round), and queue the round's lineup with CloudHelper. The seeding and
 * reorder panels get a new view model built on this instance each time they open, and bracket
 * export is handed to the view through an event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// View model of the schedule view: the selected event's rounds, the races of the selected
    /// round, the registered drivers not yet seeded into that round, and the panels (seeding,
    /// reorder, flyouts) that work on them.
    /// </summary>
    public class ScheduleViewModel : ViewModelBase
    {
        #region Member variables

        private ObservableCollection<Round> _rounds;
        private Round _roundSelected;
        private ObservableCollection<ScheduleRaceViewModel> _allScheduleRaceViewModels;
        private ObservableCollection<ScheduleDriverViewModel> _scheduleDriverViewModels;
        /// <summary>
        /// This holds a race view model instance. LoadRoundRaces replaces it with the new instance
        /// that has the same RaceLID, or null when that race is gone.
        /// </summary>
        private ScheduleRaceViewModel _lockedColumnScheduleRaceViewModel;
        private ScheduleReorderViewModel _scheduleReorderViewModel;
        private ScheduleSeedingViewModel _scheduleSeedingViewModel;

        /// <summary>
        /// Only the setup flyout and round options start shown. The reorder command hides them
        /// along with the other flyouts.
        /// </summary>
        private bool _isSetupFlyoutVisible;
        private bool _roundOptionsVisible;
        private bool _isRaceLockFlyoutVisible;
        private bool _isDriversFlyoutVisible;
        private bool _isReportsFlyoutVisible;
        private bool _isCreateRoundVisible;

        /// <summary>
        /// Scale factors start at 1, which means no scaling.
        /// </summary>
        private float _scaleX;
        private float _scaleY;

        private CommandStub _createRoundCommand;
        private CommandStub _reorderCommand;
        private CommandStub _exportBracketToPNGCommand;

        /// <summary>
        /// The view model does no rendering or file writing itself. With no handler attached, an
        /// export request does nothing.
        /// </summary>
        public event EventHandler BracketExportToPNGRequest;

        #endregion

        #region Constructor

        public ScheduleViewModel()
        {
            _rounds = new ObservableCollection<Round>();
            _allScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>();
            _scheduleDriverViewModels = new ObservableCollection<ScheduleDriverViewModel>();

            _isSetupFlyoutVisible = true;
            _roundOptionsVisible = true;
            _scaleX = 1;
            _scaleY = 1;
        }

        #endregion

        #region Properties

        public ObservableCollection<Round> Rounds { get { return _rounds; } }

        /// <summary>
        /// Choosing a round loads its races and the drivers not seeded into it.
        /// </summary>
        public Round RoundSelected
        {
            get { return _roundSelected; }
            set
            {
                // Only a different reference reloads, so selecting the same round object again
                // does not reload its races. Reload clears the field first so that its reselection
                // always reloads.
                if (_roundSelected != value)
                {
                    _roundSelected = value;
                    NotifyPropertyChanged("RoundSelected");
                    // RoundType and IsCurrentRoundMain derive from the selected round, so they are
                    // announced with it.
                    NotifyPropertyChanged("RoundType");
                    NotifyPropertyChanged("IsCurrentRoundMain");

                    // Races load after the notifications, and loading replaces the race list and
                    // the drivers-out list for the new round.
                    LoadRoundRaces();
                }
            }
        }

        /// <summary>
        /// With no round selected, this falls back to the enum's default value.
        /// </summary>
        public RoundType RoundType { get { return _roundSelected?.Type ?? default(RoundType); } }

        /// <summary>
        /// With no round selected, the comparison is null against Main, which gives false.
        /// </summary>
        public bool IsCurrentRoundMain { get { return _roundSelected?.Type == RoundType.Main; } }

        /// <summary>
        /// This is read through the global selected event on every get, and it is null when no
        /// event is selected.
        /// </summary>
        public long? CalneVoRaceID { get { return ScoringEngineGlobal.SelectedEvent?.CalneVoRaceID; } }

        /// <summary>
        /// The races of the selected round in their order; the reorder panel moves them in this list.
        /// </summary>
        public ObservableCollection<ScheduleRaceViewModel> AllScheduleRaceViewModels
        {
            get { return _allScheduleRaceViewModels; }
            set
            {
                if (_allScheduleRaceViewModels != value)
                {
                    _allScheduleRaceViewModels = value;
                    NotifyPropertyChanged("AllScheduleRaceViewModels");
                    // ScheduleRaceViewModels returns the same collection, so bindings to either
                    // name refresh together.
                    NotifyPropertyChanged("ScheduleRaceViewModels");
                }
            }
        }

        public ObservableCollection<ScheduleRaceViewModel> ScheduleRaceViewModels { get { return _allScheduleRaceViewModels; } }

        /// <summary>
        /// Registered drivers of the event with no entry in the selected round.
        /// </summary>
        public ObservableCollection<ScheduleDriverViewModel> ScheduleDriverViewModels { get { return _scheduleDriverViewModels; } }

        public ScheduleRaceViewModel LockedColumnScheduleRaceViewModel
        {
            get { return _lockedColumnScheduleRaceViewModel; }
            set { if (_lockedColumnScheduleRaceViewModel != value) { _lockedColumnScheduleRaceViewModel = value; NotifyPropertyChanged("LockedColumnScheduleRaceViewModel"); } }
        }

        public ScheduleReorderViewModel ScheduleReorderViewModel
        {
            get { return _scheduleReorderViewModel; }
            set { if (_scheduleReorderViewModel != value) { _scheduleReorderViewModel = value; NotifyPropertyChanged("ScheduleReorderViewModel"); } }
        }

        public ScheduleSeedingViewModel ScheduleSeedingViewModel
        {
            get { return _scheduleSeedingViewModel; }
            set { if (_scheduleSeedingViewModel != value) { _scheduleSeedingViewModel = value; NotifyPropertyChanged("ScheduleSeedingViewModel"); } }
        }

        public bool IsSetupFlyoutVisible
        {
            get { return _isSetupFlyoutVisible; }
            set { if (_isSetupFlyoutVisible != value) { _isSetupFlyoutVisible = value; NotifyPropertyChanged("IsSetupFlyoutVisible"); } }
        }

        public bool RoundOptionsVisible
        {
            get { return _roundOptionsVisible; }
            set { if (_roundOptionsVisible != value) { _roundOptionsVisible = value; NotifyPropertyChanged("RoundOptionsVisible"); } }
        }

        public bool IsRaceLockFlyoutVisible
        {
            get { return _isRaceLockFlyoutVisible; }
            set { if (_isRaceLockFlyoutVisible != value) { _isRaceLockFlyoutVisible = value; NotifyPropertyChanged("IsRaceLockFlyoutVisible"); } }
        }

        public bool IsDriversFlyoutVisible
        {
            get { return _isDriversFlyoutVisible; }
            set { if (_isDriversFlyoutVisible != value) { _isDriversFlyoutVisible = value; NotifyPropertyChanged("IsDriversFlyoutVisible"); } }
        }

        public bool IsReportsFlyoutVisible
        {
            get { return _isReportsFlyoutVisible; }
            set { if (_isReportsFlyoutVisible != value) { _isReportsFlyoutVisible = value; NotifyPropertyChanged("IsReportsFlyoutVisible"); } }
        }

        public bool IsCreateRoundVisible
        {
            get { return _isCreateRoundVisible; }
            set { if (_isCreateRoundVisible != value) { _isCreateRoundVisible = value; NotifyPropertyChanged("IsCreateRoundVisible"); } }
        }

        public float ScaleX
        {
            get { return _scaleX; }
            set { if (_scaleX != value) { _scaleX = value; NotifyPropertyChanged("ScaleX"); } }
        }

        public float ScaleY
        {
            get { return _scaleY; }
            set { if (_scaleY != value) { _scaleY = value; NotifyPropertyChanged("ScaleY"); } }
        }

        #endregion

        #region Commands

        public ICommand CreateRoundCommand
        {
            get
            {
                // The command is built on the first get, and its handler is attached only then, so
                // it never runs twice per execution.
                if (_createRoundCommand == null)
                {
                    _createRoundCommand = new CommandStub();
                    _createRoundCommand.OnExecuting += createRoundCommand_OnExecuting;
                }
                return _createRoundCommand;
            }
        }

        private void createRoundCommand_OnExecuting(object parameter)
        {
            // Each opening builds a new seeding model on this schedule, so nothing carries over
            // from an earlier create.
            ScheduleSeedingViewModel = new ScheduleSeedingViewModel(this);
            IsCreateRoundVisible = true;
        }

        public ICommand ReorderCommand
        {
            get
            {
                if (_reorderCommand == null)
                {
                    _reorderCommand = new CommandStub();
                    _reorderCommand.OnExecuting += reorderCommand_OnExecuting;
                }
                return _reorderCommand;
            }
        }

        /// <summary>
        /// Opens the reorder panel over the setup flyouts; its save and cancel close it again.
        /// </summary>
        private void reorderCommand_OnExecuting(object parameter)
        {
            // Reordering needs a selected round whose races can be moved.
            if (_roundSelected == null)
                return;

            // A new reorder model is built per opening, from the current state of this view model.
            ScheduleReorderViewModel = new ScheduleReorderViewModel(this);
            ScheduleReorderViewModel.IsVisible = true;
            IsSetupFlyoutVisible = false;
            RoundOptionsVisible = false;
            IsRaceLockFlyoutVisible = false;
            IsDriversFlyoutVisible = false;
            IsReportsFlyoutVisible = false;
        }

        public ICommand ExportBracketToPNGCommand
        {
            get
            {
                if (_exportBracketToPNGCommand == null)
                {
                    _exportBracketToPNGCommand = new CommandStub();
                    _exportBracketToPNGCommand.OnExecuting += exportBracketToPNGCommand_OnExecuting;
                }
                return _exportBracketToPNGCommand;
            }
        }

        /// <summary>
        /// The view renders the bracket into Bracket.png in the folder given as the parameter.
        /// </summary>
        private void exportBracketToPNGCommand_OnExecuting(object parameter)
        {
            // A null or non-string parameter fails the pattern, and an empty or blank path is
            // ignored too.
            if (parameter is not string path || string.IsNullOrWhiteSpace(path))
                return;

            BracketExportToPNGRequest?.Invoke(this, new EventArguments.BracketExportToPNGArguments { Path = path });
        }

        #endregion

        #region Navigation

        public void NavigateTo(object viewNavigationOptions)
        {
            // The navigation options are not read here; arriving always does a full reload of
            // rounds and races.
            Reload();
        }

        public void RefreshTo()
        {
            // This keeps the rounds list and the selection and reloads only the selected round's
            // races.
            LoadRoundRaces();
        }

        public void NavigateAway()
        {
            // Leaving the screen closes the create-round panel and drops the locked column.
            HideCreateRound();
            LockedColumnScheduleRaceViewModel = null;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the event's active rounds again, keeps the selected round where it still exists
        /// (else the last round) and loads its races.
        /// </summary>
        public void Reload()
        {
            // The LID is captured before the list is cleared, because the selection is looked up
            // again by LID and not by reference.
            long? selectedRoundLID = _roundSelected?.LID;

            _rounds.Clear();
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                // No selected event leaves the rounds empty. Otherwise the active rounds arrive
                // ordered by order number.
                foreach (Round round in ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID))
                    _rounds.Add(round);
            }

            // Clearing the field makes the setter see a change for any non-null choice, so races
            // always reload. Example: if the round with LID 5 still exists, it is selected again;
            // if it is gone, the last round is selected.
            _roundSelected = null;
            RoundSelected = _rounds.FirstOrDefault(x => x.LID == selectedRoundLID) ?? _rounds.LastOrDefault();

            // With no rounds, the setter saw null replace null and loaded nothing. This call
            // empties the races and the drivers-out list instead.
            if (_roundSelected == null)
                LoadRoundRaces();
        }

        public void LoadRoundRaces()
        {
            // The races are gathered into a list first, so AllScheduleRaceViewModels is assigned
            // and announced once instead of once per race.
            List<ScheduleRaceViewModel> scheduleRaceViewModels = new List<ScheduleRaceViewModel>();
            if (_roundSelected != null)
            {
                foreach (Race race in ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(_roundSelected.LID))
                    scheduleRaceViewModels.Add(new ScheduleRaceViewModel(this, race));
            }

            AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(scheduleRaceViewModels);

            // The locked column is re-pointed to the new instance for the same race, or set to
            // null when that race no longer exists.
            if (_lockedColumnScheduleRaceViewModel != null)
                LockedColumnScheduleRaceViewModel = scheduleRaceViewModels.FirstOrDefault(x => x.RaceLID == _lockedColumnScheduleRaceViewModel.RaceLID);

            // Both of these steps read the new race list, so they must run after the assignment
            // above.
            HighlightBackToBackDriverRaces();
            RefreshDriversOut();
        }

        /// <summary>
        /// Marks each entry whose driver also races in the race just before or just after it.
        /// </summary>
        public void HighlightBackToBackDriverRaces()
        {
            // Only neighbours count. Example: with races A, B and C in order, a driver in A and B
            // is marked next-race in A and previous-race in B, while a driver in A and C is not
            // marked.
            for (int i = 0; i < _allScheduleRaceViewModels.Count; i++)
            {
                // The first race has no previous race and the last has no next race, so empty sets
                // clear those flags.
                HashSet<long> previousDriverLIDs = i > 0 ? _allScheduleRaceViewModels[i - 1].ScheduleRaceEntryViewModels.Select(x => x.DriverLID).ToHashSet() : new HashSet<long>();
                HashSet<long> nextDriverLIDs = i < _allScheduleRaceViewModels.Count - 1 ? _allScheduleRaceViewModels[i + 1].ScheduleRaceEntryViewModels.Select(x => x.DriverLID).ToHashSet() : new HashSet<long>();

                foreach (ScheduleRaceEntryViewModel scheduleRaceEntryViewModel in _allScheduleRaceViewModels[i].ScheduleRaceEntryViewModels)
                {
                    scheduleRaceEntryViewModel.IsBackToBackPreviousRace = previousDriverLIDs.Contains(scheduleRaceEntryViewModel.DriverLID);
                    scheduleRaceEntryViewModel.IsBackToBackNextRace = nextDriverLIDs.Contains(scheduleRaceEntryViewModel.DriverLID);
                }
            }
        }

        public void RefreshOtherScheduleRaceViewModels()
        {
            // Each race view model refreshes its own view of the other races in the round.
            foreach (ScheduleRaceViewModel scheduleRaceViewModel in _allScheduleRaceViewModels)
                scheduleRaceViewModel.RefreshOtherScheduleRaceViewModels();
        }

        /// <summary>
        /// Rebuilds the drivers-out list: the event's registered drivers whose registration has no
        /// entry in the selected round.
        /// </summary>
        public void RefreshDriversOut()
        {
            // The list is cleared first, so the early return below leaves it empty when there is
            // no event or round.
            _scheduleDriverViewModels.Clear();

            if (ScoringEngineGlobal.SelectedEvent == null || _roundSelected == null)
                return;

            // These are the registrations that have an entry in any race of the selected round,
            // matched by registration and not by driver.
            HashSet<long> seededEventRegistrationLIDs = _allScheduleRaceViewModels.SelectMany(x => x.ScheduleRaceEntryViewModels).Select(x => x.EventRegistrationLID).ToHashSet();
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(ScoringEngineGlobal.SelectedEvent.LID)
                .Where(x => !seededEventRegistrationLIDs.Contains(x.LID)).ToList();

            // Drivers and classes are fetched in two batch calls for all unseeded registrations,
            // then matched in memory.
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(eventRegistrations.Select(x => x.RaceClassLID).Distinct().ToList());

            foreach (EventRegistration eventRegistration in eventRegistrations)
            {
                Driver driver = drivers.FirstOrDefault(x => x.LID == eventRegistration.DriverLID);
                RaceClass raceClass = raceClasses.FirstOrDefault(x => x.LID == eventRegistration.RaceClassLID);
                // A registration whose driver or class is not found is left out of the list.
                if (driver == null || raceClass == null)
                    continue;

                _scheduleDriverViewModels.Add(new ScheduleDriverViewModel(this, eventRegistration, driver, raceClass));
            }
        }

        public void RemoveScheduleDriverFromList(ScheduleDriverViewModel scheduleDriverViewModel)
        {
            _scheduleDriverViewModels.Remove(scheduleDriverViewModel);
        }

        /// <summary>
        /// Takes the entry out of its race (deleting it and its results) so the driver shows in
        /// the drivers-out list again. Nothing moves while the race is running.
        /// </summary>
        public void MoveRaceEntryToUnseededDriverList(ScheduleRaceEntryViewModel scheduleRaceEntryViewModel, bool isDroppedOnDriversOut)
        {
            // A running race is checked before anything is deleted, so a refused move changes
            // nothing.
            if (scheduleRaceEntryViewModel.IsRaceRunning)
            {
                ScoringEngineGlobal.ShowErrorMessage("Race Entry Move Error", "An entry cannot be removed from a race that is running.");
                return;
            }

            scheduleRaceEntryViewModel.DeleteFromRace();

            HighlightBackToBackDriverRaces();
            RefreshDriversOut();
            // The round's lineup is queued for the cloud after the refreshes.
            CloudHelper.QueueLineup(_roundSelected.LID);
        }

        /// <summary>
        /// Exchanges two entries: within one race their order numbers, across races their races.
        /// Entries of a running race do not move.
        /// </summary>
        public void SwapRaceEntries(ScheduleRaceEntryViewModel sourceScheduleRaceEntryViewModel, ScheduleRaceEntryViewModel targetScheduleRaceEntryViewModel)
        {
            // Swapping an entry with itself, or with an entry of a running race, does nothing.
            if (sourceScheduleRaceEntryViewModel == targetScheduleRaceEntryViewModel || sourceScheduleRaceEntryViewModel.IsRaceRunning || targetScheduleRaceEntryViewModel.IsRaceRunning)
                return;

            // Both race LIDs are captured first, because the cross-race branch overwrites them.
            long sourceRaceLID = sourceScheduleRaceEntryViewModel.RaceLID;
            long targetRaceLID = targetScheduleRaceEntryViewModel.RaceLID;

            using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // Within one race, only the order numbers trade places. Example: entries at 2 and
                // 5 end at 5 and 2.
                if (sourceRaceLID == targetRaceLID)
                {
                    long sourceOrderNumber = sourceScheduleRaceEntryViewModel.OrderNumber;
                    sourceScheduleRaceEntryViewModel.OrderNumber = targetScheduleRaceEntryViewModel.OrderNumber;
                    targetScheduleRaceEntryViewModel.OrderNumber = sourceOrderNumber;
                }
                else
                {
                    // Across races, each entry moves to the other race but keeps its own order
                    // number. Example: an entry at order 3 in race 10 swapped with order 1 in race
                    // 11 lands in race 11 at order 3.
                    sourceScheduleRaceEntryViewModel.RaceLID = targetRaceLID;
                    targetScheduleRaceEntryViewModel.RaceLID = sourceRaceLID;
                }

                // Both entries are written in one context and saved with a single SaveChanges.
                sourceScheduleRaceEntryViewModel.UpdateRaceEntryInDatabase(scoringEngineDbContext);
                targetScheduleRaceEntryViewModel.UpdateRaceEntryInDatabase(scoringEngineDbContext);
                scoringEngineDbContext.SaveChanges();
            }

            // Only the one or two races involved are reloaded, not the whole round.
            foreach (ScheduleRaceViewModel scheduleRaceViewModel in _allScheduleRaceViewModels.Where(x => x.RaceLID == sourceRaceLID || x.RaceLID == targetRaceLID))
                scheduleRaceViewModel.ReloadScheduleRaceViewModel();

            HighlightBackToBackDriverRaces();
            // Each changed race is announced once; a same-race swap announces a single race.
            ScoringEngineGlobal.OnRaceEditChange(sourceRaceLID);
            if (targetRaceLID != sourceRaceLID)
                ScoringEngineGlobal.OnRaceEditChange(targetRaceLID);
            CloudHelper.QueueLineup(_roundSelected.LID);
        }

        /// <summary>
        /// Shows a registration's registered state on every entry of it in the round.
        /// </summary>
        public void HighlightEventRegistrationIsRegisteredStatus(long eventRegistrationLID, bool isRegistered)
        {
            // A registration can have entries in several races of the round, and each of them is
            // updated.
            foreach (ScheduleRaceEntryViewModel scheduleRaceEntryViewModel in _allScheduleRaceViewModels.SelectMany(x => x.ScheduleRaceEntryViewModels).Where(x => x.EventRegistrationLID == eventRegistrationLID))
            {
                scheduleRaceEntryViewModel.EventRegistrationIsRegistered = isRegistered;
                // An unregistered entry gets the #FF9999 background, and a registered one gets
                // none.
                scheduleRaceEntryViewModel.BackgroundColor = isRegistered ? "Transparent" : "#FF9999";
            }
        }

        /// <summary>
        /// Deletes the race with its entries and their results. The delete command asks first;
        /// a merge that has already emptied the race does not.
        /// </summary>
        public void DeleteScheduleRaceViewModel(ScheduleRaceViewModel scheduleRaceViewModel, bool isConfirmationRequired)
        {
            if (scheduleRaceViewModel.IsRunning)
            {
                ScoringEngineGlobal.ShowErrorMessage("Delete Race Error", "A race that is running cannot be deleted.");
                return;
            }

            // The caller decides whether the user is asked; a No answer leaves the race untouched.
            if (isConfirmationRequired && !ScoringEngineGlobal.ShowYesNoWarningMessage("Delete Race", "Are you sure you want to delete this race and its entries?"))
                return;

            // A copy of the entries is walked, so the loop is not disturbed if deleting changes
            // the race's entry collection.
            foreach (ScheduleRaceEntryViewModel scheduleRaceEntryViewModel in scheduleRaceViewModel.ScheduleRaceEntryViewModels.ToList())
                RaceHelper.DeleteRaceEntryFromRace(scheduleRaceEntryViewModel.RaceEntryLID);

            // The race is soft-deleted by LID after its entries are gone.
            ScoringEngineGlobal.DataManager.SoftDeleteRaces(new List<long> { scheduleRaceViewModel.RaceLID });

            _allScheduleRaceViewModels.Remove(scheduleRaceViewModel);
            // A locked column that pointed at the deleted race is cleared, so it does not point at
            // a removed view model.
            if (_lockedColumnScheduleRaceViewModel == scheduleRaceViewModel)
                LockedColumnScheduleRaceViewModel = null;

            // The remaining races of the round get their class order numbers renumbered after the
            // removal.
            RoundHelper.NumberRaceClassOrderNumbers(_roundSelected.LID);
            HighlightBackToBackDriverRaces();
            RefreshDriversOut();
            // This announces that the round's race set changed, which differs from the per-race
            // edit notice used by swaps.
            ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
            CloudHelper.QueueLineup(_roundSelected.LID);
        }

        public void HideCreateRound()
        {
            IsCreateRoundVisible = false;
        }

        #endregion
    }
}
