/*
 * Lets the user reorder the races of the selected round, by hand or with preset sorts, and then
 * store that order. Every reorder works on the race collection owned by the ScheduleViewModel
 * passed to the constructor: a handler builds a new order, assigns it back to that shared
 * collection, raises AllScheduleRaceViewModels and calls HighlightBackToBackDriverRaces. Only
 * Apply and Save open a database context: they renumber OrderNumber from the current collection
 * order and save it, while Cancel calls LoadRoundRaces without saving. Initialize, run by the
 * constructor and by Load, refreshes the class list and the flags that say which kinds of mains
 * the round holds. The IDataErrorInfo members validate the two move-to-start text inputs before
 * those commands act.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Text.RegularExpressions;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;


namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Implements IDataErrorInfo so the two move-to-start text inputs can report errors; Error is
    /// always empty and every message comes from the indexer.
    /// </summary>
    public class ScheduleReorderViewModel : ViewModelBase, IDataErrorInfo
    {
        /************************************Instantiation Stuff**********************************************/
        #region members
        private ScheduleViewModel _scheduleViewModel;
        private bool _isVisible;
        
        /// <summary>
        /// Race classes of the selected event in event order, filled by Initialize; the selected
        /// one drives the move-class-to-start command.
        /// </summary>
        private ObservableCollection<RaceClass> _raceClasses;
        private RaceClass _selectedRaceClass;

        /// <summary>
        /// Set by Initialize only for main rounds, when at least one race has a MainLetter.
        /// </summary>
        private bool _mainContainsStandardMains;
        /// <summary>
        /// Letter checked by ValidateProperty before the standard move runs; matched against
        /// MainLetter with plain string equality.
        /// </summary>
        private string _mainSortingMoveToStartRaceMainLetter;
        /// <summary>
        /// Selects the standard move: 0 moves every main of the letter, 1 to 3 move one main
        /// number, any other value moves nothing.
        /// </summary>
        private long _mainSortingMoveToStartRaceMainNumber;
        
        /// <summary>
        /// Set by Initialize only for main rounds, when at least one race has a MainLadderFraction.
        /// </summary>
        private bool _mainContainsLadderMains;
        /// <summary>
        /// Held as text and parsed with long.Parse only after validation has accepted it as a
        /// positive power of two.
        /// </summary>
        private string _mainSortingMoveToStartLadderFraction;
        /// <summary>
        /// Selects the ladder move: -1 moves every race with the fraction, 0 those whose
        /// MainLadderIsOdd is false, 1 those where it is true; other values move nothing.
        /// </summary>
        private long _mainSortingMoveToStartLadderFractionNumber;

        
        /// <summary>
        /// Toggled by the two freeze-column commands and set back to true by Initialize.
        /// </summary>
        private bool _isBeforeAfterVisible;
        /// <summary>
        /// Neighbours of the selected race in the current order, kept by SelectBeforeAndAfterRaces
        /// when the selection changes.
        /// </summary>
        private ScheduleRaceViewModel _beforeScheduleRaceViewModel;
        private ScheduleRaceViewModel _selectedScheduleRaceViewModel;
        private ScheduleRaceViewModel _afterScheduleRaceViewModel;

        /// <summary>
        /// Each command field starts null and is filled by its property getter on first read.
        /// </summary>
        private CommandStub _applyCommand;
        private CommandStub _saveCommand;
        private CommandStub _cancelCommand;
        private CommandStub _freezeColumnShowNothingCommand;
        private CommandStub _freezeColumnShowBeforeAfterCommand;
        
        private CommandStub _heatSortingOrderByEventClassOrderCommand;
        private CommandStub _mainSortingEventClassOrderCommand;
        private CommandStub _mainSortingMainLetterFractionCommand;
        private CommandStub _mainSortingMainLetterFractionSplitAMainsCommand;
        private CommandStub _mainSortingNumberClassLetterCommand;

        private CommandStub _classSortingMoveClassMoveToStartOfRoundCommand;

        private CommandStub _mainSortingMoveStandardMoveToStartOfRound;
        private CommandStub _mainSortingMoveLadderMoveToStartOfRound;
        #endregion

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                // Like the other setters here, it raises a change only when the value differs, so
                // assigning the same value twice notifies once.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    this.NotifyPropertyChanged("IsVisible");
                }
            }
        }

        #region properties
        
        /// <summary>
        /// Read-only pass-throughs to the schedule view model raise no change of their own here, so
        /// Initialize raises their names to refresh bindings.
        /// </summary>
        public Round RoundSelected
        {
            get
            {
                return _scheduleViewModel.RoundSelected;
            }
        }

        public bool IsCurrentRoundMain
        {
            get
            {
                return _scheduleViewModel.IsCurrentRoundMain;
            }
        }

        public RoundType RoundType
        {
            get
            {
                return _scheduleViewModel.RoundType;
            }
        }

        /// <summary>
        /// Reads and writes the owner's collection; the sort handlers assign the owner's property
        /// directly and so raise this name themselves.
        /// </summary>
        public ObservableCollection<ScheduleRaceViewModel> AllScheduleRaceViewModels
        {
            get
            {
                return _scheduleViewModel.AllScheduleRaceViewModels;
            }
            set
            {
                if (_scheduleViewModel.AllScheduleRaceViewModels != value)
                {
                    _scheduleViewModel.AllScheduleRaceViewModels = value;
                    this.NotifyPropertyChanged("AllScheduleRaceViewModels");
                }
            }
        }

        public ObservableCollection<RaceClass> RaceClasses
        {
            get
            {
                return _raceClasses;
            }
            set
            {
                if (_raceClasses != value)
                {
                    _raceClasses = value;
                    this.NotifyPropertyChanged("RaceClasses");
                }
            }
        }

        /// <summary>
        /// Compared by LID in the move-class command; a null value makes that command return
        /// without doing anything.
        /// </summary>
        public RaceClass SelectedRaceClass
        {
            get
            {
                return _selectedRaceClass;
            }
            set
            {
                if (_selectedRaceClass != value)
                {
                    _selectedRaceClass = value;
                    this.NotifyPropertyChanged("SelectedRaceClass");
                }
            }
        }

        public bool MainContainsStandardMains
        {
            get
            {
                return _mainContainsStandardMains;
            }
            set
            {
                if (_mainContainsStandardMains != value)
                {
                    _mainContainsStandardMains = value;
                    this.NotifyPropertyChanged("MainContainsStandardMains");
                }
            }
        }

        /// <summary>
        /// Setting this only notifies; the indexer and the move command do the validation.
        /// </summary>
        public string MainSortingMoveToStartRaceMainLetter
        {
            get
            {
                return _mainSortingMoveToStartRaceMainLetter;
            }
            set
            {
                if (_mainSortingMoveToStartRaceMainLetter != value)
                {
                    _mainSortingMoveToStartRaceMainLetter = value;
                    this.NotifyPropertyChanged("MainSortingMoveToStartRaceMainLetter");
                }
            }
        }

        public long MainSortingMoveToStartRaceMainNumber
        {
            get
            {
                return _mainSortingMoveToStartRaceMainNumber;
            }
            set
            {
                if (_mainSortingMoveToStartRaceMainNumber != value)
                {
                    _mainSortingMoveToStartRaceMainNumber = value;
                    this.NotifyPropertyChanged("MainSortingMoveToStartRaceMainNumber");
                }
            }
        }

        public bool MainContainsLadderMains
        {
            get
            {
                return _mainContainsLadderMains;
            }
            set
            {
                if (_mainContainsLadderMains != value)
                {
                    _mainContainsLadderMains = value;
                    this.NotifyPropertyChanged("MainContainsLadderMains");
                }
            }
        }

        public string MainSortingMoveToStartLadderFraction
        {
            get
            {
                return _mainSortingMoveToStartLadderFraction;
            }
            set
            {
                if (_mainSortingMoveToStartLadderFraction != value)
                {
                    _mainSortingMoveToStartLadderFraction = value;
                    this.NotifyPropertyChanged("MainSortingMoveToStartLadderFraction");
                }
            }
        }

        public long MainSortingMoveToStartLadderFractionNumber
        {
            get
            {
                return _mainSortingMoveToStartLadderFractionNumber;
            }
            set
            {
                if (_mainSortingMoveToStartLadderFractionNumber != value)
                {
                    _mainSortingMoveToStartLadderFractionNumber = value;
                    this.NotifyPropertyChanged("MainSortingMoveToStartLadderFractionNumber");
                }
            }
        }

        public bool IsBeforeAfterVisible
        {
            get
            {
                return _isBeforeAfterVisible;
            }
            set
            {
                if (_isBeforeAfterVisible != value)
                {
                    _isBeforeAfterVisible = value;
                    this.NotifyPropertyChanged("IsBeforeAfterVisible");
                }
            }
        }

        public ScheduleRaceViewModel BeforeScheduleRaceViewModel
        {
            get
            {
                return _beforeScheduleRaceViewModel;
            }
            set
            {
                if (_beforeScheduleRaceViewModel != value)
                {
                    _beforeScheduleRaceViewModel = value;
                    this.NotifyPropertyChanged("BeforeScheduleRaceViewModel");
                }
            }
        }

        /// <summary>
        /// Besides notifying, a new selection recomputes the before and after races from its
        /// position in the shared collection.
        /// </summary>
        public ScheduleRaceViewModel SelectedScheduleRaceViewModel
        {
            get
            {
                return _selectedScheduleRaceViewModel;
            }
            set
            {
                if (_selectedScheduleRaceViewModel != value)
                {
                    _selectedScheduleRaceViewModel = value;
                    this.NotifyPropertyChanged("SelectedScheduleRaceViewModel");
                    // Runs after the field is stored, because SelectBeforeAndAfterRaces reads
                    // _selectedScheduleRaceViewModel.
                    this.SelectBeforeAndAfterRaces();
                }
            }
        }

        public ScheduleRaceViewModel AfterScheduleRaceViewModel
        {
            get
            {
                return _afterScheduleRaceViewModel;
            }
            set
            {
                if (_afterScheduleRaceViewModel != value)
                {
                    _afterScheduleRaceViewModel = value;
                    this.NotifyPropertyChanged("AfterScheduleRaceViewModel");
                }
            }
        }

        #endregion

        #region Constructors
        public ScheduleReorderViewModel(ScheduleViewModel scheduleViewModel)
        {
            // Must be stored before Initialize, which reads the owner's round and races.
            _scheduleViewModel = scheduleViewModel;
            this.Initialize();
        }
        #endregion
        
        
        /************************************Other Stuff**********************************************/
        #region methods
        public void Load()
        {
            // Repeats the constructor's setup; Apply calls it after reloading races so the flags
            // and class list match the reloaded data.
            this.Initialize();
        }

        /// <summary>
        /// Moves the source race to the target's position by editing the collection in place, so
        /// bound views see a Remove and an Insert rather than a new collection. The index is taken
        /// before the removal: with R1, R2, R3, R4, moving R1 onto R3 gives index 2 and R2, R3, R1,
        /// R4, while moving R4 onto R2 gives index 1 and R1, R4, R2, R3. The target must be in the
        /// collection.
        /// </summary>
        public void AddRaceWithinRaceList(ScheduleRaceViewModel targetScheduleRaceViewModel, ScheduleRaceViewModel sourceScheduleRaceViewModel)
        {
            int index = _scheduleViewModel.AllScheduleRaceViewModels.IndexOf(targetScheduleRaceViewModel);
            _scheduleViewModel.AllScheduleRaceViewModels.Remove(sourceScheduleRaceViewModel); //remove it from the list first

            _scheduleViewModel.AllScheduleRaceViewModels.Insert(index, sourceScheduleRaceViewModel); //add it to the list in the new spot
            // Called after every change of order in this class.
            _scheduleViewModel.HighlightBackToBackDriverRaces();
        }

        /// <summary>
        /// Swaps the race with the one above it by removing it and reinserting at index - 1; at
        /// index 0, or when the race is not in the list (index -1), the order is unchanged but
        /// highlighting still runs.
        /// </summary>
        public void ReorderScheduleRaceViewModelMoveUp(ScheduleRaceViewModel scheduleRaceViewModel)
        {

            int index = _scheduleViewModel.AllScheduleRaceViewModels.IndexOf(scheduleRaceViewModel);
            if (index > 0)
            {
                _scheduleViewModel.AllScheduleRaceViewModels.Remove(scheduleRaceViewModel);
                _scheduleViewModel.AllScheduleRaceViewModels.Insert(index - 1, scheduleRaceViewModel);
            }
            _scheduleViewModel.HighlightBackToBackDriverRaces();
        }

        /// <summary>
        /// Swaps the race with the one below it by reinserting at index + 1; in a list of 5, index
        /// 4 is already last and stays put, while index 2 moves to 3. The race must be in the list.
        /// </summary>
        public void ReorderScheduleRaceViewModelMoveDown(ScheduleRaceViewModel scheduleRaceViewModel)
        {
            int index = _scheduleViewModel.AllScheduleRaceViewModels.IndexOf(scheduleRaceViewModel);
            if (index < _scheduleViewModel.AllScheduleRaceViewModels.Count - 1)
            {
                _scheduleViewModel.AllScheduleRaceViewModels.Remove(scheduleRaceViewModel);
                _scheduleViewModel.AllScheduleRaceViewModels.Insert(index + 1, scheduleRaceViewModel);
            }
            _scheduleViewModel.HighlightBackToBackDriverRaces();
        }
        #endregion

        #region command handlers

        /// <summary>
        /// Each command property creates its CommandStub once and attaches its handler once, so
        /// every binding receives the same instance and the handler is not subscribed twice.
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                if (_applyCommand == null)
                {
                    _applyCommand = new CommandStub();
                    _applyCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.applyCommand_OnExecuting);
                }
                return _applyCommand;
            }
        }

        /// <summary>
        /// Writes the on-screen order to the database and keeps this view open. Races are numbered
        /// 1 upward in collection order, so the third race gets OrderNumber 3; every UpdateDatabase
        /// call uses the one context and a single SaveChanges at the end writes them.
        /// </summary>
        private void applyCommand_OnExecuting(object parameter)
        {
            // Each handler that calls OnWaitingRequest calls OnAvailableRequest before it returns
            // normally, including the validation-failure paths below.
            ScoringEngineGlobal.OnWaitingRequest();
            using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {

                int i = 1;
                foreach (ScheduleRaceViewModel scheduleRaceViewModel in _scheduleViewModel.AllScheduleRaceViewModels)
                {
                    scheduleRaceViewModel.OrderNumber = i;
                    scheduleRaceViewModel.UpdateDatabase(scoringEngineDbContext);
                    i++;
                }
                scoringEngineDbContext.SaveChanges();
            }

            // Runs after SaveChanges so it works from the stored race order; the owner then
            // reloads its races and Load refreshes this view model from them.
            RoundHelper.NumberRaceClassOrderNumbers(_scheduleViewModel.RoundSelected.LID);
            ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
            _scheduleViewModel.LoadRoundRaces();
            this.Load();

            // Queued after the reload, keyed by the selected round's LID.
            TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueLineup(_scheduleViewModel.RoundSelected.LID);
            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new CommandStub();
                    _saveCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.saveCommand_OnExecuting);
                }
                return _saveCommand;
            }
        }

        /// <summary>
        /// Same save sequence as Apply, but instead of reloading this view model it shows the
        /// owner's setup flyout and round options, hides the race-lock, drivers and reports
        /// flyouts, and closes this view.
        /// </summary>
        private void saveCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {

                int i = 1;
                foreach (ScheduleRaceViewModel scheduleRaceViewModel in _scheduleViewModel.AllScheduleRaceViewModels)
                {
                    scheduleRaceViewModel.OrderNumber = i;
                    scheduleRaceViewModel.UpdateDatabase(scoringEngineDbContext);
                    i++;
                }
                scoringEngineDbContext.SaveChanges();
            }
            
            RoundHelper.NumberRaceClassOrderNumbers(_scheduleViewModel.RoundSelected.LID);
            ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
            _scheduleViewModel.LoadRoundRaces();
            _scheduleViewModel.IsSetupFlyoutVisible = true;
            _scheduleViewModel.RoundOptionsVisible = true;
            _scheduleViewModel.IsRaceLockFlyoutVisible = false;
            _scheduleViewModel.IsDriversFlyoutVisible = false;
            _scheduleViewModel.IsReportsFlyoutVisible = false;
            // Hiding happens only after the owner's races are reloaded and its flyout state is
            // set.
            IsVisible = false;
            TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueLineup(_scheduleViewModel.RoundSelected.LID);
            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new CommandStub();
                    _cancelCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.cancelCommand_OnExecuting);
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Opens no database context: the sort and move commands only change the in-memory
        /// collection, and this handler calls LoadRoundRaces and sets the same flyout state as
        /// Save.
        /// </summary>
        private void cancelCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            _scheduleViewModel.LoadRoundRaces();
            _scheduleViewModel.IsSetupFlyoutVisible = true;
            _scheduleViewModel.RoundOptionsVisible = true;
            _scheduleViewModel.IsRaceLockFlyoutVisible = false;
            _scheduleViewModel.IsDriversFlyoutVisible = false;
            _scheduleViewModel.IsReportsFlyoutVisible = false;
            IsVisible = false;
            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand FreezeColumnShowNothingCommand
        {
            get
            {
                if (_freezeColumnShowNothingCommand == null)
                {
                    _freezeColumnShowNothingCommand = new CommandStub();
                    _freezeColumnShowNothingCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.freezeColumnShowNothingCommand_OnExecuting);
                }
                return _freezeColumnShowNothingCommand;
            }
        }

        private void freezeColumnShowNothingCommand_OnExecuting(object parameter)
        {
            // Only flips the flag; the before and after races keep being recomputed whatever its
            // value.
            this.IsBeforeAfterVisible = false;
        }

        public ICommand FreezeColumnShowBeforeAfterCommand
        {
            get
            {
                if (_freezeColumnShowBeforeAfterCommand == null)
                {
                    _freezeColumnShowBeforeAfterCommand = new CommandStub();
                    _freezeColumnShowBeforeAfterCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.freezeColumnShowBeforeAfterCommand_OnExecuting);
                }
                return _freezeColumnShowBeforeAfterCommand;
            }
        }

        private void freezeColumnShowBeforeAfterCommand_OnExecuting(object parameter)
        {
            this.IsBeforeAfterVisible = true;
        }

        public ICommand HeatSortingOrderByEventClassOrderCommand
        {
            get
            {
                if (_heatSortingOrderByEventClassOrderCommand == null)
                {
                    _heatSortingOrderByEventClassOrderCommand = new CommandStub();
                    _heatSortingOrderByEventClassOrderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.heatSortingOrderByEventClassOrderCommand_OnExecuting);
                }
                return _heatSortingOrderByEventClassOrderCommand;
            }
        }

        /// <summary>
        /// Rebuilds the order class by class in the event's setting order. Where keeps the existing
        /// order inside each class, so with settings X then Y and races Y1, X1, Y2, X2 the result
        /// is X1, X2, Y1, Y2.
        /// </summary>
        private void heatSortingOrderByEventClassOrderCommand_OnExecuting(object parameter) //orderby event class then orderby heats
        {
            ScoringEngineGlobal.OnWaitingRequest();

            List<EventRaceClassSetting> orderedEventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);

            List<ScheduleRaceViewModel> scheduleRaceViewModels = new List<ScheduleRaceViewModel>();

            foreach (EventRaceClassSetting eventRaceClassSetting in orderedEventRaceClassSettings)
            {
                List<ScheduleRaceViewModel> scheduledRaceViewModelsForRaceClass = _scheduleViewModel.AllScheduleRaceViewModels.Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID).ToList();
                scheduleRaceViewModels.AddRange(scheduledRaceViewModelsForRaceClass);
            }
            
            // A new collection replaces the old one, so this view model raises
            // AllScheduleRaceViewModels itself; every sort and move below follows the same
            // pattern.
            _scheduleViewModel.AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(scheduleRaceViewModels);
            NotifyPropertyChanged("AllScheduleRaceViewModels");
            _scheduleViewModel.HighlightBackToBackDriverRaces();
            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand MainSortingEventClassOrderCommand
        {
            get
            {
                if (_mainSortingEventClassOrderCommand == null)
                {
                    _mainSortingEventClassOrderCommand = new CommandStub();
                    _mainSortingEventClassOrderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.mainSortingEventClassOrderCommand_OnExecuting);
                }
                return _mainSortingEventClassOrderCommand;
            }
        }

        /// <summary>
        /// Delegates to SortByEventRaceClassThenByMainLetterMainNumber over a copy of the whole
        /// round, then replaces the collection.
        /// </summary>
        private void mainSortingEventClassOrderCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            List<ScheduleRaceViewModel> scheduleRaceViewModels = this.SortByEventRaceClassThenByMainLetterMainNumber(_scheduleViewModel.AllScheduleRaceViewModels.ToList());
            _scheduleViewModel.AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(scheduleRaceViewModels);
            NotifyPropertyChanged("AllScheduleRaceViewModels");
            _scheduleViewModel.HighlightBackToBackDriverRaces();
            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand MainSortingMainLetterFractionCommand
        {
            get
            {
                if (_mainSortingMainLetterFractionCommand == null)
                {
                    _mainSortingMainLetterFractionCommand = new CommandStub();
                    _mainSortingMainLetterFractionCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.mainSortingMainLetterFractionCommand_OnExecuting);
                }
                return _mainSortingMainLetterFractionCommand;
            }
        }

        /// <summary>
        /// Sorts the whole round on five keys. Descending string order puts later letters first and
        /// null letters last, so C1, A1, B1, B2 come out C1, B1, B2, A1; ties fall to the largest
        /// MainLadderFraction, then the class OrderNumber, then MainLadderIsOdd with false before
        /// true.
        /// </summary>
        private void mainSortingMainLetterFractionCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            // Loaded once for the run, then searched in memory for each race's class.
            List<EventRaceClassSetting> eventRaceClasSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);

            // A race whose class has no setting gets a null OrderNumber through the ?. operator,
            // and null sorts before any number in ascending order.
            _scheduleViewModel.AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(
            _scheduleViewModel.AllScheduleRaceViewModels
                .OrderByDescending(x => x.MainLetter)
                .ThenBy(x => x.MainNumber)
                .ThenByDescending(x => x.MainLadderFraction)
                .ThenBy(x => eventRaceClasSettings
                               .Where(y => y.RaceClassLID == x.RaceClassLID)
                               .FirstOrDefault()?
                               .OrderNumber)
                .ThenBy(x => x.MainLadderIsOdd)
                );
            NotifyPropertyChanged("AllScheduleRaceViewModels");
            _scheduleViewModel.HighlightBackToBackDriverRaces();
            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand MainSortingMainLetterFractionSplitAMainsCommand
        {
            get
            {
                if (_mainSortingMainLetterFractionSplitAMainsCommand == null)
                {
                    _mainSortingMainLetterFractionSplitAMainsCommand = new CommandStub();
                    _mainSortingMainLetterFractionSplitAMainsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.mainSortingMainLetterFractionSplitAMainsCommand_OnExecuting);
                }
                return _mainSortingMainLetterFractionSplitAMainsCommand;
            }
        }

        /// <summary>
        /// Starts with the same five-key sort, then interleaves: A1 races first, then the first
        /// half of the other mains, then A2, then the rest of the other mains in reverse, then A3.
        /// Each group is regrouped by event class order before it is placed.
        /// </summary>
        private void mainSortingMainLetterFractionSplitAMainsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            List<EventRaceClassSetting> eventRaceClasSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);

            _scheduleViewModel.AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(
            _scheduleViewModel.AllScheduleRaceViewModels
                .OrderByDescending(x => x.MainLetter)
                .ThenBy(x => x.MainNumber)
                .ThenByDescending(x => x.MainLadderFraction)
                .ThenBy(x => eventRaceClasSettings
                               .Where(y => y.RaceClassLID == x.RaceClassLID)
                               .FirstOrDefault()?
                               .OrderNumber)
                .ThenBy(x => x.MainLadderIsOdd)
                );

            // The A main is split by MainNumber into three groups that go at the start, the middle
            // and the end of the round.
            List<ScheduleRaceViewModel> AMains = _scheduleViewModel.AllScheduleRaceViewModels.Where(x => x.MainLetter == "A" && x.MainNumber == 1).ToList();
            AMains = SortByEventRaceClassThenByMainLetterMainNumber(AMains);

            List<ScheduleRaceViewModel> BMains = _scheduleViewModel.AllScheduleRaceViewModels.Where(x => x.MainLetter == "A" && x.MainNumber == 2).ToList();
            BMains = SortByEventRaceClassThenByMainLetterMainNumber(BMains);

            List<ScheduleRaceViewModel> CMains = _scheduleViewModel.AllScheduleRaceViewModels.Where(x => x.MainLetter == "A" && x.MainNumber == 3).ToList();
            CMains = SortByEventRaceClassThenByMainLetterMainNumber(CMains);

            // Every race whose letter is not "A", null letters included, lands in this group.
            List<ScheduleRaceViewModel> OtherMains = _scheduleViewModel.AllScheduleRaceViewModels.Where(x => x.MainLetter != "A").ToList();
            OtherMains = SortByEventRaceClassThenByMainLetterMainNumber(OtherMains);
            // OrderBy is stable, so the class order from the line above survives as the tie-break
            // within each letter and number.
            OtherMains = OtherMains.OrderByDescending(x => x.MainLetter).ThenBy(x => x.MainNumber).ToList();

            // With five other mains E1, D1, C1, B1, B2, Ceiling takes E1, D1, C1 before the A2
            // group; after Reverse, Floor takes B2, B1 before A3, giving A1s, E1, D1, C1, A2s, B2,
            // B1, A3s. Ceiling plus Floor equals the count, so each other main is placed once;
            // with 4 both halves take 2.
            int mainCount = OtherMains.Count;

            // sortedMains is the AMains list itself, so the AddRange calls grow that list in
            // place.
            List<ScheduleRaceViewModel> sortedMains = AMains;
            sortedMains.AddRange(OtherMains.Take((int)Math.Ceiling(mainCount / 2d)));
            sortedMains.AddRange(BMains);
            OtherMains.Reverse();
            sortedMains.AddRange(OtherMains.Take((int)Math.Floor(mainCount / 2d)));
            sortedMains.AddRange(CMains);

            _scheduleViewModel.AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(sortedMains);
            NotifyPropertyChanged("AllScheduleRaceViewModels");
            _scheduleViewModel.HighlightBackToBackDriverRaces();
            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand MainSortingNumberClassLetterCommand
        {
            get
            {
                if (_mainSortingNumberClassLetterCommand == null)
                {
                    _mainSortingNumberClassLetterCommand = new CommandStub();
                    _mainSortingNumberClassLetterCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.mainSortingNumberClassLetterCommand_OnExecuting);
                }
                return _mainSortingNumberClassLetterCommand;
            }
        }

        /// <summary>
        /// Groups by MainNumber first, so every main 1 runs before any main 2. Within a number,
        /// ties go to the largest fraction, the class OrderNumber, then later letters first. With
        /// classes X then Y each holding A1, B1 and A2 and no fractions, the order is X B1, X A1, Y
        /// B1, Y A1, X A2, Y A2.
        /// </summary>
        private void mainSortingNumberClassLetterCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);

            _scheduleViewModel.AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(
                _scheduleViewModel.AllScheduleRaceViewModels
                .OrderBy(x => x.MainNumber)
                .ThenByDescending(x => x.MainLadderFraction)
                .ThenBy(x => eventRaceClassSettings
                               .Where(y => y.RaceClassLID == x.RaceClassLID)
                               .FirstOrDefault()?
                               .OrderNumber)
                .ThenByDescending(x => x.MainLetter)
                .ThenBy(x => x.MainLadderIsOdd)
                .ToList());

            NotifyPropertyChanged("AllScheduleRaceViewModels");
            _scheduleViewModel.HighlightBackToBackDriverRaces();
            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand ClassSortingMoveClassMoveToStartOfRoundCommand
        {
            get
            {
                if (_classSortingMoveClassMoveToStartOfRoundCommand == null)
                {
                    _classSortingMoveClassMoveToStartOfRoundCommand = new CommandStub();
                    _classSortingMoveClassMoveToStartOfRoundCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.classSortingMoveClassMoveToStartOfRoundCommand_OnExecuting);
                }
                return _classSortingMoveClassMoveToStartOfRoundCommand;
            }
        }

        private void classSortingMoveClassMoveToStartOfRoundCommand_OnExecuting(object parameter)
        {
            // Returns before OnWaitingRequest, so no matching OnAvailableRequest is needed on this
            // path.
            if (_selectedRaceClass == null)
            {
                return;
            }
            ScoringEngineGlobal.OnWaitingRequest();

            List<ScheduleRaceViewModel> moveToStartScheduleRaceViewModels = new List<ScheduleRaceViewModel>();

            // Splits on RaceClassLID against the selected class's LID and keeps both parts in
            // their current order: with X selected, Y1, X1, Z1, X2 becomes X1, X2, Y1, Z1.
            List<ScheduleRaceViewModel> beforeRaceScheduleRaceViewModels = _scheduleViewModel.AllScheduleRaceViewModels.Where(x => x.RaceClassLID == _selectedRaceClass.LID).ToList();
            List<ScheduleRaceViewModel> afterRaceScheduleRaceViewModels = _scheduleViewModel.AllScheduleRaceViewModels.Where(x => x.RaceClassLID != _selectedRaceClass.LID).ToList();

            moveToStartScheduleRaceViewModels.AddRange(beforeRaceScheduleRaceViewModels);
            moveToStartScheduleRaceViewModels.AddRange(afterRaceScheduleRaceViewModels);

            _scheduleViewModel.AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(moveToStartScheduleRaceViewModels);

            NotifyPropertyChanged("AllScheduleRaceViewModels");
            _scheduleViewModel.HighlightBackToBackDriverRaces();
            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand MainSortingMoveStandardMoveToStartOfRound
        {
            get
            {
                if (_mainSortingMoveStandardMoveToStartOfRound == null)
                {
                    _mainSortingMoveStandardMoveToStartOfRound = new CommandStub();
                    _mainSortingMoveStandardMoveToStartOfRound.OnExecuting += new CommandStub.ExecutingEventHandler(this.mainSortingMoveStandardMoveToStartOfRound_OnExecuting);
                }
                return _mainSortingMoveStandardMoveToStartOfRound;
            }
        }

        private void mainSortingMoveStandardMoveToStartOfRound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            // Validation runs first; on failure the message is shown and the order is left alone.
            if (this.ValidateProperty("MainSortingMoveToStartRaceMainLetter") != string.Empty)
            {
                // Called a second time to fetch the message; it reads only the field, so both
                // calls return the same text.
                ScoringEngineGlobal.ShowErrorMessage("Move to Start of Round Error", this.ValidateProperty("MainSortingMoveToStartRaceMainLetter"));
                ScoringEngineGlobal.OnAvailableRequest();
                return;
            }

            // Letter matching is plain string equality and so case-sensitive. For letter "B" with
            // number 2, C1, B1, B2, A1 becomes B2, C1, B1, A1; with number 0 it becomes B1, B2,
            // C1, A1.
            switch (_mainSortingMoveToStartRaceMainNumber)
            {
                case 0:
                    List<ScheduleRaceViewModel> mainScheduleRaceViewModels = _scheduleViewModel.AllScheduleRaceViewModels
                        .Where(x => x.MainLetter == _mainSortingMoveToStartRaceMainLetter)
                        .ToList();
                    
                    List<ScheduleRaceViewModel> otherScheduleRaceViewModels = _scheduleViewModel.AllScheduleRaceViewModels
                        .Where(x => x.MainLetter != _mainSortingMoveToStartRaceMainLetter)
                        .ToList();

                    // The moved list doubles as the result and the remaining races are appended,
                    // keeping each part's existing order.
                    List<ScheduleRaceViewModel> moveToStartScheduleRaceViewModels = mainScheduleRaceViewModels;
                    moveToStartScheduleRaceViewModels.AddRange(otherScheduleRaceViewModels);

                    _scheduleViewModel.AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(moveToStartScheduleRaceViewModels);
                    break;
                case 1:
                case 2:
                case 3:
                    List<ScheduleRaceViewModel> mainNumberScheduleRaceViewModels = _scheduleViewModel.AllScheduleRaceViewModels
                        .Where(x => x.MainLetter == _mainSortingMoveToStartRaceMainLetter && x.MainNumber == _mainSortingMoveToStartRaceMainNumber)
                        .ToList();

                    // The exact complement of the moved set, written with ||, so each race lands
                    // in one of the two lists.
                    List<ScheduleRaceViewModel> otherMainNumberScheduleRaceViewModels = _scheduleViewModel.AllScheduleRaceViewModels
                        .Where(x => x.MainLetter != _mainSortingMoveToStartRaceMainLetter || x.MainNumber != _mainSortingMoveToStartRaceMainNumber)
                        .ToList();
                    
                    List<ScheduleRaceViewModel> moveMainNumberToStartScheduleRaceViewModels = mainNumberScheduleRaceViewModels;
                    moveMainNumberToStartScheduleRaceViewModels.AddRange(otherMainNumberScheduleRaceViewModels);
                    _scheduleViewModel.AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(moveMainNumberToStartScheduleRaceViewModels);
                    break;
                // Any other number leaves the order unchanged, though the notification and
                // highlighting below still run.
                default: //do nothing
                    break;
            }

            NotifyPropertyChanged("AllScheduleRaceViewModels");
            _scheduleViewModel.HighlightBackToBackDriverRaces();
            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand MainSortingMoveLadderMoveToStartOfRound
        {
            get
            {
                if (_mainSortingMoveLadderMoveToStartOfRound == null)
                {
                    _mainSortingMoveLadderMoveToStartOfRound = new CommandStub();
                    _mainSortingMoveLadderMoveToStartOfRound.OnExecuting += new CommandStub.ExecutingEventHandler(this.mainSortingMoveLadderMoveToStartOfRound_OnExecuting);
                }
                return _mainSortingMoveLadderMoveToStartOfRound;
            }
        }

        private void mainSortingMoveLadderMoveToStartOfRound_OnExecuting(object parameter)
        {
            // Same shape as the standard move, keyed on MainLadderFraction and, for 0 and 1, on
            // MainLadderIsOdd too.
            ScoringEngineGlobal.OnWaitingRequest();
            if (this.ValidateProperty("MainSortingMoveToStartLadderFraction") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Move to Start of Round Error", this.ValidateProperty("MainSortingMoveToStartLadderFraction"));
                ScoringEngineGlobal.OnAvailableRequest();
                return;
            }
            
            // Validation has passed by now, so each long.Parse below gets a string that
            // long.TryParse accepted and that is at least 1.
            switch (_mainSortingMoveToStartLadderFractionNumber)
            {
                case -1: //All Fractions at Beginning
                    // For fraction "4", every race whose MainLadderFraction equals 4 moves to the
                    // front whatever its MainLadderIsOdd value.
                    long ladderFractionA = long.Parse(_mainSortingMoveToStartLadderFraction);
                    List<ScheduleRaceViewModel> ladderScheduleRaceViewModelsA = _scheduleViewModel.AllScheduleRaceViewModels
                        .Where(x => x.MainLadderFraction == ladderFractionA)
                        .ToList();

                    List<ScheduleRaceViewModel> otherScheduleRaceViewModelsA = _scheduleViewModel.AllScheduleRaceViewModels
                        .Where(x => x.MainLadderFraction != ladderFractionA)
                        .ToList();

                    List<ScheduleRaceViewModel> moveToAStartScheduleRaceViewModels = ladderScheduleRaceViewModelsA;
                    moveToAStartScheduleRaceViewModels.AddRange(otherScheduleRaceViewModelsA);

                    _scheduleViewModel.AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(moveToAStartScheduleRaceViewModels);
                    break;
                case 0: //Not Split Fraction at Beginning
                    long ladderFractionB = long.Parse(_mainSortingMoveToStartLadderFraction);
                    List<ScheduleRaceViewModel> ladderScheduleRaceViewModelsB = _scheduleViewModel.AllScheduleRaceViewModels
                        .Where(x => x.MainLadderFraction == ladderFractionB && x.MainLadderIsOdd == false)
                        .ToList();

                    // The complement of the moved set, so no race is left out or placed twice.
                    List<ScheduleRaceViewModel> otherScheduleRaceViewModelsB = _scheduleViewModel.AllScheduleRaceViewModels
                        .Where(x => x.MainLadderFraction != ladderFractionB || x.MainLadderIsOdd != false)
                        .ToList();

                    List<ScheduleRaceViewModel> moveToBStartScheduleRaceViewModels = ladderScheduleRaceViewModelsB;
                    moveToBStartScheduleRaceViewModels.AddRange(otherScheduleRaceViewModelsB);

                    _scheduleViewModel.AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(moveToBStartScheduleRaceViewModels);
                    break;
                case 1: //Split Fraction
                    // With fraction "8", only races at 8 whose MainLadderIsOdd is true move; an 8
                    // race with it false stays in place.
                    long ladderFractionC = long.Parse(_mainSortingMoveToStartLadderFraction);
                    List<ScheduleRaceViewModel> ladderScheduleRaceViewModelsC = _scheduleViewModel.AllScheduleRaceViewModels
                        .Where(x => x.MainLadderFraction == ladderFractionC && x.MainLadderIsOdd == true)
                        .ToList();

                    List<ScheduleRaceViewModel> otherScheduleRaceViewModelsC = _scheduleViewModel.AllScheduleRaceViewModels
                        .Where(x => x.MainLadderFraction != ladderFractionC || x.MainLadderIsOdd != true)
                        .ToList();

                    List<ScheduleRaceViewModel> moveToCStartScheduleRaceViewModels = ladderScheduleRaceViewModelsC;
                    moveToCStartScheduleRaceViewModels.AddRange(otherScheduleRaceViewModelsC);

                    _scheduleViewModel.AllScheduleRaceViewModels = new ObservableCollection<ScheduleRaceViewModel>(moveToCStartScheduleRaceViewModels);
                    break;
                // Values outside -1 to 1 leave the order alone but still notify and highlight.
                default: //do nothing
                    break;
            }

            NotifyPropertyChanged("AllScheduleRaceViewModels");
            _scheduleViewModel.HighlightBackToBackDriverRaces();
            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Sets up the view from the owner's current round: raises the pass-through properties,
        /// reloads the event's classes with the first one selected, recomputes the two mains flags
        /// and shows the before and after columns.
        /// </summary>
        private void Initialize()
        {
            this.NotifyPropertyChanged("RoundSelected");
            this.NotifyPropertyChanged("IsCurrentRoundMain");
            this.NotifyPropertyChanged("RoundType");
            this.NotifyPropertyChanged("AllScheduleRaceViewModels");

            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                // With no event, or an event with no classes, SelectedRaceClass becomes a new
                // RaceClass rather than null, so the move-class command does not take its null
                // early return.
                SelectedRaceClass = new RaceClass();
            }
            else
            {
                RaceClasses = new ObservableCollection<RaceClass>(ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(ScoringEngineGlobal.SelectedEvent.LID));
                if (RaceClasses.Count != 0)
                {
                    SelectedRaceClass = RaceClasses[0];
                }
                else
                {
                    SelectedRaceClass = new RaceClass();
                }
            }

            // Both flags are cleared first, so a reload onto a round that is not a main, or has no
            // such races, turns them off.
            this.MainContainsStandardMains = false;
            this.MainContainsLadderMains = false;
            if (_scheduleViewModel.RoundSelected != null)
            {
                if(_scheduleViewModel.RoundSelected.Type == RoundType.Main)
                {
                    // Both flags can be true at once when the round holds races with letters and
                    // races with fractions.
                    if (_scheduleViewModel.AllScheduleRaceViewModels.Where(x => x.MainLetter != null).Any() == true)
                    {
                        this.MainContainsStandardMains = true;
                    }

                    if (_scheduleViewModel.AllScheduleRaceViewModels.Where(x => x.MainLadderFraction != null).Any() == true)
                    {
                        this.MainContainsLadderMains = true;
                    }
                }
            }
            
            
            // Each setup shows the before and after columns again, undoing
            // FreezeColumnShowNothingCommand.
            this.IsBeforeAfterVisible = true;

        }

        /// <summary>
        /// Builds the result class by class in the event's setting order; within a class, later
        /// MainLetter first, then lower MainNumber, so class X holding A1, B1, A2 yields B1, A1,
        /// A2. It reads the settings of ScoringEngineGlobal.SelectedEvent, so an event must be
        /// selected.
        /// </summary>
        private List<ScheduleRaceViewModel> SortByEventRaceClassThenByMainLetterMainNumber(List<ScheduleRaceViewModel> scheduleRaceViewModels)
        {
            List<EventRaceClassSetting> orderedEventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);
            List<ScheduleRaceViewModel> results = new List<ScheduleRaceViewModel>();

            foreach (EventRaceClassSetting eventRaceClassSetting in orderedEventRaceClassSettings)
            {
                List<ScheduleRaceViewModel> scheduledRaceViewModelsForRaceClass = scheduleRaceViewModels
                    .Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID)
                    .OrderByDescending(x => x.MainLetter)
                    .ThenBy(x => x.MainNumber)
                    .ToList();
                results.AddRange(scheduledRaceViewModelsForRaceClass);
            }
            return results;
        }

        /// <summary>
        /// Finds the selected race in the shared collection: at index 0 Before is null, at the last
        /// index After is null, otherwise they are the races at index - 1 and index + 1. A
        /// single-race list leaves both null.
        /// </summary>
        private void SelectBeforeAndAfterRaces()
        {
            if(_selectedScheduleRaceViewModel == null)
            {
                this.BeforeScheduleRaceViewModel = null;
                this.AfterScheduleRaceViewModel = null;
            }
            else
            {
                if (_scheduleViewModel.AllScheduleRaceViewModels.IndexOf(_selectedScheduleRaceViewModel) != 0)
                {
                    this.BeforeScheduleRaceViewModel = _scheduleViewModel.AllScheduleRaceViewModels[_scheduleViewModel.AllScheduleRaceViewModels.IndexOf(_selectedScheduleRaceViewModel) - 1];
                }
                else
                {
                    this.BeforeScheduleRaceViewModel = null;
                }

                if (_scheduleViewModel.AllScheduleRaceViewModels.IndexOf(_selectedScheduleRaceViewModel) != _scheduleViewModel.AllScheduleRaceViewModels.Count - 1)
                {
                    this.AfterScheduleRaceViewModel = _scheduleViewModel.AllScheduleRaceViewModels[_scheduleViewModel.AllScheduleRaceViewModels.IndexOf(_selectedScheduleRaceViewModel) + 1];
                }
                else
                {
                    this.AfterScheduleRaceViewModel = null;
                }
            }
            
        }
        #endregion

        #region ValidationRegion
        /// <summary>
        /// No object-level error is reported; all validation is per property through the indexer.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Binding validation asks here by property name; it returns the same text as
        /// ValidateProperty.
        /// </summary>
        public string this[string propertyName]
        {
            get { return this.ValidateProperty(propertyName); }
        }

        /// <summary>
        /// Returns an empty string when the value is valid, and the move commands compare against
        /// string.Empty to decide whether to go on. Property names other than the two inputs always
        /// pass.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string result = string.Empty;
            switch (propertyName)
            {
                case "MainSortingMoveToStartRaceMainLetter":
                    // The letter must be one or more ASCII letters: "A" and "AB" pass, "A1" and "B
                    // " fail.
                    if (String.IsNullOrEmpty(_mainSortingMoveToStartRaceMainLetter))
                    {
                        result = "Main letter is required.";
                    }
                    else if (Regex.IsMatch(_mainSortingMoveToStartRaceMainLetter, "^[a-zA-Z]+$") != true)
                    {
                        result = "Main letter can only be letters.";
                    }
                    break;
                case "MainSortingMoveToStartLadderFraction":
                    // Checks run in order and the first failure wins: empty, not a long, below 1,
                    // not a power of two. "abc" fails the parse, "0" and "-4" fail the range
                    // check, and values of 1 and up are passed to RaceHelper.IsPowerOfTwo.
                    if (String.IsNullOrEmpty(_mainSortingMoveToStartLadderFraction))
                    {
                        result = "Ladder fraction is required.";
                    }
                    else if(long.TryParse(_mainSortingMoveToStartLadderFraction, out long lngNumber) != true)
                    {
                        result = "Ladder fraction must be a number";
                    }
                    else if(lngNumber < 1)
                    {
                        result = "Ladder fraction must be a positive power of 2 number";
                    }
                    else if(RaceHelper.IsPowerOfTwo(lngNumber) != true)
                    {
                        result = "Ladder fraction must be a positive power of 2 number";
                    }
                    
                    break;
                default:
                    break;
            }

            // Empty when no branch set a message.
            return result;
        }
        #endregion
    }
}
