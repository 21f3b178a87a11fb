/*
 * Holds a segment's values as bindable properties. Each setter writes its field and calls
 * NotifyPropertyChanged with the property's name only when the value differs from the stored one.
 * While notifications are suspended, a change only marks a pending notification.
 * ResumeNotifications later raises that as one event for all properties.
 */
namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// One timed segment of a race entry.
    /// </summary>
    public class RaceSegmentViewModel : ViewModelBase
    {
        private bool _isEdited;
        private bool _isValid;
        private long _microsecondsUTC;
        private long _segmentNumber;
        private decimal _segmentTimeSeconds;
        private long _lapNumberStart;
        private long _lapNumberFinish;

        public bool IsEdited
        {
            get { return _isEdited; }
            set { if (_isEdited != value) { _isEdited = value; NotifyPropertyChanged("IsEdited"); } }
        }
        public bool IsValid
        {
            get { return _isValid; }
            set { if (_isValid != value) { _isValid = value; NotifyPropertyChanged("IsValid"); } }
        }
        public long MicrosecondsUTC
        {
            get { return _microsecondsUTC; }
            set { if (_microsecondsUTC != value) { _microsecondsUTC = value; NotifyPropertyChanged("MicrosecondsUTC"); } }
        }
        public long SegmentNumber
        {
            get { return _segmentNumber; }
            set { if (_segmentNumber != value) { _segmentNumber = value; NotifyPropertyChanged("SegmentNumber"); } }
        }
        public decimal SegmentTimeSeconds
        {
            get { return _segmentTimeSeconds; }
            set { if (_segmentTimeSeconds != value) { _segmentTimeSeconds = value; NotifyPropertyChanged("SegmentTimeSeconds"); } }
        }
        /// <summary>
        /// The start and finish lap numbers are independent longs. No ordering between them is
        /// enforced here, and each notifies separately when changed.
        /// </summary>
        public long LapNumberStart
        {
            get { return _lapNumberStart; }
            set { if (_lapNumberStart != value) { _lapNumberStart = value; NotifyPropertyChanged("LapNumberStart"); } }
        }
        public long LapNumberFinish
        {
            get { return _lapNumberFinish; }
            set { if (_lapNumberFinish != value) { _lapNumberFinish = value; NotifyPropertyChanged("LapNumberFinish"); } }
        }
    }
}
