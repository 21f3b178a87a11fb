/*
 * Connects to a timing decoder over TCP or a serial port, frames the incoming IDEC byte stream and
 * turns valid frames into error, passing, status or time records. Start reconnects in a loop until
 * Shutdown, and each connection runs a blocking read loop that feeds BuildIDECMessage, whose
 * framing state lives in fields cleared on each connection. A finished frame goes to
 * ParseIDECProtocol, which checks the start bytes and CRC, strips the header and trailer from the
 * list in place and dispatches on the response type. A status request goes out on each connection
 * and every ten seconds while Active, and the first status reply after a reset sets the UTC
 * adjustment.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;
using TorteRex.Decoder.Miberen.Protocol;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Timers;

namespace TorteRex.Decoder.Miberen
{
    public class MiberenDecoder : DecoderBase, IDecoder
    {
        /// <summary>
        /// The 2 s limits bound opening the port or connecting, and also the pause between retries
        /// in Start. The 20 s limits apply once connected, so a read that gets nothing for 20 s
        /// throws, which ends the connection, and Start reports it and retries.
        /// </summary>
        const int CONNECT_READSYNC_TIMEOUT = 2000;
        const int CONNECT_WRITESYNC_TIMEOUT = 2000;
        const int READSYNC_TIMEOUT = 20000;
        const int WRITESYNC_TIMEOUT = 20000;

        /// <summary>
        /// This is the Unix-epoch millisecond count at 2000-01-01. It is scaled by 1000 where it
        /// is added to microsecond values.
        /// </summary>
        const long EPOCH_MILLSECONDS_TO_JAN1ST_2000 = 946684800000;
        /// <summary>
        /// These four start bytes open every frame the parser accepts, and they also open the
        /// status request frames this class sends.
        /// </summary>
        const int IDECSOR1 = 0xB6;
        const int IDECSOR2 = 0xAB;
        const int IDECSOR3 = 0x31;
        const int IDECSOR4 = 0xE0;

        System.Timers.Timer _pingTimer;

        /// <summary>
        /// Framing state shared by BuildIDECMessage across reads: _message holds the whole frame
        /// from its first start byte, and _isBuildingMessage turns true once all four start bytes
        /// are seen.
        /// </summary>
        List<byte> _message = new List<byte>();
        bool _isBuildingMessage = false;
        /// <summary>
        /// While _idecIsGettingLength is true, the two length bytes collect in _idecMessage; the
        /// value taken from them goes to _idecLength, and _idecMessage then collects the body.
        /// </summary>
        private bool _idecIsGettingLength;
        private int _idecLength;
        private List<byte> _idecMessage = new List<byte>();

        #region Constructors
        /// <summary>
        /// Advertises connection settings and Ethernet, but not USB serial or Bluetooth. Both range
        /// retrieval flags are false, matching the retrieval methods that throw. The UTC adjustment
        /// starts cleared so that the first parsed status report sets it.
        /// </summary>
        public MiberenDecoder(IBluetoothLEAbility iBluetoothLEAbility) : base(iBluetoothLEAbility)
        {
            _type = DecoderType.Miberen;
            _decoderReaderType = DecoderReaderType.Passing;

            _isUTCAdjustmentCompleted = false;
            _decoderMicrosecondsUTCAdjustment = 0;

            _isConnectionSettingsAvailable = true;
            _isUSBSerialAvailable = false;
            _isUSBSerialAdvancedOptionsAvailable = false;
            _isEthernetAvailable = true;
            _isBluetoothSmartAvailable = false;
            _isUSBDirectAvailable = false;
            _isRetrievalByPassingNumberRangeAvailable = false;
            _isRetrievalByDateTimeRangeAvailable = false;

            _isTimelineNumberingConfigurable = true;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Blocks the calling thread until Shutdown. Each pass runs one connection to its end,
        /// reports any exception it throws, then waits up to 2 s before reconnecting.
        /// </summary>
        public void Start()
        {
            _isStarted = true;

            // The timer fires on its own thread, independent of the read loop, and sends only
            // while the status is Active.
            _pingTimer = new System.Timers.Timer();
            _pingTimer.Elapsed += _pingTimer_Elapsed;
            _pingTimer.Interval = 10000;
            _pingTimer.Start();

            while (_isActive)
            {
                _retryConnectionEvent = new AutoResetEvent(false);

                try
                {
                    // Only SerialUSB and Ethernet open a connection; any other type just waits 2 s
                    // and loops again.
                    switch (_connectionType)
                    {
                        case DecoderConnectionType.SerialUSB:
                            StartSerialUSB();
                            break;
                        case DecoderConnectionType.Ethernet:
                            StartEthernet();
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
                }

                // If Shutdown set the event while the connection was running, the event is still
                // signalled, so this wait returns at once and the loop ends.
                _retryConnectionEvent.WaitOne(CONNECT_READSYNC_TIMEOUT);
            }
        }
        
        /// <summary>
        /// Clearing the flag makes the next parsed status report recompute
        /// DecoderMicrosecondsUTCAdjustment, and RequestTime asks the decoder for that report.
        /// </summary>
        public void ResetUTCAdjustment()
        {
            _decoderMicrosecondsUTCAdjustment = 0;
            _isUTCAdjustmentCompleted = false;
            RequestTime(); 
        }

        /// <summary>
        /// The time is not returned here: the reply arrives through the read loop and is handled in
        /// ParseIDECProtocol as a status report.
        /// </summary>
        public void RequestTime()
        {
            SendIDECStatusReportCommand();
        }

        public void ResetCalibration(long? frequency = null)
        {

        }

        /// <summary>
        /// Clearing _isActive ends the read loops after their current read and ends the Start loop;
        /// setting the event cuts Start's retry wait short.
        /// </summary>
        public void Shutdown()
        {
            _pingTimer.Stop();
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
            throw new NotSupportedException();
        }

        public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Private Serial USB methods
        /// <summary>
        /// Runs one serial connection at 9600 baud, 8 data bits, no parity, one stop bit and no
        /// handshake, and blocks until a read returns nothing, _isActive is cleared, or a read
        /// throws. The finally closes the port and sets status Connecting in every case. With no
        /// port name it returns at once, and Start retries after 2 s.
        /// </summary>
        void StartSerialUSB()
        {
            if (_portName == null) { return; }
            _serialPort = new SerialPort();
            _serialPort.PortName = _portName;
            _serialPort.BaudRate = 9600;
            _serialPort.Parity = Parity.None;
            _serialPort.DataBits = 8;
            _serialPort.StopBits = StopBits.One;
            _serialPort.Handshake = Handshake.None;
            _serialPort.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
            _serialPort.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;

            // The framer fields are cleared here and again before reading, so bytes from an
            // earlier connection never join a new frame.
            _isBuildingMessage = false;
            _message = new List<byte>();
            _idecIsGettingLength = false;
            _idecLength = 0;
            _idecMessage = new List<byte>();

            try
            {
                _serialPort.Open();
                // Once the port is open, the 20 s limits replace the 2 s ones used while opening.
                _serialPort.ReadTimeout = READSYNC_TIMEOUT;
                _serialPort.WriteTimeout = WRITESYNC_TIMEOUT;

                _isUTCAdjustmentCompleted = false;
                // Clearing the flag lets the reply to this request set the UTC adjustment afresh
                // for this connection.
                RequestTime();

                _isBuildingMessage = false;
                _message = new List<byte>();
                _idecIsGettingLength = false;
                _idecLength = 0;
                _idecMessage = new List<byte>();

                Byte[] readBuffer = new Byte[8192];
                int bytesToRead = 0;
                do
                {
                    // An exception from this read leaves through the finally and reaches Start's
                    // catch, which reports it.
                    bytesToRead = _serialPort.BaseStream.Read(readBuffer, 0, readBuffer.Length);
                    if (bytesToRead > 0)
                    {
                        SerialDataReceived(readBuffer, bytesToRead);
                    }
                } while (bytesToRead > 0 && _isActive);
            }
            finally
            {
                CloseUSBSerialConnection();
                ChangeStatus(DecoderStatus.Connecting);
            }
        }

        private void SerialDataReceived(byte[] data, int bytesToRead)
        {
            // The 8 KB buffer is reused for every read, so only the first bytesToRead bytes are
            // taken; the rest may be left over from earlier, longer reads.
            data = data.Take(bytesToRead).ToArray();

            try
            {
                BuildIDECMessage(data);
            }
            catch
            {
                // A framing exception only sets status Connecting. The read loop keeps going, and
                // the next bytes received set Active again in BuildIDECMessage.
                ChangeStatus(DecoderStatus.Connecting);

            }
        }
        #endregion
        #region Private TCP Ethernet methods
        /// <summary>
        /// Connects to the fixed port 10001 at _ipAddress, which must parse as an IP address;
        /// otherwise the method returns and Start retries after 2 s. If the connect does not finish
        /// within 2 s, the method returns early, still through the finally that closes the client.
        /// A connect that fails outright makes Wait throw, and Start's catch reports it.
        /// </summary>
        void StartEthernet()
        {
            int port = 10001;
            if (System.Net.IPAddress.TryParse(_ipAddress, out _))
            {
                try
                {
                    _tcpClient = new TcpClient();
                    var connectedOrTimedOut = _tcpClient.ConnectAsync(_ipAddress, port).Wait(CONNECT_READSYNC_TIMEOUT);

                    if (!connectedOrTimedOut)
                    {
                        return;
                    }

                    // The stream is disposed at the end of this block, before the finally closes
                    // the client.
                    using (_tcpClientNetworkStream = _tcpClient.GetStream())
                    {
                        _tcpClientNetworkStream.ReadTimeout = READSYNC_TIMEOUT;
                        _tcpClientNetworkStream.WriteTimeout = WRITESYNC_TIMEOUT;

                        SendIDECStatusReportCommand();
                        _isUTCAdjustmentCompleted = false;
                        RequestTime();

                        _isBuildingMessage = false;
                        _message = new List<byte>();
                        _idecIsGettingLength = false;
                        _idecLength = 0;
                        _idecMessage = new List<byte>();

                        Byte[] readBuffer = new Byte[8192];
                        int bytesToRead = 0;
                        do
                        {
                            // Read returns 0 when the peer closes the connection, which ends the
                            // loop without an error.
                            bytesToRead = _tcpClientNetworkStream.Read(readBuffer, 0, readBuffer.Length);
                            if (bytesToRead > 0)
                            {
                                EthernetDataReceived(readBuffer, bytesToRead);
                            }
                        } while (bytesToRead > 0 && _isActive);
                    }
                }
                finally
                {
                    CloseEthernetConnection();
                    ChangeStatus(DecoderStatus.Connecting);
                }
            }
        }
        /// <summary>
        /// Handles TCP data the same way SerialDataReceived handles serial data: it trims to the
        /// bytes read and turns a framing exception into status Connecting.
        /// </summary>
        private void EthernetDataReceived(byte[] data, int bytesToRead)
        {
            data = data.Take(bytesToRead).ToArray();

            try
            {
                BuildIDECMessage(data);
            }
            catch
            {
                ChangeStatus(DecoderStatus.Connecting);
            }
        }
        #endregion
        #region IDEC methods
        /// <summary>
        /// Any received bytes set status Active, which also enables the ping timer's sends. Framing
        /// runs in three phases whose state persists across calls, so one frame may span several
        /// reads: match the four start bytes, read two length bytes, then collect body bytes until
        /// there are _idecLength plus four.
        /// </summary>
        private void BuildIDECMessage(byte[] data)
        {
            if (_decoderStatus != DecoderStatus.Active)
            {
                ChangeStatus(DecoderStatus.Active);
            }

            foreach (byte b in data)
            {
                if (!_isBuildingMessage)
                {
                    // A first start byte always restarts the prefix, even when a prefix is
                    // already held.
                    if (b == IDECSOR1)
                    {
                        _message = new List<byte>() { b };
                    }
                    else if (
                        (b == IDECSOR2 && _message.Count == 1 && _message[0] == IDECSOR1) ||
                        (b == IDECSOR3 && _message.Count == 2 && _message[0] == IDECSOR1 && _message[1] == IDECSOR2))
                    {
                        // The second and third start bytes are kept only when they directly follow
                        // the expected earlier ones, so the prefix must arrive in order.
                        _message.Add(b);
                    }
                    else if (
                        b == IDECSOR4 &&
                        _message.Count == 3 &&
                        _message[0] == IDECSOR1 &&
                        _message[1] == IDECSOR2 &&
                        _message[2] == IDECSOR3)
                    {
                        // The fourth start byte switches to the length phase with an empty
                        // _idecMessage.
                        _message.Add(b);
                        _isBuildingMessage = true;
                        _idecIsGettingLength = true;
                        _idecMessage = new List<byte>();
                    }
                    else
                    {
                        // Any other byte while the prefix is incomplete discards the partial
                        // prefix, and stray bytes between frames are dropped here.
                        _message = new List<byte>();
                    }
                }
                else
                {
                    if (_idecIsGettingLength)
                    {
                        _message.Add(b);
                        _idecMessage.Add(b);
                        // Both length bytes also stay in _message, so the CRC check later covers
                        // them.
                        if (_idecMessage.Count == 2)
                        {
                            _idecLength = (int)_idecMessage[0] | (int)_idecMessage[1];
                            _idecIsGettingLength = false;
                            _idecMessage = new List<byte>();
                        }
                    }
                    else
                    {
                        _message.Add(b);
                        _idecMessage.Add(b);
                        // For example, a length of 20 completes after 24 body bytes, which with
                        // the four start bytes and two length bytes makes a 30-byte frame.
                        if (_idecMessage.Count == _idecLength + 4)
                        {
                            _isBuildingMessage = false;
                            // _message is handed over and then replaced rather than cleared,
                            // because ParseIDECProtocol edits the list it receives in place.
                            ParseIDECProtocol(_message);
                            _message = new List<byte>();
                            _idecMessage = new List<byte>();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Unwraps the frame by cutting the list down in place: the start bytes are checked and
        /// removed, the CRC is checked, the length and CRC bytes are removed, and the two type
        /// bytes are read and removed, which leaves only the payload. A failed check drops the
        /// frame without a record, and exceptions are reported together with the frame's hex dump.
        /// </summary>
        private void ParseIDECProtocol(List<byte> byteline)
        {
            // The dump is built before anything is removed, so each record carries the whole frame
            // as received, written as two lower-case hex digits and a space per byte.
            string rawRecordData = string.Empty;
            foreach (byte b in byteline)
            {
                rawRecordData += $"{b:x2} ";
            }

            try
            {
                if (!ValidateIDECForSOREOR(byteline))
                {
                    return;
                }

                RemoveIDECSOREOR(byteline);

                // This order is required: the CRC sits in the last four bytes and covers the
                // length bytes, so it is checked after the start bytes are gone but before the
                // length and CRC bytes are removed.
                if (!ValidateIDECCRC(byteline))
                {
                    return;
                }

                RemoveIDECLengthPlusCRCValue(byteline);

                if (!ParseIDECResponseType(byteline, out IDECResponseType idecResponseType))
                {
                    return;
                }

                RemoveIDECResponseType(byteline);

                // Only the error, crossing and status types produce records; every other value,
                // listed in the enum or not, reaches default and the frame is ignored.
                switch (idecResponseType)
                {
                    case IDECResponseType.ProtocolError:
                        SendErrorDecoderRecord(TimeHelper.MicrosecondsUTCNow, rawRecordData);
                        break;
                    case IDECResponseType.CrossingReport:
                        ParseIDECCrossingReport(byteline, rawRecordData);
                        break;
                    case IDECResponseType.StatusReport:
                        // The status record is sent before the timestamp is parsed, so a timestamp
                        // that fails to parse still leaves that record, and the exception goes to
                        // the catch below.
                        SendStatusDecoderRecord(TimeHelper.MicrosecondsUTCNow, 0, rawRecordData);
                        var microsecondsUTCStatus = ParseIDECStatusReport(byteline);
                        if (microsecondsUTCStatus.HasValue)
                        {
                            SendTimeDecoderRecord(microsecondsUTCStatus.Value, rawRecordData);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                _decoderManager.OnErrorOccurred("IDEC Parse Error", $"IDEC parsing error for record: {rawRecordData}{Environment.NewLine}{ex.ToString()}");
            }
        }
        /// <summary>
        /// Requiring 16 bytes ensures that at least 6 remain after the 4 start, 2 length and 4 CRC
        /// bytes are stripped, and the two type bytes are among them.
        /// </summary>
        private bool ValidateIDECForSOREOR(List<byte> byteline)
        {
            if (byteline.Count < 16)
            {
                return false;
            }

            if (byteline[0] != IDECSOR1 || byteline[1] != IDECSOR2 || byteline[2] != IDECSOR3 || byteline[3] != IDECSOR4)
            {
                return false;
            }

            return true;
        }
        private void RemoveIDECSOREOR(List<byte> byteline)
        {
            if (byteline[0] == IDECSOR1 && byteline[1] == IDECSOR2 && byteline[2] == IDECSOR3 && byteline[3] == IDECSOR4)
            {
                byteline.RemoveRange(0, 4);
            }
        }
        /// <summary>
        /// The last four bytes hold the expected CRC, least significant byte first. The actual CRC
        /// is computed with IDECCRC32 over every byte before them, starting from 0xFFFFFFFF and
        /// inverted at the end.
        /// </summary>
        private bool ValidateIDECCRC(List<byte> byteline)
        {
            UInt32 idecCRC =
                    (((UInt32)byteline[byteline.Count - 1]) << 24) | (((UInt32)byteline[byteline.Count - 2]) << 16) |
                (((UInt32)byteline[byteline.Count - 3]) << 8) | byteline[byteline.Count - 4];

            IDECCRC32 crc32 = new IDECCRC32();
            UInt32 syndrome = 0xFFFFFFFF;
            for (int i = 0; i < byteline.Count - 4; i++)
            {
                syndrome = crc32.calc_CRC32(byteline[i], syndrome);
            }
            syndrome ^= 0xFFFFFFFF;

            if (idecCRC == syndrome)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Expects the start bytes to be removed already, so the first two bytes are the length and
        /// the last four are the CRC.
        /// </summary>
        void RemoveIDECLengthPlusCRCValue(List<byte> byteline)
        {
            byteline.RemoveRange(0, 2);
            byteline.RemoveRange(byteline.Count - 4, 4);
        }
        /// <summary>
        /// Casting an int to an enum never throws, so codes missing from the enum succeed here and
        /// reach the default branch.
        /// </summary>
        private bool ParseIDECResponseType(List<byte> byteline, out IDECResponseType idecResponseType)
        {
            try
            {
                idecResponseType = (IDECResponseType)(byteline[0] | byteline[1]);
                return true;
            }
            catch
            {
                idecResponseType = IDECResponseType.ProtocolError;
                return false;
            }
        }
        private void RemoveIDECResponseType(List<byte> byteline)
        {
            byteline.RemoveRange(0, 2);
        }
        /// <summary>
        /// Reads little-endian 32-bit fields from the payload: bytes 0-3 are timestampSeconds, 4-7
        /// alohaClock, 8-11 timestampNanoseconds, and 12-15 decoderTime, which counts whole seconds
        /// from the 2000 epoch.
        /// </summary>
        void ParseIDECCrossingReport(List<byte> byteline, string rawRecordData)
        {
            long? timestampSeconds = byteline[3] << 24 | byteline[2] << 16 | byteline[1] << 8 | byteline[0];
            long? alohaClock = byteline[7] << 24 | byteline[6] << 16 | byteline[5] << 8 | byteline[4];
            long? timestampNanoseconds = byteline[11] << 24 | byteline[10] << 16 | byteline[9] << 8 | byteline[8];

            long decoderTime = byteline[15] << 24 | byteline[14] << 16 | byteline[13] << 8 | byteline[12];

            int[] bitsAsInt = new int[1];
            // BitArray numbers bits from the least significant bit of the first byte, so bits 0-15
            // are bytes 16 and 17 read little-endian, and bits 24-31 are byte 19.
            BitArray payloadBits = new BitArray(new byte[] { byteline[16], byteline[17], byteline[18], byteline[19] });
            var noiseBitValues = new[] { payloadBits[0], payloadBits[1], payloadBits[2], payloadBits[3], payloadBits[4], payloadBits[5], payloadBits[6], payloadBits[7], payloadBits[8], payloadBits[9], payloadBits[10], payloadBits[11], payloadBits[12], payloadBits[13], payloadBits[14], payloadBits[15] };
            BitArray noiseBits = new BitArray(noiseBitValues);
            noiseBits.CopyTo(bitsAsInt, 0);
            long noise = bitsAsInt[0];


            // The noise value is a 16-bit fraction of a second. For example, decoderTime 10 and
            // noise 32768 give 10,000,000 + 500,000 + 946,684,800,000,000 = 946,684,810,500,000
            // microseconds since the Unix epoch; noise 1 adds only 15 µs because the division
            // truncates.
            long microsecondsUTC1ST2000 = decoderTime * 1000000 + noise * 1000000 / 65536 + EPOCH_MILLSECONDS_TO_JAN1ST_2000 * 1000;

            var qualityBitValues = new[] { payloadBits[24], payloadBits[25], payloadBits[26], payloadBits[27], payloadBits[28], payloadBits[29], payloadBits[30], payloadBits[31] };
            BitArray qualityBits = new BitArray(qualityBitValues);
            qualityBits.CopyTo(bitsAsInt, 0);
            UInt32 rollingBytes = (UInt32)bitsAsInt[0];

            // The division is done on integers before the cast, so a byte 19 value of 201 gives
            // 100.
            decimal imgQuality = (decimal)(rollingBytes / 2);

            SendPassingRecordViewModel(
                microsecondsUTC1ST2000,
                TimingEngine.Enums.TransponderType.IDEC,
                alohaClock,
                0,
                null,
                null,
                null,
                null,
                timestampSeconds,
                timestampNanoseconds,
                null,
                imgQuality,
                null,
                rawRecordData);
        }
        /// <summary>
        /// Expects the payload to start with an 18-byte ASCII firmware version and to hold ASCII
        /// timestamp text from offset 28 to its end.
        /// </summary>
        private long? ParseIDECStatusReport(List<byte> byteline)
        {
            FirmwareVersion = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, 18);
            string timestamp = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 28, byteline.Count - 28);

            // Parses the characters from index 10 up to six characters past the first ", ", using
            // DateTime.Parse with the current culture. For example, with ", " at index 20,
            // characters 10 through 25 are parsed. If ", " is missing or the text does not parse,
            // this throws to ParseIDECProtocol's catch.
            DateTime dateTime = DateTime.Parse(timestamp.Substring(10, timestamp.IndexOf(", ", StringComparison.Ordinal) + 6 - 10));
            long microsecondsUTC = GetMicrosecondsUTCFromIDECDateTime(dateTime);

            // Only the first status report after the flag is cleared sets the adjustment; later
            // reports just return their time.
            if (!_isUTCAdjustmentCompleted)
            {
                DecoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(microsecondsUTC);
                IsUTCAdjustmentCompleted = true;
            }

            return microsecondsUTC;
        }
        /// <summary>
        /// Sends the same fixed frame the ping timer sends: the four start bytes followed by fixed
        /// bytes.
        /// </summary>
        void SendIDECStatusReportCommand()
        {
            var bytes = new List<byte>() {
                IDECSOR1, IDECSOR2, IDECSOR3, IDECSOR4,
                0x02, 0x00,
                0x01, 0x80,
                0x6F, 0x2B, 0xF4, 0x3F };

            SendBytesToDecoder(bytes, 0);
        }
        #endregion
        #region Helpers
        /// <summary>
        /// Whole milliseconds since 2000-01-01 are scaled to microseconds and moved to the Unix
        /// epoch. For example, one second past that midnight gives 1,000,000 + 946,684,800,000,000.
        /// The cast truncates any sub-millisecond part.
        /// </summary>
        private long GetMicrosecondsUTCFromIDECDateTime(DateTime dateTime)
        {
            return (long)(dateTime.Subtract(new DateTime(2000, 1, 1)).TotalMilliseconds) * 1000 + EPOCH_MILLSECONDS_TO_JAN1ST_2000 * 1000;
        }
        /// <summary>
        /// Runs on a timer thread. A send failure is reported instead of thrown, and nothing is
        /// sent unless the status is Active.
        /// </summary>
        private void _pingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_decoderStatus == DecoderStatus.Active)
            {
                try
                {
                    var bytes = new List<byte>() {
                        IDECSOR1, IDECSOR2, IDECSOR3, IDECSOR4,
                        0x02, 0x00,
                        0x01, 0x80,
                        0x6F, 0x2B, 0xF4, 0x3F };
                    SendBytesToDecoder(bytes, 0);
                }
                catch (Exception ex)
                {
                    _decoderManager.OnErrorOccurred("_pingTimer_Tick Error", ex.ToString());
                }
            }
        }
        #endregion
    }
}
