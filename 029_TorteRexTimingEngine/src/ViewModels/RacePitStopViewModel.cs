/*
 * Holds a pit stop's values as bindable properties. Each setter writes its field and raises
 * PropertyChanged under the property's own name only when the value actually changes. Inside a
 * SuspendNotifications and ResumeNotifications bracket, changes are merged into one notification
 * for all properties.
 */
namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// One pit stop of a race entry.
    /// </summary>
    public class RacePitStopViewModel : ViewModelBase
    {
        private bool _isEdited;
        private bool _isValid;
        private long _microsecondsUTC;
        private long _pitStopNumber;
        private decimal _pitStopTimeSeconds;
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
        public long PitStopNumber
        {
            get { return _pitStopNumber; }
            set { if (_pitStopNumber != value) { _pitStopNumber = value; NotifyPropertyChanged("PitStopNumber"); } }
        }
        public decimal PitStopTimeSeconds
        {
            get { return _pitStopTimeSeconds; }
            set { if (_pitStopTimeSeconds != value) { _pitStopTimeSeconds = value; NotifyPropertyChanged("PitStopTimeSeconds"); } }
        }
        /// <summary>
        /// LapNumberStart and LapNumberFinish are stored independently. Nothing here keeps Start at
        /// or below Finish. With notifications live, each raises its own event in the order it is
        /// set.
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
