/*
 * Connects to the decoder over USB serial or TCP, rebuilds its CR/LF-terminated text stream into
 * brace-delimited JSON records, sorts each record by type and forwards status, time and passing
 * results through the base decoder and the decoder manager. Start runs a blocking reconnect loop
 * and picks the serial or Ethernet reader from the connection type, while a one-second timer sends
 * a ping whenever the status is Connected. Incoming bytes pass through BuildTBSMessage,
 * ParseTBSProtocol and DetermineTBSTypeOfRecord, then into one of the ParseTBS record methods.
 * Outgoing setting commands and the status parser share the _isSettingChangeAvailable and
 * _isProcessingSettingUpdate flags. After a change is sent, new commands are refused and reported
 * settings are ignored until a later State field reopens the gate. The eight stored receiver names
 * also drive the band/channel lookup for passings and the choice of receiver for an SRS/RSSI
 * reset.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;
using TorteRex.Decoder.TBSEventTracker.Protocol;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using Timer = System.Timers.Timer;

namespace TorteRex.Decoder.TBSEventTracker
{
    public class TBSEventTrackerDecoder : DecoderBase, ITBSEventTrackerDecoder
    {
        /// <summary>
        /// Connect-phase timeouts in milliseconds. The serial port uses them until Open succeeds.
        /// CONNECT_READSYNC_TIMEOUT also bounds the TCP connect wait and the pause between
        /// reconnect attempts in Start.
        /// </summary>
        private const int CONNECT_READSYNC_TIMEOUT = 2000;
        private const int CONNECT_WRITESYNC_TIMEOUT = 2000;
        /// <summary>
        /// Timeouts in milliseconds for an established link. A read that waits longer than
        /// READSYNC_TIMEOUT throws and ends that connection, so a link that stays silent longer
        /// than this is dropped and retried.
        /// </summary>
        private const int READSYNC_TIMEOUT = 5000;
        private const int WRITESYNC_TIMEOUT = 5000;
        /// <summary>
        /// Either byte ends a message in BuildTBSMessage. CleanTBSProtocolRawData also removes both
        /// from the record text.
        /// </summary>
        private const char TBSEOR1 = '\r'; // 0x0d
        private const char TBSEOR2 = '\n'; // 0x0a

        /// <summary>
        /// Created once in Start and fires every 1000 ms until Shutdown stops it. The reconnect
        /// loop does not recreate it.
        /// </summary>
        private Timer _pingTimer;

        /// <summary>
        /// Gate shared by UpdateFrequencies, UpdateOptions and ParseTBSStatusRecord. It is cleared
        /// whenever a setting command is sent. Only DetermineIfSettingChangeAvailable sets it
        /// again, from the State of a later record.
        /// </summary>
        private bool _isSettingChangeAvailable;                                         // Source: TBS/Setting Change Available
        /// <summary>
        /// Time of the last outgoing setting command. State records that arrive within 2 seconds of
        /// it cannot reopen the setting gate.
        /// </summary>
        private DateTime _lastSettingChangeDateTime;                                    // Source: Last Arbitrary Setting Change Date Time
        /// <summary>
        /// One-shot latch for the reboot alert. Nothing in this class clears it, so the alert is
        /// raised at most once per instance.
        /// </summary>
        private bool _isRebootIn10MinTriggered;                                         // Source: Reboot In 10 Min Trigger

        /// <summary>
        /// Stored name for each of the eight receivers, such as "R3". Status records and the Frq
        /// setters replace them. They map a passing's receiver to a band and channel, and a video
        /// frequency back to a receiver.
        /// </summary>
        private string? _frq1;                                                          // Source: TBS/Settings/Frequency1
        private string? _frq2;                                                          // Source: TBS/Settings/Frequency2
        private string? _frq3;                                                          // Source: TBS/Settings/Frequency3
        private string? _frq4;                                                          // Source: TBS/Settings/Frequency4
        private string? _frq5;                                                          // Source: TBS/Settings/Frequency5
        private string? _frq6;                                                          // Source: TBS/Settings/Frequency6
        private string? _frq7;                                                          // Source: TBS/Settings/Frequency7
        private string? _frq8;                                                          // Source: TBS/Settings/Frequency8
        /// <summary>
        /// Receiver activity flags, written only by ParseTBSStatusRecord from the State_R fields.
        /// </summary>
        private bool _stateR1;                                                          // Source: TBS/Vision Status/R1Status   true: active / false: inactive
        private bool _stateR2;                                                          // Source: TBS/Vision Status/R2Status   true: active / false: inactive
        private bool _stateR3;                                                          // Source: TBS/Vision Status/R3Status   true: active / false: inactive
        private bool _stateR4;                                                          // Source: TBS/Vision Status/R4Status   true: active / false: inactive
        private bool _stateR5;                                                          // Source: TBS/Vision Status/R5Status   true: active / false: inactive
        private bool _stateR6;                                                          // Source: TBS/Vision Status/R6Status   true: active / false: inactive
        private bool _stateR7;                                                          // Source: TBS/Vision Status/R7Status   true: active / false: inactive
        private bool _stateR8;                                                          // Source: TBS/Vision Status/R8status    true: active / false: inactive
        private bool _rssiMode;                                                         // Source: TBS/Setting/RSSImode         true: RRSI Automatic Manual Calibration / false: RRSI Manual Value
        /// <summary>
        /// Numeric options are held as long values but sent and received as decimal text.
        /// </summary>
        private long _srsValue;                                                         // Source: TBS/Setting/SRSValue
        private bool _fastReadMode;                                                     // Source: TBS/Setting/FastRead         true: Normal read output / false: Pass count map round themed
        private long _fastReadValue;                                                    // Source: TBS/Setting/FastReadValue
        private long _rssiSelection;                                                    // Source: TBS/Setting/RSSImode         1*rssi2 RSSI+RSSI2, 2*RSSI highest value, 3*RSSI lowest value 4*rssi+ 5,*rssi2
        private long _rssiManualValue;                                                  // Source: TBS/Setting/RSSIManualValue

        /// <summary>
        /// Exposes the gate. While it is false, the Frq and option setters still store the new
        /// value in their field, but UpdateFrequencies and UpdateOptions return without sending
        /// anything.
        /// </summary>
        public bool IsSettingChangeAvailable { get { return _isSettingChangeAvailable; } }

        /// <summary>
        /// Setting a different name stores it and sends a frequency command that carries only
        /// receiver 1's name, with the other seven channels passed as null. Assigning the current
        /// value sends nothing.
        /// </summary>
        public string? Frq1
        {
            get { return _frq1; }
            set
            {
                if (_frq1 != value)
                {
                    _frq1 = value;
                    UpdateFrequencies(_frq1);
                }
            }
        }

        /// <summary>
        /// Same pattern as Frq1, for receiver 2. The named argument places the value in the second
        /// channel of the command.
        /// </summary>
        public string? Frq2
        {
            get { return _frq2; }
            set
            {
                if (_frq2 != value)
                {
                    _frq2 = value;
                    UpdateFrequencies(frq2: _frq2);
                }
            }
        }

        public string? Frq3
        {
            get { return _frq3; }
            set
            {
                if (_frq3 != value)
                {
                    _frq3 = value;
                    UpdateFrequencies(frq3: _frq3);
                }
            }
        }

        public string? Frq4
        {
            get { return _frq4; }
            set
            {
                if (_frq4 != value)
                {
                    _frq4 = value;
                    UpdateFrequencies(frq4: _frq4);
                }
            }
        }

        public string? Frq5
        {
            get { return _frq5; }
            set
            {
                if (_frq5 != value)
                {
                    _frq5 = value;
                    UpdateFrequencies(frq5: _frq5);
                }
            }
        }

        public string? Frq6
        {
            get { return _frq6; }
            set
            {
                if (_frq6 != value)
                {
                    _frq6 = value;
                    UpdateFrequencies(frq6: _frq6);
                }
            }
        }

        public string? Frq7
        {
            get { return _frq7; }
            set
            {
                if (_frq7 != value)
                {
                    _frq7 = value;
                    UpdateFrequencies(frq7: _frq7);
                }
            }
        }

        /// <summary>
        /// Same pattern for receiver 8. The stored name also decides which reset command
        /// ResetSRSRSSI sends and which band/channel a receiver-8 passing gets.
        /// </summary>
        public string? Frq8
        {
            get { return _frq8; }
            set
            {
                if (_frq8 != value)
                {
                    _frq8 = value;
                    UpdateFrequencies(frq8: _frq8);
                }
            }
        }

        /// <summary>
        /// Read-only receiver activity. Only incoming status records change it.
        /// </summary>
        public bool StateR1 { get { return _stateR1; } }

        public bool StateR2 { get { return _stateR2; } }

        public bool StateR3 { get { return _stateR3; } }

        public bool StateR4 { get { return _stateR4; } }

        public bool StateR5 { get { return _stateR5; } }

        public bool StateR6 { get { return _stateR6; } }

        public bool StateR7 { get { return _stateR7; } }

        public bool StateR8 { get { return _stateR8; } }

        /// <summary>
        /// Sent as "1" for true and "0" for false. ParseTBSStatusRecord reads the value back with
        /// the same encoding.
        /// </summary>
        public bool RssiMode
        {
            get { return _rssiMode; }
            set
            {
                if (_rssiMode != value)
                {
                    _rssiMode = value;
                    UpdateOptions(rssiMode: _rssiMode ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// Numeric setters send the value as decimal text through UpdateOptions, with every other
        /// option null. Status records parse the same text back with long.Parse.
        /// </summary>
        public long RssiSelection
        {
            get { return _rssiSelection; }
            set
            {
                if (_rssiSelection != value)
                {
                    _rssiSelection = value;
                    UpdateOptions(rssiSelection: _rssiSelection.ToString());
                }
            }
        }

        /// <summary>
        /// Uses the same "1"/"0" encoding as RssiMode.
        /// </summary>
        public bool FastReadMode
        {
            get { return _fastReadMode; }
            set
            {
                if (_fastReadMode != value)
                {
                    _fastReadMode = value;
                    UpdateOptions(fastReadMode: _fastReadMode ? "1" : "0");
                }
            }
        }

        public long FastReadValue
        {
            get { return _fastReadValue; }
            set
            {
                if (_fastReadValue != value)
                {
                    _fastReadValue = value;
                    UpdateOptions(fastReadValue: _fastReadValue.ToString());
                }
            }
        }

        public long SRSValue
        {
            get { return _srsValue; }
            set
            {
                if (_srsValue != value)
                {
                    _srsValue = value;
                    UpdateOptions(srsValue: _srsValue.ToString());
                }
            }
        }

        public long RssiManualValue
        {
            get { return _rssiManualValue; }
            set
            {
                if (_rssiManualValue != value)
                {
                    _rssiManualValue = value;
                    UpdateOptions(rssiManualValue: _rssiManualValue.ToString());
                }
            }
        }

        /// <summary>
        /// Bytes of the message being assembled. Each connection resets it, so a fragment left from
        /// a lost link is not joined to new data. It is also cleared after each terminator.
        /// </summary>
        private List<byte> _message = new List<byte>();

        /// <summary>
        /// Reentrancy guard, set only while a setting command is being built and sent.
        /// ParseTBSStatusRecord also yields while it is set.
        /// </summary>
        private bool _isProcessingSettingUpdate;
        /// <summary>
        /// Start sets it on each connection attempt, and ResetUTCAdjustment and RequestTime set it
        /// too. DetermineTBSTypeOfRecord consumes it, so only the first qualifying record after
        /// each request is handled as a time record.
        /// </summary>
        private bool _requestTimeTrigger;

        #region Constructor

        /// <summary>
        /// Declares this decoder's capabilities: USB serial and Ethernet only, and no record
        /// retrieval by number or date. It also seeds the receiver names R1 to R8 and the option
        /// defaults, which hold until the first accepted status record.
        /// </summary>
        public TBSEventTrackerDecoder(IBluetoothLEAbility iBluetoothLEAbility) : base(iBluetoothLEAbility)
        {
            // Capability flags are read back through the explicit IDecoder members at the end of
            // the class.
            _type = DecoderType.TBSEventTracker;
            _decoderReaderType = DecoderReaderType.Full;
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

            _isRebootIn10MinTriggered = false;

            _isSettingChangeAvailable = true;
            // Starts at construction time, so a State record that arrives within 2 seconds of
            // construction would close the setting gate.
            _lastSettingChangeDateTime = DateTime.Now;
            _frq1 = "R1";
            _frq2 = "R2";
            _frq3 = "R3";
            _frq4 = "R4";
            _frq5 = "R5";
            _frq6 = "R6";
            _frq7 = "R7";
            _frq8 = "R8";

            _stateR1 = false;
            _stateR2 = false;
            _stateR3 = false;
            _stateR4 = false;
            _stateR5 = false;
            _stateR6 = false;
            _stateR7 = false;
            _stateR8 = false;
            // Defaults that match the encodings used elsewhere: RssiMode and FastReadMode true
            // stand for "1", and the numeric values are later replaced by parsed status values.
            _rssiMode = true;
            _rssiSelection = 1;
            _fastReadMode = true;
            _fastReadValue = 20;
            _srsValue = 70;
            _rssiManualValue = 250;

            _requestTimeTrigger = false;
        }

        #endregion Constructor

        #region Properties

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Blocks the calling thread until Shutdown clears _isActive. Each pass marks the UTC
        /// adjustment as pending, requests a time record and runs the reader for the current
        /// connection type. The reader returns when the link drops, the connect fails, or no usable
        /// port or IP address is set. The loop then waits before it tries again.
        /// </summary>
        public void Start()
        {
            // set the decoder to started
            _isStarted = true;

            // The timer outlives individual connections. Its handler checks the status, so it is
            // harmless while disconnected.
            _pingTimer = new Timer();
            _pingTimer.Elapsed += _pingTimer_Elapsed;
            _pingTimer.Interval = 1000;
            _pingTimer.Start();

            // repeat until stop
            while (_isActive)
            {
                // A new event is created on every pass, and Shutdown sets whichever one is current
                // to cut the wait short.
                _retryConnectionEvent = new AutoResetEvent(false);
                _isUTCAdjustmentCompleted = false;
                // Requesting a time record on every connection makes the first qualifying record
                // after a reconnect feed the UTC adjustment again.
                _requestTimeTrigger = true;

                // wrap the entire decoder connection loop in a try/catch block
                // required because when the client is moved to the background the 
                // decoder connection loop causes occasional exceptions
                try
                {
                    // Connection types other than USBSerial and Ethernet start nothing, so the
                    // loop only waits and retries.
                    switch (_connectionType)
                    {
                        case DecoderConnectionType.USBSerial:
                            StartSerialUSB();
                            break;
                        case DecoderConnectionType.Ethernet:
                            StartEthernet();
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Connect failures and read timeouts from either reader arrive here as
                    // exceptions. They are reported, and the loop continues to the retry wait.
                    _decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", e.ToString());
                }

                // wait for timeout or retryconnectionevent signal
                _retryConnectionEvent.WaitOne(CONNECT_READSYNC_TIMEOUT);
            }
        }

        /// <summary>
        /// Makes the next time record or passing record recompute the UTC adjustment, because both
        /// pass through ParseTBSTimeStampRecord. It also asks for a fresh time record.
        /// </summary>
        public void ResetUTCAdjustment()
        {
            _decoderMicrosecondsUTCAdjustment = 0;
            _isUTCAdjustmentCompleted = false;
            _requestTimeTrigger = true;
        }

        /// <summary>
        /// Only sets the trigger and sends no command. It takes effect when the decoder next sends
        /// a record that has a TimeStamp and no Receiver or SRS_RSSI.
        /// </summary>
        public void RequestTime()
        {
            _requestTimeTrigger = true;
        }

        /// <summary>
        /// A null frequency resets every receiver. Any other value is matched to one receiver by
        /// ResetSRSRSSI.
        /// </summary>
        public void ResetCalibration(long? frequency)
        {
            ResetSRSRSSI(frequency);
        }

        /// <summary>
        /// Stops the pings, ends the Start loop and wakes its wait so the loop exits without the
        /// retry delay. A reader blocked in Read checks _isActive only after that Read returns
        /// data, ends or times out.
        /// </summary>
        public void Shutdown()
        {
            _pingTimer.Stop();

            _isActive = false;
            _retryConnectionEvent.Set();
        }

        #region Decoder specific Settings Methods

        /// <summary>
        /// Settings are not exchanged as XML on this decoder, so the input is ignored.
        /// </summary>
        public void LoadSettingsXML(string settingsXML)
        {
            // do nothing
        }

        /// <summary>
        /// Always null, for the same reason.
        /// </summary>
        public string? GetSettingsXML()
        {
            return null;
        }

        public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
        {
            // retrieval by passing number range is not available on this decoder
        }

        public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
        {
            // retrieval by date time range is not available on this decoder
        }

        #endregion Decoder specific Settings Methods

        #region TBS Controls

        /// <summary>
        /// Sends one frequency command for all eight receivers. Each argument is copied into its
        /// field only when it is non-null and different, and is placed in the command as given, so
        /// a null argument leaves the field alone and is sent as null. The call is refused silently
        /// while the gate is closed or another update is running. Example: UpdateFrequencies(frq3:
        /// "F4") sets _frq3 to "F4" and sends RXCh3 = "F4" with the other seven channels null.
        /// </summary>
        public void UpdateFrequencies(string? frq1 = null, string? frq2 = null, string? frq3 = null, string? frq4 = null, string? frq5 = null, string? frq6 = null, string? frq7 = null, string? frq8 = null)
        {
            if (!_isSettingChangeAvailable)
            {
                return;
            }

            if (_isProcessingSettingUpdate)
            {
                // already processing setting update so bail out
                return;
            }

            try
            {
                // disable the setting change available flag so no more calls to UpdateFrequencies and UpdateOptions are allowed
                _isSettingChangeAvailable = false;

                // capture current time
                _lastSettingChangeDateTime = DateTime.Now;

                // The finally clears this guard whether or not the send succeeds. The availability
                // gate stays closed until a State record reopens it.
                _isProcessingSettingUpdate = true;

                TBSUpdateFrequencies decoderCommand = new TBSUpdateFrequencies();

                // When called from a Frq setter, the field already holds the value, so this
                // comparison finds no difference and only the command is filled in.
                if (_frq1 != frq1 && frq1 != null)
                {
                    _frq1 = frq1;
                }
                decoderCommand.RXCh1 = frq1;
                if (_frq2 != frq2 && frq2 != null)
                {
                    _frq2 = frq2;
                }
                decoderCommand.RXCh2 = frq2;
                if (_frq3 != frq3 && frq3 != null)
                {
                    _frq3 = frq3;
                }
                decoderCommand.RXCh3 = frq3;
                if (_frq4 != frq4 && frq4 != null)
                {
                    _frq4 = frq4;
                }
                decoderCommand.RXCh4 = frq4;
                if (_frq5 != frq5 && frq5 != null)
                {
                    _frq5 = frq5;
                }
                decoderCommand.RXCh5 = frq5;
                if (_frq6 != frq6 && frq6 != null)
                {
                    _frq6 = frq6;
                }
                decoderCommand.RXCh6 = frq6;
                if (_frq7 != frq7 && frq7 != null)
                {
                    _frq7 = frq7;
                }
                decoderCommand.RXCh7 = frq7;
                if (_frq8 != frq8 && frq8 != null)
                {
                    _frq8 = frq8;
                }
                decoderCommand.RXCh8 = frq8;

                // On an exception the error is reported and the gate stays closed. Fields copied
                // above keep their new values.
                SendJSONToDecoder(decoderCommand);
            }
            catch (Exception e)
            {
                _decoderManager.OnErrorOccurred("UpdateFrequencies Error", e.ToString());
            }
            finally
            {
                _isProcessingSettingUpdate = false;
            }
        }

        /// <summary>
        /// Sends a fixed command string rather than a serialized object, and waits for no reply.
        /// </summary>
        public void CalibrateZero()
        {
            SendStringToDecoder("{\"CalibrateZero\"}");
        }

        /// <summary>
        /// Uses the same gating as UpdateFrequencies. The arguments go into the command without
        /// touching any local field, because the property setters store their field before calling.
        /// Null arguments are sent as null. The decoder's resulting values reach the fields only
        /// through a later accepted status record.
        /// </summary>
        public void UpdateOptions(string? rssiMode = null, string? rssiSelection = null, string? fastReadMode = null, string? fastReadValue = null, string? srsValue = null, string? rssiManualValue = null)
        {
            if (!_isSettingChangeAvailable)
            {
                return;
            }

            if (_isProcessingSettingUpdate)
            {
                // already processing setting update so bail out
                return;
            }

            try
            {
                // disable the setting change available flag so no more calls to UpdateFrequencies and UpdateOptions are allowed
                _isSettingChangeAvailable = false;

                // capture current time
                _lastSettingChangeDateTime = DateTime.Now;

                _isProcessingSettingUpdate = true;

                TBSUpdateOptions decoderCommand = new TBSUpdateOptions();
                // Each option is already text here; the setters convert booleans to "1"/"0" and
                // numbers with ToString.
                decoderCommand.RssiMode = rssiMode;
                decoderCommand.RssiSelection = rssiSelection;
                decoderCommand.FastReadMode = fastReadMode;
                decoderCommand.FastReadValue = fastReadValue;
                decoderCommand.SRSValue = srsValue;
                decoderCommand.RssiManualValue = rssiManualValue;

                SendJSONToDecoder(decoderCommand);
            }
            catch (Exception e)
            {
                _decoderManager.OnErrorOccurred("UpdateFrequencies Error", e.ToString());
            }
            finally
            {
                _isProcessingSettingUpdate = false;
            }
        }

        /// <summary>
        /// determine which frequency for the given video frequency and issue the command to reset SRS and RSSI for it
        /// </summary>
        /// <param name="frequency"></param>
        public void ResetSRSRSSI(long? frequency)
        {
            // A null frequency resets every receiver with a single command.
            if (frequency == null)
            {
                SendStringToDecoder("{\"ResetSrsRssi\"}");
                return;
            }

            // check standard band channels
            string? frequencyName = ConvertVideoFrequencyToFrequency(frequency.Value);
            // The first match wins, in receiver order 1 to 8. A later receiver with the same name
            // is not reset.
            if (_frq1 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx1\"}");
                return;
            }
            if (_frq2 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx2\"}");
                return;
            }
            if (_frq3 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx3\"}");
                return;
            }
            if (_frq4 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx4\"}");
                return;
            }
            if (_frq5 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx5\"}");
                return;
            }
            if (_frq6 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx6\"}");
                return;
            }
            if (_frq7 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx7\"}");
                return;
            }
            if (_frq8 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx8\"}");
                return;
            }

            // check pass 2 channels
            frequencyName = ConvertVideoFrequencyToFrequencyPass2(frequency.Value);
            // This second lookup covers numbers that the first table resolves to another name.
            // 5745 to 5825 first give A7 to A3 and here give Co5 to Co9; 5880 first gives F8 and
            // here gives R7. Example: 5880, with receiver 7 named R7 and no receiver named F8,
            // sends ResetSrsRssi_Rx7. If neither pass matches, nothing is sent.
            if (_frq1 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx1\"}");
                return;
            }
            if (_frq2 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx2\"}");
                return;
            }
            if (_frq3 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx3\"}");
                return;
            }
            if (_frq4 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx4\"}");
                return;
            }
            if (_frq5 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx5\"}");
                return;
            }
            if (_frq6 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx6\"}");
                return;
            }
            if (_frq7 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx7\"}");
                return;
            }
            if (_frq8 == frequencyName)
            {
                SendStringToDecoder("{\"ResetSrsRssi_Rx8\"}");
                return;
            }
        }

        /// <summary>
        /// Sends a fixed command string, like the other control methods.
        /// </summary>
        public void SaveAllData()
        {
            SendStringToDecoder("{\"SaveAllData\"}");
        }

        /// <summary>
        /// Sends a fixed command string. A later State of "RebootIn10Min" is what raises the alert,
        /// not this call.
        /// </summary>
        public void RebootEventTracker()
        {
            SendStringToDecoder("{\"RebootEventTracker\"}");
        }

        #endregion

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Start the decoder on USBSerial connection type
        /// </summary>
        private void StartSerialUSB()
        {
            // if the comm port is not yet set then bail out
            if (_portName == null) { return; }

            // Fixed link settings: 115200 baud, 8 data bits, no parity, one stop bit and no
            // handshake. The short connect timeouts apply only until Open succeeds.
            _serialPort = new SerialPort();
            _serialPort.PortName = _portName;
            _serialPort.BaudRate = 115200;
            _serialPort.Parity = Parity.None;
            _serialPort.DataBits = 8;
            _serialPort.StopBits = StopBits.One;
            _serialPort.Handshake = Handshake.None;
            _serialPort.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
            _serialPort.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;
            _message = new List<byte>();

            try
            {
                // If Open throws, the finally still closes the port and marks the status
                // Connecting, and the exception reaches the catch in Start.
                _serialPort.Open();
                // Once open, the longer timeouts apply to every read and write on this link.
                _serialPort.ReadTimeout = READSYNC_TIMEOUT;
                _serialPort.WriteTimeout = WRITESYNC_TIMEOUT;

                _message = new List<byte>();

                // Reads chunks of up to 8192 bytes. BuildTBSMessage finds the message boundaries
                // later, not the read size.
                byte[] data = new byte[8192];

                int bytesToRead = 0;

                do
                {
                    // A return of 0 or a cleared _isActive ends the loop. A read that times out
                    // throws instead and leaves through the finally.
                    bytesToRead = _serialPort.BaseStream.Read(data, 0, data.Length);

                    if (bytesToRead > 0)
                    {
                        SerialDataReceived(data, bytesToRead);
                    }
                }
                while (bytesToRead > 0 && _isActive);
            }
            finally
            {
                // restart connection
                CloseUSBSerialConnection();
                // The status goes to Connecting on every exit path, including a normal Shutdown.
                // Start decides whether to retry.
                ChangeStatus(DecoderStatus.Connecting);
            }
        }

        /// <summary>
        /// Handle serial port data received event
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bytesToRead"></param>
        private void SerialDataReceived(byte[] data, int bytesToRead)
        {
            // only take what was actually read
            data = data.Take(bytesToRead).ToArray();

            // An exception from message building only sets the status to Connecting. The read loop
            // in StartSerialUSB keeps running.
            try
            {
                BuildTBSMessage(data);
            }
            catch
            {
                // restart
                ChangeStatus(DecoderStatus.Connecting);
            }
        }

        /// <summary>
        /// Start the decoder on Ethernet connection type
        /// </summary>
        private void StartEthernet()
        {
            // The TCP port is fixed; only the IP address is configurable.
            int port = 8711;

            // if the ip address is not valid then bail out
            if (!System.Net.IPAddress.TryParse(_ipAddress, out _))
            {
                // An address that does not parse, including null, returns at once without changing
                // the status.
                return;
            }

            try
            {
                // build the client and network stream
                _tcpClient = new TcpClient();

                // if try connect request fails then exit
                if (!_tcpClient.ConnectAsync(_ipAddress, port).Wait(CONNECT_READSYNC_TIMEOUT))
                {
                    // A connect that does not finish within CONNECT_READSYNC_TIMEOUT returns here,
                    // and the outer finally still closes the client and sets Connecting. A connect
                    // that fails outright makes Wait throw an AggregateException, which reaches
                    // Start's catch.
                    return;
                }

                // get the network stream
                NetworkStream networkStream = _tcpClientNetworkStream = _tcpClient.GetStream();

                try
                {
                    // Longer timeouts apply once connected. A read that exceeds READSYNC_TIMEOUT
                    // throws an IOException that ends this connection.
                    _tcpClientNetworkStream.ReadTimeout = READSYNC_TIMEOUT;
                    _tcpClientNetworkStream.WriteTimeout = WRITESYNC_TIMEOUT;

                    // Any fragment left from an earlier connection is discarded.
                    _message = new List<byte>();

                    byte[] data = new byte[8192];

                    int bytesToRead = 0;

                    do
                    {
                        // NetworkStream.Read returns 0 when the remote side closes the connection,
                        // and that ends the loop.
                        bytesToRead = _tcpClientNetworkStream.Read(data, 0, data.Length);

                        if (bytesToRead > 0)
                        {
                            EthernetDataReceived(data, bytesToRead);
                        }
                    }
                    while (bytesToRead > 0 && _isActive);
                }
                finally
                { networkStream?.Dispose(); }
            }
            finally
            {
                // restart connection
                CloseEthernetConnection();
                // Same exit handling as the serial reader, so Start treats both transports alike.
                ChangeStatus(DecoderStatus.Connecting);
            }
        }

        /// <summary>
        /// Handle EthernetTCP data received event
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bytesToRead"></param>
        private void EthernetDataReceived(byte[] data, int bytesToRead)
        {
            // only take what was actually read
            data = data.Take(bytesToRead).ToArray();

            // Mirrors SerialDataReceived, so both transports feed the same message buffer and
            // parser.
            try
            {
                BuildTBSMessage(data);
            }
            catch
            {
                // restart
                ChangeStatus(DecoderStatus.Connecting);
            }
        }

        /// <summary>
        /// Rebuilds the fragmented messages from the decoder
        /// </summary>
        /// <param name="data"></param>
        private void BuildTBSMessage(byte[] data)
        {
            // parse each byte
            foreach (byte b in data)
            {
                // Terminator bytes stay in the buffer, and CleanTBSProtocolRawData removes them
                // later. With a CR LF ending, the CR completes the message and the LF then forms a
                // one-byte message that produces nothing, because it contains no '{'. A record
                // split across reads completes when its terminator arrives in a later chunk.
                _message.Add(b);

                // check if this byte is the last byte in a TBS Protocol message
                if (b == (byte)TBSEOR1 || b == (byte)TBSEOR2)
                {
                    // Parsing must run before Clear, because ParseTBSProtocol reads this same list
                    // instance.
                    ParseTBSProtocol(_message);
                    _message.Clear();
                }
            }
        }

        /// <summary>
        /// Parse the decoder messages framed in TBS Protocol
        /// </summary>
        /// <param name="byteline"></param>
        private void ParseTBSProtocol(List<byte> byteline)
        {
            // Decoded as ASCII, so any byte above 127 becomes '?'.
            var line = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);

            // Every '{' starts a new piece, including a brace inside a record. Piece 0 is the text
            // before the first brace and is skipped. Example: a line holding two records splits
            // into three pieces. Piece 1 is rebuilt as "{" + piece + "\"}" and piece 2, the last,
            // as "{" + piece.
            var lines = line.Split('{');

            for (int i = 0; i < lines.Length; i++)
            {
                var rawRecordData = lines[i];

                if (i != 0)
                {
                    if ((i + 1) < lines.Length)
                    {
                        rawRecordData = "{" + rawRecordData + "\"}";
                    }
                    else
                    {
                        rawRecordData = "{" + rawRecordData;
                    }

                    // Whitespace, NUL, CR and LF are removed after the brace is restored, so the
                    // terminator carried by the last piece never reaches the JSON parser.
                    rawRecordData = CleanTBSProtocolRawData(rawRecordData);

                    // Return ends processing of every remaining piece in this line, not just this
                    // one.
                    if (string.IsNullOrWhiteSpace(rawRecordData))
                    {
                        return;
                    }

                    try
                    {
                        // read JSON Object from raw record data
                        TBSIncoming? tBSIncoming = ParseJSONToObject<TBSIncoming>(rawRecordData);

                        // A record that deserializes to null also stops the rest of the line.
                        if (tBSIncoming == null)
                        {
                            break;
                        }

                        // This gate runs before the record type is worked out. While settings are
                        // unavailable, a record carrying a State stops the rest of this line, and
                        // records without a State are still processed.
                        if(!DetermineIfSettingChangeAvailable(tBSIncoming) && !string.IsNullOrWhiteSpace(tBSIncoming.State))
                        { break; }

                        // determine the type of record this is
                        TBSTypeOfRecord tBSTypeOfRecord = DetermineTBSTypeOfRecord(tBSIncoming);

                        // if insufficient data to determine the type of record then bail out
                        switch (tBSTypeOfRecord)
                        {
                            // The settings are adopted first. Then a status result is forwarded,
                            // stamped with TimeHelper.MicrosecondsUTCNow rather than a time from
                            // the record, with 0 as the second argument.
                            case TBSTypeOfRecord.Status:
                                // status record so determine and set the active and time value
                                ParseTBSStatusRecord(tBSIncoming);
                                SendStatusDecoderRecord(TimeHelper.MicrosecondsUTCNow, 0, rawRecordData);
                                break;
                            // Reached only for the first qualifying record after a time request. A
                            // zero timestamp yields null, and nothing is forwarded.
                            case TBSTypeOfRecord.TimeStamp:
                                // time stamp record so update the utc adjustment
                                long? microsecondDecoderTimestamp = ParseTBSTimeStampRecord(tBSIncoming);
                                if (microsecondDecoderTimestamp != null)
                                {
                                    SendTimeDecoderRecord((long)microsecondDecoderTimestamp, rawRecordData);
                                }
                                break;
                            // The passing record carries the cleaned raw text along for logging
                            // with the result.
                            case TBSTypeOfRecord.Passing:
                                // normal passing record so queue it for processing
                                ParseTBSPassingRecord(tBSIncoming, rawRecordData);
                                break;
                            // SRSRSSIReset and Unknown records are recognized but produce no
                            // output.
                            default:
                                break;
                        }
                    }
                    catch
                    {
                        // A failure in one record is reported, and the loop moves on to the next
                        // piece.
                        _decoderManager.OnErrorOccurred("ParseTBSProtocol Error", "TBS protocol parsing error for record: " + rawRecordData);
                    }
                }
            }
        }

        /// <summary>
        /// Trim removes whitespace at the ends. NUL, CR and LF are then removed anywhere in the
        /// text, not only at the ends.
        /// </summary>
        private string CleanTBSProtocolRawData(string rawRecordData)
        {
            rawRecordData = rawRecordData.Trim();
            rawRecordData = rawRecordData.Replace("\0", "").Replace(((char)TBSEOR1).ToString(), "").Replace(((char)TBSEOR2).ToString(), "");

            return rawRecordData;
        }

        /// <summary>
        /// Returns the gate unchanged for a record with no State. Otherwise, within 2 seconds of
        /// the last setting command, the gate is forced closed. After that, the gate follows the
        /// State: closed for "Busy" and open for anything else. OnDecoderSettingChanged fires only
        /// when the gate actually flips. Example: after UpdateOptions at 0 s, a non-Busy State at
        /// 1.5 s keeps the gate closed, and another at 2.5 s opens it and notifies.
        /// </summary>
        private bool DetermineIfSettingChangeAvailable(TBSIncoming tbsIncoming)
        {
            if(string.IsNullOrWhiteSpace(tbsIncoming.State))
            {
                return _isSettingChangeAvailable;
            }

            // if within 2 seconds since changing the setting then setting will not yet be available
            if(DateTime.Now.Subtract(_lastSettingChangeDateTime) < TimeSpan.FromSeconds(2))
            {
                // The notification is sent only if the gate was open, so repeated State records
                // inside the 2-second window do not repeat it.
                if (_isSettingChangeAvailable)
                {
                    _isSettingChangeAvailable = false;
                    _decoderManager.OnDecoderSettingChanged(this);
                }
            }
            else if(_isSettingChangeAvailable != (tbsIncoming.State != "Busy"))
            {
                // State is compared as exact text, so only "Busy" counts as busy.
                _isSettingChangeAvailable = (tbsIncoming.State != "Busy");
                _decoderManager.OnDecoderSettingChanged(this);
            }

            // The reboot warning is checked whatever the gate decision was.
            if(tbsIncoming.State == "RebootIn10Min" && !_isRebootIn10MinTriggered)
            {
                _isRebootIn10MinTriggered = true;
                _decoderManager.OnCriticalAlertReceived("TBS EventTracker", "TBS EventTracker will reboot in 10 minutes");
            }

            return _isSettingChangeAvailable;
        }

        /// <summary>
        /// Classifies a record by which fields are present, in order; the first rule that matches
        /// wins. TimeStamp: a TimeStamp, no Receiver or SRS_RSSI, and a pending time request, which
        /// this consumes. Status: all fourteen settings fields, no Receiver or Frq, a TimeStamp and
        /// no SRS_RSSI. Passing: no settings fields, a Receiver, Frq and TimeStamp, no SRS_RSSI,
        /// and every split time null or zero. SRSRSSIReset: none of these fields at all. Anything
        /// else is Unknown.
        /// </summary>
        private TBSTypeOfRecord DetermineTBSTypeOfRecord(TBSIncoming tbsIncoming)
        {
            // This test runs first, so while a time request is pending, a complete status record
            // that carries a TimeStamp is taken as a time record, and its settings are not adopted
            // from that record.
            if(tbsIncoming.TimeStamp != null)
            {
                if(tbsIncoming.Receiver == null && tbsIncoming.SRS_RSSI == null && _requestTimeTrigger)
                {
                    _requestTimeTrigger = false;
                    return TBSTypeOfRecord.TimeStamp;
                }
            }

            if (tbsIncoming.Frq1 != null
                && tbsIncoming.Frq2 != null
                && tbsIncoming.Frq3 != null
                && tbsIncoming.Frq4 != null
                && tbsIncoming.Frq5 != null
                && tbsIncoming.Frq6 != null
                && tbsIncoming.Frq7 != null
                && tbsIncoming.Frq8 != null
                && tbsIncoming.RssiMode != null
                && tbsIncoming.SRSValue != null
                && tbsIncoming.FastReadMode != null
                && tbsIncoming.FastReadValue != null
                && tbsIncoming.RssiSelection != null
                && tbsIncoming.RssiManualValue != null)
            {
                // A status record must not name a receiver or a single frequency. The passing test
                // requires both.
                if (tbsIncoming.Receiver == null && tbsIncoming.Frq == null)
                {
                    if (tbsIncoming.TimeStamp != null && tbsIncoming.SRS_RSSI == null)
                    {
                        return TBSTypeOfRecord.Status;
                    }
                }
            }

            if (tbsIncoming.Frq1 == null
                && tbsIncoming.Frq2 == null
                && tbsIncoming.Frq3 == null
                && tbsIncoming.Frq4 == null
                && tbsIncoming.Frq5 == null
                && tbsIncoming.Frq6 == null
                && tbsIncoming.Frq7 == null
                && tbsIncoming.Frq8 == null
                && tbsIncoming.RssiMode == null
                && tbsIncoming.SRSValue == null
                && tbsIncoming.FastReadMode == null
                && tbsIncoming.FastReadValue == null
                && tbsIncoming.RssiSelection == null
                && tbsIncoming.RssiManualValue == null)
            {
                // A record with any non-zero split time is not a passing and falls through to
                // Unknown, because its Receiver rules out the reset case too.
                if (tbsIncoming.Receiver != null && tbsIncoming.Frq != null)
                {
                    if (tbsIncoming.TimeStamp != null &&
                        tbsIncoming.SRS_RSSI == null &&
                        (tbsIncoming.TimeStampSplitt1 == null || tbsIncoming.TimeStampSplitt1 == TimeSpan.Zero) &&
                        (tbsIncoming.TimeStampSplitt2 == null || tbsIncoming.TimeStampSplitt2 == TimeSpan.Zero) &&
                        (tbsIncoming.TimeStampSplitt3 == null || tbsIncoming.TimeStampSplitt3 == TimeSpan.Zero) &&
                        (tbsIncoming.TimeStampSplitt4 == null || tbsIncoming.TimeStampSplitt4 == TimeSpan.Zero) &&
                        (tbsIncoming.TimeStampSplitt5 == null || tbsIncoming.TimeStampSplitt5 == TimeSpan.Zero) &&
                        (tbsIncoming.TimeStampSplitt6 == null || tbsIncoming.TimeStampSplitt6 == TimeSpan.Zero) &&
                        (tbsIncoming.TimeStampSplitt7 == null || tbsIncoming.TimeStampSplitt7 == TimeSpan.Zero) &&
                        (tbsIncoming.TimeStampSplitt8 == null || tbsIncoming.TimeStampSplitt8 == TimeSpan.Zero))
                    {
                        return TBSTypeOfRecord.Passing;
                    }
                }
            }

            if (tbsIncoming.Frq1 == null
                && tbsIncoming.Frq2 == null
                && tbsIncoming.Frq3 == null
                && tbsIncoming.Frq4 == null
                && tbsIncoming.Frq5 == null
                && tbsIncoming.Frq6 == null
                && tbsIncoming.Frq7 == null
                && tbsIncoming.Frq8 == null
                && tbsIncoming.RssiMode == null
                && tbsIncoming.SRSValue == null
                && tbsIncoming.FastReadMode == null
                && tbsIncoming.FastReadValue == null
                && tbsIncoming.RssiSelection == null
                && tbsIncoming.RssiManualValue == null)
            {
                if (tbsIncoming.Receiver == null && tbsIncoming.Frq == null)
                {
                    if (tbsIncoming.TimeStamp == null && tbsIncoming.SRS_RSSI == null)
                    {
                        // The switch in ParseTBSProtocol has no branch for this type, so only the
                        // classification happens.
                        return TBSTypeOfRecord.SRSRSSIReset;
                    }
                }
            }

            return TBSTypeOfRecord.Unknown;
        }

        /// <summary>
        /// Skipped while the gate is closed or a setting command is being sent, so values the
        /// decoder reports then do not overwrite locally requested ones. Changes to settings raise
        /// OnDecoderSettingChanged once; changes to receiver activity raise
        /// OnDecoderSettingsDisplayChanged once. The classifier guarantees that all fourteen
        /// settings fields are non-null here.
        /// </summary>
        private void ParseTBSStatusRecord(TBSIncoming tbsIncoming)
        {
            if (!_isSettingChangeAvailable)
            {
                return;
            }

            if (_isProcessingSettingUpdate)
            {
                // already processing setting update so bail out
                return;
            }

            // firmware version
            FirmwareVersion = tbsIncoming.FWVersion;

            // process setting for change

            bool hasSettingsChanged = false;

            // Frequency names are copied as given, with no check against the conversion tables.
            if (_frq1 != tbsIncoming.Frq1)
            {
                _frq1 = tbsIncoming.Frq1;
                hasSettingsChanged = true;
            }
            if (_frq2 != tbsIncoming.Frq2)
            {
                _frq2 = tbsIncoming.Frq2;
                hasSettingsChanged = true;
            }
            if (_frq3 != tbsIncoming.Frq3)
            {
                _frq3 = tbsIncoming.Frq3;
                hasSettingsChanged = true;
            }
            if (_frq4 != tbsIncoming.Frq4)
            {
                _frq4 = tbsIncoming.Frq4;
                hasSettingsChanged = true;
            }
            if (_frq5 != tbsIncoming.Frq5)
            {
                _frq5 = tbsIncoming.Frq5;
                hasSettingsChanged = true;
            }
            if (_frq6 != tbsIncoming.Frq6)
            {
                _frq6 = tbsIncoming.Frq6;
                hasSettingsChanged = true;
            }
            if (_frq7 != tbsIncoming.Frq7)
            {
                _frq7 = tbsIncoming.Frq7;
                hasSettingsChanged = true;
            }
            if (_frq8 != tbsIncoming.Frq8)
            {
                _frq8 = tbsIncoming.Frq8;
                hasSettingsChanged = true;
            }
            // Only the exact text "1" means true. Any other value, such as "0", means false.
            if (_rssiMode != (tbsIncoming.RssiMode == "1" ? true : false))
            {
                _rssiMode = tbsIncoming.RssiMode == "1" ? true : false;
                hasSettingsChanged = true;
            }
            // A non-numeric value makes long.Parse throw. Fields already updated keep their new
            // values, no notification is raised, and ParseTBSProtocol reports the error.
            if (_srsValue != long.Parse(tbsIncoming.SRSValue!))
            {
                _srsValue = long.Parse(tbsIncoming.SRSValue!);
                hasSettingsChanged = true;
            }
            if (_fastReadMode != (tbsIncoming.FastReadMode == "1" ? true : false))
            {
                _fastReadMode = tbsIncoming.FastReadMode == "1" ? true : false;
                hasSettingsChanged = true;
            }
            if (_fastReadValue != long.Parse(tbsIncoming.FastReadValue!))
            {
                _fastReadValue = long.Parse(tbsIncoming.FastReadValue!);
                hasSettingsChanged = true;
            }
            if (_rssiSelection != long.Parse(tbsIncoming.RssiSelection!))
            {
                _rssiSelection = long.Parse(tbsIncoming.RssiSelection!);
                hasSettingsChanged = true;
            }
            if (_rssiManualValue != long.Parse(tbsIncoming.RssiManualValue!))
            {
                _rssiManualValue = long.Parse(tbsIncoming.RssiManualValue!);
                hasSettingsChanged = true;
            }

            // A single notification covers any number of changed settings.
            if (hasSettingsChanged)
            {
                _decoderManager.OnDecoderSettingChanged(this);
            }

            bool hasSettingDisplayChanged = false;

            // The opposite rule from RssiMode: only "0" is inactive, and any other value,
            // including null, is active.
            if (_stateR1 != (tbsIncoming.State_R1 == "0" ? false : true))
            {
                _stateR1 = tbsIncoming.State_R1 == "0" ? false : true;
                hasSettingDisplayChanged = true;
            }
            if (_stateR2 != (tbsIncoming.State_R2 == "0" ? false : true))
            {
                _stateR2 = tbsIncoming.State_R2 == "0" ? false : true;
                hasSettingDisplayChanged = true;
            }
            if (_stateR3 != (tbsIncoming.State_R3 == "0" ? false : true))
            {
                _stateR3 = tbsIncoming.State_R3 == "0" ? false : true;
                hasSettingDisplayChanged = true;
            }
            if (_stateR4 != (tbsIncoming.State_R4 == "0" ? false : true))
            {
                _stateR4 = tbsIncoming.State_R4 == "0" ? false : true;
                hasSettingDisplayChanged = true;
            }
            if (_stateR5 != (tbsIncoming.State_R5 == "0" ? false : true))
            {
                _stateR5 = tbsIncoming.State_R5 == "0" ? false : true;
                hasSettingDisplayChanged = true;
            }
            if (_stateR6 != (tbsIncoming.State_R6 == "0" ? false : true))
            {
                _stateR6 = tbsIncoming.State_R6 == "0" ? false : true;
                hasSettingDisplayChanged = true;
            }
            if (_stateR7 != (tbsIncoming.State_R7 == "0" ? false : true))
            {
                _stateR7 = tbsIncoming.State_R7 == "0" ? false : true;
                hasSettingDisplayChanged = true;
            }
            if (_stateR8 != (tbsIncoming.State_R8 == "0" ? false : true))
            {
                _stateR8 = tbsIncoming.State_R8 == "0" ? false : true;
                hasSettingDisplayChanged = true;
            }

            // Raised separately from the settings notification, so a change in activity alone does
            // not signal a settings change.
            if (hasSettingDisplayChanged)
            {
                _decoderManager.OnDecoderSettingsDisplayChanged(this);
            }
        }

        /// <summary>
        /// Converts the record's TimeStamp to microseconds through whole milliseconds, so
        /// sub-millisecond digits are dropped. Example: 01:30:40.8764247 is 5,440,876.4247 ms,
        /// which truncates to 5,440,876 and becomes 5,440,876,000. A zero result returns null. The
        /// first non-zero timestamp after a reset also sets the UTC adjustment; both time and
        /// passing records call this, so whichever comes first does it.
        /// </summary>
        private long? ParseTBSTimeStampRecord(TBSIncoming tbsIncoming)
        {
            try
            {
                //01:30:40.8764247
                TimeSpan timeSpan = (TimeSpan)tbsIncoming.TimeStamp!;
                long microsecondTimeStamp = (long)timeSpan.TotalMilliseconds * 1000;

                // Null here tells ParseTBSPassingRecord to drop the record, and the TimeStamp
                // branch to forward nothing.
                if (microsecondTimeStamp == 0)
                {
                    return null;
                }

                // check if we need to do a utc adjustment
                if (!_isUTCAdjustmentCompleted)
                {
                    // Computed once until Start's next connection attempt or ResetUTCAdjustment
                    // clears the completed flag.
                    DecoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(microsecondTimeStamp);
                    IsUTCAdjustmentCompleted = true;
                }

                return microsecondTimeStamp;
            }
            catch (Exception e)
            {
                // Errors are reported here rather than in the caller, and null makes both callers
                // skip the record.
                _decoderManager.OnErrorOccurred("ParseTBSTimeStampRecord Error", "An exception occurred while parsing the TBS time record.  " + e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Builds a passing from timing and receiver data only. The band and channel come from the
        /// stored name of the reporting receiver, while the video frequency comes from the record's
        /// own Frq name. Transponder, lane, signal and the other fields are sent as null.
        /// </summary>
        private void ParseTBSPassingRecord(TBSIncoming tbsIncoming, string rawRecordData)
        {
            // The classifier already requires both fields; these checks keep the method correct if
            // it is called some other way.
            if (tbsIncoming.TimeStamp == null)
            {
                // invalid record so bail out
                return;
            }

            if (tbsIncoming.Receiver == null)
            {
                // invalid record so bail out
                return;
            }

            try
            {
                // Also updates the UTC adjustment if it is still pending.
                long? microsecondDecoderTimestamp = ParseTBSTimeStampRecord(tbsIncoming);
                if(microsecondDecoderTimestamp == null)
                {
                    // timestamp record so bail out
                    return;
                }

                // Example: Receiver 3 with _frq3 set to "F4" gives band "F" and channel 4. A
                // three-character name such as "Co5" gives a null band and channel.
                Tuple<string, long>? bandChannel = ConvertReceiverToBandChannel(tbsIncoming.Receiver);

                // videoFrequency is 0 when the record's Frq name is not in the table.
                SendPassingRecordViewModel(decoderMicroseconds: (long)microsecondDecoderTimestamp,
                                                                  transponderType: (TransponderType?)null,
                                                                  transponderNumber: null,
                                                                  carID: null,
                                                                  band: bandChannel?.Item1,
                                                                  channel: bandChannel?.Item2,
                                                                  videoFrequency: ConvertFrequencyToVideoFrequency(tbsIncoming.Frq!),
                                                                  temperatureCelcius: null,
                                                                  voltage: null,
                                                                  laneNumber: null,
                                                                  passingNumber: null,
                                                                  numberOfHits: null,
                                                                  signalStrength: null,
                                                                  rawRecordData: rawRecordData);
            }
            catch (Exception ex)
            {
                _decoderManager.OnErrorOccurred("ParseTBSPassingRecord", "An exception occurred while parsing the TBS passing record.  " + ex.ToString());
            }
        }

        /// <summary>
        /// Maps a channel name to its number by exact, case-sensitive match, and returns 0 for an
        /// unknown name. Some names share a number: A7 to A3 equal Co5 to Co9, and F8 and R7 both
        /// give 5880.
        /// </summary>
        private long ConvertFrequencyToVideoFrequency(string frequency)
        {
            // rc5808 frequencies from rc5808 datasheet
            switch (frequency)
            {
                case "A1":
                    return 5865;
                case "A2":
                    return 5845;
                case "A3":
                    return 5825;
                case "A4":
                    return 5805;
                case "A5":
                    return 5785;
                case "A6":
                    return 5765;
                case "A7":
                    return 5745;
                case "A8":
                    return 5725;
                case "B1":
                    return 5733;
                case "B2":
                    return 5752;
                case "B3":
                    return 5771;
                case "B4":
                    return 5790;
                case "B5":
                    return 5809;
                case "B6":
                    return 5828;
                case "B7":
                    return 5847;
                case "B8":
                    return 5866;
                case "E1":
                    return 5705;
                case "E2":
                    return 5685;
                case "E3":
                    return 5665;
                case "E4":
                    return 5645;
                case "E5":
                    return 5885;
                case "E6":
                    return 5905;
                case "E7":
                    return 5925;
                case "E8":
                    return 5945;
                case "F1":
                    return 5740;
                case "F2":
                    return 5760;
                case "F3":
                    return 5780;
                case "F4":
                    return 5800;
                case "F5":
                    return 5820;
                case "F6":
                    return 5840;
                case "F7":
                    return 5860;
                case "F8":
                    return 5880;
                case "R1":
                    return 5658;
                case "R2":
                    return 5695;
                case "R3":
                    return 5732;
                case "R4":
                    return 5769;
                case "R5":
                    return 5806;
                case "R6":
                    return 5843;
                case "R7":
                    return 5880;
                case "R8":
                    return 5917;
                case "L1":
                    return 5362;
                case "L2":
                    return 5399;
                case "L3":
                    return 5436;
                case "L4":
                    return 5473;
                case "L5":
                    return 5510;
                case "L6":
                    return 5547;
                case "L7":
                    return 5584;
                case "L8":
                    return 5621;
                case "Co1":
                    return 5180;
                case "Co2":
                    return 5200;
                case "Co3":
                    return 5220;
                case "Co4":
                    return 5240;
                case "Co5":
                    return 5745;
                case "Co6":
                    return 5765;
                case "Co7":
                    return 5785;
                case "Co8":
                    return 5805;
                case "Co9":
                    return 5825;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reverse of the table above, one name per number. Shared numbers resolve to the A or F
        /// entry, so 5745 to 5825 return A7 to A3 and 5880 returns F8. Co5 to Co9 and R7 are
        /// reachable only through ConvertVideoFrequencyToFrequencyPass2. Unknown numbers return
        /// null.
        /// </summary>
        private string? ConvertVideoFrequencyToFrequency(long videoFrequency)
        {
            // rc5808 frequencies from rc5808 datasheet
            switch (videoFrequency)
            {
                case 5865:
                    return "A1";
                case 5845:
                    return "A2";
                case 5825:
                    return "A3";
                case 5805:
                    return "A4";
                case 5785:
                    return "A5";
                case 5765:
                    return "A6";
                case 5745:
                    return "A7";
                case 5725:
                    return "A8";
                case 5733:
                    return "B1";
                case 5752:
                    return "B2";
                case 5771:
                    return "B3";
                case 5790:
                    return "B4";
                case 5809:
                    return "B5";
                case 5828:
                    return "B6";
                case 5847:
                    return "B7";
                case 5866:
                    return "B8";
                case 5705:
                    return "E1";
                case 5685:
                    return "E2";
                case 5665:
                    return "E3";
                case 5645:
                    return "E4";
                case 5885:
                    return "E5";
                case 5905:
                    return "E6";
                case 5925:
                    return "E7";
                case 5945:
                    return "E8";
                case 5740:
                    return "F1";
                case 5760:
                    return "F2";
                case 5780:
                    return "F3";
                case 5800:
                    return "F4";
                case 5820:
                    return "F5";
                case 5840:
                    return "F6";
                case 5860:
                    return "F7";
                case 5880:
                    return "F8";
                case 5658:
                    return "R1";
                case 5695:
                    return "R2";
                case 5732:
                    return "R3";
                case 5769:
                    return "R4";
                case 5806:
                    return "R5";
                case 5843:
                    return "R6";
                case 5917:
                    return "R8";
                case 5362:
                    return "L1";
                case 5399:
                    return "L2";
                case 5436:
                    return "L3";
                case 5473:
                    return "L4";
                case 5510:
                    return "L5";
                case 5547:
                    return "L6";
                case 5584:
                    return "L7";
                case 5621:
                    return "L8";
                case 5180:
                    return "Co1";
                case 5200:
                    return "Co2";
                case 5220:
                    return "Co3";
                case 5240:
                    return "Co4";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Second-choice names for the shared numbers. ResetSRSRSSI tries them when no receiver
        /// holds the first-choice name.
        /// </summary>
        private string? ConvertVideoFrequencyToFrequencyPass2(long videoFrequency)
        {
            switch (videoFrequency)
            {
                case 5745:
                    return "Co5";
                case 5765:
                    return "Co6";
                case 5785:
                    return "Co7";
                case 5805:
                    return "Co8";
                case 5825:
                    return "Co9";
                case 5880:
                    return "R7";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Receiver numbers 1 to 8 select _frq1 to _frq8. Any other number, or a null or
        /// non-two-character name, returns null. The first character becomes the band and the
        /// second is parsed as the channel.
        /// </summary>
        private Tuple<string, long>? ConvertReceiverToBandChannel(long? receiver)
        {
            if (receiver == null)
            {
                return null;
            }

            try
            {
                if (receiver != null)
                {
                    switch (receiver)
                    {
                        case 1:
                            // A second character that is not a digit makes long.Parse throw, and
                            // the catch below turns that into null.
                            if (_frq1?.Length == 2)
                            {
                                return new Tuple<string, long>(_frq1.Substring(0, 1), long.Parse(_frq1.Substring(1, 1)));
                            }
                            return null;
                        case 2:
                            if (_frq2?.Length == 2)
                            {
                                return new Tuple<string, long>(_frq2.Substring(0, 1), long.Parse(_frq2.Substring(1, 1)));
                            }
                            return null;
                        case 3:
                            if (_frq3?.Length == 2)
                            {
                                return new Tuple<string, long>(_frq3.Substring(0, 1), long.Parse(_frq3.Substring(1, 1)));
                            }
                            return null;
                        case 4:
                            if (_frq4?.Length == 2)
                            {
                                return new Tuple<string, long>(_frq4.Substring(0, 1), long.Parse(_frq4.Substring(1, 1)));
                            }
                            return null;
                        case 5:
                            if (_frq5?.Length == 2)
                            {
                                return new Tuple<string, long>(_frq5.Substring(0, 1), long.Parse(_frq5.Substring(1, 1)));
                            }
                            return null;
                        case 6:
                            if (_frq6?.Length == 2)
                            {
                                return new Tuple<string, long>(_frq6.Substring(0, 1), long.Parse(_frq6.Substring(1, 1)));
                            }
                            return null;
                        case 7:
                            if (_frq7?.Length == 2)
                            {
                                return new Tuple<string, long>(_frq7.Substring(0, 1), long.Parse(_frq7.Substring(1, 1)));
                            }
                            return null;
                        case 8:
                            if (_frq8?.Length == 2)
                            {
                                return new Tuple<string, long>(_frq8.Substring(0, 1), long.Parse(_frq8.Substring(1, 1)));
                            }
                            return null;
                    }
                }

                // Reached for receiver numbers outside 1 to 8.
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises this on a thread-pool thread about once a second. It pings
        /// only while the status is Connected, and a failed send is reported without stopping the
        /// timer.
        /// </summary>
        private void _pingTimer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
        {
            if (_decoderStatus == DecoderStatus.Connected)
            {
                try
                {
                    // The ping command carries a fixed text value.
                    TBSPing command = new TBSPing();
                    command.Ping = "TorteRex";

                    SendJSONToDecoder(command);
                }
                catch (Exception ex)
                {
                    _decoderManager.OnErrorOccurred("_pingTimer_Tick Error", ex.ToString());
                }
            }
        }

        /// <summary>
        /// These explicit IDecoder members forward to the inherited members of the same name and
        /// add no behavior.
        /// </summary>
        long IDecoder.TrackDecoderLID { get => TrackDecoderLID; set => TrackDecoderLID = value; }

        DecoderType IDecoder.Type { get => Type; set => Type = value; }
        DecoderReaderType IDecoder.ReaderType => ReaderType;

        bool IDecoder.IsUTCAdjustmentCompleted => IsUTCAdjustmentCompleted;

        long IDecoder.DecoderMicrosecondsUTCAdjustment => DecoderMicrosecondsUTCAdjustment;

        bool IDecoder.GPSInUse { get => GPSInUse; set => GPSInUse = value; }

        int IDecoder.GPSSatelliteCount { get => GPSSatelliteCount; set => GPSSatelliteCount = value; }

        int IDecoder.Noise { get => Noise; set => Noise = value; }

        string IDecoder.Name { get => Name; set => Name = value; }

        string? IDecoder.ShortName { get => ShortName; set => ShortName = value; }

        string IDecoder.ImageSource => ImageSource;

        string IDecoder.HorizontalAlignment => HorizontalAlignment;

        bool IDecoder.IsConnectionSettingsAvailable => base.IsConnectionSettingsAvailable;

        bool IDecoder.IsUSBSerialAvailable => IsUSBSerialAvailable;

        bool IDecoder.IsUSBSerialAdvancedOptionsAvailable => IsUSBSerialAdvancedOptionsAvailable;

        bool IDecoder.IsEthernetAvailable => IsEthernetAvailable;

        bool IDecoder.IsBluetoothSmartAvailable => IsBluetoothSmartAvailable;

        bool IDecoder.IsUSBDirectAvailable => IsUSBDirectAvailable;

        DecoderConnectionType IDecoder.ConnectionType { get => ConnectionType; set => ConnectionType = value; }

        string? IDecoder.IPAddress { get => IPAddress; set => IPAddress = value; }

        string? IDecoder.PortName { get => PortName; set => PortName = value; }

        string? IDecoder.BluetoothName { get => BluetoothName; set => BluetoothName = value; }

        string? IDecoder.BluetoothAddress { get => BluetoothAddress; set => BluetoothAddress = value; }

        DecoderStatus IDecoder.DecoderStatus => DecoderStatus;

        bool IDecoder.IsSelected { get => IsSelected; set => IsSelected = value; }

        bool IDecoder.IsActive { get => IsActive; set => IsActive = value; }

        bool IDecoder.IsPrimary { get => IsPrimary; set => IsPrimary = value; }

        bool IDecoder.IsSecondary { get => IsSecondary; set => IsSecondary = value; }

        long IDecoder.OrderNumber { get => OrderNumber; set => OrderNumber = value; }

        bool IDecoder.IsTimelineNumberingConfigurable => IsTimelineNumberingConfigurable;

        bool IDecoder.IsCheckIn { get => IsCheckIn; set => IsCheckIn = value; }

        bool IDecoder.IsStagingLine { get => IsStagingLine; set => IsStagingLine = value; }

        bool IDecoder.IsStartTrigger { get => IsStartTrigger; set => IsStartTrigger = value; }

        bool IDecoder.IsSixtyFootLine { get => IsSixtyFootLine; set => IsSixtyFootLine = value; }

        bool IDecoder.IsMidLine { get => IsMidLine; set => IsMidLine = value; }

        bool IDecoder.IsHoleShot { get => IsHoleShot; set => IsHoleShot = value; }

        bool IDecoder.IsLapCounter { get => IsLapCounter; set => IsLapCounter = value; }

        bool IDecoder.IsFinishLine { get => IsFinishLine; set => IsFinishLine = value; }

        long IDecoder.SectorOrderNumberBefore { get => SectorOrderNumberBefore; set => SectorOrderNumberBefore = value; }

        long IDecoder.SectorOrderNumberAfter { get => SectorOrderNumberAfter; set => SectorOrderNumberAfter = value; }

        long IDecoder.SplitOrderNumberBefore { get => SplitOrderNumberBefore; set => SplitOrderNumberBefore = value; }

        long IDecoder.SplitOrderNumberAfter { get => SplitOrderNumberAfter; set => SplitOrderNumberAfter = value; }

        long? IDecoder.SegmentOrderNumberBefore { get => SegmentOrderNumberBefore; set => SegmentOrderNumberBefore = value; }

        long? IDecoder.SegmentOrderNumberAfter { get => SegmentOrderNumberAfter; set => SegmentOrderNumberAfter = value; }

        bool IDecoder.IsJokerLaneTrigger { get => IsJokerLaneTrigger; set => IsJokerLaneTrigger = value; }

        long? IDecoder.JokerLaneOrderNumber { get => JokerLaneOrderNumber; set => JokerLaneOrderNumber = value; }

        long? IDecoder.PitLaneOrderNumberBefore { get => PitLaneOrderNumberBefore; set => PitLaneOrderNumberBefore = value; }

        long? IDecoder.PitLaneOrderNumberAfter { get => PitLaneOrderNumberAfter; set => PitLaneOrderNumberAfter = value; }

        long? IDecoder.SpeedTrapOrderNumberBefore { get => SpeedTrapOrderNumberBefore; set => SpeedTrapOrderNumberBefore = value; }

        long? IDecoder.SpeedTrapOrderNumberAfter { get => SpeedTrapOrderNumberAfter; set => SpeedTrapOrderNumberAfter = value; }

        decimal? IDecoder.SpeedTrapBeforeLengthMeters { get => SpeedTrapBeforeLengthMeters; set => SpeedTrapBeforeLengthMeters = value; }

        bool IDecoder.IsRetrievalByPassingNumberRangeAvailable => IsRetrievalByPassingNumberRangeAvailable;

        bool IDecoder.IsRetrievalByDateTimeRangeAvailable => IsRetrievalByDateTimeRangeAvailable;

        string? IDecoder.FirmwareVersion { get => FirmwareVersion; set => FirmwareVersion = value; }

        string? IDecoder.SerialNumber { get => SerialNumber; set => SerialNumber = value; }

        List<PassingRecordViewModel> IDecoder.PassingRecordViewModels => PassingRecordViewModels;



        /// <summary>
        /// Forwards to the inherited AttachDecoderManager.
        /// </summary>
        void IDecoder.AttachDecoderManager(IDecoderManager decoderManager)
        {
            AttachDecoderManager(decoderManager);
        }

        #endregion Private Methods
    }
}
