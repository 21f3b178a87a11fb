/*
 * Connects timing data from a decoder that is reached through the decoder manager's MYLAPSX2Server
 * to the shared IDecoder model. Start runs a blocking reconnect loop: each pass resets the
 * per-connection events and state, asks the server to update devices, and waits for a LoopID or
 * MACAddress change to signal a connection. It then waits for a disconnect, marks the decoder
 * Disconnected and pauses before the next pass. The server pushes records and the UTC offset
 * through the methods in the interface-calls region, which forward them to the base class.
 * Shutdown clears _isActive and sets all three events so the loop can exit.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;
using TorteRex.TimingEngine.Enums;
using System;
using System.Threading;

namespace TorteRex.Decoder.MYLAPSX2
{
    public class MYLAPSX2Decoder : DecoderBase, IMYLAPSX2Decoder, IDecoder
    {
        /// <summary>
        /// Timeout in milliseconds for Start's wait on _awaitingConnectionEvent, so each pass waits
        /// at most 10 seconds for a connection signal.
        /// </summary>
        const int CONNECTION_TIMEOUT = 10000;

        /// <summary>
        /// Set by the LoopID and MACAddress setters and by Shutdown. Start creates a new one on
        /// each pass, so a signal given to the previous instance does not carry over.
        /// </summary>
        AutoResetEvent _awaitingConnectionEvent;

        private long _deviceID;
        public long DeviceID
        {
            get => _deviceID;
            set
            {
                // Only a real change raises the notification, so assigning the same ID repeatedly
                // has no effect.
                if (_deviceID != value)
                {
                    _deviceID = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Null means no loop is known for the current pass. Start writes the field directly, not
        /// the property, to reset it. ReceiveStatusDecoderRecord drops status records while it is
        /// null.
        /// </summary>
        private uint? _loopID;
        public uint? LoopID
        {
            get => _loopID;
            set
            {
                if (_loopID != value)
                {
                    _loopID = value;

                    NotifyPropertyChanged();

                    // Wakes Start's connection wait so the loop moves on to waiting for a
                    // disconnect. Any change counts, including a change to null.
                    _awaitingConnectionEvent.Set();
                }
            }
        }

        private string _macAddress;
        public string MACAddress
        {
            get => _macAddress;
            set
            {
                if (_macAddress != value)
                {
                    _macAddress = value;

                    NotifyPropertyChanged();

                    // The steps run in this order: notify, send the setting change, release the
                    // connection wait, and then force a reconnection using the current
                    // _connectionType.
                    SendSettingChange();

                    _awaitingConnectionEvent.Set();

                    ForceReconnection(_connectionType);
                }
            }
        }

        /// <summary>
        /// Creates _awaitingConnectionEvent here as well as in Start. Without it, a LoopID or
        /// MACAddress set before Start runs would throw on the null event. The flags mark this
        /// decoder as a timeline reader with no connection, USB, Ethernet, Bluetooth or
        /// record-retrieval options. Only timeline numbering is configurable.
        /// </summary>
        public MYLAPSX2Decoder(IBluetoothLEAbility iBluetoothLEAbility)
            : base(iBluetoothLEAbility)
        {
            _type = DecoderType.MYLAPSX2;

            _decoderReaderType = DecoderReaderType.Timeline;

            _isUTCAdjustmentCompleted = false;

            _decoderMicrosecondsUTCAdjustment = 0;

            _isConnectionSettingsAvailable = false;

            _isUSBSerialAvailable = false;

            _isUSBSerialAdvancedOptionsAvailable = false;

            _isEthernetAvailable = false;

            _isBluetoothSmartAvailable = false;

            _isUSBDirectAvailable = false;

            _isRetrievalByPassingNumberRangeAvailable = false;

            _isRetrievalByDateTimeRangeAvailable = false;

            _isTimelineNumberingConfigurable = true;

            _awaitingConnectionEvent = new AutoResetEvent(false);
        }

        /// <summary>
        /// Start decoder connection loop
        /// </summary>
        public void Start()
        {
            _isStarted = true;

            // Blocks the calling thread until Shutdown clears _isActive. Start should therefore
            // run on its own thread.
            while (_isActive)
            {
                try
                {
                    // Written to the field so that the reset neither raises a notification nor
                    // sets the connection event it is about to replace.
                    _loopID = null;

                    // Fresh events on every pass keep any leftover signal from an earlier
                    // connection from ending this pass's waits early.
                    _awaitingConnectionEvent = new AutoResetEvent(false);

                    _disconnectEvent = new AutoResetEvent(false);

                    _retryConnectionEvent = new AutoResetEvent(false);

                    // A new connection must accept a new UTC offset.
                    // ReceiveMicrosecondsUTCAdjustment ignores offsets while this flag is true.
                    _isUTCAdjustmentCompleted = false;

                    // If no server is attached, nothing is requested and the wait below usually
                    // runs for the full timeout.
                    _decoderManager.MYLAPSX2Server?.UpdateDevices();

                    // Returns false after 10 seconds with no signal, and the pass ends. When a
                    // signal does arrive, the pass then blocks with no timeout until
                    // _disconnectEvent is set.
                    if (_awaitingConnectionEvent.WaitOne(CONNECTION_TIMEOUT))
                    {
                        _disconnectEvent.WaitOne();
                    }
                }
                catch (Exception ex)
                {
                    // The error is reported and not rethrown, so one failed pass does not end the
                    // loop. This call needs _decoderManager, so the manager must be attached
                    // before Start.
                    _decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
                }
                finally
                {
                    // Runs after every pass, whether it ended by timeout, disconnect or error.
                    ChangeStatus(DecoderStatus.Disconnected);
                }

                // Pauses up to 2 seconds before retrying, or less if _retryConnectionEvent is set.
                // With no signal ever arriving, each pass takes about 10 s plus 2 s, which is 12
                // seconds.
                _retryConnectionEvent.WaitOne(2000);
            }
        }

        public void ResetUTCAdjustment()
        {
            // Only passes the request to the server, if one is attached. Any offset that results
            // comes back through ClearUTCAdustment and ReceiveMicrosecondsUTCAdjustment.
            _decoderManager.MYLAPSX2Server?.ResetUTCAdjustment();
        }

        public void RequestTime()
        {
            // The server reports the current time in UTC microseconds, which is sent on as a time
            // record. A missing server, a null time or any exception ends the call quietly.
            try
            {
                if (_decoderManager.MYLAPSX2Server == null)
                {
                    return;
                }

                long? microsecondsUTC = _decoderManager.MYLAPSX2Server.GetUTCTime();

                if (microsecondsUTC == null)
                {
                    return;
                }

                SendTimeDecoderRecord((long)microsecondsUTC, string.Empty);
            }
            catch
            {}
        }

        public void ResetCalibration(long? frequency) 
        {
            // Not applicable
        }

        public void Shutdown()
        {
            // _isActive is cleared before the events are set, so the loop condition is already
            // false when Start wakes.
            _isActive = false;

            // All three events are set because Start may be blocked on any one of them.
            _awaitingConnectionEvent.Set();
            _disconnectEvent.Set();
            _retryConnectionEvent.Set();
        }

        /// <summary>
        /// The settings and retrieval members do nothing. GetSettingsXML returns null, and the
        /// retrieval capability flags are false in the constructor.
        /// </summary>
        public void LoadSettingsXML(string settingsXML) { }

        public string GetSettingsXML() { return null; }

        public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber) { }

        public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime) { }

        #region Interface Calls from MYLAPSX2Server

        /// <summary>
        /// Clear UTC adjustment calculations
        /// </summary>
        public void ClearUTCAdustment()
        {
            // Written to the fields directly. After this call the next offset sent by the server
            // is accepted.
            _decoderMicrosecondsUTCAdjustment = 0;

            _isUTCAdjustmentCompleted = false;
        }

        /// <summary>
        /// Receive calculations to adjust passing time to UTC time
        /// </summary>
        /// <param name="decoderMicrosecondsUTCAdjustment">Difference in microseconds to add to decoder timestamps</param>
        public void ReceiveMicrosecondsUTCAdjustment(long decoderMicrosecondsUTCAdjustment)
        {
            // Only the first offset after a clear or a new pass is applied, and later ones are
            // ignored. For example, offsets of 5000 and then 7000 leave the adjustment at 5000
            // until ClearUTCAdustment or Start resets the flag.
            if (!_isUTCAdjustmentCompleted)
            {
                DecoderMicrosecondsUTCAdjustment = decoderMicrosecondsUTCAdjustment;

                IsUTCAdjustmentCompleted = true;
            }
        }

        public void Restart()
        {
            // Reuses the current _connectionType, so a restart goes back through the same kind of
            // connection.
            ForceReconnection(_connectionType);
        }

        public void ReceiveStatusDecoderRecord(long microsecondsUTC)
        {
            // Status records are dropped until a loop ID has been set for this pass.
            if (_loopID == null)
            {
                return;
            }

            SendStatusDecoderRecord(microsecondsUTC, 0, null);
        }

        public void ReceivePhotocellRecord(long microsecondsUTC)
        {
            // Photocell records are forwarded whether or not a loop ID is known.
            SendPhotocellRecord(microsecondsUTC, 0);
        }

        public void ReceivePassingDecoderRecord(long microsecondsUTC, TransponderType transponderType, long transponderNumber, long? passingNumber, long? numberOfHits, long? signalStrength, string rawRecordData)
        {
            // Passes the stored UTC offset together with the decoder timestamp. The offset stays 0
            // until the server's first adjustment arrives.
            SendPassingRecordViewModel(microsecondsUTC, _decoderMicrosecondsUTCAdjustment, transponderType, transponderNumber, 0, null, null, null, null, passingNumber, numberOfHits, signalStrength, null, null, rawRecordData);
        }

        public void ReceiveResendPassingDecoderRecord(long microsecondsUTC, TransponderType transponderType, long transponderNumber, long? passingNumber, long? numberOfHits, long? signalStrength, string rawRecordData)
        {
            // Unlike a live passing, a resent passing is forwarded with an offset of 0 rather than
            // the stored adjustment.
            ResendPassingRecordViewModel(microsecondsUTC, 0, transponderType, transponderNumber, 0, null, null, null, null, passingNumber, numberOfHits, signalStrength, null, null, rawRecordData);
        }
        #endregion

        #region "Iterface Call Redirects IDecoder >> MYLAPSX2Decoder"
        /// <summary>
        /// Each explicit IDecoder member in this region forwards to the same-named member of this
        /// class or its base, so both views read and write the same state.
        /// </summary>
        long IDecoder.TrackDecoderLID
        {
            get => TrackDecoderLID;
            set { TrackDecoderLID = value; }
        }

        DecoderType IDecoder.Type
        {
            get => Type;
            set { Type = value; }
        }

        DecoderReaderType IDecoder.ReaderType => ReaderType;

        bool IDecoder.IsUTCAdjustmentCompleted => IsUTCAdjustmentCompleted;

        long IDecoder.DecoderMicrosecondsUTCAdjustment => DecoderMicrosecondsUTCAdjustment;

        bool IDecoder.GPSInUse
        {
            get => GPSInUse;
            set { GPSInUse = value; }
        }

        int IDecoder.GPSSatelliteCount
        {
            get => GPSSatelliteCount;
            set { GPSSatelliteCount = value; }
        }

        int IDecoder.Noise
        {
            get => Noise;
            set { Noise = value; }
        }

        string IDecoder.Name
        {
            get => Name;
            set { Name = value; }
        }

        string IDecoder.ShortName
        {
            get => ShortName;
            set { ShortName = value; }
        }

        string IDecoder.ImageSource => ImageSource;

        string IDecoder.HorizontalAlignment => HorizontalAlignment;

        bool IDecoder.IsConnectionSettingsAvailable => IsConnectionSettingsAvailable;

        bool IDecoder.IsUSBSerialAvailable => IsUSBSerialAvailable;

        bool IDecoder.IsUSBSerialAdvancedOptionsAvailable => IsUSBSerialAdvancedOptionsAvailable;

        bool IDecoder.IsEthernetAvailable => IsEthernetAvailable;

        bool IDecoder.IsBluetoothSmartAvailable => IsBluetoothSmartAvailable;

        bool IDecoder.IsUSBDirectAvailable => IsUSBDirectAvailable;

        DecoderConnectionType IDecoder.ConnectionType
        {
            get => ConnectionType;
            set { ConnectionType = value; }
        }

        string IDecoder.IPAddress
        {
            get => IPAddress;
            set { IPAddress = value; }
        }

        string IDecoder.PortName
        {
            get => PortName;
            set { PortName = value; }
        }

        string IDecoder.BluetoothName
        {
            get => BluetoothName;
            set { BluetoothName = value; }
        }

        string IDecoder.BluetoothAddress
        {
            get => BluetoothAddress;
            set { BluetoothAddress = value; }
        }

        DecoderStatus IDecoder.DecoderStatus => DecoderStatus;

        bool IDecoder.IsSelected
        {
            get => IsSelected;
            set { IsSelected = value; }
        }

        bool IDecoder.IsActive
        {
            get => IsActive;
            set { IsActive = value; }
        }

        bool IDecoder.IsPrimary
        {
            get => IsPrimary;
            set { IsPrimary = value; }
        }

        bool IDecoder.IsSecondary
        {
            get => IsSecondary;
            set { IsSecondary = value; }
        }

        long IDecoder.OrderNumber
        {
            get => OrderNumber;
            set { OrderNumber = value; }
        }

        bool IDecoder.IsTimelineNumberingConfigurable => IsTimelineNumberingConfigurable;

        bool IDecoder.IsCheckIn
        {
            get => IsCheckIn;
            set { IsCheckIn = value; }
        }

        bool IDecoder.IsStagingLine
        {
            get => IsStagingLine;
            set { IsStagingLine = value; }
        }

        bool IDecoder.IsStartTrigger
        {
            get => IsStartTrigger;
            set { IsStartTrigger = value; }
        }

        bool IDecoder.IsSixtyFootLine
        {
            get => IsSixtyFootLine;
            set { IsSixtyFootLine = value; }
        }

        bool IDecoder.IsMidLine
        {
            get => IsMidLine;
            set { IsMidLine = value; }
        }

        bool IDecoder.IsHoleShot
        {
            get => IsHoleShot;
            set { IsHoleShot = value; }
        }

        bool IDecoder.IsLapCounter
        {
            get => IsLapCounter;
            set { IsLapCounter = value; }
        }

        bool IDecoder.IsFinishLine
        {
            get => IsFinishLine;
            set { IsFinishLine = value; }
        }

        long IDecoder.SectorOrderNumberBefore
        {
            get => SectorOrderNumberBefore;
            set { SectorOrderNumberBefore = value; }
        }

        long IDecoder.SectorOrderNumberAfter
        {
            get => SectorOrderNumberAfter;
            set { SectorOrderNumberAfter = value; }
        }

        long IDecoder.SplitOrderNumberBefore
        {
            get => SplitOrderNumberBefore;
            set { SplitOrderNumberBefore = value; }
        }

        long IDecoder.SplitOrderNumberAfter
        {
            get => SplitOrderNumberAfter;
            set { SplitOrderNumberAfter = value; }
        }

        long? IDecoder.SegmentOrderNumberBefore
        {
            get => SegmentOrderNumberBefore;
            set { SegmentOrderNumberBefore = value; }
        }

        long? IDecoder.SegmentOrderNumberAfter
        {
            get => SegmentOrderNumberAfter;
            set { SegmentOrderNumberAfter = value; }
        }

        bool IDecoder.IsJokerLaneTrigger
        {
            get => IsJokerLaneTrigger;
            set { IsJokerLaneTrigger = value; }
        }

        long? IDecoder.JokerLaneOrderNumber
        {
            get => JokerLaneOrderNumber;
            set { JokerLaneOrderNumber = value; }
        }

        long? IDecoder.PitLaneOrderNumberBefore
        {
            get => PitLaneOrderNumberBefore;
            set { PitLaneOrderNumberBefore = value; }
        }

        long? IDecoder.PitLaneOrderNumberAfter
        {
            get => PitLaneOrderNumberAfter;
            set { PitLaneOrderNumberAfter = value; }
        }

        long? IDecoder.SpeedTrapOrderNumberBefore
        {
            get => SpeedTrapOrderNumberBefore;
            set { SpeedTrapOrderNumberBefore = value; }
        }

        long? IDecoder.SpeedTrapOrderNumberAfter
        {
            get => SpeedTrapOrderNumberAfter;
            set { SpeedTrapOrderNumberAfter = value; }
        }

        decimal? IDecoder.SpeedTrapBeforeLengthMeters
        {
            get => SpeedTrapBeforeLengthMeters;
            set { SpeedTrapBeforeLengthMeters = value; }
        }

        bool IDecoder.IsRetrievalByPassingNumberRangeAvailable => IsRetrievalByPassingNumberRangeAvailable;

        bool IDecoder.IsRetrievalByDateTimeRangeAvailable => IsRetrievalByDateTimeRangeAvailable;

        string IDecoder.FirmwareVersion
        {
            get => FirmwareVersion;
            set { FirmwareVersion = value; }
        }

        string IDecoder.SerialNumber
        {
            get => SerialNumber;
            set { SerialNumber = value; }
        }

        System.Collections.Generic.List<TimingEngine.ViewModels.PassingRecordViewModel> IDecoder.PassingRecordViewModels => PassingRecordViewModels;

        /// <summary>
        /// Forwards to the base attach. Start and ResetUTCAdjustment use _decoderManager without a
        /// null check, so this must be called before either of them.
        /// </summary>
        void IDecoder.AttachDecoderManager(IDecoderManager decoderManager)
        {
            base.AttachDecoderManager(decoderManager);
        }
        #endregion
    }
}
