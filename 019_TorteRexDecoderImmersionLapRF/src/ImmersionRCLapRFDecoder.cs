/*
 * Drives a timing decoder over serial, TCP or Bluetooth LE. Start loops while the decoder is
 * active: it opens the chosen link, sends requests for RF settings, the descriptor and GPS state,
 * reads bytes until the link ends, and then retries after a pause. Incoming bytes go through
 * BuildImmersionRCLapRFMessage, which keeps frame state in _message and _isBuildingMessage across
 * reads, so a frame can arrive in pieces. Each finished frame goes to
 * ParseImmersionRCLapRFProtocol, which unescapes it, checks the CRC, strips the header and
 * dispatches on record type to update pilots, battery voltage, firmware version, GPS flags and the
 * UTC offset, or to forward passing, status and time records through the base class. Every
 * outgoing command builds the same frame: SOR, two-byte length and CRC placeholders, the record
 * type, fields and EOR. Length and CRC are then filled in from BitConverter, and the inner bytes
 * are escaped before sending.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TorteRex.Decoder.ImmersionLapRF.Protocol;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.Decoder.ImmersionLapRF
{
    /// <summary>
    /// Exposes pilot slots, battery and GPS state for binding and holds the receive state for the
    /// current link. The serial and TCP read loops and the Bluetooth event handler all feed the
    /// same _message buffer.
    /// </summary>
    public class ImmersionRCLapRFDecoder : DecoderBase, IImmersionRCLapRFDecoder, IDecoder
    {
        /// <summary>
        /// Timeouts in milliseconds used while a link is opening. CONNECT_READSYNC_TIMEOUT also
        /// limits the TCP connect wait and sets the pause between reconnect attempts in Start.
        /// </summary>
        private const int CONNECT_READSYNC_TIMEOUT = 2000;                          
        private const int CONNECT_WRITESYNC_TIMEOUT = 2000;                         
        /// <summary>
        /// Read and write timeouts applied once a serial or TCP link is open. A read that gets no
        /// data for 5000 ms throws out of the read loop, which closes the link so Start reconnects.
        /// </summary>
        private const int READSYNC_TIMEOUT = 5000;                                  
        private const int WRITESYNC_TIMEOUT = 5000;

        /// <summary>
        /// Number of pilot slots. The constructor creates IDs 1 to 8, and the RF settings request
        /// asks for each of them.
        /// </summary>
        private const int PILOT_MAX = 8;

        /// <summary>
        /// Framing bytes. SOR starts a frame and EOR ends it. Inside a frame, any byte equal to
        /// SOR, EOR or ESC is sent as ESC followed by the byte plus ESCx, so 0x5a travels as 0x5c
        /// 0x9a and raw SOR or EOR bytes only ever mark boundaries.
        /// </summary>
        private const int ImmersionRCLapRFESC = 0x5c;
        private const int ImmersionRCLapRFESCx = 0x40;
        private const int ImmersionRCLapRFSOR = 0x5a;
        private const int ImmersionRCLapRFEOR = 0x5b;

        #region binding fields and properties

        /// <summary>
        /// Cleared when an Ethernet link opens and refreshed from GPSDetected fields in GPS
        /// records.
        /// </summary>
        private bool _isGPSAvailable;
        public bool IsGPSAvailable
        {
            get { return _isGPSAvailable; }
            set
            {
                // Only a real change notifies bindings and the decoder manager, so assigning the
                // same value again is silent.
                if (_isGPSAvailable != value)
                {
                    _isGPSAvailable = value;
                    NotifyPropertyChanged("IsGPSAvailable");
                    this._decoderManager.OnDecoderIImmersionRCLapRFSettingChanged(this);
                }
            }
        }

        /// <summary>
        /// Read-only to callers. It is set from the GPSEnableTimeSync field of GPS records and
        /// cleared when an Ethernet link opens. SetIsGPSTimeSyncEnabled changes the device, and
        /// this value follows once the GPS reply is parsed.
        /// </summary>
        private bool _isGPSTimeSyncEnabled;
        public bool IsGPSTimeSyncEnabled
        {
            get { return _isGPSTimeSyncEnabled; }
        }

        /// <summary>
        /// Raw input voltage from Status records, read as an Int16 and stored as a float. The
        /// setter derives BatteryVoltageDisplay by dividing by 1000, so 11800 becomes "11.80".
        /// </summary>
        private float _batteryVoltage;
        public float BatteryVoltage
        {
            get { return _batteryVoltage; }
            set
            {
                if (_batteryVoltage != value)
                {
                    _batteryVoltage = value;
                    NotifyPropertyChanged("BatteryVoltage");
                    // Formats with two decimals in the current culture, so the decimal separator
                    // follows the machine's locale.
                    this.BatteryVoltageDisplay = (_batteryVoltage / 1000f).ToString("0.00");
                    this._decoderManager.OnDecoderIImmersionRCLapRFSettingChanged(this);
                }
            }
        }

        private string _batteryVoltageDisplay;
        public string BatteryVoltageDisplay
        {
            get { return _batteryVoltageDisplay; }
            set
            {
                if (_batteryVoltageDisplay != value)
                {
                    _batteryVoltageDisplay = value;
                    NotifyPropertyChanged("BatteryVoltageDisplay");
                }
            }
        }

        /// <summary>
        /// The constructor fills this with one ImmersionRCLapRFPilot per slot. The parsers look
        /// pilots up by PilotID and cast them back to ImmersionRCLapRFPilot, so a collection
        /// holding other implementations would make those casts throw.
        /// </summary>
        private ObservableCollection<IImmersionRCLapRFPilot> _pilots;
        public ObservableCollection<IImmersionRCLapRFPilot> Pilots
        {
            get
            {
                return _pilots;
            }
            set
            {
                if (_pilots != value)
                {
                    _pilots = value;
                    NotifyPropertyChanged("Pilots");
                }
            }
        }

        #endregion

        #region Fields

        private string _terminalMessage= string.Empty;
        /// <summary>
        /// Shared between frame assembly and the scan of bytes that arrive outside a frame. It is
        /// reset at each SOR and when a serial or TCP link opens.
        /// </summary>
        private List<byte> _message = new List<byte>();
        /// <summary>
        /// True from an SOR byte until the next EOR. It is a field so that a frame split across
        /// several reads is finished by later calls.
        /// </summary>
        private bool _isBuildingMessage;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Sets the capability flags for this decoder type and fills the pilot slots with IDs 1 to
        /// PILOT_MAX. When a Bluetooth LE ability is supplied, it attaches to it and subscribes to
        /// its Connected and BytesReceived events, which Shutdown later unsubscribes.
        /// </summary>
        public ImmersionRCLapRFDecoder(IBluetoothLEAbility iBluetoothLEAbility)
            : base(iBluetoothLEAbility)
        {
            _type = DecoderType.ImmersionRC_LapRF;
            _decoderReaderType = DecoderReaderType.RealTime;
            _isUTCAdjustmentCompleted = false;
            _decoderMicrosecondsUTCAdjustment = 0;
            _isConnectionSettingsAvailable = true;
            _isUSBSerialAvailable = true;
            _isUSBSerialAdvancedOptionsAvailable = false;
            _isEthernetAvailable = true;
            _isBluetoothSmartAvailable = true;
            _isUSBDirectAvailable = false;
            _isRetrievalByPassingNumberRangeAvailable = false;
            _isRetrievalByDateTimeRangeAvailable = false;
            _isTimelineNumberingConfigurable = true;

            _pilots = new ObservableCollection<IImmersionRCLapRFPilot>();
            for (int i = 0; i < PILOT_MAX; i++)
            {
                // Pilot IDs start at 1 to match the IDs carried in RF settings, detection and
                // status records.
                var immersionRCLapRFPilot = new ImmersionRCLapRFPilot(this, i + 1);
                _pilots.Add(immersionRCLapRFPilot);
            }

            // Bluetooth
            if (_iBluetoothLEAbility != null)
            {
                _iBluetoothLEAbility.AttachDecoder(this);
                _iBluetoothLEAbility.Connected += _iBluetoothLEAbility_Connected;
                _iBluetoothLEAbility.BytesReceived += _iBluetoothLEAbility_BytesReceived;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Blocks the calling thread for as long as the decoder stays active. Each pass opens the
        /// configured link, which itself blocks until the link ends, then waits
        /// CONNECT_READSYNC_TIMEOUT ms before retrying. Shutdown clears _isActive and signals the
        /// event, so the wait ends at once.
        /// </summary>
        public void Start()
        {
            _isStarted = true;

            while (_isActive)
            {
                // A fresh event for each pass; Shutdown signals whichever instance is current.
                this._retryConnectionEvent = new AutoResetEvent(false);

                // Cleared on every reconnect, so the next Status record triggers a time request
                // and the decoder clock offset is measured again.
                this._isUTCAdjustmentCompleted = false;

                try
                {
                    // An unlisted connection type does nothing, so the loop just waits and tries
                    // again.
                    switch (_connectionType)
                    {
                        case DecoderConnectionType.SerialUSB:
                            StartSerialUSB();
                            break;
                        case DecoderConnectionType.Ethernet:
                            StartEthernet();
                            break;
                        case DecoderConnectionType.BluetoothSmart:
                            StartBluetoothSmart();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Failures, including read timeouts thrown out of the read loops, are reported
                    // here instead of ending the loop. By this point the finally blocks in the
                    // start methods have already closed the link.
                    _decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
                }

                // Waits up to 2000 ms, or less if Shutdown sets the event, before the next
                // attempt.
                this._retryConnectionEvent.WaitOne(CONNECT_READSYNC_TIMEOUT);
            }
        }

        /// <summary>
        /// Discards the current clock offset and asks for the decoder time.
        /// ParseImmersionRCLapRFGetSetTime recomputes the offset from the reply because the
        /// completed flag is now false.
        /// </summary>
        public void ResetUTCAdjustment()
        {
            this._decoderMicrosecondsUTCAdjustment = 0;
            this._isUTCAdjustmentCompleted = false;
            RequestTime();
        }

        /// <summary>
        /// Sends a GetSetTime request; the reply comes back through the read path into
        /// ParseImmersionRCLapRFProtocol.
        /// </summary>
        public void RequestTime()
        {
            SendImmersionRCLapRFGetGetSetTimeCommand();
        }

        public void ResetCalibration(long? frequency)
        {
            
        }

        /// <summary>
        /// Unhooks the Bluetooth events first so no more bytes are parsed, then ends the Start
        /// loop. A read already blocked on a serial or TCP stream keeps waiting until data arrives
        /// or the read times out.
        /// </summary>
        public void Shutdown()
        {
            if (_iBluetoothLEAbility != null)
            {
                _iBluetoothLEAbility.Connected -= _iBluetoothLEAbility_Connected;
                _iBluetoothLEAbility.BytesReceived -= _iBluetoothLEAbility_BytesReceived;
            }

            _isActive = false;
            _retryConnectionEvent.Set();
        }

        public void LoadSettingsXML(string settingsXML)
        {

        }

        public string GetSettingsXML()
        {
            return null;
        }

        public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
        {
            throw new NotImplementedException();
        }

        public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Requests the RF settings of all pilots and then the GPS fields. Replies arrive later
        /// through the read path and update Pilots and the GPS properties.
        /// </summary>
        public void GetRFSettings()
        {
            SendImmersionRCLapRFGetRFSettingsCommand();
            SendImmersionRCLapRFGetGPSCommand();
        }

        /// <summary>
        /// Gives every pilot the same gain: a base taken from the power level, plus sensitivity.
        /// Power 200 with sensitivity 3 gives 44 + 3 = 47. A power level other than 25, 200, 350 or
        /// 600 leaves the base at 0, so the gain equals sensitivity alone.
        /// </summary>
        public void SetPilotsGainBasedOnRacePowerLevelSensitivity(int racePowerLevel, int sensitivity)
        {
            //This is the default StartingGain for each power level
            int startingGain = 0;
            switch (racePowerLevel)
            {
                case 25:
                    startingGain += 58;
                    break;
                case 200:
                    startingGain += 44;
                    break;
                case 350:
                    startingGain += 40;
                    break;
                case 600:
                    startingGain += 34;
                    break;
            }

            // Sensitivity is added as given, so a negative value lowers the gain below the base.
            startingGain += sensitivity;

            //Parse through all the pilots
            foreach (IImmersionRCLapRFPilot item in _pilots)
            {
                // Assigned through each pilot's Gain property. The 100 ms pause follows every
                // pilot, so with eight pilots the call blocks for about 800 ms.
                item.Gain = startingGain;
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// The frame writes field 0x21 with a declared size of 2 and appends a 2-byte Int16 value.
        /// </summary>
        public void SetIsGPSTimeSyncEnabled(bool isGPSTimeSyncEnabled)
        {
            // Builds SOR, zeroed length and CRC placeholders, the GPS record type, one field and
            // EOR. That is 1 + 2 + 2 + 2 + 4 + 1 = 12 bytes before escaping.
            var serialMessage = new List<byte> { ImmersionRCLapRFSOR };
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            var packetDestination = BitConverter.GetBytes((ushort)ImmersionRCLapRFTypeOfRecord.GPS);
            serialMessage.AddRange(packetDestination);
            var targetField = 0x21;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x02);
            serialMessage.AddRange(BitConverter.GetBytes((Int16)(isGPSTimeSyncEnabled == true ? 1 : 0)));
            serialMessage.Add(ImmersionRCLapRFEOR);
            // The length counts every unescaped byte including SOR and EOR. It is written before
            // the CRC so that the CRC covers it.
            var length = BitConverter.GetBytes((ushort)serialMessage.Count());
            serialMessage[1] = length[0];
            serialMessage[2] = length[1];
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            // The CRC is computed over the whole frame while its own two bytes are still zero.
            // ValidateImmersionRCLapRFCRC zeroes the same positions before checking incoming
            // frames.
            var crc = BitConverter.GetBytes(immersionRCLapRFCRC16.CalcCRC16(serialMessage.ToArray()));
            serialMessage[3] = crc[0];
            serialMessage[4] = crc[1];
            // Escaping comes last, so the length and CRC describe the unescaped frame, which is
            // the form the receiver checks after removing escapes.
            serialMessage = InsertImmersionRCLapRFEscapedCharacters(serialMessage);
            this.SendBytesToDecoder(serialMessage);
            // Waits 250 ms on the caller's thread, then requests the GPS fields.
            // _isGPSTimeSyncEnabled is refreshed from the device's reply, not set here.
            System.Threading.Thread.Sleep(250);
            SendImmersionRCLapRFGetGPSCommand();
        }

        /// <summary>
        /// Writes one pilot's full RF configuration in a single RFSettings frame: the 1-byte
        /// PilotID field, then enable, channel, band, gain and frequency as 2-byte Int16 values and
        /// threshold as a 4-byte float. These use the field numbers ParseImmersionRCLapRFRFSettings
        /// reads back. The unescaped frame is 37 bytes: 7 header bytes, 3 for PilotID, 4 for each
        /// of the five Int16 fields, 6 for threshold, and EOR.
        /// </summary>
        public void SendImmersionRCLapRFPilotChanges(IImmersionRCLapRFPilot immersionRCLapRFPilot)
        {
            var serialMessage = new List<byte> { ImmersionRCLapRFSOR };
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            var packetDestination = BitConverter.GetBytes((ushort)ImmersionRCLapRFTypeOfRecord.RFSettings);
            serialMessage.AddRange(packetDestination);
            var targetField = 0x01;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x01);
            serialMessage.Add(((byte)immersionRCLapRFPilot.PilotID));
            targetField = 0x20;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x02);
            // Enabled is sent as 1 or 0, matching the parser, which treats only 1 as enabled.
            serialMessage.AddRange(BitConverter.GetBytes((Int16)(immersionRCLapRFPilot.IsEnabled == true ? 1 : 0)));
            targetField = 0x21;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x02);
            serialMessage.AddRange(BitConverter.GetBytes((Int16)immersionRCLapRFPilot.Channel));
            targetField = 0x22;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x02);
            serialMessage.AddRange(BitConverter.GetBytes((Int16)immersionRCLapRFPilot.Band));
            targetField = 0x23;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x04);
            serialMessage.AddRange(BitConverter.GetBytes((float)immersionRCLapRFPilot.Threshold));
            targetField = 0x24;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x02);
            serialMessage.AddRange(BitConverter.GetBytes((Int16)(immersionRCLapRFPilot.Gain)));
            targetField = 0x25;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x02);
            // Frequency is narrowed to Int16 here and read back as Int16 by the parser.
            serialMessage.AddRange(BitConverter.GetBytes((Int16)immersionRCLapRFPilot.Frequency));
            serialMessage.Add(ImmersionRCLapRFEOR);
            var length = BitConverter.GetBytes((ushort)serialMessage.Count());
            serialMessage[1] = length[0];
            serialMessage[2] = length[1];
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            var crc = BitConverter.GetBytes(immersionRCLapRFCRC16.CalcCRC16(serialMessage.ToArray()));
            serialMessage[3] = crc[0];
            serialMessage[4] = crc[1];
            serialMessage = InsertImmersionRCLapRFEscapedCharacters(serialMessage);
            this.SendBytesToDecoder(serialMessage);
        }

        /// <summary>
        /// Writes field 0x22 of the Settings record as an unsigned 2-byte value, giving a 12-byte
        /// frame before escaping.
        /// </summary>
        public void SendImmersionRCLapRFSettingsStatusUpdatePeriodMSCommand(UInt16 intervalMilliseconds)
        {
            var serialMessage = new List<byte> { ImmersionRCLapRFSOR };
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            var packetDestination = BitConverter.GetBytes((UInt16)ImmersionRCLapRFTypeOfRecord.Settings);
            serialMessage.AddRange(packetDestination);
            var targetField = 0x22;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x02);
            serialMessage.AddRange(BitConverter.GetBytes((UInt16)intervalMilliseconds));
            serialMessage.Add(ImmersionRCLapRFEOR);
            var length = BitConverter.GetBytes((ushort)serialMessage.Count());
            serialMessage[1] = length[0];
            serialMessage[2] = length[1];
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            var crc = BitConverter.GetBytes(immersionRCLapRFCRC16.CalcCRC16(serialMessage.ToArray()));
            serialMessage[3] = crc[0];
            serialMessage[4] = crc[1];
            serialMessage = InsertImmersionRCLapRFEscapedCharacters(serialMessage);
            this.SendBytesToDecoder(serialMessage);
        }

        /// <summary>
        /// Sends the command without waiting for or checking any reply.
        /// </summary>
        public void Save()
        {
            SendImmersionRCLapRFStateControlSaveCommand();
        }

        /// <summary>
        /// Sends the StateControl frame with value 0xfe and does not wait for a reply.
        /// </summary>
        public void Reset()
        {
            SendImmersionRCLapRFStateControlResetCommand();
        }

        /// <summary>
        /// Sends the StateControl frame with value 0xff and does not wait for a reply.
        /// </summary>
        public void PowerOff()
        {
            SendImmersionRCLapRFStateControlShutdownCommand();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens the serial port at 115200 baud, 8 data bits, no parity, one stop bit and XOn/XOff
        /// handshaking. It sends the RF settings, descriptor and GPS requests, then reads blocks of
        /// up to 8192 bytes until a read returns 0, throws, or the decoder shuts down. Without a
        /// port name it returns at once and Start retries after its pause. The finally block closes
        /// the port and reports Disconnected whether the loop ended normally or through an
        /// exception.
        /// </summary>
        private void StartSerialUSB()
        {
            if (_portName == null) { return; }

            _serialPort = new SerialPort();
            _serialPort.PortName = _portName;
            _serialPort.BaudRate = 115200;
            _serialPort.Parity = System.IO.Ports.Parity.None;
            _serialPort.DataBits = 8;
            _serialPort.StopBits = System.IO.Ports.StopBits.One;
            _serialPort.Handshake = System.IO.Ports.Handshake.XOnXOff;
            _serialPort.DtrEnable = true;
            // The short connect timeouts apply only until Open succeeds; the longer read and write
            // timeouts are set right after.
            _serialPort.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
            _serialPort.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;
            _isBuildingMessage = false;
            _message = new List<byte>();

            try
            {
                _serialPort.Open();
                _serialPort.ReadTimeout = READSYNC_TIMEOUT;
                _serialPort.WriteTimeout = WRITESYNC_TIMEOUT;

                // The requests go out before the read loop starts, and their replies wait in the
                // port buffer until the first read.
                LoadSettingsOrLoadFromDecoder();
                SendImmersionRCLapRFGetDescriptorCommand();
                SendImmersionRCLapRFGetGPSCommand();
                // Cleared again before any reply is read, so a frame left unfinished by an earlier
                // link is never joined to new data.
                _isBuildingMessage = false;
                _message = new List<byte>();
                var bytes = new byte[8192];
                int bytesToRead = 0;

                do
                {
                    // Reads from the base stream, where the port's ReadTimeout applies. A timeout
                    // throws, which leaves the loop through finally and reaches the catch in
                    // Start.
                    bytesToRead = _serialPort.BaseStream.Read(bytes, 0, bytes.Length);
                    if (bytesToRead > 0)
                    {
                        this.SerialDataReceived(bytes, bytesToRead);
                    }
                } while (bytesToRead > 0 && _isActive);
            }
            finally
            {
                CloseUSBSerialConnection();

                ChangeStatus(DecoderStatus.Disconnected);
            }
        }

        /// <summary>
        /// Copies only the bytes actually read, because the 8192-byte buffer is reused and holds
        /// old data past bytesToRead. An exception from framing becomes a Disconnected status, and
        /// the read loop carries on.
        /// </summary>
        private void SerialDataReceived(byte[] data, int bytesToRead)
        {
            data = data.Take(bytesToRead).ToArray();

            try
            {
                BuildImmersionRCLapRFMessage(data);
            }
            catch
            {
                ChangeStatus(DecoderStatus.Disconnected);
            }
        }

        /// <summary>
        /// Connects over TCP to port 5403 at _ipAddress. If the address does not parse, nothing
        /// happens and Start retries. A connect that does not finish within 2000 ms returns from
        /// inside the try, so the finally block still closes the client and reports Disconnected.
        /// </summary>
        private void StartEthernet()
        {
            var port = 5403;

            IPAddress iPAddress;
            if (System.Net.IPAddress.TryParse(_ipAddress, out iPAddress))
            {
                try
                {
                    _tcpClient = new TcpClient();
                    var connectResult = _tcpClient.ConnectAsync(_ipAddress, port);

                    // Wait returns false on timeout. If the connect fails outright, Wait throws
                    // instead, and Start's catch reports it.
                    if (!connectResult.Wait(CONNECT_READSYNC_TIMEOUT))
                    {
                        return;
                    }

                    // The using block disposes the stream when the read loop ends, before finally
                    // closes the connection.
                    using (_tcpClientNetworkStream = _tcpClient.GetStream())
                    {                       
                        _tcpClientNetworkStream.ReadTimeout = READSYNC_TIMEOUT;
                        _tcpClientNetworkStream.WriteTimeout = WRITESYNC_TIMEOUT;

                        LoadSettingsOrLoadFromDecoder();
                        SendImmersionRCLapRFGetDescriptorCommand();

                        // GPS state is cleared and announced before querying, so values from an
                        // earlier link are not shown while the reply is pending.
                        IsGPSAvailable = false;
                        _isGPSTimeSyncEnabled = false;
                        GPSInUse = false;
                        GPSSatelliteCount =  0;
                        SendSettingChange();
                        System.Threading.Thread.Sleep(100);
                        SendImmersionRCLapRFGetGPSCommand();

                        _isBuildingMessage = false;
                        _message = new List<byte>();
                        var bytes = new byte[8192];

                        int bytesToRead = 0;

                        do
                        {
                            // NetworkStream.Read returns 0 when the remote side closes the
                            // connection, which ends the loop. A read timeout throws instead.
                            bytesToRead = _tcpClientNetworkStream.Read(bytes, 0, bytes.Length);

                            if (bytesToRead > 0)
                            {
                                this.EthernetDataReceived(bytes, bytesToRead);
                            }
                        } while (bytesToRead > 0 && _isActive);
                    }
                }
                finally
                {
                    CloseEthernetConnection();

                    ChangeStatus(DecoderStatus.Disconnected);
                }
            }
        }

        /// <summary>
        /// Same trimming and error handling as SerialDataReceived, applied to TCP reads.
        /// </summary>
        private void EthernetDataReceived(byte[] data, int bytesToRead)
        {
            data = data.Take(bytesToRead).ToArray();

            try
            {
                BuildImmersionRCLapRFMessage(data);
            }
            catch
            {
                ChangeStatus(DecoderStatus.Disconnected);
            }
        }

        /// <summary>
        /// Hands the link to the Bluetooth LE ability; data then arrives through the BytesReceived
        /// event, not through a read loop here. When Start returns or throws, the connection is
        /// closed, Disconnected is reported, and the outer loop tries again.
        /// </summary>
        private void StartBluetoothSmart()
        {
            try
            {
                _iBluetoothLEAbility.Start();
            }
            finally
            {
                CloseBluetoothSmartConnection();

                ChangeStatus(DecoderStatus.Disconnected);
            }
        }

        /// <summary>
        /// Feeds bytes delivered by the event into the same frame builder used by the serial and
        /// TCP paths.
        /// </summary>
        private void BluetoothSmartDataReceived(byte[] data, int bytesToRead)
        {
            data = data.Take(bytesToRead).ToArray();

            try
            {
                BuildImmersionRCLapRFMessage(data);
            }
            catch
            {
                ChangeStatus(DecoderStatus.Disconnected);
            }
        }

        /// <summary>
        /// Only asks the decoder for its RF settings; nothing is loaded locally.
        /// </summary>
        private void LoadSettingsOrLoadFromDecoder()
        {
            SendImmersionRCLapRFGetRFSettingsCommand();
        }

        /// <summary>
        /// Splits a byte stream into frames. Outside a frame, an SOR byte starts a new buffer, and
        /// the second if then runs for that same byte, so SOR lands at index 0 as
        /// ValidateImmersionRCLapRFForSOREOR requires. Inside a frame, each byte is appended, and
        /// an EOR ends the frame and parses it at once on the current thread. Escaped content never
        /// holds a raw SOR or EOR, so the first EOR after SOR is the frame end.
        /// </summary>
        private void BuildImmersionRCLapRFMessage(byte[] data)
        {

            foreach (var aByte in data)
            {
                if (_isBuildingMessage == false)
                {
                    if (aByte == ImmersionRCLapRFSOR)
                    {
                        _isBuildingMessage = true;
                        _message = new List<byte>();
                    }
                    else
                    {
                        // Bytes outside any frame are collected and decoded as UTF-8 text. When
                        // that text contains "voltage", the command from
                        // SetImmersionRCLapRFProtocolInSerialMode is sent. _message is not cleared
                        // here, so each further non-frame byte before the next SOR repeats the
                        // check and the send.
                        _message.Add(aByte);

                        if (Encoding.UTF8.GetString(_message.ToArray()).Contains("voltage"))
                        {
                            SetImmersionRCLapRFProtocolInSerialMode();
                        }
                    }
                }

                if (_isBuildingMessage == true)
                {
                    _message.Add(aByte);

                    if (aByte == ImmersionRCLapRFEOR)
                    {
                        _isBuildingMessage = false;
                        ParseImmersionRCLapRFProtocol(_message);
                    }
                }
            }
        }

        private void SetImmersionRCLapRFProtocolInSerialMode()
        {
            // Sends the ASCII text "Upp" plus the platform newline, without framing or escaping.
            var switchCommand = System.Text.Encoding.ASCII.GetBytes("Upp" + System.Environment.NewLine);
            this.SendBytesToDecoder(switchCommand.ToList());
        }

        /// <summary>
        /// Turns one raw frame into state updates, and the order matters. The boundary check runs
        /// on the escaped bytes, then escapes are removed, then the CRC is checked, because the
        /// sender computed the CRC before escaping. Only then are SOR, EOR and the 6-byte header
        /// stripped, leaving the body at its first field. Invalid frames are dropped silently, and
        /// any exception while parsing a body is reported with the hex dump and swallowed.
        /// </summary>
        private void ParseImmersionRCLapRFProtocol(List<byte> byteline)
        {
            // Hex dump of the frame as received, such as "5a 08 00 ..." with a trailing space. It
            // is passed on with status, detection and time records and included in error reports.
            var hexString = string.Empty;
            foreach (var tempByte in byteline)
            {
                hexString += string.Format("{0:x2} ", tempByte);
            }

            try
            {
                #region Check if Msg is valid for SOR[0..EOR] and remove

                if (!ValidateImmersionRCLapRFForSOREOR(byteline))
                {
                    return;                
                }

                #endregion

                #region Validate Escape characters

                // Replaces the reference with an unescaped copy, so the later in-place removals
                // never touch _message.
                byteline = RemoveImmersionRCLapRFEscapedCharacters(byteline);

                #endregion

                #region Validate CRC and remove

                // Besides checking, this call zeroes the two CRC bytes in the list.
                if (!ValidateImmersionRCLapRFCRC(byteline))
                {
                    return;
                }

                #endregion

                // Removes SOR from the front and EOR from the end in place, leaving the header and
                // the body.
                RemoveImmersionRCLapRFSOREOR(byteline);

                #region Header

                var immersionRCLapRFHeader = ParseImmersionRCLapRFHeader(byteline);
                RemoveImmersionRCLapRFHeader(byteline);

                #endregion

                // A record type not listed here is ignored once the header has been read.
                switch (immersionRCLapRFHeader.TOR)
                {
                    case ImmersionRCLapRFTypeOfRecord.RFSettings:
                        ParseImmersionRCLapRFRFSettings(byteline);
                        break;
                    case ImmersionRCLapRFTypeOfRecord.Detections:
                        // The hex dump travels with the detection so the passing record keeps the
                        // raw frame.
                        ParseImmersionRCLapRFDetection(byteline, hexString);
                        break;
                    case ImmersionRCLapRFTypeOfRecord.Status:
                        ParseImmersionRCLapRFStatus(byteline);
                        // A status record is also forwarded with the current UTC time in
                        // microseconds; ParseImmersionRCLapRFStatus may already have sent a time
                        // request.
                        this.SendStatusDecoderRecord(TimeHelper.MicrosecondsUTCNow, 0, hexString);
                        break;
                    case ImmersionRCLapRFTypeOfRecord.Descriptor:
                        ParseImmersionRCLapRFDescriptor(byteline);
                        break;
                    case ImmersionRCLapRFTypeOfRecord.GetSetTime:
                        long? realTimeclock = ParseImmersionRCLapRFGetSetTime(byteline);
                        // Forwarded only when the record carried an RTC time field.
                        if (realTimeclock != null)
                        {
                            this.SendTimeDecoderRecord(realTimeclock.Value, hexString);
                        }
                        break;
                    case ImmersionRCLapRFTypeOfRecord.GPS:
                        ParseImmersionRCLapRFGPS(byteline);
                        break;
                }
            }
            catch (Exception ex)
            {
                _decoderManager.OnErrorOccurred("ParseImmersionRCProtocol Error", "ImmersionRC parsing error for record: " + hexString + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Requires at least 4 bytes with SOR first and EOR last. It runs before unescaping, which
        /// never changes these two bytes.
        /// </summary>
        private bool ValidateImmersionRCLapRFForSOREOR(List<byte> byteline)
        {
            if (byteline.Count < 4)
            {
                return false;
            }

            if (!(byteline[0] == ImmersionRCLapRFSOR && byteline[byteline.Count - 1] == ImmersionRCLapRFEOR))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Drops each ESC byte and subtracts ESCx from the byte that follows it, so 0x5c 0x9b
        /// becomes 0x5b. An ESC at the very end leaves nothing behind. It returns a new list and
        /// leaves the input unchanged.
        /// </summary>
        private List<byte> RemoveImmersionRCLapRFEscapedCharacters(List<byte> byteline)
        {
            List<byte> noESCbyteline = new List<byte>();

            bool isEscapeFlagged = false;
            foreach (var item in byteline.ToList())
            {
                if (item == ImmersionRCLapRFESC)
                {
                    isEscapeFlagged = true;
                }
                else
                {
                    if (isEscapeFlagged)
                    {
                        noESCbyteline.Add((byte)(item - ImmersionRCLapRFESCx));
                        isEscapeFlagged = false;
                    }
                    else
                    {
                        noESCbyteline.Add(item);
                    }
                }
            }

            return noESCbyteline;
        }

        /// <summary>
        /// Reads the stored CRC little-endian from positions 3 and 4, just after SOR and the 2-byte
        /// length. It zeroes those bytes and recomputes the CRC over the whole frame including SOR
        /// and EOR, as the send methods do. The list keeps the zeroed bytes, so the header parsed
        /// later always shows CRC 0.
        /// </summary>
        private bool ValidateImmersionRCLapRFCRC(List<byte> byteline)
        {
            UInt16 crc1 = (UInt16)((byteline[4] << 8) | byteline[3]);
            byteline[3] = 0x00;
            byteline[4] = 0x00;
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            UInt16 crc2 = immersionRCLapRFCRC16.CalcCRC16(byteline.ToArray());

            if (crc1 == crc2) { return true; }

            return false;
        }

        private void RemoveImmersionRCLapRFSOREOR(List<byte> byteline)
        {
            // Remove with byteline[0] removes the first element equal to that value, which is the
            // element at index 0 itself.
            byteline.Remove(byteline[0]);
            byteline.RemoveAt(byteline.Count - 1);
        }

        /// <summary>
        /// Reads three little-endian 16-bit header fields after SOR has been removed: length at
        /// 0–1, CRC at 2–3 and record type at 4–5. A type value with no enum member still converts
        /// and simply matches no case in the dispatch switch.
        /// </summary>
        private ImmersionRCLapRFHeader ParseImmersionRCLapRFHeader(List<byte> byteline)
        {
            var immersionRCLapRFHeader = new ImmersionRCLapRFHeader
            {
                Length = (byteline[1] << 8) | byteline[0],
                CRC = (byteline[3] << 8) | byteline[2],
                TOR = (ImmersionRCLapRFTypeOfRecord)Enum.ToObject(typeof(ImmersionRCLapRFTypeOfRecord), (byteline[5] << 8) | byteline[4])
            };
            return immersionRCLapRFHeader;
        }

        private void RemoveImmersionRCLapRFHeader(List<byte> byteline)
        {
            //Remove Header Length + CRC + TOR 2+2+2=6
            for (var i = 0; i <= 5; i++)
            {
                byteline.Remove(byteline[0]);
            }
        }

        /// <summary>
        /// Reads one RF settings record. Each field is a type byte, a size byte and that many value
        /// bytes, and recordLength holds the type byte. Values are collected first and applied
        /// after the loop, so field order does not matter, but only one pilot changes per record:
        /// if several PilotID fields appear, the last one wins. Without a PilotID field or a
        /// matching pilot, the values are parsed but not applied.
        /// </summary>
        private void ParseImmersionRCLapRFRFSettings(List<byte> byteline)
        {
            var immersionRCLapRFRFSettings = new ImmersionRCLapRFRFSettings();
            ImmersionRCLapRFPilot decoderImmersionRCLapRFPilot = null;

            int? RFSettingsPilotIDField = null;
            int? RFSettingsEnableField = null;
            int? RFSettingsChannelField = null;
            int? RFSettingsBandField = null;
            float? RFSettingsThresholdField = null;
            int? RFSettingsGainField = null;
            int? RFSettingsFrequencyField = null;

            while (byteline.Count > 0)
            {
                // If the body ends right after a type byte, RemoveBytes empties the list and
                // byteline[0] on the next line throws. ParseImmersionRCLapRFProtocol catches and
                // reports that.
                var recordLength = (byteline[0]);
                RemoveBytes(byteline, 1);

                var length = byteline[0];
                RemoveBytes(byteline, 1);

                switch (recordLength)
                {
                    case (byte)ImmersionRCLapRFRFSettingsTypeOfField.PilotID:
                        // PilotID uses only the first value byte, whatever size is declared.
                        RFSettingsPilotIDField = byteline.Take((int)length).First();
                        break;
                    case (byte)ImmersionRCLapRFRFSettingsTypeOfField.RFSettingsEnable:
                        RFSettingsEnableField = BitConverter.ToInt16(byteline.Take((int)length).ToArray(), 0);
                        break;
                    case (byte)ImmersionRCLapRFRFSettingsTypeOfField.RFSettingsChannel:
                        RFSettingsChannelField = BitConverter.ToInt16(byteline.Take((int)length).ToArray(), 0);
                        break;
                    case (byte)ImmersionRCLapRFRFSettingsTypeOfField.RFSettingsBand:
                        RFSettingsBandField = BitConverter.ToInt16(byteline.Take((int)length).ToArray(), 0);
                        break;
                    case (byte)ImmersionRCLapRFRFSettingsTypeOfField.RFSettingsThreshold:
                        RFSettingsThresholdField = BitConverter.ToSingle(byteline.Take((int)length).ToArray(), 0);
                        break;
                    case (byte)ImmersionRCLapRFRFSettingsTypeOfField.RFSettingsGain:
                        RFSettingsGainField = BitConverter.ToInt16(byteline.Take((int)length).ToArray(), 0);
                        break;
                    case (byte)ImmersionRCLapRFRFSettingsTypeOfField.RFSettingsFrequency:
                        RFSettingsFrequencyField = BitConverter.ToInt16(byteline.Take((int)length).ToArray(), 0);
                        break;
                }

                // Skips the value bytes; when fewer remain than the declared size, the list is
                // cleared and the loop ends.
                RemoveBytes(byteline, (int)length);
            }

            if (RFSettingsPilotIDField != null)
            {
                immersionRCLapRFRFSettings.PilotID = RFSettingsPilotIDField.Value;
                decoderImmersionRCLapRFPilot = (ImmersionRCLapRFPilot)_pilots.Where(x => x.PilotID == immersionRCLapRFRFSettings.PilotID).FirstOrDefault();
            }

            if (RFSettingsEnableField != null)
            {
                immersionRCLapRFRFSettings.RFSettingsEnable = RFSettingsEnableField.Value;

                if (decoderImmersionRCLapRFPilot != null)
                {
                    // Enable arrives as an Int16, and only the value 1 counts as enabled.
                    decoderImmersionRCLapRFPilot.UpdateIsEnabledFromDecoder(immersionRCLapRFRFSettings.RFSettingsEnable== 1);
                }
            }

            if (RFSettingsChannelField != null)
            {
                immersionRCLapRFRFSettings.RFSettingsChannel = RFSettingsChannelField.Value;

                if (decoderImmersionRCLapRFPilot != null)
                {
                    // Channel and Band are set through their properties, while enable, threshold,
                    // gain and frequency go through the pilot's UpdateXFromDecoder methods.
                    decoderImmersionRCLapRFPilot.Channel = immersionRCLapRFRFSettings.RFSettingsChannel;
                }
            }

            if (RFSettingsBandField != null)
            {
                immersionRCLapRFRFSettings.RFSettingsBand = RFSettingsBandField.Value;

                if (decoderImmersionRCLapRFPilot != null)
                {
                    decoderImmersionRCLapRFPilot.Band = immersionRCLapRFRFSettings.RFSettingsBand;
                }
            }

            if (RFSettingsThresholdField != null)
            {
                immersionRCLapRFRFSettings.RFSettingsThreshold = (float)RFSettingsThresholdField;

                if (decoderImmersionRCLapRFPilot != null)
                {
                    decoderImmersionRCLapRFPilot.UpdateThresholdFromDecoder(immersionRCLapRFRFSettings.RFSettingsThreshold);
                }
            }

            if (RFSettingsGainField != null)
            {
                immersionRCLapRFRFSettings.RFSettingsGain = (int)RFSettingsGainField;

                if (decoderImmersionRCLapRFPilot != null)
                {
                    decoderImmersionRCLapRFPilot.UpdateGainFromDecoder(immersionRCLapRFRFSettings.RFSettingsGain);
                }
            }

            if (RFSettingsFrequencyField != null)
            {
                immersionRCLapRFRFSettings.RFSettingsFrequency = (int)RFSettingsFrequencyField;

                if (decoderImmersionRCLapRFPilot != null)
                {
                    decoderImmersionRCLapRFPilot.UpdateFrequencyFromDecoder(immersionRCLapRFRFSettings.RFSettingsFrequency);
                }
            }
        }

        /// <summary>
        /// Parses a detection, then looks up the pilot by PilotID; a detection for an unknown pilot
        /// is dropped. The pilot's current Band, Channel and Frequency are attached, so they
        /// reflect the last RF settings known here, not values carried in the detection.
        /// </summary>
        private void ParseImmersionRCLapRFDetection(List<byte> byteline, string rawRecordData)
        {
            var immersionRCLapRFDetection = new ImmersionRCLapRFDetection();

            while (byteline.Count > 0)
            {
                var recordLength = (byteline[0]);
                RemoveBytes(byteline, 1);

                var length = byteline[0];
                RemoveBytes(byteline, 1);

                switch (recordLength)
                {
                    case (byte)ImmersionRCLapRFDetectionTypeOfField.PilotID:
                        immersionRCLapRFDetection.PilotID = byteline.Take((int)length).First();
                        break;
                    case (byte)ImmersionRCLapRFDetectionTypeOfField.RTCTime:
                        immersionRCLapRFDetection.RTCTime = BitConverter.ToInt64(byteline.Take((int)length).ToArray(), 0);
                        break;
                    case (byte)ImmersionRCLapRFDetectionTypeOfField.DecoderID:
                        immersionRCLapRFDetection.DecoderID = BitConverter.ToInt32(byteline.Take((int)length).ToArray(), 0);
                        break;
                    case (byte)ImmersionRCLapRFDetectionTypeOfField.DetectionNumber:
                        immersionRCLapRFDetection.DetectionNumber = BitConverter.ToInt32(byteline.Take((int)length).ToArray(), 0);
                        break;
                    case (byte)ImmersionRCLapRFDetectionTypeOfField.DetectionPeakHeight:
                        immersionRCLapRFDetection.DetectionPeakHeight = BitConverter.ToInt16(byteline.Take((int)length).ToArray(), 0);
                        break;
                    case (byte)ImmersionRCLapRFDetectionTypeOfField.DetectionFlags:
                        immersionRCLapRFDetection.DetectionFlags = BitConverter.ToInt16(byteline.Take((int)length).ToArray(), 0);
                        break;
                }

                RemoveBytes(byteline, (int)length);
            }

            var decoderImmersionRCLapRFPilot = _pilots.Where(x => x.PilotID == immersionRCLapRFDetection.PilotID).FirstOrDefault();

            if (decoderImmersionRCLapRFPilot == null ) { return; }

            // Any band number outside 1 to 6 leaves band null.
            string band = null;
            switch (decoderImmersionRCLapRFPilot.Band)
            {
                case 1:
                    band = "F";
                    break;
                case 2:
                    band = "R";
                    break;
                case 3:
                    band = "E";
                    break;
                case 4:
                    band = "B";
                    break;
                case 5:
                    band = "A";
                    break;
                case 6:
                    band = "L";
                    break;
            }

            // A flags value of exactly 1 sends the passing through ResendPassingRecordViewModel,
            // and every other value goes through SendPassingRecordViewModel. RTCTime is passed
            // without conversion.
            if (immersionRCLapRFDetection.DetectionFlags != 1)
            {
                base.SendPassingRecordViewModel(
                    immersionRCLapRFDetection.RTCTime,
                    transponderType: null,
                    transponderNumber: null,
                    carID: null,
                    band: band,
                    channel: decoderImmersionRCLapRFPilot.Channel,
                    videoFrequency: decoderImmersionRCLapRFPilot.Frequency,
                    numberOfHits: null,
                    passingNumber: immersionRCLapRFDetection.DetectionNumber,
                    laneNumber: null,
                    signalStrength: immersionRCLapRFDetection.DetectionPeakHeight,
                    voltage: null,
                    temperatureCelcius: null,
                    rawRecordData: rawRecordData);
            }
            else
            {
                base.ResendPassingRecordViewModel(
                    immersionRCLapRFDetection.RTCTime,
                    transponderType: null,
                    transponderNumber: null,
                    carID: null,
                    band: band,
                    channel: decoderImmersionRCLapRFPilot.Channel,
                    videoFrequency: decoderImmersionRCLapRFPilot.Frequency,
                    numberOfHits: null,
                    passingNumber: immersionRCLapRFDetection.DetectionNumber,
                    laneNumber: null,
                    signalStrength: immersionRCLapRFDetection.DetectionPeakHeight,
                    voltage: null,
                    temperatureCelcius: null,
                    rawRecordData: rawRecordData);
            }
        }

        /// <summary>
        /// Walks the status fields in order, so per-pilot values depend on position. An RSSI field
        /// updates the pilot named by the latest PilotID field earlier in the same record, and RSSI
        /// before any PilotID is dropped. Input voltage goes straight to BatteryVoltage. Afterwards
        /// a time request is sent while the clock offset is not yet set, so status records keep
        /// requesting time until a GetSetTime reply sets it.
        /// </summary>
        private void ParseImmersionRCLapRFStatus(List<byte> byteline)
        {
            var immersionRCLapRFStatus = new ImmersionRCLapRFStatus();
            ImmersionRCLapRFPilot decoderImmersionRCLapRFPilot = null; 

            while (byteline.Count > 0)
            {
                var recordLength = (byteline[0]);
                RemoveBytes(byteline, 1);

                var length = byteline[0];
                RemoveBytes(byteline, 1);

                switch (recordLength)
                {
                    case (byte)ImmersionRCLapRFStatusTypeOfField.StatusInputVoltage:
                        immersionRCLapRFStatus.StatusInputVoltage = BitConverter.ToInt16(byteline.Take((int)length).ToArray(), 0);

                        this.BatteryVoltage = (float)immersionRCLapRFStatus.StatusInputVoltage;
                        break;
                    case (byte)ImmersionRCLapRFStatusTypeOfField.PilotID:
                        immersionRCLapRFStatus.PilotID = byteline.Take((int)length).First();
                        decoderImmersionRCLapRFPilot = (ImmersionRCLapRFPilot)_pilots.Where(x => x.PilotID == immersionRCLapRFStatus.PilotID).FirstOrDefault();
                        break;
                    case (byte)ImmersionRCLapRFStatusTypeOfField.StatusRSSI:
                        immersionRCLapRFStatus.StatusRSSI = BitConverter.ToSingle(byteline.Take((int)length).ToArray(), 0);

                        if (decoderImmersionRCLapRFPilot != null)
                        {
                            decoderImmersionRCLapRFPilot.RSSI = (float)immersionRCLapRFStatus.StatusRSSI;
                        }
                        break;
                    case (byte)ImmersionRCLapRFStatusTypeOfField.StatusGateState:
                        immersionRCLapRFStatus.StatusGateState = BitConverter.ToBoolean(byteline.Take((int)length).ToArray(), 0);
                        break;
                    case (byte)ImmersionRCLapRFStatusTypeOfField.StatusCount:
                        immersionRCLapRFStatus.StatusCount = BitConverter.ToInt32(byteline.Take((int)length).ToArray(), 0);
                        //Decoder Record Count
                        break;
                }

                RemoveBytes(byteline, (int)length);
            }

            if (_isUTCAdjustmentCompleted == false)
            {
                RequestTime();
            }
        }
        
        private long? ParseImmersionRCLapRFGetSetTime(List<byte> byteline)
        {
            long? rtcTime = null;

            while (byteline.Count > 0)
            {
                var recordLength = (byteline[0]);
                RemoveBytes(byteline, 1);

                var length = byteline[0];
                RemoveBytes(byteline, 1);

                switch (recordLength)
                {
                    case (byte)ImmersionRCLapRFGetSetTimeTypeOfField.RTCTime:
                        switch (_firmwareVersion)
                        {
                            case "1.0.0.5":
                            case "1.0.0.6":
                                rtcTime = BitConverter.ToInt64(byteline.Take((int)length).ToArray(), 0);
                                break;
                            case "1.0.0.8":
                            case "1.0.0.9":
                            default:
                                rtcTime = TimeHelper.ConvertMillisecondsToMicroseconds(BitConverter.ToInt64(byteline.Take((int)length).ToArray(), 0));
                                break;
                        }
                        break;
                }

                RemoveBytes(byteline, (int)length);

                // This check sits inside the loop, so the offset is set right after the RTC field
                // is read. Once IsUTCAdjustmentCompleted is true, later replies are still returned
                // but no longer change the offset, until ResetUTCAdjustment or a reconnect clears
                // the flag.
                if (_isUTCAdjustmentCompleted == false && rtcTime != null)
                {
                    DecoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(rtcTime.Value);
                    IsUTCAdjustmentCompleted = true;
                }
            }

            return rtcTime;
        }

        private void ParseImmersionRCLapRFDescriptor(List<byte> byteline)
        {
            var immersionRCLapRFDescriptor = new ImmersionRCLapRFDescriptor();

            while (byteline.Count > 0)
            {
                var recordLength = (byteline[0]);
                RemoveBytes(byteline, 1);

                var length = byteline[0];
                RemoveBytes(byteline, 1);

                switch (recordLength)
                {
                    case (byte)ImmersionRCLapRFDescriptiorTypeOfField.SystemVersion:                        
                        immersionRCLapRFDescriptor.Major = byteline[3];
                        immersionRCLapRFDescriptor.Minor = byteline[2];
                        immersionRCLapRFDescriptor.Build = byteline[1];
                        immersionRCLapRFDescriptor.Revision = byteline[0];
                        break;
                    case (byte)ImmersionRCLapRFDescriptiorTypeOfField.ProtocolVersion:
                        immersionRCLapRFDescriptor.ProtocolVersion = byteline[0];
                        break;
                }

                RemoveBytes(byteline, (int)length);
            }

            // Set even when no SystemVersion field was present, using whatever Major, Minor, Build
            // and Revision default to.
            this.FirmwareVersion = $"{immersionRCLapRFDescriptor.Major}.{immersionRCLapRFDescriptor.Minor}.{immersionRCLapRFDescriptor.Build}.{immersionRCLapRFDescriptor.Revision}";
        }

        /// <summary>
        /// Applies GPS fields. The detection and time-sync flags update their backing fields and
        /// notify through SendIImmersionRCLapRFSettingChange. Satellite count and GPSTimeSynced go
        /// to GPSSatelliteCount and GPSInUse, and the rest fill a local ImmersionRCLapRFGPS.
        /// Numeric fields read only the first value byte whatever their declared size, and boolean
        /// fields use BitConverter.ToBoolean, so any nonzero first byte means true.
        /// </summary>
        private void ParseImmersionRCLapRFGPS(List<byte> byteline)
        {
            var ImmersionRCLapRFGPS = new ImmersionRCLapRFGPS();
            while (byteline.Count > 0)
            {
                var recordLength = (byteline[0]);
                RemoveBytes(byteline, 1);

                var length = byteline[0];
                RemoveBytes(byteline, 1);

                switch (recordLength)
                {
                    case (byte)ImmersionRCLapRFGPSTypeOfField.GPSDetected:
                        // Written to the field rather than the property, so the IsGPSAvailable
                        // setter and its own change notification do not run here.
                        _isGPSAvailable = BitConverter.ToBoolean(byteline.Take((int)length).ToArray(), 0);
                        this.SendIImmersionRCLapRFSettingChange();
                        break;
                    case (byte)ImmersionRCLapRFGPSTypeOfField.GPSEnableTimeSync:
                        _isGPSTimeSyncEnabled = BitConverter.ToBoolean(byteline.Take((int)length).ToArray(), 0);
                        this.SendIImmersionRCLapRFSettingChange();
                        break;
                    case (byte)ImmersionRCLapRFGPSTypeOfField.GPSPositionValid:
                        ImmersionRCLapRFGPS.GPSPositionValid = BitConverter.ToBoolean(byteline.Take((int)length).ToArray(), 0);
                        break;
                    case (byte)ImmersionRCLapRFGPSTypeOfField.GPSPositionDilutionOfPrecision:
                        ImmersionRCLapRFGPS.GPSPositionDilutionOfPrecision = byteline[0];
                        break;
                    case (byte)ImmersionRCLapRFGPSTypeOfField.GPSPositionHorizontalAccuracy:
                        ImmersionRCLapRFGPS.GPSPositionHorizontalAccuracy = byteline[0];
                        break;
                    case (byte)ImmersionRCLapRFGPSTypeOfField.GPSPositionVeritcalAccuracy:
                        ImmersionRCLapRFGPS.GPSPositionVeritcalAccuracy = byteline[0];
                        break;
                    case (byte)ImmersionRCLapRFGPSTypeOfField.GPSPositionLongitude:
                        ImmersionRCLapRFGPS.GPSPositionLongitude = byteline[0];
                        break;
                    case (byte)ImmersionRCLapRFGPSTypeOfField.GPSPositionLatitude:
                        ImmersionRCLapRFGPS.GPSPositionLatitude = byteline[0];
                        break;
                    case (byte)ImmersionRCLapRFGPSTypeOfField.GPSNumberOfSatellites:
                        GPSSatelliteCount = byteline[0];
                        break;
                    case (byte)ImmersionRCLapRFGPSTypeOfField.GPSTimeValid:
                        ImmersionRCLapRFGPS.GPSTimeValid = BitConverter.ToBoolean(byteline.Take((int)length).ToArray(), 0);
                        break;
                    case (byte)ImmersionRCLapRFGPSTypeOfField.GPSTimeAccuracy:
                        ImmersionRCLapRFGPS.GPSTimeAccuracy = byteline[0];
                        break;
                    case (byte)ImmersionRCLapRFGPSTypeOfField.GPSTimeSynced:
                        GPSInUse = BitConverter.ToBoolean(byteline.Take((int)length).ToArray(), 0);
                        break;
                }

                RemoveBytes(byteline, (int)length);
            }
        }

        /// <summary>
        /// Escapes every byte except the first and last, which are SOR and EOR. An inner 0x5a, 0x5b
        /// or 0x5c becomes 0x5c followed by the byte plus 0x40, so a CRC byte 0x5b is sent as 0x5c
        /// 0x9b. The length field already written counts the unescaped bytes, so the sent frame can
        /// be longer than its length says.
        /// </summary>
        private List<byte> InsertImmersionRCLapRFEscapedCharacters(List<byte> byteline)
        {
            List<byte> newbyteline = new List<byte>();

            for (int i = 0; i < byteline.Count; i++)
            {
                if (i == 0 || i == byteline.Count - 1)
                {
                    newbyteline.Add(byteline[i]);
                }
                else
                {
                    if (byteline[i] == ImmersionRCLapRFSOR || byteline[i] == ImmersionRCLapRFESC || byteline[i] == ImmersionRCLapRFEOR)
                    {
                        newbyteline.Add(ImmersionRCLapRFESC);
                        newbyteline.Add((byte)(byteline[i] + ImmersionRCLapRFESCx));
                    }
                    else
                    {
                        newbyteline.Add(byteline[i]);
                    }
                }
            }

            return newbyteline;
        }

        /// <summary>
        /// Sends a StateControl frame with field 0x20 set to the single byte 0x01. StopRace, Reset
        /// and Shutdown use the same 11-byte layout with 0x00, 0xfe and 0xff.
        /// </summary>
        private void SendImmersionRCLapRFStateControlStartRaceCommand()
        {
            var serialMessage = new List<byte> { ImmersionRCLapRFSOR };
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            var packetDestination = BitConverter.GetBytes((ushort)ImmersionRCLapRFTypeOfRecord.StateControl);
            serialMessage.AddRange(packetDestination);
            var targetField = 0x020;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x01);
            serialMessage.Add(0x01);
            serialMessage.Add(ImmersionRCLapRFEOR);
            var length = BitConverter.GetBytes((ushort)serialMessage.Count());
            serialMessage[1] = length[0];
            serialMessage[2] = length[1];
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            var crc = BitConverter.GetBytes(immersionRCLapRFCRC16.CalcCRC16(serialMessage.ToArray()));
            serialMessage[3] = crc[0];
            serialMessage[4] = crc[1];
            serialMessage = InsertImmersionRCLapRFEscapedCharacters(serialMessage);
            this.SendBytesToDecoder(serialMessage);
        }

        private void SendImmersionRCLapRFStateControlStopRaceCommand()
        {
            var serialMessage = new List<byte> { ImmersionRCLapRFSOR };
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            var packetDestination = BitConverter.GetBytes((ushort)ImmersionRCLapRFTypeOfRecord.StateControl);
            serialMessage.AddRange(packetDestination);
            var targetField = 0x020;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x01);
            serialMessage.Add(0x00);
            serialMessage.Add(ImmersionRCLapRFEOR);
            var length = BitConverter.GetBytes((ushort)serialMessage.Count());
            serialMessage[1] = length[0];
            serialMessage[2] = length[1];
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            var crc = BitConverter.GetBytes(immersionRCLapRFCRC16.CalcCRC16(serialMessage.ToArray()));
            serialMessage[3] = crc[0];
            serialMessage[4] = crc[1];
            serialMessage = InsertImmersionRCLapRFEscapedCharacters(serialMessage);
            this.SendBytesToDecoder(serialMessage);
        }

        /// <summary>
        /// Same layout as the StateControl commands but addressed to the Settings record, with
        /// field 0x25 set to 0x01.
        /// </summary>
        private void SendImmersionRCLapRFStateControlSaveCommand()
        {
            var serialMessage = new List<byte> { ImmersionRCLapRFSOR };
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            var packetDestination = BitConverter.GetBytes((ushort)ImmersionRCLapRFTypeOfRecord.Settings);
            serialMessage.AddRange(packetDestination);
            var targetField = 0x25;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x01);
            serialMessage.Add(0x01);
            serialMessage.Add(ImmersionRCLapRFEOR);
            var length = BitConverter.GetBytes((ushort)serialMessage.Count());
            serialMessage[1] = length[0];
            serialMessage[2] = length[1];
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            var crc = BitConverter.GetBytes(immersionRCLapRFCRC16.CalcCRC16(serialMessage.ToArray()));
            serialMessage[3] = crc[0];
            serialMessage[4] = crc[1];
            serialMessage = InsertImmersionRCLapRFEscapedCharacters(serialMessage);
            this.SendBytesToDecoder(serialMessage);
        }

        private void SendImmersionRCLapRFStateControlResetCommand()
        {
            var serialMessage = new List<byte> { ImmersionRCLapRFSOR };
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            var packetDestination = BitConverter.GetBytes((ushort)ImmersionRCLapRFTypeOfRecord.StateControl);
            serialMessage.AddRange(packetDestination);
            var targetField = 0x020;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x01);
            serialMessage.Add(0xfe);
            serialMessage.Add(ImmersionRCLapRFEOR);
            var length = BitConverter.GetBytes((ushort)serialMessage.Count());
            serialMessage[1] = length[0];
            serialMessage[2] = length[1];
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            var crc = BitConverter.GetBytes(immersionRCLapRFCRC16.CalcCRC16(serialMessage.ToArray()));
            serialMessage[3] = crc[0];
            serialMessage[4] = crc[1];
            serialMessage = InsertImmersionRCLapRFEscapedCharacters(serialMessage);
            this.SendBytesToDecoder(serialMessage);
        }

        private void SendImmersionRCLapRFStateControlShutdownCommand()
        {
            var serialMessage = new List<byte> { ImmersionRCLapRFSOR };
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            var packetDestination = BitConverter.GetBytes((ushort)ImmersionRCLapRFTypeOfRecord.StateControl);
            serialMessage.AddRange(packetDestination);
            var targetField = 0x020;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x01);
            serialMessage.Add(0xff);
            serialMessage.Add(ImmersionRCLapRFEOR);
            var length = BitConverter.GetBytes((ushort)serialMessage.Count());
            serialMessage[1] = length[0];
            serialMessage[2] = length[1];
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            var crc = BitConverter.GetBytes(immersionRCLapRFCRC16.CalcCRC16(serialMessage.ToArray()));
            serialMessage[3] = crc[0];
            serialMessage[4] = crc[1];
            serialMessage = InsertImmersionRCLapRFEscapedCharacters(serialMessage);
            this.SendBytesToDecoder(serialMessage);
        }

        /// <summary>
        /// Asks for the RF settings of all pilots in one frame by listing eight PilotID fields,
        /// each with type 0x01, size 1 and a pilot ID from 1 to 8. That gives 7 + 24 + 1 = 32 bytes
        /// before escaping. The local named size holds the field type byte.
        /// </summary>
        private void SendImmersionRCLapRFGetRFSettingsCommand()
        {
            var serialMessage = new List<byte> { ImmersionRCLapRFSOR };
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            var packetDestination = BitConverter.GetBytes((ushort)ImmersionRCLapRFTypeOfRecord.RFSettings);
            serialMessage.AddRange(packetDestination);
            for (var i = 0; i < PILOT_MAX; i++)
            {
                var size = 0x01;
                serialMessage.Add((byte)size);
                serialMessage.Add(0x01);
                serialMessage.Add((byte)(i + 1));
            };

            serialMessage.Add(ImmersionRCLapRFEOR);
            var length = BitConverter.GetBytes((ushort)serialMessage.Count());
            serialMessage[1] = length[0];
            serialMessage[2] = length[1];
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            var crc = BitConverter.GetBytes(immersionRCLapRFCRC16.CalcCRC16(serialMessage.ToArray()));
            serialMessage[3] = crc[0];
            serialMessage[4] = crc[1];
            serialMessage = InsertImmersionRCLapRFEscapedCharacters(serialMessage);
            this.SendBytesToDecoder(serialMessage);
        }

        /// <summary>
        /// A request with no fields: 7 header bytes plus EOR, so the length is 8.
        /// </summary>
        private void SendImmersionRCLapRFGetDescriptorCommand()
        {
            var serialMessage = new List<byte> { ImmersionRCLapRFSOR };
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            var packetDestination = BitConverter.GetBytes((ushort)ImmersionRCLapRFTypeOfRecord.Descriptor);
            serialMessage.AddRange(packetDestination);
            serialMessage.Add(ImmersionRCLapRFEOR);
            var length = BitConverter.GetBytes((ushort)serialMessage.Count());
            serialMessage[1] = length[0];
            serialMessage[2] = length[1];
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            var crc = BitConverter.GetBytes(immersionRCLapRFCRC16.CalcCRC16(serialMessage.ToArray()));
            serialMessage[3] = crc[0];
            serialMessage[4] = crc[1];
            serialMessage = InsertImmersionRCLapRFEscapedCharacters(serialMessage);
            this.SendBytesToDecoder(serialMessage);
        }

        /// <summary>
        /// Requests time field 0x02 with a declared size of 0 and no value bytes, giving a 10-byte
        /// frame.
        /// </summary>
        private void SendImmersionRCLapRFGetGetSetTimeCommand()
        {
            var serialMessage = new List<byte> { ImmersionRCLapRFSOR };
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            var packetDestination = BitConverter.GetBytes((ushort)ImmersionRCLapRFTypeOfRecord.GetSetTime);
            serialMessage.AddRange(packetDestination);
            var targetField = 0x02;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x00);
            serialMessage.Add(ImmersionRCLapRFEOR);
            var length = BitConverter.GetBytes((ushort)serialMessage.Count());
            serialMessage[1] = length[0];
            serialMessage[2] = length[1];
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            var crc = BitConverter.GetBytes(immersionRCLapRFCRC16.CalcCRC16(serialMessage.ToArray()));
            serialMessage[3] = crc[0];
            serialMessage[4] = crc[1];
            serialMessage = InsertImmersionRCLapRFEscapedCharacters(serialMessage);
            this.SendBytesToDecoder(serialMessage);
        }

        /// <summary>
        /// Requests four GPS fields by number, each with size 0 and no value, giving 16 bytes
        /// before escaping.
        /// </summary>
        private void SendImmersionRCLapRFGetGPSCommand()
        {
            var serialMessage = new List<byte> { ImmersionRCLapRFSOR };
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            serialMessage.AddRange(new List<byte> { 0x00, 0x00 });
            var packetDestination = BitConverter.GetBytes((ushort)ImmersionRCLapRFTypeOfRecord.GPS);
            serialMessage.AddRange(packetDestination);
            var targetField = 0x020;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x00);
            targetField = 0x021;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x00);
            targetField = 0x028;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x00);
            targetField = 0x02b;
            serialMessage.Add((byte)targetField);
            serialMessage.Add(0x00);

            serialMessage.Add(ImmersionRCLapRFEOR);
            var length = BitConverter.GetBytes((ushort)serialMessage.Count());
            serialMessage[1] = length[0];
            serialMessage[2] = length[1];
            var immersionRCLapRFCRC16 = new ImmersionRCLapRFCRC16();
            var crc = BitConverter.GetBytes(immersionRCLapRFCRC16.CalcCRC16(serialMessage.ToArray()));
            serialMessage[3] = crc[0];
            serialMessage[4] = crc[1];
            serialMessage = InsertImmersionRCLapRFEscapedCharacters(serialMessage);
            this.SendBytesToDecoder(serialMessage);
        }

        /// <summary>
        /// Drops bytes from the front one at a time. When the list holds no more than the requested
        /// count it is cleared, so asking for more than remains empties the list instead of
        /// throwing.
        /// </summary>
        private void RemoveBytes(List<byte> byteline, int numberOfBytesToRemoveFromFront)
        {
            if (byteline.Count > numberOfBytesToRemoveFromFront)
            {
                for (int i = 0; i < numberOfBytesToRemoveFromFront; i++)
                {
                    byteline.Remove(byteline[0]);
                }
            }
            else
            {
                byteline.Clear();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// On a Bluetooth connection, the same three requests go out as on serial: RF settings,
        /// descriptor and GPS.
        /// </summary>
        private void _iBluetoothLEAbility_Connected(object sender, EventArgs e)
        {
            LoadSettingsOrLoadFromDecoder();
            SendImmersionRCLapRFGetDescriptorCommand();
            SendImmersionRCLapRFGetGPSCommand();
        }

        /// <summary>
        /// Casts the event arguments to BytesReceivedArguments and passes the whole array length as
        /// the byte count.
        /// </summary>
        private void _iBluetoothLEAbility_BytesReceived(object sender, EventArgs e)
        {
            var bytes = ((BytesReceivedArguments)e).Bytes;

            BluetoothSmartDataReceived(bytes, bytes.Length);
        }

        #endregion
    }
}
