/*
 * Keeps one race of a round's schedule in step with its database row and with the entries shown
 * under it. It wraps a Race entity and its class and builds one ScheduleRaceEntryViewModel per
 * race entry; most setters write through to DataManager at once. Moving entries, adding unseeded
 * drivers, reordering, merging and multi-main seeding each run a chain of guards that may show a
 * message or ask a question, then write through DataManager, often staged in one transaction
 * context and saved once. After a write the code queues the round lineup, reloads the entries from
 * the database and asks the parent ScheduleViewModel to re-highlight back-to-back drivers. That
 * parent is the shared state: it holds the selected round, the sibling races and the reorder view
 * model.
 */
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using MEO = TorteRex.CalneVo.Objects;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// IDataErrorInfo is implemented so the merge picker can show an error. ValidateProperty checks
    /// only the merge selection and returns an empty string for every other property name, so no
    /// other binding here ever reports a validation error.
    /// </summary>
    public class ScheduleRaceViewModel : ViewModelBase, IDataErrorInfo
    {
        #region --- Private Variables (REQUIRED ALL) ---
        /// <summary>
        /// Owning schedule, set once by either constructor and never replaced. It supplies the
        /// selected round, the sibling race view models and the optional reorder view model. It is
        /// also called back after edits to refresh merge lists and back-to-back highlighting, so it
        /// must be set before Initialize and the first load run.
        /// </summary>
        private ScheduleViewModel _scheduleViewModel;
        #endregion
        #region --- Private Variables ---

        #region --- Race Information ---

        /// <summary>
        /// Bound colour name. Initialize sets it to "Transparent"; after that it changes only
        /// through the BackgroundColor setter, which callers outside this class use.
        /// </summary>
        private String _backgroundColor;

        /// <summary>
        /// Entity that nearly every property reads and writes. ReloadRaceRefreshStatus replaces it
        /// with a fresh copy from the database, so a reference to the earlier instance taken
        /// elsewhere does not see edits made after that reload.
        /// </summary>
        private Race _race;
        /// <summary>
        /// Re-read from _race.RaceClassLID on every parameterless load, so the class shown follows
        /// the race's stored class. The full constructor takes it from the caller instead.
        /// </summary>
        private RaceClass _raceClass;
        /// <summary>
        /// May be null when the class has no global counterpart; GlobalRaceClassName then shows the
        /// fixed "Local Only" label instead of a name.
        /// </summary>
        private GlobalRaceClass _globalRaceClass;
        /// <summary>
        /// A new collection is created on every load rather than updated in place. That is why each
        /// load raises a notification for the whole ScheduleRaceEntryViewModels property, and why
        /// code holding the old collection keeps a stale list.
        /// </summary>
        private ObservableCollection<ScheduleRaceEntryViewModel> _scheduleRaceEntryViewModels;

        /// <summary>
        /// The five panel flags (display edits, grid rows, invert grid, merge options, report
        /// options) are kept mutually exclusive by the toggle commands: opening one closes the
        /// other four, so at most one panel is open at a time.
        /// </summary>
        private Boolean _isRaceDisplayEditsVisible;

        private Boolean _isGridRowEditsVisible;
        private Boolean _isInvertGridVisible;

        private Boolean _isMergeOptionsVisible;

        private Boolean _isReportOptionsVisible;

        /// <summary>
        /// Not stored on the race. ReloadRaceRefreshStatus and the clear-results command derive it:
        /// a race counts as running when it has a start time but is not yet complete.
        /// </summary>
        private Boolean _isRunning;
        /// <summary>
        /// Recomputed by SetIsMultiMainRaceSeedingVisible on every load and after results are
        /// cleared, because it depends on the entry count and on the running and complete state.
        /// </summary>
        private Boolean _isMultiMainRaceSeedingVisible;
        /// <summary>
        /// Set by SetIsDeleteVisible during Initialize, from race type and multi-main numbering. It
        /// is not re-evaluated when MainNumber or MultiMainCount later change.
        /// </summary>
        private Boolean _isDeleteVisible;

        #endregion
        #region --- Race Invert Grid Information ---

        /// <summary>
        /// Count of leading entries that the invert command reverses. It starts at 0, which inverts
        /// nothing, and it is never persisted.
        /// </summary>
        private Int32 _invertTopCount;

        #endregion
        #region --- Race Merge Information ---

        /// <summary>
        /// Race chosen as the merge source from OtherScheduleRaceViewModels. Null is allowed: the
        /// merge command then does nothing and the validator reports an error.
        /// </summary>
        private ScheduleRaceViewModel _selectedOtherScheduleRaceViewModel;

        #endregion
        #region --- Race Report Information ---

        /// <summary>
        /// Both report types start from the global defaults in Initialize and can then be changed
        /// for this race only; they are not saved.
        /// </summary>
        private LineupReportType _lineupReportType;
        private StagingReportType _stagingReportType;

        #endregion

        #endregion
        #region --- Public Properties (REQUIRED ALL) ---

        #endregion
        #region --- Public Properties ---

        #region --- Race Information Editing ---

        public Boolean IsRaceDisplayEditsVisible
        {
            get { return _isRaceDisplayEditsVisible; }
            set { if (_isRaceDisplayEditsVisible != value) { _isRaceDisplayEditsVisible = value; NotifyPropertyChanged("IsRaceDisplayEditsVisible"); } }
        }

        /// <summary>
        /// A null _race.Name means "show the class name". When the user types text equal to the
        /// class name, the setter stores null, so a later class rename still shows through.
        /// Example: class "Stock", the user types "Stock", so _race.Name becomes null and the
        /// getter still returns "Stock". Any other text is stored as an override.
        /// </summary>
        public String EditableName
        {
            get { return _race.Name == null ? _raceClass.Name : _race.Name; }
            set
            {
                if (_race.Name != value)
                {
                    // The comparison runs before the assignment, so text equal to the class name
                    // is turned into null first and the override is dropped.
                    if (_raceClass.Name == value) { value = null; }

                    _race.Name = value;
                    NotifyPropertyChanged("EditableName");

                    // Persisted at once. Name is notified too because it reads the same field. The
                    // schedule is then asked to refresh the other races' merge lists so their
                    // pickers rebuild with the new race name.
                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                    NotifyPropertyChanged("Name");
                    ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
                    _scheduleViewModel.RefreshOtherScheduleRaceViewModels();
                }
            }
        }

        /// <summary>
        /// Uses the same null-means-default scheme as EditableName. The default is the race
        /// description generated by DisplayHelper, and text equal to that generated description is
        /// stored as null, so the generated text keeps following changes to the race.
        /// </summary>
        public String EditableInformation
        {
            get { return _race.Information == null ? DisplayHelper.RaceInformationDisplay(_race, true) : _race.Information; }
            set
            {
                if (_race.Information != value)
                {
                    // The generated description is computed from the current race before the new
                    // text is stored, so typing the default back in clears the override.
                    if (DisplayHelper.RaceInformationDisplay(_race, true) == value) { value = null; }

                    _race.Information = value;
                    NotifyPropertyChanged("EditableInformation");

                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                    // Information always returns the DisplayHelper text generated from _race. It
                    // is notified so bindings query it again with the updated race.
                    NotifyPropertyChanged("Information");
                    ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
                }
            }
        }

        /// <summary>
        /// A null _race.Color falls back to the class colour. Unlike name and information, a colour
        /// equal to the class colour is stored as given; only an explicit null restores the
        /// fallback.
        /// </summary>
        public String EditableColor
        {
            get { return _race.Color ?? _raceClass.Color; }
            set
            {
                if (_race.Color != value)
                {
                    _race.Color = value;
                    NotifyPropertyChanged("EditableColor");

                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                    NotifyPropertyChanged("Color");
                    ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
                    // Merge lists of the other races are refreshed here as well, just as after a
                    // name change.
                    _scheduleViewModel.RefreshOtherScheduleRaceViewModels();
                }
            }
        }

        #endregion
        #region --- Race Grid Row Editing ---

        public Boolean IsGridRowEditsVisible
        {
            get { return _isGridRowEditsVisible; }
            set { if (_isGridRowEditsVisible != value) { _isGridRowEditsVisible = value; NotifyPropertyChanged("IsGridRowEditsVisible"); } }
        }

        /// <summary>
        /// The grid and staging layout settings below each save with UpdateRace as soon as their
        /// value changes: one database write per change, with only their own property notified. Any
        /// value of the type is accepted as it stands.
        /// </summary>
        public Boolean IsGridTopSeedAlone
        {
            get { return _race.IsGridTopSeedAlone; }
            set
            {
                if (_race.IsGridTopSeedAlone != value)
                {
                    _race.IsGridTopSeedAlone = value;
                    NotifyPropertyChanged("IsGridTopSeedAlone");
                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                }
            }
        }

        public Boolean IsGridNewRowOnClassChange
        {
            get { return _race.IsGridNewRowOnClassChange; }
            set
            {
                if (_race.IsGridNewRowOnClassChange != value)
                {
                    _race.IsGridNewRowOnClassChange = value;
                    NotifyPropertyChanged("IsGridNewRowOnClassChange");
                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                }
            }
        }

        /// <summary>
        /// Any Int64 is stored as given, including 0 or negative values; nothing here limits the
        /// range.
        /// </summary>
        public Int64 GridNumberPerRow
        {
            get { return _race.GridNumberPerRow; }
            set
            {
                if (_race.GridNumberPerRow != value)
                {
                    _race.GridNumberPerRow = value;
                    NotifyPropertyChanged("GridNumberPerRow");
                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                }
            }
        }

        public StagingRowOrderType StagingRowOrderType
        {
            get { return _race.StagingRowOrderType; }
            set
            {
                if (_race.StagingRowOrderType != value)
                {
                    _race.StagingRowOrderType = value;
                    NotifyPropertyChanged("StagingRowOrderType");
                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                }
            }
        }

        /// <summary>
        /// Follows the same immediate-save pattern as GridNumberPerRow, with no range limit
        /// applied.
        /// </summary>
        public Int64 GridNumberRowIncrementor
        {
            get { return _race.GridNumberRowIncrementor; }
            set
            {
                if (_race.GridNumberRowIncrementor != value)
                {
                    _race.GridNumberRowIncrementor = value;
                    NotifyPropertyChanged("GridNumberRowIncrementor");
                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                }
            }
        }

        #endregion
        #region --- Race Invert Grid Editing ---

        public Boolean IsInvertGridVisible
        {
            get { return _isInvertGridVisible; }
            set { if (_isInvertGridVisible != value) { _isInvertGridVisible = value; NotifyPropertyChanged("IsInvertGridVisible"); } }
        }

        public Boolean IsMergeOptionsVisible
        {
            get { return _isMergeOptionsVisible; }
            set { if (_isMergeOptionsVisible != value) { _isMergeOptionsVisible = value; NotifyPropertyChanged("IsMergeOptionsVisible"); } }
        }

        public Boolean IsReportOptionsVisible
        {
            get { return _isReportOptionsVisible; }
            set { if (_isReportOptionsVisible != value) { _isReportOptionsVisible = value; NotifyPropertyChanged("IsReportOptionsVisible"); } }
        }

        /// <summary>
        /// Held only in memory. Take clamps the value: a value above the entry count selects every
        /// entry, and 0 or a negative value selects none, so applying the invert then only
        /// renumbers the entries.
        /// </summary>
        public Int32 InvertTopCount
        {
            get { return _invertTopCount; }
            set { if (_invertTopCount != value) { _invertTopCount = value; NotifyPropertyChanged("InvertTopCount"); } }
        }

        #endregion
        #region --- Race Merge Options ---

        /// <summary>
        /// Rebuilt on every read: all races in the schedule except this one, compared by RaceLID.
        /// Because each read builds a fresh list, RefreshOtherScheduleRaceViewModels only has to
        /// raise the notification for the picker to update.
        /// </summary>
        public List<ScheduleRaceViewModel> OtherScheduleRaceViewModels => _scheduleViewModel.ScheduleRaceViewModels.Where(x => x.RaceLID != RaceLID).ToList();
        /// <summary>
        /// Merge source selection. Null is valid and keeps the merge command inactive; the
        /// DebuggerStepThrough accessors only affect stepping in the debugger.
        /// </summary>
        public ScheduleRaceViewModel SelectedOtherScheduleRaceViewModel
        {
            [DebuggerStepThrough]
            get { return _selectedOtherScheduleRaceViewModel; }
            [DebuggerStepThrough]
            set
            {
                if (_selectedOtherScheduleRaceViewModel != value)
                {
                    _selectedOtherScheduleRaceViewModel = value;
                    NotifyPropertyChanged("SelectedOtherScheduleRaceViewModel");
                }
            }
        }

        #endregion
        #region --- Race Report Options ---

        /// <summary>
        /// Report type used by both the view and print lineup commands, for this race only.
        /// </summary>
        public LineupReportType LineupReportType
        {
            [DebuggerStepThrough]
            get { return _lineupReportType; }
            [DebuggerStepThrough]
            set { if (_lineupReportType != value) { _lineupReportType = value; NotifyPropertyChanged("LineupReportType"); } }
        }
        public StagingReportType StagingReportType
        {
            [DebuggerStepThrough]
            get { return _stagingReportType; }
            [DebuggerStepThrough]
            set { if (_stagingReportType != value) { _stagingReportType = value; NotifyPropertyChanged("StagingReportType"); } }
        }

        #endregion
        #region --- Race Information ---

        /// <summary>
        /// Event-level flag, read live from the selected event every time it is queried.
        /// </summary>
        public Boolean IsUsingPermanentCarNumbers => ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers;

        /// <summary>
        /// Read-only mirrors of the editable values, with the same fallbacks. The editable setters
        /// and NotifyAllRaceInformation raise their change notifications.
        /// </summary>
        public String Name => _race.Name == null ? _raceClass.Name : _race.Name;
        public String Information => DisplayHelper.RaceInformationDisplay(_race, true);
        public String Color => _race.Color ?? _raceClass.Color;
        /// <summary>
        /// Taken from the selected event, not from the race, so every race of the event reports the
        /// same value.
        /// </summary>
        public Int64? CalneVoRaceID => ScoringEngineGlobal.SelectedEvent.CalneVoRaceID;
        public String BackgroundColor
        {
            [DebuggerStepThrough]
            get { return _backgroundColor; }
            [DebuggerStepThrough]
            set { if (_backgroundColor != value) { _backgroundColor = value; NotifyPropertyChanged("BackgroundColor"); } }
        }

        /// <summary>
        /// Identity used to exclude this race from sibling lists, to match it against the
        /// race-screen selection and to raise per-race change events.
        /// </summary>
        public Int64 RaceLID => _race.LID;
        /// <summary>
        /// Unlike the other race setters, this one changes only the in-memory race and does not
        /// call UpdateRace. UpdateDatabase persists it, optionally through a caller's shared
        /// context, so several races can be reordered and saved together.
        /// </summary>
        public Int64 OrderNumber
        {
            [DebuggerStepThrough]
            get { return _race.OrderNumber; }
            [DebuggerStepThrough]
            set { if (_race.OrderNumber != value) { _race.OrderNumber = value; NotifyPropertyChanged("OrderNumber"); } }
        }

        /// <summary>
        /// Class id as stored on the race. Duplicate and seeding checks compare entries against it.
        /// </summary>
        public Int64 RaceClassLID => _race.RaceClassLID;

        /// <summary>
        /// Shows a fixed label when no global class was found for the race class; otherwise shows
        /// the global class name.
        /// </summary>
        public String GlobalRaceClassName => _globalRaceClass == null ? "Local Only" : _globalRaceClass.Name;

        public RaceType Type => _race.Type;

        public String MainLetter => _race.MainLetter;
        /// <summary>
        /// Position of this race within a multi-main series. Delete visibility, seeding visibility
        /// and the prior-leg lookup all compare it with MultiMainCount. Changing it saves the race
        /// but does not rerun those checks.
        /// </summary>
        public Int64? MainNumber
        {
            [DebuggerStepThrough]
            get { return _race.MainNumber; }
            [DebuggerStepThrough]
            set
            {
                if (_race.MainNumber != value)
                {
                    _race.MainNumber = value;
                    NotifyPropertyChanged("MainNumber");
                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                }
            }
        }
        /// <summary>
        /// Size of the multi-main series. It is saved immediately, and like MainNumber it does not
        /// re-trigger the delete or seeding visibility checks.
        /// </summary>
        public Int64 MultiMainCount
        {
            [DebuggerStepThrough]
            get { return _race.MultiMainCount; }
            [DebuggerStepThrough]
            set
            {
                if (_race.MultiMainCount != value)
                {
                    _race.MultiMainCount = value;
                    NotifyPropertyChanged("MultiMainCount");
                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                }
            }
        }

        public Int64? MainLadderFraction => _race.MainLadderFraction;
        public Boolean? MainLadderIsOdd => _race.MainLadderIsOdd;

        public BracketRoundType? BracketRoundType => _race.BracketRoundType;
        public Int64? BracketRoundOrderNumber => _race.BracketRoundOrderNumber;
        public Int64? BracketRaceOrderNumber => _race.BracketRaceOrderNumber;

        /// <summary>
        /// Set only by ReloadRaceRefreshStatus and the clear-results command, not read from the
        /// race on access. The add and move guards use it to refuse changes to a running race.
        /// </summary>
        public Boolean IsRunning
        {
            [DebuggerStepThrough]
            get { return _isRunning; }
            [DebuggerStepThrough]
            set { if (_isRunning != value) { _isRunning = value; NotifyPropertyChanged("IsRunning"); } }
        }
        /// <summary>
        /// Completion is stored on the race. It is refreshed only when _race is reloaded, or when
        /// the race object itself is changed in place.
        /// </summary>
        public Boolean IsComplete => _race.IsComplete;
        /// <summary>
        /// Computed from two sources, so code that changes either one notifies it by hand.
        /// </summary>
        public Boolean IsRunningOrIsComplete => IsRunning || IsComplete;
        /// <summary>
        /// Persisted immediately whenever the value changes.
        /// </summary>
        public Boolean IsActive
        {
            get { return _race.IsActive; }
            set
            {
                if (_race.IsActive != value)
                {
                    _race.IsActive = value;
                    NotifyPropertyChanged("IsActive");
                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                }
            }
        }
        /// <summary>
        /// Bound visibility of the seeding button; SetIsMultiMainRaceSeedingVisible sets it.
        /// </summary>
        public Boolean IsMultiMainRaceSeedingVisible
        {
            get { return _isMultiMainRaceSeedingVisible; }
            set { if (_isMultiMainRaceSeedingVisible != value) { _isMultiMainRaceSeedingVisible = value; NotifyPropertyChanged("IsMultiMainRaceSeedingVisible"); } }
        }
        public Boolean IsDeleteVisible
        {
            get { return _isDeleteVisible; }
            set { if (_isDeleteVisible != value) { _isDeleteVisible = value; NotifyPropertyChanged("IsDeleteVisible"); } }
        }
        /// <summary>
        /// The public setter replaces the whole collection. The load methods write the field
        /// directly and then raise the same notification themselves.
        /// </summary>
        public ObservableCollection<ScheduleRaceEntryViewModel> ScheduleRaceEntryViewModels
        {
            [DebuggerStepThrough]
            get { return _scheduleRaceEntryViewModels; }
            [DebuggerStepThrough]
            set { if (_scheduleRaceEntryViewModels != value) { _scheduleRaceEntryViewModels = value; NotifyPropertyChanged("ScheduleRaceEntryViewModels"); } }
        }

        #endregion

        #endregion
        #region --- Constructors (REQUIRED ALL) ---

        /// <summary>
        /// Batch constructor: the caller passes the class, the global class and lookup lists
        /// fetched once for many races, so each race is built without the queries that the
        /// parameterless load would run.
        /// </summary>
        public ScheduleRaceViewModel(ScheduleViewModel scheduleViewModel, Race race, RaceClass raceRaceClass, GlobalRaceClass globalRaceClass, List<RaceEntry> raceEntries, List<EventRegistration> eventRegistrations, List<Driver> drivers, List<DriverProfile> driverProfiles, List<Country> countries, List<RaceClass> raceClasses, List<EventNumberColor> eventNumberColors, List<EventFPVFrequency> eventFPVFrequencies, List<FPVFrequency> fpvFrequencies, List<DriverRaceClassCarInformation> driverRaceClassCarInformations, List<DriverRaceClassTransponder> driverRaceClassTransponders, List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals)
        {
            _scheduleViewModel = scheduleViewModel;
            _race = race;
            _raceClass = raceRaceClass;
            _globalRaceClass = globalRaceClass;

            // All fields must be assigned first: Initialize reads _race.Type through
            // SetIsDeleteVisible, and the load calls back into _scheduleViewModel.
            Initialize();
            LoadScheduleRaceViewModel(raceEntries, eventRegistrations, drivers, driverProfiles, countries, raceClasses, eventNumberColors, eventFPVFrequencies, fpvFrequencies, driverRaceClassCarInformations, driverRaceClassTransponders, eventDriverRaceClassTransponderRentals);

        }
        /// <summary>
        /// Lightweight constructor. The parameterless load fetches the race class, the global class
        /// and every lookup from the database for this race alone.
        /// </summary>
        public ScheduleRaceViewModel(ScheduleViewModel scheduleViewModel, Race race)
        {
            _scheduleViewModel = scheduleViewModel;
            _race = race;

            Initialize();
            LoadScheduleRaceViewModel();

        }

        #endregion

        #region --- Public Methods (REQUIRED ALL) ---

        /// <summary>
        /// Public entry point for a full reload of class, entries and lookups from the database.
        /// </summary>
        public void ReloadScheduleRaceViewModel() => LoadScheduleRaceViewModel();

        #endregion
        #region --- Public Methods ---

        /// <summary>
        /// Only raises the notification; the property builds a new list on its next read.
        /// </summary>
        public void RefreshOtherScheduleRaceViewModels()
        {
            NotifyPropertyChanged("OtherScheduleRaceViewModels");
        }

        /// <summary>
        /// Writes the current in-memory race, for example after OrderNumber has changed. The
        /// caller's context, which may be null, is passed straight through to UpdateRace so several
        /// writes can share one transaction.
        /// </summary>
        public void UpdateDatabase(ScoringEngineDbContext? transactionDbContext)
        {
            ScoringEngineGlobal.DataManager.UpdateRace(_race, transactionDbContext);
        }
        /// <summary>
        /// Replaces _race with the stored copy and then derives IsRunning. A race with a start time
        /// that is not complete counts as running; a race that never started, or one that is
        /// complete, does not. The entry view models are kept as they are; only their running and
        /// complete flags are refreshed, so other entry data is not re-read here.
        /// </summary>
        public void ReloadRaceRefreshStatus()
        {
            _race = ScoringEngineGlobal.DataManager.GetRace(_race.LID);
            NotifyAllRaceInformation();

            if (_race.StartMicrosecondsUTC != null && !_race.IsComplete)
            {
                IsRunning = true;
            }
            else
            {
                IsRunning = false;
            }

            // Both computed properties are notified again after IsRunning is set.
            // NotifyAllRaceInformation raised them before the new IsRunning value existed.
            NotifyPropertyChanged("IsComplete");
            NotifyPropertyChanged("IsRunningOrIsComplete");

            // Every entry re-checks its own running and complete state against the race.
            foreach (ScheduleRaceEntryViewModel scheduleRaceEntryViewModel in ScheduleRaceEntryViewModels)
            {
                scheduleRaceEntryViewModel.RefreshIsRunningIsComplete();
            }
        }

        /// <summary>
        /// Removes the entry from the in-memory list only; this method does not touch the database.
        /// When the last entry leaves, the race status is reloaded and the round-level change event
        /// is raised as well.
        /// </summary>
        public void RemoveRaceEntry(ScheduleRaceEntryViewModel scheduleRaceEntryViewModel)
        {
            ScheduleRaceEntryViewModels.Remove(scheduleRaceEntryViewModel);

            if (ScheduleRaceEntryViewModels.Count == 0)
            {
                ReloadRaceRefreshStatus();
                ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
            }

            // The event is raised for the RaceLID stored on the removed entry, which is always
            // raised last, whether or not the list emptied.
            ScoringEngineGlobal.OnRaceEditChange(scheduleRaceEntryViewModel.RaceLID);
        }

        /// <summary>
        /// Renumbers the entries 1..n in current collection order and saves them all with one
        /// SaveChanges. Example: entries holding order numbers 3, 5 and 9 become 1, 2 and 3. The
        /// loop walks a snapshot array rather than the live collection.
        /// </summary>
        public void ResetOrderNumbersInRace()
        {
            using (ScoringEngineDbContext? transactionDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                Int64 orderNumber = 0;
                foreach (ScheduleRaceEntryViewModel scheduleRaceEntryViewModel in _scheduleRaceEntryViewModels.ToArray())
                {
                    scheduleRaceEntryViewModel.OrderNumber = orderNumber + 1;
                    scheduleRaceEntryViewModel.UpdateRaceEntryInDatabase(transactionDbContext);
                    orderNumber += 1;
                }
                transactionDbContext.SaveChanges();
            }


            // The collection instance has not changed, so this notification is how bindings learn
            // that the order numbers moved.
            NotifyPropertyChanged("ScheduleRaceEntryViewModels");
        }

        /// <summary>
        /// Assigns car numbers 1..n in collection order and stages each update in the caller's
        /// context; nothing is committed until the caller calls SaveChanges. Existing numbers are
        /// overwritten: cars 7, 3 and 12 become 1, 2 and 3.
        /// </summary>
        public void NumberRaceEntries(ScoringEngineDbContext transactionDbContext)
        {
            Int64 carNumber = 1;

            foreach (ScheduleRaceEntryViewModel scheduleRaceEntryViewModel in ScheduleRaceEntryViewModels)
            {
                scheduleRaceEntryViewModel.CarNumber = carNumber;
                scheduleRaceEntryViewModel.UpdateRaceEntryInDatabase(transactionDbContext);

                carNumber += 1;
            }
        }

        /// <summary>
        /// Seeding is offered only when the plan allows it and this race is a later leg of a
        /// multi-main: main 2 of 2, or main 2 or 3 of 3. The race must also not be running, not be
        /// complete and have no entries yet. Example: MultiMainCount 3 with MainNumber 1 stays
        /// hidden, because the seeding command seeds from leg MainNumber - 1 and the first leg has
        /// none.
        /// </summary>
        public void SetIsMultiMainRaceSeedingVisible()
        {
            if (!PlanTypeHelper.IsMultiMainRaceSeedingVisible())
            {
                IsMultiMainRaceSeedingVisible = false;
            }
            else if (_race.Type == RaceType.MultiMainA && _race.MultiMainCount == 2 && _race.MainNumber == 2 && !IsRunningOrIsComplete && _scheduleRaceEntryViewModels.Count == 0)
            {
                IsMultiMainRaceSeedingVisible = true;
            }
            else if (_race.Type == RaceType.MultiMainA && _race.MultiMainCount == 3 && _race.MainNumber == 2 && !IsRunningOrIsComplete && _scheduleRaceEntryViewModels.Count == 0)
            {
                IsMultiMainRaceSeedingVisible = true;
            }
            else if (_race.Type == RaceType.MultiMainA && _race.MultiMainCount == 3 && _race.MainNumber == 3 && !IsRunningOrIsComplete && _scheduleRaceEntryViewModels.Count == 0)
            {
                IsMultiMainRaceSeedingVisible = true;
            }
            else
            {
                IsMultiMainRaceSeedingVisible = false;
            }
        }

        /// <summary>
        /// Delegates to the reorder view model when one exists; with none, the call does nothing.
        /// </summary>
        public void AddRaceWithinRaceList(ScheduleRaceViewModel scheduleRaceViewModel)
        {
            _scheduleViewModel.ScheduleReorderViewModel?.AddRaceWithinRaceList(this, scheduleRaceViewModel);
        }

        /// <summary>
        /// Handles a race entry dropped on the end of this race. The guards run in order, and any
        /// one that fails shows its own message and returns. A drop from this same race becomes a
        /// move to last place. A drop from another race deletes the source entry and creates a new
        /// one here, carrying seed data and flags; when both races are complete it also carries the
        /// result.
        /// </summary>
        public void AddRaceEntryAtEndOfRaceEntryList(ScheduleRaceEntryViewModel scheduleRaceEntryViewModel)
        {
            if (IsRaceRunning())
            {
                return;
            }
            // The source race id is passed so that mains sharing the source race's letter are
            // ignored, since the entry is leaving them.
            if (IsEventRegistrationAlreadyInAnotherMainWithTheSameLetter(scheduleRaceEntryViewModel.EventRegistrationLID, scheduleRaceEntryViewModel.RaceLID))
            {
                return;
            }
            // The same-class duplicate check applies only to entries coming from other races; for
            // a drop within this race it would always find the dropped entry itself.
            if (_race.LID != scheduleRaceEntryViewModel.RaceLID && IsDriverFromUnseededDriverListAlreadyInRaceInSameClass(scheduleRaceEntryViewModel.DriverLID, scheduleRaceEntryViewModel.RaceClassLID))
            {
                return;
            }

            // A true result leads to the plan check below: plans that allow the same driver twice
            // in a race ask the user to confirm, and all other plans show an error and stop.
            if (IsDriverRaceClassFromAnotherRaceAlreadyInRace(scheduleRaceEntryViewModel.DriverLID, scheduleRaceEntryViewModel.RaceClassLID, scheduleRaceEntryViewModel.RaceLID))
            {
                if (PlanTypeHelper.IsSameDriverInSameRaceAllowed())
                {
                    if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Race Entry Move", String.Format("This {0} is already in this race but for a different class.  Do you still want to add the {0}?", DisplayHelper.DriverDisplay(false, false, false))))
                    {
                        return;
                    }
                }
                else
                {
                    ScoringEngineGlobal.ShowErrorMessage("Race Entry Move Error", String.Format("This {0} is already in this race but for a different class.", DisplayHelper.DriverDisplay(false, false, false)));
                    return;
                }
            }
            // The helper returns true after showing an error when the class differs in a
            // best-qualifier-single event, so true here means the move stops.
            if (IsAdditionalClassesAllowedInARace(scheduleRaceEntryViewModel.RaceClassLID, scheduleRaceEntryViewModel.RaceClassName, scheduleRaceEntryViewModel.RaceLID))
            {
                return;
            }

            // A drop within this race only reorders; no entry is deleted or recreated.
            if (_race.LID == scheduleRaceEntryViewModel.RaceLID)
            {
                // Reordering is refused once this race is complete.
                if (!IsRaceEntrySwapWithinRaceAllowed(scheduleRaceEntryViewModel.RaceLID))
                {
                    return;
                }

                // Moving the entry to the last index keeps the relative order of every other
                // entry; ResetOrderNumbersInRace then writes the order numbers 1..n.
                _scheduleRaceEntryViewModels.Move(_scheduleRaceEntryViewModels.IndexOf(scheduleRaceEntryViewModel), _scheduleRaceEntryViewModels.Count - 1);

                ResetOrderNumbersInRace();
                ScoringEngineGlobal.OnRaceEditChange(RaceLID);

            }
            else
            {
                // Set only in the case where both races are complete and the user chooses to
                // switch the driver's registration to this race's class. Null means the new entry
                // keeps the original registration.
                EventRegistration? newEventRegistration = null;

                // Four cases, split by whether the source entry and this race are complete. Every
                // case first confirms a move between different classes. The completed cases then
                // add warnings about what happens to the result.
                if (!scheduleRaceEntryViewModel.IsComplete && !IsComplete)
                {
                    if (_raceClass.LID != scheduleRaceEntryViewModel.RaceClassLID && _race.LID != scheduleRaceEntryViewModel.RaceLID)
                    {
                        if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Race Entry Move", $"Are you sure you want to move a registration entry of class [{scheduleRaceEntryViewModel.RaceClassName}] into a race of class [{_raceClass.Name}]?"))
                        {
                            return;
                        }
                    }

                }
                else if (scheduleRaceEntryViewModel.IsComplete && !IsComplete)
                {

                    // A completed entry moving into an open race. After the class prompt, a second
                    // prompt warns that the result is lost: isResultMoved is false here, so the
                    // new entry starts with zero laps and zero time.
                    if (_raceClass.LID != scheduleRaceEntryViewModel.RaceClassLID && _race.LID != scheduleRaceEntryViewModel.RaceLID)
                    {

                        if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Race Entry Move", $"Are you sure you want to move a registration entry of class [{scheduleRaceEntryViewModel.RaceClassName}] into a race of class [{_raceClass.Name}]?"))
                        {
                            return;
                        }
                    }

                    if (scheduleRaceEntryViewModel.IsComplete)
                    {
                        if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Race Entry Move", $"The {DisplayHelper.DriverDisplay(false, false, false)} you selected comes from a completed race.\nIf you continue, the {DisplayHelper.DriverDisplay(false, false, false)}'s result will be deleted:\n\n{DisplayHelper.RaceResult(scheduleRaceEntryViewModel.IsDisqualified, scheduleRaceEntryViewModel.CompletedLaps, scheduleRaceEntryViewModel.CompletedTime, scheduleRaceEntryViewModel.IsDidNotStart, scheduleRaceEntryViewModel.IsFalseStart, scheduleRaceEntryViewModel.IsDidNotFinish)}\n\nAre you sure you'd like to move the {DisplayHelper.DriverDisplay(false, false, false)} to this race?"))
                        {
                            return;
                        }
                    }
                }
                else if (!scheduleRaceEntryViewModel.IsComplete && IsComplete)
                {
                    // An open entry moving into a completed race. Once confirmed, the new entry is
                    // given a zero result placed after all existing finishers by
                    // AddZeroResultToRaceEntry.
                    if (_raceClass.LID != scheduleRaceEntryViewModel.RaceClassLID && _race.LID != scheduleRaceEntryViewModel.RaceLID)
                    {
                        if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Race Entry Move", $"Are you sure you want to move a registration entry of class [{scheduleRaceEntryViewModel.RaceClassName}] into a race of class [{_raceClass.Name}]?"))
                        {
                            return;
                        }
                    }

                    if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Race Entry Move", $"The race you are moving the {DisplayHelper.DriverDisplay(false, false, false)} to is already completed.  This {DisplayHelper.DriverDisplay(false, false, false)} will be added to the race and marked as completing it with a result of 0/0:00.00.  Do you still wish to continue?"))
                    {
                        return;
                    }

                }
                else if (scheduleRaceEntryViewModel.IsComplete && IsComplete)
                {
                    // Both sides complete, so the result moves with the driver. When the classes
                    // differ, the user may also switch the driver's registration to this race's
                    // class.
                    if (_raceClass.LID != scheduleRaceEntryViewModel.RaceClassLID && _race.LID != scheduleRaceEntryViewModel.RaceLID)
                    {

                        // Looks for an existing registration of this driver in this race's class
                        // within the selected event.
                        newEventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationByEventLIDDriverLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, scheduleRaceEntryViewModel.DriverLID, _raceClass.LID);
                        Boolean isEventRegistrationInRound = false;
                        if (newEventRegistration != null)
                        {
                            // A registration already used by any entry shown in this round cannot
                            // be taken over. The Yes/No/Cancel choice is therefore offered only
                            // when no such registration exists or when it is unused.
                            isEventRegistrationInRound = IsEventRegistrationTiedToRaceEntryInRound(newEventRegistration.LID);
                        }

                        // Same as saying: there is no registration, or there is one that no entry
                        // in the round uses.
                        if ((newEventRegistration != null && isEventRegistrationInRound == false) || newEventRegistration == null)
                        {
                            // Yes switches the registration to this class, No keeps the old
                            // registration, and Cancel returns null and aborts with nothing
                            // changed.
                            switch (ScoringEngineGlobal.ShowYesNoCancelQuestionMessage("Race Entry Move", $"The {DisplayHelper.DriverDisplay(false, false, false)} you selected comes from a completed race.\nIf you continue, the following result will be moved:\n\n{DisplayHelper.RaceResult(scheduleRaceEntryViewModel.IsDisqualified, scheduleRaceEntryViewModel.CompletedLaps, scheduleRaceEntryViewModel.CompletedTime, scheduleRaceEntryViewModel.IsDidNotStart, scheduleRaceEntryViewModel.IsFalseStart, scheduleRaceEntryViewModel.IsDidNotFinish)}\n\nWould you like to switch the {DisplayHelper.DriverDisplay(false, false, false)}'s registration to this new class along with moving the results over?\n\nYes - Move the {DisplayHelper.DriverDisplay(false, false, false)} and result, and switch the {DisplayHelper.DriverDisplay(false, false, false)}'s race class to {_raceClass.Name}\n\nNo - Move the {DisplayHelper.DriverDisplay(false, false, false)} and result, but keep the {DisplayHelper.DriverDisplay(false, false, false)}'s race class as {scheduleRaceEntryViewModel.RaceClassName}\n" +
                                                                                   "Cancel - Cancels the move"))
                            {
                                case true:
                                    // With no registration in this class yet, one is created,
                                    // copying team, car and profile details. The driver's car
                                    // information for the class is created first when it is
                                    // missing, with an empty number and fixed default primary and
                                    // secondary colour strings.
                                    if (newEventRegistration == null)
                                    {
                                        Driver driver = ScoringEngineGlobal.DataManager.GetDriver(scheduleRaceEntryViewModel.DriverLID);
                                        DriverProfile driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(scheduleRaceEntryViewModel.DriverLID);
                                        DriverRaceClassCarInformation? driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformation(scheduleRaceEntryViewModel.DriverLID, _raceClass.LID);
                                        if (driverRaceClassCarInformation == null)
                                        {
                                            driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(driver.LID, _raceClass.LID, String.Empty, "#000000", "#FFFFFF");
                                        }

                                        newEventRegistration = ScoringEngineGlobal.DataManager.CreateEventRegistration(ScoringEngineGlobal.SelectedEvent.LID, _raceClass.LID, scheduleRaceEntryViewModel.DriverLID, false, null, false, true, null, DateTime.Now, false, false, null, null, null, null, false, false, false, null, null, null, driver.TeamName, driverRaceClassCarInformation.PermanentNumber, driverRaceClassCarInformation.PrimaryColor, driverRaceClassCarInformation.SecondaryColor, driverRaceClassCarInformation.GlobalManufacturerID, driverRaceClassCarInformation.GlobalChassisManufacturerID, driverRaceClassCarInformation.ModelName, driverRaceClassCarInformation.ModelYear, driverProfile.Hometown, driverProfile.Sponsors);

                                        if (ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformation(scheduleRaceEntryViewModel.DriverLID, _raceClass.LID) == null)
                                        {
                                            ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(scheduleRaceEntryViewModel.DriverLID, _raceClass.LID, String.Empty, "#000000", "#FFFFFF");
                                        }
                                    }
                                    else
                                    {
                                        // An existing registration that is marked unregistered is
                                        // re-activated rather than duplicated.
                                        if (!newEventRegistration.IsRegistered)
                                        {
                                            newEventRegistration.IsRegistered = true;
                                            ScoringEngineGlobal.DataManager.UpdateEventRegistration(newEventRegistration);
                                        }
                                    }
                                    break;
                                case false:
                                    // No: the old registration is kept, and the result still moves
                                    // with the entry.
                                    newEventRegistration = null;
                                    break;
                                case null:
                                    return;
                            }
                        }
                        else if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Race Entry Move", $"The {DisplayHelper.DriverDisplay(false, false, false)} you selected comes from a completed race.\nIf you continue, the following result will be moved:\n\n{DisplayHelper.RaceResult(scheduleRaceEntryViewModel.IsDisqualified, scheduleRaceEntryViewModel.CompletedLaps, scheduleRaceEntryViewModel.CompletedTime, scheduleRaceEntryViewModel.IsDidNotStart, scheduleRaceEntryViewModel.IsFalseStart, scheduleRaceEntryViewModel.IsDidNotFinish)}\n\nAre you sure you'd like to move the {DisplayHelper.DriverDisplay(false, false, false)} to this race?"))
                        {
                            return;
                        }
                    }
                    else if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Race Entry Move", $"The {DisplayHelper.DriverDisplay(false, false, false)} you selected comes from a completed race.\nIf you continue, the following result will be moved:\n\n{DisplayHelper.RaceResult(scheduleRaceEntryViewModel.IsDisqualified, scheduleRaceEntryViewModel.CompletedLaps, scheduleRaceEntryViewModel.CompletedTime, scheduleRaceEntryViewModel.IsDidNotStart, scheduleRaceEntryViewModel.IsFalseStart, scheduleRaceEntryViewModel.IsDidNotFinish)}\n\nAre you sure you'd like to move the {DisplayHelper.DriverDisplay(false, false, false)} to this race?"))
                    {
                        return;
                    }

                }

                // From here on the move is committed. The source entry is deleted first, and its
                // view model's properties are then read to build the new entry.
                scheduleRaceEntryViewModel.DeleteFromRace();

                Int64 eventRegistrationLID = scheduleRaceEntryViewModel.EventRegistrationLID;
                // When the registration was switched, the old registration is marked unregistered
                // and the new entry points at the new registration.
                if (newEventRegistration != null)
                {
                    EventRegistration? oldEventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistration(scheduleRaceEntryViewModel.EventRegistrationLID);
                    oldEventRegistration.IsRegistered = false;
                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(oldEventRegistration);
                    eventRegistrationLID = newEventRegistration.LID;
                }

                TransponderRentalColor? transponderRentalColor = scheduleRaceEntryViewModel.TransponderRentalColor;
                Int64? transponderRentalNumber = scheduleRaceEntryViewModel.TransponderRentalNumber;
                Int64? transponderRentalTransponderNumber = scheduleRaceEntryViewModel.TransponderRentalTransponderNumber;

                // A rental transponder number already used by another entry in this race is not
                // shared. The first free rental of that type is assigned instead, or the rental is
                // cleared when none is left. The user is told the outcome either way.
                if (scheduleRaceEntryViewModel.TransponderRentalTransponderNumber != null && IsTransponderRentalAlreadyAssignedThisRace(TransponderType.Active, scheduleRaceEntryViewModel.TransponderRentalTransponderNumber))
                {
                    TransponderRental? transponderRental = AssignAvailableTransponderRentalForRace();
                    if (transponderRental != null)
                    {
                        transponderRentalColor = transponderRental.Color;
                        transponderRentalNumber = transponderRental.Number;
                        transponderRentalTransponderNumber = transponderRental.TransponderNumber;

                        ScoringEngineGlobal.ShowInformationMessage("New Transponder Rental", $"{scheduleRaceEntryViewModel.DriverName} has been re-assigned transponder rental {DisplayHelper.TransponderRentalDisplay(transponderRental.Color, transponderRental.Number)} for this race.");
                    }
                    else
                    {
                        transponderRentalColor = null;
                        transponderRentalNumber = null;
                        transponderRentalTransponderNumber = null;

                        ScoringEngineGlobal.ShowErrorMessage("New Transponder Rental", $"{scheduleRaceEntryViewModel.DriverName} has had their transponder rental removed for this race.  No more were available.");
                    }
                }

                // The same reassignment for GPS rentals, checked only against the GPS rental
                // numbers of this race's entries.
                TransponderRentalColor? gpsTransponderRentalColor = scheduleRaceEntryViewModel.GPSTransponderRentalColor;
                Int64? gpsTransponderRentalNumber = scheduleRaceEntryViewModel.GPSTransponderRentalNumber;
                Int64? gpsTransponderRentalTransponderNumber = scheduleRaceEntryViewModel.GPSTransponderRentalTransponderNumber;

                if (scheduleRaceEntryViewModel.GPSTransponderRentalTransponderNumber != null && IsTransponderRentalAlreadyAssignedThisRace(TransponderType.GPS, scheduleRaceEntryViewModel.GPSTransponderRentalTransponderNumber))
                {
                    TransponderRental? transponderRental = AssignAvailableGPSTransponderRentalForRace();
                    if (transponderRental != null)
                    {
                        gpsTransponderRentalColor = transponderRental.Color;
                        gpsTransponderRentalNumber = transponderRental.Number;
                        gpsTransponderRentalTransponderNumber = transponderRental.TransponderNumber;

                        ScoringEngineGlobal.ShowInformationMessage("New Transponder Rental", $"{scheduleRaceEntryViewModel.DriverName} has been re-assigned GPS transponder rental {DisplayHelper.TransponderRentalDisplay(transponderRental.Color, transponderRental.Number)} for this race.");
                    }
                    else
                    {
                        gpsTransponderRentalColor = null;
                        gpsTransponderRentalNumber = null;
                        gpsTransponderRentalTransponderNumber = null;

                        ScoringEngineGlobal.ShowErrorMessage("New Transponder Rental", $"{scheduleRaceEntryViewModel.DriverName} has had their GPS transponder rental removed for this race.  No more were available.");
                    }
                }

                // A frequency the entry already has is kept as is. Only a null frequency is
                // replaced by the first unused event frequency, so isVideoFrequencyChanged becomes
                // true only when a null frequency received a free one.
                Int64? available = KeepOrFindFirstOpenRaceEntryEventFPVFrequencyVideoFrequency(_scheduleRaceEntryViewModels, scheduleRaceEntryViewModel.VideoFrequency);
                Boolean isVideoFrequencyChanged = scheduleRaceEntryViewModel.VideoFrequency != available;
                // A finished entry moved into a completed race brings its result with it.
                Boolean isResultMoved = IsComplete && scheduleRaceEntryViewModel.IsComplete;
                // The new entry takes the lowest free order slot and keeps its car number when
                // that number is free in this race. Seed data and DNS/DQ/DNF flags carry over, and
                // so do the completed laps and time of a result moved between completed races;
                // other timing fields start empty.
                RaceEntry raceEntry = ScoringEngineGlobal.DataManager.CreateRaceEntry(_race.LID, eventRegistrationLID, FindFirstOpenRaceEntryOrderNumber(_scheduleRaceEntryViewModels), KeepOrFindFirstOpenRaceEntryCarNumber(_scheduleRaceEntryViewModels, scheduleRaceEntryViewModel.CarNumber), transponderRentalColor, transponderRentalNumber, transponderRentalTransponderNumber, gpsTransponderRentalColor, gpsTransponderRentalNumber, gpsTransponderRentalTransponderNumber, isVideoFrequencyChanged, available, scheduleRaceEntryViewModel.SeedPosition, scheduleRaceEntryViewModel.SeedResult, null, scheduleRaceEntryViewModel.IsDisqualified, scheduleRaceEntryViewModel.DisqualifiedReason, scheduleRaceEntryViewModel.IsDidNotStart, scheduleRaceEntryViewModel.IsFalseStart, scheduleRaceEntryViewModel.IsDidNotFinish, false, null, null, null, null, null, null, null, null, null, null, null, isResultMoved ? scheduleRaceEntryViewModel.CompletedLaps : 0, 0, 0M, 0, 0M, isResultMoved ? scheduleRaceEntryViewModel.CompletedTime : 0M, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, 0, 0M);
                // The round's lineup is queued once the new entry exists, before any result
                // recalculation.
                TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueLineup(_scheduleViewModel.RoundSelected.LID);
                // In a completed race the new entry needs a place. An entry without a result gets
                // a zero result after the last finisher; an entry whose result was moved triggers
                // recalculation of positions and points.
                if (IsComplete)
                {
                    if (!scheduleRaceEntryViewModel.IsComplete)
                    {
                        AddZeroResultToRaceEntry(raceEntry);
                    }
                    else
                    {
                        RecalculateRaceResultWithAddedRaceEntry();
                    }
                }
                // The reload rebuilds this race's entries from the database, so the new entry
                // appears with its stored values.
                LoadScheduleRaceViewModel();
                _scheduleViewModel.HighlightBackToBackDriverRaces();

                ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
            }
        }

        /// <summary>
        /// Handles an entry dropped onto a target entry of this race. Entries from running or
        /// complete races on either side are refused outright. Within one race this is a move plus
        /// a renumber. Across races the source entry's view model is moved by rewriting its race,
        /// order, car number and frequency in place rather than recreating it, and the target and
        /// later entries shift down.
        /// </summary>
        public void AddRaceEntryWithinRaceEntryList(ScheduleRaceEntryViewModel sourceScheduleRaceEntryViewModel, ScheduleRaceEntryViewModel targetScheduleRaceEntryViewModel)
        {
            if (sourceScheduleRaceEntryViewModel.IsRunningOrIsComplete || targetScheduleRaceEntryViewModel.IsRunningOrIsComplete)
            {
                ScoringEngineGlobal.ShowErrorMessage("Race Entry Move", "You can not move entries for races that are running or complete.");
                return;
            }
            if (sourceScheduleRaceEntryViewModel.RaceLID != targetScheduleRaceEntryViewModel.RaceLID)
            {
                // Cross-race checks against this race's current entries. The same driver and class
                // is a hard stop. The same driver in another class depends on the plan. A class
                // mismatch is refused in best-qualifier-single events and otherwise confirmed.
                if (_scheduleRaceEntryViewModels.Where(x => x.DriverLID == sourceScheduleRaceEntryViewModel.DriverLID && x.RaceClassLID == sourceScheduleRaceEntryViewModel.RaceClassLID).ToList().Count > 0)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Race Entry Move", $"This {DisplayHelper.DriverDisplay(false, false, false)} is already in this race for this class and can not be added twice.");
                    return;
                }
                if (_scheduleRaceEntryViewModels.Where(x => x.DriverLID == sourceScheduleRaceEntryViewModel.DriverLID).ToList().Count > 0)
                {
                    if (PlanTypeHelper.IsSameDriverInSameRaceAllowed())
                    {
                        if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Race Entry Move", $"This {DisplayHelper.DriverDisplay(false, false, false)} is already in this race but for a different class.  Do you still want to add the {DisplayHelper.DriverDisplay(false, false, false)}?"))
                        {
                            return;
                        }
                    }
                    else
                    {
                        ScoringEngineGlobal.ShowErrorMessage("Race Entry Move Error", $"This {DisplayHelper.DriverDisplay(false, false, false)} is already in this race but for a different class.");
                        return;
                    }
                }
                if (sourceScheduleRaceEntryViewModel.RaceClassLID != _raceClass.LID)
                {
                    if (ScoringEngineGlobal.SelectedEvent.Type == EventType.BestQualifierSingle)
                    {
                        ScoringEngineGlobal.ShowErrorMessage("Race Entry Move", $"In a best qualifier combined classes event you cannot move a registration entry of class [{sourceScheduleRaceEntryViewModel.RaceClassName}] into a race of class [{_raceClass.Name}].  The race classes must be the same.");
                        return;
                    }

                    if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Race Entry Move", $"Are you sure you want to move a registration entry of class [{sourceScheduleRaceEntryViewModel.RaceClassName}] into a race of class [{_raceClass.Name}]?"))
                    {
                        return;
                    }
                }
            }

            // Same race: ObservableCollection.Move shifts the entries between the two indexes,
            // then every entry is renumbered 1..n in one transaction. Example: A,B,C,D with D
            // dropped onto B gives Move(3,1), so A,D,B,C.
            if (sourceScheduleRaceEntryViewModel.RaceLID == targetScheduleRaceEntryViewModel.RaceLID)
            {
                using (ScoringEngineDbContext? transactionDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    Int32 sourceIndex = _scheduleRaceEntryViewModels.IndexOf(sourceScheduleRaceEntryViewModel);
                    Int32 targetIndex = _scheduleRaceEntryViewModels.IndexOf(targetScheduleRaceEntryViewModel);

                    _scheduleRaceEntryViewModels.Move(sourceIndex, targetIndex);

                    for (Int32 i = 0; i < _scheduleRaceEntryViewModels.Count; i++)
                    {
                        _scheduleRaceEntryViewModels[i].OrderNumber = i + 1;
                        _scheduleRaceEntryViewModels[i].UpdateRaceEntryInDatabase(transactionDbContext);
                    }

                    transactionDbContext.SaveChanges();
                }

                ScoringEngineGlobal.OnRaceEditChange(sourceScheduleRaceEntryViewModel.RaceLID);
            }
            else
            {
                // Called first, while the source's RaceLID still names its old race.
                sourceScheduleRaceEntryViewModel.RemoveFromRaceInMemoryAndResetOrderNumbersInRace();

                // Captured before RaceLID is overwritten, so that both the old and the new race
                // can be signalled afterwards.
                Int64 previousRaceLID = sourceScheduleRaceEntryViewModel.RaceLID;

                using (ScoringEngineDbContext? transactionDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    // This race is split at the target's order number. Entries before it keep
                    // their numbers; the target and every entry after it are renumbered behind the
                    // inserted source.
                    ObservableCollection<ScheduleRaceEntryViewModel> beforeAddedScheduleRaceEntryViewModels = new(_scheduleRaceEntryViewModels.Where(x => x.OrderNumber < targetScheduleRaceEntryViewModel.OrderNumber));
                    ObservableCollection<ScheduleRaceEntryViewModel> afterAddedScheduleRaceEntryViewModels = new(_scheduleRaceEntryViewModels.Where(x => x.OrderNumber >= targetScheduleRaceEntryViewModel.OrderNumber));

                    // The source takes the target's race and order slot. It keeps its car number
                    // if that number is free here, and otherwise takes the lowest free number.
                    sourceScheduleRaceEntryViewModel.RaceLID = targetScheduleRaceEntryViewModel.RaceLID;
                    sourceScheduleRaceEntryViewModel.OrderNumber = targetScheduleRaceEntryViewModel.OrderNumber;
                    sourceScheduleRaceEntryViewModel.CarNumber = KeepOrFindFirstOpenRaceEntryCarNumber(_scheduleRaceEntryViewModels, sourceScheduleRaceEntryViewModel.CarNumber);
                    // Any frequency the source already has is kept; a null frequency takes the
                    // first frequency no entry here uses.
                    sourceScheduleRaceEntryViewModel.UpdateVideoFrequency(KeepOrFindFirstOpenRaceEntryEventFPVFrequencyVideoFrequency(_scheduleRaceEntryViewModels, sourceScheduleRaceEntryViewModel.VideoFrequency));

                    if (sourceScheduleRaceEntryViewModel.TransponderRentalTransponderNumber != null && IsTransponderRentalAlreadyAssignedThisRace(TransponderType.Active, sourceScheduleRaceEntryViewModel.TransponderRentalTransponderNumber))
                    {
                        TransponderRental? transponderRental = AssignAvailableTransponderRentalForRace();
                        if (transponderRental != null)
                        {
                            sourceScheduleRaceEntryViewModel.TransponderRentalColor = transponderRental.Color;
                            sourceScheduleRaceEntryViewModel.TransponderRentalNumber = transponderRental.Number;
                            sourceScheduleRaceEntryViewModel.TransponderRentalTransponderNumber = transponderRental.TransponderNumber;

                            ScoringEngineGlobal.ShowInformationMessage("New Transponder Rental", $"{sourceScheduleRaceEntryViewModel.DriverName} has been re-assigned transponder rental {DisplayHelper.TransponderRentalDisplay(transponderRental.Color, transponderRental.Number)} for this race.");
                        }
                        else
                        {
                            sourceScheduleRaceEntryViewModel.TransponderRentalColor = null;
                            sourceScheduleRaceEntryViewModel.TransponderRentalNumber = null;
                            sourceScheduleRaceEntryViewModel.TransponderRentalTransponderNumber = null;

                            ScoringEngineGlobal.ShowErrorMessage("New Transponder Rental", $"{sourceScheduleRaceEntryViewModel.DriverName} has had their transponder rental removed for this race.  No more were available.");
                        }
                    }

                    if (sourceScheduleRaceEntryViewModel.GPSTransponderRentalTransponderNumber != null && IsTransponderRentalAlreadyAssignedThisRace(TransponderType.GPS, sourceScheduleRaceEntryViewModel.GPSTransponderRentalTransponderNumber))
                    {
                        TransponderRental? transponderRental = AssignAvailableGPSTransponderRentalForRace();
                        if (transponderRental != null)
                        {
                            sourceScheduleRaceEntryViewModel.GPSTransponderRentalColor = transponderRental.Color;
                            sourceScheduleRaceEntryViewModel.GPSTransponderRentalNumber = transponderRental.Number;
                            sourceScheduleRaceEntryViewModel.GPSTransponderRentalTransponderNumber = transponderRental.TransponderNumber;

                            ScoringEngineGlobal.ShowInformationMessage("New Transponder Rental", $"{sourceScheduleRaceEntryViewModel.DriverName} has been re-assigned GPS transponder rental {DisplayHelper.TransponderRentalDisplay(transponderRental.Color, transponderRental.Number)} for this race.");
                        }
                        else
                        {
                            sourceScheduleRaceEntryViewModel.GPSTransponderRentalColor = null;
                            sourceScheduleRaceEntryViewModel.GPSTransponderRentalNumber = null;
                            sourceScheduleRaceEntryViewModel.GPSTransponderRentalTransponderNumber = null;

                            ScoringEngineGlobal.ShowErrorMessage("New Transponder Rental", $"{sourceScheduleRaceEntryViewModel.DriverName} has had their GPS transponder rental removed for this race.  No more were available.");
                        }
                    }

                    // Staged in the shared context with the source's new race, order, car number,
                    // frequency and rentals.
                    sourceScheduleRaceEntryViewModel.UpdateRaceEntryInDatabase(transactionDbContext);
                    // Adding the source to the before-set marks its order slot as taken for the
                    // renumbering loop below.
                    beforeAddedScheduleRaceEntryViewModels.Add(sourceScheduleRaceEntryViewModel);

                    // Each following entry takes the lowest order number not yet in the growing
                    // set, and gaps below the target are filled first. Example: before = {1,2} and
                    // target 3; the source takes 3, the old target becomes 4 and the next entry
                    // becomes 5.
                    foreach (ScheduleRaceEntryViewModel afterAddedScheduleRaceEntryViewModel in afterAddedScheduleRaceEntryViewModels)
                    {
                        afterAddedScheduleRaceEntryViewModel.OrderNumber = FindFirstOpenRaceEntryOrderNumber(beforeAddedScheduleRaceEntryViewModels);
                        afterAddedScheduleRaceEntryViewModel.CarNumber = afterAddedScheduleRaceEntryViewModel.CarNumber;
                        afterAddedScheduleRaceEntryViewModel.UpdateRaceEntryInDatabase(transactionDbContext);
                        beforeAddedScheduleRaceEntryViewModels.Add(afterAddedScheduleRaceEntryViewModel);
                    }

                    // One SaveChanges commits the moved entry and every shifted entry together.
                    transactionDbContext.SaveChanges();
                }

                // Both the old and the new race are signalled, so each can refresh.
                ScoringEngineGlobal.OnRaceEditChange(previousRaceLID);
                ScoringEngineGlobal.OnRaceEditChange(sourceScheduleRaceEntryViewModel.RaceLID);
            }

            // These three steps run for both same-race and cross-race moves.
            TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueLineup(_scheduleViewModel.RoundSelected.LID);
            LoadScheduleRaceViewModel();
            _scheduleViewModel.HighlightBackToBackDriverRaces();
        }

        /// <summary>
        /// Adds a driver from the unseeded list as a new entry at the first free order number. The
        /// entry gets car number 1 or the lowest free number, no rentals, and zero timing. In a
        /// completed race the entry is placed after the current last finisher and positions and
        /// points are recalculated. The driver leaves the unseeded list at the end.
        /// </summary>
        public void AddScheduleDriverAtEndOfRaceEntryList(ScheduleDriverViewModel scheduleDriverViewModel)
        {
            if (IsRaceRunning())
            {
                return;
            }

            // Null means there is no source race, so no main letter is excluded from the check.
            if (IsEventRegistrationAlreadyInAnotherMainWithTheSameLetter(scheduleDriverViewModel.EventRegistrationLID, null))
            {
                return;
            }
            if (IsDriverFromUnseededDriverListAlreadyInRaceInSameClass(scheduleDriverViewModel.DriverLID, scheduleDriverViewModel.RaceClassLID))
            {
                return;
            }
            // Reached only after the same-class check passed, so true here means the driver is
            // already in this race under another class.
            if (IsDriverFromUnseededDriverListAlreadyInRace(scheduleDriverViewModel.DriverLID, scheduleDriverViewModel.RaceClassLID))
            {
                if (PlanTypeHelper.IsSameDriverInSameRaceAllowed())
                {
                    if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Race Entry Move", $"This {DisplayHelper.DriverDisplay(false, false, false)} is already in this race but for a different class.  Do you still want to add the {DisplayHelper.DriverDisplay(false, false, false)}?"))
                    {
                        return;
                    }
                }
                else
                {
                    ScoringEngineGlobal.ShowErrorMessage("Race Entry Move Error", $"This {DisplayHelper.DriverDisplay(false, false, false)} is already in this race but for a different class.");
                    return;
                }
            }

            if (_raceClass.LID != scheduleDriverViewModel.RaceClassLID)
            {
                if (ScoringEngineGlobal.SelectedEvent.Type == EventType.BestQualifierSingle)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Race Entry Move", $"In a best qualifier combined classes event you cannot move a registration entry of class [{scheduleDriverViewModel.RaceClassName}] into a race of class [{_raceClass.Name}].  The race classes must be the same.");
                    return;
                }

                if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Race Entry Move", $"Are you sure you want to move a registration entry of class [{scheduleDriverViewModel.RaceClassName}] into a race of class [{_raceClass.Name}]?"))
                {
                    return;
                }
            }

            if (IsComplete)
            {
                if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Race Entry Move", $"This race is already completed.  The {DisplayHelper.DriverDisplay(false, false, false)} will be added to the race with a result of 0/0:00.00.  Do you still wish to continue?"))
                {
                    return;
                }
            }

            // Example for the car number: when cars 1, 2 and 4 are taken, the request for 1 falls
            // through to 3.
            Int64 orderNumber = FindFirstOpenRaceEntryOrderNumber(_scheduleRaceEntryViewModels);
            Int64 carNumber = KeepOrFindFirstOpenRaceEntryCarNumber(_scheduleRaceEntryViewModels, 1);
            Int64? available = KeepOrFindFirstOpenRaceEntryEventFPVFrequencyVideoFrequency(_scheduleRaceEntryViewModels, null);
            // The entry returned by GetLastRoundRaceEntries for this registration decides whether
            // the assigned frequency counts as changed. With no such entry, or with no free
            // frequency, the flag stays false.
            RaceEntry? lastRoundRaceEntry = TorteRex.ScoringEngine.ViewModel.Helpers.RoundHelper.GetLastRoundRaceEntries(_race.RoundLID).Where(x => x.EventRegistrationLID == scheduleDriverViewModel.EventRegistrationLID).FirstOrDefault();
            Boolean isVideoFrequencyChanged = false;
            if (lastRoundRaceEntry != null && available != null)
            {
                isVideoFrequencyChanged = lastRoundRaceEntry.VideoFrequency != available;
            }

            RaceEntry? raceEntry = ScoringEngineGlobal.DataManager.CreateRaceEntry(_race.LID, scheduleDriverViewModel.EventRegistrationLID, orderNumber, carNumber, null, null, null, null, null, null, isVideoFrequencyChanged, available, null, null, null, false, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, 0, 0, 0M, 0, 0M, 0M, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, 0, 0M);
            TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueLineup(_scheduleViewModel.RoundSelected.LID);
            if (IsComplete)
            {
                // Entries are re-read from the database because the new entry is not in the
                // in-memory list yet.
                List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLID(_race.LID);

                Int64 raceFinalPositionOverall = 1;
                Int64 raceFinalPositionInClass = 1;

                // The new entry is placed after the highest existing positions, and starts at 1
                // when no entry has one. Example: overall positions 1, 2, 3 and null give 4; no
                // positions at all give 1.
                if (raceEntries.Where(x => x.FinalPositionOverall != null).Count() > 0)
                {
                    raceFinalPositionOverall = (Int64)raceEntries.Max(x => x.FinalPositionOverall) + 1;
                }
                if (raceEntries.Where(x => x.FinalPositionInClass != null).Count() > 0)
                {
                    raceFinalPositionInClass = (Int64)raceEntries.Max(x => x.FinalPositionInClass) + 1;
                }
                raceEntry.FinalPositionOverall = raceFinalPositionOverall;
                raceEntry.FinalPositionInClass = raceFinalPositionInClass;
                ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry);

                // Race positions are then recomputed through RaceHelper, and points through
                // PointsHelper for the selected round and this race.
                TorteRex.ScoringEngine.ViewModel.Helpers.RaceHelper.UpdateRaceEntryPositions(ScoringEngineGlobal.SelectedEvent.LID, _race.LID);
                TorteRex.ScoringEngine.ViewModel.Helpers.PointsHelper.UpdateRace(_scheduleViewModel.RoundSelected, _race);
            }

            LoadScheduleRaceViewModel();
            _scheduleViewModel.HighlightBackToBackDriverRaces();
            // The driver leaves the unseeded list only after the entry is saved and this race is
            // reloaded.
            _scheduleViewModel.RemoveScheduleDriverFromList(scheduleDriverViewModel);
            ScoringEngineGlobal.OnRaceEditChange(_race.LID);
        }
        /// <summary>
        /// Inserts an unseeded driver at the target entry's order number inside one transaction and
        /// pushes the target and every later entry down. Unlike the add at the end of the list, a
        /// running or complete target is refused instead of giving the driver a zero result.
        /// </summary>
        public void AddScheduleDriverWithinRaceEntryList(ScheduleDriverViewModel sourceScheduleDriverViewModel, ScheduleRaceEntryViewModel targetScheduleRaceEntryViewModel)
        {
            if (IsRaceRunning())
            {
                return;
            }

            if (IsEventRegistrationAlreadyInAnotherMainWithTheSameLetter(sourceScheduleDriverViewModel.EventRegistrationLID, null))
            {
                return;
            }
            if (IsDriverFromUnseededDriverListAlreadyInRaceInSameClass(sourceScheduleDriverViewModel.DriverLID, sourceScheduleDriverViewModel.RaceClassLID))
            {
                return;
            }
            if (IsDriverFromUnseededDriverListAlreadyInRace(sourceScheduleDriverViewModel.DriverLID, sourceScheduleDriverViewModel.RaceClassLID))
            {
                if (PlanTypeHelper.IsSameDriverInSameRaceAllowed())
                {
                    if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Race Entry Move", $"This {DisplayHelper.DriverDisplay(false, false, false)} is already in this race but for a different class.  Do you still want to add the {DisplayHelper.DriverDisplay(false, false, false)}?"))
                    {
                        return;
                    }
                }
                else
                {
                    ScoringEngineGlobal.ShowErrorMessage("Race Entry Move Error", $"This {DisplayHelper.DriverDisplay(false, false, false)} is already in this race but for a different class.");
                    return;
                }
            }

            if (targetScheduleRaceEntryViewModel.IsRunningOrIsComplete)
            {
                ScoringEngineGlobal.ShowErrorMessage("Race Entry Move", $"You can not move {DisplayHelper.DriverDisplay(false, true, false)} into race entries that are in a race that is running or complete.");
                return;
            }

            if (sourceScheduleDriverViewModel.RaceClassLID != _raceClass.LID)
            {
                if (ScoringEngineGlobal.SelectedEvent.Type == EventType.BestQualifierSingle)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Race Entry Move", $"In a best qualifier combined classes event you cannot move a registration entry of class [{sourceScheduleDriverViewModel.RaceClassName}] into a race of class [{_raceClass.Name}].  The race classes must be the same.");
                    return;
                }

                if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Race Entry Move", $"Are you sure you want to move a registration entry of class [{sourceScheduleDriverViewModel.RaceClassName}] into a race of class [{_raceClass.Name}]?"))
                {
                    return;
                }
            }

            using (ScoringEngineDbContext? transactionDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                ObservableCollection<ScheduleRaceEntryViewModel> beforeAddedScheduleRaceEntryViewModels = new(_scheduleRaceEntryViewModels.Where(x => x.OrderNumber < targetScheduleRaceEntryViewModel.OrderNumber));
                ObservableCollection<ScheduleRaceEntryViewModel> afterAddedScheduleRaceEntryViewModels = new(_scheduleRaceEntryViewModels.Where(x => x.OrderNumber >= targetScheduleRaceEntryViewModel.OrderNumber));
                // The new entry takes the target's number. That number is passed as
                // excludeOrderNumber because the new entry is not in the before-set. Example:
                // before = {1,2} and an insert at 3; the target becomes 4 and the next entry
                // becomes 5.
                Int64 orderNumber = targetScheduleRaceEntryViewModel.OrderNumber;
                Int64 carNumber = KeepOrFindFirstOpenRaceEntryCarNumber(_scheduleRaceEntryViewModels, 1);
                Int64? available = KeepOrFindFirstOpenRaceEntryEventFPVFrequencyVideoFrequency(_scheduleRaceEntryViewModels, null);
                RaceEntry? lastRoundRaceEntry = TorteRex.ScoringEngine.ViewModel.Helpers.RoundHelper.GetLastRoundRaceEntries(_race.RoundLID).Where(x => x.EventRegistrationLID == sourceScheduleDriverViewModel.EventRegistrationLID).FirstOrDefault();
                Boolean isVideoFrequencyChanged = false;
                if (lastRoundRaceEntry != null && available != null)
                {
                    isVideoFrequencyChanged = lastRoundRaceEntry.VideoFrequency != available;
                }

                // Created in the shared context, so it commits together with the shifted entries.
                ScoringEngineGlobal.DataManager.CreateRaceEntry(_race.LID, sourceScheduleDriverViewModel.EventRegistrationLID, orderNumber, carNumber, null, null, null, null, null, null, isVideoFrequencyChanged, available, null, null, null, false, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, 0, 0, 0M, 0, 0M, 0M, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, 0, 0M, transactionDbContext);

                foreach (ScheduleRaceEntryViewModel afterAddedScheduleRaceEntryViewModel in afterAddedScheduleRaceEntryViewModels)
                {
                    afterAddedScheduleRaceEntryViewModel.OrderNumber = FindFirstOpenRaceEntryOrderNumber(beforeAddedScheduleRaceEntryViewModels, orderNumber);
                    afterAddedScheduleRaceEntryViewModel.CarNumber = afterAddedScheduleRaceEntryViewModel.CarNumber;
                    afterAddedScheduleRaceEntryViewModel.UpdateRaceEntryInDatabase(transactionDbContext);
                    beforeAddedScheduleRaceEntryViewModels.Add(afterAddedScheduleRaceEntryViewModel);
                }

                transactionDbContext.SaveChanges();
            }

            TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueLineup(_scheduleViewModel.RoundSelected.LID);
            LoadScheduleRaceViewModel();
            _scheduleViewModel.HighlightBackToBackDriverRaces();
            _scheduleViewModel.RemoveScheduleDriverFromList(sourceScheduleDriverViewModel);
            ScoringEngineGlobal.OnRaceEditChange(targetScheduleRaceEntryViewModel.RaceLID);
        }

        /// <summary>
        /// Returns true, after explaining, when this race is running; entries must then be added
        /// from the race screen.
        /// </summary>
        private Boolean IsRaceRunning()
        {
            if (IsRunning)
            {
                ScoringEngineGlobal.ShowErrorMessage("Race Entry Move", $"You can not add a {DisplayHelper.DriverDisplay(false, false, false)} to a currently running race on this screen.  Switch to the race screen and have the {DisplayHelper.DriverDisplay(false, false, false)} cross the loop to add them.");
                return true;
            }

            return false;
        }
        /// <summary>
        /// Applies only in main rounds: a registration may not sit in two mains with the same
        /// letter under different classes. Races in the round containing the registration are
        /// loaded; those with the source race's letter and those of this race's class are dropped.
        /// Example: a registration in class X main B, added from the unseeded list to class Y main
        /// B, is blocked. When the drop comes from that X main B race, its letter is excluded and
        /// the move passes.
        /// </summary>
        private Boolean IsEventRegistrationAlreadyInAnotherMainWithTheSameLetter(Int64 eventRegistrationLID, Int64? fromRaceLID)
        {
            if (_scheduleViewModel.RoundSelected.Type != RoundType.Main)
            {
                return false;
            }

            Race? fromRace = null;
            if (fromRaceLID != null)
            {
                fromRace = ScoringEngineGlobal.DataManager.GetRace((Int64)fromRaceLID);
            }

            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByEventLIDRoundLIDEventRegistrationLID(ScoringEngineGlobal.SelectedEvent.LID, _scheduleViewModel.RoundSelected.LID, eventRegistrationLID);

            if (fromRace != null)
            {
                races = races.Where(x => x.MainLetter != fromRace?.MainLetter).ToList();
            }
            // RaceClassLID here is this race's class, so races of the same class never block.
            races = races.Where(x => x.RaceClassLID != RaceClassLID).ToList();

            if (races.Where(x => x.MainLetter == MainLetter).Any())
            {
                ScoringEngineGlobal.ShowErrorMessage("Add Driver Error", $"This registration is already in a {DisplayHelper.RaceInformationDisplay(_race, false)} for a different class and can not be added to this race.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// When the source race is this race, every entry is filtered out and the check always
        /// passes. Otherwise the same driver and class shows an error and returns true. The same
        /// driver in any other class returns true without a message, leaving the caller to ask.
        /// </summary>
        private Boolean IsDriverRaceClassFromAnotherRaceAlreadyInRace(Int64 driverLID, Int64 raceClassLID, Int64 fromRaceLID)
        {
            if (_scheduleRaceEntryViewModels.Where(x => x.DriverLID == driverLID && x.RaceClassLID == raceClassLID && x.RaceLID != fromRaceLID).ToList().Count > 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Race Entry Move", $"This {DisplayHelper.DriverDisplay(false, false, false)} is already in this race for this class and can not be added twice.");
                return true;
            }
            if (_scheduleRaceEntryViewModels.Where(x => x.DriverLID == driverLID && x.RaceLID != fromRaceLID).ToList().Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true after an error when the classes differ and the source is another race in a
        /// best-qualifier-single event; callers stop on true.
        /// </summary>
        private Boolean IsAdditionalClassesAllowedInARace(Int64 fromRaceClassLID, String fromRaceClassName, Int64 fromRaceLID)
        {
            if (_raceClass.LID != fromRaceClassLID && _race.LID != fromRaceLID && ScoringEngineGlobal.SelectedEvent.Type == EventType.BestQualifierSingle)
            {
                ScoringEngineGlobal.ShowErrorMessage("Race Entry Move", $"In a best qualifier combined classes event you cannot move a registration entry of class [{fromRaceClassName}] into a race of class [{_raceClass.Name}].  The registration's class must match the race's class.");
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns false with an error when entries are reordered inside a completed race.
        /// </summary>
        private Boolean IsRaceEntrySwapWithinRaceAllowed(Int64 fromRaceLID)
        {
            if (_race.LID == fromRaceLID && IsComplete)
            {
                ScoringEngineGlobal.ShowErrorMessage("Race Entry Move", $"{DisplayHelper.DriverDisplay(true, true, false)} that have already finished in the race can not be re-ordered.");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Scans the entries of every race in the schedule for the registration and stops at the
        /// first match.
        /// </summary>
        private Boolean IsEventRegistrationTiedToRaceEntryInRound(Int64 eventRegistrationLID)
        {
            foreach (ScheduleRaceViewModel scheduleRaceViewModel in _scheduleViewModel.ScheduleRaceViewModels)
            {
                if (scheduleRaceViewModel.ScheduleRaceEntryViewModels.Where(x => x.EventRegistrationLID == eventRegistrationLID).Any())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hard duplicate check: the same driver and class already here shows an error and returns
        /// true.
        /// </summary>
        private Boolean IsDriverFromUnseededDriverListAlreadyInRaceInSameClass(Int64 driverLID, Int64 raceClassLID)
        {
            if (_scheduleRaceEntryViewModels.Where(x => x.DriverLID == driverLID && x.RaceClassLID == raceClassLID).ToList().Count > 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Race Entry Move", $"This {DisplayHelper.DriverDisplay(false, false, false)} is already in this race for this class and can not be added twice.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the driver has any entry in this race, in any class; no message is shown.
        /// </summary>
        private Boolean IsDriverFromUnseededDriverListAlreadyInRace(Int64 driverLID, Int64 raceClassLID)
        {
            if (_scheduleRaceEntryViewModels.Where(x => x.DriverLID == driverLID).ToList().Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives an entry added to a completed race the next overall and in-class positions after
        /// the current maxima. Then positions, lap positions, points and round and event completion
        /// are recomputed. Max over nullable values returns null when no entry has one, and
        /// GetValueOrDefault turns that into 0. Example: highest overall position 6 gives 7; none
        /// gives 1.
        /// </summary>
        private void AddZeroResultToRaceEntry(RaceEntry raceEntry)
        {
            _ = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationByEventRegistrationLID(raceEntry.EventRegistrationLID);

            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLID(_race.LID);
            Int64 raceFinalPositionOverall = raceEntries.Max(x => x.FinalPositionOverall).GetValueOrDefault() + 1;
            Int64 raceFinalPositionInClass = raceEntries.Max(x => x.FinalPositionInClass).GetValueOrDefault() + 1;

            raceEntry.FinalPositionOverall = raceFinalPositionOverall;
            raceEntry.FinalPositionInClass = raceFinalPositionInClass;
            ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry);
            TorteRex.ScoringEngine.ViewModel.Helpers.RaceHelper.UpdateRaceEntryPositions(ScoringEngineGlobal.SelectedEvent.LID, _race.LID);
            TorteRex.ScoringEngine.ViewModel.Helpers.RaceHelper.UpdateRaceLapPositions(_race.LID);
            TorteRex.ScoringEngine.ViewModel.Helpers.PointsHelper.UpdateRace(_scheduleViewModel.RoundSelected, _race);
            TorteRex.ScoringEngine.ViewModel.Helpers.RoundHelper.UpdateRoundCheckIsComplete(_scheduleViewModel.RoundSelected.LID);
            // The helper's result is written back to the selected event in memory.
            ScoringEngineGlobal.SelectedEvent.IsComplete = TorteRex.ScoringEngine.ViewModel.Helpers.EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);

        }

        /// <summary>
        /// Used when a moved entry brings its result: its laps and time already exist, so only the
        /// derived positions, lap positions, points and round and event completion are recomputed.
        /// </summary>
        private void RecalculateRaceResultWithAddedRaceEntry()
        {
            TorteRex.ScoringEngine.ViewModel.Helpers.RaceHelper.UpdateRaceEntryPositions(ScoringEngineGlobal.SelectedEvent.LID, _race.LID);
            TorteRex.ScoringEngine.ViewModel.Helpers.RaceHelper.UpdateRaceLapPositions(_race.LID);
            TorteRex.ScoringEngine.ViewModel.Helpers.PointsHelper.UpdateRace(_race.LID);
            TorteRex.ScoringEngine.ViewModel.Helpers.RoundHelper.UpdateRoundCheckIsComplete(_scheduleViewModel.RoundSelected.LID);
            ScoringEngineGlobal.SelectedEvent.IsComplete = TorteRex.ScoringEngine.ViewModel.Helpers.EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);
        }

        #endregion

        #region --- Private Methods (REQUIRED ALL) ---

        /// <summary>
        /// Sets display defaults before the first load. Fields are written directly so no
        /// notifications fire during construction, except for IsDeleteVisible, which goes through
        /// its setter.
        /// </summary>
        private void Initialize()
        {
            _backgroundColor = "Transparent";

            _isRaceDisplayEditsVisible = false;

            _isGridRowEditsVisible = false;

            _isRunning = false;
            SetIsDeleteVisible();

            _lineupReportType = ScoringEngineGlobal.LineupReportType;
            _stagingReportType = ScoringEngineGlobal.StagingReportType;
        }

        /// <summary>
        /// Heats, exhibitions, MultiMainA races and bracket rounds can always be deleted. A plain
        /// Main can be deleted only as a later leg of a multi-main, with count and number both
        /// above 1; any other type cannot. A null MainNumber compares false. Example: Main with
        /// MultiMainCount 3 and MainNumber 1 is hidden; with MainNumber 2 it is shown.
        /// </summary>
        private void SetIsDeleteVisible()
        {
            switch (_race.Type)
            {
                case RaceType.Heat:
                    IsDeleteVisible = true;
                    break;
                case RaceType.Exhibition:
                    IsDeleteVisible = true;
                    break;
                case RaceType.MultiMainA:
                    IsDeleteVisible = true;
                    break;
                case RaceType.BracketRound:
                    IsDeleteVisible = true;
                    break;
                case RaceType.Main:
                    if (_race.MultiMainCount > 1 && _race.MainNumber > 1)
                    {
                        IsDeleteVisible = true;
                    }
                    else
                    {
                        IsDeleteVisible = false;
                    }
                    break;
                default:
                    IsDeleteVisible = false;
                    break;

            }
        }

        /// <summary>
        /// Refreshes the class and global class, loads this race's entries by order number, and
        /// fetches every lookup keyed by their registrations in batches, so the overload below
        /// matches entries in memory. Number colours are fetched only when the event uses them;
        /// otherwise an empty list leaves every entry without a colour.
        /// </summary>
        private void LoadScheduleRaceViewModel()
        {
            _raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(_race.RaceClassLID);
            // May return null; GlobalRaceClassName then shows the local-only label.
            _globalRaceClass = ScoringEngineGlobal.DataManager.GetGlobalRaceClass(_raceClass.GlobalRaceClassID);

            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(_race.LID);
            List<Int64> eventRegistrationLIDs = raceEntries.Select(x => x.EventRegistrationLID).ToList();

            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(eventRegistrationLIDs);
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers.Select(x => x.LID).ToList());
            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventRegistrationLIDList(eventRegistrationLIDs);

            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(eventRegistrationLIDs);
            List<EventNumberColor> eventNumberColors = ScoringEngineGlobal.SelectedEvent.IsUsingNumberColors ? ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(_scheduleViewModel.RoundSelected.EventLID) : new();

            List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(_scheduleViewModel.RoundSelected.EventLID);
            List<FPVFrequency> fpvFrequencies = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();

            List<DriverRaceClassTransponder> driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(eventRegistrationLIDs);

            // These are rentals in use across the whole event, not only this race; the overload
            // below matches them per driver and class.
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsInUseByEventLID(ScoringEngineGlobal.SelectedEvent.LID);

            LoadScheduleRaceViewModel(raceEntries, eventRegistrations, drivers, driverProfiles, countries, raceClasses, eventNumberColors, eventFPVFrequencies, fpvFrequencies, driverRaceClassCarInformations, driverRaceClassTransponders, eventDriverRaceClassTransponderRentals);
        }
        /// <summary>
        /// Builds one entry view model per race entry, in the order given. Each lookup takes the
        /// first match. Registration, driver, profile and class are dereferenced by later lookups,
        /// so the lists must contain them for every entry. Car information, colour, frequency,
        /// transponders and rentals may be null.
        /// </summary>
        private void LoadScheduleRaceViewModel(List<RaceEntry> raceEntries, List<EventRegistration> eventRegistrations, List<Driver> drivers, List<DriverProfile> driverProfiles, List<Country> countries, List<RaceClass> raceClasses, List<EventNumberColor> eventNumberColors, List<EventFPVFrequency> eventFPVFrequencies, List<FPVFrequency> fpvFrequencies, List<DriverRaceClassCarInformation> driverRaceClassCarInformations, List<DriverRaceClassTransponder> driverRaceClassTransponders, List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals)
        {
            _scheduleRaceEntryViewModels = new ObservableCollection<ScheduleRaceEntryViewModel>();

            foreach (RaceEntry raceEntry in raceEntries)
            {
                EventRegistration? eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();
                Driver? driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                DriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                Country? country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();
                RaceClass? raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();

                DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();
                // The number colour is matched by car number, so renumbering cars changes the
                // colour shown after the next load.
                EventNumberColor? carNumberEventNumberColor = eventNumberColors.Where(x => x.Number == raceEntry.CarNumber).FirstOrDefault();

                EventFPVFrequency? eventFPVFrequencyVideoFrequency = eventFPVFrequencies.Where(x => x.Frequency == raceEntry.VideoFrequency).FirstOrDefault();

                // Active and GPS transponders are picked separately by type for the same driver
                // and class.
                DriverRaceClassTransponder? transponder = driverRaceClassTransponders.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.Active).FirstOrDefault();
                DriverRaceClassTransponder? gpsTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.GPS).FirstOrDefault();

                EventDriverRaceClassTransponderRental? transponderRental = eventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.Active).FirstOrDefault();
                EventDriverRaceClassTransponderRental? gpsTransponderRental = eventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.GPS).FirstOrDefault();

                _scheduleRaceEntryViewModels.Add(new ScheduleRaceEntryViewModel(this, _scheduleViewModel, raceEntry, eventRegistration, driver, country, raceClass, carNumberEventNumberColor, eventFPVFrequencyVideoFrequency, driverRaceClassCarInformation, transponder, transponderRental, gpsTransponder, gpsTransponderRental));
            }

            // Needed because the field was replaced without going through the property setter.
            NotifyPropertyChanged("ScheduleRaceEntryViewModels");

            // Every load re-runs the schedule-wide back-to-back highlight and the seeding
            // visibility check, which depends on the entry count.
            _scheduleViewModel.HighlightBackToBackDriverRaces();
            SetIsMultiMainRaceSeedingVisible();
        }

        /// <summary>
        /// Linear search from 1 for the lowest order number that no given entry uses and that is
        /// not excludeOrderNumber. The default 0 excludes nothing, since the search starts at 1.
        /// Example: used 1, 2 and 4 with exclude 3 gives 5; with exclude 0 it gives 3. The loop
        /// ends because the list is finite.
        /// </summary>
        private Int64 FindFirstOpenRaceEntryOrderNumber(ObservableCollection<ScheduleRaceEntryViewModel> takenScheduleRaceEntryViewModels, Int64 excludeOrderNumber = 0)
        {
            Int64 orderNumber = 1;

            while (true)
            {
                if (!takenScheduleRaceEntryViewModels.Where(x => x.OrderNumber == orderNumber).Any() && orderNumber != excludeOrderNumber)
                {
                    return orderNumber;
                }

                orderNumber += 1;
            }
        }

        /// <summary>
        /// Keeps the requested car number when no given entry uses it; otherwise returns the lowest
        /// unused number from 1 up. Example: used 1, 2 and 5; a request for 5 gives 3, a request
        /// for 7 gives 7.
        /// </summary>
        private Int64 KeepOrFindFirstOpenRaceEntryCarNumber(ObservableCollection<ScheduleRaceEntryViewModel> scheduleRaceEntryViewModels, Int64 carNumber)
        {
            if (!scheduleRaceEntryViewModels.Where(x => x.CarNumber == carNumber).Any())
            {
                return carNumber;
            }

            Int64 newCarNumber = 1;
            while (scheduleRaceEntryViewModels.Where(x => x.CarNumber == newCarNumber).Any())
            {
                newCarNumber += 1;
            }

            return newCarNumber;
        }
        /// <summary>
        /// A frequency that is already set comes back unchanged, even if another entry here uses
        /// it. A null frequency gets the first event frequency, in the order returned, whose id no
        /// given entry holds; the result is null when every one is taken.
        /// </summary>
        private Int64? KeepOrFindFirstOpenRaceEntryEventFPVFrequencyVideoFrequency(ObservableCollection<ScheduleRaceEntryViewModel> scheduleRaceEntryViewModels, Int64? videoFrequency)
        {
            if (videoFrequency != null)
            {
                return videoFrequency;
            }

            List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(_scheduleViewModel.RoundSelected.EventLID);
            List<Int64> eventFPVFrequencyLIDsUsed = scheduleRaceEntryViewModels.Where(x => x.EventFPVFrequencyLID != null).Select(x => (Int64)x.EventFPVFrequencyLID).ToList();
            List<Int64> eventFPVFrequenciesAvailable = eventFPVFrequencies.Select(x => x.LID).Except(eventFPVFrequencyLIDsUsed).ToList();

            if (eventFPVFrequenciesAvailable.Count == 0)
            {
                return null;
            }
            return eventFPVFrequencies.Where(x => x.LID == eventFPVFrequenciesAvailable[0]).FirstOrDefault()?.Frequency;
        }

        /// <summary>
        /// Compares only the number for the given type against this race's entries. A null number
        /// is never treated as assigned.
        /// </summary>
        private Boolean IsTransponderRentalAlreadyAssignedThisRace(TransponderType type, Int64? transponderRentalTransponderNumber)
        {
            if (transponderRentalTransponderNumber == null)
            {
                return false;
            }

            foreach (ScheduleRaceEntryViewModel scheduleRaceEntryViewModel in ScheduleRaceEntryViewModels)
            {
                if (type == TransponderType.Active && scheduleRaceEntryViewModel.TransponderRentalTransponderNumber == transponderRentalTransponderNumber)
                {
                    return true;
                }
                if (type == TransponderType.GPS && scheduleRaceEntryViewModel.GPSTransponderRentalTransponderNumber == transponderRentalTransponderNumber)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the Active rentals returned by GetTransponderRentalsInUseByType, removes those
        /// already on entries in this race, and returns the first one left. It returns null when
        /// the list is empty or every rental is taken. Nothing is saved here; the caller stores the
        /// choice on the entry.
        /// </summary>
        private TransponderRental? AssignAvailableTransponderRentalForRace()
        {
            List<TransponderRental> transponderRentalsInUse = ScoringEngineGlobal.DataManager.GetTransponderRentalsInUseByType(TransponderType.Active);
            if (transponderRentalsInUse.Count == 0)
            {
                return null;
            }
            else
            {
                foreach (ScheduleRaceEntryViewModel scheduleRaceEntryViewModel in ScheduleRaceEntryViewModels)
                {
                    TransponderRental? usedSTransponderRental = transponderRentalsInUse.Where(x => x.TransponderNumber == scheduleRaceEntryViewModel.TransponderRentalTransponderNumber).FirstOrDefault();
                    if (usedSTransponderRental != null)
                    {
                        _ = transponderRentalsInUse.Remove(usedSTransponderRental);
                    }
                }
                if (transponderRentalsInUse.Count > 0)
                {
                    return transponderRentalsInUse[0];
                }
            }
            return null;
        }

        /// <summary>
        /// GPS counterpart, matched against each entry's GPS rental number.
        /// </summary>
        private TransponderRental? AssignAvailableGPSTransponderRentalForRace()
        {
            List<TransponderRental> transponderRentalsInUse = ScoringEngineGlobal.DataManager.GetTransponderRentalsInUseByType(TransponderType.GPS);
            if (transponderRentalsInUse.Count == 0)
            {
                return null;
            }
            else
            {
                foreach (ScheduleRaceEntryViewModel scheduleRaceEntryViewModel in ScheduleRaceEntryViewModels)
                {
                    TransponderRental? usedSTransponderRental = transponderRentalsInUse.Where(x => x.TransponderNumber == scheduleRaceEntryViewModel.GPSTransponderRentalTransponderNumber).FirstOrDefault();
                    if (usedSTransponderRental != null)
                    {
                        _ = transponderRentalsInUse.Remove(usedSTransponderRental);
                    }
                }
                if (transponderRentalsInUse.Count > 0)
                {
                    return transponderRentalsInUse[0];
                }
            }
            return null;
        }

        #region --- Notifications ---

        /// <summary>
        /// Raised after _race is replaced, so that the display properties reading _race refresh.
        /// The editable and grid-setting properties are not in this list.
        /// </summary>
        private void NotifyAllRaceInformation()
        {
            NotifyPropertyChanged("CalneVoRaceID");
            NotifyPropertyChanged("BackgroundColor");
            NotifyPropertyChanged("RaceLID");
            NotifyPropertyChanged("OrderNumber");
            NotifyPropertyChanged("RaceClassLID");
            NotifyPropertyChanged("Name");
            NotifyPropertyChanged("Information");
            NotifyPropertyChanged("Color");
            NotifyPropertyChanged("GlobalRaceClassName");
            NotifyPropertyChanged("Type");
            NotifyPropertyChanged("MainLetter");
            NotifyPropertyChanged("MainNumber");
            NotifyPropertyChanged("MultiMainCount");
            NotifyPropertyChanged("MainLadderFraction");
            NotifyPropertyChanged("MainLadderIsOdd");
            NotifyPropertyChanged("BracketRoundType");
            NotifyPropertyChanged("BracketRoundOrderNumber");
            NotifyPropertyChanged("BracketRaceOrderNumber");
            NotifyPropertyChanged("IsRunning");
            NotifyPropertyChanged("IsComplete");
            NotifyPropertyChanged("IsRunningOrIsComplete");
            NotifyPropertyChanged("IsActive");
        }
        /// <summary>
        /// Moves every entry of the chosen race into this one, then deletes that race. Any shared
        /// registration is a hard error. A shared driver in another class is allowed only if the
        /// plan permits it and the user agrees. Each entry is deleted from its race and recreated
        /// here at the lowest free order number, keeping car number, rentals and frequency where
        /// free and carrying seed data and flags; timing starts empty.
        /// </summary>
        private void MergeAllScheduleRaceEntryViewModelsFromScheduleRaceViewModelBelow(ScheduleRaceViewModel scheduleRaceViewModel)
        {
            String mergeWarning = String.Empty;

            // Compares the distinct registrations of this race with the other race and lists every
            // clash in one message.
            foreach (Int64 distinctEventRegistrationLID in (from x in _scheduleRaceEntryViewModels select x.EventRegistrationLID).Distinct().ToList())
            {
                if (scheduleRaceViewModel.ScheduleRaceEntryViewModels.Select(x => x.EventRegistrationLID).Contains(distinctEventRegistrationLID))
                {
                    mergeWarning += String.Format("{0} is already in this race under the same class." + Environment.NewLine, _scheduleRaceEntryViewModels.Where(x => x.EventRegistrationLID == distinctEventRegistrationLID).FirstOrDefault()?.DriverName);
                }
            }
            if (mergeWarning != String.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Merge Error", mergeWarning + "A merge can not continue.");
                return;
            }

            mergeWarning = String.Empty;
            // The registration check has already passed, so a shared driver here means the same
            // driver under a different registration, that is, another class.
            foreach (Int64 distinctDriverLID in (from x in _scheduleRaceEntryViewModels select x.DriverLID).Distinct().ToList())
            {
                if (scheduleRaceViewModel.ScheduleRaceEntryViewModels.Select(x => x.DriverLID).Contains(distinctDriverLID))
                {
                    mergeWarning += String.Format("{0} is already in this race." + Environment.NewLine, _scheduleRaceEntryViewModels.Where(x => x.DriverLID == distinctDriverLID).FirstOrDefault()?.DriverName);
                }
            }
            if (mergeWarning != String.Empty)
            {
                if (PlanTypeHelper.IsSameDriverInSameRaceAllowed())
                {
                    if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Merge Issue", mergeWarning + "Would you like to continue?"))
                    {
                        return;
                    }
                }
                else
                {
                    ScoringEngineGlobal.ShowErrorMessage("Merge Error", mergeWarning);
                    return;
                }
            }

            // Iterates a snapshot array of the source race's entries.
            foreach (ScheduleRaceEntryViewModel scheduleRaceEntryViewModel in scheduleRaceViewModel.ScheduleRaceEntryViewModels.ToArray())
            {
                scheduleRaceEntryViewModel.DeleteFromRace();

                TransponderRentalColor? transponderRentalColor = scheduleRaceEntryViewModel.TransponderRentalColor;
                Int64? transponderRentalNumber = scheduleRaceEntryViewModel.TransponderRentalNumber;
                Int64? transponderRentalTransponderNumber = scheduleRaceEntryViewModel.TransponderRentalTransponderNumber;

                if (scheduleRaceEntryViewModel.TransponderRentalTransponderNumber != null && IsTransponderRentalAlreadyAssignedThisRace(TransponderType.Active, scheduleRaceEntryViewModel.TransponderRentalTransponderNumber))
                {
                    TransponderRental? transponderRental = AssignAvailableTransponderRentalForRace();
                    if (transponderRental != null)
                    {
                        transponderRentalColor = transponderRental.Color;
                        transponderRentalNumber = transponderRental.Number;
                        transponderRentalTransponderNumber = transponderRental.TransponderNumber;
                    }
                    else
                    {
                        transponderRentalColor = null;
                        transponderRentalNumber = null;
                        transponderRentalTransponderNumber = null;
                    }
                }

                TransponderRentalColor? gpsTransponderRentalColor = scheduleRaceEntryViewModel.GPSTransponderRentalColor;
                Int64? gpsTransponderRentalNumber = scheduleRaceEntryViewModel.GPSTransponderRentalNumber;
                Int64? gpsTransponderRentalTransponderNumber = scheduleRaceEntryViewModel.GPSTransponderRentalTransponderNumber;

                if (scheduleRaceEntryViewModel.GPSTransponderRentalTransponderNumber != null && IsTransponderRentalAlreadyAssignedThisRace(TransponderType.GPS, scheduleRaceEntryViewModel.GPSTransponderRentalTransponderNumber))
                {
                    TransponderRental? transponderRental = AssignAvailableGPSTransponderRentalForRace();
                    if (transponderRental != null)
                    {
                        gpsTransponderRentalColor = transponderRental.Color;
                        gpsTransponderRentalNumber = transponderRental.Number;
                        gpsTransponderRentalTransponderNumber = transponderRental.TransponderNumber;
                    }
                    else
                    {
                        gpsTransponderRentalColor = null;
                        gpsTransponderRentalNumber = null;
                        gpsTransponderRentalTransponderNumber = null;
                    }
                }

                Int64? available = KeepOrFindFirstOpenRaceEntryEventFPVFrequencyVideoFrequency(_scheduleRaceEntryViewModels, scheduleRaceEntryViewModel.VideoFrequency);
                Boolean isVideoFrequencyChanged = scheduleRaceEntryViewModel.VideoFrequency != available;

                _ = ScoringEngineGlobal.DataManager.CreateRaceEntry(_race.LID, scheduleRaceEntryViewModel.EventRegistrationLID, FindFirstOpenRaceEntryOrderNumber(_scheduleRaceEntryViewModels), KeepOrFindFirstOpenRaceEntryCarNumber(_scheduleRaceEntryViewModels, scheduleRaceEntryViewModel.CarNumber), transponderRentalColor, transponderRentalNumber, transponderRentalTransponderNumber, gpsTransponderRentalColor, gpsTransponderRentalNumber, gpsTransponderRentalTransponderNumber, isVideoFrequencyChanged, available, scheduleRaceEntryViewModel.SeedPosition, scheduleRaceEntryViewModel.SeedResult, null, scheduleRaceEntryViewModel.IsDisqualified, scheduleRaceEntryViewModel.DisqualifiedReason, scheduleRaceEntryViewModel.IsDidNotStart, scheduleRaceEntryViewModel.IsFalseStart, scheduleRaceEntryViewModel.IsDidNotFinish, false, null, null, null, null, null, null, null, null, null, null, null, 0, 0, 0M, 0, 0M, 0M, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, 0, 0M);
                // Reloading after each entry puts it into _scheduleRaceEntryViewModels, so the
                // next entry's searches for a free order number, car number, rental and frequency
                // see it.
                ReloadScheduleRaceViewModel();
            }

            // The emptied source race is then removed from the schedule.
            _scheduleViewModel.DeleteScheduleRaceViewModel(scheduleRaceViewModel, false);

            IsMergeOptionsVisible = false;
            TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueLineup(_scheduleViewModel.RoundSelected.LID);
            ScoringEngineGlobal.ShowInformationMessage("Merge Below", $"Merge complete");

        }

        #endregion

        #endregion

        #region --- Commands (REQUIRED ALL) ---

        #endregion
        #region --- Commands ---

        #region --- Race Edit Commands ---

        /// <summary>
        /// Each command is created on first access and wired to its private handler; later reads
        /// return the same instance.
        /// </summary>
        private CommandStub? _reorderRacesUpCommand;
        public ICommand ReorderRacesUpCommand
        {
            get
            {
                if (_reorderRacesUpCommand == null)
                {
                    _reorderRacesUpCommand = new CommandStub();
                    _reorderRacesUpCommand.OnExecuting += reorderRacesUpCommand_OnExecuting;
                }
                return _reorderRacesUpCommand;
            }
        }
        /// <summary>
        /// Moves go through the schedule's reorder view model; when there is none, nothing happens.
        /// </summary>
        private void reorderRacesUpCommand_OnExecuting(Object parameter)
        {
            _scheduleViewModel.ScheduleReorderViewModel?.ReorderScheduleRaceViewModelMoveUp(this);

        }

        private CommandStub? _reorderRacesDownCommand;
        public ICommand ReorderRacesDownCommand
        {
            get
            {
                if (_reorderRacesDownCommand == null)
                {
                    _reorderRacesDownCommand = new CommandStub();
                    _reorderRacesDownCommand.OnExecuting += reorderRacesDownCommand_OnExecuting;
                }
                return _reorderRacesDownCommand;
            }
        }
        private void reorderRacesDownCommand_OnExecuting(Object parameter)
        {
            _scheduleViewModel.ScheduleReorderViewModel?.ReorderScheduleRaceViewModelMoveDown(this);
        }

        private CommandStub? _multiMainRaceSeedingCommand;
        public ICommand MultiMainRaceSeedingCommand
        {
            get
            {
                if (_multiMainRaceSeedingCommand == null)
                {
                    _multiMainRaceSeedingCommand = new CommandStub();
                    _multiMainRaceSeedingCommand.OnExecuting += multiMainRaceSeedingCommand_OnExecuting;
                }
                return _multiMainRaceSeedingCommand;
            }
        }
        /// <summary>
        /// Re-checks the conditions of SetIsMultiMainRaceSeedingVisible; only the three listed
        /// multi-main cases continue, and any other race returns.
        /// </summary>
        private void multiMainRaceSeedingCommand_OnExecuting(Object parameter)
        {
            if (!PlanTypeHelper.IsMultiMainRaceSeedingVisible())
            {
                return;
            }
            if (_race.Type == RaceType.MultiMainA && _race.MultiMainCount == 2 && _race.MainNumber == 2 && !IsRunningOrIsComplete && _scheduleRaceEntryViewModels.Count == 0)
            {

            }
            else if (_race.Type == RaceType.MultiMainA && _race.MultiMainCount == 3 && _race.MainNumber == 2 && !IsRunningOrIsComplete && _scheduleRaceEntryViewModels.Count == 0)
            {

            }
            else if (_race.Type == RaceType.MultiMainA && _race.MultiMainCount == 3 && _race.MainNumber == 3 && !IsRunningOrIsComplete && _scheduleRaceEntryViewModels.Count == 0)
            {

            }
            else
            {
                return;
            }

            // The prior leg has the same type, class and letter, with a MainNumber one lower. It
            // must exist and be complete. Example: main 3 of 3 seeds from main 2.
            ScheduleRaceViewModel? priorScheduleRaceViewModel = _scheduleViewModel.ScheduleRaceViewModels.Where(x => x.Type == _race.Type && x.RaceClassLID == _race.RaceClassLID && x.MainLetter == _race.MainLetter && x.MainNumber == _race.MainNumber - 1).FirstOrDefault();
            if (priorScheduleRaceViewModel?.IsComplete != true)
            {
                ScoringEngineGlobal.ShowErrorMessage("Multi Main Seeding Error", "The prior multi main race is not completed yet.");
                return;
            }

            // Entries are read from the database, not from the prior race's view model.
            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLID(priorScheduleRaceViewModel.RaceLID);
            if (raceEntries.Count == 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Multi Main Seeding Error", "The prior multi main race contains no entries to seed this race.");
                return;
            }
            // Seeds in finishing order: by overall position, with ties broken by the original
            // order. The default comparer for nullable values puts entries with no position first.
            raceEntries = raceEntries.OrderBy(x => x.FinalPositionOverall).ThenBy(x => x.OrderNumber).ToList();

            using (ScoringEngineDbContext? transactionDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // Each prior entry becomes a new entry here with order number 1..n, keeping its
                // car number, rentals and frequency. Its earlier seed position is carried over,
                // and the seed result text joins points and the race result, shortened by
                // ReportHelper. Flags and timing start empty.
                Int64 seedPosition = 1;
                foreach (RaceEntry raceEntry in raceEntries)
                {
                    String seedResult = $"[{raceEntry.Points}] {DisplayHelper.RaceResult(raceEntry.IsDisqualified, raceEntry.CompletedLaps, raceEntry.CompletedTime, raceEntry.IsDidNotStart, raceEntry.IsFalseStart, raceEntry.IsDidNotFinish)}";

                    ScoringEngineGlobal.DataManager.CreateRaceEntry(_race.LID, raceEntry.EventRegistrationLID, seedPosition, raceEntry.CarNumber, raceEntry.TransponderRentalColor, raceEntry.TransponderRentalNumber, raceEntry.TransponderRentalTransponderNumber, raceEntry.GPSTransponderRentalColor, raceEntry.GPSTransponderRentalNumber, raceEntry.GPSTransponderRentalTransponderNumber, false, raceEntry.VideoFrequency, raceEntry.SeedPosition, ReportHelper.RestrictSeedResultLength(seedResult), null, false, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, 0, 0, 0M, 0, 0M, 0M, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, 0, 0M, transactionDbContext);

                    seedPosition += 1;
                }

                transactionDbContext.SaveChanges();
            }

            LoadScheduleRaceViewModel();
            _scheduleViewModel.HighlightBackToBackDriverRaces();
            ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
        }

        private CommandStub? _deleteRaceCommand;
        public ICommand DeleteRaceCommand
        {
            get
            {
                if (_deleteRaceCommand == null)
                {
                    _deleteRaceCommand = new CommandStub();
                    _deleteRaceCommand.OnExecuting += deleteRaceCommand_OnExecuting;
                }
                return _deleteRaceCommand;
            }
        }
        /// <summary>
        /// Deletion of this race is handed to the schedule.
        /// </summary>
        private void deleteRaceCommand_OnExecuting(Object parameter)
        {
            _scheduleViewModel.DeleteScheduleRaceViewModel(this, true);
        }

        private CommandStub? _clearResultsCommand;
        public ICommand ClearResultsCommand
        {
            get
            {
                if (_clearResultsCommand == null)
                {
                    _clearResultsCommand = new CommandStub();
                    _clearResultsCommand.OnExecuting += clearResultsCommand_OnExecuting;
                }
                return _clearResultsCommand;
            }
        }
        /// <summary>
        /// When this race is the one selected on the race screen, clearing is refused while it runs
        /// or while bump-ups are pending. Other races are cleared without those checks. After
        /// RaceHelper clears the results, the running state is recomputed from _race as in
        /// ReloadRaceRefreshStatus.
        /// </summary>
        private void clearResultsCommand_OnExecuting(Object parameter)
        {
            if (ScoringEngineGlobal.SelectedRace != null && ScoringEngineGlobal.SelectedRace.LID == RaceLID)
            {
                if (IsRunning)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Clear Race", "A race that is currently running can not be deleted.  Finish or false start the race and try again.");
                    return;
                }
                else if (ScoringEngineGlobal.RaceViewModel.RaceState == RaceState.BumpUpSelection)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Clear Race", "A race that is currently asking for bump-ups can not be cleared.  Finish bump-ups in the race screen then try again.");
                    return;
                }
            }

            TorteRex.ScoringEngine.ViewModel.Helpers.RaceHelper.ClearRaceOfRaceResults(_race);

            if (_race.StartMicrosecondsUTC != null && !_race.IsComplete)
            {
                IsRunning = true;
            }
            else
            {
                IsRunning = false;
            }

            NotifyPropertyChanged("IsComplete");
            NotifyPropertyChanged("IsRunningOrIsComplete");

            foreach (ScheduleRaceEntryViewModel scheduleRaceEntryViewModel in ScheduleRaceEntryViewModels)
            {
                scheduleRaceEntryViewModel.RefreshIsRunningIsComplete();
            }

            // Seeding visibility depends on IsRunningOrIsComplete, so it is checked again.
            SetIsMultiMainRaceSeedingVisible();
        }

        private CommandStub? _numberCarNumbersCommand;
        public ICommand NumberCarNumbersCommand
        {
            get
            {
                if (_numberCarNumbersCommand == null)
                {
                    _numberCarNumbersCommand = new CommandStub();
                    _numberCarNumbersCommand.OnExecuting += numberCarNumbersCommand_OnExecuting;
                }
                return _numberCarNumbersCommand;
            }
        }
        /// <summary>
        /// After confirmation, renumbers all cars 1..n in the current order and commits them with
        /// one save; the change event is raised only then.
        /// </summary>
        private void numberCarNumbersCommand_OnExecuting(Object parameter)
        {
            if (ScoringEngineGlobal.ShowYesNoWarningMessage($"Number {DisplayHelper.VehicleTypeDisplay(true, false)} Number", $"Are you sure you'd like to re-number all the {DisplayHelper.VehicleTypeDisplay(false, false)} numbers in this race?"))
            {
                using (ScoringEngineDbContext? transactionDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    NumberRaceEntries(transactionDbContext);
                    transactionDbContext.SaveChanges();
                }

                ScoringEngineGlobal.OnRaceEditChange(RaceLID);
            }

        }

        private CommandStub? _toggleRaceDisplayEditsCommand;
        public ICommand ToggleRaceDisplayEditsCommand
        {
            get
            {
                if (_toggleRaceDisplayEditsCommand == null)
                {
                    _toggleRaceDisplayEditsCommand = new CommandStub();
                    _toggleRaceDisplayEditsCommand.OnExecuting += toggleRaceDisplayEditsCommand_OnExecuting;
                }
                return _toggleRaceDisplayEditsCommand;
            }
        }
        /// <summary>
        /// Each toggle flips its own panel and closes the other four, so at most one panel is open.
        /// </summary>
        private void toggleRaceDisplayEditsCommand_OnExecuting(Object parameter)
        {
            IsRaceDisplayEditsVisible = !IsRaceDisplayEditsVisible;
            IsGridRowEditsVisible = false;
            IsInvertGridVisible = false;
            IsMergeOptionsVisible = false;
            IsReportOptionsVisible = false;
        }

        private CommandStub? _toggleGridRowEditsCommand;
        public ICommand ToggleGridRowEditsCommand
        {
            get
            {
                if (_toggleGridRowEditsCommand == null)
                {
                    _toggleGridRowEditsCommand = new CommandStub();
                    _toggleGridRowEditsCommand.OnExecuting += toggleGridRowEditsCommand_OnExecuting;
                }
                return _toggleGridRowEditsCommand;
            }
        }
        /// <summary>
        /// Same pattern, flipping the grid-row panel.
        /// </summary>
        private void toggleGridRowEditsCommand_OnExecuting(Object parameter)
        {
            IsRaceDisplayEditsVisible = false;
            IsGridRowEditsVisible = !IsGridRowEditsVisible;
            IsInvertGridVisible = false;
            IsMergeOptionsVisible = false;
            IsReportOptionsVisible = false;
        }

        private CommandStub? _toggleInvertGridCommand;
        public ICommand ToggleInvertGridCommand
        {
            get
            {
                if (_toggleInvertGridCommand == null)
                {
                    _toggleInvertGridCommand = new CommandStub();
                    _toggleInvertGridCommand.OnExecuting += toggleInvertGridCommand_OnExecuting;
                }
                return _toggleInvertGridCommand;
            }
        }
        /// <summary>
        /// Same pattern, flipping the invert-grid panel.
        /// </summary>
        private void toggleInvertGridCommand_OnExecuting(Object parameter)
        {
            IsRaceDisplayEditsVisible = false;
            IsGridRowEditsVisible = false;
            IsInvertGridVisible = !IsInvertGridVisible;
            IsMergeOptionsVisible = false;
            IsReportOptionsVisible = false;
        }

        private CommandStub? _toggleMergeOptionsCommand;
        public ICommand ToggleMergeOptionsCommand
        {
            get
            {
                if (_toggleMergeOptionsCommand == null)
                {
                    _toggleMergeOptionsCommand = new CommandStub();
                    _toggleMergeOptionsCommand.OnExecuting += toggleMergeOptionsCommand_OnExecuting;
                }
                return _toggleMergeOptionsCommand;
            }
        }
        /// <summary>
        /// Same pattern, flipping the merge-options panel.
        /// </summary>
        private void toggleMergeOptionsCommand_OnExecuting(Object parameter)
        {
            IsRaceDisplayEditsVisible = false;
            IsGridRowEditsVisible = false;
            IsInvertGridVisible = false;
            IsMergeOptionsVisible = !IsMergeOptionsVisible;
            IsReportOptionsVisible = false;
        }

        private CommandStub? _toggleReportOptionsCommand;
        public ICommand ToggleReportOptionsCommand
        {
            get
            {
                if (_toggleReportOptionsCommand == null)
                {
                    _toggleReportOptionsCommand = new CommandStub();
                    _toggleReportOptionsCommand.OnExecuting += toggleReportOptionsCommand_OnExecuting;
                }
                return _toggleReportOptionsCommand;
            }
        }
        /// <summary>
        /// Same pattern, flipping the report-options panel.
        /// </summary>
        private void toggleReportOptionsCommand_OnExecuting(Object parameter)
        {
            IsRaceDisplayEditsVisible = false;
            IsGridRowEditsVisible = false;
            IsInvertGridVisible = false;
            IsMergeOptionsVisible = false;
            IsReportOptionsVisible = !IsReportOptionsVisible;
        }

        #endregion
        #region --- Race CalneVo Command ---

        private CommandStub? _refreshFromCalneVoCommand;
        public ICommand RefreshFromCalneVoCommand
        {
            get
            {
                if (_refreshFromCalneVoCommand == null)
                {
                    _refreshFromCalneVoCommand = new CommandStub();
                    _refreshFromCalneVoCommand.OnExecuting += refreshFromCalneVoCommand_OnExecuting;
                }
                return _refreshFromCalneVoCommand;
            }
        }
        /// <summary>
        /// Replaces this race's entries with data from the remote service. An unverified key stops
        /// with an error; a schedule without a remote race id stops silently. After confirmation,
        /// the remote event is fetched, converted into driver, frequency and round view models,
        /// matched to this round and race by order number, and handed to the refresh helper.
        /// </summary>
        private void refreshFromCalneVoCommand_OnExecuting(Object parameter)
        {
            if (ScoringEngineGlobal.CalneVoWorker?.IsAPIKeyVerified == false)
            {
                ScoringEngineGlobal.ShowErrorMessage("Refresh From CalneVo", "You have not provided a valid CalneVo API Key.");
                return;
            }
            if (_scheduleViewModel.CalneVoRaceID == null)
            {
                return;
            }
            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Refresh From CalneVo", "Refreshing will delete all entries and refresh the race from CalneVo.  Are you sure?"))
            {
                return;
            }
            // The waiting state set here is cleared by OnAvailableRequest in the finally block on
            // every exit, including the early returns.
            ScoringEngineGlobal.OnWaitingRequest();
            try
            {
                MEO.Methods.Race.RaceList.RaceListRequest raceListRequest = new MEO.Methods.Race.RaceList.RaceListRequest();
                raceListRequest.data = new MEO.Methods.Race.RaceList.RaceListRequestData();
                // Convert.ToInt32 narrows the 64-bit id and throws OverflowException for values
                // outside Int32; the catch below receives it.
                raceListRequest.data.id = Convert.ToInt32((Int64)_scheduleViewModel.CalneVoRaceID);
                MEO.Methods.Race.RaceList.RaceListResponse? raceListResponse = ScoringEngineGlobal.CalneVoWorker.SendRaceListRequest(raceListRequest, 1, 1);
                if (raceListResponse == null || raceListResponse.data == null || raceListResponse.data.Length == 0)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Refresh From CalneVo Error", "TorteRex was unable to retrieve the CalneVo event at this time.  Verify you are logged in and try again.");
                    return;
                }
                CalneVoEventViewModel calneVoEventViewModel = new CalneVoEventViewModel(raceListResponse.data[0]);

                MEO.Methods.Race.RaceView.RaceViewRequest raceViewRequest = new MEO.Methods.Race.RaceView.RaceViewRequest();
                MEO.Methods.Race.RaceView.RaceViewResponse? raceViewResponse = ScoringEngineGlobal.CalneVoWorker.SendRaceViewRequest(raceViewRequest, Convert.ToInt32((Int64)_scheduleViewModel.CalneVoRaceID));
                // A response that lists sub-races is refused; only a single-race event can be
                // refreshed this way.
                if (raceViewResponse?.data?.races != null && raceViewResponse?.data.races.Count() > 0)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Refresh From CalneVo Error", "This event now consists of multiple races, and can not be updated.");
                    return;
                }

                List<CalneVoDriverViewModel> calneVoDriverViewModels = Helpers.CalneVoHelper.ConvertRaceViewResponseDataEntriesToCalneVoDriverViewModels(calneVoEventViewModel, raceViewResponse?.data?.entries?.ToList());
                List<CalneVoEventFPVFrequencyViewModel> calneVoEventFPVFrequencyViewModels = Helpers.CalneVoHelper.ConvertRaceViewResponseDataEntriesToCalneVoEventFPVFrequencyViewModels(raceViewResponse?.data?.entries?.ToList(), raceViewResponse?.data?.schedule?.rounds?.ToList());
                List<CalneVoRoundViewModel> calneVoRoundViewModels = Helpers.CalneVoHelper.ConvertRaceViewResponseDataScheduleRoundsToCalneVoRoundViewModels(calneVoEventViewModel, _scheduleViewModel.Rounds.ToList(), _raceClass, calneVoDriverViewModels, calneVoEventFPVFrequencyViewModels, raceViewResponse?.data?.schedule?.rounds?.ToList());
                // The round is matched by the selected round's order number, and the race within
                // it by this race's order number; both must exist.
                CalneVoRoundViewModel? calneVoRoundViewModel = calneVoRoundViewModels.Where(x => x.OrderNumber == _scheduleViewModel.RoundSelected.OrderNumber).FirstOrDefault();
                if (calneVoRoundViewModel == null)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowErrorMessage("Refresh From CalneVo Error", "This round is not found on CalneVo and can not be refreshed.");
                    return;
                }

                if (calneVoRoundViewModel.CalneVoRaceViewModels.Where(x => x.OrderNumber == _race.OrderNumber).FirstOrDefault() == null)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowErrorMessage("Refresh From CalneVo Error", "This race is not found on CalneVo and can not be refreshed.");
                    return;
                }
                // The helper performs the refresh itself; a false result returns with no further
                // message from here.
                if (!Helpers.CalneVoHelper.RefreshRaceFromCalneVoEvent(ScoringEngineGlobal.SelectedEvent, calneVoDriverViewModels, calneVoEventFPVFrequencyViewModels, _raceClass, calneVoRoundViewModels, _scheduleViewModel.RoundSelected.OrderNumber, _race.OrderNumber))
                {
                    return;
                }

                // The order number is saved before Reload because reloading replaces the round
                // objects; the same round is then selected again by order number.
                Int64 roundOrderNumber = _scheduleViewModel.RoundSelected.OrderNumber;
                _scheduleViewModel.Reload();

                TorteRex.ScoringEngine.Model.Round? round = _scheduleViewModel.Rounds.Where(x => x.OrderNumber == roundOrderNumber).FirstOrDefault();
                if (round != null)
                {
                    _scheduleViewModel.RoundSelected = round;
                }

                ScoringEngineGlobal.OnRoundRaceAddRemoveChange();

                ScoringEngineGlobal.OnAvailableRequest();
                ScoringEngineGlobal.ShowInformationMessage("Refresh From CalneVo", "Refresh from CalneVo successful.");
            }
            catch (Exception ex)
            {
                // Any failure is shown with the full exception text and logged.
                ScoringEngineGlobal.ShowErrorMessage("refreshFromCalneVoCommand_OnExecuting Error", "An error occurred while importing added rounds:" + Environment.NewLine + ex.ToString());
                TorteRex.Logging.Logger.LogAndSend("refreshFromCalneVoCommand_OnExecuting Error", ex.ToString(), "ErrorLog.txt");
                ScoringEngineGlobal.OnAvailableRequest();
            }
            finally
            {
                ScoringEngineGlobal.OnAvailableRequest();
            }



        }

        #endregion
        #region --- Race Information Edit Commands ---

        private CommandStub? _clearRaceEditsCommand;
        public ICommand ClearRaceEditsCommand
        {
            get
            {
                if (_clearRaceEditsCommand == null)
                {
                    _clearRaceEditsCommand = new CommandStub();
                    _clearRaceEditsCommand.OnExecuting += clearRaceEditsCommand_OnExecuting;
                }
                return _clearRaceEditsCommand;
            }
        }
        /// <summary>
        /// Setting the three editable properties to null restores the class name, the generated
        /// information and the class colour; each setter saves only if its value changes. The
        /// explicit save and event that follow run in every case, and then all panels close.
        /// </summary>
        private void clearRaceEditsCommand_OnExecuting(Object parameter)
        {
            EditableName = null;

            EditableInformation = null;

            EditableColor = null;

            ScoringEngineGlobal.DataManager.UpdateRace(_race);
            ScoringEngineGlobal.OnRoundRaceAddRemoveChange();

            IsRaceDisplayEditsVisible = false;
            IsGridRowEditsVisible = false;
            IsInvertGridVisible = false;
            IsMergeOptionsVisible = false;
            IsReportOptionsVisible = false;
        }

        private CommandStub? _doneRaceEditsCommand;
        public ICommand DoneRaceEditsCommand
        {
            get
            {
                if (_doneRaceEditsCommand == null)
                {
                    _doneRaceEditsCommand = new CommandStub();
                    _doneRaceEditsCommand.OnExecuting += doneRaceEditsCommand_OnExecuting;
                }
                return _doneRaceEditsCommand;
            }
        }
        private void doneRaceEditsCommand_OnExecuting(Object parameter)
        {
            IsRaceDisplayEditsVisible = false;
            IsGridRowEditsVisible = false;
            IsInvertGridVisible = false;
            IsMergeOptionsVisible = false;
            IsReportOptionsVisible = false;
        }

        #endregion
        #region --- Race Invert Grid Edit Commands ---

        private CommandStub? _applyInvertCommand;
        public ICommand ApplyInvertCommand
        {
            get
            {
                if (_applyInvertCommand == null)
                {
                    _applyInvertCommand = new CommandStub();
                    _applyInvertCommand.OnExecuting += applyInvertCommand_OnExecuting;
                }
                return _applyInvertCommand;
            }
        }

        /// <summary>
        /// Reverses the first InvertTopCount entries and keeps the rest, then renumbers everything
        /// 1..n in one transaction. Example: A,B,C,D,E with a count of 3 gives C,B,A,D,E. Except
        /// removes the taken entries and leaves the rest in collection order.
        /// </summary>
        private void applyInvertCommand_OnExecuting(Object parameter)
        {
            List<ScheduleRaceEntryViewModel> grid = ScheduleRaceEntryViewModels.Take(InvertTopCount).ToList();
            grid.Reverse();
            List<ScheduleRaceEntryViewModel> yetToBeInverted = ScheduleRaceEntryViewModels.Except(grid).ToList();

            List<ScheduleRaceEntryViewModel> newList = new List<ScheduleRaceEntryViewModel>();
            newList.AddRange(grid);
            newList.AddRange(yetToBeInverted);

            using (ScoringEngineDbContext? transactionDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                Int32 newOrderNumber = 1;
                foreach (ScheduleRaceEntryViewModel change in newList)
                {
                    change.OrderNumber = newOrderNumber;
                    change.UpdateRaceEntryInDatabase(transactionDbContext);
                    newOrderNumber += 1;
                }

                transactionDbContext.SaveChanges();
            }

            ScoringEngineGlobal.OnRaceEditChange(RaceLID);
            // Reloaded afterwards so the list shows the new order from the database.
            ReloadScheduleRaceViewModel();
        }

        #endregion
        #region --- Race Merge Option Commands ---

        private CommandStub? _mergeBelowCommand;
        public ICommand MergeBelowCommand
        {
            get
            {
                if (_mergeBelowCommand == null)
                {
                    _mergeBelowCommand = new CommandStub();
                    _mergeBelowCommand.OnExecuting += mergeBelowCommand_OnExecuting;
                }
                return _mergeBelowCommand;
            }
        }

        /// <summary>
        /// Needs a selected race, and both races must be neither running nor complete. After
        /// confirmation, the selected race's entries are appended below this race's entries, and
        /// that race is deleted.
        /// </summary>
        private void mergeBelowCommand_OnExecuting(Object parameter)
        {
            if (_selectedOtherScheduleRaceViewModel == null)
            {
                return;
            }
            if (_selectedOtherScheduleRaceViewModel.IsRunningOrIsComplete || IsRunningOrIsComplete)
            {
                ScoringEngineGlobal.ShowErrorMessage("Merge Below", "Both races must not be completed and/or running to merge");
                return;
            }
            if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Merge Below", $"The entries from Race {_selectedOtherScheduleRaceViewModel.OrderNumber} - {_selectedOtherScheduleRaceViewModel.Name} will be merged below the existing entries in this race (Race {OrderNumber} - {Name}), and then Race {_selectedOtherScheduleRaceViewModel.OrderNumber} - {_selectedOtherScheduleRaceViewModel.Name} will be deleted.  There is no undo.  Are you sure?"))
            {
                return;
            }
            MergeAllScheduleRaceEntryViewModelsFromScheduleRaceViewModelBelow(_selectedOtherScheduleRaceViewModel);
        }

        #endregion
        #region --- Race Report Option Commands ---

        private CommandStub? _viewLineupCommand;
        public ICommand ViewLineupCommand
        {
            get
            {
                if (_viewLineupCommand == null)
                {
                    _viewLineupCommand = new CommandStub();
                    _viewLineupCommand.OnExecuting += viewLineupCommand_OnExecuting;
                }
                return _viewLineupCommand;
            }
        }
        /// <summary>
        /// Shows the lineup for this race only, within the selected round and event.
        /// </summary>
        private void viewLineupCommand_OnExecuting(Object parameter)
        {
            ScoringEngineGlobal.ReportViewModel.DisplayLineupReport(ScoringEngineGlobal.SelectedEvent.LID, _scheduleViewModel.RoundSelected.LID, new List<Int64>() { RaceLID }, LineupReportType);
        }

        private CommandStub? _printLineupCommand;
        public ICommand PrintLineupCommand
        {
            get
            {
                if (_printLineupCommand == null)
                {
                    _printLineupCommand = new CommandStub();
                    _printLineupCommand.OnExecuting += printLineupCommand_OnExecuting;
                }
                return _printLineupCommand;
            }
        }
        /// <summary>
        /// Report data is built first. The OperatingSystem guard marks the print call as
        /// Windows-only; on older or other systems the method returns without printing.
        /// </summary>
        private void printLineupCommand_OnExecuting(Object parameter)
        {
            TorteRex.Reporting.Objects.ReportData.ReportData reportData = TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.GetLineupReportData(ScoringEngineGlobal.SelectedEvent.LID, _scheduleViewModel.RoundSelected.LID, new List<Int64>() { RaceLID }, LineupReportType, ScoringEngineGlobal.IsGridRowVisibleOnLineups, ScoringEngineGlobal.IsRaceClassVisibleOnLineups, ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed, ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups, ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (!OperatingSystem.IsWindowsVersionAtLeast(6, 1))
            {
                return;
            }

            // Prints on the primary printer with the configured page size, copy count (cast to
            // short) and ink setting; the result is discarded.
            _ = TorteRex.Reporting.Rdlc.RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.PrimaryPrinter, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (short)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
        }

        private CommandStub? _viewStagingCommand;
        public ICommand ViewStagingCommand
        {
            get
            {
                if (_viewStagingCommand == null)
                {
                    _viewStagingCommand = new CommandStub();
                    _viewStagingCommand.OnExecuting += viewStagingCommand_OnExecuting;
                }
                return _viewStagingCommand;
            }
        }
        /// <summary>
        /// Staging counterpart of the lineup view command.
        /// </summary>
        private void viewStagingCommand_OnExecuting(Object parameter)
        {
            ScoringEngineGlobal.ReportViewModel.DisplayStagingReport(ScoringEngineGlobal.SelectedEvent.LID, _scheduleViewModel.RoundSelected.LID, new List<Int64>() { RaceLID }, StagingReportType);
        }

        private CommandStub? _printStagingCommand;
        public ICommand PrintStagingCommand
        {
            get
            {
                if (_printStagingCommand == null)
                {
                    _printStagingCommand = new CommandStub();
                    _printStagingCommand.OnExecuting += printStagingCommand_OnExecuting;
                }
                return _printStagingCommand;
            }
        }
        /// <summary>
        /// Staging counterpart of the lineup print, with the same Windows guard.
        /// </summary>
        private void printStagingCommand_OnExecuting(Object parameter)
        {
            TorteRex.Reporting.Objects.ReportData.ReportData reportData = TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.GetStagingReportData(ScoringEngineGlobal.SelectedEvent.LID, _scheduleViewModel.RoundSelected.LID, new List<Int64>() { RaceLID }, StagingReportType, ScoringEngineGlobal.IsRaceClassVisibleOnStaging, ScoringEngineGlobal.IsDriverNameVisibleOnStaging, ScoringEngineGlobal.IsDetailedTimeTableTimesOnStaging, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (!OperatingSystem.IsWindowsVersionAtLeast(6, 1))
            {
                return;
            }

            _ = TorteRex.Reporting.Rdlc.RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.PrimaryPrinter, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (short)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
        }

        #endregion

        #endregion

        #region --- IDataErrorInfo (REQUIRED ALL) ---

        /// <summary>
        /// No object-level error is ever reported.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get { return this.ValidateProperty(propertyName); }
        }


        /// <summary>
        /// Only the merge selection is validated: a null selection gives an error message, and
        /// every other case gives an empty string.
        /// </summary>
        public String ValidateProperty(String propertyName)
        {
            String error = String.Empty;

            if (propertyName == "SelectedOtherScheduleRaceViewModel" && (_selectedOtherScheduleRaceViewModel == null))
            {
                error = String.Format("A race must be selected to merge");
            }

            return error;
        }
        #endregion
    }
}
