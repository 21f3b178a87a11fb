/*
 * Tracks one vehicle, identified by its transponder number, during replay. It keeps a rolling
 * window of its latest GPS records, driver details for display, and idle flags. UpdateGPSInfo
 * feeds in records and maintains a repeated-position counter, and UpdateDriverInfo feeds in
 * colors, number, driver name and race entry. Tick, driven from outside, turns the counter and the
 * replay clock into IsGPSIdle and IsRfIdle. The map marker is keyed by the transponder number and
 * placed at the last record, so it stays off the map until a record arrives. The map, clock, mode
 * and selection all come from the shared parent GPSViewModel.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class ReplayGPSVehicleViewModel : ViewModelBase
    {
        /// <summary>
        /// Counts repeated consecutive positions, not time; more than this many in a row marks the
        /// vehicle GPS idle.
        /// </summary>
        private const int GPS_IDLE_TIMEOUT_MATCHES = 10;
        private const int RF_IDLE_TIMEOUT_SECONDS = 10;
        /// <summary>
        /// Record window size; the oldest entry is removed when an add pushes the count past 30.
        /// </summary>
        private const int GPS_INFO_QUEUE_MAXIMUM = 30;

        private GPSViewModel _gpsViewModel;

        private bool _isVisible;
        private string _primaryColor;
        private string _secondaryColor;
        private string _permanentNumber;
        private string _driverName;
        private long? _raceEntryLID;
        private long _transponderNumber;
        private double _speedKPH;

        private ObservableCollection<GPSRecordViewModel> _gpsRecordViewModels;
        private int _gpsMatchCount;
        private bool _isGPSIdle;
        private bool _isRfIdle;

        private FlagType _flagType;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    NotifyPropertyChanged("IsVisible");
                    AddUpdateGPSMap();
                }
            }
        }

        public string PrimaryColor
        {
            // A null color reads back as the fixed "#00000000" string, but AddUpdateGPSMap passes
            // the raw field, so the map can receive null.
            get { return _primaryColor ?? "#00000000"; }
            set
            {
                if (_primaryColor != value)
                {
                    _primaryColor = value;
                    NotifyPropertyChanged("PrimaryColor");
                    AddUpdateGPSMap();
                }
            }
        }

        public string SecondaryColor
        {
            get { return _secondaryColor ?? "#00000000"; }
            set
            {
                if (_secondaryColor != value)
                {
                    _secondaryColor = value;
                    NotifyPropertyChanged("SecondaryColor");
                    AddUpdateGPSMap();
                }
            }
        }

        public string PermanentNumber
        {
            get { return _permanentNumber; }
            set
            {
                if (_permanentNumber != value)
                {
                    _permanentNumber = value;
                    NotifyPropertyChanged("PermanentNumber");
                    AddUpdateGPSMap();
                }
            }
        }

        /// <summary>
        /// Driver name and race entry only notify bindings; they are not drawn on the map, so no
        /// redraw follows their change.
        /// </summary>
        public string DriverName
        {
            get { return _driverName; }
            set
            {
                if (_driverName != value)
                {
                    _driverName = value;
                    NotifyPropertyChanged("DriverName");
                }
            }
        }

        public long? RaceEntryLID
        {
            get { return _raceEntryLID; }
            set
            {
                if (_raceEntryLID != value)
                {
                    _raceEntryLID = value;
                    NotifyPropertyChanged("RaceEntryLID");
                }
            }
        }

        public long TransponderNumber { get { return _transponderNumber; } }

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

        public ReplayGPSVehicleViewModel(GPSViewModel gpsViewModel, long transponderNumber)
        {
            _gpsViewModel = gpsViewModel;
            _transponderNumber = transponderNumber;
            _gpsRecordViewModels = new ObservableCollection<GPSRecordViewModel>();
            _isVisible = true;
            // Starts visible; the constructor's draw call returns at once because the window is
            // still empty.
            AddUpdateGPSMap();
        }

        public void UpdateDriverInfo(string primaryColor, string secondaryColor, string permanentNumber, string driverName, long? raceEntryLID)
        {
            // Each of the first three setters redraws when its value changes, and the final call
            // redraws again. One call can therefore update the map up to four times, and always at
            // least once when records exist.
            PrimaryColor = primaryColor;
            SecondaryColor = secondaryColor;
            PermanentNumber = permanentNumber;
            DriverName = driverName;
            RaceEntryLID = raceEntryLID;
            AddUpdateGPSMap();
        }

        public void UpdateGPSInfo(GPSRecordViewModel gpsRecordViewModel, bool isUpdatingGPSMap = true)
        {
            SpeedKPH = gpsRecordViewModel.SpeedKPH;
            // Exact equality with the previous record's latitude and longitude extends the run.
            // Any other position, or an empty window such as after Reset, restarts it at zero.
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
            else
            {
                _gpsMatchCount = 0;
            }

            // Example: the 31st record makes Count 31, so index 0 is dropped and 30 remain, oldest
            // first.
            GPSRecordViewModels.Add(gpsRecordViewModel);

            if (GPSRecordViewModels.Count > GPS_INFO_QUEUE_MAXIMUM)
            {
                GPSRecordViewModels.RemoveAt(0);
            }
            // With false, the record is stored but the marker stays where it was until
            // AddUpdateGPSMap is called.
            if (isUpdatingGPSMap) AddUpdateGPSMap();
        }

        /// <summary>
        /// With no records IsRfIdle is left at its previous value instead of being set to true; the
        /// age is measured against the replay clock.
        /// </summary>
        public void Tick()
        {
            // True after 11 repeats in a row, meaning 12 identical consecutive positions.
            IsGPSIdle = _gpsMatchCount > GPS_IDLE_TIMEOUT_MATCHES;
            if (_gpsRecordViewModels.Count == 0) return;
            // Example: a last record 13 seconds behind the replay clock gives 13 > 10, so RF idle;
            // exactly 10 seconds is not idle.
            IsRfIdle = TimeHelper.ConvertMicrosecondsToSeconds(_gpsViewModel.ReplayMicrosecondsUTC - _gpsRecordViewModels.Last().MicrosecondsUTC) > RF_IDLE_TIMEOUT_SECONDS;
        }

        public void Reset()
        {
            // Assigns the field directly, so no GPSRecordViewModels notification fires. The empty
            // window makes the next AddUpdateGPSMap return early, so the map is not asked to move
            // or remove the marker.
            _gpsRecordViewModels = new ObservableCollection<GPSRecordViewModel>();
            AddUpdateGPSMap();
        }

        public void RefreshMeasurementUnitType()
        {
            // The value lives on the parent view, so bindings here only re-read it when this is
            // called.
            NotifyPropertyChanged("MeasurementUnitType");
        }

        public void AddUpdateGPSMap()
        {
            // Uses the last record's position, the raw color and number fields, and the current
            // visibility.
            if (_gpsRecordViewModels.Count == 0) return;
            GPSMapHelper.AddUpdateGPSVehicleAsync(_gpsViewModel.ReplayMap, _transponderNumber, _gpsRecordViewModels.Last().Latitude, _gpsRecordViewModels.Last().Longitude, _permanentNumber, _primaryColor, _secondaryColor, _isVisible);
        }

        public void RemoveFromGPSMap()
        {
            GPSMapHelper.RemoveGPSVehicleAsync(_gpsViewModel.ReplayMap, _transponderNumber);
        }

        public void OnClicked()
        {
            // Ignored outside selection mode. The vehicles flyout toggle runs only when that
            // flyout is hidden, and then this vehicle becomes the parent's selection.
            if (_gpsViewModel.GPSMapMode != Enums.GPSMapMode.SelectionMode) return;

            if (!_gpsViewModel.IsReplayVehiclesFlyoutVisible)
            {
                _gpsViewModel.ReplayVehiclesFlyoutToggleCommand.Execute(null);
            }

            _gpsViewModel.SelectedReplayGPSVehicleViewModel = this;
        }

        private CommandStub _findCommand;
        public ICommand FindCommand
        {
            get
            {
                // Built on first access with its handler attached once, so every read returns the
                // same command.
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
            // Centers the map on the latest record and does nothing while the window is empty.
            if (_gpsRecordViewModels.Count == 0) return;
            GPSMapHelper.SetCenterMapAsync(_gpsViewModel.ReplayMap, _gpsRecordViewModels.Last().Latitude, _gpsRecordViewModels.Last().Longitude);
        }
    }
}
