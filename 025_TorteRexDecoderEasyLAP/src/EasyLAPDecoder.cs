/*
 * Connects to a timing decoder either through a serial port or through the SLABHIDTOUART
 * HID-to-UART calls, reads its byte stream, and turns each recognized record into time, status or
 * passing records. Start loops while the decoder is active: it opens the chosen connection, reads
 * until that connection ends or fails, then waits two seconds and tries again. Both read paths
 * pass raw bytes to BuildEasyLAPMessage, which keeps a running buffer and header flag between
 * calls, so a record split across two reads is still assembled. RequestTime and ResetUTCAdjustment
 * only set state that the next time record acts on, and Shutdown clears the active flag and wakes
 * the retry wait. For the HID path, a process-wide hook on CreateFileW is installed once so that
 * matching device paths are opened in shared mode.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.Decoder.EasyLAP.Protocol;
using Reloaded.Hooks;
using Reloaded.Hooks.Definitions;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace TorteRex.Decoder.EasyLAP
{
    /// <summary>
    /// Implements IDecoder by setting DecoderBase's capability fields in the constructor and
    /// forwarding all interface properties to the base class; only the connection and parsing logic
    /// is specific to this decoder.
    /// </summary>
    public class EasyLAPDecoder : DecoderBase, IDecoder
    {
        #region Constants

        /// <summary>
        /// Used both to open the HID device and, as lowercase hex text, to match device paths in
        /// CreateFileW_Hook; change the hook's strings whenever these values change.
        /// </summary>
        private const int EASYLAP_VID = 0x10C4;
        private const int EASYLAP_PID = 0x86B9;

        /// <summary>
        /// Two-second timeouts are set while the serial port opens; CONNECT_READSYNC_TIMEOUT also
        /// sets the pause between reconnect attempts in Start.
        /// </summary>
        private const int CONNECT_READSYNC_TIMEOUT = 2000;
        private const int CONNECT_WRITESYNC_TIMEOUT = 2000;
        /// <summary>
        /// Ten-second timeouts apply once the port is open; if no data arrives for that long, the
        /// serial read throws, the connection ends, and Start reconnects.
        /// </summary>
        private const int READSYNC_TIMEOUT = 10000;
        private const int WRITESYNC_TIMEOUT = 10000;
        /// <summary>
        /// Size of the buffer passed to each HID read, so a single read returns at most 100 bytes.
        /// </summary>
        private const int BUFFER_SIZE = 100;

        /// <summary>
        /// Each start byte's value also serves as its record's length: the parser treats a passing
        /// record as 13 bytes and a time record as 11. It uses these constants to match byte 0 and
        /// to count and trim the buffer.
        /// </summary>
        private const int EasyLAPPassingRecordSOR = 0x0D; // 13 start of record decimal
        private const int EasyLAPTimeRecordSOR = 0x0B; // 11 start of record decimal

        #endregion

        #region Private Fields

        /// <summary>
        /// Becomes true once bytes 0 and 2 of _message match a record type. Until then, the parser
        /// drops leading bytes one at a time; afterwards, it waits for the full record length.
        /// </summary>
        private bool _isHeaderFound = false;

        #endregion

        #region USBDirect

        /// <summary>
        /// Handle from HidUart_Open; zero means no device is open, and StartHIDUART's finally block
        /// checks this before closing.
        /// </summary>
        private IntPtr _easyLAPDevice = 0;
        /// <summary>
        /// Set by RequestTime and cleared by the next decoded time record, so each request yields
        /// at most one time decoder record and at most one UTC adjustment.
        /// </summary>
        private bool _requestTimeTrigger = false;

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode, SetLastError = true)]
        private delegate IntPtr CreateFileWDelegate(
            string lpFileName,
            uint dwDesiredAccess,
            uint dwShareMode,
            IntPtr lpSecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            IntPtr hTemplateFile);

        // holds the hook for the lifetime of the process
        private static IHook<CreateFileWDelegate> _createFileHook;
        /// <summary>
        /// Runs in place of CreateFileW for every call in the process once the hook is active. Only
        /// paths that contain both the VID and the PID text, in any letter case, get the read and
        /// write share bits added; all other calls pass through unchanged.
        /// </summary>
        private static IntPtr CreateFileW_Hook(
            string lpFileName,
            uint dwDesiredAccess,
            uint dwShareMode,
            IntPtr lpSecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            IntPtr hTemplateFile)
        {
            // The ?. guards against a null file name: the comparison with true is then false, so
            // the call is forwarded untouched.
            if (lpFileName?.Contains("vid_10c4", StringComparison.OrdinalIgnoreCase) == true
                && lpFileName?.Contains("pid_86b9", StringComparison.OrdinalIgnoreCase) == true)
            {
                // open the device in shared mode
                dwShareMode |= 0x00000003; // FILE_SHARE_READ | FILE_SHARE_WRITE
            }

            // call the original (unpatched) CreateFileW via the hook
            return _createFileHook.OriginalFunction(
                lpFileName, dwDesiredAccess, dwShareMode,
                lpSecurityAttributes, dwCreationDisposition,
                dwFlagsAndAttributes, hTemplateFile);
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Bytes received but not yet consumed as a record; both read paths append to it through
        /// BuildEasyLAPMessage. StartSerialUSB replaces it with an empty list on each connect.
        /// </summary>
        private List<byte> _message = new List<byte>();

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the base class capability flags: only USB serial and USB direct are offered, which
        /// matches the two connection types Start handles. Both retrieval modes are reported as
        /// unavailable, which matches the empty retrieval methods.
        /// </summary>
        public EasyLAPDecoder(IBluetoothLEAbility iBluetoothLEAbility) : base(iBluetoothLEAbility)
        {
            _type = DecoderType.EasyLAP;
            _decoderReaderType = DecoderReaderType.PassingReader;

            // Starts with no UTC adjustment; the adjustment is computed from the first time record
            // that arrives after RequestTime.
            _isUTCAdjustmentCompleted = false;
            _decoderMicrosecondsUTCAdjustment = 0;

            _isConnectionSettingsAvailable = true;
            _isUSBSerialAvailable = true;
            _isUSBSerialAdvancedOptionsAvailable = false;
            _isEthernetAvailable = false;
            _isBluetoothSmartAvailable = false;
            _isUSBDirectAvailable = true;

            _isRetrievalByPassingNumberRangeAvailable = false;
            _isRetrievalByDateTimeRangeAvailable = false;

            _isTimelineNumberingConfigurable = true;
        }

        #endregion

        #region Interface Methods

        /// <summary>
        /// Blocks the calling thread until Shutdown clears _isActive. Each pass runs one connection
        /// to completion; whether it returns, fails or throws, the loop waits on the retry event
        /// for up to two seconds and then reconnects. Any connection type other than USB serial or
        /// USB direct does nothing, so the loop only waits and repeats.
        /// </summary>
        public void Start()
        {
            _isStarted = true;

            // keep connection running while active
            while (_isActive)
            {
                // A new event is created on each pass; Shutdown sets whichever event is current,
                // so the wait below ends at once instead of running the full two seconds.
                _retryConnectionEvent = new AutoResetEvent(false);

                try
                {
                    switch (_connectionType)
                    {
                        case DecoderConnectionType.USBSerial:
                            {
                                StartSerialUSB();
                                break;
                            }
                        case DecoderConnectionType.USBDirect:
                            {
                                StartHIDUART();
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    // A failure such as a serial read timing out is reported here, and the loop
                    // goes on to retry instead of ending Start.
                    _decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
                }

                // try again in 2 seconds...
                _retryConnectionEvent.WaitOne(CONNECT_READSYNC_TIMEOUT);
            }
        }

        /// <summary>
        /// Clears the stored offset and flags a time request, so the next time record recomputes
        /// the UTC adjustment and sets the status to Connected again.
        /// </summary>
        public void ResetUTCAdjustment()
        {
            _decoderMicrosecondsUTCAdjustment = 0;
            _isUTCAdjustmentCompleted = false;
            RequestTime();
        }

        /// <summary>
        /// Only sets a flag; no command is sent to the decoder, and the request is served by the
        /// next time record that arrives on the open connection.
        /// </summary>
        public void RequestTime()
        {
            _requestTimeTrigger = true;
        }

        /// <summary>
        /// Does nothing for this decoder; the frequency argument is ignored.
        /// </summary>
        public void ResetCalibration(long? frequency)
        {
        }

        /// <summary>
        /// Ends Start's loop once the current connection returns, and wakes its retry wait. Both
        /// read loops also check _isActive between reads, so a read that is already blocked must
        /// finish or time out first.
        /// </summary>
        public void Shutdown()
        {
            _isActive = false;
            _retryConnectionEvent.Set();
        }

        /// <summary>
        /// Settings are not stored: loading ignores the XML, and GetSettingsXML returns null.
        /// </summary>
        public void LoadSettingsXML(string settingsXML) { }

        public string GetSettingsXML()
        {
            return null;
        }

        /// <summary>
        /// Both retrieval overloads do nothing, since the constructor reports neither retrieval
        /// mode as available.
        /// </summary>
        public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
        {
        }

        public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens the serial port and reads in a loop until a read returns zero bytes, a read
        /// throws, or the decoder is deactivated. With no port name, it returns at once and Start
        /// retries after its pause. The finally block closes the port and sets the status to
        /// Initializing however the loop ends.
        /// </summary>
        private void StartSerialUSB()
        {
            if (_portName == null)
            {
                return;
            }

            _serialPort = new SerialPort();
            _serialPort.PortName = _portName;
            _serialPort.BaudRate = 38400;
            _serialPort.Parity = Parity.None;
            _serialPort.DataBits = 8;
            _serialPort.StopBits = StopBits.One;
            _serialPort.Handshake = Handshake.None;
            _serialPort.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
            _serialPort.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;

            // Each connection starts with an empty buffer and no header, so bytes left over from
            // an earlier connection cannot be taken as the start of a record.
            _isHeaderFound = false;
            _message = new List<byte>();

            try
            {
                _serialPort.Open();

                // The longer timeouts replace the connect timeouts once Open succeeds.
                _serialPort.ReadTimeout = READSYNC_TIMEOUT;
                _serialPort.WriteTimeout = WRITESYNC_TIMEOUT;

                // Forces a fresh UTC adjustment from the first time record on this connection; the
                // status changes to Connected only when that record is decoded.
                _isUTCAdjustmentCompleted = false;
                RequestTime();

                // This buffer is reused for every read; SerialDataReceived copies only the bytes
                // just read, so leftovers from a longer earlier read are not parsed.
                var receiveBuffer = new byte[8192];
                int bytesRead = 0;

                do
                {
                    // Blocks until data arrives; if none comes within READSYNC_TIMEOUT, the read
                    // throws, and the exception passes through the finally block to Start.
                    bytesRead = _serialPort.BaseStream.Read(receiveBuffer, 0, receiveBuffer.Length);
                    if (bytesRead > 0)
                    {
                        SerialDataReceived(receiveBuffer, bytesRead);
                    }
                }
                while (bytesRead > 0 && _isActive);
            }
            finally
            {
                CloseUSBSerialConnection();
                ChangeStatus(DecoderStatus.Initializing);
            }
        }

        /// <summary>
        /// Trims the shared receive buffer to the bytes actually read, then parses them. An
        /// exception that escapes the parser sets the status back to Initializing but is not
        /// rethrown, so the read loop continues.
        /// </summary>
        private void SerialDataReceived(byte[] data, int bytesToRead)
        {
            data = data.Take(bytesToRead).ToArray();

            try
            {
                BuildEasyLAPMessage(data);
            }
            catch
            {
                ChangeStatus(DecoderStatus.Initializing);
            }
        }

        /// <summary>
        /// Installs the CreateFileW hook on first use and opens the first HID device that accepts
        /// EASYLAP_VID and EASYLAP_PID. It then reads the device version, sets the UART to the same
        /// 38400 8N1 settings as the serial path, and reads until an error or deactivation. Every
        /// early return lands in the finally block, which closes any open handle and sets the
        /// status to Initializing; Start then retries.
        /// </summary>
        private void StartHIDUART()
        {
            // --- USBDirect ---
            try
            {
                // The hook is static and kept for the life of the process, so it is created only
                // on the first USB direct connection, and later reconnects reuse it. It is active
                // before any HidUart_Open call, so any CreateFileW call made during that open is
                // already hooked.
                if (_createFileHook == null)
                {
                    var dll = NativeLibrary.Load("kernel32.dll");
                    var proc = NativeLibrary.GetExport(dll, "CreateFileW");
                    _createFileHook = new ReloadedHooks()
                        .CreateHook<CreateFileWDelegate>(CreateFileW_Hook, proc)
                        .Activate();
                }

                int status = -1;

                uint numDevs = 0;
                // If the count call fails, the attempt ends and Start retries after its pause. If
                // the count is zero, the loop below is skipped and no device is opened.
                status = SLABHIDTOUART.HidUart_GetNumDevices(ref numDevs, 0 , 0);
                if (status != SLABHIDTOUART.HID_UART_SUCCESS)
                    return;

                bool opened = false;
                for (uint i = 0; i < numDevs; i++)
                {
                    // Reset before each attempt so the handle reflects only the current open call.
                    _easyLAPDevice = IntPtr.Zero;

                    status = SLABHIDTOUART.HidUart_Open(ref _easyLAPDevice, i, EASYLAP_VID, EASYLAP_PID);

                    if (status == SLABHIDTOUART.HID_UART_SUCCESS)
                    {
                        opened = true;
                        break;
                    }
                }

                // Returning here skips configuration and reading; the finally block still sets the
                // status to Initializing.
                if (!opened)
                    return;

                // Set before the UART is configured, so the first time record read on this
                // connection recomputes the UTC adjustment.
                _isUTCAdjustmentCompleted = false;
                RequestTime();

                byte partNum = 0;
                byte version = 0;
                status = SLABHIDTOUART.HidUart_GetPartNumber(_easyLAPDevice, ref partNum, ref version);
                if (status != SLABHIDTOUART.HID_UART_SUCCESS)
                    return;
                
                // set firmware version
                FirmwareVersion = version.ToString();

                uint baud = 38400;
                byte dataBits = SLABHIDTOUART.HID_UART_EIGHT_DATA_BITS;
                byte parity = SLABHIDTOUART.HID_UART_NO_PARITY;
                byte stopBits = SLABHIDTOUART.HID_UART_SHORT_STOP_BIT;
                byte flowControl = SLABHIDTOUART.HID_UART_NO_FLOW_CONTROL;

                status = SLABHIDTOUART.HidUart_SetUartConfig(_easyLAPDevice, baud, dataBits, parity, stopBits, flowControl);
                if (status != SLABHIDTOUART.HID_UART_SUCCESS)
                    return;

                // Both _USBDirectActive and _isActive are checked before every read; clearing
                // either one ends the loop after the current read returns.
                _USBDirectActive = true;

                while (_USBDirectActive && _isActive)
                {
                    // A new 100-byte buffer is used for each read and trimmed below to
                    // numBytesRead before parsing.
                    byte[] buf = new byte[BUFFER_SIZE];
                    uint numBytesRead = 0;

                    status = SLABHIDTOUART.HidUart_Read(_easyLAPDevice, buf, BUFFER_SIZE, ref numBytesRead);

                    // ignore HID_UART_READ_TIMED_OUT
                    if (status != SLABHIDTOUART.HID_UART_SUCCESS && status != SLABHIDTOUART.HID_UART_READ_TIMED_OUT)
                        break;
                 
                    // After a timed-out read, the count passed on is whatever HidUart_Read
                    // reported; a count of zero gives an empty array, which the parser ignores.
                    var data = buf.Take((int)numBytesRead).ToArray();
                    BuildEasyLAPMessage(data);
                }
            }
            finally
            {
                // Closes only a handle that was actually opened, then clears it so the next
                // attempt starts from zero.
                if (_easyLAPDevice != IntPtr.Zero)
                {
                    SLABHIDTOUART.HidUart_Close(_easyLAPDevice);
                    _easyLAPDevice = IntPtr.Zero;
                }
                ChangeStatus(DecoderStatus.Initializing);
            }
        }

        /// <summary>
        /// Appends each byte to _message and advances a small state machine: first it looks for a
        /// header, then it waits until the buffer holds a full record and decodes it. Because the
        /// buffer and header flag are fields, a record split across two reads is completed by the
        /// next call. Every byte is logged as two hex digits, and a newline is logged after each
        /// decoded or dropped record.
        /// </summary>
        private void BuildEasyLAPMessage(byte[] data)
        {
            foreach (byte dataByte in data)
            {
                _message.Add(dataByte);

                _decoderManager.OnLoggingRequest(this, string.Format("{0:X2} ", dataByte));

                if (_isHeaderFound == false)
                {
                    // A header needs bytes 0 and 2; byte 1 is not checked. If they do not match,
                    // the first byte is dropped and the test runs again on the next byte. For
                    // example, receiving 00 0B 05 83 first checks 00 0B 05 and drops 00, then
                    // checks 0B 05 83 and finds a time record header.
                    if (_message.Count >= 3)
                    {
                        if ((_message[0] == EasyLAPTimeRecordSOR && _message[2] == 0x83)   // time record
                            || (_message[0] == EasyLAPPassingRecordSOR && _message[2] == 0x84))  // passing record
                        {
                            _isHeaderFound = true;
                        }
                        else
                        {
                            // not beginning of a message
                            _message = _message.GetRange(1, _message.Count - 1);
                        }
                    }
                }
                // decode time record...
                else if (_isHeaderFound == true)
                {
                    // A decoding exception is swallowed at the end of this block, so the remaining
                    // bytes of the current read are still processed; the buffer and header flag
                    // are left as they were.
                    try
                    {
                        // A time record is decoded only when the buffer reaches 11 bytes. A
                        // passing record's header does not pass this test because byte 0 differs,
                        // so it keeps collecting until 13 bytes.
                        if (_message.Count >= EasyLAPTimeRecordSOR && _message[0] == EasyLAPTimeRecordSOR && _message[2] == 0x83)
                        {
                            // Bytes 3 to 6 are read as an unsigned 32-bit second count in the
                            // machine's byte order, little-endian on usual hosts. The count is widened
                            // to long before it is scaled, so the product cannot overflow: bytes 10 00
                            // 00 00 give 16 s, or 16,000,000 µs, and the largest count, 4,294,967,295 s,
                            // still fits as about 4.29e15 µs.
                            long systemTimeMicroseconds = (long)BitConverter.ToUInt32(_message.ToArray(), 3) * 1000000;

                            // A status record is sent for every time record, but a time decoder
                            // record is sent only after RequestTime. The UTC adjustment is
                            // computed only on the first such request after a reset, which is also
                            // where the status first becomes Connected.
                            if (_requestTimeTrigger)
                            {
                                _requestTimeTrigger = false;

                                if (!_isUTCAdjustmentCompleted)
                                {
                                    DecoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(systemTimeMicroseconds);
                                    IsUTCAdjustmentCompleted = true;

                                    ChangeStatus(DecoderStatus.Connected);
                                }

                                SendTimeDecoderRecord(systemTimeMicroseconds, null);
                            }

                            // create status string...
                            string statusString = string.Empty;
                            // The raw record bytes, each as two hex digits followed by a space,
                            // are sent along with the status record.
                            foreach (byte statusByte in _message)
                            {
                                statusString += string.Format("{0:X2} ", statusByte);
                            }

                            SendStatusDecoderRecord(systemTimeMicroseconds, statusString);

                            // Keeps any bytes after the 11-byte record; because bytes are handled
                            // one at a time, the buffer is exactly 11 bytes long here and ends up
                            // empty.
                            _message = _message.GetRange(EasyLAPTimeRecordSOR, _message.Count - EasyLAPTimeRecordSOR);
                            _isHeaderFound = false;

                            _decoderManager.OnLoggingRequest(this, Environment.NewLine);
                        }
                        // decode passing record...
                        else if (_message.Count >= EasyLAPPassingRecordSOR && _message[0] == EasyLAPPassingRecordSOR && _message[2] == 0x84)
                        {
                            // Bytes 3 to 6 hold the passing number and bytes 7 to 10 the passing
                            // time in whole seconds, both read as unsigned 32-bit values in host
                            // byte order. Byte 11 becomes the car ID and byte 12 the transponder
                            // number. For example, time bytes 3C 00 00 00 give 60 s, or 60,000,000
                            // µs.
                            long passingNumber = BitConverter.ToUInt32(_message.ToArray(), 3);
                            long decoderMicrosecondsPassingTime = (long)BitConverter.ToUInt32(_message.ToArray(), 7) * 1000000;
                            byte transponderDialChar = _message[11];
                            byte transponderIDChar = _message[12];

                            // create status string...
                            string statusString = string.Empty;
                            foreach (byte statusByte in _message)
                            {
                                statusString += string.Format("{0:X2} ", statusByte);
                            }

                            // Only the time, passing number, car ID, transponder number and raw
                            // bytes are filled in for this transponder type; every other field is
                            // sent as null.
                            SendPassingRecordViewModel(
                                 decoderMicroseconds: decoderMicrosecondsPassingTime,
                                 transponderType: TransponderType.EasyLAP,
                                 passingNumber: passingNumber,
                                 carID: (long)transponderDialChar,
                                 band: null,
                                 channel: null,
                                 transponderNumber: (long)transponderIDChar,
                                 videoFrequency: null,
                                 laneNumber: null,
                                 numberOfHits: null,
                                 signalStrength: null,
                                 voltage: null,
                                 temperatureCelcius: null,
                                 rawRecordData: statusString);

                            // As with time records, this trims exactly the 13 record bytes and
                            // leaves the buffer empty.
                            _message = _message.GetRange(EasyLAPPassingRecordSOR, _message.Count - EasyLAPPassingRecordSOR);
                            _isHeaderFound = false;

                            _decoderManager.OnLoggingRequest(this, Environment.NewLine);
                        }
                        else if (_message.Count >= EasyLAPPassingRecordSOR)
                        {
                            // Reached when a header was found but the buffer passed 13 bytes
                            // without matching either record. With a 13-byte buffer, the first 11
                            // bytes are discarded and the last 2 are searched again for a header.
                            _message = _message.GetRange(EasyLAPTimeRecordSOR, _message.Count - EasyLAPTimeRecordSOR);
                            _isHeaderFound = false;

                            _decoderManager.OnLoggingRequest(this, Environment.NewLine);
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }

        #endregion

        #region Interface Properties

        /// <summary>
        /// Every IDecoder member from here on is an explicit implementation that forwards to the
        /// DecoderBase member of the same name with no added logic, so behaviour for these values
        /// lives in the base class.
        /// </summary>
        long IDecoder.TrackDecoderLID
        {
            get
            {
                return base.TrackDecoderLID;
            }
            set
            {
                base.TrackDecoderLID = value;
            }
        }

        DecoderType IDecoder.Type
        {
            get
            {
                return base.Type;
            }
            set
            {
                base.Type = value;
            }
        }

        DecoderReaderType IDecoder.ReaderType
        {
            get
            {
                return base.ReaderType;
            }
        }

        /// <summary>
        /// Read-only here; the parser sets this flag and the adjustment through the base class
        /// properties when it decodes the first requested time record.
        /// </summary>
        bool IDecoder.IsUTCAdjustmentCompleted
        {
            get
            {
                return base.IsUTCAdjustmentCompleted;
            }
        }

        long IDecoder.DecoderMicrosecondsUTCAdjustment
        {
            get
            {
                return base.DecoderMicrosecondsUTCAdjustment;
            }
        }

        bool IDecoder.GPSInUse
        {
            get
            {
                return base.GPSInUse;
            }
            set
            {
                base.GPSInUse = value;
            }
        }

        int IDecoder.GPSSatelliteCount
        {
            get
            {
                return base.GPSSatelliteCount;
            }
            set
            {
                base.GPSSatelliteCount = value;
            }
        }

        int IDecoder.Noise
        {
            get
            {
                return base.Noise;
            }
            set
            {
                base.Noise = value;
            }
        }

        string IDecoder.Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        string IDecoder.ShortName
        {
            get
            {
                return base.ShortName;
            }
            set
            {
                base.ShortName = value;
            }
        }

        string IDecoder.ImageSource
        {
            get
            {
                return base.ImageSource;
            }
        }

        string IDecoder.HorizontalAlignment
        {
            get
            {
                return base.HorizontalAlignment;
            }
        }

        bool IDecoder.IsConnectionSettingsAvailable
        {
            get
            {
                return base.IsConnectionSettingsAvailable;
            }
        }

        bool IDecoder.IsUSBSerialAvailable
        {
            get
            {
                return base.IsUSBSerialAvailable;
            }
        }

        bool IDecoder.IsUSBSerialAdvancedOptionsAvailable
        {
            get
            {
                return base.IsUSBSerialAdvancedOptionsAvailable;
            }
        }

        bool IDecoder.IsEthernetAvailable
        {
            get
            {
                return base.IsEthernetAvailable;
            }
        }

        bool IDecoder.IsBluetoothSmartAvailable
        {
            get
            {
                return base.IsBluetoothSmartAvailable;
            }
        }

        bool IDecoder.IsUSBDirectAvailable
        {
            get
            {
                return base.IsUSBDirectAvailable;
            }
        }

        DecoderConnectionType IDecoder.ConnectionType
        {
            get
            {
                return base.ConnectionType;
            }
            set
            {
                base.ConnectionType = value;
            }
        }

        string IDecoder.IPAddress
        {
            get
            {
                return base.IPAddress;
            }
            set
            {
                base.IPAddress = value;
            }
        }

        string IDecoder.PortName
        {
            get
            {
                return base.PortName;
            }
            set
            {
                base.PortName = value;
            }
        }

        string IDecoder.BluetoothName
        {
            get
            {
                return base.BluetoothName;
            }
            set
            {
                base.BluetoothName = value;
            }
        }

        string IDecoder.BluetoothAddress
        {
            get
            {
                return base.BluetoothAddress;
            }
            set
            {
                base.BluetoothAddress = value;
            }
        }

        DecoderStatus IDecoder.DecoderStatus
        {
            get
            {
                return base.DecoderStatus;
            }
        }

        bool IDecoder.IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                base.IsSelected = value;
            }
        }

        bool IDecoder.IsActive
        {
            get
            {
                return base.IsActive;
            }
            set
            {
                base.IsActive = value;
            }
        }

        bool IDecoder.IsPrimary
        {
            get
            {
                return base.IsPrimary;
            }
            set
            {
                base.IsPrimary = value;
            }
        }

        bool IDecoder.IsSecondary
        {
            get
            {
                return base.IsSecondary;
            }
            set
            {
                base.IsSecondary = value;
            }
        }

        long IDecoder.OrderNumber
        {
            get
            {
                return base.OrderNumber;
            }
            set
            {
                base.OrderNumber = value;
            }
        }

        bool IDecoder.IsTimelineNumberingConfigurable
        {
            get
            {
                return base.IsTimelineNumberingConfigurable;
            }
        }

        bool IDecoder.IsCheckIn
        {
            get
            {
                return base.IsCheckIn;
            }
            set
            {
                base.IsCheckIn = value;
            }
        }

        bool IDecoder.IsStagingLine
        {
            get
            {
                return base.IsStagingLine;
            }
            set
            {
                base.IsStagingLine = value;
            }
        }

        bool IDecoder.IsStartTrigger
        {
            get
            {
                return base.IsStartTrigger;
            }
            set
            {
                base.IsStartTrigger = value;
            }
        }

        bool IDecoder.IsSixtyFootLine
        {
            get
            {
                return base.IsSixtyFootLine;
            }
            set
            {
                base.IsSixtyFootLine = value;
            }
        }

        bool IDecoder.IsMidLine
        {
            get
            {
                return base.IsMidLine;
            }
            set
            {
                base.IsMidLine = value;
            }
        }

        bool IDecoder.IsHoleShot
        {
            get
            {
                return base.IsHoleShot;
            }
            set
            {
                base.IsHoleShot = value;
            }
        }

        bool IDecoder.IsLapCounter
        {
            get
            {
                return base.IsLapCounter;
            }
            set
            {
                base.IsLapCounter = value;
            }
        }

        bool IDecoder.IsFinishLine
        {
            get
            {
                return base.IsFinishLine;
            }
            set
            {
                base.IsFinishLine = value;
            }
        }

        long IDecoder.SectorOrderNumberBefore
        {
            get
            {
                return base.SectorOrderNumberBefore;
            }
            set
            {
                base.SectorOrderNumberBefore = value;
            }
        }

        long IDecoder.SectorOrderNumberAfter
        {
            get
            {
                return base.SectorOrderNumberAfter;
            }
            set
            {
                base.SectorOrderNumberAfter = value;
            }
        }

        long IDecoder.SplitOrderNumberBefore
        {
            get
            {
                return base.SplitOrderNumberBefore;
            }
            set
            {
                base.SplitOrderNumberBefore = value;
            }
        }

        long IDecoder.SplitOrderNumberAfter
        {
            get
            {
                return base.SplitOrderNumberAfter;
            }
            set
            {
                base.SplitOrderNumberAfter = value;
            }
        }

        long? IDecoder.SegmentOrderNumberBefore
        {
            get
            {
                return base.SegmentOrderNumberBefore;
            }
            set
            {
                base.SegmentOrderNumberBefore = value;
            }
        }

        long? IDecoder.SegmentOrderNumberAfter
        {
            get
            {
                return base.SegmentOrderNumberAfter;
            }
            set
            {
                base.SegmentOrderNumberAfter = value;
            }
        }

        bool IDecoder.IsJokerLaneTrigger
        {
            get
            {
                return base.IsJokerLaneTrigger;
            }
            set
            {
                base.IsJokerLaneTrigger = value;
            }
        }

        long? IDecoder.JokerLaneOrderNumber
        {
            get
            {
                return base.JokerLaneOrderNumber;
            }
            set
            {
                base.JokerLaneOrderNumber = value;
            }
        }

        long? IDecoder.PitLaneOrderNumberBefore
        {
            get
            {
                return base.PitLaneOrderNumberBefore;
            }
            set
            {
                base.PitLaneOrderNumberBefore = value;
            }
        }

        long? IDecoder.PitLaneOrderNumberAfter
        {
            get
            {
                return base.PitLaneOrderNumberAfter;
            }
            set
            {
                base.PitLaneOrderNumberAfter = value;
            }
        }

        long? IDecoder.SpeedTrapOrderNumberBefore
        {
            get
            {
                return base.SpeedTrapOrderNumberBefore;
            }
            set
            {
                base.SpeedTrapOrderNumberBefore = value;
            }
        }

        long? IDecoder.SpeedTrapOrderNumberAfter
        {
            get
            {
                return base.SpeedTrapOrderNumberAfter;
            }
            set
            {
                base.SpeedTrapOrderNumberAfter = value;
            }
        }

        decimal? IDecoder.SpeedTrapBeforeLengthMeters
        {
            get
            {
                return base.SpeedTrapBeforeLengthMeters;
            }
            set
            {
                base.SpeedTrapBeforeLengthMeters = value;
            }
        }

        bool IDecoder.IsRetrievalByPassingNumberRangeAvailable
        {
            get
            {
                return base.IsRetrievalByPassingNumberRangeAvailable;
            }
        }

        bool IDecoder.IsRetrievalByDateTimeRangeAvailable
        {
            get
            {
                return base.IsRetrievalByDateTimeRangeAvailable;
            }
        }

        /// <summary>
        /// StartHIDUART also sets this from the device's version byte; the serial path does not set
        /// it.
        /// </summary>
        string IDecoder.FirmwareVersion
        {
            get
            {
                return base.FirmwareVersion;
            }
            set
            {
                base.FirmwareVersion = value;
            }
        }

        string IDecoder.SerialNumber
        {
            get
            {
                return base.SerialNumber;
            }
            set
            {
                base.SerialNumber = value;
            }
        }

        List<PassingRecordViewModel> IDecoder.PassingRecordViewModels
        {
            get
            {
                return base.PassingRecordViewModels;
            }
        }

        void IDecoder.AttachDecoderManager(IDecoderManager decoderManager)
        {
            AttachDecoderManager(decoderManager);
        }

        #endregion
    }
}
