/*
 * Runs a serial link to a race-light decoder. Start blocks its caller in a loop that reopens the
 * port whenever the connection-change event is signalled or two seconds pass.
 * StartSerialPortServer opens the port, sends a newline, status 0 and the stored start and finish
 * times as text commands, then blocks reading bytes. It splits those bytes into records that end
 * at a carriage return. Shutdown and the SerialPortName setter close the port to end that read.
 * Shutdown also clears _isActive so Start returns. State changes reach observers through
 * PropertyChanged, SerialPortConnectionChanged and the manager's OnStatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Interfaces;

namespace TorteRex.DeviceCenter.RaceLight.Module
{
    public class RaceLightModuleWorker : IRaceLightModule, IModule, System.ComponentModel.INotifyPropertyChanged
    {
        private const string MODULE_NAME = "Race Light";

        private const int DATA_BYTE_BUFFER_SIZE = 8192;
        /// <summary>
        /// The two CONNECT timeouts apply only while the port is being opened.
        /// </summary>
        private const int CONNECT_READSYNC_TIMEOUT = 2000;
        private const int CONNECT_WRITESYNC_TIMEOUT = 2000;
        /// <summary>
        /// After opening, a read may block for up to 30 s. If nothing arrives in that time, the
        /// read throws, the port is closed, and Start's loop reconnects.
        /// </summary>
        private const int READSYNC_TIMEOUT = 30000;
        private const int WRITESYNC_TIMEOUT = 30000;
        private const int RETRY_CONNECTION_TIMEOUT = 2000;
        /// <summary>
        /// Record terminator byte. It is kept as the last byte of each record passed to
        /// ParseRaceLightMessage.
        /// </summary>
        private const char EOR = '\r';

        public ModuleType ModuleType
        {
            get { return ModuleType.RaceLight; }
        }

        private int _allowedConnections;
        private bool _isActive;
        private ObservableCollection<RaceLightDeviceConnection> _deviceConnections;
        private string _errorMessage;
        private IDeviceCenterManager _iDeviceCenterManager;

        private string _serialPortName;
        private long _delayMilliseconds;
        private long _startMilliseconds;
        private long _finishMilliseconds;

        private SerialPort _serialPort;
        private AutoResetEvent _waitForConnectionChangeAutoResetEvent;

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Start and Shutdown write _isActive directly, so only this setter asks the
                // manager to start or shut down the module. Routing them through here would call
                // back into the manager.
                if (_isActive != value)
                {
                    _isActive = value;
                    NotifyPropertyChanged("IsActive");

                    if (_isActive)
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
        public string Name => MODULE_NAME;

        /// <summary>
        /// A new copy is built on every get, so adding to or watching the returned collection has
        /// no effect on _deviceConnections. Binders must re-read the property after RefreshAll.
        /// </summary>
        public ObservableCollection<IDeviceConnection> DeviceConnections
        {
            get { return new ObservableCollection<IDeviceConnection>(_deviceConnections.Cast<IDeviceConnection>()); }
        }

        public string ErrorMessage => _errorMessage;

        public RaceLightModuleWorker(
            IDeviceCenterManager iDeviceCenterManager)
        {
            _iDeviceCenterManager = iDeviceCenterManager;
            _deviceConnections = new ObservableCollection<RaceLightDeviceConnection>();
            // Created unsignalled; Start signals it itself so that its first pass connects without
            // waiting.
            _waitForConnectionChangeAutoResetEvent = new AutoResetEvent(false);
        }

        public void SetStatus(int status)
        {
            // The delay is read at call time, so changing DelayMilliseconds later does not affect
            // a pending send. Status 0 skips the delay: with DelayMilliseconds 1500, SetStatus(2)
            // writes "SET_STATUS=2" about 1.5 s later, while SetStatus(0) writes at once.
            int delayMilliseconds = (int)_delayMilliseconds;
            if (status == 0)
            {
                delayMilliseconds = 0;
            }

            // Each call sends from its own pool task, so an undelayed status 0 can reach the port
            // before an earlier delayed status.
            Task.Run(() =>
            {
                Thread.Sleep(delayMilliseconds);
                SendStringToDecoder($"SET_STATUS={status}");
            });
        }

        public void Start()
        {
            _isActive = true;
            NotifyPropertyChanged("IsActive");
            _errorMessage = null;
            NotifyPropertyChanged("ErrorMessage");

            _waitForConnectionChangeAutoResetEvent.Set();

            // When no port name is set, StartSerialPortServer returns at once, so this loop polls
            // every two seconds until a name arrives.
            while (_isActive)
            {
                _waitForConnectionChangeAutoResetEvent.WaitOne(CONNECT_READSYNC_TIMEOUT);

                // Shutdown signals the event after clearing _isActive. The wait ends at once and
                // this check stops the loop without reopening the port.
                if (!_isActive)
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
            // Cleared before the port is closed so that both the read loop and Start's loop see
            // false when they wake.
            _isActive = false;
            NotifyPropertyChanged("IsActive");

            if (_serialPort != null)
            {
                StopSerialPortServer();
            }

            _waitForConnectionChangeAutoResetEvent.Set();
        }

        /// <summary>
        /// Blocks until the port closes, a read fails or returns 0 bytes, or the module is
        /// inactive. The finally block always closes the port and reports the change.
        /// </summary>
        private void StartSerialPortServer()
        {
            if (string.IsNullOrWhiteSpace(_serialPortName))
            {
                return;
            }

            try
            {
                _serialPort = new SerialPort();

                _serialPort.PortName = _serialPortName;
                // 115200 baud, 8 data bits, no parity, one stop bit, no handshaking.
                _serialPort.BaudRate = 115200;
                _serialPort.Parity = Parity.None;
                _serialPort.DataBits = 8;
                _serialPort.StopBits = StopBits.One;
                _serialPort.Handshake = Handshake.None;
                _serialPort.DtrEnable = false;
                _serialPort.RtsEnable = false;
                _serialPort.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
                _serialPort.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;

                _serialPort.Open();
                OnSerialPortConnectionChanged();
                _iDeviceCenterManager.OnStatusChanged();
                // Switch to the longer timeouts only after Open succeeds, so a stuck open fails
                // after 2 s.
                _serialPort.ReadTimeout = READSYNC_TIMEOUT;
                _serialPort.WriteTimeout = WRITESYNC_TIMEOUT;

                SendStringToDecoder("\n");
                SetStatus(0);

                // The stored times are re-sent on every connection, so values set while
                // disconnected still reach the decoder.
                SetStartMilliseconds(_startMilliseconds);
                SetFinishMilliseconds(_finishMilliseconds);

                // Discards any partial record from the previous connection so it cannot prefix the
                // first record on this one.
                _message = new List<byte>();

                byte[] buffer = new byte[DATA_BYTE_BUFFER_SIZE];
                int bytesToRead = 0;

                do
                {
                    bytesToRead = _serialPort.BaseStream.Read(buffer, 0, buffer.Length);

                    if (bytesToRead > 0)
                    {
                        SerialDataReceived(buffer, bytesToRead);
                    }
                }
                while ((bytesToRead > 0) && (_isActive));
            }
            catch
            {
            }
            finally
            {
                StopSerialPortServer();
            }
        }

        private void SerialDataReceived(byte[] data, int bytesToRead)
        {
            // The buffer is reused across reads, so only the first bytesToRead bytes are current;
            // later positions hold stale data.
            data = data.Take(bytesToRead).ToArray();

            try
            {
                // Exceptions from record handling are caught here so that one bad record does not
                // end the read loop.
                BuildRaceLightMessage(data);
            }
            catch
            {
            }
        }

        private List<byte> _message = new List<byte>();
        /// <summary>
        /// Records may span reads. For example, reads "AB" then "C\rD" yield the record "ABC\r",
        /// and "D" waits for the next read.
        /// </summary>
        private void BuildRaceLightMessage(byte[] data)
        {
            foreach (byte dataByte in data)
            {
                _message.Add(dataByte);

                if (dataByte == EOR)
                {
                    ParseRaceLightMessage(_message);
                    _message.Clear();
                }
            }
        }

        private void ParseRaceLightMessage(List<byte> byteline)
        {
            // ASCII decoding turns any byte above 0x7F into '?'.
            string stringLine = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);

        }

        /// <summary>
        /// Can be called repeatedly or with no port open. Close and Dispose are in separate try
        /// blocks so a failing Close still disposes. Both notifications are always raised.
        /// </summary>
        private void StopSerialPortServer()
        {
            if (_serialPort != null)
            {
                try
                {
                    _serialPort.Close();
                }
                catch
                {
                }

                try
                {
                    _serialPort.Dispose();
                }
                catch
                {
                }
            }

            _serialPort = null;
            OnSerialPortConnectionChanged();
            _iDeviceCenterManager.OnStatusChanged();
        }

        protected void SetStartMilliseconds(long milliseconds)
        {
            SendStringToDecoder($"SET_START_TO={milliseconds}");
        }

        protected void SetFinishMilliseconds(long milliseconds)
        {
            SendStringToDecoder($"SET_FINISH_TO={milliseconds}");
        }

        protected void SendStringToDecoder(string requestString)
        {
            try
            {
                if (_serialPort == null)
                {
                    return;
                }

                // WriteLine appends the port's NewLine, which is "\n" by default.
                // "SET_START_TO=500" goes out as "SET_START_TO=500\n", and the opening "\n" goes
                // out as two newlines.
                _serialPort.WriteLine(requestString);

            }
            catch (Exception e)
            {
                // The message is stored without raising PropertyChanged; RefreshAll makes
                // observers re-read it.
                _errorMessage = e.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, e.ToString());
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
                else
                {
                    return _serialPort.IsOpen;
                }
            }
        }
        public string SerialPortName
        {
            get { return _serialPortName; }
            set
            {
                // There is no equality check, so assigning the same name also forces a reconnect.
                // Signalling wakes Start's wait, and closing the port ends the current read so the
                // loop reopens with this name.
                _serialPortName = value;
                _waitForConnectionChangeAutoResetEvent.Set();

                StopSerialPortServer();
            }
        }
        public long DelayMilliseconds
        {
            get { return _delayMilliseconds; }
            set
            {
                _delayMilliseconds = value;
            }
        }
        public long StartMilliseconds
        {
            get { return _startMilliseconds; }
            set
            {
                _startMilliseconds = value;

                // When inactive, the value is only stored and is sent on the next connection. When
                // active without an open port, SendStringToDecoder returns without sending.
                if (_isActive)
                {
                    SetStartMilliseconds(value);
                }
            }
        }
        public long FinishMilliseconds
        {
            get { return _finishMilliseconds; }
            set
            {
                _finishMilliseconds = value;

                if (_isActive)
                {
                    SetFinishMilliseconds(value);
                }
            }
        }

        public event EventHandler SerialPortConnectionChanged;
        public void OnSerialPortConnectionChanged()
        {
            // Handlers run on a thread-pool thread, not on the thread that opened or closed the
            // port.
            Task.Run(() =>
            {
                if (SerialPortConnectionChanged != null)
                {
                    SerialPortConnectionChanged(this, EventArgs.Empty);
                }
            });
        }

        // INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Raised synchronously on the caller's thread, which for Start and the read loop is
            // the thread that called Start.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
