/*
 * Mirrors one GPS device's identity, connection state and last position for binding, and shows it
 * as a marker on the shared live map. Live status arrives through UpdateStatus, which sets the
 * notifying properties and then redraws the marker once; the individual setters only notify and
 * never touch the map. A position of exactly (0, 0) is treated as unknown: the marker is hidden
 * and Find does nothing.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class GPSDeviceViewModel : ViewModelBase
    {
        private GPSViewModel _gpsViewModel;

        private long _id;
        private string _name;
        private bool _isConnected;
        private double _latitude;
        private double _longitude;

        /// <summary>
        /// Draws the marker straight away, hidden if the starting position is (0, 0).
        /// </summary>
        public GPSDeviceViewModel(GPSViewModel gpsViewModel, long id, string name, bool isConnected, double latitude, double longitude)
        {
            _gpsViewModel = gpsViewModel;

            _id = id;
            _name = name;
            _isConnected = isConnected;
            _latitude = latitude;
            _longitude = longitude;

            // Add GPS device information to the map
            AddUpdateGPSMap();
        }

        public long ID
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    NotifyPropertyChanged(nameof(ID));
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged(nameof(Name));
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            set
            {
                if (_isConnected != value)
                {
                    _isConnected = value;
                    NotifyPropertyChanged(nameof(IsConnected));
                }
            }
        }

        public double Latitude
        {
            get
            {
                return _latitude;
            }
            set
            {
                if (_latitude != value)
                {
                    _latitude = value;
                    NotifyPropertyChanged(nameof(Latitude));
                }
            }
        }

        public double Longitude
        {
            get
            {
                return _longitude;
            }
            set
            {
                if (_longitude != value)
                {
                    _longitude = value;
                    NotifyPropertyChanged(nameof(Longitude));
                }
            }
        }

        /// <summary>
        /// Each setter notifies only if its value differs, but the map is redrawn on every call.
        /// </summary>
        public void UpdateStatus(bool isConnected, double latitude, double longitude)
        {
            IsConnected = isConnected;
            Latitude = latitude;
            Longitude = longitude;

            // Add GPS device information to the map
            AddUpdateGPSMap();
        }

        /// <summary>
        /// Passes identity and position; the connection state is not given to the replay copy.
        /// </summary>
        public ReplayGPSDeviceViewModel CreateReplayCopy(GPSViewModel gpsViewModel)
        {
            return new ReplayGPSDeviceViewModel(gpsViewModel, _id, _name, _latitude, _longitude);
        }

        /// <summary>
        /// Both coordinates must be zero to hide the marker: a device at latitude 0 and longitude 5
        /// stays visible.
        /// </summary>
        public void AddUpdateGPSMap()
        {
            // Add GPS device information to the map
            bool isLocationVisible = true;
            if (_latitude == 0 && _longitude == 0)
                isLocationVisible = false;


            GPSMapHelper.AddUpdateGPSDeviceAsync(_gpsViewModel.LiveMap, _id, _latitude, _longitude, isLocationVisible);
        }

        /// <summary>
        /// Ignored outside selection mode; the devices flyout is opened only when hidden, before
        /// this device becomes the selection.
        /// </summary>
        public void OnClicked()
        {
            // Do not allow selection changes while the map is being modified
            if (_gpsViewModel.GPSMapMode != GPSMapMode.SelectionMode)
                return;

            // Open the flyout
            if (!_gpsViewModel.IsDevicesFlyoutVisible)
                _gpsViewModel.DevicesFlyoutToggleCommand.Execute(null);

            // Select this item
            _gpsViewModel.SelectedLiveGPSDeviceViewModel = this;
        }

        /// <summary>
        /// Created lazily on first read and reused afterwards.
        /// </summary>
        private CommandStub? _findCommand;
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
        /// Skips centring for the (0, 0) unknown position, matching the hidden marker.
        /// </summary>
        private void findCommand_OnExecuting(object? parameter)
        {
            // Set the location
            if (_latitude == 0 && _longitude == 0)
                return;

            GPSMapHelper.SetCenterMapAsync(_gpsViewModel.LiveMap, _latitude, _longitude);

        }
    }
}
