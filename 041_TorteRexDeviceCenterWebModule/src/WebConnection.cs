/*
 * Holds the details of one client connection to the web module, exposed through IDeviceConnection.
 * Every property reads and writes its own private field. The setters assign only when the value
 * differs and raise no change event, so a view bound to a connection sees new values only when
 * something else refreshes it.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Interfaces;

namespace TorteRex.DeviceCenter.Web.Module
{
    public class WebConnection : IDeviceConnection
    {
        #region Private Fields
        private ModuleType _moduleType;
        private ApplicationType _applicationType;
        private string _deviceName;
        private ClientOperatingSystem _clientOperatingSystem;
        private string _ipAddress;
        private DateTime _connectedDateTime;
        private bool _isSelected;
        #endregion Private Fields

        #region Public Properties

        public ModuleType ModuleType 
        {
            get { return _moduleType; }
            set
            {
                if (_moduleType != value)
                {
                    _moduleType = value;
                }
            }
        }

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

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                // Strings compare by value, so assigning an equal string changes nothing; null is
                // still accepted.
                if (_deviceName != value)
                {
                    _deviceName = value;
                }
            }
        }

        public ClientOperatingSystem ClientOperatingSystem
        {
            get { return _clientOperatingSystem; }
            set
            {
                if (_clientOperatingSystem != value)
                {
                    _clientOperatingSystem = value;
                }
            }
        }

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

        public DateTime ConnectedDateTime
        {
            get { return _connectedDateTime; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind is
                // not stored.
                if (_connectedDateTime != value)
                {
                    _connectedDateTime = value;
                }
            }
        }

        /// <summary>
        /// Nothing in this class uses the flag; it only carries the value that callers set.
        /// </summary>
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
        #endregion Public Properties

        #region Constructors
        /// <summary>
        /// The string fields start as "N/A" and the OS as NotSpecified, so an unfilled connection
        /// shows placeholders instead of nulls. The module type, application type, connection time
        /// and selection keep their default values.
        /// </summary>
        public WebConnection()
        {
            _deviceName = "N/A";
            _clientOperatingSystem = ClientOperatingSystem.NotSpecified;
            _ipAddress = "N/A";
        }
        #endregion Constructors
    }
}
