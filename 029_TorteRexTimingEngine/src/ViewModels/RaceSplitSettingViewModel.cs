/*
 * Holds two minimum-time settings for one sector number as bindable properties. Each notifies
 * under its own name only when its value actually changes.
 */
namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// Minimum lap-to-sector times for one sector of a race.
    /// </summary>
    public class RaceSplitSettingViewModel : ViewModelBase
    {
        private long _sectorNumber;
        private decimal _firstLapMinimumLapToSectorTimeSeconds;
        private decimal _minimumLapToSectorTimeSeconds;

        public long SectorNumber
        {
            get { return _sectorNumber; }
            set { if (_sectorNumber != value) { _sectorNumber = value; NotifyPropertyChanged("SectorNumber"); } }
        }
        /// <summary>
        /// Both minimums accept any decimal. Nothing here compares the first-lap value with the
        /// other minimum or rejects negative values.
        /// </summary>
        public decimal FirstLapMinimumLapToSectorTimeSeconds
        {
            get { return _firstLapMinimumLapToSectorTimeSeconds; }
            set { if (_firstLapMinimumLapToSectorTimeSeconds != value) { _firstLapMinimumLapToSectorTimeSeconds = value; NotifyPropertyChanged("FirstLapMinimumLapToSectorTimeSeconds"); } }
        }
        public decimal MinimumLapToSectorTimeSeconds
        {
            get { return _minimumLapToSectorTimeSeconds; }
            set { if (_minimumLapToSectorTimeSeconds != value) { _minimumLapToSectorTimeSeconds = value; NotifyPropertyChanged("MinimumLapToSectorTimeSeconds"); } }
        }
    }
}
