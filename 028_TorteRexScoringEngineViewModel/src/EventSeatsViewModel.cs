/*
 * Keeps the video frequencies assigned to the selected event in step with the pool of stored
 * frequencies that can still be added. Load reads both lists from ScoringEngineGlobal.DataManager,
 * using the event's LID. It leaves out of the pool any stored frequency whose Frequency value the
 * event already uses. Bound commands add a single entry, a custom number or a fixed profile of
 * entries, and can also swap or remove entries and reset colors. Each add or remove is written
 * through the data manager first, then both in-memory collections are updated and
 * ScoringEngineGlobal.OnEventFrequenciesChange is raised, while a swap reloads everything through
 * Load.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Implements IDataErrorInfo so that the custom frequency input can show its validation message
    /// through binding; the same check also gates the custom add command.
    /// </summary>
    public class EventSeatsViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Parent view model; its SelectedEvent supplies the LID for every load and create, and is
        /// read fresh on each call rather than cached here.
        /// </summary>
        private EventViewModel _eventViewModel;
        /// <summary>
        /// Stored frequencies not yet in the event; an entry leaves this pool when it is added to
        /// the event and returns when its event entry is removed or swapped out.
        /// </summary>
        private ObservableCollection<FPVFrequencyViewModel> _fpvFrequencyViewModelsAvailable;
        private FPVFrequencyViewModel _selectedFPVFrequencyViewModel;
        /// <summary>
        /// Entries currently in the event, ordered by OrderNumber; the add path replaces the whole
        /// collection after each insert, so a reference to the old instance stops reflecting
        /// changes.
        /// </summary>
        private ObservableCollection<EventFPVFrequencyViewModel> _eventFPVFrequenciesInEventViewModels;
        private EventFPVFrequencyViewModel _eventFPVFrequenciesInEventSelectedFPVFrequencyViewModel;
        /// <summary>
        /// Raw text of the custom frequency input, kept as a string so ValidateProperty can report
        /// non-numeric text; it is parsed only after validation passes.
        /// </summary>
        private string _customFrequency;

        /// <summary>
        /// Each command is created on first access to its property and reused afterward, wired to
        /// one OnExecuting handler below.
        /// </summary>
        private CommandStub _addFPVFrequencyCommand;
        private CommandStub _swapFPVFrequencyCommand;
        private CommandStub _removeFPVFrequencyCommand;
        private CommandStub _removeAllFPVFrequencyCommand;
        private CommandStub _addCustomFPVFrequencyCommand;
        private CommandStub _addRaceband8ProfileCommand;
        private CommandStub _addIMD5ProfileCommand;
        private CommandStub _addIMD5AProfileCommand;
        private CommandStub _addIMD5BProfileCommand;
        private CommandStub _addIMD6ProfileCommand;
        private CommandStub _addIMD6AProfileCommand;
        private CommandStub _addIMD6CProfileCommand;
        private CommandStub _addAU4ProfileCommand;
        private CommandStub _colorResetCommand;

        public ObservableCollection<FPVFrequencyViewModel> FPVFrequencyViewModelsAvailable
        {
            get { return _fpvFrequencyViewModelsAvailable; }
            set
            {
                // The setters in this class compare by reference and raise PropertyChanged only
                // when a different instance or string is assigned; in-place changes to a
                // collection rely on the collection's own change notifications.
                if (_fpvFrequencyViewModelsAvailable != value)
                {
                    _fpvFrequencyViewModelsAvailable = value;
                    NotifyPropertyChanged("FPVFrequencyViewModelsAvailable");
                }
            }
        }

        /// <summary>
        /// The pool entry picked in the view; the single add and the swap read it.
        /// </summary>
        public FPVFrequencyViewModel SelectedFPVFrequencyViewModel
        {
            get { return _selectedFPVFrequencyViewModel; }
            set
            {
                if (_selectedFPVFrequencyViewModel != value)
                {
                    _selectedFPVFrequencyViewModel = value;
                    NotifyPropertyChanged("SelectedFPVFrequencyViewModel");
                }
            }
        }

        public ObservableCollection<EventFPVFrequencyViewModel> EventFPVFrequenciesInEventViewModels
        {
            get { return _eventFPVFrequenciesInEventViewModels; }
            set
            {
                if (_eventFPVFrequenciesInEventViewModels != value)
                {
                    _eventFPVFrequenciesInEventViewModels = value;
                    NotifyPropertyChanged("EventFPVFrequenciesInEventViewModels");
                }
            }
        }

        /// <summary>
        /// The event entry picked in the view; remove and swap act on it.
        /// </summary>
        public EventFPVFrequencyViewModel EventFPVFrequenciesInEventSelectedFPVFrequencyViewModel
        {
            get { return _eventFPVFrequenciesInEventSelectedFPVFrequencyViewModel; }
            set
            {
                if (_eventFPVFrequenciesInEventSelectedFPVFrequencyViewModel != value)
                {
                    _eventFPVFrequenciesInEventSelectedFPVFrequencyViewModel = value;
                    NotifyPropertyChanged("EventFPVFrequenciesInEventSelectedFPVFrequencyViewModel");
                }
            }
        }

        public string CustomFrequency
        {
            get { return _customFrequency; }
            set
            {
                // The validation reads the backing field, so the indexer sees the value assigned
                // here at once.
                if (_customFrequency != value)
                {
                    _customFrequency = value;
                    NotifyPropertyChanged("CustomFrequency");
                }
            }
        }

        /// <summary>
        /// Only stores the parent and creates empty collections; nothing is read from the data
        /// manager until Load is called.
        /// </summary>
        public EventSeatsViewModel(EventViewModel eventViewModel)
        {
            _eventViewModel = eventViewModel;

            // Empty collections let bindings, and the Count-based order numbers in the add
            // commands, work before Load runs or while no event is selected.
            Initialize();
        }

        /// <summary>
        /// Rebuilds both collections from storage for the selected event; with no event selected it
        /// does nothing and the previous collections stay in place.
        /// </summary>
        public void Load()
        {
            if (_eventViewModel.SelectedEvent != null)
            {
                // Load existing event frequencies for the selected event.
                EventFPVFrequenciesInEventViewModels = EventHelper.LoadEventFPVFrequenciesIntoEventFPVFrequencyViewModels(_eventViewModel.SelectedEvent.LID, this, null);
                // Runs after the assignment, so it iterates the freshly loaded entries rather than
                // the previous collection.
                RefreshAllGridPositions();

                // Load available frequencies that aren't already in the race.
                var allFrequenices = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();
                // The filter matches on the numeric Frequency value only, not on ID, band or
                // channel: if the event holds a custom entry at 5800 with no band, every stored
                // frequency whose Frequency is 5800 stays out of the pool, whatever its band.
                FPVFrequencyViewModelsAvailable = EventHelper.LoadFPVFrequnciesIntoFPVFrequencyViewModels(this, allFrequenices.Where(x => !EventFPVFrequenciesInEventViewModels.Select(y => y.Frequency).Contains(x.Frequency)).ToList());
            }
        }

        /// <summary>
        /// Calls RefreshGridPositions on every entry currently in the event list; Load, add and
        /// remove call it after they change the set.
        /// </summary>
        public void RefreshAllGridPositions()
        {
            foreach (EventFPVFrequencyViewModel model in EventFPVFrequenciesInEventViewModels)
                model.RefreshGridPositions();
        }

        private void Initialize()
        {
            FPVFrequencyViewModelsAvailable = new ObservableCollection<FPVFrequencyViewModel>();
            EventFPVFrequenciesInEventViewModels = new ObservableCollection<EventFPVFrequencyViewModel>();
        }

        /// <summary>
        /// Entry point for the profile commands: resolves a stored frequency ID against the pool
        /// only, so an ID the event already uses, or one not in the pool, is skipped silently and
        /// its slot is not added.
        /// </summary>
        private void AddEventFPVFrequency(long fpvFrequencyID, long orderNumber, string color, long? gridPosition)
        {
            FPVFrequencyViewModel fpvFrequencyViewModel = _fpvFrequencyViewModelsAvailable.Where(x => x.ID == fpvFrequencyID).FirstOrDefault();

            if (fpvFrequencyViewModel == null)
                return;

            // Writes the backing field directly, so the selection changes without a
            // PropertyChanged notification.
            _selectedFPVFrequencyViewModel = fpvFrequencyViewModel;

            AddEventFPVFrequency(fpvFrequencyViewModel, orderNumber, color, gridPosition);
        }

        /// <summary>
        /// Copies band, channel and frequency from the pool entry into a new event entry, then
        /// removes the pool entry so it cannot be added twice; if the create throws, the pool is
        /// left unchanged.
        /// </summary>
        private void AddEventFPVFrequency(FPVFrequencyViewModel fpvFrequencyViewModel, long orderNumber, string color, long? gridPosition)
        {
            if (fpvFrequencyViewModel == null)
                return;

            // A null color falls back to white, given as a hex string.
            if (color == null)
                color = "#FFFFFF";

            AddEventFPVFrequency(
                fpvFrequencyViewModel.Band,
                fpvFrequencyViewModel.Channel,
                fpvFrequencyViewModel.Frequency,
                orderNumber,
                color,
                gridPosition
                );

            FPVFrequencyViewModelsAvailable.Remove(fpvFrequencyViewModel);
        }

        /// <summary>
        /// Lowest-level add: creates and persists the event entry with PolarityType.Positive, wraps
        /// it in a view model, then inserts it and re-sorts by OrderNumber. Reads SelectedEvent
        /// without a null check, so an event must be selected.
        /// </summary>
        private void AddEventFPVFrequency(string band, long? channel, long frequency, long orderNumber, string color, long? gridPosition)
        {
            EventFPVFrequency eventFPVFrequency = ScoringEngineGlobal.DataManager.CreateEventFPVFrequency(
                _eventViewModel.SelectedEvent.LID,
                band,
                channel,
                frequency,
                PolarityType.Positive,
                orderNumber,
                color,
                gridPosition,
                null);
            EventFPVFrequencyViewModel model = new EventFPVFrequencyViewModel(this, eventFPVFrequency, null);
            // This refresh runs before the new model is added, so it covers only the entries that
            // were already present.
            RefreshAllGridPositions();

            EventFPVFrequenciesInEventViewModels.Add(model);
            // Sorting builds a new collection and assigns it through the property, which raises
            // PropertyChanged so the view rebinds; for example, adding order 2 to entries with
            // orders 1 and 3 gives the order 1, 2, 3.
            EventFPVFrequenciesInEventViewModels = new ObservableCollection<EventFPVFrequencyViewModel>(EventFPVFrequenciesInEventViewModels.OrderBy(x => x.OrderNumber));
            ScoringEngineGlobal.OnEventFrequenciesChange();
        }

        /// <summary>
        /// Replaces the band, channel and frequency of an existing event entry with those of a pool
        /// entry, keeps the entry's order number, color and grid position, and returns the
        /// displaced frequency to the pool.
        /// </summary>
        private void SwapEventFPVFrequency(FPVFrequencyViewModel fpvFrequencyViewModel, EventFPVFrequencyViewModel eventFPVFrequencyViewModel)
        {
            if (fpvFrequencyViewModel == null)
                return;

            if (eventFPVFrequencyViewModel == null)
                return;

            // A null channel, as on custom entries, is looked up as channel 0; when no stored
            // frequency matches, nothing goes back to the pool.
            FPVFrequency availableFPVFrequency = ScoringEngineGlobal.DataManager.GetFPVFrequencyByBandChannelFrequency(
                eventFPVFrequencyViewModel.Band,
                eventFPVFrequencyViewModel.Channel ?? 0,
                eventFPVFrequencyViewModel.Frequency);

            if (availableFPVFrequency != null)
                FPVFrequencyViewModelsAvailable.Add(new FPVFrequencyViewModel(this, availableFPVFrequency));
            FPVFrequencyViewModelsAvailable.Remove(fpvFrequencyViewModel);

            // Edits the event frequency object behind the view model in place, so the existing
            // record is passed to UpdateEventFPVFrequency instead of a new one being created.
            EventFPVFrequency frequnecy = eventFPVFrequencyViewModel.GetEventFPVFrequency();
            frequnecy.Band = fpvFrequencyViewModel.Band;
            frequnecy.Channel = fpvFrequencyViewModel.Channel;
            frequnecy.Frequency = fpvFrequencyViewModel.Frequency;

            // The edit is saved first, and Load then rebuilds both collections from storage,
            // replacing the pool changes made just above.
            ScoringEngineGlobal.DataManager.UpdateEventFPVFrequency(frequnecy, null);
            Load();
        }

        /// <summary>
        /// Deletes the event entry from storage, returns its matching stored frequency to the pool
        /// when one exists, then renumbers and refreshes what remains.
        /// </summary>
        private void RemoveFPVFrequency(EventFPVFrequencyViewModel eventFPVFrequencyViewModel)
        {
            if (eventFPVFrequencyViewModel == null)
                return;

            EventFPVFrequency frequency = eventFPVFrequencyViewModel.GetEventFPVFrequency();

            // A view model with no underlying record is left alone, so nothing is deleted or moved
            // back to the pool.
            if (frequency == null)
                return;

            ScoringEngineGlobal.DataManager.DeleteEventFPVFrequency(frequency);

            // Finds the pool frequency through the view model's band, channel and frequency,
            // mapping a null channel to 0 as the swap does.
            FPVFrequency availableFPVFrequency = ScoringEngineGlobal.DataManager.GetFPVFrequencyByBandChannelFrequency(
                eventFPVFrequencyViewModel.Band,
                eventFPVFrequencyViewModel.Channel ?? 0,
                eventFPVFrequencyViewModel.Frequency);

            if(availableFPVFrequency != null)
                FPVFrequencyViewModelsAvailable.Add(new FPVFrequencyViewModel(this, availableFPVFrequency));

            EventFPVFrequenciesInEventViewModels.Remove(eventFPVFrequencyViewModel);

            // Fix the orderNumbers
            var orderNumber = 1;
            // Walks the list in its current order and assigns 1, 2, 3 and so on; for example,
            // removing order 2 from orders 1, 2, 3 leaves the former order 3 numbered 2.
            foreach (EventFPVFrequencyViewModel viewModel in _eventFPVFrequenciesInEventViewModels)
            {
                viewModel.OrderNumber = orderNumber;
                orderNumber++;
            }

            RefreshAllGridPositions();
            ScoringEngineGlobal.OnEventFrequenciesChange();
        }

        public ICommand AddFPVFrequencyCommand
        {
            get
            {
                if (_addFPVFrequencyCommand == null)
                {
                    _addFPVFrequencyCommand = new CommandStub();
                    _addFPVFrequencyCommand.OnExecuting += addFPVFrequencyCommand_OnExecuting;
                }
                return _addFPVFrequencyCommand;
            }
        }
        /// <summary>
        /// Appends the new entry at the end: with three entries in the event it gets order number
        /// 4, the color for 4 and no grid position. Does nothing when no pool entry is selected.
        /// </summary>
        void addFPVFrequencyCommand_OnExecuting(object parameter)
        {
            long newOrderNumber = _eventFPVFrequenciesInEventViewModels.Count + 1;
            AddEventFPVFrequency(_selectedFPVFrequencyViewModel, newOrderNumber, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(newOrderNumber), null);
        }

        public ICommand SwapFPVFrequencyCommand
        {
            get
            {
                if (_swapFPVFrequencyCommand == null)
                {
                    _swapFPVFrequencyCommand = new CommandStub();
                    _swapFPVFrequencyCommand.OnExecuting += swapFPVFrequencyCommand_OnExecuting;
                }
                return _swapFPVFrequencyCommand;
            }
        }
        void swapFPVFrequencyCommand_OnExecuting(object parameter)
        {
            // Uses the selected pool entry and the selected event entry; if either is null the
            // swap does nothing.
            SwapEventFPVFrequency(_selectedFPVFrequencyViewModel, EventFPVFrequenciesInEventSelectedFPVFrequencyViewModel);
        }

        public ICommand RemoveFPVFrequencyCommand
        {
            get
            {
                if (_removeFPVFrequencyCommand == null)
                {
                    _removeFPVFrequencyCommand = new CommandStub();
                    _removeFPVFrequencyCommand.OnExecuting += removeFPVFrequencyCommand_OnExecuting;
                }
                return _removeFPVFrequencyCommand;
            }
        }
        void removeFPVFrequencyCommand_OnExecuting(object parameter)
        {
            RemoveFPVFrequency(_eventFPVFrequenciesInEventSelectedFPVFrequencyViewModel);
        }

        public ICommand RemoveAllFPVFrequencyCommand
        {
            get
            {
                if (_removeAllFPVFrequencyCommand == null)
                {
                    _removeAllFPVFrequencyCommand = new CommandStub();
                    _removeAllFPVFrequencyCommand.OnExecuting += removeAllFPVFrequencyCommand_OnExecuting;
                }
                return _removeAllFPVFrequencyCommand;
            }
        }

        private void removeAllFPVFrequencyCommand_OnExecuting(object parameter)
        {
            // ToArray takes a snapshot because each RemoveFPVFrequency call removes from the live
            // collection, and changing an ObservableCollection while foreach enumerates it throws
            // InvalidOperationException.
            foreach (EventFPVFrequencyViewModel model in _eventFPVFrequenciesInEventViewModels.ToArray())
                RemoveFPVFrequency(model);
        }

        public ICommand AddCustomFPVFrequencyCommand
        {
            get
            {
                if (_addCustomFPVFrequencyCommand == null)
                {
                    _addCustomFPVFrequencyCommand = new CommandStub();
                    _addCustomFPVFrequencyCommand.OnExecuting += addCustomFPVFrequencyCommand_OnExecuting;
                }
                return _addCustomFPVFrequencyCommand;
            }
        }

        private void addCustomFPVFrequencyCommand_OnExecuting(object parameter)
        {
            // A non-empty message from the same check the binding uses blocks the add and is shown
            // in an error dialog.
            if(ValidateProperty("CustomFrequency") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Add Custom Frequency Error", ValidateProperty("CustomFrequency"));
                return;
            }


            long newOrderNumber = _eventFPVFrequenciesInEventViewModels.Count + 1;
            // Validation has already parsed this same text as a 4-digit number, so Parse does not
            // throw here; the entry gets null band and channel and is appended like a normal add,
            // for example as order 4 after three entries.
            AddEventFPVFrequency(null, null, Int64.Parse(CustomFrequency), newOrderNumber, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(newOrderNumber), null);
        }

        public ICommand AddRaceband8ProfileCommand
        {
            get
            {
                if (_addRaceband8ProfileCommand == null)
                {
                    _addRaceband8ProfileCommand = new CommandStub();
                    _addRaceband8ProfileCommand.OnExecuting += addRaceband8ProfileCommand_OnExecuting;
                }
                return _addRaceband8ProfileCommand;
            }
        }
        /// <summary>
        /// Each profile handler adds fixed stored frequency IDs with hard-coded order numbers and
        /// grid positions counting from 1, whatever entries the event already has; a skipped ID is
        /// not renumbered around, so its slot number is simply missing.
        /// </summary>
        void addRaceband8ProfileCommand_OnExecuting(object parameter)
        {
            AddEventFPVFrequency(33, 1, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(1), 1);
            AddEventFPVFrequency(34, 2, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(2), 2);
            AddEventFPVFrequency(35, 3, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(3), 3);
            AddEventFPVFrequency(36, 4, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(4), 4);
            AddEventFPVFrequency(37, 5, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(5), 5);
            AddEventFPVFrequency(38, 6, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(6), 6);
            AddEventFPVFrequency(39, 7, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(7), 7);
            AddEventFPVFrequency(40, 8, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(8), 8);
        }

        public ICommand AddIMD5ProfileCommand
        {
            get
            {
                if (_addIMD5ProfileCommand == null)
                {
                    _addIMD5ProfileCommand = new CommandStub();
                    _addIMD5ProfileCommand.OnExecuting += addIMD5ProfileCommand_OnExecuting;
                }
                return _addIMD5ProfileCommand;
            }
        }
        /// <summary>
        /// Five entries; the IDs follow slot order, not ascending order, so slot 5 gets ID 63 after
        /// 72 in slot 4.
        /// </summary>
        void addIMD5ProfileCommand_OnExecuting(object parameter)
        {
            AddEventFPVFrequency(59, 1, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(1), 1);
            AddEventFPVFrequency(67, 2, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(2), 2);
            AddEventFPVFrequency(69, 3, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(3), 3);
            AddEventFPVFrequency(72, 4, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(4), 4);
            AddEventFPVFrequency(63, 5, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(5), 5);
        }

        public ICommand AddIMD5AProfileCommand
        {
            get
            {
                if (_addIMD5AProfileCommand == null)
                {
                    _addIMD5AProfileCommand = new CommandStub();
                    _addIMD5AProfileCommand.OnExecuting += addIMD5AProfileCommand_OnExecuting;
                }
                return _addIMD5AProfileCommand;
            }
        }
        /// <summary>
        /// Uses the same IDs as slots 1 to 5 of the six-entry IMD6 profile, in the same order.
        /// </summary>
        void addIMD5AProfileCommand_OnExecuting(object parameter)
        {
            AddEventFPVFrequency(61, 1, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(1), 1);
            AddEventFPVFrequency(59, 2, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(2), 2);
            AddEventFPVFrequency(67, 3, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(3), 3);
            AddEventFPVFrequency(69, 4, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(4), 4);
            AddEventFPVFrequency(72, 5, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(5), 5);
        }

        public ICommand AddIMD5BProfileCommand
        {
            get
            {
                if (_addIMD5BProfileCommand == null)
                {
                    _addIMD5BProfileCommand = new CommandStub();
                    _addIMD5BProfileCommand.OnExecuting += addIMD5BProfileCommand_OnExecuting;
                }
                return _addIMD5BProfileCommand;
            }
        }
        /// <summary>
        /// Shares IDs 61 and 72 with the other five-entry profiles but uses 66, 70 and 65 for the
        /// remaining slots.
        /// </summary>
        void addIMD5BProfileCommand_OnExecuting(object parameter)
        {
            AddEventFPVFrequency(61, 1, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(1), 1);
            AddEventFPVFrequency(66, 2, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(2), 2);
            AddEventFPVFrequency(70, 3, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(3), 3);
            AddEventFPVFrequency(72, 4, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(4), 4);
            AddEventFPVFrequency(65, 5, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(5), 5);
        }

        public ICommand AddIMD6ProfileCommand
        {
            get
            {
                if (_addIMD6ProfileCommand == null)
                {
                    _addIMD6ProfileCommand = new CommandStub();
                    _addIMD6ProfileCommand.OnExecuting += addIMD6ProfileCommand_OnExecuting;
                }
                return _addIMD6ProfileCommand;
            }
        }
        /// <summary>
        /// Six entries: the IMD5A set in the same order, plus 63 as slot 6.
        /// </summary>
        void addIMD6ProfileCommand_OnExecuting(object parameter)
        {
            AddEventFPVFrequency(61, 1, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(1), 1);
            AddEventFPVFrequency(59, 2, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(2), 2);
            AddEventFPVFrequency(67, 3, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(3), 3);
            AddEventFPVFrequency(69, 4, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(4), 4);
            AddEventFPVFrequency(72, 5, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(5), 5);
            AddEventFPVFrequency(63, 6, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(6), 6);
        }

        public ICommand AddIMD6AProfileCommand
        {
            get
            {
                if (_addIMD6AProfileCommand == null)
                {
                    _addIMD6AProfileCommand = new CommandStub();
                    _addIMD6AProfileCommand.OnExecuting += addIMD6AProfileCommand_OnExecuting;
                }
                return _addIMD6AProfileCommand;
            }
        }

        /// <summary>
        /// Matches the IMD6 profile in slots 1 to 5; only slot 6 differs, using 65.
        /// </summary>
        void addIMD6AProfileCommand_OnExecuting(object parameter)
        {
            AddEventFPVFrequency(61, 1, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(1), 1);
            AddEventFPVFrequency(59, 2, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(2), 2);
            AddEventFPVFrequency(67, 3, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(3), 3);
            AddEventFPVFrequency(69, 4, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(4), 4);
            AddEventFPVFrequency(72, 5, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(5), 5);
            AddEventFPVFrequency(65, 6, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(6), 6);
        }

        public ICommand AddIMD6CProfileCommand
        {
            get
            {
                if (_addIMD6CProfileCommand == null)
                {
                    _addIMD6CProfileCommand = new CommandStub();
                    _addIMD6CProfileCommand.OnExecuting += addIMD6CProfileCommand_OnExecuting;
                }
                return _addIMD6CProfileCommand;
            }
        }

        /// <summary>
        /// Combines IDs 33, 34, 39 and 40, which the eight-entry profile also uses, with 67 and 69
        /// in slots 3 and 4.
        /// </summary>
        void addIMD6CProfileCommand_OnExecuting(object parameter)
        {
            AddEventFPVFrequency(33, 1, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(1), 1);
            AddEventFPVFrequency(34, 2, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(2), 2);
            AddEventFPVFrequency(67, 3, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(3), 3);
            AddEventFPVFrequency(69, 4, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(4), 4);
            AddEventFPVFrequency(39, 5, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(5), 5);
            AddEventFPVFrequency(40, 6, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(6), 6);
        }

        public ICommand AddAU4ProfileCommand
        {
            get
            {
                if (_addAU4ProfileCommand == null)
                {
                    _addAU4ProfileCommand = new CommandStub();
                    _addAU4ProfileCommand.OnExecuting += addAU4ProfileCommand_OnExecuting;
                }
                return _addAU4ProfileCommand;
            }
        }

        /// <summary>
        /// Four entries, so only order numbers and grid positions 1 to 4 are set.
        /// </summary>
        void addAU4ProfileCommand_OnExecuting(object parameter)
        {
            AddEventFPVFrequency(66, 1, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(1), 1);
            AddEventFPVFrequency(68, 2, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(2), 2);
            AddEventFPVFrequency(70, 3, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(3), 3);
            AddEventFPVFrequency(72, 4, FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(4), 4);
        }

        public ICommand ColorResetCommand
        {
            get
            {
                if (_colorResetCommand == null)
                {
                    _colorResetCommand = new CommandStub();
                    _colorResetCommand.OnExecuting += colorResetCommand_OnExecuting;
                }
                return _colorResetCommand;
            }
        }
        void colorResetCommand_OnExecuting(object parameter)
        {
            // Colors follow list position, not the stored OrderNumber: the first entry gets the
            // color for 1, the second the color for 2, and so on, with IndexOf giving each entry's
            // position.
            foreach (EventFPVFrequencyViewModel model in _eventFPVFrequenciesInEventViewModels)
                model.Color = FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(_eventFPVFrequenciesInEventViewModels.IndexOf(model) + 1);
        }

        /// <summary>
        /// No object-level error is reported; per-property checks come from the indexer, which
        /// bindings query through IDataErrorInfo.
        /// </summary>
        public string Error => string.Empty;

        public string this[string propertyName] => ValidateProperty(propertyName);

        /// <summary>
        /// Returns an empty string for valid input and for any property other than CustomFrequency.
        /// The value must parse as a 64-bit integer from 1000 to 9999 inclusive: "58a0" fails the
        /// parse, "580" and "10000" fail the range, and "5800" passes. Null or empty text fails the
        /// parse.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string error = string.Empty;

            if (propertyName == "CustomFrequency")
            {
                long valueLong;
                if (Int64.TryParse(_customFrequency, out valueLong) == false)
                    error = "The frequency number must be a number";

                else if (valueLong < 1000)
                    error = "The frequency number must be 4 digits";

                else if (valueLong > 9999)
                    error = "The frequency number must be 4 digits";
            }

            return error;
        }
    }
}
