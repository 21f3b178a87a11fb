using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;
using TorteRex.Decoder.Trackmate.Protocol;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.Decoder.Trackmate;

/// <summary>
/// Trackmate Decoder class
/// </summary>
public class TrackmateDecoder : DecoderBase, IDecoder
{
    #region private fields
    // connection related fields and properties
    private const int CONNECT_READSYNC_TIMEOUT = 2000;
    /// <summary>
    /// Short timeouts apply only while opening; once connected the longer read and write timeouts
    /// replace them.
    /// </summary>
    private const int CONNECT_WRITESYNC_TIMEOUT = 2000;
    private const int READSYNC_TIMEOUT = 10000;
    private const int WRITESYNC_TIMEOUT = 10000;

    /// <summary>
    /// Records are framed as SOR, ASCII body, then the two-byte CR LF pair; fields inside a record
    /// are tab separated.
    /// </summary>
    private const int TrackmateSOR = 0x01;
    private const int TrackmateEOR1 = 0x0D;
    private const int TrackmateEOR2 = 0x0A;
    private const char TrackmateSep = '\t';
    private const string TrackmateStatus = "#";
    private const string TrackmatePassing = "@";
    private const string TrackmateRequest = "?";
    private const string TrackmateResponse = "$";

    // Trackmate decoder validation fields
    private bool _firstCRCCheckPassed = false;
    /// <summary>
    /// Passings and status records are dropped until a version response sets this, and it is
    /// cleared on every connection attempt in Start.
    /// </summary>
    private bool _askVersionCheckPassed = false;

    // Trackmate message building fields
    private bool _isBuildingMessage = false;
    /// <summary>
    /// Set after a CR inside a record, so a record ends only on CR immediately followed by LF; a
    /// lone CR or LF in the payload does not end it.
    /// </summary>
    private bool _isAlmostEndingMessage = false;
    /// <summary>
    /// Holds a partial record across reads, since one Read may deliver part of a record or several
    /// records.
    /// </summary>
    private List<byte> _message = new List<byte>();
    #endregion private fields

    /// <summary>
    /// Constructor for a new Trackmate Decoder which is dependency injected with an <see cref="IBluetoothLEAbility"/>.
    /// </summary>
    /// <param name="iBluetoothLEAbility">Bluetooth ability object.</param>
    /// <returns>N/A.</returns>
    public TrackmateDecoder(IBluetoothLEAbility iBluetoothLEAbility) : base(iBluetoothLEAbility)
    {
        _type = DecoderType.Trackmate;
        _decoderReaderType = DecoderReaderType.CrossingReader;

        // no UTC adjustment required
        _isUTCAdjustmentCompleted = false;
        _decoderMicrosecondsUTCAdjustment = 0;

        // connection type availabilities
        _isConnectionSettingsAvailable = true;
        _isUSBSerialAvailable = true;
        _isUSBSerialAdvancedOptionsAvailable = false;
        _isEthernetAvailable = true;
        _isBluetoothSmartAvailable = false;
        _isUSBDirectAvailable = false;

        // passings and debugging retrieval availability
        _isRetrievalByPassingNumberRangeAvailable = false;
        _isRetrievalByDateTimeRangeAvailable = false;

        // number of timelines
        _isTimelineNumberingConfigurable = true;
    }

    /// <summary>
    /// Start the active decoder connection.
    /// </summary>
    /// <returns></returns>
    public void Start()
    {
        _isStarted = true;

        // Each pass is one connection attempt; the connect methods block until the link drops,
        // then the loop retries while still active.
        while (_isActive)
        {
            // reset attempt fields
            _firstCRCCheckPassed = false;
            _askVersionCheckPassed = false;

            // reset retry event
            _retryConnectionEvent = new System.Threading.AutoResetEvent(false);

            // Exceptions are reported and swallowed so one failed attempt never ends the retry
            // loop.
            try
            {
                switch (_connectionType)
                {
                    // check the connection type and call the respective connection
                    case DecoderConnectionType.SerialUSB:
                        StartSerialUSB();
                        break;
                    case DecoderConnectionType.Ethernet:
                        StartEthernet();
                        break;
                }
            }
            catch (Exception ex)
            {
                _decoderManager!.OnErrorOccurred(
                    "Decoder Connection Start Loop Error",
                    ex.ToString());
            }

            // allow for a delay between attempts or wait to be prompted by connection factory
            _retryConnectionEvent.WaitOne(CONNECT_READSYNC_TIMEOUT);
        }
    }

    /// <summary>
    /// Reset the UTC adjustment for the decoder.
    /// </summary>
    /// <returns></returns>
    public void ResetUTCAdjustment()
    {
        _decoderMicrosecondsUTCAdjustment = 0;
        _isUTCAdjustmentCompleted = false;

        RequestTime();
    }

    /// <summary>
    /// Request time from the decoder.
    /// </summary>
    /// <returns></returns>
    public void RequestTime()
    {
        SendTrackmateTimeResetCommand();
    }

    /// <summary>
    /// Reset the calibration for the decoder.
    /// </summary>
    /// <returns></returns>
    public void ResetCalibration(long? frequency = null)
    {

    }

    /// <summary>
    /// Shut down the active decoder connection.
    /// </summary>
    /// <returns></returns>
    public void Shutdown()
    {
        // stop the decoder active flag
        _isActive = false;

        // Wakes the retry wait at once so the loop sees the cleared flag instead of waiting out
        // the delay.
        _retryConnectionEvent.Set();
    }

    /// <summary>
    /// Load settings from XML.
    /// </summary>
    /// <param name="settingsXML"></param>
    /// <returns></returns>
    public void LoadSettingsXML(string settingsXML)
    {

    }

    /// <summary>
    /// Get the XML representation of the current settings.
    /// </summary>
    /// <returns></returns>
    public string? GetSettingsXML()
    {
        return null;
    }

    /// <summary>
    /// Retrieve passing records from the decoder.
    /// </summary>
    /// <param name="fromPassingNumber"></param>
    /// <param name="toPassingNumber"></param>
    /// <returns></returns>
    public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
    {

    }

    /// <summary>
    /// Retrieve passing records from the decoder.
    /// </summary>
    /// <param name="fromDateTime"></param>
    /// <param name="toDateTime"></param>
    /// <returns></returns>
    public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
    {

    }

    #region Serial USB Methods
    /// <summary>
    /// Start the USB serial connection.
    /// </summary>
    private void StartSerialUSB()
    {
        if (_portName == null)
        {
            return;
        }

        // Defaults are 9600 baud, 8 data bits, no parity, one stop bit, no handshake.
        _serialPort = new()
        {
            // apply default connection settings
            PortName = _portName,
            BaudRate = 9600,
            Parity = Parity.None,
            DataBits = 8,
            StopBits = StopBits.One,
            Handshake = Handshake.None,
            ReadTimeout = CONNECT_READSYNC_TIMEOUT,
            WriteTimeout = CONNECT_WRITESYNC_TIMEOUT
        };

        // reset fields
        _isBuildingMessage = false;
        _isAlmostEndingMessage = false;
        _message = new List<byte>();

        // The finally always closes the port and reports Inactive, whether the read loop ends by
        // zero bytes, inactivity or an exception.
        try
        {
            // open the connection to the decoder
            _serialPort.Open();

            // apply the timeouts for an established connection
            _serialPort.ReadTimeout = READSYNC_TIMEOUT;
            _serialPort.WriteTimeout = WRITESYNC_TIMEOUT;

            // NOTE: once connected, always ask for version first

            // ask the decoder for the firmware version to confirm what the actual protocol mode is
            SendTrackmateAskVersionCommand();

            // ask the decoder for the time
            _isUTCAdjustmentCompleted = false;
            // Clearing the flag first means the time command marks the adjustment complete afresh
            // for this connection.
            RequestTime();

            // reset fields
            _isBuildingMessage = false;
            // Cleared again so any bytes framed before the read loop starts never join the first
            // received record.
            _isAlmostEndingMessage = false;
            _message = new List<byte>();

            // listen for data until closed or inactive
            byte[] data = new byte[8192];
            int bytesToRead = 0;
            // A read of zero bytes ends the loop as a closed stream; a read timeout throws and
            // also ends it through the finally.
            do
            {
                // blocking call to wait for serial port data to come in
                bytesToRead = _serialPort.BaseStream.Read(data, 0, data.Length);

                // process the received data
                if (bytesToRead > 0)
                {
                    // Only the first bytesToRead bytes of the reused buffer are valid.
                    SerialDataReceived(data, bytesToRead);
                }
            }
            while (bytesToRead > 0 && _isActive);
        }
        finally
        {
            CloseUSBSerialConnection();
            ChangeStatus(DecoderStatus.Inactive);
        }
    }

    /// <summary>
    /// Receive serial data.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="bytesToRead"></param>
    private void SerialDataReceived(byte[] data, int bytesToRead)
    {
        // get valid data
        data = data.Take(bytesToRead).ToArray();

        // perform appropriate protocol handling
        try
        {
            BuildTrackmateMessage(data);
        }
        catch
        {
            /* ignore data until status update */
            ChangeStatus(DecoderStatus.Inactive);
        }
    }
    #endregion Serial USB Methods

    #region Ethernet Methods
    /// <summary>
    /// Start the ethernet connection.
    /// </summary>
    /// <returns></returns>
    private void StartEthernet()
    {
        // The network link always uses port 5100; an address that fails to parse skips the attempt
        // without a status change.
        const int port = 5100;

        // validate the IP address
        if (System.Net.IPAddress.TryParse(_ipAddress, out _))
        {
            try
            {
                // set up client and connect with a timeout
                _tcpClient = new TcpClient();
                // Waits up to the connect timeout; a timed-out connect returns through the
                // finally, which still closes and reports Inactive.
                if (!_tcpClient.ConnectAsync(_ipAddress!, port).Wait(CONNECT_READSYNC_TIMEOUT))
                {
                    // Connection timed out
                    return;
                }

                // Connection successful
                using NetworkStream networkStream = _tcpClientNetworkStream = _tcpClient.GetStream();
                {
                    _tcpClientNetworkStream.ReadTimeout = READSYNC_TIMEOUT;
                    _tcpClientNetworkStream.WriteTimeout = WRITESYNC_TIMEOUT;

                    // NOTE: once connected, always ask for version first

                    // ask the decoder for the firmware version to confirm what the actual protocol mode is
                    SendTrackmateAskVersionCommand();

                    // ask the decoder for the time
                    _isUTCAdjustmentCompleted = false;
                    RequestTime();

                    // reset fields
                    _isBuildingMessage = false;
                    _isAlmostEndingMessage = false;
                    _message = new List<byte>();

                    // process and active communication with the Trackmate decoder until inactive
                    byte[] data = new byte[8192];
                    int bytesToRead = 0;
                    do
                    {
                        // blocking call to wait for TCP network stream data to come in
                        bytesToRead = _tcpClientNetworkStream.Read(data, 0, data.Length);

                        // process the received data
                        if (bytesToRead > 0)
                        {
                            EthernetDataReceived(data, bytesToRead);
                        }
                    }
                    while (bytesToRead > 0 && _isActive);
                }
            }
            finally
            {
                CloseEthernetConnection();
                ChangeStatus(DecoderStatus.Inactive);
            }
        }
    }

    /// <summary>
    /// Receive ethernet data.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="bytesToRead"></param>
    private void EthernetDataReceived(byte[] data, int bytesToRead)
    {
        // get valid data
        data = data.Take(bytesToRead).ToArray();

        // perform appropriate protocol handling
        try
        {
            BuildTrackmateMessage(data);
        }
        catch
        {
            /* ignore data until status update */
            ChangeStatus(DecoderStatus.Inactive);
        }
    }
    #endregion Ethernet Methods

    #region Trackmate Methods
    /// <summary>
    /// Build the Trackmate message.
    /// </summary>
    /// <param name="data"></param>
    private void BuildTrackmateMessage(byte[] data)
    {
        // NOTE: accommodate 0A and 0D noise within the signal that is actually part of the payload

        for (int index = 0; index < data.Length; index++)
        {
            byte currentChar = data[index];

            // if not building a message and the 1st byte a Start of Record byte. start building the message
            if (!_isBuildingMessage && currentChar == TrackmateSOR)
            {
                _isBuildingMessage = true;
                _message = new();
            }

            if (_isBuildingMessage)
            {
                // update the message
                _message.Add(currentChar);

                // building and finding 2nd of 2 end of record bytes, indicates the end of a message
                if (currentChar == TrackmateEOR1)
                {
                    _isAlmostEndingMessage = true;
                    // The CR is kept in the buffer; the next byte decides whether the record ends.
                    continue; // there are two 0D 0A end of record bytes, wait until both are received
                }
                else if (_isAlmostEndingMessage && currentChar == TrackmateEOR2)
                {
                    _isBuildingMessage = false;

                    // send the completed message to be parsed
                    ParseTrackmateProtocol(_message);

                    // A fresh list is needed because ParseTrackmateProtocol strips bytes from the
                    // list it receives.
                    _message = new(); // start a new message
                }
                else // reset almost ending message flag
                {
                    _isAlmostEndingMessage = false;
                }
            }
        }
    }

    /// <summary>
    /// Parse the Trackmate records.
    /// </summary>
    /// <param name="byteline">Series of bytes representing a complete record as specified in the Trackmate protocol documentation.</param>
    private void ParseTrackmateProtocol(List<byte> byteline)
    {
        // Decoded before the SOR and EOR are stripped, so forwarded records and error text keep
        // the framing bytes.
        string message = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);

        try
        {
            // perform validation
            if (!ValidateTrackmateForSOREOR(byteline))
            {
                return;
            }

            // remove SOR/EOR once validated
            RemoveTrackmateSOREOR(byteline);

            // process CRC on first message
            if (_firstCRCCheckPassed == false && ValidateTrackmateCRC(byteline) == false)
            {
                // This closes whichever connection is in use.
                if (_connectionType == DecoderConnectionType.Ethernet)
                {
                    CloseEthernetConnection();
                }
                else
                {
                    _serialPort!.Close();
                }
                _decoderManager!.OnErrorOccurred("Trackmate Protocol Error", "The hardware you are connected to does not seem compatible with the protocol selected.  Please check your settings and try again.");
                return;
            }
            else if (!_firstCRCCheckPassed)
            {
                _firstCRCCheckPassed = true;
            }

            // process messages by leading identifier
            switch (Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count).Substring(0, 1))
            {
                // status update
                case TrackmateStatus:
                    // if ask version was never received, cannot proceed
                    if (!_askVersionCheckPassed)
                    {
                        break;
                    }

                    // send status decoder record
                    SendStatusDecoderRecord(TimeHelper.MicrosecondsUTCNow, 0, message);
                    break;

                // passing entry
                case TrackmatePassing:
                    // if ask version was never received, cannot proceed
                    if (!_askVersionCheckPassed)
                    {
                        break;
                    }

                    // parse and send passing record view model
                    ParseTrackmatePassingRecord(message);
                    break;

                // command responses
                case TrackmateResponse:
                    // Parsed from the framed string, so field indexes count the SOR-prefixed first
                    // field as field 0.
                    TrackmateResponseType trackmateResponseType = DetermineTrackmateResponseType(message);
                    switch (trackmateResponseType)
                    {
                        // handle error type message
                        case TrackmateResponseType.Error:
                            // send error decoder text record
                            SendErrorDecoderRecord(TimeHelper.MicrosecondsUTCNow, message);
                            break;

                        // handle enhanced ask version message
                        case TrackmateResponseType.AskVersion:
                            ParseEnhancedAskVersionRecord(message);
                            SendVersionDecoderRecord(TimeHelper.MicrosecondsUTCNow, message);
                            break;
                    }
                    break;
            }
        }
        catch
        {
            _decoderManager!.OnErrorOccurred("Trackmate Parse Error", "Trackmate parsing error for record: " + message);
        }
    }

    /// <summary>
    /// Validate that bytes leading and trailing a Trackmate record are SOR and EOR respectively.
    /// </summary>
    /// <param name="byteline"></param>
    /// <returns></returns>
    private bool ValidateTrackmateForSOREOR(List<byte> byteline)
    {
        // perform validation
        if (byteline.Count < 4)
        {
            return false;
        }
        if (byteline[0] != TrackmateSOR || byteline[byteline.Count - 2] != TrackmateEOR1 || byteline[byteline.Count - 1] != TrackmateEOR2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removes the Trackmate SOR and EOR byes at the leading and trailing indexes of a record respectively.
    /// </summary>
    /// <param name="byteline"></param>
    private void RemoveTrackmateSOREOR(List<byte> byteline)
    {
        // remove SOR
        for (int x = 0; x < byteline.Count; ++x)
        {
            if (byteline[0] != TrackmateSOR)
            {
                break;
            }

            byteline.RemoveAt(0);
        }

        // remove EOR
        byteline.Remove(byteline[byteline.Count - 1]);
        byteline.Remove(byteline[byteline.Count - 1]);
    }

    /// <summary>
    /// Perform CRC validation and return the validation result. (Always 2499).
    /// </summary>
    /// <param name="byteline"></param>
    /// <returns></returns>
    private bool ValidateTrackmateCRC(List<byte> byteline)
    {
        string message = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);

        // With no tab, LastIndexOf returns -1 and the compare starts at index 1.
        int stringIndex = message.LastIndexOf(TrackmateSep);

        // Compares the text starting two characters after the last tab, e.g. "\tX2499" passes
        // because the character after the tab is skipped.
        if (message.Substring(stringIndex + 2, message.Length - (stringIndex + 2)) == "2499")
        {
            // CRC always passes with 2499
            return true;
        }

        return false;
    }

    /// <summary>
    /// Parse and save line-level records for individual messages
    /// </summary>
    /// <param name="message"></param>
    private void ParseTrackmatePassingRecord(string message)
    { 
        // Field 2 is the line number, 3 the transponder, 4 the time in seconds, 5 raw data and 6
        // strength; a short record throws and is reported as a parse error.
        var splitMessage = message.Split(TrackmateSep);

        // calculate the microseconds since UTC now
        decimal microsecondsSinceUTCNow = Convert.ToDecimal(splitMessage[4], CultureInfo.InvariantCulture) * 1000000 /* convert to microseconds from double seconds */;

        SendPassingRecordViewModel(Convert.ToInt64(microsecondsSinceUTCNow),
            TransponderType.Unknown,
            transponderNumber: Convert.ToInt32(splitMessage[3]),
            carID: null, band: null, channel: null, videoFrequency: null, laneNumber: null,
            passingNumber: null,
            numberOfHits: null,
            signalStrength: Convert.ToInt32(splitMessage[6]),
            voltage: null, temperatureCelcius: null,
            rawRecordData: message);
    }

    /// <summary>
    /// Parse and determine Trackmate Response type
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    private TrackmateResponseType DetermineTrackmateResponseType(string message)
    {
        try
        {
            var splitMessage = message.Split(TrackmateSep);

            // NOTE: normal ask version response description in documentation says 0 and normal ask version response description has no response description bits, needs to be corrected
            if ((splitMessage[3]) == "0")
            {
                return TrackmateResponseType.AskVersion;
            }

            // otherwise use the matching response type
            return (TrackmateResponseType)Enum.ToObject(typeof(TrackmateResponseType), Convert.ToInt32(splitMessage[3]));
        }
        catch
        {
            return TrackmateResponseType.Unknown;
        }
    }

    /// <summary>
    /// Parse and save line-level records for individual messages
    /// </summary>
    /// <param name="message"></param>
    private void ParseEnhancedAskVersionRecord(string message)
    {
        try
        {
            // validate this may actually be a decoder and our CRC worked even though we're not 100% sure of it
            string[] responseParts = message.Split(TrackmateSep);
            // Five fields or fewer passes the check; longer replies leave it unset and passings
            // stay blocked.
            if (responseParts.Length <= 5)
            {
                _askVersionCheckPassed = true;
            }

            SerialNumber = string.Empty;
        }
        catch (Exception ex)
        {
            _decoderManager!.OnErrorOccurred(
               "Parse Enhanced Ask Version Record",
               "An exception occurred while parsing the enhanced ask version record (" + message + ").  " + ex.ToString());
        }
    }

    /// <summary>
    /// Send a Trackmate Ask Version command.
    /// </summary>
    private void SendTrackmateAskVersionCommand()
    {
        // construct the message to send
        List<byte> ask = new()
        {
            // sor
            0x01,

            // body - break down into chars
            0x3f, // ?
            (byte)',', // separator
            0x32, // 2
            0x30, // 0
            0x32, // 2
            (byte)',', // separator
            0x30, // 0
            (byte)',', // separator
            0x33, // 3
            0x33, // 3
            (byte)',', // separator
            0x30, // 0
            (byte)',', // separator
            
            // eor
            0x0d,
            0x0a
        };

        // send the bytes to the decoder
        SendBytesToDecoder(ask, 0);
    }


    /// <summary>
    /// Send a Trackmate time reset command.
    /// </summary>
    private void SendTrackmateTimeResetCommand()
    {
        // construct the message to send
        List<byte> message = new()
        {
            // sor
            0x01,

            // body - break down into chars
            0x3f, // ?
            (byte)',', // separator
            0x32, // 2
            0x30, // 0
            0x32, // 2
            (byte)',', // separator
            0x30, // 0
            (byte)',', // separator
            0x31, // 1
            0x31, // 1
            (byte)',', // separator
            
            // eor
            0x0d,
            0x0a
        };

        // send the bytes to the decoder
        SendBytesToDecoder(message, 0);

        // update the adjustment and mark it complete
        DecoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(0);
        IsUTCAdjustmentCompleted = true;

        // send time decoder record
        string sentMessage = Encoding.ASCII.GetString(message.ToArray(), 0, message.Count);
        // Reports the sent command text, framing bytes included, as the time record.
        SendTimeDecoderRecord(0, sentMessage);
    }
    #endregion Trackmate Methods
}
