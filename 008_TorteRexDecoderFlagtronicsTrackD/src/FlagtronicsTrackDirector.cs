using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using TorteRex.Decoder.FlagtronicsTrackDirector.Protocol;

namespace TorteRex.Decoder.FlagtronicsTrackDirector
{
    /// <summary>
    /// The primary Flagtronics Track Director System. Received records are sent to the attached decoder manager.
    /// </summary>
    public class FlagtronicsTrackDirector : IFlagtronicsTrackDirector, INotifyPropertyChanged
    {
        /// <summary>
        /// The connect timeouts apply only while opening the port or socket, then the longer sync
        /// timeouts take over for the read loop; a read that times out throws and ends that
        /// connection attempt.
        /// </summary>
        private const int CONNECT_READSYNC_TIMEOUT = 2000;
        private const int CONNECT_WRITESYNC_TIMEOUT = 2000;
        private const int READSYNC_TIMEOUT = 10000;
        private const int WRITESYNC_TIMEOUT = 10000;
        /// <summary>
        /// A single read fills at most this many bytes, and a frame may span several reads, so
        /// frame state lives in fields rather than in the buffer.
        /// </summary>
        private const int DATA_BYTE_BUFFER_SIZE = 8192;
        private const int RETRY_CONNECTION_TIMEOUT = 2000;

        /// <summary>
        /// Start-of-record and end-of-record markers. A frame holds every byte from the start
        /// marker to the first end marker after it, so an end marker value inside the payload cuts
        /// the frame short.
        /// </summary>
        private const byte FTSOR = 0x24;
        private const byte FTEOR = 0x23;

        /// <summary>
        /// Never set to true in this file, only reset when an Ethernet connection starts.
        /// </summary>
        private bool _isUTCAdjustmentCompleted;
        /// <summary>
        /// Never assigned in this file, so it stays zero and MicrosecondsUTC equals
        /// DecoderMicroseconds.
        /// </summary>
        private long _decoderMicrosecondsUTCAdjustment;

        private bool _isActive;
        private TrackDirectorConnectionType _connectionType;
        private ServerStatus _serverStatus;

        #region USBSerialPort Properties
        private string _portName;
        private int? _baudRate;
        private Parity? _parity;
        private int? _dataBits;
        private StopBits? _stopBits;
        private Handshake? _handshake;
        private SerialPort _serialPort;
        #endregion

        #region TCP.IP Ethernet Properties
        private string _ipAddress;
        protected TcpClient _tcpClient;
        protected NetworkStream _tcpClientNetworkStream;
        private string _url;
        #endregion

        private bool _isReadOnly;
        /// <summary>
        /// True between a start marker and the next end marker; bytes outside a frame are dropped.
        /// </summary>
        private bool _isBuildingMessage;


        private List<byte> _message = new List<byte>();

        private IDecoderManager _decoderManager;

        private AutoResetEvent _retryConnectionEvent;

        #region Events
        /// <summary>
        /// Event occurs when Start Server has changed to ensure the status is accurately reflected in the UI
        /// </summary>
        public event EventHandler StatusChanged;
        /// <summary>
        /// Notify UI that the StartServer action has changed
        /// </summary>
        public void OnStatusChanged()
        {
            // The handler is invoked on the thread pool, so subscribers must marshal to the UI
            // thread themselves and may see events out of order.
            if (StatusChanged == null)
                return;

            Task.Run(() => StatusChanged.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Notify subscribers a property has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notify UI that property has changed
        /// </summary>
        /// <param name="propertyName">Property that changed</param>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Properties
        public ServerStatus ServerStatus
        {
            get { return _serverStatus; }
            set
            {
                if (_serverStatus != value)
                {
                    _serverStatus = value;

                    NotifyPropertyChanged("ServerStatus");

                    OnStatusChanged();
                }
            }
        }

        public TrackDirectorConnectionType ConnectionType
        {
            get { return _connectionType; }
            set
            {
                if (_connectionType != value)
                {
                    _connectionType = value;

                    NotifyPropertyChanged("ConnectionType");
                }
            }
        }

        public string PortName
        {
            get { return _portName; }
            set
            {
                if (_portName != value)
                {
                    _portName = value;

                    NotifyPropertyChanged("PortName");
                }
            }
        }

        public string IPAddress
        {
            get { return _ipAddress; }
            set
            {
                if (_ipAddress != value)
                {
                    _ipAddress = value;

                    NotifyPropertyChanged("IPAddress");
                }
            }
        }

        public string URL
        {
            get { return _url; }
            set
            {
                if (_url != value)
                {
                    _url = value;

                    NotifyPropertyChanged("URL");
                }
            }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;

                    NotifyPropertyChanged("IsReadOnly");
                }
            }
        }
        #endregion

        /// <summary>
        /// Constructor of the Track Director
        /// </summary>
        public FlagtronicsTrackDirector()
        {
            // The device starts offline on USB at COM4 until the caller changes the connection
            // settings.
            _serverStatus = ServerStatus.ServerOffline;
            _connectionType = TrackDirectorConnectionType.USB;
            _portName = "COM4";
            _retryConnectionEvent = new AutoResetEvent(false);
        }

        /// <summary>
        /// Helper method to attach decoder manager
        /// </summary>
        /// <param name="decoderManager">Decoder Manager for reading decoders</param>
        public void AttachDecoderManager(IDecoderManager decoderManager)
        {
            _decoderManager = decoderManager;
        }

        /// <summary>
        /// Start the Track Director System
        /// </summary>
        public void Start()
        {
            _isActive = true;

            while (_isActive)
            {
                try
                {
                    // A new event each pass means a Shutdown that lands between this line and the
                    // wait sets an event that is then replaced, and the loop only ends after the 2
                    // s wait runs out and _isActive is checked.
                    _retryConnectionEvent = new AutoResetEvent(false);

                    try
                    {
                        switch (_connectionType)
                        {
                            case TrackDirectorConnectionType.USB:
                                StartSerialUSB();
                                break;
                            case TrackDirectorConnectionType.Ethernet:
                                StartEthernet();
                                break;
                            case TrackDirectorConnectionType.HTTP:
                                StartHttp();
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // With no decoder manager attached this throws, and the outer catch's
                        // null-conditional call then skips reporting.
                        _decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
                    }
                }
                catch (Exception ex)
                {
                    _decoderManager?.OnErrorOccurred("MYLAPS X2 Link Server Start Error", ex.ToString());
                }

                _retryConnectionEvent.WaitOne(RETRY_CONNECTION_TIMEOUT);
            }

            ServerStatus = ServerStatus.ServerOffline;
        }

        /// <summary>
        /// Send Ping to all Decoders that are synchronized with the Track Director.  Preserves the communications for a lookup request.
        /// </summary>
        /// <param name="gpsDecoderLIDs">The GPS lookup list of decoders that the Track Director will ping, to ensure connections are still active</param>
        public void PingGPSDecoders(List<long> gpsDecoderLIDs)
        {
            var gpsDecoders = _decoderManager.GetDecodersOfType<IGPSDecoder>();
            foreach (var gpsDecoder in gpsDecoders)
            {
                var isInLookupList = gpsDecoderLIDs.Where(x => x == gpsDecoder.GPSTimelineLID).Any();
                if (isInLookupList && ServerStatus == ServerStatus.ServerOnline)
                {
                    gpsDecoder.ReceiveMicrosecondsUTCAdjustmentAndServerConnection(_decoderMicrosecondsUTCAdjustment);
                }
                else
                {
                    gpsDecoder.Restart();
                }
            }
        }

        /// <summary>
        /// Shutdown the Track Director and stop the connection loop
        /// </summary>
        public void Shutdown()
        {
            _isActive = false;
            _retryConnectionEvent.Set();
        }

        /// <summary>
        /// Returns at once with no port name, so Start just retries every 2 s. The finally block
        /// always marks a connection error, even after a normal shutdown, and Start then sets
        /// offline.
        /// </summary>
        private void StartSerialUSB()
        {
            if (_portName == null)
                return;

            _serialPort = new SerialPort();

            _serialPort.PortName = _portName;

            // The port always opens at 9600 baud 8N1 with no handshake; the nullable serial fields
            // are not used here.
            _serialPort.BaudRate = 9600;
            _serialPort.Parity = Parity.None;
            _serialPort.DataBits = 8;
            _serialPort.StopBits = StopBits.One;
            _serialPort.Handshake = Handshake.None;
            _serialPort.DtrEnable = true;
            _serialPort.RtsEnable = true;

            _serialPort.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
            _serialPort.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;

            _isBuildingMessage = false;
            // Partial frames from an earlier connection are discarded so a new link never joins
            // bytes from two streams.
            _message = new List<byte>();

            try
            {
                _serialPort.Open();

                _serialPort.ReadTimeout = READSYNC_TIMEOUT;
                _serialPort.WriteTimeout = WRITESYNC_TIMEOUT;

                _isBuildingMessage = false;
                _message = new List<byte>();

                byte[] buffer = new byte[DATA_BYTE_BUFFER_SIZE];
                int bytesToRead = 0;

                do
                {
                    // A read of zero bytes means end of stream and ends the loop, which triggers a
                    // reconnect.
                    bytesToRead = _serialPort.BaseStream.Read(buffer, 0, buffer.Length);

                    if (bytesToRead > 0)
                        SerialDataReceived(buffer, bytesToRead);
                }
                while (bytesToRead > 0 && _isActive == true);
            }
            finally
            {
                CloseUSBSerialConnection();

                ServerStatus = ServerStatus.ServerConnectionError;
            }
        }

        /// <summary>
        /// Receive decoder data, and pass the data on to be built into messages
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bytesToRead"></param>
        /// <?help Decoder_Decoders_Flagtronics_Track_Director.htm#ConnectionandData_Transfer ?>
        private void SerialDataReceived(byte[] data, int bytesToRead)
        {
            // Only the filled part of the shared buffer is passed on, so stale bytes from an
            // earlier read are never parsed.
            data = data.Take(bytesToRead).ToArray();

            try
            {
                BuildFlagtronicsMessage(data);
            }
            catch
            {
                // Parse errors are already caught in ParseFlagtronicsProtocol, so this mainly
                // catches faults in frame building or in the error report itself.
                ServerStatus = ServerStatus.ServerConnectionError;
            }
        }

        private void CloseUSBSerialConnection()
        {
            try
            {
                _serialPort?.Close();
            }
            catch { }
            try
            {
                _serialPort?.Dispose();
            }
            catch { }
        }

        private void StartEthernet()
        {
            System.Net.IPAddress ipAddress;
            // An address that does not parse skips the connect, and Start tries again every 2 s.
            if (System.Net.IPAddress.TryParse(_ipAddress, out ipAddress))
            {
                try
                {
                    _tcpClient = new TcpClient();
                    // Port 54321 is used in read-only mode and 54322 otherwise.
                    int tcpPort = 54321;
                    if (!_isReadOnly)
                        tcpPort = 54322;

                    //Connect timeout
                    if (!_tcpClient.ConnectAsync(_ipAddress, tcpPort).Wait(CONNECT_READSYNC_TIMEOUT))
                        throw new Exception();

                    // The using block disposes the stream, and CloseEthernetConnection then closes
                    // and disposes it again inside empty catches.
                    using (_tcpClientNetworkStream = _tcpClient.GetStream())
                    {
                        _tcpClientNetworkStream.ReadTimeout = READSYNC_TIMEOUT;
                        _tcpClientNetworkStream.WriteTimeout = WRITESYNC_TIMEOUT;

                        _isUTCAdjustmentCompleted = false;

                        _isBuildingMessage = false;
                        _message = new List<byte>();

                        byte[] buffer = new byte[DATA_BYTE_BUFFER_SIZE];
                        int bytesToRead = 0;

                        do
                        {
                            bytesToRead = _tcpClientNetworkStream.Read(buffer, 0, buffer.Length);

                            if (bytesToRead > 0)
                                EthernetDataReceived(buffer, bytesToRead);
                        }
                        while (_isActive == true && bytesToRead > 0);
                    }
                }
                finally
                {
                    CloseEthernetConnection();

                    ServerStatus = ServerStatus.ServerConnectionError;
                }
            }
        }

        private void EthernetDataReceived(byte[] data, int bytesToRead)
        {
            data = data.Take(bytesToRead).ToArray();

            try
            {
                BuildFlagtronicsMessage(data);
            }
            catch
            {
                ServerStatus = ServerStatus.ServerConnectionError;
            }
        }

        private void CloseEthernetConnection()
        {
            //Close Network
            try
            {
                if (_tcpClientNetworkStream != null)
                    _tcpClientNetworkStream.Close();
            }
            catch { }
            try
            {
                if (_tcpClientNetworkStream != null)
                    _tcpClientNetworkStream.Dispose();
            }
            catch { }
            _tcpClientNetworkStream = null;
            //Close Client
            try
            {
                if (_tcpClient != null)
                    _tcpClient.Close();
            }
            catch { }
            _tcpClient = null;
        }

        /// <summary>
        /// The HTTP connection type does nothing, so Start just waits 2 s and loops again.
        /// </summary>
        private void StartHttp()
        {
        }

        /// <summary>
        /// The frame state persists across calls, so a frame split over two reads is joined into
        /// one. Bytes seen before a start marker are skipped.
        /// </summary>
        private void BuildFlagtronicsMessage(byte[] data)
        {
            foreach (var f in data)
            {
                if (!_isBuildingMessage && f == FTSOR)
                {
                    _isBuildingMessage = true;
                    // A new list is made for each frame because the parser changes the list it is
                    // given.
                    _message = new List<byte>();
                }

                if (_isBuildingMessage)
                {
                    _message.Add(f);

                    if (f == FTEOR)
                    {
                        _isBuildingMessage = false;
                        // The list is handed over and then cut down by the parser; it is not
                        // reused for the next frame.
                        ParseFlagtronicsProtocol(_message);
                    }
                }
            }
        }

        /// <summary>
        /// Parses payload of possible collection of bytes received, then takes action on that data as needed by Flagtronics specifications.
        /// </summary>
        /// <param name="byteline">Array of bytes to process</param>
        /// <?help Decoder_Decoders_Flagtronics_Track_Director.htm#Protocol_Examples ?>
        private void ParseFlagtronicsProtocol(List<byte> byteline)
        {
            // A hex dump of the whole frame, such as "24 ... 23 ", is built before validation so
            // the error report shows the raw bytes.
            string message = string.Empty;
            foreach (byte b in byteline)
            {
                message += string.Format("{0:x2} ", b);
            }

            try
            {
                //Validate the incoming protocol has the correct body, to prevent the rest of the code from running if in error.
                if (!ValidateFlagtronicsProtocolForSOREOR(byteline)) return;
                if (!ValidateFlagtronicsProtocolLRC(byteline)) return;

                //We have validated the byteline is in approriate state, so remove what we no longer need.
                RemoveFlagtronicsProtocolSORLRCEOR(byteline);

                //Check the first byte of the remaining protocol to see the message type.
                FlagtronicsMessageType flagtronicsMessageType = ParseFlagtronicsProtocolFlagtronicsMessageType(byteline);
                //Get the byte count based upon the protocol type.
                var commandBytesCount = GetCommandBytesCountFromFlagtronicsProtocolFlagtronicsMessageType(flagtronicsMessageType);
                //Remove the protocol type byte from the protocol.
                RemoveFlagtronicsProtocolFlagtronicsMessageType(byteline);

                //Finally, parse the command on the byte[] data that remains.
                FlagtronicsCommand flagtronicsCommand = ParseFlagtronicsProtocolFlagtronicsCommand(byteline);
                RemoveFlagtronicsProtocolFlagtronicsCommand(byteline);

                switch (flagtronicsCommand)
                {
                    case FlagtronicsCommand.FullSerialBuffer:
                        ServerStatus = ServerStatus.ServerOnline;
                        break;
                    case FlagtronicsCommand.DeviceLocations:
                        ParseDeviceLocations(byteline);
                        break;
                    case FlagtronicsCommand.FT200Locations:
                        FT200Locations(byteline);
                        break;
                    case FlagtronicsCommand.TrackStatus:
                        break;
                }
            }
            catch (Exception exc)
            {
                _decoderManager.OnErrorOccurred("Flagtronics Protocol Parse Error", "Flagtronics protocol parsing error for record: " + message + Environment.NewLine + exc.ToString());
            }
        }

        /// <summary>
        /// Validates the Start and End byte of the protocol byteline
        /// </summary>
        /// <param name="byteline">Flagtronics protocol echo</param>
        /// <returns></returns>
        private bool ValidateFlagtronicsProtocolForSOREOR(List<byte> byteline)
        {
            // Four bytes is the smallest frame with a start marker, one body byte, the LRC and the
            // end marker.
            if (byteline.Count < 4)
                return false;

            if (byteline[0] != FTSOR || byteline[byteline.Count - 1] != FTEOR)
                return false;

            return true;
        }

        /// <summary>
        /// Validates the Longitudinal Redundancy Check with the protoocl byteline
        /// </summary>
        /// <param name="byteline">Flagtronics protocol echo</param>
        /// <returns></returns>
        private bool ValidateFlagtronicsProtocolLRC(List<byte> byteline)
        {
            // The LRC sits just before the end marker and covers every byte between the start
            // marker and the LRC.
            var lrc = byteline[byteline.Count - 2];

            var message = new byte[byteline.Count - 3];
            for (int i = 1; i <= byteline.Count - 3; i++)
            {
                message[i - 1] = byteline[i];
            }

            return LRCCheck(message.ToList(), lrc);
        }

        private bool LRCCheck(List<byte> byteline, byte lrc)
        {
            //Sum all bytes
            int dec = 0;
            for (int i = 0; i <= byteline.Count - 1; i++)
            {
                dec += byteline[i];
            }
            //Invert bits
            dec = (dec ^ 0xFF) + 1;
            //Get last 2 digits
            dec = dec & 0xFF;
            //Compare LRC
            return (byte)dec == lrc;
        }

        /// <summary>
        /// Removes the SOR byte, LRC byte, and EOR byte as they have been validated and are no longer needed.
        /// </summary>
        /// <param name="byteline">Flagtronics protocol echo</param>
        private void RemoveFlagtronicsProtocolSORLRCEOR(List<byte> byteline)
        {
            // Remove with a value drops the first equal byte, and since index 0 is that byte, this
            // is the same as RemoveAt(0). The later RemoveAt calls strip the end marker and then
            // the LRC.
            byteline.Remove(byteline[0]);
            byteline.RemoveAt(byteline.Count - 1);
            byteline.RemoveAt(byteline.Count - 1);
        }

        /// <summary>
        /// Parses the protocol type command (first byte of data)
        /// </summary>
        /// <param name="byteline">Flagtronics protocol echo</param>
        /// <returns></returns>
        private FlagtronicsMessageType ParseFlagtronicsProtocolFlagtronicsMessageType(List<byte> byteline)
        {
            // A byte with no member still casts and maps to a null length through the default
            // case.
            return (FlagtronicsMessageType)Enum.ToObject(typeof(FlagtronicsMessageType), byteline[0]);
        }

        /// <summary>
        /// If the protocol number of bytes to handle is in a fixed length, a byte count is returned for this protocol, otherwise it returns null when not fixed length
        /// </summary>
        /// <param name="flagtronicsMessageType"></param>
        /// <returns></returns>
        private int? GetCommandBytesCountFromFlagtronicsProtocolFlagtronicsMessageType(FlagtronicsMessageType flagtronicsMessageType)
        {
            switch (flagtronicsMessageType)
            {
                case FlagtronicsMessageType.Outgoing1BytesOfData:
                    return 1;
                case FlagtronicsMessageType.Outgoing2BytesOfData:
                    return 2;
                case FlagtronicsMessageType.Outgoing3BytesOfData:
                    return 3;
                case FlagtronicsMessageType.Outgoing4BytesOfData:
                    return 4;
                case FlagtronicsMessageType.Outgoing5BytesOfData:
                    return 5;
                case FlagtronicsMessageType.Outgoing6BytesOfData:
                    return 6;
                case FlagtronicsMessageType.OutgoingVariableBytesOfData:
                    return null;
                case FlagtronicsMessageType.Incoming1BytesOfData:
                    return 1;
                case FlagtronicsMessageType.Incoming2BytesOfData:
                    return 2;
                case FlagtronicsMessageType.Incoming3BytesOfData:
                    return 3;
                case FlagtronicsMessageType.Incoming4BytesOfData:
                    return 4;
                case FlagtronicsMessageType.Incoming5BytesOfData:
                    return 5;
                case FlagtronicsMessageType.Incoming6BytesOfData:
                    return 6;
                case FlagtronicsMessageType.IncomingVariableBytesOfData:
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Removes the message type from the byte collection as it has already been recorded and parsed.
        /// </summary>
        /// <param name="byteline">Flagtronics protocol echo</param>
        private void RemoveFlagtronicsProtocolFlagtronicsMessageType(List<byte> byteline)
        {
            byteline.Remove(byteline[0]);
        }

        /// <summary>
        /// Parses the command type from the first byte of data.
        /// </summary>
        /// <param name="byteline">Flagtronics protocol echo</param>
        /// <returns></returns>
        private FlagtronicsCommand ParseFlagtronicsProtocolFlagtronicsCommand(List<byte> byteline)
        {
            return (FlagtronicsCommand)Enum.ToObject(typeof(FlagtronicsCommand), byteline[0]);
        }

        /// <summary>
        /// Removes the command type from the byte collection as it has already been recorded and parsed.
        /// </summary>
        /// <param name="byteline">Flagtronics protocol echo</param>
        private void RemoveFlagtronicsProtocolFlagtronicsCommand(List<byte> byteline)
        {
            byteline.Remove(byteline[0]);
        }

        /// <summary>
        /// Parses the Device Locations command in the Flagtronics protocol
        /// </summary>
        /// <param name="byteline">Flagtronics protocol echo</param>
        private void ParseDeviceLocations(List<byte> byteline)
        {
        }

        private void FT200Locations(List<byte> byteline)
        {
            // Little-endian 16-bit byte count. An index error on a short frame is caught by the
            // parser and reported.
            long numberOfBytesToParse = (byteline[1] << 8) | byteline[0];
            RemoveBytes(byteline, 2);

            // Fourteen header bytes are followed by 16-byte records (4 id, 4 lat, 4 lon, 1 speed,
            // 1 heading, 1 fix, 2 age). A 46-byte count gives (46 - 14) / 16 = 2 records, and the
            // division truncates.
            var numberOfRecords = (numberOfBytesToParse - 14) / 16;

            if(numberOfRecords == 0)
                return;

            // These four time bytes are read but not used; only the next four-byte little-endian
            // value sets the record time.
            var time14 = byteline[3];
            var time13 = byteline[2];
            var time12 = byteline[1];
            var time11 = byteline[0];
            RemoveBytes(byteline, 4);
            // Milliseconds since midnight UTC. 3,600,000 gives 01:00:00 UTC of today's date on the
            // host clock, so a record sent just before midnight and read just after lands a day
            // ahead.
            var timeTotal = (long)((byteline[3] << 24) | byteline[2] << 16 | byteline[1] << 8 | byteline[0]);
            RemoveBytes(byteline, 4);

            //time values = number of milliseconds since 00:00:00 Z today. 

            var activeTimeUTC = DateTime.UtcNow;
            var midnightUTCTodayTime = new DateTime(activeTimeUTC.Year, activeTimeUTC.Month, activeTimeUTC.Day, 0, 0, 0, DateTimeKind.Utc);
            var recordTimeUTC = midnightUTCTodayTime.AddMilliseconds(timeTotal);
            // The UTC time is made local only to satisfy the helper's local-time input; every
            // record in this frame shares this one timestamp.
            var decoderMicroseconds = TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(recordTimeUTC.ToLocalTime());

            for (int x = 0; x < numberOfRecords; x++)
            {
                var transponderNumber = (long)((byteline[3] << 24) | byteline[2] << 16 | byteline[1] << 8 | byteline[0]);
                RemoveBytes(byteline, 4);

                // Each coordinate is a 4-byte float read in host byte order after copying the list
                // to an array.
                var latitude = BitConverter.ToSingle(byteline.ToArray(), 0);  //Nmeric signed Values
                RemoveBytes(byteline, 4);
                var longitude = BitConverter.ToSingle(byteline.ToArray(), 0);  //Nmeric signed Values
                RemoveBytes(byteline, 4);

                //Numeric unsigned Values
                var spd = (decimal)byteline[0] / 4;  //speed * 4 (track miles per hour)
                RemoveBytes(byteline, 1);
                var convertedSpeed = SpeedHelper.ConvertMilesPerHourToMeasurementUnitsPerHour(spd, TimingEngine.Enums.MeasurementUnitType.Metric);

                //Numeric unsigned Values
                var hdg = byteline[0]; //heading * 2 (heading in 1/2 degree units; scale to degrees range 0-180)
                RemoveBytes(byteline, 1);
                var fix = byteline[0]; //fix = [9:8] good satellite signal level indications fix[7:0] satellite Id "in-view" to tracker where...... .1 = red, .2 = yellow or .3 - green.  satellite Id: (zero=not in-view, 1-32 = GPS, other values - see table)
                RemoveBytes(byteline, 1);
                var age = (UInt32)((byteline[1] << 8) | byteline[0]); //time age = # of seconds since velocity message update
                RemoveBytes(byteline, 2);

                GPSRecordViewModel record = new GPSRecordViewModel()
                {
                    BaseLinkID = 0,
                    Strength = 0,
                    BatteryPercentage = 0
                };
                record.DecoderMicroseconds = decoderMicroseconds;
                record.DecoderMicrosecondsUTCAdjustment = _decoderMicrosecondsUTCAdjustment;
                record.MicrosecondsUTC = decoderMicroseconds + _decoderMicrosecondsUTCAdjustment;
                record.TransponderNumber = transponderNumber;
                record.Latitude = latitude;
                record.Longitude = longitude;
                record.AccuracyInMeters = 0;
                record.SpeedKPH = (double)convertedSpeed;

                _decoderManager.OnGPSReceived(record);
            }
        }

        private void SendTrackStatus()
        {

        }

        private void RemoveBytes(List<byte> byteline, int numberOfBytesToRemoveFromFront)
        {
            // When the list has no more than the requested count left, it is cleared, so later
            // reads on a short frame raise an out-of-range error that the parser catches.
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
    }
}
