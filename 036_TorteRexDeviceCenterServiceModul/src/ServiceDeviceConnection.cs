/*
 * Holds the details of one connected device as a mutable record behind IDeviceConnection: module
 * and application type, name, operating system, address, connection time and id, and a set of
 * status flags. Each property is backed by a private field. Each setter stores the new value only
 * when it differs from the stored one and does nothing else, so a read returns the last value
 * written. The constructor gives placeholder values to the name, operating system and address.
 */
using System;
using TorteRex.DeviceCenter.Objects;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Interfaces;

namespace TorteRex.DeviceCenter.Service.Module
{
/// <summary>
    /// A device that is connected to the console
    /// </summary>
    public class ServiceDeviceConnection : IDeviceConnection
    {
        /// <summary>
        /// Fields the constructor leaves alone start at their type defaults: the enum fields at
        /// value 0, the connection id at null, the connection time at DateTime.MinValue and the
        /// flags at false.
        /// </summary>
        private ModuleType _moduleType;
        private ApplicationType _applicationType;
        private string _deviceName;
        private ClientOperatingSystem _clientOperatingSystem;
        private string _ipAddress;
        private DateTime _connectedDateTime;
        private bool _isSelected;
        private string _connectionId;
        private bool _isLoginAccepted;
        private bool _isGuest;
        private bool _isChild;
        private bool _isLive;
        private long? _liveDriverLIDFilter;

        /// <summary>
        /// Property.
        /// </summary>
        public ModuleType ModuleType
        {
            get { return _moduleType; }
            set
            {
                // The != check skips the store when the value is unchanged. The setter has no
                // other effect, so the outcome equals a plain assignment. The same pattern repeats
                // in every setter below.
                if (_moduleType != value)
                {
                    _moduleType = value;
                }
            }
        }

        /// <summary>
        /// Property.
        /// </summary>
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

        /// <summary>
        /// Property.
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                // String != compares contents ordinally, so assigning an equal string built
                // elsewhere keeps the existing instance. Assigning null over "N/A" does store
                // null.
                if (_deviceName != value)
                {
                    _deviceName = value;
                }
            }
        }

        /// <summary>
        /// Property.
        /// </summary>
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

        /// <summary>
        /// Property.
        /// </summary>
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
        /// Property.
        /// </summary>
        public DateTime ConnectedDateTime
        {
            get { return _connectedDateTime; }
            set
            {
                // DateTime != compares ticks and ignores Kind. Setting a UTC value with the same
                // ticks as a stored Local value therefore keeps the Local one, and the Kind read
                // back is the earlier one.
                if (_connectedDateTime != value)
                {
                    _connectedDateTime = value;
                }
            }
        }

        /// <summary>
        /// Property.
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

        /// <summary>
        /// Property.
        /// </summary>
        public string ConnectionId
        {
            get { return _connectionId; }
            set
            {
                if (_connectionId != value)
                {
                    _connectionId = value;
                }
            }
        }

        /// <summary>
        /// Property.
        /// </summary>
        public bool IsLoginAccepted
        {
            get { return _isLoginAccepted; }
            set
            {
                if (_isLoginAccepted != value)
                {
                    _isLoginAccepted = value;
                }
            }
        }

        /// <summary>
        /// Property.
        /// </summary>
        public bool IsGuest
        {
            get { return _isGuest; }
            set
            {
                if (_isGuest != value)
                {
                    _isGuest = value;
                }
            }
        }

        /// <summary>
        /// Property.
        /// </summary>
        public bool IsChild
        {
            get { return _isChild; }
            set
            {
                if (_isChild != value)
                {
                    _isChild = value;
                }
            }
        }


        /// <summary>
        /// Property.
        /// </summary>
        public bool IsLive
        {
            get { return _isLive; }
            set
            {
                if (_isLive != value)
                {
                    _isLive = value;
                }
            }
        }

        /// <summary>
        /// Property.
        /// </summary>
        public long? LiveDriverLIDFilter
        {
            get { return _liveDriverLIDFilter; }
            set
            {
                // The lifted != treats null as distinct from any number. A change from null to 5,
                // or from 5 to null, is stored, while null to null is skipped.
                if (_liveDriverLIDFilter != value)
                {
                    _liveDriverLIDFilter = value;
                }
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ServiceDeviceConnection()
        {
            // DeviceName and IPAddress start as the text "N/A" rather than null, and the operating
            // system starts as Unknown. A connection that is created but never filled in therefore
            // reads as placeholders.
            this._deviceName = "N/A";
            this._clientOperatingSystem = ClientOperatingSystem.Unknown;
            this._ipAddress = "N/A";
            // These two lines assign the values the fields already hold by default, false and
            // null.
            this._isLive = false;
            this._liveDriverLIDFilter = null;
        }
    }
}
