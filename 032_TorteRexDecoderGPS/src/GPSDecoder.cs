/*
 * Runs a GPS receiver as a decoder that opens no connection of its own: Start loops, asking the
 * decoder manager's link server to update its devices and then blocking on wait handles until the
 * link server side reports back. When ReceiveMicrosecondsUTCAdjustmentAndServerConnection is
 * called, it stores the first UTC adjustment and sets IsServerConnected, which signals
 * _awaitingConnectionEvent so Start moves on to wait for a disconnect. Restart and Shutdown set
 * the shared events to end the current round, and Shutdown also clears _isActive so the loop
 * exits. Time readings and passings are forwarded to the base class's send methods, and the
 * explicit IDecoder members pass straight through to base values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.Decoder.GPS
{
    public class GPSDecoder : DecoderBase, IGPSDecoder
    {

        #region Attributes


        #region Constants

        /// <summary>
        /// Milliseconds Start waits in each round for the connection signal, so a round with no
        /// connection gives up after 10 seconds.
        /// </summary>
        private const int CONNECTION_TIMEOUT = 10000;

        #endregion


        #region ThreadEvents

        /// <summary>
        /// Start replaces this handle at the beginning of every round, so the setters, Restart and
        /// Shutdown always signal the instance of the round in progress.
        /// </summary>
        private AutoResetEvent _awaitingConnectionEvent;

        #endregion


        #region Values

        /// <summary>
        /// Start writes this field directly, which resets it without raising the property
        /// notification or signalling the event.
        /// </summary>
        private bool _isServerConnected;
        /// <summary>
        /// Null is a valid value and is compared like any other, so changing between null and a
        /// number also triggers the setter's side effects.
        /// </summary>
        private long? _gpsTimelineLID;

        /// <summary>
        /// The setter acts only on a real change, and it signals the awaiting event whether the
        /// value turns true or false, so either change releases Start's 10-second wait.
        /// </summary>
        public bool IsServerConnected
        {
            get { return _isServerConnected; }
            set
            {
                if (_isServerConnected != value)
                {
                    _isServerConnected = value;

                    NotifyPropertyChanged("IsServerConnected");

                    _awaitingConnectionEvent.Set();
                }
            }
        }

        /// <summary>
        /// A change raises the notification, sends the setting change, signals the awaiting event
        /// and then forces a reconnection with the current _connectionType, in that order; setting
        /// the same value again does none of this.
        /// </summary>
        public long? GPSTimelineLID
        {
            get { return _gpsTimelineLID; }
            set
            {
                if (_gpsTimelineLID != value)
                {
                    _gpsTimelineLID = value;

                    NotifyPropertyChanged("GPSTimelineLID");
                    SendSettingChange();

                    _awaitingConnectionEvent.Set();
                    ForceReconnection(_connectionType);
                }
            }
        }

        #endregion

        #endregion


        #region Construction

        /// <summary>
        /// Marks every connection and retrieval option as unavailable and only timeline numbering
        /// as configurable. The event is created here as well, so the property setters have a
        /// handle to signal even before Start has run.
        /// </summary>
        public GPSDecoder(IBluetoothLEAbility iBluetoothLEAbility)
            : base(iBluetoothLEAbility)
        {
            _type = DecoderType.GPSReceiver;
            _decoderReaderType = DecoderReaderType.Automatic;

            // The adjustment starts at zero and incomplete, so passings forwarded before the first
            // adjustment arrives carry an adjustment of 0.
            _isUTCAdjustmentCompleted = false;
            _decoderMicrosecondsUTCAdjustment = 0L;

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

        #endregion


        #region Methods

        /// <summary>
        /// Blocks the calling thread for as long as _isActive stays true, running one connection
        /// round per loop pass.
        /// </summary>
        public void Start()
        {
            _isStarted = true;

            while (_isActive)
            {
                try
                {
                    // New handles each round drop any signal left over from the previous round,
                    // since an AutoResetEvent stays set until one waiter passes.
                    _awaitingConnectionEvent = new AutoResetEvent(false);
                    _disconnectEvent = new AutoResetEvent(false);
                    _retryConnectionEvent = new AutoResetEvent(false);

                    // Direct field writes, so this reset neither notifies listeners nor sets the
                    // event that was just created.
                    _isServerConnected = false;
                    _isUTCAdjustmentCompleted = false;

                    // With no link server the request is skipped, and the round simply waits out
                    // the timeout.
                    _decoderManager.MYLAPSX2LinkServer?.UpdateDevices();

                    // WaitOne returns true only if signalled within the timeout; the round then
                    // blocks with no limit until Restart or Shutdown sets the disconnect event. If
                    // nothing signals in time, the round ends here.
                    if (_awaitingConnectionEvent.WaitOne(CONNECTION_TIMEOUT))
                        _disconnectEvent.WaitOne();
                }
                catch (Exception ex)
                {
                    // The error is reported and the loop carries on, so one failed round does not
                    // stop later retries.
                    _decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
                }
                finally
                {
                    // Runs after every round, whether it timed out, disconnected or threw, so the
                    // status always drops to Disconnected before the next attempt.
                    ChangeStatus(DecoderStatus.Disconnected);
                    _isServerConnected = false;
                }

                // Pause between rounds; Shutdown sets this event to cut it short. For example, a
                // round that never connects takes about 10 s plus 2 s, about 12 s, before the next
                // UpdateDevices call.
                _retryConnectionEvent.WaitOne(2000);
            }
        }

        /// <summary>
        /// Clears the adjustment so that the next
        /// ReceiveMicrosecondsUTCAdjustmentAndServerConnection call stores a new value instead of
        /// keeping the old one.
        /// </summary>
        public void ResetUTCAdjustment()
        {
            _decoderMicrosecondsUTCAdjustment = 0;
            _isUTCAdjustmentCompleted = false;
        }

        /// <summary>
        /// Sends a time record only when the link server exists and reports Running. A null time
        /// returns without sending, and any exception is swallowed, so the caller gets no sign of
        /// failure.
        /// </summary>
        public void RequestTime()
        {
            try
            {
                if (_decoderManager.MYLAPSX2LinkServer?.ServerStatus == ServerStatus.Running)
                {
                    long? gpsUTCTimeInMicroseconds = _decoderManager.MYLAPSX2LinkServer.GetUTCTime();

                    if (!gpsUTCTimeInMicroseconds.HasValue)
                        return;

                    // No raw record text comes with a GPS time reading, so an empty string is
                    // passed in its place.
                    SendTimeDecoderRecord(gpsUTCTimeInMicroseconds.Value, string.Empty);
                }
            }
            catch
            {
            }
        }

        public void ResetCalibration(long? frequency)
        {
        }

        /// <summary>
        /// _isActive is cleared before the events are set, so Start's loop condition is already
        /// false when it wakes. Setting all three handles wakes Start wherever it is blocked: the
        /// connection wait, the disconnect wait or the pause between rounds.
        /// </summary>
        public void Shutdown()
        {
            _isActive = false;
            _awaitingConnectionEvent.Set();
            _disconnectEvent.Set();
            _retryConnectionEvent.Set();
        }

        public void LoadSettingsXML(string settingsXML)
        {

        }

        public string? GetSettingsXML()
        {
            return null;
        }

        public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
        {
        }

        public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
        {
        }

        /// <summary>
        /// Does the same as ResetUTCAdjustment.
        /// </summary>
        public void ClearUTCAdustment()
        {
            _decoderMicrosecondsUTCAdjustment = 0L;
            _isUTCAdjustmentCompleted = false;
        }

        /// <summary>
        /// Only the first adjustment after a reset is kept, and later values are ignored until
        /// ResetUTCAdjustment or ClearUTCAdustment clears the flag. The connected branch also runs
        /// only once per connection; it sets the status to Connected before IsServerConnected, and
        /// setting IsServerConnected is what wakes Start.
        /// </summary>
        public void ReceiveMicrosecondsUTCAdjustmentAndServerConnection(long decoderMicrosecondsUTCAdjustment)
        {
            if (!_isUTCAdjustmentCompleted)
            {
                // Goes through the base properties rather than the fields, unlike the reset
                // methods, which write the fields.
                DecoderMicrosecondsUTCAdjustment = decoderMicrosecondsUTCAdjustment;
                IsUTCAdjustmentCompleted = true;
            }

            if(!IsServerConnected)
            {
                ChangeStatus(DecoderStatus.Connected);
                IsServerConnected = true;
            }
        }

        /// <summary>
        /// Sets the awaiting and disconnect events, which ends Start's current round: the status is
        /// set to Disconnected, then Start waits up to 2 s on the retry event, which is not set
        /// here, before starting a new round. The null checks cover calls made while a handle is
        /// still unassigned.
        /// </summary>
        public void Restart()
        {
            _awaitingConnectionEvent?.Set();
            _disconnectEvent?.Set();
        }

        /// <summary>
        /// Forwards the passing with the stored UTC adjustment, which is 0 until an adjustment has
        /// been received. Passings are always sent as Legacy transponders with car ID 0, as the X2 decoder sends them.
        /// </summary>
        public void ReceivePassingDecoderRecord(long microsecondsUTC, long transponderNumber, string rawRecordData)
        {
            // The adjustment is read from the field when each passing is forwarded, so it always
            // reflects the latest stored value.
            SendPassingRecordViewModel(microsecondsUTC, _decoderMicrosecondsUTCAdjustment, TransponderType.Legacy, transponderNumber, 0, null, null, null, null, null, null, null, null, null, rawRecordData);
        }

        #endregion



        #region Wrappers for IDecoder


        // All wrappers getters return the equivelant base value
        long IDecoder.TrackDecoderLID
        {
            set { base.TrackDecoderLID = value; }
            get { return base.TrackDecoderLID; }
        }
        DecoderType IDecoder.Type
        {
            set { base.Type = value; }
            get { return base.Type; }
        }
        DecoderReaderType IDecoder.ReaderType
        {
            get { return base.ReaderType; }
        }
        bool IDecoder.IsUTCAdjustmentCompleted
        {
            get { return base.IsUTCAdjustmentCompleted; }
        }
        long IDecoder.DecoderMicrosecondsUTCAdjustment
        {
            get { return base.DecoderMicrosecondsUTCAdjustment; }
        }
        bool IDecoder.GPSInUse
        {
            set { base.GPSInUse = value; }
            get { return base.GPSInUse; }
        }
        int IDecoder.GPSSatelliteCount
        {
            set { base.GPSSatelliteCount = value; }
            get { return base.GPSSatelliteCount; }
        }
        int IDecoder.Noise
        {
            set { base.Noise = value; }
            get { return base.Noise; }
        }
        string IDecoder.Name
        {
            set { base.Name = value; }
            get { return base.Name; }
        }
        string IDecoder.ShortName
        {
            set { base.ShortName = value; }
            get { return base.ShortName; }
        }
        string IDecoder.ImageSource
        {
            get { return base.ImageSource; }
        }
        string IDecoder.HorizontalAlignment
        {
            get { return base.HorizontalAlignment; }
        }
        bool IDecoder.IsConnectionSettingsAvailable
        {
            get { return base.IsConnectionSettingsAvailable; }
        }
        bool IDecoder.IsUSBSerialAvailable
        {
            get { return base.IsUSBSerialAvailable; }
        }
        bool IDecoder.IsUSBSerialAdvancedOptionsAvailable
        {
            get { return base.IsUSBSerialAdvancedOptionsAvailable; }
        }
        bool IDecoder.IsEthernetAvailable
        {
            get { return base.IsEthernetAvailable; }
        }
        bool IDecoder.IsBluetoothSmartAvailable
        {
            get { return base.IsBluetoothSmartAvailable; }
        }
        bool IDecoder.IsUSBDirectAvailable
        {
            get { return base.IsUSBDirectAvailable; }
        }
        DecoderConnectionType IDecoder.ConnectionType
        {
            set { base.ConnectionType = value; }
            get { return base.ConnectionType; }
        }
        string IDecoder.IPAddress
        {
            set { base.IPAddress = value; }
            get { return base.IPAddress; }
        }
        string IDecoder.PortName
        {
            set { base.PortName = value; }
            get { return base.PortName; }
        }
        string IDecoder.BluetoothName
        {
            set { base.BluetoothName = value; }
            get { return base.BluetoothName; }
        }
        string IDecoder.BluetoothAddress
        {
            set { base.BluetoothAddress = value; }
            get { return base.BluetoothAddress; }
        }
        DecoderStatus IDecoder.DecoderStatus
        {
            get { return base.DecoderStatus; }
        }
        bool IDecoder.IsSelected
        {
            set { base.IsSelected = value; }
            get { return base.IsSelected; }
        }
        bool IDecoder.IsActive
        {
            set { base.IsActive = value; }
            get { return base.IsActive; }
        }
        bool IDecoder.IsPrimary
        {
            set { base.IsPrimary = value; }
            get { return base.IsPrimary; }
        }
        bool IDecoder.IsSecondary
        {
            set { base.IsSecondary = value; }
            get { return base.IsSecondary; }
        }
        long IDecoder.OrderNumber
        {
            set { base.OrderNumber = value; }
            get { return base.OrderNumber; }
        }
        bool IDecoder.IsTimelineNumberingConfigurable
        {
            get { return base.IsTimelineNumberingConfigurable; }
        }
        bool IDecoder.IsCheckIn
        {
            set { base.IsCheckIn = value; }
            get { return base.IsCheckIn; }
        }
        bool IDecoder.IsStagingLine
        {
            set { base.IsStagingLine = value; }
            get { return base.IsStagingLine; }
        }
        bool IDecoder.IsStartTrigger
        {
            set { base.IsStartTrigger = value; }
            get { return base.IsStartTrigger; }
        }
        bool IDecoder.IsSixtyFootLine
        {
            set { base.IsSixtyFootLine = value; }
            get { return base.IsSixtyFootLine; }
        }
        bool IDecoder.IsMidLine
        {
            set { base.IsMidLine = value; }
            get { return base.IsMidLine; }
        }
        bool IDecoder.IsHoleShot
        {
            set { base.IsHoleShot = value; }
            get { return base.IsHoleShot; }
        }
        bool IDecoder.IsLapCounter
        {
            set { base.IsLapCounter = value; }
            get { return base.IsLapCounter; }
        }
        bool IDecoder.IsFinishLine
        {
            set { base.IsFinishLine = value; }
            get { return base.IsFinishLine; }
        }
        long IDecoder.SectorOrderNumberBefore
        {
            set { base.SectorOrderNumberBefore = value; }
            get { return base.SectorOrderNumberBefore; }
        }
        long IDecoder.SectorOrderNumberAfter
        {
            set { base.SectorOrderNumberAfter = value; }
            get { return base.SectorOrderNumberAfter; }
        }
        long IDecoder.SplitOrderNumberBefore
        {
            set { base.SplitOrderNumberBefore = value; }
            get { return base.SplitOrderNumberBefore; }
        }
        long IDecoder.SplitOrderNumberAfter
        {
            set { base.SplitOrderNumberAfter = value; }
            get { return base.SplitOrderNumberAfter; }
        }
        long? IDecoder.SegmentOrderNumberBefore
        {
            set { base.SegmentOrderNumberBefore = value; }
            get { return base.SegmentOrderNumberBefore; }
        }
        long? IDecoder.SegmentOrderNumberAfter
        {
            set { base.SegmentOrderNumberAfter = value; }
            get { return base.SegmentOrderNumberAfter; }
        }
        bool IDecoder.IsJokerLaneTrigger
        {
            set { base.IsJokerLaneTrigger = value; }
            get { return base.IsJokerLaneTrigger; }
        }
        long? IDecoder.JokerLaneOrderNumber
        {
            set { base.JokerLaneOrderNumber = value; }
            get { return base.JokerLaneOrderNumber; }
        }
        long? IDecoder.PitLaneOrderNumberBefore
        {
            set { base.PitLaneOrderNumberBefore = value; }
            get { return base.PitLaneOrderNumberBefore; }
        }
        long? IDecoder.PitLaneOrderNumberAfter
        {
            set { base.PitLaneOrderNumberAfter = value; }
            get { return base.PitLaneOrderNumberAfter; }
        }
        long? IDecoder.SpeedTrapOrderNumberBefore
        {
            set { base.SpeedTrapOrderNumberBefore = value; }
            get { return base.SpeedTrapOrderNumberBefore; }
        }
        long? IDecoder.SpeedTrapOrderNumberAfter
        {
            set { base.SpeedTrapOrderNumberAfter = value; }
            get { return base.SpeedTrapOrderNumberAfter; }
        }
        decimal? IDecoder.SpeedTrapBeforeLengthMeters
        {
            set { base.SpeedTrapBeforeLengthMeters = value; }
            get { return base.SpeedTrapBeforeLengthMeters; }
        }
        bool IDecoder.IsRetrievalByPassingNumberRangeAvailable
        {
            get { return base.IsRetrievalByPassingNumberRangeAvailable; }
        }
        bool IDecoder.IsRetrievalByDateTimeRangeAvailable
        {
            get { return base.IsRetrievalByDateTimeRangeAvailable; }
        }
        string IDecoder.FirmwareVersion
        {
            set { base.FirmwareVersion = value; }
            get { return base.FirmwareVersion; }
        }
        string IDecoder.SerialNumber
        {
            set { base.SerialNumber = value; }
            get { return base.SerialNumber; }
        }
        /// <summary>
        /// Returns the base list itself, not a copy, so changes the caller makes show up in the
        /// decoder.
        /// </summary>
        List<TimingEngine.ViewModels.PassingRecordViewModel> IDecoder.PassingRecordViewModels
        {
            get { return base.PassingRecordViewModels; }
        }

        /// <summary>
        /// Start and RequestTime read the link server through _decoderManager, so a manager must be
        /// attached before either is called.
        /// </summary>
        void IDecoder.AttachDecoderManager(IDecoderManager decoderManager)
        {
            base.AttachDecoderManager(decoderManager);
        }

        #endregion
    }
}
