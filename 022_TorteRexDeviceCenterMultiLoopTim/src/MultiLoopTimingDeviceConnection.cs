/*
 * Holds the state of one device connection in a plain object: descriptive details about the
 * device, a connect time, a selection flag, and the socket, byte buffer and request text used for
 * network traffic. Each property setter writes to its backing field only when the new value
 * differs, and no change event is raised. The constructor fills in placeholder text, a default
 * operating system and a receive buffer of the requested size. Socket and Request stay null until
 * a caller assigns them.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Interfaces;
using System;
using System.Net.Sockets;
using System.Text;
namespace TorteRex.DeviceCenter.MultiLoopTiming.Module
{
    public class MultiLoopTimingDeviceConnection : IDeviceConnection
    {
        #region -public properties-
        public ModuleType ModuleType
        {
            get
            {
                return _moduleType;
            }
            set
            {
                // The inequality guard only skips assigning a value the field already holds; since
                // nothing else happens on change, the result is the same as a plain assignment.
                if (_moduleType != value)
                {
                    _moduleType = value;
                }
            }
        }
        public ApplicationType ApplicationType
        {
            get
            {
                return _applicationType;
            }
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
            get
            {
                return _deviceName;
            }
            set
            {
                // For strings, != compares contents, so assigning an equal string held in a
                // different instance is skipped.
                if (_deviceName != value)
                {
                    _deviceName = value;
                }
            }
        }
        public ClientOperatingSystem ClientOperatingSystem
        {
            get
            {
                return _clientOperatingSystem;
            }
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
            get
            {
                return _ipAddress;
            }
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
            get
            {
                return _connectedDateTime;
            }
            set
            {
                if (_connectedDateTime != value)
                {
                    _connectedDateTime = value;
                }
            }
        }
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                }
            }
        }
        /// <summary>
        /// Socket uses reference comparison, so assigning the same instance again is a no-op.
        /// </summary>
        public Socket Socket
        {
            get
            {
                return _socket;
            }
            set
            {
                if (_socket != value)
                {
                    _socket = value;
                }
            }
        }
        /// <summary>
        /// The setter replaces the whole array reference, so the new array's length need not match
        /// the constructor's bufferSize.
        /// </summary>
        public byte[] Buffer
        {
            get
            {
                return _buffer;
            }
            set
            {
                if (_buffer != value)
                {
                    _buffer = value;
                }
            }
        }
        /// <summary>
        /// Request is null after construction, so callers must assign a StringBuilder before
        /// appending to it.
        /// </summary>
        public StringBuilder Request
        {
            get
            {
                return _request;
            }
            set
            {
                if (_request != value)
                {
                    _request = value;
                }
            }
        }
        #endregion
        #region -private fields-
        private ModuleType _moduleType;
        private ApplicationType _applicationType;
        private string _deviceName;
        private ClientOperatingSystem _clientOperatingSystem;
        private string _ipAddress;
        /// <summary>
        /// Until assigned, this holds DateTime.MinValue.
        /// </summary>
        private DateTime _connectedDateTime;
        private bool _isSelected;
        private Socket _socket;
        private byte[] _buffer;
        private StringBuilder _request;
        #endregion
        #region -constructors/finalizers-
        /// <summary>
        /// With bufferSize 1024 the buffer is 1024 zeroed bytes; a size of 0 gives an empty array,
        /// and a negative size makes the array allocation throw.
        /// </summary>
        public MultiLoopTimingDeviceConnection(int bufferSize)
        {
            // "N/A" marks the name and address as unknown until a caller sets them.
            _deviceName = "N/A";
            _clientOperatingSystem = ClientOperatingSystem.Linux;
            _ipAddress = "N/A";
            _buffer = new byte[bufferSize];
        }
        #endregion
    }
}
