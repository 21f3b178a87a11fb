/*
 * Holds one GPS report as properties. Each setter compares the incoming value with the stored one
 * and calls NotifyPropertyChanged with its own property name only when they differ.
 * BatteryPercentage, the two decoder time fields and AccuracyInMeters are nullable, so "not given"
 * is kept apart from 0. Position, strength and speed are plain doubles and read 0 until assigned.
 */
namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// One GPS position report for a transponder.
    /// </summary>
    public class GPSRecordViewModel : TimingRecordViewModel
    {
        private long _baseLinkID;
        private double _strength;
        /// <summary>
        /// For the nullable fields the lifted != treats null as a value of its own. Setting null
        /// over 80 notifies, setting 80 over null notifies, and setting null over null does not.
        /// </summary>
        private int? _batteryPercentage;
        private long? _decoderMicroseconds;
        private long? _decoderMicrosecondsUTCAdjustment;
        private long _transponderNumber;
        private double _latitude;
        private double _longitude;
        private long? _accuracyInMeters;
        private double _speedKPH;

        public long BaseLinkID
        {
            get { return _baseLinkID; }
            set { if (_baseLinkID != value) { _baseLinkID = value; NotifyPropertyChanged("BaseLinkID"); } }
        }
        public double Strength
        {
            get { return _strength; }
            // The double setters compare with !=, so assigning -0.0 over 0.0 raises nothing
            // because the two are equal. Assigning NaN over NaN notifies every time, because NaN
            // never equals itself.
            set { if (_strength != value) { _strength = value; NotifyPropertyChanged("Strength"); } }
        }
        public int? BatteryPercentage
        {
            get { return _batteryPercentage; }
            set { if (_batteryPercentage != value) { _batteryPercentage = value; NotifyPropertyChanged("BatteryPercentage"); } }
        }
        public long? DecoderMicroseconds
        {
            get { return _decoderMicroseconds; }
            set { if (_decoderMicroseconds != value) { _decoderMicroseconds = value; NotifyPropertyChanged("DecoderMicroseconds"); } }
        }
        public long? DecoderMicrosecondsUTCAdjustment
        {
            get { return _decoderMicrosecondsUTCAdjustment; }
            set { if (_decoderMicrosecondsUTCAdjustment != value) { _decoderMicrosecondsUTCAdjustment = value; NotifyPropertyChanged("DecoderMicrosecondsUTCAdjustment"); } }
        }
        /// <summary>
        /// Unlike in PassingRecordViewModel, TransponderNumber here is not nullable, so a report
        /// whose number is never assigned reads 0.
        /// </summary>
        public long TransponderNumber
        {
            get { return _transponderNumber; }
            set { if (_transponderNumber != value) { _transponderNumber = value; NotifyPropertyChanged("TransponderNumber"); } }
        }
        public double Latitude
        {
            get { return _latitude; }
            set { if (_latitude != value) { _latitude = value; NotifyPropertyChanged("Latitude"); } }
        }
        public double Longitude
        {
            get { return _longitude; }
            set { if (_longitude != value) { _longitude = value; NotifyPropertyChanged("Longitude"); } }
        }
        public long? AccuracyInMeters
        {
            get { return _accuracyInMeters; }
            set { if (_accuracyInMeters != value) { _accuracyInMeters = value; NotifyPropertyChanged("AccuracyInMeters"); } }
        }
        public double SpeedKPH
        {
            get { return _speedKPH; }
            set { if (_speedKPH != value) { _speedKPH = value; NotifyPropertyChanged("SpeedKPH"); } }
        }
    }
}
