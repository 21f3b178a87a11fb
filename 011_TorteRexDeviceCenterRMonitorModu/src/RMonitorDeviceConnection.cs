/*
 * Holds the state of one accepted client connection: its socket, a receive buffer whose size is
 * fixed at construction, a text builder for incoming data, and fields that describe the device.
 * Every property setter assigns only when the new value differs from the stored one. None of them
 * raises a change event. The constructor fills the name and IP address with placeholder text so
 * they are not null before the socket is accepted, and the other fields are set afterwards through
 * the properties.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Interfaces;
using System;
using System.Net.Sockets;
using System.Text;

namespace TorteRex.DeviceCenter.RMonitor.Module
{
    public class RMonitorDeviceConnection : IDeviceConnection
    {
        private ModuleType _moduleType;

        public ModuleType ModuleType
        {
            get
            {
                return _moduleType;
            }

            set
            {
                if(_moduleType != value)
                {
                    _moduleType = value;
                }
            }
        }

        private ApplicationType _applicationType;

        public ApplicationType ApplicationType
        {
            get
            {
                return _applicationType;
            }

            set
            {
                if(_applicationType != value)
                {
                    _applicationType = value;
                }
            }
        }

        private string _deviceName;

        public string DeviceName
        {
            get
            {
                return _deviceName;
            }

            set
            {
                if (_deviceName != value)
                {
                    _deviceName = value;
                }
            }
        }

        private ClientOperatingSystem _clientOperatingSystem;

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

        private string _ipAddress;

        public string IPAddress
        {
            get
            {
                return _ipAddress;
            }

            set
            {
                if(_ipAddress != value)
                {
                    _ipAddress = value;
                }
            }
        }

        private DateTime _connectedDateTime;

        public DateTime ConnectedDateTime
        {
            get
            {
                return _connectedDateTime;
            }

            set
            {
                if(_connectedDateTime != value)
                {
                    _connectedDateTime = value;
                }
            }
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                if(_isSelected != value)
                {
                    _isSelected = value;
                }
            }
        }

        /// <summary>
        /// Null until the worker assigns the socket returned by EndAccept; the worker's Disconnect
        /// skips any connection whose socket is still null.
        /// </summary>
        private Socket _socket;

        public Socket Socket
        {
            get
            {
                return _socket;
            }

            set
            {
                // Socket, byte[] and StringBuilder are reference types, so this comparison skips
                // only re-assigning the same instance, not an equal copy.
                if(_socket != value)
                {
                    _socket = value;
                }
            }
        }

        /// <summary>
        /// Receive buffer; the worker passes its whole length to every BeginReceive call, so its
        /// size caps how many bytes one read can return.
        /// </summary>
        private byte[] _buffer;

        public byte[] Buffer
        {
            get
            {
                return _buffer;
            }

            set
            {
                if(_buffer != value)
                {
                    _buffer = value;
                }
            }
        }

        /// <summary>
        /// Receives decoded text in the worker's receive callback, which clears it again right
        /// after each append.
        /// </summary>
        private StringBuilder _request;

        public StringBuilder Request
        {
            get
            {
                return _request;
            }

            set
            {
                if(_request != value)
                {
                    _request = value;
                }
            }
        }

        public RMonitorDeviceConnection(int bufferSize)
        {
            // Placeholders shown until the worker sets the real values after the accept.
            _deviceName = "N/A";
            _clientOperatingSystem = ClientOperatingSystem.Unknown;
            _ipAddress = "N/A";
            // A bufferSize of zero gives an empty array, so each BeginReceive asks for zero bytes;
            // a negative size throws OverflowException here.
            _buffer = new byte[bufferSize];
            _request = new StringBuilder();
        }
    }
}
