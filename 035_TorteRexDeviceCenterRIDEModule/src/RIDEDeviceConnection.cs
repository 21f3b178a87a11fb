/*
 * Holds the descriptive state of one device connection as plain get/set properties: module and
 * application type, device name, client operating system, IP address, connection time and a
 * selection flag. Each setter writes its backing field only when the new value differs, and none
 * raises a change notification. The constructor puts "N/A" in the name and address and Undefined
 * in the operating system. A fresh instance therefore shows placeholders rather than null text,
 * while the other fields keep their type defaults.
 */
using System;
using TorteRex.DeviceCenter.Objects.Enums;

namespace TorteRex.DeviceCenter.RIDE.Module;

public class RIDEDeviceConnection : Objects.Interfaces.IDeviceConnection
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
            // different object leaves the field untouched.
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
            // DateTime inequality compares tick counts, so two values with the same ticks count as
            // unchanged.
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
    /// Only the name, address and operating system are given starting values here.
    /// </summary>
    public RIDEDeviceConnection(int bufferSize)
    {
        // NOT SET //

        _deviceName = "N/A";
        _clientOperatingSystem = ClientOperatingSystem.Undefined;
        _ipAddress = "N/A";
    }

}
