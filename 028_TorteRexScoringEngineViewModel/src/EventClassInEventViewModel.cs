/*
 * Shows one race class that is attached to the selected event as a row in a list owned by an
 * EventClassesViewModel. Its display values come from three sources: the race class, its optional
 * global class, and the event's setting record for the class, which holds the class's position
 * (OrderNumber) in the event. Drag-drop calls go straight to the parent, which decides the
 * outcome. Removal and the up/down commands write changes through ScoringEngineGlobal.DataManager
 * and then ask the parent to reload, so this row and the other rows show the new state. The
 * setting record is re-read from storage before it is changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventClassInEventViewModel : ViewModelBase
    {
        /// <summary>
        /// Parent list view model. It holds the collection this row belongs to and the renumber and
        /// reload operations called after each change.
        /// </summary>
        private EventClassesViewModel _eventClassesViewModel;

        private RaceClass _raceClass;
        /// <summary>
        /// Null when the class has no global class; GlobalRaceClassName then shows "Local Only".
        /// </summary>
        private GlobalRaceClass _globalRaceClass;
        /// <summary>
        /// Found in the constructor by event LID and class LID. EventRaceClassSettingLID,
        /// OrderNumber and the commands read from it, so they need that lookup to have found a
        /// record.
        /// </summary>
        private EventRaceClassSetting _eventRaceClassSetting;

        /// <summary>
        /// Both commands are created on first access by their property getters.
        /// </summary>
        private CommandStub _orderNumberUpCommand;
        private CommandStub _orderNumberDownCommand;

        public EventClassesViewModel EventClassesViewModel
        {
            get
            {
                return _eventClassesViewModel;
            }
        }

        public Int64 RaceClassLID
        {
            get
            {
                return _raceClass.LID;
            }
        }

        public String Color
        {
            get
            {
                return _raceClass.Color;
            }
        }

        public String Name
        {
            get
            {
                return _raceClass.Name;
            }
        }

        public String GlobalRaceClassName
        {
            get
            {
                if (_globalRaceClass != null)
                {
                    return _globalRaceClass.Name;
                }

                return "Local Only";
            }
        }

        public Int64 EventRaceClassSettingLID
        {
            get
            {
                return _eventRaceClassSetting.LID;
            }
        }

        public Int64 OrderNumber
        {
            get
            {
                return _eventRaceClassSetting.OrderNumber;
            }
        }

        public EventClassInEventViewModel(EventClassesViewModel eventClassesViewModel, RaceClass raceClass)
        {
            _eventClassesViewModel = eventClassesViewModel;

            _raceClass = raceClass;
            // Uses the event selected at construction time, so ScoringEngineGlobal.SelectedEvent
            // must be non-null when a row is built.
            _eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, _raceClass.LID);

            // Initialize reads _raceClass.GlobalRaceClassID, so _raceClass must be assigned first.
            this.Initialize();
        }

        /// <summary>
        /// Called when an available class is dropped on this row. The parent receives the dropped
        /// item and this row as the target.
        /// </summary>
        public void DragDropClassAvailableViewModelOverClassInEventViewModel(EventClassAvailableViewModel source)
        {
            _eventClassesViewModel.DragDropClassAvailableViewModelOverClassInEventViewModel(source, this);
        }

        public void DragDropClassInEventViewModelOverClassInEventViewModel(EventClassInEventViewModel source)
        {
            _eventClassesViewModel.DragDropClassInEventViewModelOverClassInEventViewModel(source, this);
        }

        /// <summary>
        /// Refuses removal with an error message while any driver is registered or pre-registered
        /// for the class, or while races exist for it. Otherwise it deletes the class's event data
        /// and drops this row from the parent.
        /// </summary>
        public void RemoveFromEvent()
        {
            if (EventHelper.CheckIfDriverIsPreRegisteredOrIsRegisteredForRaceClass(ScoringEngineGlobal.SelectedEvent.LID, _raceClass.LID) == true)
            {
                ScoringEngineGlobal.ShowErrorMessage("Remove Race Class From Event", String.Format("This class can not be removed when {0}(s) are registered for this class.", DisplayHelper.DriverDisplay(false, false, false)));
                return;
            }

            if (EventHelper.CheckIfRaceClassIsBeingRaced(ScoringEngineGlobal.SelectedEvent.LID, _raceClass.LID) == true)
            {
                ScoringEngineGlobal.ShowErrorMessage("Remove Race Class From Event", String.Format("This class can not be removed when races exist for this class or {0}(s) are in races for this class.", DisplayHelper.DriverDisplay(false, false, false)));
                return;
            }

            // Busy state is raised only after both checks pass, so the early returns above never
            // leave it set; OnAvailableRequest at the end clears it.
            ScoringEngineGlobal.OnWaitingRequest();

            // Fetched fresh from storage. If no record exists, the deletes are skipped, but the
            // row is still removed and the list renumbered.
            EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, _raceClass.LID);

            if (eventRaceClassSetting != null)
            {
                // Main and split settings are keyed by the setting's LID, so they are bulk-deleted
                // before the setting itself.
                List<EventRaceClassMainSetting> eventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsOrderByMainLetterOrdering(eventRaceClassSetting.LID);

                ScoringEngineGlobal.DataManager.BulkDeleteEventRaceClassMainSettings(eventRaceClassMainSettings);

                List<EventRaceClassSplitSetting> eventRaceClassSplitSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSplitSettingsByEventRaceClassSettingLIDOrderBySectorNumber(eventRaceClassSetting.LID);

                ScoringEngineGlobal.DataManager.BulkDeleteEventRaceClassSplitSettings(eventRaceClassSplitSettings);

                ScoringEngineGlobal.DataManager.DeleteEventRaceClassSetting(eventRaceClassSetting);
            }

            // After this row leaves the parent's collection, the parent renumbers the classes that
            // remain and reloads its selection settings.
            _eventClassesViewModel.EventClassInEventViewModels.Remove(this);

            _eventClassesViewModel.RenumberAndRefreshAllRaceClassesInEventOnRaceScreen();
            _eventClassesViewModel.ReloadEventClassSelectionSettings();

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Sets a position chosen by the caller and saves it inside the caller's transaction
        /// context. Refresh runs first, so the record written back holds the stored values plus the
        /// new number, not a stale copy.
        /// </summary>
        public void UpdateOrderNumber(Int64 orderNumber, ScoringEngineDbContext transactionDbContext)
        {
            this.Refresh();

            _eventRaceClassSetting.OrderNumber = orderNumber;

            this.NotifyPropertyChanged("OrderNumber");

            ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting, transactionDbContext);
        }

        private void Initialize()
        {
            _globalRaceClass = ScoringEngineGlobal.DataManager.GetGlobalRaceClass(_raceClass.GlobalRaceClassID);
        }

        private void Refresh()
        {
            // Re-reads the setting by its LID. The result can be null if the record was deleted,
            // which the command handlers check.
            _eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSetting(_eventRaceClassSetting.LID);
        }

        /*
         * Commands
        */

        public ICommand OrderNumberUpCommand
        {
            get
            {
                if (_orderNumberUpCommand == null)
                {
                    _orderNumberUpCommand = new CommandStub();
                    _orderNumberUpCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.orderNumberUpCommand_OnExecuting);
                }

                return _orderNumberUpCommand;
            }
        }

        /// <summary>
        /// Moves the class one place earlier by swapping OrderNumber with the setting that now
        /// holds OrderNumber - 1. For example, a class at 3 and a neighbour at 2 become 2 and 3. A
        /// class already at 1 or below is left as it is.
        /// </summary>
        private void orderNumberUpCommand_OnExecuting(Object parameter)
        {
            if (_eventRaceClassSetting.OrderNumber <= 1)
            {
                return;
            }

            this.Refresh();

            if (_eventRaceClassSetting == null)
            {
                return;
            }

            // If no setting holds the lower number, nothing is written and the order stays
            // unchanged.
            EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID, _eventRaceClassSetting.OrderNumber - 1);

            if (eventRaceClassSetting == null)
            {
                return;
            }

            _eventRaceClassSetting.OrderNumber = _eventRaceClassSetting.OrderNumber - 1;
            eventRaceClassSetting.OrderNumber = eventRaceClassSetting.OrderNumber + 1;

            ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
            ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(eventRaceClassSetting);

            // Both changed records are announced separately, then the event's entry list is queued
            // through CloudHelper.
            ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
            ScoringEngineGlobal.OnEventRaceClassSettingChange(eventRaceClassSetting.LID);

            CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);

            _eventClassesViewModel.ReloadEventClassSelectionSettings();

            // After the reload, selection goes to the parent row whose RaceClassLID matches this
            // class, or to null if no row matches.
            _eventClassesViewModel.SelectedEventClassInEventViewModel = _eventClassesViewModel.EventClassInEventViewModels.Where(x => x.RaceClassLID == _eventRaceClassSetting.RaceClassLID).FirstOrDefault();
        }

        public ICommand OrderNumberDownCommand
        {
            get
            {
                if (_orderNumberDownCommand == null)
                {
                    _orderNumberDownCommand = new CommandStub();
                    _orderNumberDownCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.orderNumberDownCommand_OnExecuting);
                }

                return _orderNumberDownCommand;
            }
        }

        /// <summary>
        /// Mirror of the up command: swaps with the setting at OrderNumber + 1. The event's highest
        /// order number is the bound; with a maximum of 5, a class at 5 stays put and a class at 4
        /// swaps with the one at 5.
        /// </summary>
        private void orderNumberDownCommand_OnExecuting(Object parameter)
        {
            Int64 maxOrderNumber = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsMaxOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);

            if (_eventRaceClassSetting.OrderNumber >= maxOrderNumber)
            {
                return;
            }

            this.Refresh();

            if (_eventRaceClassSetting == null)
            {
                return;
            }

            EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID, _eventRaceClassSetting.OrderNumber + 1);

            if (eventRaceClassSetting == null)
            {
                return;
            }

            _eventRaceClassSetting.OrderNumber = _eventRaceClassSetting.OrderNumber + 1;
            eventRaceClassSetting.OrderNumber = eventRaceClassSetting.OrderNumber - 1;

            ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
            ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(eventRaceClassSetting);

            ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
            ScoringEngineGlobal.OnEventRaceClassSettingChange(eventRaceClassSetting.LID);

            CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);

            _eventClassesViewModel.ReloadEventClassSelectionSettings();

            _eventClassesViewModel.SelectedEventClassInEventViewModel = _eventClassesViewModel.EventClassInEventViewModels.Where(x => x.RaceClassLID == _eventRaceClassSetting.RaceClassLID).FirstOrDefault();
        }
    }
}
