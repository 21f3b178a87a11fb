/*
 * Holds a sector's timings, lap range, raw pre-adjustment time with its flag, and its overall and
 * in-class positions and gaps as bindable properties. Every setter compares with its field and
 * calls NotifyPropertyChanged with the property's name only on a real change, so repeated writes
 * of equal values are silent. No property is derived from another; each value is stored exactly as
 * assigned. Several changes can be reported as one notification for all properties by bracketing
 * them with SuspendNotifications and ResumeNotifications.
 */
namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// One timed sector of a race entry.
    /// </summary>
    public class RaceSectorViewModel : ViewModelBase
    {
        private bool _isEdited;
        private bool _isValid;
        private long _microsecondsUTC;
        private long _sectorNumber;
        private decimal _sectorTimeSeconds;
        private long _lapNumberStart;
        private long _lapNumberFinish;
        /// <summary>
        /// StartToSectorMicroseconds is a long while SectorTimeSeconds is a decimal. This class
        /// converts neither into the other.
        /// </summary>
        private long _startToSectorMicroseconds;
        private bool _isSectorTimeSinceLastLapBeforeAdjustmentsValid;
        private decimal _sectorTimeSinceLastLapBeforeAdjustments;
        private long? _positionOverall;
        private long? _positionInClass;
        private decimal? _timeBehindLeaderOverall;
        private decimal? _timeBehindLeaderInClass;
        private decimal? _timeBehindPrecedingOverall;
        private decimal? _timeBehindPrecedingInClass;

        /// <summary>
        /// Batch example: call SuspendNotifications, then set PositionOverall from 4 to 3 and
        /// PositionInClass from 2 to 2. This records one pending change, and ResumeNotifications
        /// then raises a single PropertyChanged with a null name. Had every value been equal, it
        /// would raise none at all.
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
        public long SectorNumber
        {
            get { return _sectorNumber; }
            set { if (_sectorNumber != value) { _sectorNumber = value; NotifyPropertyChanged("SectorNumber"); } }
        }
        public decimal SectorTimeSeconds
        {
            get { return _sectorTimeSeconds; }
            set { if (_sectorTimeSeconds != value) { _sectorTimeSeconds = value; NotifyPropertyChanged("SectorTimeSeconds"); } }
        }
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
        public long StartToSectorMicroseconds
        {
            get { return _startToSectorMicroseconds; }
            set { if (_startToSectorMicroseconds != value) { _startToSectorMicroseconds = value; NotifyPropertyChanged("StartToSectorMicroseconds"); } }
        }
        /// <summary>
        /// The flag and the value below it are separate properties. Setting the value does not set
        /// the flag, and each raises its own notification when it changes.
        /// </summary>
        public bool IsSectorTimeSinceLastLapBeforeAdjustmentsValid
        {
            get { return _isSectorTimeSinceLastLapBeforeAdjustmentsValid; }
            set { if (_isSectorTimeSinceLastLapBeforeAdjustmentsValid != value) { _isSectorTimeSinceLastLapBeforeAdjustmentsValid = value; NotifyPropertyChanged("IsSectorTimeSinceLastLapBeforeAdjustmentsValid"); } }
        }
        public decimal SectorTimeSinceLastLapBeforeAdjustments
        {
            get { return _sectorTimeSinceLastLapBeforeAdjustments; }
            set { if (_sectorTimeSinceLastLapBeforeAdjustments != value) { _sectorTimeSinceLastLapBeforeAdjustments = value; NotifyPropertyChanged("SectorTimeSinceLastLapBeforeAdjustments"); } }
        }
        /// <summary>
        /// Positions and gaps are nullable, so null is distinct from 0. Setting
        /// TimeBehindLeaderOverall from null to 0m raises a notification, while null to null raises
        /// nothing.
        /// </summary>
        public long? PositionOverall
        {
            get { return _positionOverall; }
            set { if (_positionOverall != value) { _positionOverall = value; NotifyPropertyChanged("PositionOverall"); } }
        }
        public long? PositionInClass
        {
            get { return _positionInClass; }
            set { if (_positionInClass != value) { _positionInClass = value; NotifyPropertyChanged("PositionInClass"); } }
        }
        /// <summary>
        /// Decimal equality ignores trailing zeros, so 1.20m assigned over a stored 1.2m raises
        /// nothing and the field keeps 1.2m.
        /// </summary>
        public decimal? TimeBehindLeaderOverall
        {
            get { return _timeBehindLeaderOverall; }
            set { if (_timeBehindLeaderOverall != value) { _timeBehindLeaderOverall = value; NotifyPropertyChanged("TimeBehindLeaderOverall"); } }
        }
        public decimal? TimeBehindLeaderInClass
        {
            get { return _timeBehindLeaderInClass; }
            set { if (_timeBehindLeaderInClass != value) { _timeBehindLeaderInClass = value; NotifyPropertyChanged("TimeBehindLeaderInClass"); } }
        }
        public decimal? TimeBehindPrecedingOverall
        {
            get { return _timeBehindPrecedingOverall; }
            set { if (_timeBehindPrecedingOverall != value) { _timeBehindPrecedingOverall = value; NotifyPropertyChanged("TimeBehindPrecedingOverall"); } }
        }
        public decimal? TimeBehindPrecedingInClass
        {
            get { return _timeBehindPrecedingInClass; }
            set { if (_timeBehindPrecedingInClass != value) { _timeBehindPrecedingInClass = value; NotifyPropertyChanged("TimeBehindPrecedingInClass"); } }
        }
    }
}
