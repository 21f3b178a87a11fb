/*
 * Data holder for one client connection, exposed to the device center through IDeviceConnection.
 * It records the module, the application type, device name, client OS, address, connect time and a
 * selection flag. Each setter compares the new value with the stored one and assigns only on a
 * change. No change event is raised.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Interfaces;
using System;

namespace TorteRex.DeviceCenter.RaceBoardWeb.Module
{
    internal class RaceBoardWebConnection : IDeviceConnection
    {
        private ModuleType _moduleType;
        public ModuleType ModuleType
        {
            get { return _moduleType; }
            set
            {
                // The equality check only skips a redundant write, because this class has no
                // notification to suppress.
                if(_moduleType != value)
                {
                    _moduleType = value;
                }
            }
        }
        private ApplicationType _applicationType;
        public ApplicationType ApplicationType
        {
            get { return _applicationType; }
            set
            {
                if (_applicationType != value)
                {
                    _applicationType = value;
                }
            }
        }
        private string _deviceName;
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                // String comparison here is by value, so assigning an equal string leaves the
                // field untouched.
                if (_deviceName != value)
                {
                    _deviceName = value;
                }
            }
        }

        private ClientOperatingSystem _clientOperatingSystem;
        public ClientOperatingSystem ClientOperatingSystem
        {
            get { return _clientOperatingSystem; }
            set
            {
                if (_clientOperatingSystem!= value)
                {
                    _clientOperatingSystem = value;
                }
            }
        }

        private string _ipAddress;
        public string IPAddress
        {
            get { return _ipAddress; }
            set
            {
                if (_ipAddress != value)
                {
                    _ipAddress = value;
                }
            }
        }

        /// <summary>
        /// Until something sets it, this holds DateTime.MinValue, the default for the struct.
        /// </summary>
        private DateTime _connectedDateTime;
        public DateTime ConnectedDateTime
        {
            get { return _connectedDateTime; }
            set
            {
                if (_connectedDateTime != value)
                {
                    _connectedDateTime = value;
                }
            }
        }

        /// <summary>
        /// The flag starts false and only changes when a caller sets it.
        /// </summary>
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                }
            }
        }

        /// <summary>
        /// The constructor sets display placeholders so name and address are never null at first.
        /// ClientOperatingSystem starts as Unknown. ModuleType and ApplicationType stay at their
        /// enum defaults, and ConnectedDateTime stays at DateTime.MinValue.
        /// </summary>
        public RaceBoardWebConnection()
        {
            _deviceName = "N/A";
            _clientOperatingSystem = ClientOperatingSystem.Unknown;
            _ipAddress = "N/A";
        }
    }
}
