/*
 * Manages the numbered colour entries of the event selected in its EventViewModel. Load rebuilds
 * the list from storage, wrapping each EventNumberColor in a row view model. Add appends an entry
 * numbered one past the current highest, and Remove deletes only the highest-numbered entry, so
 * the list grows and shrinks from the end. Both commands write through DataManager, update the
 * observable list in place and raise the global number-colour change notification. The
 * IDataErrorInfo members report no error for any property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventColorsViewModel : ViewModelBase, IDataErrorInfo
    {
        private EventViewModel _eventViewModel;

        /// <summary>
        /// Set to an empty collection by Initialize, so the commands can read Count and Max before
        /// Load has run.
        /// </summary>
        private ObservableCollection<EventNumberColorViewModel> _eventNumberColorViewModels;

        private CommandStub _addCommand;
        private CommandStub _removeCommand;

        public ObservableCollection<EventNumberColorViewModel> EventNumberColorViewModels
        {
            get
            {
                return _eventNumberColorViewModels;
            }
            set
            {
                if (_eventNumberColorViewModels != value)
                {
                    _eventNumberColorViewModels = value;
                    this.NotifyPropertyChanged("EventNumberColorViewModels");
                }
            }
        }

        public EventColorsViewModel(EventViewModel eventViewModel)
        {
            _eventViewModel = eventViewModel;

            this.Initialize();
        }

        /// <summary>
        /// Does nothing when no event is selected, which leaves the previous list in place.
        /// Otherwise it replaces the whole collection, and the setter raises a change for
        /// EventNumberColorViewModels.
        /// </summary>
        public void Load()
        {
            if (_eventViewModel.SelectedEvent != null)
            {
                List<EventNumberColor> eventNumberColors = ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(_eventViewModel.SelectedEvent.LID);

                List<EventNumberColorViewModel> eventNumberColorViewModels = new List<EventNumberColorViewModel>();

                foreach (EventNumberColor eventNumberColor in eventNumberColors)
                {
                    EventNumberColorViewModel eventNumberColorViewModel = new EventNumberColorViewModel(this, eventNumberColor);
                    eventNumberColorViewModels.Add(eventNumberColorViewModel);
                }

                EventNumberColorViewModels = new ObservableCollection<EventNumberColorViewModel>(eventNumberColorViewModels);
            }
        }

        private void Initialize()
        {
            EventNumberColorViewModels = new ObservableCollection<EventNumberColorViewModel>();
        }

        public ICommand AddCommand
        {
            get
            {
                if (_addCommand == null)
                {
                    _addCommand = new CommandStub();
                    _addCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.addCommand_OnExecuting);
                }

                return _addCommand;
            }
        }

        private void addCommand_OnExecuting(Object parameter)
        {
            if (_eventViewModel.SelectedEvent == null)
            {
                return;
            }

            // The new number is the highest present plus one: numbers 1, 2, 3 give 4, and an empty
            // list gives 1. The two ARGB strings passed after it are opaque black and opaque
            // white.
            Int64 highestNumber = 0;
            if (_eventNumberColorViewModels.Count > 0)
            {
                highestNumber = _eventNumberColorViewModels.Max(x => x.Number);
            }

            EventNumberColor eventNumberColor = ScoringEngineGlobal.DataManager.CreateEventNumberColor(_eventViewModel.SelectedEvent.LID, highestNumber + 1, "#FF000000", "#FFFFFFFF");

            this.EventNumberColorViewModels.Add(new EventNumberColorViewModel(this, eventNumberColor));

            ScoringEngineGlobal.OnEventNumberColorChange();
        }

        public ICommand RemoveCommand
        {
            get
            {
                if (_removeCommand == null)
                {
                    _removeCommand = new CommandStub();
                    _removeCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.removeCommand_OnExecuting);
                }

                return _removeCommand;
            }
        }

        private void removeCommand_OnExecuting(Object parameter)
        {
            if (_eventViewModel.SelectedEvent == null)
            {
                return;
            }

            if (EventNumberColorViewModels.Count == 0)
            {
                return;
            }

            // Removal always targets the highest number; with entries 1 to 4, entry 4 is removed.
            Int64 highestNumber = _eventNumberColorViewModels.Max(x => x.Number);

            EventNumberColorViewModel eventNumberColorViewModel = this.EventNumberColorViewModels.Where(x => x.Number == highestNumber).FirstOrDefault();

            if (eventNumberColorViewModel == null)
            {
                return;
            }

            // The entry is deleted from storage before it leaves the bound list.
            ScoringEngineGlobal.DataManager.DeleteEventNumberColor(eventNumberColorViewModel.GetEventNumberColor());

            _eventNumberColorViewModels.Remove(eventNumberColorViewModel);

            ScoringEngineGlobal.OnEventNumberColorChange();
        }

        /*
         * IDataErrorInfo
        */

        public String Error
        {
            get
            {
                return String.Empty;
            }
        }

        public String this[String propertyName]
        {
            get
            {
                return this.ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Returns an empty string for every property name; to WPF binding validation, an empty
        /// string means no error.
        /// </summary>
        public String ValidateProperty(String propertyName)
        {
            String errorMessage = String.Empty;

            return errorMessage;
        }
    }
}
