/*
 * Sends race status frames out of a serial port and reopens that port whenever the port name
 * changes. Start runs a blocking loop on the caller's thread. Each time the auto-reset event is
 * signalled, by Start itself, the SerialPortName setter or Shutdown, the loop closes any open port
 * and opens one on the current name. SendUpdate formats round, heat, time and car lists into one
 * bracketed, colon-separated frame, writes it and remembers it. A reopened port is sent that last
 * frame at once. Port open and close are reported through the manager's OnStatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Interfaces;


namespace TorteRex.DeviceCenter.RIDE.Module;

public class RIDEModuleWorker : IRIDEModule, IModule, INotifyPropertyChanged
{

    // CONSTANTS //

    private const string MODULE_NAME = "RIDE";
    /// <summary>
    /// SerialPort timeouts are in milliseconds; the connect value is used as the read timeout.
    /// </summary>
    private const int LIGHT_SERVER_CONNECT_TIMEOUT = 2000;
    private const int LIGHT_SERVER_WRITE_TIMEOUT = 2000;


    // PRIVATE MEMBERS //

    private int _allowedConnections;
    private bool _isActive;
    private ObservableCollection<RIDEDeviceConnection> _deviceConnections;
    private string? _errorMessage;
    private IDeviceCenterManager _iDeviceCenterManager;
    private string? _serialPortName;
    private SerialPort? _serialPort;
    /// <summary>
    /// Auto-reset, so each Set releases exactly one WaitOne in Start's loop. A Set made while the
    /// loop is busy stays pending until the next wait.
    /// </summary>
    private AutoResetEvent _waitForConnectionChangeAutoResetEvent;
    /// <summary>
    /// Starts empty, so nothing is replayed on open until SendUpdate has built a frame.
    /// </summary>
    private string _lastRIDEOutput;
    
    // PUBLIC PROPERTIES //
    
    public ModuleType ModuleType
    {
        get { return ModuleType.RIDE; }
    }
    
    /// <summary>
    /// Unlike Start and Shutdown, which write the field directly, this setter also asks the manager
    /// to start or shut down the module.
    /// </summary>
    public bool IsActive
    {
        get { return _isActive; }
        set
        {
            if (_isActive != value)
            {
                _isActive = value;
                NotifyPropertyChanged("IsActive");

                if (_isActive == true)
                {
                    _iDeviceCenterManager.StartModule(ModuleType);
                }
                else if (_isActive == false)
                {
                    _iDeviceCenterManager.ShutdownModule(ModuleType);
                }
            }
        }
    }

    public int AllowedConnections
    {
        get { return _allowedConnections; }
        set
        {
            if (_allowedConnections != value)
            {
                _allowedConnections = value;
            }
        }
    }
    
    public string Name
    {
        get { return MODULE_NAME; }
    }

    /// <summary>
    /// Each get copies the current items into a new collection, so changes to the returned
    /// collection never reach the internal one.
    /// </summary>
    public ObservableCollection<IDeviceConnection> DeviceConnections
    {
        get
        {
            return new ObservableCollection<IDeviceConnection>(_deviceConnections.Cast<IDeviceConnection>());
        }
    }

    public string? ErrorMessage
    {
        get { return _errorMessage; }
    }
    
    public string? SerialPortName
    {
        get { return _serialPortName; }
        set
        {
            // Signals even when the name is unchanged, so assigning any value makes Start's loop
            // close and reopen the port.
            _serialPortName = value;
            _waitForConnectionChangeAutoResetEvent.Set();
        }
    }

    public bool IsSerialPortConnected
    {
        get
        {
            if (_serialPort == null)
            {
                return false;
            }
            return _serialPort.IsOpen;
        }
    }
    
    

    // CONSTRUCTORS //

    public RIDEModuleWorker(IDeviceCenterManager iDeviceCenterManager)
    {
        _iDeviceCenterManager = iDeviceCenterManager;
        _deviceConnections = new ObservableCollection<RIDEDeviceConnection>();

        _waitForConnectionChangeAutoResetEvent = new AutoResetEvent(false);

        _lastRIDEOutput = string.Empty;
    }
    
    
    
    
    // PUBLIC METHODS //

    public void Start()
    {
        _isActive = true;
        NotifyPropertyChanged("IsActive");

        _errorMessage = null;
        NotifyPropertyChanged("ErrorMessage");

        // Pre-signalling lets the first WaitOne pass at once, so the port opens as soon as the
        // loop starts.
        _waitForConnectionChangeAutoResetEvent.Set();

        while (_isActive == true)
        {
            _waitForConnectionChangeAutoResetEvent.WaitOne();

            // Shutdown clears the flag before it signals, so this wake exits without reopening the
            // port.
            if (_isActive == false)
            {
                break;
            }


            if (_serialPort != null)
            {
                StopSerialPortServer();
            }
            StartSerialPortServer();

        }
    }

    public void RefreshAll()
    {
        NotifyPropertyChanged("DeviceConnections");
        NotifyPropertyChanged("ErrorMessage");
    }         

    public void Disconnect(IDeviceConnection deviceConnection)
    {
        
    }

    public void Shutdown()
    {
        _isActive = false;
        NotifyPropertyChanged("IsActive");

        // The port is closed before the signal, so the loop can wake and exit without touching an
        // open port.
        if (_serialPort != null)
        {
            StopSerialPortServer();
        } 

        _waitForConnectionChangeAutoResetEvent.Set();
    }
    
    /// <summary>
    /// Returns without writing when the port is missing or closed, or when either list is null or
    /// has more than ten entries. Example: round 2, heat 3, 4 min 5 s, cars [7,12], laps 9,
    /// improved [12] gives "[2:3:4:5:7,12:9:12:88888]". Empty lists leave their fields empty, as in
    /// "::".
    /// </summary>
    public void SendUpdate(long round, long heat, long minutesElapsed, long secondsElapsed, List<long> top10CarNumbers, long lapsCompleted, List<long> top10CarNumbersThatImproved)
    {
        if (_serialPort == null)
        {
            return;
        }
        else if (_serialPort.IsOpen == false)
        {
            return;
        }

        if (top10CarNumbers == null)
        {
            return;
        }
        else if (top10CarNumbers.Count > 10)
        {
            return;
        }

        if (top10CarNumbersThatImproved == null)
        {
            return;
        }
        else if (top10CarNumbersThatImproved.Count > 10)
        {
            return;
        }

        try
        {
            StringBuilder top10CarNumbersToDisplay = new StringBuilder();
            for (int i = 0; i < top10CarNumbers.Count; i++)
            {
                top10CarNumbersToDisplay.Append(top10CarNumbers[i]); 
                if (i != top10CarNumbers.Count - 1)
                {
                    top10CarNumbersToDisplay.Append(",");
                }
            }

            StringBuilder top10CarNumbersThatImprovedToDisplay = new StringBuilder();
            for (int i = 0; i < top10CarNumbersThatImproved.Count; i++)
            {
                top10CarNumbersThatImprovedToDisplay.Append(top10CarNumbersThatImproved[i]); 
                if (i != top10CarNumbersThatImproved.Count - 1)
                {
                    top10CarNumbersThatImprovedToDisplay.Append(",");
                }
            }

            String message = $"[{round}:{heat}:{minutesElapsed}:{secondsElapsed}:{top10CarNumbersToDisplay}:{lapsCompleted}:{top10CarNumbersThatImprovedToDisplay}:88888]";

            // The frame is stored before the write, so even a frame whose write fails is replayed
            // on the next open.
            _lastRIDEOutput = message;
            _serialPort.Write(message);
        }
        catch (Exception ex)
        {
            // ErrorMessage changes here without a PropertyChanged event; RefreshAll raises it.
            // After the port is closed it stays closed until the loop is signalled again.
            _errorMessage = ex.ToString();
            _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            StopSerialPortServer();
        }

    }
    

    // PRIVATE METHODS //
    
    private void StartSerialPortServer()
    {
        // With no usable name, _serialPort stays null, because the loop has already closed any
        // earlier port.
        if (string.IsNullOrWhiteSpace(_serialPortName))
        {
            return; 
        }

        _serialPort = new SerialPort();
        _serialPort.PortName = _serialPortName;
        // Settings are 9600 baud, 8 data bits, no parity, one stop bit and no handshake.
        _serialPort.BaudRate = 9600; 
        _serialPort.Parity = Parity.None;
        _serialPort.DataBits = 8;
        _serialPort.StopBits = StopBits.One; 
        _serialPort.Handshake = Handshake.None;
        _serialPort.ReadTimeout = LIGHT_SERVER_CONNECT_TIMEOUT;
        _serialPort.WriteTimeout = LIGHT_SERVER_WRITE_TIMEOUT; 

        try
        {
            _serialPort.Open();
            _iDeviceCenterManager.OnStatusChanged();

            _serialPort.WriteTimeout = LIGHT_SERVER_WRITE_TIMEOUT; 

            // Replaying the last frame lets the receiving device show the current state right
            // after a reconnect.
            if (!string.IsNullOrWhiteSpace(_lastRIDEOutput))
            {
                _serialPort.Write(_lastRIDEOutput);
            }
        }
        catch
        {
            // A failure to open or to replay tears the port down, so _serialPort returns to null.
            StopSerialPortServer(); 
        }
    }

    /// <summary>
    /// Close and Dispose sit in separate try blocks so a failure in one never skips the other. The
    /// field is then cleared and the manager notified, even if no port existed.
    /// </summary>
    private void StopSerialPortServer()
    {
        try
        {
            _serialPort?.Close();
        }
        catch
        {
        }

        try
        {
            _serialPort?.Dispose();
        }
        catch
        {
        }

        _serialPort = null;
        _iDeviceCenterManager.OnStatusChanged();
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// Does nothing when there are no subscribers.
    /// </summary>
    public void NotifyPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }   
}
