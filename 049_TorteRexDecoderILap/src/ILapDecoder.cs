/*
 * Connects to a timing decoder over a serial port or a TCP socket, splits its byte stream into
 * framed records and forwards them as passing, status, error, time and version records through the
 * base class. Start loops while the decoder is active and opens one link per pass; each link sends
 * its setup requests, then reads blocks that BuildILapMessage assembles into frames running from a
 * start byte to a CR LF pair, even across reads. Each complete frame goes to ParseILapProtocol,
 * which checks the framing, runs a trailer check until one frame passes, and dispatches on the
 * record's first character. The framing fields and _firstCRCCheckPassed are shared by both links
 * and reset on each connection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TorteRex.Decoder.ILap.Protocol;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.Decoder.ILap
{
    public class ILapDecoder : DecoderBase, IDecoder
    {
        #region Constants

        /// <summary>
        /// The connect timeouts are used while the link is being opened; the serial link raises its
        /// timeouts to the READSYNC/WRITESYNC values once the port is open. Start also reuses
        /// CONNECT_READSYNC_TIMEOUT as the pause between reconnect attempts.
        /// </summary>
        private const int CONNECT_READSYNC_TIMEOUT = 2000;
        private const int CONNECT_WRITESYNC_TIMEOUT = 2000;
        private const int READSYNC_TIMEOUT = 10000;
        private const int WRITESYNC_TIMEOUT = 10000;
        
        /// <summary>
        /// Frame markers: every record starts with byte 0x01 and ends with CR (0x0D) followed by LF
        /// (0x0A). Fields inside a received record are separated by tabs.
        /// </summary>
        private const int ILapSOR = 0x01;
        private const int ILapEOR1 = 0x0D;
        private const int ILapEOR2 = 0x0A;
        private const char ILapSep = '\t';

        /// <summary>
        /// The first character of a record after the start byte is stripped picks the handler in
        /// ParseILapProtocol. '?' is only sent, as the prefix of the outgoing requests.
        /// </summary>
        private const string ILapStatus = "#";
        private const string ILapPassing = "@";
        private const string ILapRequest = "?";
        private const string ILapResponse = "$";

        #endregion

        #region Members

        /// <summary>
        /// Set once a frame has passed ValidateILapCRC, so the check runs only until it first
        /// succeeds. Start clears it on every reconnect so the check runs again for the new link.
        /// </summary>
        private bool _firstCRCCheckPassed;
        /// <summary>
        /// _isBuildingMessage is true between a start byte and the closing CR LF.
        /// _isAlmostEndingMessage is true only when the last byte added was CR. These fields and
        /// _message keep their values between reads, so a record split over two reads is rebuilt.
        /// </summary>
        private bool _isBuildingMessage;
        private bool _isAlmostEndingMessage;
        private List<byte> _message = new List<byte>();

        #endregion

        #region Constructors

        /// <summary>
        /// Only serial and Ethernet links are offered, and no historical retrieval. The UTC
        /// adjustment starts at zero and is marked incomplete until a time reset response is
        /// parsed.
        /// </summary>
        public ILapDecoder(IBluetoothLEAbility iBluetoothLEAbility)
            : base(iBluetoothLEAbility)
        {
            _type = DecoderType.ILap;
            _decoderReaderType = DecoderReaderType.Active;
            _isUTCAdjustmentCompleted = false;
            _decoderMicrosecondsUTCAdjustment = 0;

            _isConnectionSettingsAvailable = true;
            _isUSBSerialAvailable = true;
            _isUSBSerialAdvancedOptionsAvailable = false;
            _isEthernetAvailable = true;
            _isBluetoothSmartAvailable = false;
            _isUSBDirectAvailable = false;

            _isRetrievalByPassingNumberRangeAvailable = false;
            _isRetrievalByDateTimeRangeAvailable = false;

            _isTimelineNumberingConfigurable = true;
        }

        #endregion

        #region Task Management

        /// <summary>
        /// Runs until Shutdown clears _isActive. Each pass connects, blocks in the read loop of the
        /// chosen link, and returns here when that link ends.
        /// </summary>
        public void Start()
        {
            _isStarted = true;

            while (_isActive)
            {
                // Reset Time Synchronization Logic
                _firstCRCCheckPassed = false;

                // A fresh event on each pass lets Shutdown end the pause before the next reconnect
                // early. Without that signal, the WaitOne below simply times out and another
                // attempt starts.
                _retryConnectionEvent = new AutoResetEvent(false);

                try
                {
                    // Connect to the proper port
                    switch (_connectionType)
                    {
                        case DecoderConnectionType.SerialUSB:
                            StartSerialUSB();
                            break;
                        case DecoderConnectionType.Ethernet:
                            StartEthernet();
                            break;
                        // Any other connection type does nothing, so the loop just pauses and
                        // retries.
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from a link, such as a read timeout or a failed Open, are
                    // reported here rather than ending the loop. The link's own finally block has
                    // already closed it.
                    _decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
                }

                // We've made it to here because we've been disconnected for some reason.  Whether this is an error or a user
                // initiating a shutdown, we don't care.  We're going to wait a couple seconds then call the delegate to try
                // again in case it was a temporary failure (someone unplugging the cable, etc.) then we'll just continue
                // on like normal
                _retryConnectionEvent.WaitOne(CONNECT_READSYNC_TIMEOUT);
            }
        }

        #endregion

        #region IDecoder Functionality

        /// <summary>
        /// Clears the stored adjustment and asks the decoder for its time again. The adjustment is
        /// recomputed when ParseILapTimeResetRecord handles the reply.
        /// </summary>
        public void ResetUTCAdjustment()
        {
            _decoderMicrosecondsUTCAdjustment = 0;
            _isUTCAdjustmentCompleted = false;
            RequestTime();
        }

        public void RequestTime()
        {
            SendILapTimeResetCommand();
        }

        public void ResetCalibration(long? frequency)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Clearing _isActive stops both the read loops and the outer Start loop. Setting the event
        /// skips the remaining reconnect pause.
        /// </summary>
        public void Shutdown()
        {
            _isActive = false;
            _retryConnectionEvent.Set();  // Interrupts the wait to retry synchronization.  Used for a quick shutdown.
        }

        public void LoadSettingsXML(string settingsXML)
        {
        }

        public string GetSettingsXML()
        {
            return null;
        }

        /// <summary>
        /// ILAP doesn't support Historical Retrieval (Inline putting it here for future use)
        /// </summary>
        public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// ILAP doesn't support Historical Retrieval (Inline putting it here for future use)
        /// </summary>
        public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Private Methods

        #region Serial USB

        /// <summary>
        /// With no port name it returns at once, and Start pauses and retries. The port is fixed at
        /// 9600 baud, 8 data bits, no parity, one stop bit and no handshake.
        /// </summary>
        private void StartSerialUSB()
        {
            if (_portName == null)
            {
                return;
            }

            _serialPort = new SerialPort();
            _serialPort.PortName = _portName;
            _serialPort.BaudRate = 9600;
            _serialPort.Parity = Parity.None;
            _serialPort.DataBits = 8;
            _serialPort.StopBits = StopBits.One;
            _serialPort.Handshake = Handshake.None;
            _serialPort.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
            _serialPort.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;

            // The framing state is reset before Open so that nothing left from an earlier link is
            // carried into this one.
            _isBuildingMessage = false;
            _isAlmostEndingMessage = false;
            _message = new List<byte>();

            try
            {
                _serialPort.Open();

                // Adjust the timeouts to something a bit more reasonable now that we've connected
                _serialPort.ReadTimeout = READSYNC_TIMEOUT;
                _serialPort.WriteTimeout = WRITESYNC_TIMEOUT;

                // Put the ILap device into Protocol Mode
                SendILapSwitchCOMPortProtocolModeCommand();

                // Ask ILap for the firmware version
                SendILapAskVersionCommand();

                // Initiate Time Synchronization (UTC Adjustment)
                _isUTCAdjustmentCompleted = false;
                RequestTime();

                _isBuildingMessage = false;
                _isAlmostEndingMessage = false;
                _message = new List<byte>();

                var data = new byte[8192];
                var bytesRead = 0;

                do
                {
                    // Blocks until data arrives. A read that exceeds READSYNC_TIMEOUT throws; the
                    // finally block then closes the port, and Start reports the exception. A
                    // zero-byte read or a cleared _isActive ends the loop normally.
                    bytesRead = _serialPort.BaseStream.Read(data, 0, data.Length);

                    if (bytesRead > 0)
                    {
                        SerialDataReceived(data, bytesRead);
                    }
                } while (bytesRead > 0 && _isActive);
            }
            finally
            {
                CloseUSBSerialConnection();
                ChangeStatus(DecoderStatus.Disconnected);
            }
        }

        /// <summary>
        /// The buffer is reused between reads, so only the first bytesToRead bytes belong to this
        /// read. A framing or parse exception marks the decoder disconnected, but the read loop
        /// keeps running.
        /// </summary>
        private void SerialDataReceived(byte[] data, int bytesToRead)
        {
            // Remove bytes we haven't used
            data = data.Take(bytesToRead).ToArray();

            try
            {
                BuildILapMessage(data);
            }
            catch
            {
                ChangeStatus(DecoderStatus.Disconnected);
            }
        }

        #endregion

        #region Ethernet

        /// <summary>
        /// Uses TCP port 5100. An address that does not parse returns before the try block, so no
        /// close or status change happens there. A connect that is not done within the connect
        /// timeout returns inside the try, so the finally block still closes the connection and
        /// marks the decoder disconnected.
        /// </summary>
        private void StartEthernet()
        {
            int port = 5100;

            if (System.Net.IPAddress.TryParse(_ipAddress, out _) == false)
            {
                return;
            }

            try
            {
                _tcpClient = new TcpClient();
                if (_tcpClient.ConnectAsync(_ipAddress, port).Wait(CONNECT_READSYNC_TIMEOUT) == false)
                {
                    return;
                }

                _tcpClientNetworkStream = _tcpClient.GetStream();
                // Unlike the serial link, this one keeps the shorter connect timeouts for all
                // reads and writes. It sends no protocol mode request.
                using (var networkStream = _tcpClientNetworkStream)
                {
                    _tcpClientNetworkStream.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
                    _tcpClientNetworkStream.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;

                    // Ask ILap for the firmware version
                    SendILapAskVersionCommand();

                    // Initiate Time Synchronization (UTC Adjustment)
                    _isUTCAdjustmentCompleted = false;
                    RequestTime();

                    _isBuildingMessage = false;
                    _isAlmostEndingMessage = false;
                    _message = new List<byte>();

                    var data = new byte[8192];
                    var bytesRead = 0;

                    do
                    {
                        bytesRead = _tcpClientNetworkStream.Read(data, 0, data.Length);

                        if (bytesRead > 0)
                        {
                            EthernetDataReceived(data, bytesRead);
                        }
                    } while (bytesRead > 0 && _isActive);
                }
            }
            finally
            {
                CloseEthernetConnection();
                ChangeStatus(DecoderStatus.Disconnected);
            }
        }

        /// <summary>
        /// Mirrors SerialDataReceived. The buffer is trimmed to the bytes actually read, and
        /// framing or parse failures only change the status.
        /// </summary>
        private void EthernetDataReceived(byte[] data, int bytesToRead)
        {
            // Remove bytes we haven't used
            data = data.Take(bytesToRead).ToArray();

            try
            {
                BuildILapMessage(data);
            }
            catch
            {
                ChangeStatus(DecoderStatus.Disconnected);
            }
        }

        #endregion

        #region ILap Protocol

        /// <summary>
        /// Bytes before a start byte are dropped. From the start byte on, every byte is added, and
        /// the frame is handed off only when LF directly follows CR. For example, 0x01 '@' … 0x0D
        /// 0x0A is parsed, while 0x0D 'x' clears the CR flag and building goes on. A start byte
        /// seen mid-frame is added as data; it does not restart the frame.
        /// </summary>
        private void BuildILapMessage(byte[] data)
        {
            foreach (var b in data)
            {
                // If we aren't currently building a message and we get a SOR, start
                if (!_isBuildingMessage && b == ILapSOR)
                {
                    _isBuildingMessage = true;
                    _message = new List<byte>();
                }

                if (_isBuildingMessage)
                {
                    _message.Add(b);

                    if (b == ILapEOR1)
                    {
                        _isAlmostEndingMessage = true;
                    }
                    else if (_isAlmostEndingMessage && b == ILapEOR2)
                    {
                        _isBuildingMessage = false;

                        ParseILapProtocol(_message);

                        // A new list is needed because ParseILapProtocol strips the passed list in
                        // place.
                        _message = new List<byte>();
                    }
                    else
                    {
                        _isAlmostEndingMessage = false;
                    }
                }
            }
        }

        private void ParseILapProtocol(List<byte> byteline)
        {
            // The text is captured before the markers are stripped. The records forwarded below
            // therefore keep the start byte and the CR LF, and the field indexes used by later
            // parsers count from that raw text.
            var message = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
            try
            {
                if (!ValidateILapForSOREOR(byteline))
                {
                    return;
                }

                RemoveILapSOREOR(byteline);

                // On the first check that fails, the active link is closed. The pending read then
                // ends or throws, and Start reconnects.
                if (!_firstCRCCheckPassed && !ValidateILapCRC(byteline))
                {
                    // Closes the link in use, serial or Ethernet, so the read loop ends and Start
                    // reconnects.
                    if (_connectionType == DecoderConnectionType.Ethernet)
                    {
                        CloseEthernetConnection();
                    }
                    else
                    {
                        _serialPort.Close();
                    }
                    _decoderManager.OnErrorOccurred("Enhanced Protocol Error", "The hardware you are connected to does not seem compatible with the protocol selected.  Please check your settings and try again.");
                    return;
                }

                if (!_firstCRCCheckPassed)
                {
                    _firstCRCCheckPassed = true;
                }

                // The type comes from the stripped bytes, so the first character is the one after
                // the start byte. Record types with no case here are ignored.
                var recordType = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count).Substring(0, 1);
                switch (recordType)
                {
                    case ILapStatus:
                        SendStatusDecoderRecord(TimeHelper.MicrosecondsUTCNow,
                                                0,
                                                message);
                        break;

                    case ILapPassing:
                        ParseILapPassingRecord(message);
                        break;

                    case ILapResponse:
                        // Only an Error, TimeReset or AskVersion response is forwarded. Unknown
                        // codes and codes with no case here fall through.
                        switch (DetermineILapResponseType(message))
                        {
                            case ILapResponseType.Error:
                                SendErrorDecoderRecord(TimeHelper.MicrosecondsUTCNow,
                                                       message);
                                break;

                            case ILapResponseType.TimeReset:
                                // Perform Time Synchronization (UTC Adjustment Calculation) 
                                var decoderMicroseconds = ParseILapTimeResetRecord(message);

                                // As soon as we send a Decoder Time Record for the first time we will be adjust the UTC received from
                                // the SQ on the server.
                                if (decoderMicroseconds != null)
                                {
                                    SendTimeDecoderRecord(decoderMicroseconds.Value,
                                                          message);
                                }
                                break;

                            case ILapResponseType.AskVersion:
                                SendVersionDecoderRecord(TimeHelper.MicrosecondsUTCNow,
                                                                message);
                                break;
                        }
                        break;
                }
            }
            catch
            {
                // Any exception in parsing or forwarding is reported with the raw record and does
                // not stop the read loop.
                _decoderManager.OnErrorOccurred("Enhanced Parse Error", "Enhanced parsing error for record: " + message);
            }
        }

        /// <summary>
        /// Needs at least four bytes: a start byte, at least one content byte, and the CR LF pair.
        /// BuildILapMessage already guarantees the ending, so this mainly guards the length and the
        /// leading start byte.
        /// </summary>
        private bool ValidateILapForSOREOR(List<byte> byteline)
        {
            if (byteline.Count < 4)
            {
                return false;
            }

            if (byteline[0] != ILapSOR || byteline[byteline.Count - 2] != ILapEOR1 || byteline[byteline.Count - 1] != ILapEOR2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Strips the leading start bytes and then the last two bytes, the CR LF pair, working in
        /// place on the caller's list.
        /// </summary>
        private void RemoveILapSOREOR(List<byte> byteline)
        {
            for (var cnt = 0; cnt < byteline.Count; cnt++)
            {
                if (byteline[0] != ILapSOR)
                {
                    break;
                }

                byteline.RemoveAt(0);
            }

            byteline.Remove(byteline[byteline.Count - 1]);
            byteline.Remove(byteline[byteline.Count - 1]);
        }

        /// <summary>
        /// Takes the text beginning two characters after the last tab and compares it with a fixed
        /// value. If the record has no tab, LastIndexOf returns -1 and the comparison starts at
        /// index 1.
        /// </summary>
        private bool ValidateILapCRC(List<byte> byteline)
        {
            var message = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);

            if (message.Substring(message.LastIndexOf(ILapSep) + 2, message.Length - (message.LastIndexOf(ILapSep) + 2)) == "C249")
            {
                return true;
            }

            return false;
        }

        #endregion

        #region ILap Passings

        /// <summary>
        /// The fields are indexed on the raw text. Field 2 is the passing number, field 3 the
        /// transponder and field 4 the time in decimal seconds. For example, 12.345678 becomes
        /// 12345678 microseconds. A missing or non-numeric field throws to the catch in
        /// ParseILapProtocol.
        /// </summary>
        private void ParseILapPassingRecord(string message)
        {
            var recordSplit = message.Split(ILapSep);

            var utcMicroseconds = Convert.ToInt64(Convert.ToDecimal(recordSplit[4], CultureInfo.InvariantCulture) * 1000000);

            SendPassingRecordViewModel(utcMicroseconds,
                transponderType: TransponderType.ILap,
                transponderNumber: Convert.ToInt32(recordSplit[3]),
                carID: null, band: null, channel: null, videoFrequency: null, laneNumber: null,
                passingNumber: Convert.ToInt32(recordSplit[2]),
                numberOfHits: null,
                signalStrength: null,
                voltage: null,
                temperatureCelcius: null,
                rawRecordData: message);
        }

        /// <summary>
        /// If field 3 begins with the version banner, the text after the quoted "'.'" separator,
        /// with its quotes removed, becomes FirmwareVersion; for example, 'I-LapRc Decoder'.'X'
        /// gives X. Otherwise field 3 is read as an integer response code. Any parse failure or
        /// missing field gives Unknown.
        /// </summary>
        private ILapResponseType DetermineILapResponseType(string message)
        {
            try
            {
                var recordSplit = message.Split(ILapSep);

                if (recordSplit[3].StartsWith("'I-LapRc Decoder'"))
                {
                    var version = recordSplit[3].Split(new[] { "'.'" }, StringSplitOptions.RemoveEmptyEntries);
                    FirmwareVersion = version[1].Replace("'", "");

                    return ILapResponseType.AskVersion;
                }

                return (ILapResponseType)Enum.ToObject(typeof(ILapResponseType), Convert.ToInt32(recordSplit[3]));
            }
            catch
            {
                return ILapResponseType.Unknown;
            }
        }

        /// <summary>
        /// Field 1 is converted only to check that it is numeric; a bad value throws and is
        /// reported. Field 4 is scaled from seconds to microseconds. Only a zero value goes on to
        /// set the adjustment; any other value returns null and leaves the adjustment unchanged.
        /// </summary>
        private long? ParseILapTimeResetRecord(string message)
        {
            try
            {
                var recordSplit = message.Split(ILapSep);

                Convert.ToInt32(recordSplit[ 1]); // Command Repetition Counter
                var ilapTimeValue = Convert.ToInt64(Convert.ToDecimal(recordSplit[4], CultureInfo.InvariantCulture) * 1000000);

                if (ilapTimeValue != 0)
                {
                    return null;
                }

                // These are the microseconds on the Decoder/PC
                DecoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(ilapTimeValue);
                IsUTCAdjustmentCompleted = true;

                return ilapTimeValue;
            }
            catch (Exception ex)
            {
                _decoderManager.OnErrorOccurred("Parse ILap Time Reset Record", "An exception occurred while parsing the enhanced time record (" + message + ").  " + ex.ToString());
                return null;
            }
        }

        #endregion

        #region ILap Commands

        /// <summary>
        /// The frame is the start byte, '?', three ';', the command code, ';', argument 0, ';',
        /// then CR LF. Code 33 equals AskVersion (0x21) in ILapResponseType.
        /// </summary>
        private void SendILapAskVersionCommand()
        {
            var bytes = new List<byte>();

            bytes = new List<byte>();
            bytes.Add(ILapSOR);
            bytes.AddRange(Encoding.ASCII.GetBytes(ILapRequest));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.AddRange(Encoding.ASCII.GetBytes("33"));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.AddRange(Encoding.ASCII.GetBytes("0"));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.Add(ILapEOR1);
            bytes.Add(ILapEOR2);

            SendBytesToDecoder(bytes, 0);
        }

        /// <summary>
        /// Same layout as the version request, with code 37, which equals SwitchProtocolMode
        /// (0x25).
        /// </summary>
        private void SendILapSwitchCOMPortProtocolModeCommand()
        {
            var bytes = new List<byte>();

            bytes = new List<byte>();
            bytes.Add(ILapSOR);
            bytes.AddRange(Encoding.ASCII.GetBytes(ILapRequest));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.AddRange(Encoding.ASCII.GetBytes("37"));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.AddRange(Encoding.ASCII.GetBytes("0"));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.Add(ILapEOR1);
            bytes.Add(ILapEOR2);

            SendBytesToDecoder(bytes, 0);
        }

        // This command is sent to retrieve the current time from the decoder.
        // This command is also sent when calc the UTC adjustment.
        private void SendILapTimeResetCommand()
        {
            var bytes = new List<byte>();

            bytes.Add(ILapSOR);
            bytes.AddRange(Encoding.ASCII.GetBytes(ILapRequest));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.AddRange(Encoding.ASCII.GetBytes("11"));
            bytes.AddRange(Encoding.ASCII.GetBytes(";"));
            bytes.Add(ILapEOR1);
            bytes.Add(ILapEOR2);

            SendBytesToDecoder(bytes, 0);
        }

        #endregion

        #endregion
}
}
