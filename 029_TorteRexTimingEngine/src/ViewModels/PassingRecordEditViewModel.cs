/*
 * Stores the values of a single edit in properties that call NotifyPropertyChanged with their own
 * name only when the assigned value differs from the stored one. PassingRecordViewModel declares
 * Type, the four validity and breakout flags, ManualNumber and IsForced with the same names and
 * types. Values can therefore be assigned from one class to the other property by property without
 * conversion.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// An edit a user made to a lap, sector or segment, keyed by the passing time and manual number; replayed onto the raw passings when a race is recalculated.
    /// </summary>
    public class PassingRecordEditViewModel : ViewModelBase
    {
        private PassingRecordType _type;
        /// <summary>
        /// Each bool? has three states, and the lifted != tells them apart. Changing null to false
        /// notifies, false to null notifies, and null to null does not.
        /// </summary>
        private bool? _isValidLap;
        private bool? _isValidSector;
        private bool? _isValidSegment;
        private bool? _isBreakout;
        private long? _manualNumber;
        private bool _isForced;
        /// <summary>
        /// MicrosecondsUTC is a plain long, so an edit always has a time value; until assigned it
        /// reads 0. ManualNumber, being nullable, can be absent.
        /// </summary>
        private long _microsecondsUTC;

        public PassingRecordType Type
        {
            get { return _type; }
            set { if (_type != value) { _type = value; NotifyPropertyChanged("Type"); } }
        }
        public bool? IsValidLap
        {
            get { return _isValidLap; }
            set { if (_isValidLap != value) { _isValidLap = value; NotifyPropertyChanged("IsValidLap"); } }
        }
        public bool? IsValidSector
        {
            get { return _isValidSector; }
            set { if (_isValidSector != value) { _isValidSector = value; NotifyPropertyChanged("IsValidSector"); } }
        }
        public bool? IsValidSegment
        {
            get { return _isValidSegment; }
            set { if (_isValidSegment != value) { _isValidSegment = value; NotifyPropertyChanged("IsValidSegment"); } }
        }
        public bool? IsBreakout
        {
            get { return _isBreakout; }
            set { if (_isBreakout != value) { _isBreakout = value; NotifyPropertyChanged("IsBreakout"); } }
        }
        public long? ManualNumber
        {
            get { return _manualNumber; }
            set { if (_manualNumber != value) { _manualNumber = value; NotifyPropertyChanged("ManualNumber"); } }
        }
        public bool IsForced
        {
            get { return _isForced; }
            set { if (_isForced != value) { _isForced = value; NotifyPropertyChanged("IsForced"); } }
        }
        public long MicrosecondsUTC
        {
            get { return _microsecondsUTC; }
            set { if (_microsecondsUTC != value) { _microsecondsUTC = value; NotifyPropertyChanged("MicrosecondsUTC"); } }
        }
    }
}
