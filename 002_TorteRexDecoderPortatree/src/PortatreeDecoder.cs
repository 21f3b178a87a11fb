/*
 * Turns a serial stream from a two-lane drag racing tree into timing records. Start keeps
 * reconnecting over USB serial; the port's DataReceived handler collects bytes into lines ended by
 * CR or LF, and each line's first two bytes choose a per-lane handler. There is no clock on the
 * device, so RequestTime records the local UTC time as the race start and every later passing is
 * that start plus the tree speed plus times from the device. Reaction and elapsed times are kept
 * per lane, because the 60-foot, mid-line and speed records are only sent once that lane's
 * reaction time is known.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Portatree.Protocol;
using TorteRex.Decoder.Shared;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

namespace TorteRex.Decoder.Portatree
{
    /// <summary>
    /// Serial-only decoder that shares its connection state, status reporting and record sending
    /// with DecoderBase; its own state is the partial line being built, the race start time and the
    /// per-lane times from the current race.
    /// </summary>
    public class PortatreeDecoder
        : DecoderBase, IPortatreeDecoder
    {
        #region Constants.

        /// <summary>
        /// Timeouts used only while opening the port; StartSerialUSB switches to the longer
        /// READSYNC/WRITESYNC values once the port is open. The Start loop also reuses the read
        /// value as its retry wait.
        /// </summary>
        private const int CONNECT_READSYNC_TIMEOUT = 2000;
        private const int CONNECT_WRITESYNC_TIMEOUT = 2000;

        private const int READSYNC_TIMEOUT = 10000;
        private const int WRITESYNC_TIMEOUT = 10000;

        /// <summary>
        /// Pause in milliseconds after each parsed line and between related records, so records
        /// sent one after another get distinct arrival times.
        /// </summary>
        private const int THREAD_DELAY = 100;

        /// <summary>
        /// Either byte ends a line, so a CR LF pair ends one line and leaves the LF as a one-byte
        /// line of its own, which ParsePortatreeTypeOfRecord rejects.
        /// </summary>
        private const int PORTATREEEOL1 = 0x0D;
        private const int PORTATREEEOL2 = 0x0A;

        #endregion

        #region Private members.

        /// <summary>
        /// Kept across DataReceived events, so a line split over two serial reads is joined before
        /// it is parsed.
        /// </summary>
        private bool _isBuildingMessage;
        private List<byte> _message = new List<byte>();

        private int _treeSpeedMilliseconds;

        /// <summary>
        /// Null until RequestTime runs; while null, every lane handler returns without sending
        /// anything. After RequestTime it holds the local start time plus the tree speed.
        /// </summary>
        private DateTime? _startUTCDateTime;

        /// <summary>
        /// Per-lane results of the current race. Lane 1 uses the left fields and lane 2 the right
        /// fields; RequestTime and ClearStartUTCDateTime reset them.
        /// </summary>
        private decimal? _leftLaneReactionTimeSeconds;
        private decimal? _rightLaneReactionTimeSeconds;

        private decimal? _leftLaneFinishLineTimeSeconds;
        private decimal? _rightLaneFinishLineTimeSeconds;

        #endregion

        #region Properties.

        /// <summary>
        /// Milliseconds added to the start time in RequestTime. The change notification is raised
        /// only when the value actually changes.
        /// </summary>
        public int TreeSpeedMilliseconds
        {
            get { return _treeSpeedMilliseconds; }
            set
            {
                if (_treeSpeedMilliseconds != value)
                {
                    _treeSpeedMilliseconds = value;
                    NotifyPropertyChanged("TreeSpeedMilliseconds");
                }
            }
        }

        #endregion

        #region Constructor / Destructor.

        /// <summary>
        /// Enables only USB serial connection settings. Retrieval, UTC adjustment and the other
        /// transports are turned off, and tree speed defaults to 500 ms.
        /// </summary>
        public PortatreeDecoder(IBluetoothLEAbility iBluetoothLEAbility)
            : base(iBluetoothLEAbility)
        {
            _type = DecoderType.Portatree;
            _decoderReaderType = DecoderReaderType.Internal;

            _isUTCAdjustmentCompleted = false;
            _decoderMicrosecondsUTCAdjustment = 0;

            _isConnectionSettingsAvailable = true;

            _isUSBSerialAvailable = true;
            _isUSBSerialAdvancedOptionsAvailable = false;

            _isEthernetAvailable = false;

            _isBluetoothSmartAvailable = false;

            _isUSBDirectAvailable = false;

            _isRetrievalByPassingNumberRangeAvailable = false;
            _isRetrievalByDateTimeRangeAvailable = false;

            _isTimelineNumberingConfigurable = false;

            _treeSpeedMilliseconds = 500;
        }

        #endregion

        #region Publics.

        /// <summary>
        /// Blocks its calling thread for as long as the decoder is active. StartSerialUSB only
        /// returns once the port closes, fails or goes away. The loop then waits up to
        /// CONNECT_READSYNC_TIMEOUT before it tries again, unless Shutdown signals the event
        /// sooner.
        /// </summary>
        public void Start()
        {
            _isStarted = true;
            while (_isActive)
            {
                // A new event is made for each attempt, so a Set from Shutdown wakes only the
                // current wait, and the loop then sees _isActive cleared.
                _retryConnectionEvent = new AutoResetEvent(false);

                try
                {
                    // Serial
                    if (_connectionType == DecoderConnectionType.USB)
                        StartSerialUSB();
                }
                catch (Exception ex)
                {
                    _decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
                }
                // Wait to retry connection
                _retryConnectionEvent.WaitOne(CONNECT_READSYNC_TIMEOUT);
            }
        }

        public void ResetUTCAdjustment()
        {
            // NOTE: No UTC adjustment in this decoder.
        }

        /// <summary>
        /// Marks the race start with the local clock and clears the previous race's lane times. It
        /// then sends a time record and a StartSystemReady light for lanes 1 and 2, all stamped
        /// with that instant.
        /// </summary>
        public void RequestTime()
        {
            // NOTE: We can't request time from the decoder... so we use the local UTC time.
            _startUTCDateTime = DateTime.UtcNow;

            _leftLaneReactionTimeSeconds = null;
            _rightLaneReactionTimeSeconds = null;

            _leftLaneFinishLineTimeSeconds = null;
            _rightLaneFinishLineTimeSeconds = null;

            _decoderMicrosecondsUTCAdjustment = 0;
            _isUTCAdjustmentCompleted = true;

            SendTimeDecoderRecord(TimeHelper.ConvertDateTimeUTCToMicrosecondsUTC(_startUTCDateTime.Value), String.Empty);
            SendLightInfoDecoderRecord(LightType.StartSystemReady, 1, TimeHelper.ConvertDateTimeUTCToMicrosecondsUTC(_startUTCDateTime.Value), String.Empty);
            SendLightInfoDecoderRecord(LightType.StartSystemReady, 2, TimeHelper.ConvertDateTimeUTCToMicrosecondsUTC(_startUTCDateTime.Value), String.Empty);

            // Shifted only after the records are sent, so lane times are measured from start plus
            // tree speed. With the 500 ms default and a reaction of 0.512 s, the start-trigger
            // passing lands 1.012 s after the ready lights.
            _startUTCDateTime = _startUTCDateTime.Value.AddMilliseconds(_treeSpeedMilliseconds);
        }

        public void ResetCalibration(long? frequency)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Clearing _isActive first means both the polling loop in StartSerialUSB and the Start
        /// loop stop instead of reconnecting.
        /// </summary>
        public void Shutdown()
        {
            _isActive = false;
            _serialPort.DataReceived -= _serialPort_DataReceived;
            
            CloseUSBSerialConnection();

            //Call this last
            _retryConnectionEvent.Set();
        }

        /// <summary>
        /// Settings are not stored for this decoder: loading ignores the XML and GetSettingsXML
        /// returns null.
        /// </summary>
        public void LoadSettingsXML(string settingsXML)
        {
            // NOTE: No settings for Portatree decoder.
        }

        public string GetSettingsXML()
        {
            // NOTE: No settings for Portatree decoder.
            return null;
        }

        /// <summary>
        /// Retrieving stored passings is not offered by this decoder, and both overloads throw
        /// NotSupportedException.
        /// </summary>
        public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
        {
            throw new NotSupportedException();
        }

        public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Leaves no race start time, so incoming lane records are dropped until RequestTime is
        /// called again. It also marks the UTC adjustment as not done.
        /// </summary>
        public void ClearStartUTCDateTime()
        {
            _startUTCDateTime = null;

            _leftLaneReactionTimeSeconds = null;
            _rightLaneReactionTimeSeconds = null;

            _leftLaneFinishLineTimeSeconds = null;
            _rightLaneFinishLineTimeSeconds = null;

            _decoderMicrosecondsUTCAdjustment = 0;
            _isUTCAdjustmentCompleted = false;
        }

        #endregion

        #region Private methods.

        /// <summary>
        /// Returns at once when no port name is set; the Start loop then just waits and tries
        /// again. Otherwise the port is set to 9600 baud, 8 data bits, no parity, one stop bit and
        /// no handshake.
        /// </summary>
        private void StartSerialUSB()
        {
            if (_portName == null)
                return; // Sanity check.

            _serialPort = new SerialPort();

            _serialPort.PortName = _portName;
            _serialPort.BaudRate = 9600;
            _serialPort.Parity = Parity.None;
            _serialPort.DataBits = 8;
            _serialPort.StopBits = StopBits.One;
            _serialPort.Handshake = Handshake.None;
            _serialPort.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
            _serialPort.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;

            // Drops any partial line from an earlier connection so its bytes are not joined to the
            // new stream.
            _isBuildingMessage = false;
            _message = new List<byte>();

            try
            {
                // If Open throws, the finally block still runs and sets the status to
                // Disconnected, and the exception goes up to the Start loop, which logs it.
                _serialPort.Open();
                ChangeStatus(DecoderStatus.Connected);

                _serialPort.ReadTimeout = READSYNC_TIMEOUT;
                _serialPort.WriteTimeout = WRITESYNC_TIMEOUT;

                _isBuildingMessage = false;
                _message = new List<byte>();

                // Setup event handler for SerialPort
                _serialPort.DataReceived += _serialPort_DataReceived;

                // This holds the start loop's thread while data arrives through events. The
                // finally block closes the port once _isActive is cleared or the port is gone
                // (Windows lists COM names; on Unix the port is a device path or a link to one).
                do
                {
                    Thread.Sleep(500);
                }
                while (_isActive && _serialPort.IsOpen && (SerialPort.GetPortNames().Contains(_portName) || (System.IO.File.Exists(_portName) && new System.IO.FileInfo(_portName).ResolveLinkTarget(true)?.Exists != false)));
            }
            finally
            {
                // Unhooked before closing so no handler runs against the port while it is being
                // closed.
                _serialPort.DataReceived -= _serialPort_DataReceived;
                CloseUSBSerialConnection();

                ChangeStatus(DecoderStatus.Disconnected);
            }
        }

        /// <summary>
        /// Runs on the serial port's event thread. It reads at most 8192 bytes of what is waiting;
        /// a read error drops that event quietly, and any bytes not read wait for the next event.
        /// </summary>
        private void _serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            var buffer = new byte[8192];

            int bytesToRead;
            try
            {
                bytesToRead = _serialPort.BaseStream.Read(buffer, 0, buffer.Length);
            }
            catch (Exception)
            {
                return;
            }
            if (bytesToRead > 0)
            {
                SerialDataReceived(buffer, bytesToRead);
            }
        }

        /// <summary>
        /// Trims the buffer to the bytes read. Any exception while building or parsing lines sets
        /// the status to Disconnected, but the port itself is left open.
        /// </summary>
        private void SerialDataReceived(byte[] data, int bytesToRead)
        {
            data = ((IEnumerable<Byte>)data).Take(bytesToRead).ToArray();

            try
            {
                BuildPortatreeMessage(data);
            }
            catch
            {
                ChangeStatus(DecoderStatus.Disconnected);
            }
        }

        /// <summary>
        /// Every byte goes into the current line, terminator included. For example, the bytes 'A',
        /// 'B', '1', CR arrive as the four-byte line that ParsePortatreeProtocol receives. The list
        /// is replaced on the next byte, so the parser may change the passed list in place.
        /// </summary>
        private void BuildPortatreeMessage(byte[] data)
        {
            foreach (byte b in data)
            {
                if (!_isBuildingMessage)
                {
                    _isBuildingMessage = true;
                    _message = new List<byte>();
                }

                if (_isBuildingMessage)
                {
                    _message.Add(b);

                    // Check for packet terminator.
                    if (b == PORTATREEEOL1 || b == PORTATREEEOL2)
                    {
                        _isBuildingMessage = false;

                        ParsePortatreeProtocol(_message);

                        // This sleep runs on the serial event thread after each line, so a read
                        // holding several lines takes 100 ms per line to process.
                        Thread.Sleep(THREAD_DELAY);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a hex dump of the whole line before the header and terminator are removed, such
        /// as "41 42 0d " for 0x41 0x42 CR. The dump goes into each passing record and into any
        /// error report. Exceptions from the handlers, such as a division by zero for a speed of 0,
        /// are logged here and go no further.
        /// </summary>
        private void ParsePortatreeProtocol(List<byte> byteline)
        {
            // Get raw string record data for reference.
            string rawRecordData = String.Empty;
            foreach (byte b in byteline)
                rawRecordData += string.Format("{0:x2} ", b);

            try
            {
                // The type is read before the line is trimmed, because
                // RemovePortatreeTypeOfRecordEOR strips the same two bytes it is read from.
                var typeOfRecord = ParsePortatreeTypeOfRecord(byteline);
                RemovePortatreeTypeOfRecordEOR(typeOfRecord, byteline);

                if (typeOfRecord != null)
                {
                    switch (typeOfRecord)
                    {
                        case PortatreeTypeOfRecord.LeftLaneReactionTime:
                            ParsePortatreeReactionTime(1, byteline, rawRecordData);
                            break;
                        case PortatreeTypeOfRecord.LeftLaneSixtyFootTime:
                            ParsePortatreeSixtyFootLineTime(1, byteline, rawRecordData);
                            break;
                        case PortatreeTypeOfRecord.LeftLaneMidLineTime:
                            ParsePortatreeMidLineTime(1, byteline, rawRecordData);
                            break;
                        case PortatreeTypeOfRecord.LeftLaneElapsedTime:
                            ParsePortatreeFinishLineTime(1, byteline, rawRecordData);
                            break;
                        case PortatreeTypeOfRecord.LeftLaneMPHTime:
                            ParsePortatreeMilesPerHour(1, byteline, rawRecordData);
                            break;
                        case PortatreeTypeOfRecord.RightLaneReactionTime:
                            ParsePortatreeReactionTime(2, byteline, rawRecordData);
                            break;
                        case PortatreeTypeOfRecord.RightLaneSixtyFootTime:
                            ParsePortatreeSixtyFootLineTime(2, byteline, rawRecordData);
                            break;
                        case PortatreeTypeOfRecord.RightLaneMidLineTime:
                            ParsePortatreeMidLineTime(2, byteline, rawRecordData);
                            break;
                        case PortatreeTypeOfRecord.RightLaneElapsedTime:
                            ParsePortatreeFinishLineTime(2, byteline, rawRecordData);
                            break;
                        case PortatreeTypeOfRecord.RightLaneMPHTime:
                            ParsePortatreeMilesPerHour(2, byteline, rawRecordData);
                            break;
                        // These records are recognised but not used. Values that match no case
                        // also fall through without any action.
                        case PortatreeTypeOfRecord.LeftLaneClassName:
                        case PortatreeTypeOfRecord.RightLaneClassName:
                        case PortatreeTypeOfRecord.LeftLanePermanentNumber:
                        case PortatreeTypeOfRecord.RightLanePermanentNumber:
                        case PortatreeTypeOfRecord.MarginOfVictory:
                        case PortatreeTypeOfRecord.LeftLaneName:
                        case PortatreeTypeOfRecord.RightLaneName:
                        case PortatreeTypeOfRecord.LeftLaneQualifyingPosition:
                        case PortatreeTypeOfRecord.RightLaneQualifyingPosition:
                        case PortatreeTypeOfRecord.Winner:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Log error.
                _decoderManager.OnErrorOccurred("Portatree Parse Error", $"Portatree parsing error for record: {rawRecordData}{Environment.NewLine}{ex.ToString()}");
            }
        }

        /// <summary>
        /// Combines the first two bytes big-endian: bytes 0x12 and 0x34 give 0x1234. Lines shorter
        /// than two bytes, such as the lone LF after a CR, give null.
        /// </summary>
        private PortatreeTypeOfRecord? ParsePortatreeTypeOfRecord(List<byte> byteline)
        {
            try
            {
                if (byteline.Count < 2) return null;
                return (PortatreeTypeOfRecord)Enum.ToObject(typeof(PortatreeTypeOfRecord), (byteline[0] << 8) + byteline[1]);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Trims the list in place, leaving only the value text. A line of two type bytes, "0.512"
        /// and CR (8 bytes) becomes "0.512". Lines of three bytes or fewer are left whole.
        /// </summary>
        private void RemovePortatreeTypeOfRecordEOR(PortatreeTypeOfRecord? portatreeTypeOfRecord, List<byte> byteline)
        {
            if (portatreeTypeOfRecord == null) return;
            if (byteline.Count <= 3) return; // Safty check.

            // Remove type of record of the beginning.
            byteline.Remove(byteline[0]);
            byteline.Remove(byteline[0]);

            // Remove EOL from the end.
            byteline.RemoveAt(byteline.Count - 1);
        }

        /// <summary>
        /// NumberStyles.Number accepts a leading sign, so negative reaction times parse. They are
        /// stored for the lane before anything is sent, because the later handlers for that lane
        /// depend on them. Text that does not parse is dropped without a record.
        /// </summary>
        private void ParsePortatreeReactionTime(long laneNumber, List<byte> byteline, string rawRecordData)
        {
            // Sanity check.
            if (_startUTCDateTime == null)
                return;

            string rawPortatreeValue = Encoding.ASCII.GetString(byteline.ToArray());

            // Portatree reaction time.
            decimal reactionTimeSeconds;

            if (!Decimal.TryParse(rawPortatreeValue, NumberStyles.Number, CultureInfo.InvariantCulture, out reactionTimeSeconds))
                return;

            // Set record value.
            SetReactionTime(laneNumber, reactionTimeSeconds);

            // Send light info for pre-stage.
            if (reactionTimeSeconds >= 0)
            {
                this.SendLightInfoDecoderRecord(LightType.PreStage, laneNumber, TimeHelper.ConvertDateTimeUTCToMicrosecondsUTC(_startUTCDateTime.Value), String.Empty);
                Thread.Sleep(THREAD_DELAY);
            }

            // Send passing record.
            var decoderMicroseconds = TimeHelper.ConvertDateTimeUTCToMicrosecondsUTC(_startUTCDateTime.Value) + TimeHelper.ConvertSecondsToMicroseconds(reactionTimeSeconds);

            this.SendPortatreePassingRecord(laneNumber, false, true, false, false, false, 0, 0, null, decoderMicroseconds, rawRecordData);

            // Send a delay to be safe with graphing
            if (reactionTimeSeconds < 0)
            {
                Thread.Sleep(THREAD_DELAY);
                this.SendLightInfoDecoderRecord(LightType.PreStage, laneNumber, TimeHelper.ConvertDateTimeUTCToMicrosecondsUTC(_startUTCDateTime.Value), String.Empty);
            }
        }

        /// <summary>
        /// Sixty-foot times are measured from the lane's own reaction, so the passing lands at
        /// start + reaction + value. For example, 0.5 + 1.1 s gives 1.6 s after the shifted start.
        /// If this lane has no reaction time yet, the record is dropped.
        /// </summary>
        private void ParsePortatreeSixtyFootLineTime(long laneNumber, List<byte> byteline, string rawRecordData)
        {
            // Sanity check.
            if (_startUTCDateTime == null)
                return;

            // Portatree sixty foot line time.
            decimal sixtyFootLineTime;

            if (!Decimal.TryParse(Encoding.ASCII.GetString(byteline.ToArray()), NumberStyles.Number, CultureInfo.InvariantCulture, out sixtyFootLineTime))
                return;

            // Get record value.
            var reactionTime = GetReactionTime(laneNumber);

            // Sanity check
            if (!reactionTime.HasValue) return;

            // Send passing record.
            var decoderMicroseconds = TimeHelper.ConvertDateTimeUTCToMicrosecondsUTC(_startUTCDateTime.Value) + TimeHelper.ConvertSecondsToMicroseconds(reactionTime.Value) + TimeHelper.ConvertSecondsToMicroseconds(sixtyFootLineTime);

            this.SendPortatreePassingRecord(laneNumber, false, false, true, false, false, 0, 0, null, decoderMicroseconds, rawRecordData);
        }

        /// <summary>
        /// Same timing as the sixty-foot line (start + reaction + value), but flagged as the
        /// mid-line passing.
        /// </summary>
        private void ParsePortatreeMidLineTime(long laneNumber, List<byte> byteline, string rawRecordData)
        {
            // Sanity check.
            if (_startUTCDateTime == null)
                return;

            // Portatree mid line time.
            decimal midLineTime;

            if (!Decimal.TryParse(Encoding.ASCII.GetString(byteline.ToArray()), NumberStyles.Number, CultureInfo.InvariantCulture, out midLineTime))
                return;

            // Get record value.
            var reactionTime = GetReactionTime(laneNumber);

            // Sanity check
            if (!reactionTime.HasValue) return;

            // Send passing record.
            var decoderMicroseconds = TimeHelper.ConvertDateTimeUTCToMicrosecondsUTC(_startUTCDateTime.Value) + TimeHelper.ConvertSecondsToMicroseconds(reactionTime.Value) + TimeHelper.ConvertSecondsToMicroseconds(midLineTime);

            this.SendPortatreePassingRecord(laneNumber, false, false, false, true, false, 0, 0, null, decoderMicroseconds, rawRecordData);
        }

        /// <summary>
        /// Only stores the elapsed time for the lane; no record is sent here. The finish passing is
        /// sent later by ParsePortatreeMilesPerHour, so a race with no speed line after it never
        /// produces a finish passing.
        /// </summary>
        private void ParsePortatreeFinishLineTime(long laneNumber, List<byte> byteline, string rawRecordData)
        {
            // Sanity check.
            if (_startUTCDateTime == null)
                return;

            // Portatree finish time.
            decimal finishLineTime;

            if (!Decimal.TryParse(Encoding.ASCII.GetString(byteline.ToArray()), NumberStyles.Number, CultureInfo.InvariantCulture, out finishLineTime))
                return;

            // Get record value.
            var reactionTime = GetReactionTime(laneNumber);

            // Sanity check
            if (!reactionTime.HasValue) return;

            // Set record value.
            SetFinishLineTime(laneNumber, finishLineTime);
        }

        /// <summary>
        /// Needs both the reaction time and the elapsed time of the same lane, and sends the finish
        /// passing, which is also the end of the speed trap. When a trap length before the finish
        /// is set, it first sends a made-up trap-entry passing placed earlier by the time that
        /// distance takes at the given speed.
        /// </summary>
        private void ParsePortatreeMilesPerHour(long laneNumber, List<byte> byteline, string rawRecordData)
        {
            // Sanity check.
            if (_startUTCDateTime == null)
                return;

            // Portatree miles per hour.
            decimal milesPerHour;

            if (!Decimal.TryParse(Encoding.ASCII.GetString(byteline.ToArray()), NumberStyles.Number, CultureInfo.InvariantCulture, out milesPerHour))
                return;

            // NOTE: Portatree does not provide the time at the speed trap entry... we calculate this!

            // Get record value.
            var reactionTime = GetReactionTime(laneNumber);

            // Sanity check
            if (!reactionTime.HasValue) return;

            // Get record value.
            var finishLineTime = GetFinishLineTime(laneNumber);

            // Sanity check
            if (!finishLineTime.HasValue) return;

            // If a speed trap length is set... send beam for speed trap before... fake the time.
            if (this._speedTrapBeforeLengthMeters != null)
            {
                // Send passing record.
                decimal diffTimeSeconds = _speedTrapBeforeLengthMeters.Value * new decimal(32808399, 0, 0, false, 7) / (milesPerHour * new decimal(1466667, 0, 0, false, 6));
                // Round to sixth decimal place
                diffTimeSeconds = Math.Round(diffTimeSeconds, 6);

                var decoderMicroseconds = TimeHelper.ConvertDateTimeUTCToMicrosecondsUTC(_startUTCDateTime.Value) + TimeHelper.ConvertSecondsToMicroseconds(reactionTime.Value) + TimeHelper.ConvertSecondsToMicroseconds(finishLineTime.Value) - TimeHelper.ConvertSecondsToMicroseconds(diffTimeSeconds);

                // Speed trap order 1 as the "before" beam; the finish record below carries order 1
                // as the "after" beam, along with the trap length.
                this.SendPortatreePassingRecord(laneNumber, false, false, false, false, false, 1, 0, null, decoderMicroseconds, rawRecordData);
            }

            // Send a little delay
            Thread.Sleep(THREAD_DELAY);

            // Send passing record.
            var decoderMicroseconds_speedTrap = TimeHelper.ConvertDateTimeUTCToMicrosecondsUTC(_startUTCDateTime.Value) + TimeHelper.ConvertSecondsToMicroseconds(reactionTime.Value) + TimeHelper.ConvertSecondsToMicroseconds(finishLineTime.Value);

            // The finish passing carries the trap length even when it is null, in which case no
            // trap-entry passing was sent.
            this.SendPortatreePassingRecord(laneNumber, false, false, false, false, true, 0, 1, _speedTrapBeforeLengthMeters, decoderMicroseconds_speedTrap, rawRecordData);
        }

        /// <summary>
        /// Maps the Portatree flags onto the base sender's wider parameter list. Every other split
        /// and option is off or zero, and any line breaks are removed from the raw data text.
        /// </summary>
        private void SendPortatreePassingRecord(long laneNumber, bool isStagingLine, bool isStartTrigger, bool isSixtyFootLine, bool isMidLine, bool isFinishLine, long speedTrapOrderNumberBefore, long speedTrapOrderNumberAfter, decimal? speedTrapBeforeLengthMeters, long decoderMicroseconds, string rawRecordData)
        {
            this.SendPassingRecordViewModelWithCustomSplitOptions(isStagingLine, isStartTrigger, isSixtyFootLine, isMidLine, false, false, isFinishLine, 0, 0, 0, 0, 0, 0, false, 0, 0, 0, speedTrapOrderNumberBefore, speedTrapOrderNumberAfter, speedTrapBeforeLengthMeters, decoderMicroseconds, null, null, null, null, null, null, laneNumber, null, null, null, null, 0, rawRecordData.Replace(Environment.NewLine, ""));
        }

        /// <summary>
        /// Only lanes 1 and 2 are stored; any other lane number is ignored, and the getters return
        /// null for it.
        /// </summary>
        private void SetReactionTime(long laneNumber, decimal reactionTime)
        {
            switch (laneNumber)
            {
                case 1:
                    _leftLaneReactionTimeSeconds = reactionTime;
                    break;
                case 2:
                    _rightLaneReactionTimeSeconds = reactionTime;
                    break;
            }
        }

        private decimal? GetReactionTime(long laneNumber)
        {
            switch (laneNumber)
            {
                case 1:
                    return _leftLaneReactionTimeSeconds;
                case 2:
                    return _rightLaneReactionTimeSeconds;
            }
            return null;
        }

        private void SetFinishLineTime(long laneNumber, decimal finishLineTime)
        {
            switch (laneNumber)
            {
                case 1:
                    _leftLaneFinishLineTimeSeconds = finishLineTime;
                    break;
                case 2:
                    _rightLaneFinishLineTimeSeconds = finishLineTime;
                    break;
            }
        }

        private decimal? GetFinishLineTime(long laneNumber)
        {
            switch (laneNumber)
            {
                case 1:
                    return _leftLaneFinishLineTimeSeconds;
                case 2:
                    return _rightLaneFinishLineTimeSeconds;
            }
            return null;
        }

        #endregion
    }
}
