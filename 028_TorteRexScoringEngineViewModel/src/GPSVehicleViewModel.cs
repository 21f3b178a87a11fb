/*
 * Tracks one GPS-equipped vehicle on a live map, keyed by its transponder number, and keeps a
 * rolling window of its most recent GPS records. Each record passed to UpdateGPSInfo is first
 * tested against live timelines and fences, unless the vehicle is idle or a replay is running. The
 * record is then copied into bindable properties, appended to the window and pushed to the map
 * marker. Tick must be called periodically to recompute the two idle flags that gate those tests.
 * The flag commands send race-link flags to the transponder, and Remove takes the vehicle off both
 * the map and the parent's vehicle list.
 */
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TorteRex.TimingEngine.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class GPSVehicleViewModel : ViewModelBase
    {
        /// <summary>
        /// Tick reports the vehicle as GPS-idle once more than this many consecutive updates repeat
        /// the same position. The first record sets count 0 and each identical follower adds 1, so
        /// 12 identical records in a row give count 11, which exceeds 10.
        /// </summary>
        private const int GPS_IDLE_TIMEOUT_MATCHES = 10;
        /// <summary>
        /// Tick reports the vehicle as RF-idle once the newest stored record is older than this
        /// many seconds; for example, a record 12 s old gives 12 &gt; 10.
        /// </summary>
        private const int RF_IDLE_TIMEOUT_SECONDS = 10;
        /// <summary>
        /// Caps the record window; adding the 31st record removes the oldest, so the window holds
        /// at most 30.
        /// </summary>
        private const int GPS_INFO_QUEUE_MAXIMUM = 30;

        private GPSViewModel _gpsViewModel;
        private Guid _x2RaceLinkGUID;

        private bool _isVisible;
        private long _baseLinkID;
        private string _primaryColor;
        private string _secondaryColor;
        private string _permanentNumber;
        private string _driverName;
        private long? _raceEntryLID;
        private long _transponderNumber;
        private double _strength;
        private int? _batteryPercentage;
        private double _speedKPH;
        private double _latitude;
        private double _longitude;
        private ObservableCollection<GPSRecordViewModel> _gpsRecordViewModels;
        /// <summary>
        /// Counts consecutive updates whose position exactly equals the previous newest record; any
        /// change of position resets it to 0.
        /// </summary>
        private int _gpsMatchCount;
        private bool _isGPSIdle;
        private bool _isRfIdle;
        private FlagType _flagType;

        /// <summary>
        /// Visibility is one of the values handed to the map helper, so a change also redraws the
        /// marker.
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;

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

        public long BaseLinkID
        {
            get => _baseLinkID;

            set
            {
                if (_baseLinkID != value)
                {
                    _baseLinkID = value;

                    NotifyPropertyChanged("BaseLinkID");
                }
            }
        }

        public string PrimaryColor
        {
            // Bindings see "Transparent" when no color is set, but AddUpdateGPSMap reads the field
            // directly and receives the null instead.
            get => _primaryColor ?? "Transparent";

            set
            {
                if (_primaryColor != value)
                {
                    _primaryColor = value;

                    NotifyPropertyChanged("PrimaryColor");
                }
            }
        }

        public string SecondaryColor
        {
            get => _secondaryColor ?? "Transparent";

            set
            {
                if (_secondaryColor != value)
                {
                    _secondaryColor = value;

                    NotifyPropertyChanged("SecondaryColor");
                }
            }
        }

        public string PermanentNumber
        {
            get => _permanentNumber;

            set
            {
                if (_permanentNumber != value)
                {
                    _permanentNumber = value;

                    NotifyPropertyChanged("PermanentNumber");
                }
            }
        }

        public string DriverName
        {
            get => _driverName;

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
            get => _raceEntryLID;

            set
            {
                if (_raceEntryLID != value)
                {
                    _raceEntryLID = value;

                    NotifyPropertyChanged("RaceEntryLID");
                }
            }
        }

        /// <summary>
        /// Read-only: set once from the first record, it keys the map marker and is the target of
        /// every flag send.
        /// </summary>
        public long TransponderNumber => _transponderNumber;

        public double Strength
        {
            get => _strength;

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
            get => _batteryPercentage;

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
            get => _speedKPH;

            set
            {
                if (_speedKPH != value)
                {
                    _speedKPH = value;

                    NotifyPropertyChanged("SpeedKPH");
                }
            }
        }

        public double Latitude
        {
            get => _latitude;

            set
            {
                if (_latitude != value)
                {
                    _latitude = value;

                    NotifyPropertyChanged("Latitude");
                }
            }
        }

        public double Longitude
        {
            get => _longitude;

            set
            {
                if (_longitude != value)
                {
                    _longitude = value;

                    NotifyPropertyChanged("Longitude");
                }
            }
        }

        /// <summary>
        /// Has no backing field; it reads the parent's setting, so changes reach bindings only
        /// through RefreshMeasurementUnitType.
        /// </summary>
        public MeasurementUnitType MeasurementUnitType
        {
            get => _gpsViewModel.MeasurementUnitType;
        }

        public ObservableCollection<GPSRecordViewModel> GPSRecordViewModels
        {
            get => _gpsRecordViewModels;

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
            get => _isGPSIdle;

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
            get => _isRfIdle;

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
            get => _flagType;

            set
            {
                if (_flagType != value)
                {
                    _flagType = value;

                    NotifyPropertyChanged("FlagType");
                }
            }
        }

        /// <summary>
        /// The first record supplies the vehicle's identity and signal values. Latitude, Longitude
        /// and SpeedKPH stay at zero until the first UpdateGPSInfo, while the map marker takes its
        /// position from the seeded record.
        /// </summary>
        public GPSVehicleViewModel(GPSViewModel gpsViewModel, GPSRecordViewModel gpsRecordViewModel)
        {
            _gpsViewModel = gpsViewModel;
            _x2RaceLinkGUID = Guid.NewGuid();

            _isVisible = true;
            _baseLinkID = gpsRecordViewModel.BaseLinkID;
            _transponderNumber = gpsRecordViewModel.TransponderNumber;
            _strength = gpsRecordViewModel.Strength;
            _batteryPercentage = gpsRecordViewModel.BatteryPercentage;

            // Seeding the window with one record means it is never empty, which every Last() call
            // in this class relies on.
            _gpsRecordViewModels = [gpsRecordViewModel];

            _gpsMatchCount = 0;
            _isGPSIdle = false;
            _isRfIdle = false;

            _flagType = FlagType.Green;

            // Draws the marker at once; driver number and colors are still null until
            // UpdateDriverInfo runs.
            AddUpdateGPSMap();
        }

        public void Tick()
        {
            // Only compares the counter maintained by UpdateGPSInfo; nothing changes until Tick is
            // called.
            IsGPSIdle = _gpsMatchCount > GPS_IDLE_TIMEOUT_MATCHES;
            // Measures the age of the newest stored record against the current UTC time, both in
            // microseconds, converted to seconds before the comparison.
            IsRfIdle = TimeHelper.ConvertMicrosecondsToSeconds(TimeHelper.MicrosecondsUTCNow - _gpsRecordViewModels.Last().MicrosecondsUTC) > RF_IDLE_TIMEOUT_SECONDS;
        }

        /// <summary>
        /// Order matters: the pass test needs the previous newest record and the new one as a
        /// segment, and the position-match test needs the previous newest record too, so both run
        /// before the new record is appended.
        /// </summary>
        public void UpdateGPSInfo(GPSRecordViewModel gpsRecordViewModel)
        {
            // Without a race the record is dropped entirely: no properties, window or marker are
            // updated.
            if (ScoringEngineGlobal.RaceViewModel == null)
            {
                return;
            }

            // Execute Pass and Fence Logic
            if (IsGPSIdle == false && IsRfIdle == false && ScoringEngineGlobal.RaceViewModel.IsReplaying == false)
            {
                // Geo-lines flagged for the X2 link manager are excluded, and the filtered
                // timelines are copied to an array so the loop walks a fixed snapshot.
                foreach (GPSTimelineViewModel gpsTimelineViewModel in _gpsViewModel
                    .LiveGPSTimelineViewModels
                    .Where(x => x.IsX2LinkManagerGeoLine == false)
                    .ToArray())
                {
                    // Passes the movement from the previously stored record to the incoming one,
                    // so a crossing is judged on that segment.
                    gpsTimelineViewModel.IsPassing(_transponderNumber, GPSRecordViewModels.Last(), gpsRecordViewModel);
                }

                foreach (GPSFenceViewModel gpsFenceViewModel in _gpsViewModel.LiveGPSFenceViewModels)
                {
                    // Each live fence is tested with the new point alone, not a segment.
                    gpsFenceViewModel.IsIntersecting(gpsRecordViewModel);
                }
            }

            BaseLinkID = gpsRecordViewModel.BaseLinkID;
            Strength = gpsRecordViewModel.Strength;
            BatteryPercentage = gpsRecordViewModel.BatteryPercentage;
            SpeedKPH = gpsRecordViewModel.SpeedKPH;
            Latitude = gpsRecordViewModel.Latitude;
            Longitude = gpsRecordViewModel.Longitude;

            // Uses exact double equality, so even the smallest change in either coordinate resets
            // the counter.
            if (GPSRecordViewModels.Last().Latitude == gpsRecordViewModel.Latitude &&
                GPSRecordViewModels.Last().Longitude == gpsRecordViewModel.Longitude)
            {
                _gpsMatchCount = _gpsMatchCount + 1;
            }
            else
            {
                _gpsMatchCount = 0;
            }

            // Appending makes this record the one that Last() returns for Tick, the map marker and
            // FindCommand.
            GPSRecordViewModels.Add(gpsRecordViewModel);

            // One add can raise the count by only one, so a single removal keeps the window at the
            // cap.
            if (GPSRecordViewModels.Count > GPS_INFO_QUEUE_MAXIMUM)
            {
                GPSRecordViewModels.RemoveAt(0);
            }

            AddUpdateGPSMap();
        }

        /// <summary>
        /// Stores the display data shown on the marker and in the panel, then redraws so the new
        /// number and colors reach the map.
        /// </summary>
        public void UpdateDriverInfo(string primaryColor, string secondaryColor, string permanentNumber, TorteRex.ScoringEngine.Model.Driver driver, long? raceEntryLID)
        {
            PrimaryColor = primaryColor;
            SecondaryColor = secondaryColor;
            PermanentNumber = permanentNumber;
            // The driver name is formatted by the shared display helper with its other options
            // left null or false.
            DriverName = TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.DriverNameDisplay(driver, null, null, null, false, false);
            RaceEntryLID = raceEntryLID;

            AddUpdateGPSMap();
        }

        /// <summary>
        /// A null flagType clears the flag on the vehicle. The transponder number is narrowed to
        /// int for sending, and any exception from the send is caught and shown to the
        /// operator. The FlagType property is not changed by this method.
        /// </summary>
        public void SetFlag(FlagType? flagType)
        {
            // With no X2 link server the call does nothing and shows no message.
            if (ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer != null)
            {
                try
                {
                    ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer.SendRacelinkFlag((int)_transponderNumber, flagType);
                }
                catch (Exception ex)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Set Flag Error", ex.Message);
                }
            }
        }

        /// <summary>
        /// Raises the change notification so bindings re-read the parent's unit setting.
        /// </summary>
        public void RefreshMeasurementUnitType()
        {
            NotifyPropertyChanged("MeasurementUnitType");
        }

        /// <summary>
        /// Removes the map marker first, keyed by transponder number, and then drops this instance
        /// from the parent's live list; the map call's task is not awaited.
        /// </summary>
        public void Remove()
        {
            GPSMapHelper.RemoveGPSVehicleAsync(_gpsViewModel.LiveMap, _transponderNumber);
            _gpsViewModel.LiveGPSVehicleViewModels.Remove(this);
        }

        /// <summary>
        /// Takes the position from the newest stored record rather than the Latitude and Longitude
        /// properties, and passes the raw color fields, which may be null.
        /// </summary>
        public void AddUpdateGPSMap()
        {
            GPSMapHelper.AddUpdateGPSVehicleAsync(_gpsViewModel.LiveMap, _transponderNumber, _gpsRecordViewModels.Last().Latitude, _gpsRecordViewModels.Last().Longitude, _permanentNumber, _primaryColor, _secondaryColor, _isVisible);
        }

        /// <summary>
        /// Ensures the vehicles flyout is open and makes this vehicle the parent's selection.
        /// </summary>
        public void OnClicked()
        {
            // Only allow vehicle info panel to display if in Basic mode (i.e. not X2 Link Manager which also uses a map).
            if (_gpsViewModel.GPSMapMode != Enums.GPSMapMode.SelectionMode)
            {
                return;
            }

            // The flyout is toggled only when hidden, so a click never closes an open flyout.
            if (_gpsViewModel.IsVehiclesFlyoutVisible == false)
            {
                _gpsViewModel.VehiclesFlyoutToggleCommand.Execute(null);
            }

            _gpsViewModel.SelectedLiveGPSVehicleViewModel = this;
        }

        /// <summary>
        /// Each command is built on first access and its handler attached once, so repeated reads
        /// return the same instance with a single subscription.
        /// </summary>
        private CommandStub _findCommand;

        public ICommand FindCommand
        {
            get
            {
                if (_findCommand == null)
                {
                    _findCommand = new CommandStub();
                    _findCommand.OnExecuting += findCommand_OnExecuting;
                }

                return _findCommand;
            }
        }

        /// <summary>
        /// Centers the map on the newest stored record's position.
        /// </summary>
        private void findCommand_OnExecuting(object parameter)
        {
            GPSMapHelper.SetCenterMapAsync(_gpsViewModel.LiveMap, _gpsRecordViewModels.Last().Latitude, _gpsRecordViewModels.Last().Longitude);
        }

        private CommandStub _clearFlagCommand;

        public ICommand ClearFlagCommand
        {
            get
            {
                if (_clearFlagCommand == null)
                {
                    _clearFlagCommand = new CommandStub();
                    _clearFlagCommand.OnExecuting += clearFlagCommand_OnExecuting;
                }

                return _clearFlagCommand;
            }
        }

        private void clearFlagCommand_OnExecuting(object parameter)
        {
            // A null flag asks the server to clear the flag on this transponder.
            SetFlag(null);
        }

        private CommandStub _greenFlagCommand;

        public ICommand GreenFlagCommand
        {
            get
            {
                if (_greenFlagCommand == null)
                {
                    _greenFlagCommand = new CommandStub();
                    _greenFlagCommand.OnExecuting += greenFlagCommand_OnExecuting;
                }

                return _greenFlagCommand;
            }
        }

        /// <summary>
        /// This and the other color commands below call SetFlag with a fixed value; the FlagType
        /// property keeps its current value.
        /// </summary>
        private void greenFlagCommand_OnExecuting(object parameter)
        {
            SetFlag(FlagType.Green);
        }

        private CommandStub _yellowFlagCommand;

        public ICommand YellowFlagCommand
        {
            get
            {
                if (_yellowFlagCommand == null)
                {
                    _yellowFlagCommand = new CommandStub();
                    _yellowFlagCommand.OnExecuting += yellowFlagCommand_OnExecuting;
                }

                return _yellowFlagCommand;
            }
        }

        private void yellowFlagCommand_OnExecuting(object parameter)
        {
            SetFlag(FlagType.Yellow);
        }

        private CommandStub _redFlagCommand;

        public ICommand RedFlagCommand
        {
            get
            {
                if (_redFlagCommand == null)
                {
                    _redFlagCommand = new CommandStub();
                    _redFlagCommand.OnExecuting += redFlagCommand_OnExecuting;
                }

                return _redFlagCommand;
            }
        }

        private void redFlagCommand_OnExecuting(object parameter)
        {
            // Sends Red through the same path, so an absent server or a failed send is handled as
            // for every other flag.
            SetFlag(FlagType.Red);
        }

        private CommandStub _whiteFlagCommand;

        public ICommand WhiteFlagCommand
        {
            get
            {
                if (_whiteFlagCommand == null)
                {
                    _whiteFlagCommand = new CommandStub();
                    _whiteFlagCommand.OnExecuting += whiteFlagCommand_OnExecuting;
                }

                return _whiteFlagCommand;
            }
        }

        private void whiteFlagCommand_OnExecuting(object parameter)
        {
            SetFlag(FlagType.White);
        }

        private CommandStub _checkeredFlagCommand;

        public ICommand CheckeredFlagCommand
        {
            get
            {
                if (_checkeredFlagCommand == null)
                {
                    _checkeredFlagCommand = new CommandStub();
                    _checkeredFlagCommand.OnExecuting += checkeredFlagCommand_OnExecuting;
                }

                return _checkeredFlagCommand;
            }
        }

        private void checkeredFlagCommand_OnExecuting(object parameter)
        {
            // Sends Checkered through the same path as the other flags.
            SetFlag(FlagType.Checkered);
        }
    }
}
