/*
 * Holds one CAN frame as properties. Each setter stores a value and calls NotifyPropertyChanged
 * with the property's own name only when the value differs from the one already held, so assigning
 * an equal value raises nothing. Every field starts at its type's default until assigned: 0 for
 * the numbers, null for Data and false for the flag.
 */
namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// One CAN bus frame relayed from a transponder.
    /// </summary>
    public class CANRecordViewModel : TimingRecordViewModel
    {
        private long _iD;
        private long _baseLinkID;
        private long _decoderMicroseconds;
        private long _decoderMicrosecondsUTCAdjustment;
        private long _transponderNumber;
        private long _canID;
        /// <summary>
        /// Data is an array, so the setter's != compares references, not contents. Assigning a new
        /// array with the same elements stores it and notifies. Changing an element of the current
        /// array in place neither goes through the setter nor notifies.
        /// </summary>
        private int[] _data;
        private bool _isRemoteRequestFrame;

        public long ID
        {
            get { return _iD; }
            set { if (_iD != value) { _iD = value; NotifyPropertyChanged("ID"); } }
        }
        public long BaseLinkID
        {
            get { return _baseLinkID; }
            set { if (_baseLinkID != value) { _baseLinkID = value; NotifyPropertyChanged("BaseLinkID"); } }
        }
        public long DecoderMicroseconds
        {
            get { return _decoderMicroseconds; }
            set { if (_decoderMicroseconds != value) { _decoderMicroseconds = value; NotifyPropertyChanged("DecoderMicroseconds"); } }
        }
        public long DecoderMicrosecondsUTCAdjustment
        {
            get { return _decoderMicrosecondsUTCAdjustment; }
            set { if (_decoderMicrosecondsUTCAdjustment != value) { _decoderMicrosecondsUTCAdjustment = value; NotifyPropertyChanged("DecoderMicrosecondsUTCAdjustment"); } }
        }
        public long TransponderNumber
        {
            get { return _transponderNumber; }
            set { if (_transponderNumber != value) { _transponderNumber = value; NotifyPropertyChanged("TransponderNumber"); } }
        }
        public long CanID
        {
            get { return _canID; }
            set { if (_canID != value) { _canID = value; NotifyPropertyChanged("CanID"); } }
        }
        public int[] Data
        {
            get { return _data; }
            set { if (_data != value) { _data = value; NotifyPropertyChanged("Data"); } }
        }
        /// <summary>
        /// The flag starts false, so a frame whose flag is never assigned reads as false here.
        /// </summary>
        public bool IsRemoteRequestFrame
        {
            get { return _isRemoteRequestFrame; }
            set { if (_isRemoteRequestFrame != value) { _isRemoteRequestFrame = value; NotifyPropertyChanged("IsRemoteRequestFrame"); } }
        }
    }
}
