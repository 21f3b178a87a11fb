namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// Base of the records the timing queues carry in time order: passings and GPS positions.
    /// </summary>
    public class TimingRecordViewModel : ViewModelBase
    {
        private long _microsecondsUTC;

        public long MicrosecondsUTC
        {
            get { return _microsecondsUTC; }
            set { if (_microsecondsUTC != value) { _microsecondsUTC = value; NotifyPropertyChanged("MicrosecondsUTC"); } }
        }
    }
}
