/*
 * Holds a speed-trap reading's values as bindable properties. Each setter stores into its field
 * and notifies under the property's own name only on a real change. Between SuspendNotifications
 * and ResumeNotifications, changes are collected into a single notification for all properties.
 */
namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// One speed-trap reading of a race entry.
    /// </summary>
    public class RaceSpeedTrapViewModel : ViewModelBase
    {
        private bool _isEdited;
        private bool _isValid;
        private long _microsecondsUTC;
        private long _speedTrapNumber;
        private decimal _speedTrapKPH;
        private decimal _speedTrapTimeSeconds;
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
        public long SpeedTrapNumber
        {
            get { return _speedTrapNumber; }
            set { if (_speedTrapNumber != value) { _speedTrapNumber = value; NotifyPropertyChanged("SpeedTrapNumber"); } }
        }
        /// <summary>
        /// SpeedTrapKPH and SpeedTrapTimeSeconds are stored side by side, and nothing here derives
        /// one from the other. Change detection uses decimal equality, which treats 250.0m and 250m
        /// as equal, so that assignment raises nothing.
        /// </summary>
        public decimal SpeedTrapKPH
        {
            get { return _speedTrapKPH; }
            set { if (_speedTrapKPH != value) { _speedTrapKPH = value; NotifyPropertyChanged("SpeedTrapKPH"); } }
        }
        public decimal SpeedTrapTimeSeconds
        {
            get { return _speedTrapTimeSeconds; }
            set { if (_speedTrapTimeSeconds != value) { _speedTrapTimeSeconds = value; NotifyPropertyChanged("SpeedTrapTimeSeconds"); } }
        }
        /// <summary>
        /// Nothing here checks the lap range; Start and Finish are stored as given.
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
