/*
 * Tracks one GPS-tagged track object during replay. It keeps a rolling window of its latest GPS
 * records, derives idle flags from them, and keeps its marker on the parent view's replay map.
 * Records arrive through UpdateGPSInfo, which also maintains a repeated-position counter. Tick,
 * driven from outside, turns that counter and the replay clock into IsGPSIdle and IsRfIdle. The
 * marker is keyed by the object's transponder number and always placed at the last record, so
 * nothing is drawn until a record exists. The parent GPSViewModel supplies the map, the replay
 * clock, the map mode and the selection.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class ReplayGPSObjectViewModel : ViewModelBase
    {
        /// <summary>
        /// Counts consecutive repeated positions, not seconds: Tick flags GPS idle once more than
        /// this many repeats in a row have been seen.
        /// </summary>
        private const int GPS_IDLE_TIMEOUT_MATCHES = 10;
        private const int RF_IDLE_TIMEOUT_SECONDS = 10;
        /// <summary>
        /// Upper bound on kept records; the oldest is dropped once an add goes past it, so the
        /// window never holds more than 30.
        /// </summary>
        private const int GPS_INFO_QUEUE_MAXIMUM = 30;

        private GPSViewModel _gpsViewModel;
        private TrackGPSObject _trackGPSObject;

        private bool _isVisible;
        private long _baseLinkID;
        private double _strength;
        private int? _batteryPercentage;
        private double _speedKPH;

        private ObservableCollection<GPSRecordViewModel> _gpsRecordViewModels;
        private int _gpsMatchCount;
        private bool _isGPSIdle;
        private bool _isRfIdle;

        private FlagType _flagType;

        private long _stackingPosition;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    NotifyPropertyChanged("IsVisible");
                    // Redraws so the map marker picks up the new visibility; with no records yet
                    // the redraw does nothing.
                    AddUpdateGPSMap();
                }
            }
        }

        public long BaseLinkID
        {
            get { return _baseLinkID; }
            set
            {
                if (_baseLinkID != value)
                {
                    _baseLinkID = value;
                    NotifyPropertyChanged("BaseLinkID");
                }
            }
        }

        public string Name { get { return _trackGPSObject.Name; } }
        public long? TransponderNumber { get { return _trackGPSObject.TransponderNumber; } }
        public string Color { get { return _trackGPSObject.Color; } }
        public double Opacity { get { return _trackGPSObject.Opacity; } }

        public double Strength
        {
            get { return _strength; }
            set
            {
                if (_strength != value)
                {
                    _strength = value;
                    NotifyPropertyChanged("Strength");
                }
            }
        }

        public int? BatteryPercentage
        {
            get { return _batteryPercentage; }
            set
            {
                if (_batteryPercentage != value)
                {
                    _batteryPercentage = value;
                    NotifyPropertyChanged("BatteryPercentage");
                }
            }
        }

        public double SpeedKPH
        {
            get { return _speedKPH; }
            set
            {
                if (_speedKPH != value)
                {
                    _speedKPH = value;
                    NotifyPropertyChanged("SpeedKPH");
                }
            }
        }

        public MeasurementUnitType MeasurementUnitType
        {
            // Read through from the parent view, so it always matches the parent's current
            // setting.
            get { return _gpsViewModel.MeasurementUnitType; }
        }

        public ObservableCollection<GPSRecordViewModel> GPSRecordViewModels
        {
            get { return _gpsRecordViewModels; }
            set
            {
                if (_gpsRecordViewModels != value)
                {
                    _gpsRecordViewModels = value;
                    NotifyPropertyChanged("GPSRecordViewModels");
                }
            }
        }

        public bool IsGPSIdle
        {
            get { return _isGPSIdle; }
            set
            {
                if (_isGPSIdle != value)
                {
                    _isGPSIdle = value;
                    NotifyPropertyChanged("IsGPSIdle");
                }
            }
        }

        public bool IsRfIdle
        {
            get { return _isRfIdle; }
            set
            {
                if (_isRfIdle != value)
                {
                    _isRfIdle = value;
                    NotifyPropertyChanged("IsRfIdle");
                }
            }
        }

        public FlagType FlagType
        {
            get { return _flagType; }
            set
            {
                if (_flagType != value)
                {
                    _flagType = value;
                    NotifyPropertyChanged("FlagType");
                }
            }
        }

        public long StackingPosition
        {
            get { return _stackingPosition; }
            set
            {
                if (_stackingPosition != value)
                {
                    _stackingPosition = value;
                    NotifyPropertyChanged("StackingPosition");
                }
            }
        }

        public ReplayGPSObjectViewModel(GPSViewModel gpsViewModel, TrackGPSObject trackGPSObject)
        {
            _gpsViewModel = gpsViewModel;
            _trackGPSObject = trackGPSObject;
            _gpsRecordViewModels = new ObservableCollection<GPSRecordViewModel>();
            _isVisible = true;
            AddUpdateGPSMap();
        }

        public void UpdateGPSInfo(GPSRecordViewModel gpsRecordViewModel, bool isUpdatingGPSMap = true)
        {
            BaseLinkID = gpsRecordViewModel.BaseLinkID;
            Strength = gpsRecordViewModel.Strength;
            BatteryPercentage = gpsRecordViewModel.BatteryPercentage;
            // The comparison is exact double equality with the previous record. With an empty
            // window the counter keeps whatever value it had, including a value carried across
            // Reset.
            if (GPSRecordViewModels.Count > 0)
            {
                if (GPSRecordViewModels.Last().Latitude == gpsRecordViewModel.Latitude && GPSRecordViewModels.Last().Longitude == gpsRecordViewModel.Longitude)
                {
                    _gpsMatchCount++;
                }
                else
                {
                    _gpsMatchCount = 0;
                }
            }
            GPSRecordViewModels.Add(gpsRecordViewModel);

            // Example: after 30 records, adding the 31st makes Count 31, so the first record is
            // removed and 30 remain.
            if (GPSRecordViewModels.Count > GPS_INFO_QUEUE_MAXIMUM)
            {
                GPSRecordViewModels.RemoveAt(0);
            }
            // Passing false stores the record without moving the marker; a later AddUpdateGPSMap
            // call draws the newest one.
            if (isUpdatingGPSMap) AddUpdateGPSMap();
        }

        public void Tick()
        {
            // Needs 11 repeats in a row, which is 12 identical consecutive positions on a fresh
            // instance: the first record adds no repeat, and each further equal one adds one.
            IsGPSIdle = _gpsMatchCount > GPS_IDLE_TIMEOUT_MATCHES;
            // Example: a last record 13 seconds behind the replay clock gives 13 > 10, so RF idle;
            // at exactly 10 seconds it is not idle.
            if (_gpsRecordViewModels.Count == 0)
            {
                // Having no record at all is treated as RF idle.
                IsRfIdle = true;
            }
            else
            {
                // RF idle is measured against the replay clock, so the age of the last record
                // grows as the replay plays.
                IsRfIdle = TimeHelper.ConvertMicrosecondsToSeconds(_gpsViewModel.ReplayMicrosecondsUTC - _gpsRecordViewModels.Last().MicrosecondsUTC) > RF_IDLE_TIMEOUT_SECONDS;
            }
        }

        public void Reset()
        {
            // Assigns the field directly, so no GPSRecordViewModels change notification is raised
            // and _gpsMatchCount is left as it was. With the window now empty, the following
            // AddUpdateGPSMap returns without calling the map.
            _gpsRecordViewModels = new ObservableCollection<GPSRecordViewModel>();
            AddUpdateGPSMap();
        }

        public void AddUpdateGPSMap()
        {
            // Without a record there is no position to draw, so the marker is only created after
            // the first UpdateGPSInfo.
            if (_gpsRecordViewModels.Count == 0) return;
            GPSMapHelper.AddUpdateGPSObjectAsync(_gpsViewModel.ReplayMap, _trackGPSObject.TransponderNumber, _gpsRecordViewModels.Last().Latitude, _gpsRecordViewModels.Last().Longitude, _trackGPSObject.Name, _trackGPSObject.Color, _trackGPSObject.Opacity, _isVisible);
        }

        public void RemoveFromGPSMap()
        {
            // TransponderNumber is nullable here and is passed as is, matching the key used when drawing.
            GPSMapHelper.RemoveGPSObjectAsync(_gpsViewModel.ReplayMap, _trackGPSObject.TransponderNumber);
        }

        public void OnClicked()
        {
            // Clicks are ignored unless the map is in selection mode. The toggle command runs only
            // when the flyout is hidden, so a click never toggles an open flyout.
            if (_gpsViewModel.GPSMapMode != Enums.GPSMapMode.SelectionMode) return;

            if (!_gpsViewModel.IsReplayObjectsFlyoutVisible)
            {
                _gpsViewModel.ReplayObjectsFlyoutToggleCommand.Execute(null);
            }

            _gpsViewModel.SelectedReplayGPSObjectViewModel = this;
        }

        private CommandStub _findCommand;
        public ICommand FindCommand
        {
            get
            {
                // Created on first access with the handler attached once, so repeated reads return
                // the same command without stacking handlers.
                if (_findCommand == null)
                {
                    _findCommand = new CommandStub();
                    _findCommand.OnExecuting += _findCommand_OnExecuting;
                }
                return _findCommand;
            }
        }

        private void _findCommand_OnExecuting(object parameter)
        {
            // Centers the replay map on the latest record; with no records there is nothing to
            // center on.
            if (_gpsRecordViewModels.Count == 0) return;
            GPSMapHelper.SetCenterMapAsync(_gpsViewModel.ReplayMap, _gpsRecordViewModels.Last().Latitude, _gpsRecordViewModels.Last().Longitude);
        }
    }
}
