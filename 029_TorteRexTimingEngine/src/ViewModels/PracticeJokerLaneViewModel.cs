/*
 * Holds one practice joker-lane pass as five bindable values: an edited flag, a validity flag, a
 * timestamp, a joker-lane number and a lap number. Each setter stores the new value and then
 * raises a base-class change notification, but only when the value differs from the stored one, so
 * assigning the same value again refreshes nothing.
 */
namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// One joker-lane pass of a practice session.
    /// </summary>
    public class PracticeJokerLaneViewModel : ViewModelBase
    {
        private bool _isEdited;
        private bool _isValid;
        private long _microsecondsUTC;
        private long _jokerLaneNumber;
        private long _lapNumber;

        /// <summary>
        /// The edited and valid flags are plain stored values; nothing in this class sets or
        /// derives them, so they change only when a caller assigns them.
        /// </summary>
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
        public long JokerLaneNumber
        {
            get { return _jokerLaneNumber; }
            set { if (_jokerLaneNumber != value) { _jokerLaneNumber = value; NotifyPropertyChanged("JokerLaneNumber"); } }
        }
        public long LapNumber
        {
            get { return _lapNumber; }
            set { if (_lapNumber != value) { _lapNumber = value; NotifyPropertyChanged("LapNumber"); } }
        }
    }
}
