/*
 * Drives a drag-race timing decoder over a USB serial line using a text protocol whose lines end
 * in a newline byte. Start runs a reconnect loop: each pass opens the port, clears every cached
 * setting and blocks reading bytes. BuildCalraTiaMessage splits those bytes into lines, and
 * ParseCalraTiaMessage routes each line by its prefix to a parser. The parser either updates
 * cached mode, version, uptime and sensor state or forwards passing, light, race and status events
 * to the decoder manager. A timer pings the decoder and asks for any setting still unknown, so
 * values cleared on reconnect are fetched again. The public Set and Get methods only write command
 * text, and the replies return later through the same read path.
 */
using TorteRex.Decoder.CalraTia.Protocol;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;

namespace TorteRex.Decoder.CalraTia
{
    /// <summary>
    /// Holds two families of per-line flags. Enabled flags mirror the decoder's sensor enablement
    /// and exist only for the staging, sixty-foot, mid and speed-trap lines. Connected flags are
    /// reported per sensor and also cover the start and finish lines.
    /// </summary>
    public class CalraTia : DecoderBase, ICalraTia
    {
        /// <summary>
        /// Timeouts in milliseconds that apply only while the port is being opened; once Open
        /// succeeds they are raised to the 30-second values. Start also uses
        /// CONNECT_READSYNC_TIMEOUT as its wait between connection attempts.
        /// </summary>
        private const int CONNECT_READSYNC_TIMEOUT = 2000;
        private const int CONNECT_WRITESYNC_TIMEOUT = 2000;
        /// <summary>
        /// Timeouts for the connected session. A read that gets nothing for 30 seconds makes the
        /// serial stream throw a timeout, which ends the session. The status timer pings every 15
        /// seconds, so a decoder that answers keeps data arriving inside this window.
        /// </summary>
        private const int READSYNC_TIMEOUT = 30000;
        private const int WRITESYNC_TIMEOUT = 30000;
        private const int MILLISECONDS_TIMEOUT = 10;
        /// <summary>
        /// Interval in milliseconds of the status timer that pings the decoder and requests
        /// settings that are still unknown.
        /// </summary>
        private const int STATUS_CHECK = 15000;
        /// <summary>
        /// Byte value of the ASCII line feed; BuildCalraTiaMessage cuts the incoming stream into
        /// lines at each occurrence.
        /// </summary>
        private const int CalraTiaEOL = 10;

        /// <summary>
        /// Created anew by each Start and disposed by Shutdown. Its Elapsed handler runs on a
        /// thread-pool thread, so its commands go out while the read loop is blocked.
        /// </summary>
        private System.Timers.Timer _statusTimer;
        /// <summary>
        /// Cached decoder settings; null means no reply for that setting has been parsed since the
        /// last connection. A null value makes the status timer request the setting again, and
        /// _startDelay follows the same rule though it is a string.
        /// </summary>
        private int? _mode;
        private int? _controlMode;
        private int? _debugMode;
        private int? _boardOnlyMode;
        private int? _startMode;
        private string _startDelay;
        private int? _raceTimeout;
        /// <summary>
        /// Version strings filled from the slash-separated version reply. The timer asks for the
        /// version again while any of these, or the base FirmwareVersion, is blank.
        /// </summary>
        private string _hardwareVersionNumber;
        private string _cellularModemVersionNumber;
        private string _monitorFirmwareVersionNumber;
        private int? _uptime;

        /// <summary>
        /// Enabled flags taken from the decoder's SENSORSENABLED reply. Changing them here alone
        /// does not reach the decoder; SetSensorsEnabled sends them.
        /// </summary>
        private bool _isLeftLaneStagingLineEnabled = false;
        private bool _isLeftLaneSixtyFootLineEnabled = false;
        private bool _isLeftLaneMidLineEnabled = false;
        private bool _isLeftLaneSpeedTrapLineEnabled = false;
        private bool _isRightLaneStagingLineEnabled = false;
        private bool _isRightLaneSixtyFootLineEnabled = false;
        private bool _isRightLaneMidLineEnabled = false;
        private bool _isRightLaneSpeedTrapLineEnabled = false;

        /// <summary>
        /// Left-lane connected flags. They are set from passing lines whose hot time is 00000 or
        /// 00001, start false, and are cleared again on every connection.
        /// </summary>
        private bool _isLeftLaneStagingLineConnected = false;
        private bool _isLeftLaneStartLineConnected = false;
        private bool _isLeftLaneSixtyFootLineConnected = false;
        private bool _isLeftLaneMidLineConnected = false;
        private bool _isLeftLaneSpeedTrapLineConnected = false;
        private bool _isLeftLaneFinishLineConnected = false;

        private bool _isRightLaneStagingLineConnected = false;
        private bool _isRightLaneStartLineConnected = false;
        private bool _isRightLaneSixtyFootLineConnected = false;
        private bool _isRightLaneMidLineConnected = false;
        private bool _isRightLaneSpeedTrapLineConnected = false;
        private bool _isRightLaneFinishLineConnected = false;

        /// <summary>
        /// Read-only; these values change only when a matching reply is parsed or a connection
        /// clears them.
        /// </summary>
        public int? Mode { get { return _mode; } }
        public int? ControlMode { get { return _controlMode; } }
        public int? DebugMode { get { return _debugMode; } }
        public int? BoardOnlyMode { get { return _boardOnlyMode; } }
        public int? StartMode { get { return _startMode; } }
        public string StartDelay { get { return _startDelay; } }
        public int? RaceTimeout { get { return _raceTimeout; } }
        /// <summary>
        /// The version and uptime setters notify and inform the decoder manager only when the value
        /// actually changes, so repeated identical replies raise no events.
        /// </summary>
        public string HardwareVersionNumber
        {
            get { return _hardwareVersionNumber; }
            set
            {
                if (_hardwareVersionNumber != value)
                {
                    _hardwareVersionNumber = value;
                    NotifyPropertyChanged("HardwareVersionNumber");
                    _decoderManager.OnDecoderSettingChanged(this);
                }
            }
        }
        public string CellularModemVersionNumber
        {
            get { return _cellularModemVersionNumber; }
            set
            {
                if (_cellularModemVersionNumber != value)
                {
                    _cellularModemVersionNumber = value;
                    NotifyPropertyChanged("CellularModemVersionNumber");
                    _decoderManager.OnDecoderSettingChanged(this);
                }
            }
        }
        public string MonitorFirmwareVersionNumber
        {
            get { return _monitorFirmwareVersionNumber; }
            set
            {
                if (_monitorFirmwareVersionNumber != value)
                {
                    _monitorFirmwareVersionNumber = value;
                    NotifyPropertyChanged("MonitorFirmwareVersionNumber");
                    _decoderManager.OnDecoderSettingChanged(this);
                }
            }
        }
        public int? Uptime
        {
            get { return _uptime; }
            set
            {
                if (_uptime != value)
                {
                    _uptime = value;
                    NotifyPropertyChanged("Uptime");
                    _decoderManager.OnDecoderSettingChanged(this);
                }
            }
        }
        /// <summary>
        /// Setting an enabled flag raises a property change and pushes the full line status
        /// snapshot through SendStatusChange. The setter sends nothing to the decoder.
        /// </summary>
        public bool IsLeftLaneStagingLineEnabled
        {
            get { return _isLeftLaneStagingLineEnabled; }
            set
            {
                if (_isLeftLaneStagingLineEnabled != value)
                {
                    _isLeftLaneStagingLineEnabled = value;
                    NotifyPropertyChanged("IsLeftLaneStagingLineEnabled");
                    SendStatusChange();
                }
            }
        }
        public bool IsLeftLaneSixtyFootLineEnabled
        {
            get { return _isLeftLaneSixtyFootLineEnabled; }
            set
            {
                if (_isLeftLaneSixtyFootLineEnabled != value)
                {
                    _isLeftLaneSixtyFootLineEnabled = value;
                    NotifyPropertyChanged("IsLeftLaneSixtyFootLineEnabled");
                    SendStatusChange();
                }
            }
        }
        public bool IsLeftLaneMidLineEnabled
        {
            get { return _isLeftLaneMidLineEnabled; }
            set
            {
                if (_isLeftLaneMidLineEnabled != value)
                {
                    _isLeftLaneMidLineEnabled = value;
                    NotifyPropertyChanged("IsLeftLaneMidLineEnabled");
                    SendStatusChange();
                }
            }
        }
        public bool IsLeftLaneSpeedTrapLineEnabled
        {
            get { return _isLeftLaneSpeedTrapLineEnabled; }
            set
            {
                if (_isLeftLaneSpeedTrapLineEnabled != value)
                {
                    _isLeftLaneSpeedTrapLineEnabled = value;
                    NotifyPropertyChanged("IsLeftLaneSpeedTrapLineEnabled");
                    SendStatusChange();
                }
            }
        }
        public bool IsRightLaneStagingLineEnabled
        {
            get { return _isRightLaneStagingLineEnabled; }
            set
            {
                if (_isRightLaneStagingLineEnabled != value)
                {
                    _isRightLaneStagingLineEnabled = value;
                    NotifyPropertyChanged("IsRightLaneStagingLineEnabled");
                    SendStatusChange();
                }
            }
        }
        public bool IsRightLaneSixtyFootLineEnabled
        {
            get { return _isRightLaneSixtyFootLineEnabled; }
            set
            {
                if (_isRightLaneSixtyFootLineEnabled != value)
                {
                    _isRightLaneSixtyFootLineEnabled = value;
                    NotifyPropertyChanged("IsRightLaneSixtyFootLineEnabled");
                    SendStatusChange();
                }
            }
        }
        public bool IsRightLaneMidLineEnabled
        {
            get { return _isRightLaneMidLineEnabled; }
            set
            {
                if (_isRightLaneMidLineEnabled != value)
                {
                    _isRightLaneMidLineEnabled = value;
                    NotifyPropertyChanged("IsRightLaneMidLineEnabled");
                    SendStatusChange();
                }
            }
        }
        public bool IsRightLaneSpeedTrapLineEnabled
        {
            get { return _isRightLaneSpeedTrapLineEnabled; }
            set
            {
                if (_isRightLaneSpeedTrapLineEnabled != value)
                {
                    _isRightLaneSpeedTrapLineEnabled = value;
                    NotifyPropertyChanged("IsRightLaneSpeedTrapLineEnabled");
                    SendStatusChange();
                }
            }
        }

        /// <summary>
        /// Connected setters raise only a property change. The passing-record parser calls
        /// SendStatusChange once after updating a flag, so the snapshot goes out once per status
        /// line.
        /// </summary>
        public bool IsLeftLaneStagingLineConnected
        {
            get { return _isLeftLaneStagingLineConnected; }
            set
            {
                if (_isLeftLaneStagingLineConnected != value)
                {
                    _isLeftLaneStagingLineConnected = value;
                    NotifyPropertyChanged("IsLeftLaneStagingLineConnected");
                }
            }
        }
        public bool IsLeftLaneStartLineConnected
        {
            get { return _isLeftLaneStartLineConnected; }
            set
            {
                if (_isLeftLaneStartLineConnected != value)
                {
                    _isLeftLaneStartLineConnected = value;
                    NotifyPropertyChanged("IsLeftLaneStartLineConnected");
                }
            }
        }
        public bool IsLeftLaneSixtyFootLineConnected
        {
            get { return _isLeftLaneSixtyFootLineConnected; }
            set
            {
                if (_isLeftLaneSixtyFootLineConnected != value)
                {
                    _isLeftLaneSixtyFootLineConnected = value;
                    NotifyPropertyChanged("IsLeftLaneSixtyFootLineConnected");
                }
            }
        }
        public bool IsLeftLaneMidLineConnected
        {
            get { return _isLeftLaneMidLineConnected; }
            set
            {
                if (_isLeftLaneMidLineConnected != value)
                {
                    _isLeftLaneMidLineConnected = value;
                    NotifyPropertyChanged("IsLeftLaneMidLineConnected");
                }
            }
        }
        public bool IsLeftLaneSpeedTrapLineConnected
        {
            get { return _isLeftLaneSpeedTrapLineConnected; }
            set
            {
                if (_isLeftLaneSpeedTrapLineConnected != value)
                {
                    _isLeftLaneSpeedTrapLineConnected = value;
                    NotifyPropertyChanged("IsLeftLaneSpeedTrapLineConnected");
                }
            }
        }
        public bool IsLeftLaneFinishLineConnected
        {
            get { return _isLeftLaneFinishLineConnected; }
            set
            {
                if (_isLeftLaneFinishLineConnected != value)
                {
                    _isLeftLaneFinishLineConnected = value;
                    NotifyPropertyChanged("IsLeftLaneFinishLineConnected");
                }
            }
        }

        public bool IsRightLaneStagingLineConnected
        {
            get { return _isRightLaneStagingLineConnected; }
            set
            {
                if (_isRightLaneStagingLineConnected != value)
                {
                    _isRightLaneStagingLineConnected = value;
                    NotifyPropertyChanged("IsRightLaneStagingLineConnected");
                }
            }
        }
        public bool IsRightLaneStartLineConnected
        {
            get { return _isRightLaneStartLineConnected; }
            set
            {
                if (_isRightLaneStartLineConnected != value)
                {
                    _isRightLaneStartLineConnected = value;
                    NotifyPropertyChanged("IsRightLaneStartLineConnected");
                }
            }
        }
        public bool IsRightLaneSixtyFootLineConnected
        {
            get { return _isRightLaneSixtyFootLineConnected; }
            set
            {
                if (_isRightLaneSixtyFootLineConnected != value)
                {
                    _isRightLaneSixtyFootLineConnected = value;
                    NotifyPropertyChanged("IsRightLaneSixtyFootLineConnected");
                }
            }
        }
        public bool IsRightLaneMidLineConnected
        {
            get { return _isRightLaneMidLineConnected; }
            set
            {
                if (_isRightLaneMidLineConnected != value)
                {
                    _isRightLaneMidLineConnected = value;
                    NotifyPropertyChanged("IsRightLaneMidLineConnected");
                }
            }
        }
        public bool IsRightLaneSpeedTrapLineConnected
        {
            get { return _isRightLaneSpeedTrapLineConnected; }
            set
            {
                if (_isRightLaneSpeedTrapLineConnected != value)
                {
                    _isRightLaneSpeedTrapLineConnected = value;
                    NotifyPropertyChanged("IsRightLaneSpeedTrapLineConnected");
                }
            }
        }
        public bool IsRightLaneFinishLineConnected
        {
            get { return _isRightLaneFinishLineConnected; }
            set
            {
                if (_isRightLaneFinishLineConnected != value)
                {
                    _isRightLaneFinishLineConnected = value;
                    NotifyPropertyChanged("IsRightLaneFinishLineConnected");
                }
            }
        }

        /// <summary>
        /// Bytes of the line being assembled; it carries a partial line from one read to the next
        /// and is replaced after each complete line is parsed. Every parser decodes this field
        /// rather than its argument, so the text they see still ends with the newline byte.
        /// </summary>
        List<byte> _message = new List<byte>();

        /// <summary>
        /// Sets the decoder up as software-read and USB-serial only, with no stored-record
        /// retrieval and no configurable numbering. UTC adjustment is marked complete at
        /// construction.
        /// </summary>
        public CalraTia(IBluetoothLEAbility iBluetoothLEAbility)
            : base(iBluetoothLEAbility)
        {
            //Setup Decoder Interface
            _type = DecoderType.CalraTia;
            _decoderReaderType = DecoderReaderType.Software;
            _isUTCAdjustmentCompleted = true;
            _decoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(0);

            _isConnectionSettingsAvailable = true;
            // USB serial is the only connection offered; advanced serial options, Ethernet,
            // Bluetooth and USB direct are all switched off.
            _isUSBSerialAvailable = true;
            _isUSBSerialAdvancedOptionsAvailable = false;
            _isEthernetAvailable = false;
            _isBluetoothSmartAvailable = false;
            _isUSBDirectAvailable = false;

            _isRetrievalByPassingNumberRangeAvailable = false;
            _isRetrievalByDateTimeRangeAvailable = false;
            _isTimelineNumberingConfigurable = false;
        }

        /// <summary>
        /// Blocks the caller for as long as _isActive stays true. Each pass tries one serial
        /// session, which itself blocks until the port stops delivering data, then waits before the
        /// next attempt.
        /// </summary>
        public void Start()
        {
            _isStarted = true;

            // Disposes any timer left from an earlier Start so two timers never ping the decoder
            // at once.
            if (_statusTimer != null)
            {
                _statusTimer.Stop();
                _statusTimer.Dispose();
            }
            _statusTimer = new System.Timers.Timer();
            _statusTimer.Elapsed += new ElapsedEventHandler(_statusTimer_Elapsed);
            _statusTimer.Interval = STATUS_CHECK;
            _statusTimer.Start();

            while (_isActive)
            {
                // A new event for each attempt; Shutdown signals whichever event is current to cut
                // the wait short.
                _retryConnectionEvent = new AutoResetEvent(false);

                try
                {
                    // Only the serial USB connection type is handled; with any other type the loop
                    // just waits and retries.
                    if (_connectionType == DecoderConnectionType.SerialUSB)
                    {
                        StartSerialUSB();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from a session, such as a port that will not open or a read
                    // timeout, are reported here. The loop then tries again after the wait.
                    _decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
                }

                // Waits up to 2000 ms before reconnecting, or less if Shutdown sets the event.
                _retryConnectionEvent.WaitOne(CONNECT_READSYNC_TIMEOUT);
            }
        }
        /// <summary>
        /// Sets the adjustment straight to zero, whereas the constructor and RequestTime take it
        /// from TimeHelper with an argument of 0.
        /// </summary>
        public void ResetUTCAdjustment()
        {
            _decoderMicrosecondsUTCAdjustment = 0;
            _isUTCAdjustmentCompleted = true;
        }
        public void RequestTime()
        {
            // Assigns through the DecoderMicrosecondsUTCAdjustment property rather than the field,
            // then sends a time record with value 0 and empty text.
            DecoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(0);
            SendTimeDecoderRecord(0, string.Empty);
        }
        public void ResetCalibration(long? frequency)
        {
            //Do Nothing Protocol Does not Provide for Calibration
        }
        /// <summary>
        /// Order matters. Clearing _isActive first stops both the read loop and the Start loop from
        /// continuing, and closing the port interrupts the session in StartSerialUSB. Setting the
        /// event then wakes the retry wait so Start can return.
        /// </summary>
        public void Shutdown()
        {
            _isActive = false;
            if (_statusTimer != null)
            {
                _statusTimer.Stop();
                _statusTimer.Dispose();
                _statusTimer = null;
            }
            CloseUSBSerialConnection();
            _retryConnectionEvent.Set();
        }
        public void LoadSettingsXML(string settingsXML)
        {
            //do nothing; no settings xml to load
        }
        public string GetSettingsXML()
        {
            return null;
        }
        public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
        {
            //do nothing; decoder does not store passing records
        }
        public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
        {
            //do nothing; decoder does not store passing records
        }
        /// <summary>
        /// These commands only write text; the cached values change only when a reply is parsed.
        /// Example: after SetMode(2) sends "SETMODE=2", Mode keeps its old value until a line
        /// starting "MODE:" arrives, for instance in answer to GetMode.
        /// </summary>
        public void SetMode(int mode)
        {
            SendStringToDecoder(string.Format("SETMODE={0}", mode));
        }
        public void GetMode()
        {
            SendStringToDecoder("GETMODE");
        }
        public void SetControlMode(int controlMode)
        {
            SendStringToDecoder(string.Format("SETCONTROLMODE={0}", controlMode));
        }
        public void GetControlMode()
        {
            SendStringToDecoder("GETCONTROLMODE");
        }
        public void SetDebugMode(int debugMode)
        {
            SendStringToDecoder(string.Format("SETDEBUGMODE={0}", debugMode));
        }
        public void GetDebugMode()
        {
            SendStringToDecoder("GETDEBUGMODE");
        }
        public void SetBoardOnlyMode(int boardOnlyMode)
        {
            SendStringToDecoder(string.Format("SETBOARDONLYMODE={0}", boardOnlyMode));
        }
        public void GetBoardOnlyMode()
        {
            SendStringToDecoder("GETBOARDONLYMODE");
        }
        public void SetStartMode(int startMode)
        {
            SendStringToDecoder(string.Format("SETSTARTMODE={0}", startMode));
        }
        public void GetStartMode()
        {
            SendStringToDecoder("GETSTARTMODE");
        }
        /// <summary>
        /// The start delay is sent and cached as text, with no number format checked.
        /// </summary>
        public void SetStartDelay(string startDelay)
        {
            SendStringToDecoder(string.Format("SETSTARTDELAY={0}", startDelay));
        }
        public void GetStartDelay()
        {
            SendStringToDecoder("GETSTARTDELAY");
        }
        public void SetRaceTimeout(int raceTimeout)
        {
            SendStringToDecoder(string.Format("SETRACETIMEOUT={0}", raceTimeout));
        }
        public void GetRaceTimeout()
        {
            SendStringToDecoder("GETRACETIMEOUT");
        }
        /// <summary>
        /// Lane names are sent exactly as given, with no length or character check.
        /// </summary>
        public void SetLeftName(string leftName)
        {
            SendStringToDecoder(string.Format("LNAME={0}", leftName));
        }
        public void SetRightName(string rightName)
        {
            SendStringToDecoder(string.Format("RNAME={0}", rightName));
        }
        public void GetSensorStatuses()
        {
            SendStringToDecoder("GETSENSORSTATUSES");
        }
        /// <summary>
        /// Packs the eight flags into eight '1'/'0' characters, in the same order
        /// ParseCalraTiaSensorsEnabled reads them. Example: with only left staging and right speed
        /// trap enabled, the command is "SETSENSORSENABLED=10000001".
        /// </summary>
        public void SetSensorsEnabled(bool isLeftLaneStagingLineEnabled, bool isLeftLaneSixtyFootLineEnabled, bool isLeftLaneMidLineEnabled, bool isLeftLaneSpeedTrapLineEnabled, bool isRightLaneStagingLineEnabled, bool isRightLaneSixtyFootLineEnabled, bool isRightLaneMidLineEnabled, bool isRightLaneSpeedTrapLineEnabled)
        {
            string sensorsEnabled = string.Empty;
            sensorsEnabled += isLeftLaneStagingLineEnabled ? "1" : "0";
            sensorsEnabled += isLeftLaneSixtyFootLineEnabled ? "1" : "0";
            sensorsEnabled += isLeftLaneMidLineEnabled ? "1" : "0";
            sensorsEnabled += isLeftLaneSpeedTrapLineEnabled ? "1" : "0";
            sensorsEnabled += isRightLaneStagingLineEnabled ? "1" : "0";
            sensorsEnabled += isRightLaneSixtyFootLineEnabled ? "1" : "0";
            sensorsEnabled += isRightLaneMidLineEnabled ? "1" : "0";
            sensorsEnabled += isRightLaneSpeedTrapLineEnabled ? "1" : "0";

            SendStringToDecoder(string.Format("SETSENSORSENABLED={0}", sensorsEnabled));
        }
        public void GetSensorsEnabled()
        {
            SendStringToDecoder("GETSENSORSENABLED");
        }
        public void Reboot()
        {
            SendStringToDecoder("REBOOT");
        }
        public void RaceStart()
        {
            //send clear left
            SendLightInfoDecoderRecord(LightType.LaneLED, 1, 0, string.Empty);
            //send clear right
            SendLightInfoDecoderRecord(LightType.LaneLED, 2, 0, string.Empty);

            // The RACESTART command goes out after both lane LED records are cleared. The
            // decoder's "RACESTART:" reply is checked in ParseCalraTiaRaceStart against the cached
            // start mode.
            SendStringToDecoder("RACESTART");
        }
        public void RaceReset()
        {
            SendStringToDecoder("RACERESET");
        }
        public void Ping()
        {
            SendStringToDecoder("PING");
        }
        public void GetVersion()
        {
            SendStringToDecoder("VERSION");
        }
        public void GetUptime()
        {
            SendStringToDecoder("UPTIME");
        }
        public void Test(int testNumber)
        {
            SendStringToDecoder(string.Format("TEST={0}", testNumber));
        }
        //Private Functions
        private void StartSerialUSB()
        {
            // With no port name configured, the session ends at once and Start retries after its
            // wait.
            if (_portName == null) { return; }

            _serialPort = new SerialPort();

            //reset the settings
            _mode = null;
            // The fields are written directly rather than through properties, so no per-field
            // notification or snapshot fires. Nulling them makes the next status check request
            // every setting from the newly connected decoder.
            _controlMode = null;
            _debugMode = null;
            _boardOnlyMode = null;
            _startMode = null;
            _startDelay = null;
            _raceTimeout = null;
            _hardwareVersionNumber = null;
            _firmwareVersion = null;
            _cellularModemVersionNumber = null;
            _monitorFirmwareVersionNumber = null;
            _isLeftLaneStagingLineEnabled = false;
            _isLeftLaneSixtyFootLineEnabled = false;
            _isLeftLaneMidLineEnabled = false;
            _isLeftLaneSpeedTrapLineEnabled = false;
            _isRightLaneStagingLineEnabled = false;
            _isRightLaneSixtyFootLineEnabled = false;
            _isRightLaneMidLineEnabled = false;
            _isRightLaneSpeedTrapLineEnabled = false;

            _isLeftLaneStagingLineConnected = false;
            _isLeftLaneStartLineConnected = false;
            _isLeftLaneSixtyFootLineConnected = false;
            _isLeftLaneMidLineConnected = false;
            _isLeftLaneSpeedTrapLineConnected = false;
            _isLeftLaneFinishLineConnected = false;
            _isRightLaneStagingLineConnected = false;
            _isRightLaneStartLineConnected = false;
            _isRightLaneSixtyFootLineConnected = false;
            _isRightLaneMidLineConnected = false;
            _isRightLaneSpeedTrapLineConnected = false;
            _isRightLaneFinishLineConnected = false;

            // One notice tells observers about the cleared values before the port is opened.
            _decoderManager.OnDecoderSettingChanged(this);

            _serialPort.PortName = _portName;
            // Fixed framing: 115200 baud, 8 data bits, no parity, one stop bit and no flow
            // control, with DTR and RTS held low.
            _serialPort.BaudRate = 115200;
            _serialPort.Parity = Parity.None;
            _serialPort.DataBits = 8;
            _serialPort.StopBits = StopBits.One;
            _serialPort.Handshake = Handshake.None;
            _serialPort.DtrEnable = false;
            _serialPort.RtsEnable = false;
            _serialPort.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
            _serialPort.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;

            // Starts each session with an empty line buffer, so a partial line from an earlier
            // session is never joined to the first reply.
            _message = new List<byte>();

            try
            {
                _serialPort.Open();

                // Once the port is open, the session switches to the 30-second timeouts.
                _serialPort.ReadTimeout = READSYNC_TIMEOUT;
                _serialPort.WriteTimeout = WRITESYNC_TIMEOUT;

                SendStringToDecoder("\n");

                // Runs the status check at once instead of waiting 15 seconds. The ping and the
                // requests for every cleared setting therefore go out as soon as the port opens.
                _statusTimer_Elapsed(this, null);

                _message = new List<byte>();
                // Each read returns whatever has arrived, up to 8192 bytes. A line may therefore
                // be split across reads, or several lines may arrive in one.
                byte[] data = new byte[8192];
                int bytesToRead = 0;
                do
                {
                    // Read blocks until data arrives or the read timeout fires. A return of 0, or
                    // _isActive turning false, ends the loop.
                    bytesToRead = _serialPort.BaseStream.Read(data, 0, data.Length);
                    if (bytesToRead > 0)
                    {
                        SerialDataReceived(data, bytesToRead);
                    }
                } while (bytesToRead > 0 && _isActive);
            }
            finally
            {
                // Runs on every exit, normal or by exception. The port is closed and the status
                // set to ConnectionFailed before Start decides whether to retry.
                CloseUSBSerialConnection();
                ChangeStatus(DecoderStatus.ConnectionFailed);
            }
        }
        private void SerialDataReceived(byte[] data, int bytesToRead)
        {
            // Keeps only the bytes actually read, because the shared 8192-byte buffer still holds
            // older data past bytesToRead.
            data = data.Take(bytesToRead).ToArray();

            try
            {
                // ParseCalraTiaMessage catches its own errors, so this catch sees only failures
                // outside parsing. It marks the connection failed but does not stop the read loop.
                BuildCalraTiaMessage(data);
            }
            catch
            {
                ChangeStatus(DecoderStatus.ConnectionFailed);
            }
        }
        private void BuildCalraTiaMessage(byte[] data)
        {
            // Example: a read of "MOD" keeps three bytes. A next read of "E:1\nPONG\n" completes
            // "MODE:1\n" for parsing, then "PONG\n", and leaves the buffer empty.
            foreach (byte currByte in data)
            {
                _message.Add(currByte);
                if (currByte == CalraTiaEOL)
                {
                    // ParseCalraTiaMessage reads the _message field itself, so the field must still
                    // hold this line when it is called, and it is replaced only afterwards.
                    ParseCalraTiaMessage(_message);
                    _message = new List<byte>();
                }
            }
        }
        private void ParseCalraTiaMessage(List<byte> byteline)
        {
            // Decoded before the try, so the raw line, newline included, is available for the Pong
            // status record and for the error text in the catch.
            string asciiMessage = System.Text.Encoding.ASCII.GetString(_message.ToArray());

            try
            {
                // A line passed from BuildCalraTiaMessage always ends in the newline, so this check
                // only guards other callers.
                if (!ValidateCalraTiaMessageEOL(byteline))
                {
                    return;
                }

                // Builds a copy without any newline bytes; the _message field itself is left
                // untouched.
                byteline = RemoveCalraTiaMessageEOL(byteline);

                // Record kinds with no case here, such as Starting, Ready, Rebooting and
                // RaceReset, fall to default and are ignored just like Error.
                switch (ParseCalraTiaTypeOfRecord(byteline))
                {
                    case CalraTiaTypeOfRecord.PassingRecord:
                        ParseCalraTiaPassingRecordandSendDecoderRecord(byteline);
                        break;
                    case CalraTiaTypeOfRecord.Mode:
                        ParseCalraTiaMode(byteline);
                        break;
                    case CalraTiaTypeOfRecord.ControlMode:
                        ParseCalraTiaControlMode(byteline);
                        break;
                    case CalraTiaTypeOfRecord.DebugMode:
                        ParseCalraTiaDebugMode(byteline);
                        break;
                    case CalraTiaTypeOfRecord.BoardOnlyMode:
                        ParseCalraTiaBoardOnlyMode(byteline);
                        break;
                    case CalraTiaTypeOfRecord.StartMode:
                        ParseCalraTiaStartMode(byteline);
                        break;
                    case CalraTiaTypeOfRecord.StartDelay:
                        ParseCalraTiaStartDelay(byteline);
                        break;
                    case CalraTiaTypeOfRecord.RaceTimeout:
                        ParseCalraTiaRaceTimeout(byteline);
                        break;
                    case CalraTiaTypeOfRecord.RaceStart:
                        ParseCalraTiaRaceStart(byteline);
                        break;
                    case CalraTiaTypeOfRecord.RaceFinished:
                        ParseCalraTiaRaceFinished(byteline);
                        break;
                    case CalraTiaTypeOfRecord.Pong:
                        //pong
                        SendStatusDecoderRecord(TimeHelper.MicrosecondsUTCNow, 0, asciiMessage);
                        break;
                    case CalraTiaTypeOfRecord.Version:
                        ParseCalraTiaVersion(byteline);
                        break;
                    case CalraTiaTypeOfRecord.GetUptime:
                        ParseCalraTiaUptime(byteline);
                        break;
                    case CalraTiaTypeOfRecord.SensorsEnabled:
                        ParseCalraTiaSensorsEnabled(byteline);
                        break;
                    case CalraTiaTypeOfRecord.Error:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                // Any parse failure ends up here, such as non-numeric digits given to Parse or a
                // field too short for Substring. Cached values already written stay as they are,
                // and the read loop goes on.
                _decoderManager.OnErrorOccurred("ParseCalraTiaMessage Error", "TorteRex Drag Race Decoder parsing error for record: " + asciiMessage + Environment.NewLine + e.ToString());
            }
        }
        /// <summary>
        /// An empty list fails, and so does a list whose last byte is not the newline.
        /// </summary>
        private bool ValidateCalraTiaMessageEOL(List<byte> byteline)
        {
            if (byteline.Count < 1)
            {
                return false;
            }

            if (byteline.Last() != CalraTiaEOL)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Removes every newline byte, not only a trailing one, and returns a new list. Lines from
        /// BuildCalraTiaMessage hold just the one at the end.
        /// </summary>
        private List<byte> RemoveCalraTiaMessageEOL(List<byte> byteline)
        {
            List<byte> bytes = new List<byte>();

            foreach (byte currByte in byteline.ToList())
            {
                if (currByte != CalraTiaEOL)
                {
                    bytes.Add(currByte);
                }
            }

            return bytes;
        }
        /// <summary>
        /// Tests prefixes in this order against the text of _message, and the first match wins. A
        /// line beginning with "1" is always a passing record, and a line matching no prefix is
        /// Error. Example: "STARTMODE:2\n" matches none of the earlier prefixes and returns
        /// StartMode.
        /// </summary>
        private CalraTiaTypeOfRecord ParseCalraTiaTypeOfRecord(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());

            if (message.StartsWith("1"))
            {
                return CalraTiaTypeOfRecord.PassingRecord;
            }
            else if (message.StartsWith("STARTING"))
            {
                return CalraTiaTypeOfRecord.Starting;
            }
            else if (message.StartsWith("READY"))
            {
                return CalraTiaTypeOfRecord.Ready;
            }
            else if (message.StartsWith("REBOOTING"))
            {
                return CalraTiaTypeOfRecord.Rebooting;
            }
            else if (message.StartsWith("MODE:"))
            {
                return CalraTiaTypeOfRecord.Mode;
            }
            else if (message.StartsWith("CONTROLMODE:"))
            {
                return CalraTiaTypeOfRecord.ControlMode;
            }
            else if (message.StartsWith("DEBUGMODE:"))
            {
                return CalraTiaTypeOfRecord.DebugMode;
            }
            else if (message.StartsWith("BOARDONLYMODE:"))
            {
                return CalraTiaTypeOfRecord.BoardOnlyMode;
            }
            else if (message.StartsWith("STARTMODE:"))
            {
                return CalraTiaTypeOfRecord.StartMode;
            }
            else if (message.StartsWith("STARTDELAY:"))
            {
                return CalraTiaTypeOfRecord.StartDelay;
            }
            else if (message.StartsWith("RACETIMEOUT:"))
            {
                return CalraTiaTypeOfRecord.RaceTimeout;
            }
            else if (message.StartsWith("RACESTART"))
            {
                return CalraTiaTypeOfRecord.RaceStart;
            }
            else if (message.StartsWith("RACEFINISHED"))
            {
                return CalraTiaTypeOfRecord.RaceFinished;
            }
            else if (message.StartsWith("RACERESET"))
            {
                return CalraTiaTypeOfRecord.RaceReset;
            }
            else if (message.StartsWith("PONG"))
            {
                return CalraTiaTypeOfRecord.Pong;
            }
            else if (message.StartsWith("H:"))
            {
                return CalraTiaTypeOfRecord.Version;
            }
            else if (message.StartsWith("UPTIME:"))
            {
                return CalraTiaTypeOfRecord.GetUptime;
            }
            else if (message.StartsWith("SENSORSENABLED:"))
            {
                return CalraTiaTypeOfRecord.SensorsEnabled;
            }

            return CalraTiaTypeOfRecord.Error;
        }
        /// <summary>
        /// A passing line is "1", a lane digit, a sensor digit and five time digits. Example:
        /// "11412345\n" gives lane 1, sensor 4 and a hot time of 12345 × 1000 = 12345000. Time
        /// values 00000 and 00001 are not passings; they report a sensor as disconnected or
        /// connected.
        /// </summary>
        private void ParseCalraTiaPassingRecordandSendDecoderRecord(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());

            // Needs at least nine characters: eight for the fields plus the newline, which is
            // still in the text because it comes from _message.
            if (message.Length < 9)
            {
                return;
            }

            int laneNumber = Int32.Parse(message.Substring(1, 1));
            int sensorNumber = Int32.Parse(message.Substring(2, 1));
            long hotTimeMicroseconds = Int64.Parse(message.Substring(3, 5)) * 1000;

            //send sensor status changes
            if (hotTimeMicroseconds == 0)
            {
                // A hot time of 00000 marks the sensor's line as disconnected. Sensors 1 to 6 map
                // to staging, start, sixty-foot, mid, speed trap and finish, with lane 1 left and
                // lane 2 right. Any other lane or sensor value changes no flag.
                switch (sensorNumber)
                {
                    case 1:
                        if (laneNumber == 1)
                        {
                            IsLeftLaneStagingLineConnected = false;
                        }
                        if (laneNumber == 2)
                        {
                            IsRightLaneStagingLineConnected = false;
                        }
                        break;
                    case 2:
                        if (laneNumber == 1)
                        {
                            IsLeftLaneStartLineConnected = false;
                        }
                        if (laneNumber == 2)
                        {
                            IsRightLaneStartLineConnected = false;
                        }
                        break;
                    case 3:
                        if (laneNumber == 1)
                        {
                            IsLeftLaneSixtyFootLineConnected = false;
                        }
                        if (laneNumber == 2)
                        {
                            IsRightLaneSixtyFootLineConnected = false;
                        }
                        break;
                    case 4:
                        if (laneNumber == 1)
                        {
                            IsLeftLaneMidLineConnected = false;
                        }
                        if (laneNumber == 2)
                        {
                            IsRightLaneMidLineConnected = false;
                        }
                        break;
                    case 5:
                        if (laneNumber == 1)
                        {
                            IsLeftLaneSpeedTrapLineConnected = false;
                        }
                        if (laneNumber == 2)
                        {
                            IsRightLaneSpeedTrapLineConnected = false;
                        }
                        break;
                    case 6:
                        if (laneNumber == 1)
                        {
                            IsLeftLaneFinishLineConnected = false;
                        }
                        if (laneNumber == 2)
                        {
                            IsRightLaneFinishLineConnected = false;
                        }
                        break;
                }
                //report over uart
                SendStatusChange();

                return;
            }

            // A hot time of 00001 scales to exactly 1000 and marks the same line as connected,
            // using the same sensor and lane mapping.
            if (hotTimeMicroseconds == 1000)
            {
                switch (sensorNumber)
                {
                    case 1:
                        if (laneNumber == 1)
                        {
                            IsLeftLaneStagingLineConnected = true;
                        }
                        if (laneNumber == 2)
                        {
                            IsRightLaneStagingLineConnected = true;
                        }
                        break;
                    case 2:
                        if (laneNumber == 1)
                        {
                            IsLeftLaneStartLineConnected = true;
                        }
                        if (laneNumber == 2)
                        {
                            IsRightLaneStartLineConnected = true;
                        }
                        break;
                    case 3:
                        if (laneNumber == 1)
                        {
                            IsLeftLaneSixtyFootLineConnected = true;
                        }
                        if (laneNumber == 2)
                        {
                            IsRightLaneSixtyFootLineConnected = true;
                        }
                        break;
                    case 4:
                        if (laneNumber == 1)
                        {
                            IsLeftLaneMidLineConnected = true;
                        }
                        if (laneNumber == 2)
                        {
                            IsRightLaneMidLineConnected = true;
                        }
                        break;
                    case 5:
                        if (laneNumber == 1)
                        {
                            IsLeftLaneSpeedTrapLineConnected = true;
                        }
                        if (laneNumber == 2)
                        {
                            IsRightLaneSpeedTrapLineConnected = true;
                        }
                        break;
                    case 6:
                        if (laneNumber == 1)
                        {
                            IsLeftLaneFinishLineConnected = true;
                        }
                        if (laneNumber == 2)
                        {
                            IsRightLaneFinishLineConnected = true;
                        }
                        break;
                }
                //report over uart
                SendStatusChange();

                return;
            }

            //if not a status change, create a passing record
            bool isStagingLine = false;
            bool isStartLine = false;
            bool isSixtyFootLine = false;
            bool isMidLine = false;
            bool isFinishLine = false;

            long? speedTrapOrderNumberBefore = null;
            long? speedTrapOrderNumberAfter = null;
            decimal? speedTrapBeforeLengthMeters = null;

            // Sensor 0 sends a system LED light record and, because nothing after the switch
            // checks the sensor, also a passing record with no line flag. Sensor 5 gets speed-trap
            // order 1 after it. Sensor 6 is the finish line with speed-trap order 1 before it and
            // the base _speedTrapBeforeLengthMeters as that length. Sensor numbers above 6 also
            // produce a passing record with no flags.
            switch (sensorNumber)
            {
                //reserved for a system or other status beep or light state
                case 0:
                    SendLightInfoDecoderRecord(LightType.SystemLED, laneNumber, hotTimeMicroseconds, message);
                    break;
                case 1:
                    isStagingLine = true;
                    break;
                case 2:
                    isStartLine = true;
                    break;
                case 3:
                    isSixtyFootLine = true;
                    break;
                case 4:
                    isMidLine = true;
                    break;
                case 5:
                    speedTrapOrderNumberBefore = null;
                    speedTrapOrderNumberAfter = 1;
                    break;
                case 6:
                    isFinishLine = true;

                    speedTrapOrderNumberBefore = 1;
                    speedTrapOrderNumberAfter = null;
                    speedTrapBeforeLengthMeters = _speedTrapBeforeLengthMeters;
                    break;
            }

            // The passing record carries the lane, the hot time and the message text, and
            // GetValueOrDefault turns an absent speed-trap order into 0. Example: "12200500" sends
            // a start-line record for lane 2 at 500000 microseconds.
            SendPassingRecordViewModelWithCustomSplitOptions(isStagingLine, isStartLine, isSixtyFootLine, isMidLine, isMidLine, false, isFinishLine,
                    0, 0, 0, 0, 0, 0, false, 0, 0, 0,
                    speedTrapOrderNumberBefore.GetValueOrDefault(), speedTrapOrderNumberAfter.GetValueOrDefault(), speedTrapBeforeLengthMeters,
                    hotTimeMicroseconds, null, null, null, null, null, null, laneNumber, null, null, null, null, null, message.Replace(Environment.NewLine, ""));
        }
        /// <summary>
        /// Sends every enabled and connected flag for both lanes, plus StartMode and StartDelay, in
        /// one call. A single change therefore always reports the complete state.
        /// </summary>
        private void SendStatusChange()
        {
            _decoderManager.OnDragRaceLineStatusChanged(IsLeftLaneStagingLineEnabled, IsLeftLaneStagingLineConnected, IsLeftLaneStartLineConnected, IsLeftLaneSixtyFootLineEnabled, IsLeftLaneSixtyFootLineConnected, IsLeftLaneMidLineEnabled, IsLeftLaneMidLineConnected, IsLeftLaneSpeedTrapLineEnabled, IsLeftLaneSpeedTrapLineConnected, IsLeftLaneFinishLineConnected, IsRightLaneStagingLineEnabled, IsRightLaneStagingLineConnected, IsRightLaneStartLineConnected, IsRightLaneSixtyFootLineEnabled, IsRightLaneSixtyFootLineConnected, IsRightLaneMidLineEnabled, IsRightLaneMidLineConnected, IsRightLaneSpeedTrapLineEnabled, IsRightLaneSpeedTrapLineConnected, IsRightLaneFinishLineConnected, StartMode, StartDelay);
        }
        /// <summary>
        /// Example: "MODE:3\n" leaves "3\n" after the five-character prefix, and int.Parse accepts
        /// the trailing whitespace, so _mode becomes 3. A non-numeric value throws, leaves _mode
        /// unchanged and is reported by ParseCalraTiaMessage.
        /// </summary>
        private void ParseCalraTiaMode(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());
            if (message.Length == 0)
            {
                return;
            }

            if (!message.StartsWith("MODE:"))
            {
                return;
            }

            _mode = int.Parse(message.Substring(5, message.Length - 5).Replace(Environment.NewLine, ""));
            _decoderManager.OnDecoderSettingChanged(this);
        }
        /// <summary>
        /// Works like ParseCalraTiaMode with a 12-character prefix; "CONTROLMODE:1\n" yields 1.
        /// </summary>
        private void ParseCalraTiaControlMode(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());

            if (message.Length > 0 && message.StartsWith("CONTROLMODE:"))
            {
                _controlMode = int.Parse(message.Substring(12, message.Length - 12).Replace(Environment.NewLine, ""));
                _decoderManager.OnDecoderSettingChanged(this);
            }
        }
        /// <summary>
        /// Works like ParseCalraTiaMode with the 10-character "DEBUGMODE:" prefix.
        /// </summary>
        private void ParseCalraTiaDebugMode(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());

            if (message.Length > 0 && message.StartsWith("DEBUGMODE:"))
            {
                _debugMode = int.Parse(message.Substring(10, message.Length - 10).Replace(Environment.NewLine, ""));
                _decoderManager.OnDecoderSettingChanged(this);
            }
        }
        /// <summary>
        /// Works like ParseCalraTiaMode with the 14-character "BOARDONLYMODE:" prefix.
        /// </summary>
        private void ParseCalraTiaBoardOnlyMode(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());

            if (message.Length > 0 && message.StartsWith("BOARDONLYMODE:"))
            {
                _boardOnlyMode = int.Parse(message.Substring(14, message.Length - 14).Replace(Environment.NewLine, ""));
                _decoderManager.OnDecoderSettingChanged(this);
            }
        }
        /// <summary>
        /// The start mode is part of the status snapshot, so this parser also calls
        /// SendStatusChange. ParseCalraTiaRaceStart compares race-start replies against the value
        /// cached here.
        /// </summary>
        private void ParseCalraTiaStartMode(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());
            if (message.Length == 0)
            {
                return;
            }

            if (!message.StartsWith("STARTMODE:"))
            {
                return;
            }

            _startMode = int.Parse(message.Substring(10, message.Length - 10).Replace(Environment.NewLine, ""));
            _decoderManager.OnDecoderSettingChanged(this);
            SendStatusChange();
        }
        /// <summary>
        /// Keeps the text after the 11-character prefix without parsing it as a number; only
        /// Environment.NewLine is removed. The delay is also part of the status snapshot.
        /// </summary>
        private void ParseCalraTiaStartDelay(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());
            if (message.Length == 0)
            {
                return;
            }

            if (!message.StartsWith("STARTDELAY:"))
            {
                return;
            }

            _startDelay = (message.Substring(11, message.Length - 11).Replace(Environment.NewLine, ""));
            _decoderManager.OnDecoderSettingChanged(this);
            SendStatusChange();
        }
        /// <summary>
        /// Works like ParseCalraTiaMode with the 12-character "RACETIMEOUT:" prefix.
        /// </summary>
        private void ParseCalraTiaRaceTimeout(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());

            if (message.Length > 0 && message.StartsWith("RACETIMEOUT:"))
            {
                _raceTimeout = int.Parse(message.Substring(12, message.Length - 12).Replace(Environment.NewLine, ""));
                _decoderManager.OnDecoderSettingChanged(this);
            }
        }
        /// <summary>
        /// Only a "RACESTART:" reply with text after the colon is checked; a bare "RACESTART" line
        /// is classified here but does nothing. A failure is raised when the reported mode is 0 or
        /// differs from the cached start mode, which includes the case where the cache is still
        /// null. Example: with cache 2, "RACESTART:2" raises nothing, while "RACESTART:0" or
        /// "RACESTART:1" raises a failure.
        /// </summary>
        private void ParseCalraTiaRaceStart(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());

            if (message.Length > 10 && message.StartsWith("RACESTART:"))
            {
                int startMode = int.Parse(message.Substring(10, message.Length - 10).Replace(Environment.NewLine, ""));

                //race start failure event
                if (startMode == 0 || startMode != _startMode)
                {
                    _decoderManager.OnDragRaceStartFailure();
                }
            }
        }
        /// <summary>
        /// "RACEFINISHED" alone is twelve characters, so any line classified here passes the length
        /// test. The decoder manager is told once per such line.
        /// </summary>
        private void ParseCalraTiaRaceFinished(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());

            if (message.Length > 10 && message.StartsWith("RACEFINISHED"))
            {
                _decoderManager.OnDragRaceFinished();
            }
        }
        /// <summary>
        /// Splits on '/' and uses each part only when it sits in the expected position with the
        /// expected prefix. Example: "H:2/F:1.5/CF:3/MF:4" sets hardware "2", firmware "1.5",
        /// cellular "3" and monitor from the last part. A missing part leaves its value unchanged.
        /// Assigning through properties means notices fire only for values that change.
        /// </summary>
        private void ParseCalraTiaVersion(List<byte> byteline)
        {
            string[] versions = Encoding.UTF8.GetString(_message.ToArray()).Split('/');
            if (versions.Length > 0)
            {
                string hardware = versions[0];
                if (hardware.StartsWith("H:"))
                {
                    HardwareVersionNumber = hardware.Substring(2, hardware.Length - 2).Replace(Environment.NewLine, "");
                }
            }

            if (versions.Length > 1)
            {
                string software = versions[1];
                if (software.StartsWith("F:"))
                {
                    FirmwareVersion = software.Substring(2, software.Length - 2).Replace(Environment.NewLine, "");
                }
            }

            if (versions.Length > 2)
            {
                string software = versions[2];
                if (software.StartsWith("CF:"))
                {
                    CellularModemVersionNumber = software.Substring(3, software.Length - 3).Replace(Environment.NewLine, "");
                }
            }

            if (versions.Length > 3)
            {
                string software = versions[3];
                if (software.StartsWith("MF:"))
                {
                    MonitorFirmwareVersionNumber = software.Substring(3, software.Length - 3).Replace(Environment.NewLine, "");
                }
            }
        }
        /// <summary>
        /// Assigned through the property, so an unchanged uptime raises no notice even though the
        /// timer asks for it on every tick.
        /// </summary>
        private void ParseCalraTiaUptime(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());

            if (message.Length > 0 && message.StartsWith("UPTIME:"))
            {
                Uptime = int.Parse(message.Substring(7, message.Length - 7).Replace(Environment.NewLine, ""));
            }
        }
        /// <summary>
        /// Reads eight '1'/'0' characters after the 15-character prefix, in the order
        /// SetSensorsEnabled writes them. Example: "SENSORSENABLED:01000010" enables only left
        /// sixty-foot and right mid. With fewer than eight characters, Substring throws at the
        /// first missing position, after the flags before it are already written.
        /// </summary>
        private void ParseCalraTiaSensorsEnabled(List<byte> byteline)
        {
            string message = Encoding.UTF8.GetString(_message.ToArray());
            if (message.Length == 0)
            {
                return;
            }

            if (!message.StartsWith("SENSORSENABLED:"))
            {
                return;
            }

            string sensors = message.Substring(15, message.Length - 15).Replace(Environment.NewLine, "");

            // The fields are written directly, so no per-flag notification or snapshot fires. One
            // OnDecoderSettingChanged and one SendStatusChange follow after all eight.
            _isLeftLaneStagingLineEnabled = sensors.Substring(0, 1) == "1" ? true : false;
            _isLeftLaneSixtyFootLineEnabled = sensors.Substring(1, 1) == "1" ? true : false;
            _isLeftLaneMidLineEnabled = sensors.Substring(2, 1) == "1" ? true : false;
            _isLeftLaneSpeedTrapLineEnabled = sensors.Substring(3, 1) == "1" ? true : false;
            _isRightLaneStagingLineEnabled = sensors.Substring(4, 1) == "1" ? true : false;
            _isRightLaneSixtyFootLineEnabled = sensors.Substring(5, 1) == "1" ? true : false;
            _isRightLaneMidLineEnabled = sensors.Substring(6, 1) == "1" ? true : false;
            _isRightLaneSpeedTrapLineEnabled = sensors.Substring(7, 1) == "1" ? true : false;
            _decoderManager.OnDecoderSettingChanged(this);
            SendStatusChange();
        }
        //Event Handlers
        private void _statusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs every 15 seconds on a timer thread, and once directly when the port opens. The
            // ping always goes out, and each PONG reply becomes a status record. Each setting is
            // requested only while its cached value is null; uptime and sensor enablement are
            // requested on every tick.
            Ping();

            if (!Mode.HasValue)
            {
                GetMode();
            }

            if (!ControlMode.HasValue)
            {
                GetControlMode();
            }

            if (!DebugMode.HasValue)
            {
                GetDebugMode();
            }

            if (!BoardOnlyMode.HasValue)
            {
                GetBoardOnlyMode();
            }

            if (!StartMode.HasValue)
            {
                GetStartMode();
            }

            if (StartDelay == null)
            {
                GetStartDelay();
            }

            if (!RaceTimeout.HasValue)
            {
                GetRaceTimeout();
            }

            // The version is requested while any of the four strings is blank, so a decoder whose
            // reply lacks a part is asked again on each tick.
            if (string.IsNullOrWhiteSpace(HardwareVersionNumber) ||
                string.IsNullOrWhiteSpace(FirmwareVersion) ||
                string.IsNullOrWhiteSpace(CellularModemVersionNumber) ||
                string.IsNullOrWhiteSpace(MonitorFirmwareVersionNumber)
                )
            {
                GetVersion();
            }

            GetUptime();
            GetSensorsEnabled();
        }
    }
}
