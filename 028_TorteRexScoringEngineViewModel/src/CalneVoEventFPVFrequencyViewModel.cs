/*
 * Presents one event FPV frequency model for display, reading order, band, channel, frequency,
 * color and grid position from the wrapped model on each access. Only the nullable local id is
 * stored in this class; it starts null and raises a notification when set to a different value.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class CalneVoEventFPVFrequencyViewModel : ViewModelBase, IDataErrorInfo
    {
        private EventFPVFrequency _eventFPVFrequency;

        private long? _eventFPVFrequencyLID;

        public long? EventFPVFrequencyLID
        {
            get
            {
                return _eventFPVFrequencyLID;
            }
            set
            {
                if (_eventFPVFrequencyLID != value)
                {
                    _eventFPVFrequencyLID = value;
                    NotifyPropertyChanged("EventFPVFrequencyLID");
                }
            }
        }

        public long OrderNumber
        {
            get { return _eventFPVFrequency.OrderNumber; }
        }

        public string Band
        {
            get { return _eventFPVFrequency.Band; }
        }

        public long? Channel
        {
            get { return _eventFPVFrequency.Channel; }
        }

        public long Frequency
        {
            get { return _eventFPVFrequency.Frequency; }
        }

        /// <summary>
        /// DisplayHelper builds this text from the whole model rather than from a single field.
        /// </summary>
        public string FrequencyName
        {
            get { return DisplayHelper.EventFPVFrequencyFullDisplay(_eventFPVFrequency); }
        }

        public string Color
        {
            get { return _eventFPVFrequency.Color; }
        }

        public long? GridPosition
        {
            get { return _eventFPVFrequency.GridPosition; }
        }

        public CalneVoEventFPVFrequencyViewModel(EventFPVFrequency eventFPVFrequency)
        {
            // Every getter except the local id dereferences this model, so the argument must not
            // be null.
            _eventFPVFrequency = eventFPVFrequency;
        }

        /// <summary>
        /// Error and ValidateProperty return an empty string for every property, so bindings see no
        /// validation errors.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }
    }
}
