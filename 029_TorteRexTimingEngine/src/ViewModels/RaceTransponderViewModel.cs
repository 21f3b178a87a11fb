/*
 * Holds a transponder's type, number and car ID as bindable properties. Each notifies by name only
 * when its value changes.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// A transponder assigned to a race entry.
    /// </summary>
    public class RaceTransponderViewModel : ViewModelBase
    {
        private TransponderType _type;
        private long _transponderNumber;
        private long _carID;

        /// <summary>
        /// Enum members compare by value, so reassigning the current type raises nothing.
        /// </summary>
        public TransponderType Type
        {
            get { return _type; }
            set { if (_type != value) { _type = value; NotifyPropertyChanged("Type"); } }
        }
        public long TransponderNumber
        {
            get { return _transponderNumber; }
            set { if (_transponderNumber != value) { _transponderNumber = value; NotifyPropertyChanged("TransponderNumber"); } }
        }
        public long CarID
        {
            get { return _carID; }
            set { if (_carID != value) { _carID = value; NotifyPropertyChanged("CarID"); } }
        }
    }
}
