/*
 * Wraps one stored FPV frequency of the selected event for editing on the seats screen. Each
 * editable property writes straight into the wrapped EventFPVFrequency and saves it through
 * ScoringEngineGlobal.DataManager, but only when the value differs. Grid positions are picked from
 * "[Not Shown]" plus the slots 1 to 9 that sibling rows of the owning EventSeatsViewModel have not
 * taken, and changing one row's position makes the owner rebuild every row's list. The order
 * commands swap order numbers with the neighbouring frequency and reload the owner. The change
 * command pushes this frequency onto a race entry through IEventFPVFrequencyChangable.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventFPVFrequencyViewModel : ViewModelBase
    {
        /// <summary>
        /// Owner that supplies the sibling rows; when it is null, grid position lists are never
        /// built and the refresh calls are skipped.
        /// </summary>
        private EventSeatsViewModel _eventSeatsViewModel;
        /// <summary>
        /// Optional race-entry target for the change command; when it is null, that command does
        /// nothing.
        /// </summary>
        private IEventFPVFrequencyChangable _IEventFPVFrequencyChangable;

        private EventFPVFrequency _eventFPVFrequency;

        private List<string> _gridPositions;
        /// <summary>
        /// Selected choice as text, either "[Not Shown]" or a digit 1 to 9; the setter maps it to a
        /// nullable long on the model.
        /// </summary>
        private string _gridPosition;

        private CommandStub _orderNumberUpCommand;
        private CommandStub _orderNumberDownCommand;
        private CommandStub _changeEventFPVFrequencyCommand;

        /// <summary>
        /// The setter writes to the model and saves only when the value differs, so re-binding the
        /// same value causes no database update.
        /// </summary>
        public long OrderNumber
        {
            get
            {
                return _eventFPVFrequency.OrderNumber;
            }
            set
            {
                if (_eventFPVFrequency.OrderNumber != value)
                {
                    _eventFPVFrequency.OrderNumber = value;

                    NotifyPropertyChanged("OrderNumber");

                    ScoringEngineGlobal.DataManager.UpdateEventFPVFrequency(_eventFPVFrequency);
                }
            }
        }

        public string Band
        {
            get
            {
                return _eventFPVFrequency.Band;
            }
        }

        public long? Channel
        {
            get
            {
                return _eventFPVFrequency.Channel;
            }
        }

        public long Frequency
        {
            get
            {
                return _eventFPVFrequency.Frequency;
            }
        }

        public string FrequencyName
        {
            get
            {
                return DisplayHelper.EventFPVFrequencyFullDisplay(_eventFPVFrequency);
            }
        }

        public PolarityType PolarityType
        {
            get
            {
                return _eventFPVFrequency.PolarityType;
            }
            set
            {
                if (_eventFPVFrequency.PolarityType != value)
                {
                    _eventFPVFrequency.PolarityType = value;

                    NotifyPropertyChanged("PolarityType");

                    ScoringEngineGlobal.DataManager.UpdateEventFPVFrequency(_eventFPVFrequency);
                }
            }
        }

        /// <summary>
        /// After saving, a colour change also raises the global frequencies-changed notification,
        /// which PolarityType and OrderNumber do not.
        /// </summary>
        public string Color
        {
            get
            {
                return _eventFPVFrequency.Color;
            }
            set
            {
                if (_eventFPVFrequency.Color != value)
                {
                    _eventFPVFrequency.Color = value;

                    NotifyPropertyChanged("Color");

                    ScoringEngineGlobal.DataManager.UpdateEventFPVFrequency(_eventFPVFrequency);

                    ScoringEngineGlobal.OnEventFrequenciesChange();
                }
            }
        }

        public List<string> GridPositions
        {
            get
            {
                return _gridPositions;
            }

            set
            {
                if (_gridPositions != value)
                {
                    _gridPositions = value;

                    NotifyPropertyChanged("GridPositions");
                }
            }
        }

        /// <summary>
        /// The setter converts the text back for the model: "[Not Shown]" stores null, and any
        /// other text must parse with long.Parse.
        /// </summary>
        public string GridPosition
        {
            get
            {
                return _gridPosition;
            }
            set
            {
                if (_gridPosition != value)
                {
                    _gridPosition = value;

                    NotifyPropertyChanged("GridPosition");

                    if (_gridPosition == "[Not Shown]")
                    {
                        _eventFPVFrequency.GridPosition = null;
                    }
                    else
                    {
                        _eventFPVFrequency.GridPosition = long.Parse(_gridPosition);
                    }

                    ScoringEngineGlobal.DataManager.UpdateEventFPVFrequency(_eventFPVFrequency);

                    ScoringEngineGlobal.OnEventFrequenciesChange();

                    // Every sibling row then rebuilds its list, so the slot just taken disappears
                    // from the others and the slot just freed reappears.
                    if (_eventSeatsViewModel != null)
                    {
                        _eventSeatsViewModel.RefreshAllGridPositions();
                    }
                }
            }
        }

        /// <summary>
        /// InitializeGridPositions receives the model as an argument because _eventFPVFrequency is
        /// not assigned yet at that point; without a seats view model the grid fields stay null.
        /// </summary>
        public EventFPVFrequencyViewModel(EventSeatsViewModel eventSeatsViewModel, EventFPVFrequency eventFPVFrequency, IEventFPVFrequencyChangable iEventFPVFrequencyChangable)
        {
            _eventSeatsViewModel = eventSeatsViewModel;

            InitializeGridPositions(eventFPVFrequency);

            _eventFPVFrequency = eventFPVFrequency;

            _IEventFPVFrequencyChangable = iEventFPVFrequencyChangable;
        }

        public EventFPVFrequency GetEventFPVFrequency()
        {
            return _eventFPVFrequency;
        }

        /// <summary>
        /// The owner calls this after a row changes position; only GridPositions is announced,
        /// since _gridPosition is recomputed from the same stored value.
        /// </summary>
        public void RefreshGridPositions()
        {
            if (_eventSeatsViewModel == null)
            {
                return;
            }

            InitializeGridPositions(_eventFPVFrequency);

            NotifyPropertyChanged("GridPositions");
        }

        /// <summary>
        /// Builds the choice list and sets the field _gridPosition directly, bypassing the setter,
        /// so no save or refresh cascade starts. Example: siblings hold 2 and 5 and this row holds
        /// 3, so the list is [Not Shown], 1, 3, 4, 6, 7, 8, 9 with 3 selected. A stored position
        /// outside 1 to 9 matches no slot and leaves _gridPosition unchanged.
        /// </summary>
        public void InitializeGridPositions(EventFPVFrequency eventFPVFrequency)
        {
            if (_eventSeatsViewModel == null)
            {
                return;
            }

            _gridPositions = new List<string>();

            string notShown = "[Not Shown]";

            _gridPositions.Add(notShown);

            if (!eventFPVFrequency.GridPosition.HasValue)
            {
                _gridPosition = notShown;
            }

            for (int i = 1; i <= 9; i++)
            {
                if (eventFPVFrequency.GridPosition == i)
                {
                    _gridPosition = i.ToString();

                    _gridPositions.Add(_gridPosition);
                }
                else
                {
                    // A slot is offered only if no sibling's current text position equals it; this
                    // row's own slot is handled by the branch above, so it stays selectable.
                    if (!_eventSeatsViewModel.EventFPVFrequenciesInEventViewModels.Where(x => x.GridPosition == i.ToString()).Any())
                    {
                        _gridPositions.Add(i.ToString());
                    }
                }
            }
        }

        public ICommand OrderNumberUpCommand
        {
            get
            {
                if (_orderNumberUpCommand == null)
                {
                    _orderNumberUpCommand = new CommandStub();

                    _orderNumberUpCommand.OnExecuting += orderNumberUpCommand_OnExecuting;
                }

                return _orderNumberUpCommand;
            }
        }

        /// <summary>
        /// Swaps with the frequency one place earlier in the selected event. Example: this row at 3
        /// becomes 2 and the row at 2 becomes 3; both are saved before the owner reloads all rows.
        /// Position 1 or a missing neighbour leaves everything unchanged.
        /// </summary>
        private void orderNumberUpCommand_OnExecuting(object parameter)
        {
            if (_eventFPVFrequency.OrderNumber > 1)
            {
                EventFPVFrequency moveDownEventFPVFrequency = ScoringEngineGlobal.DataManager.GetEventFPVFrequencyByEventLIDFPVOrderNumber(ScoringEngineGlobal.SelectedEvent.LID, _eventFPVFrequency.OrderNumber - 1);

                if (moveDownEventFPVFrequency == null)
                {
                    return;
                }

                _eventFPVFrequency.OrderNumber = _eventFPVFrequency.OrderNumber - 1;
                moveDownEventFPVFrequency.OrderNumber = moveDownEventFPVFrequency.OrderNumber + 1;

                ScoringEngineGlobal.DataManager.UpdateEventFPVFrequency(_eventFPVFrequency);
                ScoringEngineGlobal.DataManager.UpdateEventFPVFrequency(moveDownEventFPVFrequency);

                _eventSeatsViewModel.Load();
            }
        }

        public ICommand OrderNumberDownCommand
        {
            get
            {
                if (_orderNumberDownCommand == null)
                {
                    _orderNumberDownCommand = new CommandStub();

                    _orderNumberDownCommand.OnExecuting += orderNumberDownCommand_OnExecuting;
                }

                return _orderNumberDownCommand;
            }
        }

        private void orderNumberDownCommand_OnExecuting(object parameter)
        {
            // The upper bound comes from the database maximum for the selected event and mirrors
            // the lower bound of 1 in the up command.
            long maxOrderNumber = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesMaxOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);

            if (_eventFPVFrequency.OrderNumber < maxOrderNumber)
            {
                EventFPVFrequency moveUpEventFPVFrequency = ScoringEngineGlobal.DataManager.GetEventFPVFrequencyByEventLIDFPVOrderNumber(ScoringEngineGlobal.SelectedEvent.LID, _eventFPVFrequency.OrderNumber + 1);

                if (moveUpEventFPVFrequency == null)
                {
                    return;
                }

                _eventFPVFrequency.OrderNumber = _eventFPVFrequency.OrderNumber + 1;
                moveUpEventFPVFrequency.OrderNumber = moveUpEventFPVFrequency.OrderNumber - 1;

                ScoringEngineGlobal.DataManager.UpdateEventFPVFrequency(_eventFPVFrequency);
                ScoringEngineGlobal.DataManager.UpdateEventFPVFrequency(moveUpEventFPVFrequency);

                _eventSeatsViewModel.Load();
            }
        }

        public ICommand ChangeEventFPVFrequencyCommand
        {
            get
            {
                if (_changeEventFPVFrequencyCommand == null)
                {
                    _changeEventFPVFrequencyCommand = new CommandStub();

                    _changeEventFPVFrequencyCommand.OnExecuting += changeEventFPVFrequencyCommand_OnExecuting;
                }

                return _changeEventFPVFrequencyCommand;
            }
        }

        /// <summary>
        /// Refuses while the race is running. Otherwise it gives the target both the frequency
        /// record and its numeric value, saves the race entry and raises the race-edited
        /// notification with the target's RaceLID.
        /// </summary>
        private void changeEventFPVFrequencyCommand_OnExecuting(object parameter)
        {
            if (_IEventFPVFrequencyChangable != null)
            {
                if (_IEventFPVFrequencyChangable.IsRaceRunning)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Change Event FPV Frequency To", string.Format("A frequency can not be changed while the race is running", DisplayHelper.VehicleTypeDisplay(false, false)));

                    return;
                }

                _IEventFPVFrequencyChangable.EventFPVFrequency = _eventFPVFrequency;
                _IEventFPVFrequencyChangable.VideoFrequency = _eventFPVFrequency.Frequency;

                _IEventFPVFrequencyChangable.UpdateRaceEntryInDatabase(null);

                ScoringEngineGlobal.OnRaceEditChange(_IEventFPVFrequencyChangable.RaceLID);
            }
        }
    }
}
