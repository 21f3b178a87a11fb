/*
 * Tracks one transponder-equipped GPS object on the live map. Each incoming GPSRecordViewModel
 * passes through UpdateGPSInfo, which copies the link, strength and battery values, keeps a
 * rolling window of the newest positions and redraws the marker at the last one. Tick, called from
 * outside, turns that window into two idle flags: one for a position that stops changing and one
 * for records that stop arriving. Color and opacity edits are written into the shared
 * TrackGPSObject, persisted through the data manager and redrawn. Commands send race flags through
 * the X2 link server, center the map on the object, or delete it from storage, from the map and
 * from the parent's list.
 */
using System.Collections.ObjectModel;
using System.Windows;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class GPSObjectViewModel : ViewModelBase
    {
        /// <summary>
        /// Number of consecutive repeated positions tolerated before IsGPSIdle turns true; the test
        /// is strictly greater, so 11 repeats are needed.
        /// </summary>
        private const int GPS_IDLE_TIMEOUT_MATCHES = 10;
        /// <summary>
        /// Seconds without a new record before IsRfIdle turns true, also compared with strictly
        /// greater.
        /// </summary>
        private const int RF_IDLE_TIMEOUT_SECONDS = 10;
        /// <summary>
        /// Size of the rolling position window; UpdateGPSInfo drops the oldest record once the
        /// count goes past this.
        /// </summary>
        private const int GPS_INFO_QUEUE_MAXIMUM = 30;

        private GPSViewModel _gpsViewModel;
        /// <summary>
        /// Persisted model. Name, TransponderNumber, Color and Opacity read or write it directly,
        /// and its transponder number is also the key of the map marker.
        /// </summary>
        private TrackGPSObject _trackGPSObject;
        private bool _isVisible;
        private long _baseLinkID;
        private double _strength;
        private int? _batteryPercentage;
        private double _speedKPH;
        private ObservableCollection<GPSRecordViewModel> _gpsRecordViewModels;

        /// <summary>
        /// Count of consecutive records whose latitude and longitude equal the previous record's;
        /// any move resets it to zero.
        /// </summary>
        private int _gpsMatchCount;
        private bool _isGPSIdle;
        private bool _isRfIdle;

        private FlagType _flagType;
        private long _stackingPosition;


        #region Properties
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                // Redraws only on a real change; AddUpdateGPSMap passes _isVisible to the map
                // helper along with position and style.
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
            get
            {
                return _baseLinkID;
            }
            set
            {
                if (_baseLinkID != value)
                {
                    _baseLinkID = value;
                    NotifyPropertyChanged("BaseLinkID");
                }
            }
        }

        public string Name
        {
            get
            {
                return _trackGPSObject.Name;
            }
        }

        public long? TransponderNumber
        {
            get
            {
                return _trackGPSObject.TransponderNumber;
            }
        }

        public string Color
        {
            get
            {
                return _trackGPSObject.Color;
            }
            set
            {
                // Writes straight into the model before persisting it, so the stored row matches,
                // and the map is redrawn last so it uses the updated value.
                if (_trackGPSObject.Color != value)
                {
                    _trackGPSObject.Color = value;
                    NotifyPropertyChanged("Color");

                    ScoringEngineGlobal.DataManager.UpdateTrackGPSObject(_trackGPSObject);

                    AddUpdateGPSMap();
                }
            }
        }
        public double Opacity
        {
            get
            {
                return _trackGPSObject.Opacity;
            }
            set
            {
                // Same sequence as Color: change the model, persist it, then redraw.
                if (_trackGPSObject.Opacity != value)
                {
                    _trackGPSObject.Opacity = value;
                    NotifyPropertyChanged("Opacity");

                    ScoringEngineGlobal.DataManager.UpdateTrackGPSObject(_trackGPSObject);

                    AddUpdateGPSMap();

                }
            }
        }
        public double Strength
        {
            get
            {
                return _strength;
            }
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
            get
            {
                return _batteryPercentage;
            }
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
            get
            {
                return _speedKPH;
            }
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
            get
            {
                // The unit setting comes from the parent GPSViewModel, so every object under one
                // parent reports in the same units.
                return _gpsViewModel.MeasurementUnitType;
            }
        }

        public ObservableCollection<GPSRecordViewModel> GPSRecordViewModels
        {
            get
            {
                return _gpsRecordViewModels;
            }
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
            get
            {
                return _isGPSIdle;
            }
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
            get
            {
                return _isRfIdle;
            }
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
            get
            {
                return _flagType;
            }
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
            get
            {
                return _stackingPosition;
            }
            set
            {
                if (_stackingPosition != value)
                {
                    _stackingPosition = value;
                    NotifyPropertyChanged("StackingPosition");
                }
            }
        }
        #endregion

        /// <summary>
        /// Starts visible, with an empty record window, a zero match count, both idle flags false
        /// and a green flag; nothing is drawn until UpdateGPSInfo adds the first record.
        /// </summary>
        public GPSObjectViewModel(GPSViewModel gpsViewModel, TrackGPSObject trackGPSObject)
        {
            _gpsViewModel = gpsViewModel;
            _trackGPSObject = trackGPSObject;
            _isVisible = true;

            _gpsRecordViewModels = new ObservableCollection<GPSRecordViewModel>();

            _gpsMatchCount = 0;
            _isGPSIdle = false;
            _isRfIdle = false;

            _flagType = FlagType.Green;

            // Finds the first live vehicle entry with the same transponder number and calls Remove
            // on it; with a null transponder number, only entries whose number is also null match.
            var gpsVehicleViewModel = _gpsViewModel.LiveGPSVehicleViewModels.Where(x => x.TransponderNumber == _trackGPSObject.TransponderNumber).FirstOrDefault();
            if (gpsVehicleViewModel != null)
                gpsVehicleViewModel.Remove();
        }

        public void Tick()
        {
            // Example: twelve identical positions in a row give a match count of 11, because the
            // first record has nothing to compare with, and 11 > 10 marks the object GPS-idle; one
            // different position resets it.
            IsGPSIdle = _gpsMatchCount > GPS_IDLE_TIMEOUT_MATCHES;
            // Age in seconds of the newest record's timestamp, measured against the current UTC
            // clock in microseconds; more than ten seconds marks the radio link idle. Requires the
            // window to hold at least one record.
            IsRfIdle = TimingEngine.Helpers.TimeHelper.ConvertMicrosecondsToSeconds(TimingEngine.Helpers.TimeHelper.MicrosecondsUTCNow - _gpsRecordViewModels.Last().MicrosecondsUTC) > RF_IDLE_TIMEOUT_SECONDS;
        }

        public void UpdateGPSInfo(GPSRecordViewModel gpsRecordViewModel)
        {
            // Link, strength and battery values are overwritten from each record without comparing
            // timestamps, so the latest call wins.
            BaseLinkID = gpsRecordViewModel.BaseLinkID;
            Strength = gpsRecordViewModel.Strength;
            BatteryPercentage = gpsRecordViewModel.BatteryPercentage;

            // The very first record has no predecessor, so it neither increments nor resets the
            // match count.
            if (GPSRecordViewModels.Count > 0)
            {
                // Exact floating-point equality, so any change in the reported coordinates counts
                // as movement.
                if (GPSRecordViewModels.Last().Latitude == gpsRecordViewModel.Latitude && GPSRecordViewModels.Last().Longitude == gpsRecordViewModel.Longitude)
                    _gpsMatchCount++;
                else
                    _gpsMatchCount = 0;
            }
            
            GPSRecordViewModels.Add(gpsRecordViewModel);

            // Add then trim: with 30 records held, the 31st is appended and index 0, the oldest,
            // is removed, which leaves the 30 newest in arrival order.
            if (GPSRecordViewModels.Count > GPS_INFO_QUEUE_MAXIMUM)
                GPSRecordViewModels.RemoveAt(0);

            // Redraws after trimming so the marker sits on the record just added.
            AddUpdateGPSMap();
        }

        /// <summary>
        /// ClearFlagCommand passes a null flagType. Objects without a transponder number are
        /// skipped, and if no X2 link server exists, nothing is sent and no message appears.
        /// </summary>
        public void SetFlag(FlagType? flagType)
        {
            if (!_trackGPSObject.TransponderNumber.HasValue)
                return;

            if (ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer != null)
            {
                try
                {
                    ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer.SendRacelinkFlag((int)_trackGPSObject.TransponderNumber.Value, flagType);
                }
                catch (System.Exception ex)
                {
                    // Any exception from the server call is shown as an error dialog with its
                    // message instead of propagating to the command.
                    ScoringEngineGlobal.ShowErrorMessage("Set Flag Error", ex.Message);
                }
            }
        }

        public ReplayGPSObjectViewModel CreateReplayCopy(GPSViewModel gpsViewModel)
        {
            // Passes this object's own TrackGPSObject instance, not a copy made here, together
            // with the given parent.
            return new ReplayGPSObjectViewModel(gpsViewModel, _trackGPSObject);
        }

        public void AddUpdateGPSMap()
        {
            // Without records there is no known position, so nothing is drawn; the first
            // UpdateGPSInfo call creates the marker.
            if (_gpsRecordViewModels == null)
                return;

            if (_gpsRecordViewModels.Count == 0)
                return;

            // Draws at the newest record's position, keyed by transponder number, the key removal
            // uses too.
            GPSMapHelper.AddUpdateGPSObjectAsync(_gpsViewModel.LiveMap, _trackGPSObject.TransponderNumber, _gpsRecordViewModels.Last().Latitude, _gpsRecordViewModels.Last().Longitude, _trackGPSObject.Name, _trackGPSObject.Color, _trackGPSObject.Opacity, _isVisible);
        }

        public void RemoveFromGPSMap()
        {
            // Uses the same transponder-number key as AddUpdateGPSMap, so the matching marker is
            // the one removed.
            GPSMapHelper.RemoveGPSObjectAsync(_gpsViewModel.LiveMap, _trackGPSObject.TransponderNumber);
        }

        public void OnClicked()
        {
            // Clicks select only in selection mode and are ignored otherwise; if the vehicles
            // flyout is hidden, it is toggled open before the selection is set.
            if (_gpsViewModel.GPSMapMode != GPSMapMode.SelectionMode)
                return;

            if (!_gpsViewModel.IsVehiclesFlyoutVisible)
                _gpsViewModel.ObjectsFlyoutToggleCommand.Execute(null);

            _gpsViewModel.SelectedLiveGPSObjectViewModel = this;
        }


        #region Commands
        private CommandStub _findCommand;
        public System.Windows.Input.ICommand FindCommand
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
        void findCommand_OnExecuting(object parameter)
        {
            // Without a received record there is no position to center on, so an error message is
            // shown instead.
            if (_gpsRecordViewModels.Count == 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Finf Object Error", "This object has not yet broadcast its GPS position");
                return;
            }

            GPSMapHelper.SetCenterMapAsync(_gpsViewModel.LiveMap, _gpsRecordViewModels.Last().Latitude, _gpsRecordViewModels.Last().Longitude);
        }

        private CommandStub _clearFlagCommand;
        public System.Windows.Input.ICommand ClearFlagCommand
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
        void clearFlagCommand_OnExecuting(object parameter)
        {
            // Sends a null flag type, unlike the other flag commands here.
            SetFlag(null);
        }

        private CommandStub _greenFlagCommand;
        public System.Windows.Input.ICommand GreenFlagCommand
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
        void greenFlagCommand_OnExecuting(object parameter)
        {
            SetFlag(FlagType.Green);
        }

        private CommandStub _yellowFlagCommand;
        public System.Windows.Input.ICommand YellowFlagCommand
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
        void yellowFlagCommand_OnExecuting(object parameter)
        {
            SetFlag(FlagType.Yellow);
        }

        private CommandStub _redFlagCommand;
        public System.Windows.Input.ICommand RedFlagCommand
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
        void redFlagCommand_OnExecuting(object parameter)
        {
            SetFlag(FlagType.Red);
        }

        private CommandStub _deleteCommand;
        public System.Windows.Input.ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new CommandStub();
                    _deleteCommand.OnExecuting += deleteCommand_OnExecuting;
                }
                return _deleteCommand;
            }
        }
        void deleteCommand_OnExecuting(object parameter)
        {
            // Deletes the stored record first, then the marker by its transponder key, and finally
            // detaches this view model from the parent's live list.
            ScoringEngineGlobal.DataManager.DeleteTrackGPSObject(_trackGPSObject);

            GPSMapHelper.RemoveGPSObjectAsync(_gpsViewModel.LiveMap, _trackGPSObject.TransponderNumber);

            _gpsViewModel.LiveGPSObjectViewModels.Remove(this);
        }

        #endregion
    }
}
