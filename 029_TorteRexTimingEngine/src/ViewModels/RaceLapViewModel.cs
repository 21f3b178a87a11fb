/*
 * Holds a lap's passing type, status flags, timings, pace totals, speed and position as bindable
 * properties. Every setter compares against its field and notifies only on a real change. The
 * flags are stored independently: nothing here keeps the joker-lane, pit-lane and caution flags
 * exclusive, or ties them to LapType. A caller changing several values can wrap the changes in
 * SuspendNotifications and ResumeNotifications to get one notification for all properties instead
 * of one per property.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// One lap of a race entry.
    /// </summary>
    public class RaceLapViewModel : ViewModelBase
    {
        /// <summary>
        /// Fields start at their type defaults (false, 0, 0m, null). On a new instance, setting
        /// LapNumber to 0 or IsValid to false raises no notification.
        /// </summary>
        private PassingRecordType _lapType;
        private bool _isForced;
        private bool _isValid;
        private bool _isBreakout;
        private bool _isEdited;
        private bool _isJokerLaneLap;
        private bool _isPitLaneLap;
        private bool _isCautionLap;
        private long _microsecondsUTC;
        /// <summary>
        /// Nullable fields use lifted comparison. Going from null to null is unchanged and raises
        /// nothing, while null to 0 is a change, so a cleared value stays distinct from a zero.
        /// </summary>
        private long? _signalStrength;
        private long _lapNumber;
        private decimal _lapTimeSeconds;
        private decimal _elapsedTimeSeconds;
        private long _paceLaps;
        private decimal _paceTotalTimeSeconds;
        private decimal? _raceLineKPH;
        private long? _position;

        public PassingRecordType LapType
        {
            get { return _lapType; }
            set { if (_lapType != value) { _lapType = value; NotifyPropertyChanged("LapType"); } }
        }
        public bool IsForced
        {
            get { return _isForced; }
            set { if (_isForced != value) { _isForced = value; NotifyPropertyChanged("IsForced"); } }
        }
        public bool IsValid
        {
            get { return _isValid; }
            set { if (_isValid != value) { _isValid = value; NotifyPropertyChanged("IsValid"); } }
        }
        public bool IsBreakout
        {
            get { return _isBreakout; }
            set { if (_isBreakout != value) { _isBreakout = value; NotifyPropertyChanged("IsBreakout"); } }
        }
        public bool IsEdited
        {
            get { return _isEdited; }
            set { if (_isEdited != value) { _isEdited = value; NotifyPropertyChanged("IsEdited"); } }
        }
        public bool IsJokerLaneLap
        {
            get { return _isJokerLaneLap; }
            set { if (_isJokerLaneLap != value) { _isJokerLaneLap = value; NotifyPropertyChanged("IsJokerLaneLap"); } }
        }
        public bool IsPitLaneLap
        {
            get { return _isPitLaneLap; }
            set { if (_isPitLaneLap != value) { _isPitLaneLap = value; NotifyPropertyChanged("IsPitLaneLap"); } }
        }
        public bool IsCautionLap
        {
            get { return _isCautionLap; }
            set { if (_isCautionLap != value) { _isCautionLap = value; NotifyPropertyChanged("IsCautionLap"); } }
        }
        public long MicrosecondsUTC
        {
            get { return _microsecondsUTC; }
            set { if (_microsecondsUTC != value) { _microsecondsUTC = value; NotifyPropertyChanged("MicrosecondsUTC"); } }
        }
        public long? SignalStrength
        {
            get { return _signalStrength; }
            set { if (_signalStrength != value) { _signalStrength = value; NotifyPropertyChanged("SignalStrength"); } }
        }
        public long LapNumber
        {
            get { return _lapNumber; }
            set { if (_lapNumber != value) { _lapNumber = value; NotifyPropertyChanged("LapNumber"); } }
        }
        public decimal LapTimeSeconds
        {
            get { return _lapTimeSeconds; }
            // Decimal equality ignores scale, so setting 83.40m over a stored 83.4m raises nothing
            // and the field keeps 83.4m.
            set { if (_lapTimeSeconds != value) { _lapTimeSeconds = value; NotifyPropertyChanged("LapTimeSeconds"); } }
        }
        public decimal ElapsedTimeSeconds
        {
            get { return _elapsedTimeSeconds; }
            set { if (_elapsedTimeSeconds != value) { _elapsedTimeSeconds = value; NotifyPropertyChanged("ElapsedTimeSeconds"); } }
        }
        public long PaceLaps
        {
            get { return _paceLaps; }
            // PaceLaps and PaceTotalTimeSeconds are set separately. When notifications are not
            // suspended, each raises its own PropertyChanged in the order set, so a listener can
            // see the new count before the new total.
            set { if (_paceLaps != value) { _paceLaps = value; NotifyPropertyChanged("PaceLaps"); } }
        }
        public decimal PaceTotalTimeSeconds
        {
            get { return _paceTotalTimeSeconds; }
            set { if (_paceTotalTimeSeconds != value) { _paceTotalTimeSeconds = value; NotifyPropertyChanged("PaceTotalTimeSeconds"); } }
        }
        public decimal? RaceLineKPH
        {
            get { return _raceLineKPH; }
            set { if (_raceLineKPH != value) { _raceLineKPH = value; NotifyPropertyChanged("RaceLineKPH"); } }
        }
        public long? Position
        {
            get { return _position; }
            // The string passed to NotifyPropertyChanged matches the property name, which is what
            // bindings listen for. Renaming a property without its string would make it raise the
            // old name.
            set { if (_position != value) { _position = value; NotifyPropertyChanged("Position"); } }
        }
    }
}
