/*
 * Presents one event as a row of an event search result: name, dates, type and completion come
 * from the wrapped event, and the track name comes from its track. The four registration counts
 * are held here rather than read from the event, so whoever builds the row sets them, and each
 * setter notifies only on a real change. A lazily created copy command hands the wrapped event to
 * the owning EventViewModel to create a new event from it. IDataErrorInfo is implemented so that
 * every property reports no error.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventSearchResultViewModel : ViewModelBase, IDataErrorInfo
    {
        private EventViewModel _eventViewModel;
        private Track _track;
        private Event _trackEvent;

        /// <summary>
        /// The counts stay zero until the code that builds the row assigns them; nothing in this
        /// class computes them.
        /// </summary>
        private int _preRegisteredCount;
        private int _registeredCount;
        private int _lateCount;
        private int _paidCount;

        private CommandStub _copyCommand;

        public long? CalneVoRaceID
        {
            get
            {
                return _trackEvent.CalneVoRaceID;
            }
        }

        public string Name
        {
            get
            {
                return _trackEvent.Name;
            }
        }

        public string TrackName
        {
            get
            {
                return _track.Name;
            }
        }

        public DateTime StartDateTime
        {
            get
            {
                return _trackEvent.StartDateTime;
            }
        }

        public DateTime EndDateTime
        {
            get
            {
                return _trackEvent.EndDateTime;
            }
        }

        public int PreRegisteredCount
        {
            get
            {
                return _preRegisteredCount;
            }
            set
            {
                if (_preRegisteredCount != value)
                {
                    _preRegisteredCount = value;
                    NotifyPropertyChanged("PreRegisteredCount");
                }
            }
        }

        public int RegisteredCount
        {
            get
            {
                return _registeredCount;
            }
            set
            {
                if (_registeredCount != value)
                {
                    _registeredCount = value;
                    NotifyPropertyChanged("RegisteredCount");
                }
            }
        }

        public int LateCount
        {
            get
            {
                return _lateCount;
            }
            set
            {
                if (_lateCount != value)
                {
                    _lateCount = value;
                    NotifyPropertyChanged("LateCount");
                }
            }
        }

        public int PaidCount
        {
            get
            {
                return _paidCount;
            }
            set
            {
                if (_paidCount != value)
                {
                    _paidCount = value;
                    NotifyPropertyChanged("PaidCount");
                }
            }
        }

        public Model.Enums.EventType Type
        {
            get
            {
                return _trackEvent.Type;
            }
        }

        public Model.Enums.MainSeedingType MainSeedingType
        {
            get
            {
                return _trackEvent.MainSeedingType;
            }
        }

        public Boolean IsComplete
        {
            get
            {
                return _trackEvent.IsComplete;
            }
        }

        /// <summary>
        /// Default/constructor
        /// </summary>
        public EventSearchResultViewModel(EventViewModel eventViewModel, Event trackEvent, Track track)
        {
            _eventViewModel = eventViewModel;
            _trackEvent = trackEvent;
            _track = track;
        }

        public Event GetEvent()
        {
            return _trackEvent;
        }

        /// <summary>
        /// The command is created on first access and then cached, so bindings get one instance and
        /// the handler is attached only once.
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {
                if (_copyCommand == null)
                {
                    _copyCommand = new CommandStub();
                    _copyCommand.OnExecuting += new CommandStub.ExecutingEventHandler(copyCommand_OnExecuting);
                }

                return _copyCommand;
            }
        }

        /// <summary>
        /// The command parameter is ignored; the copy is always made from the event this row wraps.
        /// </summary>
        private void copyCommand_OnExecuting(object parameter)
        {
            _eventViewModel.CreateEventCopyingPreviousEvent(_trackEvent);
        }

        /// <summary>
        /// An empty string tells WPF binding that the object as a whole has no error.
        /// </summary>
        public string Error
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Per-property IDataErrorInfo indexer queried by WPF bindings; it forwards to
        /// ValidateProperty.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Returns an empty string for every property name, which binding treats as valid.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            return String.Empty;
        }
    }
}
