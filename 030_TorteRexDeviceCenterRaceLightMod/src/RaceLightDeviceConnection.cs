/*
 * Holds what is known about one race-light device connection: module and application type, device
 * name, client operating system, IP address, time of connection and a selection flag. Each setter
 * assigns only when the new value differs, and no change notification is raised, so observers do
 * not learn of later edits. The constructor sets the displayed text fields to "N/A" and the
 * operating system to Unknown. The remaining fields keep their type defaults.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using System;

namespace TorteRex.DeviceCenter.RaceLight.Module
{
    public class RaceLightDeviceConnection
    {
        private ModuleType _moduleType;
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
                // String inequality compares contents, so assigning an equal string held in a
                // different instance leaves the stored reference unchanged.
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
                if (_clientOperatingSystem != value)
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

        private DateTime _connectedDateTime;
        public DateTime ConnectedDateTime
        {
            get { return _connectedDateTime; }
            set
            {
                // DateTime inequality compares only ticks and ignores Kind, so the same instant
                // tagged Utc versus Local is treated as no change.
                if (_connectedDateTime != value)
                {
                    _connectedDateTime = value;
                }
            }
        }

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
        /// Without this constructor, name and IP address would start as null. ConnectedDateTime
        /// stays DateTime.MinValue, IsSelected stays false, and ModuleType and ApplicationType stay
        /// at their zero enum values.
        /// </summary>
        public RaceLightDeviceConnection()
        {
            _deviceName = "N/A";
            _clientOperatingSystem = ClientOperatingSystem.Unknown;
            _ipAddress = "N/A";
        }
    }
}
