/*
 * Drives a timing decoder over a serial port or TCP and turns its ASCII replies, each ending in CR
 * LF, into passing, time and status records. Start runs a blocking reconnect loop: each pass opens
 * the selected connection, sends the setup commands and reads until the stream ends or fails, then
 * waits up to 2 s before the next try unless Shutdown wakes it. Received bytes collect in _message
 * across reads until a CR LF pair completes a line. That line is then classified by its first
 * field and handed to a matching parser. A timer sends PING every 5 s and each PING reply marks
 * the decoder Running, while the first GETTIME reply after a reset sets the UTC adjustment.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.RaceResult.Protocol;
using TorteRex.Decoder.Shared;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;

namespace TorteRex.Decoder.RaceResult
{
    public class RaceResultDecoder : DecoderBase, IRaceResultDecoder
    {
        /// <summary>
        /// Connect-phase timeouts in milliseconds. The serial port starts with these and switches
        /// to the 10 s values once open, and 2000 also caps the TCP connect wait and the pause
        /// between reconnect attempts.
        /// </summary>
        private const int CONNECT_READSYNC_TIMEOUT = 2000;
        private const int CONNECT_WRITESYNC_TIMEOUT = 2000;
        /// <summary>
        /// Interval in ms of the PING timer created in Start.
        /// </summary>
        private const int STATUS_CHECK = 5000;
        private const int READSYNC_TIMEOUT = 10000;
        private const int WRITESYNC_TIMEOUT = 10000;

        /// <summary>
        /// Carriage return and line feed bytes. Every outgoing command ends with this pair, and an
        /// incoming line is complete only when CR is followed directly by LF.
        /// </summary>
        private const int RaceResultEOR1 = 13;
        private const int RaceResultEOR2 = 10;

        private System.Timers.Timer _statusTimer;

        /// <summary>
        /// Set when the last byte seen was CR. Together with _message it carries an incomplete line
        /// from one read to the next.
        /// </summary>
        private bool _isAlmostEndingMessage = false;
        private List<byte> _message = new List<byte>();

        /// <summary>
        /// Declares the options this decoder offers: serial USB and Ethernet, passing-number range
        /// retrieval and configurable timeline numbering. The UTC adjustment starts unset at zero.
        /// </summary>
        public RaceResultDecoder(IBluetoothLEAbility iBluetoothLEAbility) : base(iBluetoothLEAbility)
        {
            _type = DecoderType.RaceResult;
            _decoderReaderType = DecoderReaderType.Timeline1;
            _isUTCAdjustmentCompleted = false;
            _decoderMicrosecondsUTCAdjustment = 0;
            _isConnectionSettingsAvailable = true;
            _isUSBSerialAvailable = true;
            _isUSBSerialAdvancedOptionsAvailable = false;
            _isEthernetAvailable = true;
            _isBluetoothSmartAvailable = false;
            _isUSBDirectAvailable = false;
            _isRetrievalByPassingNumberRangeAvailable = true;
            _isRetrievalByDateTimeRangeAvailable = false;
            _isTimelineNumberingConfigurable = true;
        }
        #region Start / Shutdown / Reset
        /// <summary>
        /// Blocks the calling thread until Shutdown, while the status timer raises its ticks on
        /// thread pool threads.
        /// </summary>
        public void Start()
        {
            _isStarted = true;

            _statusTimer = new System.Timers.Timer();
            _statusTimer.Elapsed += new ElapsedEventHandler(_statusTimer_Elapsed);
            _statusTimer.Interval = STATUS_CHECK;
            _statusTimer.Start();

            // Each pass makes a fresh event, runs one connection until it ends, then waits up to
            // 2000 ms. Shutdown sets the event so the wait ends at once, and the cleared _isActive
            // stops the loop. A connection type other than USB or Ethernet just waits and loops
            // again.
            while (_isActive)
            {
                _retryConnectionEvent = new System.Threading.AutoResetEvent(false);
                try
                {
                    switch (_connectionType)
                    {
                        case DecoderConnectionType.USB:
                            {
                                StartSerialUSB();
                            }
                            break;
                        case DecoderConnectionType.Ethernet:
                            {
                                StartEthernet();
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
                }
                _retryConnectionEvent.WaitOne(CONNECT_READSYNC_TIMEOUT);
            }
        }

        /// <summary>
        /// Clears the adjustment and asks for the decoder clock. Because the completed flag is now
        /// false, the GETTIME reply handled by ParseGetTime recomputes the adjustment.
        /// </summary>
        public void ResetUTCAdjustment()
        {
            _decoderMicrosecondsUTCAdjustment = 0;
            _isUTCAdjustmentCompleted = false;
            RequestTime();
        }
        public void RequestTime()
        {
            SendGetTimeCommand();
        }

        public void ResetCalibration(long? frequency)
        {
        }

        public void Shutdown()
        {
            _statusTimer.Stop();
            _isActive = false;
            _retryConnectionEvent.Set();
        }

        #endregion

        #region Settings

        /// <summary>
        /// Settings are not persisted: loading ignores its input and GetSettingsXML yields null.
        /// </summary>
        public void LoadSettingsXML(string settingsXML)
        {
        }

        public string GetSettingsXML()
        {
            return null;
        }

        #endregion

        #region Record Retrieval
        /// <summary>
        /// Sends one request covering a passing-number range, and returns without sending when
        /// either bound is null or the range is reversed.
        /// </summary>
        public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
        {
            if (fromPassingNumber == null || toPassingNumber == null)
            {
                return;
            }

            if (fromPassingNumber > toPassingNumber)
            {
                return;
            }

            // The count is the plain difference, not an inclusive count. From 10 to 15 gives 5 and
            // sends "10:5" plus CR LF, and equal bounds send a count of 0.
            long numberOfPassings = (long)(toPassingNumber - fromPassingNumber);

            SendGetMultiPassing((long)fromPassingNumber, numberOfPassings);
        }
        /// <summary>
        /// Date-range retrieval is declared unavailable in the constructor, and this overload does
        /// nothing.
        /// </summary>
        public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
        {
        }
        #endregion

        #region Serial USB

        private void StartSerialUSB()
        {
            // With no port name set this returns at once, and Start simply waits and retries.
            if (_portName == null)
            {
                return;
            }

            _serialPort = new System.IO.Ports.SerialPort();
            _serialPort.PortName = _portName;
            // Fixed line settings: 19200 baud, 8 data bits, no parity, one stop bit and no flow
            // control.
            _serialPort.BaudRate = 19200;
            _serialPort.Parity = System.IO.Ports.Parity.None;
            _serialPort.DataBits = 8;
            _serialPort.StopBits = System.IO.Ports.StopBits.One;
            _serialPort.Handshake = System.IO.Ports.Handshake.None;
            _serialPort.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
            _serialPort.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;

            _isAlmostEndingMessage = false;
            _message = new List<byte>();

            try
            {
                _serialPort.Open();

                // Once open, the timeouts widen to 10 s, so the 5 s ping normally draws a reply
                // well inside the read window while the decoder answers.
                _serialPort.ReadTimeout = READSYNC_TIMEOUT;
                _serialPort.WriteTimeout = WRITESYNC_TIMEOUT;

                // Setup order: protocol version, then push mode so passings arrive unrequested,
                // then a status request, then a clock request with the adjustment flag cleared so
                // its reply recalibrates. Unlike Ethernet, no STARTOPERATION is sent.
                SetProtocolVersion();

                SetPushMode();
                SendGetStatusCommand();

                _isUTCAdjustmentCompleted = false;
                RequestTime();

                _isAlmostEndingMessage = false;
                _message = new List<byte>();

                byte[] buffer = new byte[8192];
                int receivebytes = 0;
                // Read blocks until data arrives. A return of 0 means the stream ended and a
                // timeout or I/O error throws out of the loop, so either way finally closes the
                // port and reports Stopped.
                do
                {
                    receivebytes = _serialPort.BaseStream.Read(buffer, 0, buffer.Length);

                    if (receivebytes > 0)
                    {
                        SerialDataReceived(buffer, receivebytes);
                    }
                }
                while (receivebytes > 0 && _isActive);
            }
            finally
            {
                CloseUSBSerialConnection();
                ChangeStatus(DecoderStatus.Stopped);
            }
        }
        private void SerialDataReceived(byte[] data, int bytesToRead)
        {
            // Copies only the bytes actually read, because the reused 8192-byte buffer may hold
            // older data past bytesToRead.
            data = data.Take(bytesToRead).ToArray();
            try
            {
                BuildRaceResultMessage(data);
            }
            catch
            {
                // An assembly failure marks the decoder Stopped but does not end the read loop.
                ChangeStatus(DecoderStatus.Stopped);
            }
        }
        #endregion

        #region Ethernet
        private void StartEthernet()
        {
            // Ethernet always uses TCP port 3601. An address that does not parse skips the attempt
            // entirely, so Start just waits and retries.
            int port = 3601;
            if (System.Net.IPAddress.TryParse(_ipAddress, out System.Net.IPAddress iPAddress))
            {
                try
                {
                    _tcpClient = new System.Net.Sockets.TcpClient();

                    // Allows 2000 ms to connect. On timeout the thrown exception passes through
                    // finally, which closes the connection and reports Stopped, and Start then
                    // logs it.
                    if (_tcpClient.ConnectAsync(_ipAddress, port).Wait(CONNECT_READSYNC_TIMEOUT) == false)
                    {
                        throw new Exception();
                    }

                    // The stream is held both in the shared field and in the using variable. The
                    // reads below go through the field, and the using block disposes the stream
                    // when reading ends.
                    using (System.Net.Sockets.NetworkStream networkStream = _tcpClientNetworkStream = _tcpClient.GetStream())
                    {
                        _tcpClientNetworkStream.ReadTimeout = READSYNC_TIMEOUT;
                        _tcpClientNetworkStream.WriteTimeout = WRITESYNC_TIMEOUT;

                        // Same setup as serial, plus STARTOPERATION after the protocol version and
                        // before push mode.
                        SetProtocolVersion();
                        SetOperationMode();
                        SetPushMode();
                        SendGetStatusCommand();

                        _isUTCAdjustmentCompleted = false;
                        SendGetTimeCommand();

                        _isAlmostEndingMessage = false;
                        _message = new List<byte>();

                        byte[] buffer = new byte[8192];
                        int receivebytes = 0;
                        // A 0-byte read ends the loop, and a timeout or error throws into finally.
                        do
                        {
                            receivebytes = _tcpClientNetworkStream.Read(buffer, 0, buffer.Length);

                            if (receivebytes > 0)
                            {
                                EthernetDataReceived(buffer, receivebytes);
                            }
                        }
                        while (receivebytes > 0 && _isActive);
                    }
                }
                finally
                {
                    CloseEthernetConnection();
                    ChangeStatus(DecoderStatus.Stopped);
                }
            }
        }
        private void EthernetDataReceived(byte[] data, int bytesToRead)
        {
            // Same handling as SerialDataReceived: keep only the bytes read, and let an assembly
            // failure change only the status.
            data = data.Take(bytesToRead).ToArray();
            try
            {
                BuildRaceResultMessage(data);
            }
            catch
            {
                ChangeStatus(DecoderStatus.Stopped);
            }
        }
        #endregion

        /// <summary>
        /// Appends bytes one at a time and dispatches a line when LF directly follows CR; the CR LF
        /// pair stays in the list passed on. Example: reads "PI", "NG;x\r" and "\n" give one line
        /// "PING;x\r\n", because _message and the flag persist between calls. A CR followed by any
        /// byte other than LF or CR clears the flag, and that CR stays inside the line.
        /// </summary>
        private void BuildRaceResultMessage(byte[] data)
        {
            foreach (byte b in data)
            {
                _message.Add(b);

                if (b == RaceResultEOR1)
                {
                    _isAlmostEndingMessage = true;
                }
                else if (_isAlmostEndingMessage == true && b == RaceResultEOR2)
                {
                    ParseRaceResultProtocol(_message);
                    // Starts a new list for the next line, since the finished one was handed to
                    // the parser, which alters it.
                    _message = new List<byte>(); ;
                }
                else
                {
                    _isAlmostEndingMessage = false;
                }
            }
        }

        private void ParseRaceResultProtocol(List<byte> byteline)
        {
            // Decoded before the terminator is stripped, so the error report shows the raw line.
            string textline = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);

            try
            {
                // Lines shorter than four bytes, meaning fewer than two bytes before CR LF, are
                // dropped silently.
                if (ValidateRaceResultForSOREOR(byteline) == false)
                {
                    return;
                }
                RemoveRaceResultSOREOR(byteline);

                // Only push passings, passing-range replies, time, ping and protocol replies are
                // handled. Every other kind, including Unknown, is ignored.
                switch (ParseRaceResultTypeOfRecord(byteline))
                {
                    case RaceResultTypeOfRecord.PushPassingRecord:
                        {
                            ParsePushPassingRecords(byteline);
                            break;
                        }

                    case RaceResultTypeOfRecord.Passings:
                        {
                            ParsePassings(byteline);
                            break;
                        }

                    case RaceResultTypeOfRecord.GetTime:
                        {
                            ParseGetTime(byteline);
                            break;
                        }

                    case RaceResultTypeOfRecord.Ping:
                        {
                            ParsePing(byteline);
                            break;
                        }

                    case RaceResultTypeOfRecord.GetProtocol:
                    case RaceResultTypeOfRecord.SetProtocol:
                        {
                            //ignore
                            break;
                        }
                }
            }
            catch
            {
                // Any parse exception, such as a missing field or an unparsable number, is
                // reported with the raw line, and the read loop carries on.
                _decoderManager.OnErrorOccurred("RaceResult Parse Error", "RaceResult parsing error for record: " + textline);
            }
        }

        private bool ValidateRaceResultForSOREOR(List<byte> byteline)
        {
            if (byteline.Count < 4)
            {
                return false;
            }
            if (byteline[byteline.Count - 2] != RaceResultEOR1 || byteline[byteline.Count - 1] != RaceResultEOR2)
            {
                return false;
            }
            return true;
        }
        private void RemoveRaceResultSOREOR(List<byte> byteline)
        {
            byteline.Remove(byteline[byteline.Count - 1]);
            byteline.Remove(byteline[byteline.Count - 1]);
        }

        /// <summary>
        /// Classifies by the text before the first semicolon, so a line with no semicolon is
        /// Unknown whatever it says. A numeric first field such as "12;..." counts as a passing
        /// record, which the dispatcher does not handle.
        /// </summary>
        private RaceResultTypeOfRecord ParseRaceResultTypeOfRecord(List<byte> byteline)
        {
            string textline = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
            string[] fields = textline.Split(';');
            if (fields.Length < 2)
            {
                return RaceResultTypeOfRecord.Unknown;
            }

            switch (fields[0])
            {
                case "GETPROTOCOL":
                    return RaceResultTypeOfRecord.GetProtocol;
                case "SETPROTOCOL":
                    return RaceResultTypeOfRecord.SetProtocol;
                case "PASSINGS":
                    return RaceResultTypeOfRecord.Passings;
                case "GETTIME":
                    return RaceResultTypeOfRecord.GetTime;
                case "SETTIME":
                    return RaceResultTypeOfRecord.SetTime;
                case "SETSTARTTIME":
                    return RaceResultTypeOfRecord.SetStartTime;
                case "SETGPSTIME":
                    return RaceResultTypeOfRecord.SetGPSTime;
                case "GETSTATUS":
                    return RaceResultTypeOfRecord.GetStatus;
                case "GETMODE":
                    return RaceResultTypeOfRecord.GetMode;
                case "STARTOPERATION":
                    return RaceResultTypeOfRecord.StartOperationMode;
                case "STOPOPERATION":
                    return RaceResultTypeOfRecord.StopOperationMode;
                case "PING":
                    return RaceResultTypeOfRecord.Ping;
                case "#P":
                    return RaceResultTypeOfRecord.PushPassingRecord;
                default:
                    if (long.TryParse(fields[0], out long i))
                    {
                        return RaceResultTypeOfRecord.PassingRecord;
                    }
                    return RaceResultTypeOfRecord.Unknown;
            }
        }
        /// <summary>
        /// Expects at least 16 semicolon-separated fields: 1 passing number, 2 code, 3 and 4 date
        /// and time, 5 signal strength, 6 hits, 7 transponder, 14 speed and 15 decoder id. A
        /// shorter line throws, and the caller reports it.
        /// </summary>
        private void ParsePushPassingRecords(List<byte> byteline)
        {
            string u = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
            string[] fields = u.Split(';');
            if (fields[0] != "#P")
            {
                return;
            }

            long passingNumber = long.Parse(fields[1]); //passing
            string code = fields[2]; //code            
            // Date and time are joined with a space, parsed under the current culture as local
            // time, then converted to UTC microseconds.
            long utc = TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(DateTime.Parse($"{fields[3]} {fields[4]}"));  //date time            
            // Signal strength is optional: unlike the other numeric fields, a non-numeric value is
            // passed on as null instead of failing the record.
            bool parsedStrength = long.TryParse(fields[5], out long signalStrength); //strength
            long hits = long.Parse(fields[6]);
            long transponder = long.Parse(fields[7]);                //transponder               

            decimal speed = decimal.Parse(fields[14]);                //speed
            long decoderId = long.Parse(fields[15]);                //decoderId

            // The transponder type is sent as Unknown, and the raw line travels with the record.
            SendPassingRecordViewModel(utc, TransponderType.Unknown, transponder, null, null, null, null, null, passingNumber, hits, parsedStrength ? signalStrength : null, null, null, u);
        }
        private void ParsePassings(List<byte> byteline)
        {
            // Field 1 is read as the first passing number and field 2 as the count.
            string u = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
            string[] fields = u.Split(';');
            long firstPassing = long.Parse(fields[1]); //passing
            long numberOfPassings = long.Parse(fields[2]);
        }
        private void ParseGetTime(List<byte> byteline)
        {
            string u = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
            string[] fields = u.Split(';');

            // Field 1 is the date and field 2 the time of the decoder clock, parsed as local time.
            long currentDecoderTime = TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(DateTime.Parse($"{fields[1]} {fields[2]}"));

            // Only the first reply after a reset computes the adjustment, and later replies just
            // forward the time. ResetUTCAdjustment clears the flag to force a new calculation.
            if (_isUTCAdjustmentCompleted == false)
            {
                DecoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(currentDecoderTime);
                IsUTCAdjustmentCompleted = true;
            }

            SendTimeDecoderRecord(currentDecoderTime, u);

        }
        private void ParsePing(List<byte> byteline)
        {
            // Any PING reply acts as the liveness signal: it switches the status to Running if it
            // was anything else, and records a status entry stamped with local now rather than
            // decoder time.
            if (_decoderStatus != DecoderStatus.Running)
            {
                ChangeStatus(DecoderStatus.Running);
            }
            string u = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);

            SendStatusDecoderRecord(TimeHelper.MicrosecondsUTCNow, 0, u);

        }
        /// <summary>
        /// Each command is plain ASCII text followed by CR LF, built in a list and handed to
        /// SendBytesToDecoder.
        /// </summary>
        private void SetProtocolVersion()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Encoding.ASCII.GetBytes("SETPROTOCOL;2.0"));
            buffer.Add(RaceResultEOR1);
            buffer.Add(RaceResultEOR2);

            SendBytesToDecoder(buffer, 0);
        }
        private void SetOperationMode()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Encoding.ASCII.GetBytes("STARTOPERATION"));
            buffer.Add(RaceResultEOR1);
            buffer.Add(RaceResultEOR2);

            SendBytesToDecoder(buffer, 0);
        }
        private void SetPushMode()
        {
            List<byte> buffer = new List<byte>();
            // Turns on pushed passings, which arrive as "#P" lines handled by
            // ParsePushPassingRecords.
            buffer.AddRange(Encoding.ASCII.GetBytes("SETPUSHPASSINGS;1;1"));
            buffer.Add(RaceResultEOR1);
            buffer.Add(RaceResultEOR2);

            SendBytesToDecoder(buffer, 0);
        }
        /// <summary>
        /// Range request in the form first:count, for example "10:5".
        /// </summary>
        private void SendGetMultiPassing(long firstPassingNumber, long numberOfPassings)
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Encoding.ASCII.GetBytes($"{firstPassingNumber}:{numberOfPassings}"));
            buffer.Add(RaceResultEOR1);
            buffer.Add(RaceResultEOR2);

            SendBytesToDecoder(buffer, 0);
        }
        private void SendGetTimeCommand()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Encoding.ASCII.GetBytes("GETTIME"));
            buffer.Add(RaceResultEOR1);
            buffer.Add(RaceResultEOR2);

            SendBytesToDecoder(buffer, 0);
        }
        private void SendGetStatusCommand()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Encoding.ASCII.GetBytes("GETSTATUS"));
            buffer.Add(RaceResultEOR1);
            buffer.Add(RaceResultEOR2);

            SendBytesToDecoder(buffer, 0);
        }
        private void SendPing()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Encoding.ASCII.GetBytes("PING"));
            buffer.Add(RaceResultEOR1);
            buffer.Add(RaceResultEOR2);

            SendBytesToDecoder(buffer, 0);
        }

        /// <summary>
        /// Runs on each 5000 ms tick, and the decoder's replies drive ParsePing.
        /// </summary>
        private void _statusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SendPing();
        }
    }
}
