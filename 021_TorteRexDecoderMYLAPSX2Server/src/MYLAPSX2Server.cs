/*
 * Connects to a MYLAPS X2 server through the MylapsSDK and turns its device, loop, passing,
 * photocell and status data into calls on the IMYLAPSX2Decoder objects supplied by an attached
 * decoder manager. Start blocks in a reconnect loop. Each pass builds an SDK and an MTA,
 * subscribes to object and event data, connects, and pumps the SDK message queue until a shared
 * flag is cleared by a connection-state callback, a failing handler, a changed connection setting
 * or Shutdown. The pass then tears everything down, marks the server Faulted, restarts every X2
 * decoder and retries. Once the MTA reports synced time, UpdateDevices fixes a microsecond UTC
 * adjustment, hands it to the decoders, marks the server Ready and republishes a snapshot of the
 * server's devices. Status, device and system-setup changes are raised as events on the thread
 * pool, alongside PropertyChanged.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using MylapsSDK;
using MylapsSDK.Objects;
using MylapsSDK.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static MylapsSDK.MylapsSDKLibrary;

namespace TorteRex.Decoder.MYLAPSX2Server
{
    /// <summary>
    /// Exposes the connection state, sport, time zone and device list as notifying properties, and
    /// relies on AttachDecoderManager having been called before Start, because the teardown and
    /// device synchronisation dereference the manager without a null check.
    /// </summary>
    public class MYLAPSX2Server : IMYLAPSX2Server, INotifyPropertyChanged
    {
        
        /// <summary>
        /// Milliseconds Start waits between the end of one connection attempt and the next, unless
        /// Shutdown signals the wait event first.
        /// </summary>
        private const int RETRY_CONNECTION_TIMEOUT = 2000;
        /// <summary>
        /// Timespan in milliseconds passed to each SDK ProcessMessageQueue call; the message loop
        /// re-checks its continue flags after every call returns.
        /// </summary>
        private const int PROCESS_MESSAGE_QUEUE_TIMESPAN = 1000;
        private const long MDP_INVALID_TIME = long.MaxValue;

        private SDK _sdk;
        private MTA _mta;
        /// <summary>
        /// Live event stream for status, passings, IO events and the other subscriptions made in
        /// StartEthernet.
        /// </summary>
        private EventData _eventData;
        /// <summary>
        /// Separate event stream for historical passings; replaced on each RetrievePassingRecords
        /// call and null when none has been requested in the current connection.
        /// </summary>
        private EventData _eventDataResend;

        /// <summary>
        /// Keeps the StartEthernet message loop running; set just after Connect and cleared by
        /// RestartEthernet or CloseEthernetConnection, which ends the current connection.
        /// </summary>
        private bool _isAllowedToProcessQueue = false;
        /// <summary>
        /// False until UpdateDevices has seen synced time and fixed the adjustment; cleared again
        /// on every new connection and by ResetUTCAdjustment.
        /// </summary>
        protected bool _isUTCAdjustmentCompleted = false;
        /// <summary>
        /// Microseconds handed to each decoder as its UTC adjustment; stays 0 unless
        /// IsUsingAdjustedTime is set when the adjustment is computed.
        /// </summary>
        protected long _decoderMicrosecondsUTCAdjustment = 0;

        /// <summary>
        /// Set by Start and cleared by Shutdown; both the reconnect loop and the message loop stop
        /// when it is false, and UpdateDevices does nothing while it is false.
        /// </summary>
        private bool _isActive = false;

        private string? _ipAddress;
        private string? _username;
        private string? _password;
        private bool _isFlagCallsAllowed = false;
        private bool _isUsingAdjustedTime = false;

        private ServerStatus _serverStatus = ServerStatus.Off;
        private X2Sport? _x2Sport = null;
        private string? _timeZoneID = null;

        private IDecoderManager? _decoderManager;
        /// <summary>
        /// Signalled by Shutdown to cut short the retry wait in Start; Start replaces it with a
        /// fresh instance at the top of each pass.
        /// </summary>
        private AutoResetEvent _retryConnectionEvent = new AutoResetEvent(false);

        private ObservableCollection<IMYLAPSX2ServerDevice> _mylapsX2ServerDevices = new();

        public event EventHandler? StatusChanged;
        /// <summary>
        /// The null check skips scheduling work when nobody listens; the handler then runs on a
        /// thread-pool task, so the caller does not wait for it and ordering against the other
        /// events is not guaranteed.
        /// </summary>
        public void OnStatusChanged()
        {
            if (StatusChanged is null) { return; }

            _ = Task.Run(() => { StatusChanged?.Invoke(this, EventArgs.Empty); });
        }

        public event EventHandler? DevicesUpdated;
        /// <summary>
        /// Raised after UpdateDevices has replaced the device collection; handlers run on a
        /// thread-pool task like StatusChanged.
        /// </summary>
        public void OnDevicesUpdated()
        {
            if (DevicesUpdated is null) { return; }

            _ = Task.Run(() => { DevicesUpdated?.Invoke(this, EventArgs.Empty); });
        }

        public event EventHandler? SystemSetupUpdated;
        /// <summary>
        /// Raised after the sport and time zone have been read from the current system setup;
        /// handlers run on a thread-pool task.
        /// </summary>
        public void OnSystemSetupUpdated()
        {
            if (SystemSetupUpdated is null) { return; }

            _ = Task.Run(() => { SystemSetupUpdated?.Invoke(this, EventArgs.Empty); });
        }

        /// <summary>
        /// A changed address clears the message-loop flag, so the current connection is torn down
        /// and Start reconnects with the new value after its retry wait; assigning the same value
        /// does nothing.
        /// </summary>
        public string? IPAddress
        {
            get { return _ipAddress; }
            set
            {
                if (_ipAddress != value)
                {
                    _ipAddress = value;
                    RestartEthernet();
                }
            }
        }
        /// <summary>
        /// Like IPAddress, a changed value ends the current connection so the next pass of Start
        /// connects with it.
        /// </summary>
        public string? Username
        {
            get { return _username; }
            set
            {
                if (_username != value)
                {
                    _username = value;
                    RestartEthernet();
                }
            }
        }
        /// <summary>
        /// Like IPAddress, a changed value ends the current connection so the next pass of Start
        /// connects with it.
        /// </summary>
        public string? Password
        {
            get { return _password; }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    RestartEthernet();
                }
            }
        }
        public bool IsFlagCallsAllowed
        {
            get { return _isFlagCallsAllowed; }
            set
            {
                if (_isFlagCallsAllowed != value)
                {
                    _isFlagCallsAllowed = value;
                }
            }
        }
        /// <summary>
        /// A change discards the current adjustment, so the next UpdateDevices with synced time
        /// recomputes it: from the MTA's UTC time when true, or as 0 when false.
        /// </summary>
        public bool IsUsingAdjustedTime
        {
            get { return _isUsingAdjustedTime; }
            set
            {
                if (_isUsingAdjustedTime != value)
                {
                    _isUsingAdjustedTime = value;
                    ResetUTCAdjustment();
                }
            }
        }
        /// <summary>
        /// On a change, PropertyChanged is raised synchronously on the setting thread and
        /// StatusChanged afterwards on a thread-pool task.
        /// </summary>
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
        public X2Sport? X2Sport
        {
            get { return _x2Sport; }
            set
            {
                if (_x2Sport != value)
                {
                    _x2Sport = value;
                    NotifyPropertyChanged("X2Sport");
                }
            }
        }
        public string? TimeZoneID
        {
            get { return _timeZoneID; }
            set
            {
                if (_timeZoneID != value)
                {
                    _timeZoneID = value;
                    NotifyPropertyChanged("TimeZoneID");
                }
            }
        }

        /// <summary>
        /// The setter compares references, and UpdateDevices always assigns a new collection, so
        /// every device update raises PropertyChanged for this property.
        /// </summary>
        public ObservableCollection<IMYLAPSX2ServerDevice> MYLAPSX2ServerDevices
        {
            get { return _mylapsX2ServerDevices; }
            set
            {
                if (_mylapsX2ServerDevices != value)
                {
                    _mylapsX2ServerDevices = value;
                    NotifyPropertyChanged(nameof(MYLAPSX2ServerDevices));
                }
            }
        }

        public void AttachDecoderManager(IDecoderManager decoderManager)
        {
            _decoderManager = decoderManager;
        }

        /// <summary>
        /// Blocks the calling thread until Shutdown. Each pass runs one full connection in
        /// StartEthernet, reports any exception to the decoder manager, then waits up to
        /// RETRY_CONNECTION_TIMEOUT or until Shutdown signals. With a 2000 ms timeout, a dropped
        /// connection is retried about two seconds later.
        /// </summary>
        public void Start()
        {
            _isActive = true;
            while ( _isActive )
            {
                try
                {
                    // A new event per pass means a Set that happened during a previous pass cannot
                    // end this pass's wait early.
                    _retryConnectionEvent = new AutoResetEvent(false);
                    StartEthernet();
                }
                catch (Exception ex)
                {
                    _decoderManager?.OnErrorOccurred("MYLAPS X2 Server Start Error", ex.ToString());
                }

                // Wait RETRY_CONNECTION_TIMEOUT milliseconds before retrying connection
                _ = _retryConnectionEvent.WaitOne(RETRY_CONNECTION_TIMEOUT);
            }

            // Reached only after Shutdown; this overrides the Faulted status that StartEthernet's
            // teardown sets on the way out.
            ServerStatus = ServerStatus.Off;
        }

        /// <summary>
        /// Zeroes the adjustment and clears each X2 decoder's own adjustment, then calls
        /// UpdateDevices so they receive a new one at once if time is already synced. Without a
        /// decoder manager only the local state is reset. If UpdateDevices returns early, the
        /// message loop in StartEthernet keeps retrying while the flag is false.
        /// </summary>
        public void ResetUTCAdjustment()
        {
            _decoderMicrosecondsUTCAdjustment = 0;
            _isUTCAdjustmentCompleted = false;

            if (_decoderManager is not null)
            {
                foreach (IMYLAPSX2Decoder mylapsX2Decoder in _decoderManager.GetDecodersOfType<IMYLAPSX2Decoder>())
                {
                    mylapsX2Decoder.ClearUTCAdustment();
                }

                UpdateDevices();
            }
        }
        /// <summary>
        /// Does nothing while inactive or without an MTA. It first completes the UTC adjustment
        /// when needed, then rebuilds the device snapshot list, fills in loop names, publishes the
        /// list, and finally aligns each X2 decoder with its matching device. It is called from the
        /// message loop, the connection-state callback, device and loop container changes, and
        /// ResetUTCAdjustment.
        /// </summary>
        public void UpdateDevices()
        {
            if (!_isActive)
            {
                return;
            }
            if (_mta is null)
            {
                return;
            }

            // The adjustment is fixed once per cycle. Until the MTA reports synced time the method
            // returns here, leaving the device list and decoders untouched.
            if (!_isUTCAdjustmentCompleted)
            {
                if (_mta?.TimeIsSynced() != true)
                {
                    return;
                }

                if (_isUsingAdjustedTime)
                {
                    long? adapterUTCTime = _mta?.GetUTCTime();
                    if (!adapterUTCTime.HasValue)
                    {
                        return;
                    }
                    _decoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(adapterUTCTime.Value);
                }

                _isUTCAdjustmentCompleted = true;
                // Ready is set only when the adjustment completes, so the status goes from Faulted
                // or Off to Ready once per connection or reset.
                ServerStatus = ServerStatus.Ready;
            }

            ReadOnlyCollection<Device>? devices = _mta?.DeviceContainer.All;
            if (devices is null) { return; }

            // Each device is copied into a plain snapshot object so consumers of the list do not
            // hold SDK objects; the numeric address is turned into text by the SDK helper.
            List<IMYLAPSX2ServerDevice> myLAPSX2ServerDevices = new List<IMYLAPSX2ServerDevice>();
            foreach (Device device in devices)
            {
                IMYLAPSX2ServerDevice myLAPSX2ServerDevice = new IMYLAPSX2ServerDevice();
                myLAPSX2ServerDevice.ID = device.ID;
                myLAPSX2ServerDevice.LoopID = device.LoopID;
                myLAPSX2ServerDevice.Name = device.Name;
                myLAPSX2ServerDevice.IPAddress = SDKHelperFunctions.IPToString((long)device.IPAddress);
                myLAPSX2ServerDevice.MACAddress = device.MAC;
                myLAPSX2ServerDevice.Version = SDKHelperFunctions.VersionToString(device.Version, true);
                myLAPSX2ServerDevice.IsConnected = device.IsConnected();
                myLAPSX2ServerDevice.IsGPSLostWarning = device.IsGpsLostWarning();
                myLAPSX2ServerDevice.IsGPSLostError = device.IsGpsLostError();
                myLAPSX2ServerDevice.IsLongitudeValid = device.IsLongitudeValid();
                myLAPSX2ServerDevice.Longitude = device.GetLongitude();
                myLAPSX2ServerDevice.IsLatitudeValid = device.IsLatitudeValid();
                myLAPSX2ServerDevice.Latitude = device.GetLatitude();

                myLAPSX2ServerDevices.Add(myLAPSX2ServerDevice);
            }

            ReadOnlyCollection<IOTerminal>? terminals = _mta?.IOTerminalContainer.All;
            // A null terminal container ends the update before loop names are assigned and before
            // the list is published.
            if (terminals is null) { return; }

            ReadOnlyCollection<Loop>? loops = _mta?.LoopContainer.All;
            if (loops is null) { return; }
            // Loop names are assigned by LoopID; if several devices share a loop, only the first
            // matching device in the list receives the name.
            foreach (Loop loop in loops)
            {
                IMYLAPSX2ServerDevice? myLAPSX2ServerDevice = myLAPSX2ServerDevices.Where(x => x.LoopID == loop.ID).FirstOrDefault();
                if (myLAPSX2ServerDevice is not null)
                {
                    myLAPSX2ServerDevice.LoopName = loop.Name;
                }
            }

            MYLAPSX2ServerDevices = new ObservableCollection<IMYLAPSX2ServerDevice>(myLAPSX2ServerDevices);
            OnDevicesUpdated();

            //Synchronize the UTC adjustment
            foreach (IMYLAPSX2Decoder mylapsX2Decoder in _decoderManager!.GetDecodersOfType<IMYLAPSX2Decoder>())
            {
                // MAC addresses are compared after removing '-' and ':' and uppercasing, so
                // "aa-bb" and "AA:BB" both become "AABB" and match.
                Device? device = devices.Where(x => x.MAC?.Replace("-", "").Replace(":", "").ToUpper() == mylapsX2Decoder.MACAddress?.Replace("-", "").Replace(":", "").ToUpper()).FirstOrDefault();

                // A Ready decoder whose device is missing, reconnecting or offline is restarted
                // and not updated further. A decoder that is not Ready with a missing device is
                // left alone.
                if (mylapsX2Decoder.DecoderStatus == TorteRex.Decoder.Objects.Enums.DecoderStatus.Ready)
                {
                    if (device is null || device.IsReconnecting() || device.IsOffline())
                    {
                        mylapsX2Decoder.Restart();
                        continue;
                    }
                }

                // Only connected devices push their IDs, loop, firmware and MAC into the decoder.
                // A decoder without an adjustment receives the shared value together with a status
                // record stamped with the current UTC microseconds.
                if (device is not null && device.IsConnected())
                {
                    mylapsX2Decoder.DeviceID = device.ID;
                    mylapsX2Decoder.LoopID = device.LoopID;
                    mylapsX2Decoder.FirmwareVersion = SDKHelperFunctions.VersionToString(device.Version, true);
                    mylapsX2Decoder.SerialNumber = device.MAC;

                    if (!mylapsX2Decoder.IsUTCAdjustmentCompleted)
                    {
                        mylapsX2Decoder.ReceiveMicrosecondsUTCAdjustment(_decoderMicrosecondsUTCAdjustment);
                        mylapsX2Decoder.ReceiveStatusDecoderRecord(TimeHelper.MicrosecondsUTCNow);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the UTC getters, this does not require synced time or a completed adjustment. Any
        /// exception from the MTA is turned into null.
        /// </summary>
        public DateTime? GetLocalTimeAsDateTime()
        {
            try
            {
                return _mta is not null ? _mta.GetLocalTimeAsDateTime() : null;
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// Null until the MTA reports synced time and the adjustment is complete, so callers never
        /// see a UTC time taken before Ready; exceptions also yield null.
        /// </summary>
        public DateTime? GetUTCTimeAsDateTime()
        {
            try
            {
                return _mta is not null && _mta.TimeIsSynced() && _isUTCAdjustmentCompleted ? _mta.GetUTCTimeAsDateTime() : null;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Same conditions as GetUTCTimeAsDateTime, returning the MTA's raw UTC value instead of a
        /// DateTime.
        /// </summary>
        public long? GetUTCTime()
        {
            try
            {
                return _mta is not null && _mta.TimeIsSynced() && _isUTCAdjustmentCompleted ? _mta.GetUTCTime() : null;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Requires a connected MTA, otherwise it returns silently. Any earlier resend stream is
        /// first unhooked and unsubscribed. Without an end time, a live stream with resend from the
        /// given start is created; with one, a bounded resend for that range. Passings from it
        /// arrive in the resend handler, and CommitChanges applies the subscription.
        /// </summary>
        public void RetrievePassingRecords(DateTime fromDateTimeUTC, DateTime? toDateTimeUTC)
        {
            if (_mta is null) { return; }
            if (!_mta.IsConnected()) { return; }

            if (_eventDataResend is not null)
            {
                _eventDataResend.PassingContainer.NotifyHandlers -= _eventDataResend_PassingContainer_NotifyHandlers;
                _eventDataResend.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_PASSINGS);
            }

            if (!toDateTimeUTC.HasValue)
            {
                _eventDataResend = _mta.CreateEventDataLiveWithResend(fromDateTimeUTC);
                _eventDataResend.PassingContainer.NotifyHandlers += _eventDataResend_PassingContainer_NotifyHandlers;
                _eventDataResend.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_PASSINGS, uint.MaxValue, false);
            }
            else
            {
                _eventDataResend = _mta.CreateEventDataResend(fromDateTimeUTC, toDateTimeUTC.Value);
                _eventDataResend.PassingContainer.NotifyHandlers += _eventDataResend_PassingContainer_NotifyHandlers;
                _eventDataResend.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_PASSINGS, uint.MaxValue, false);
            }

            _eventDataResend.CommitChanges();
        }
        /// <summary>
        /// Unhooks and unsubscribes the resend stream but keeps the object; it is cleared and
        /// disposed during connection teardown.
        /// </summary>
        public void StopResendingPassingRecords()
        {
            if (_mta is null) { return; }

            if (_eventDataResend is not null)
            {
                _eventDataResend.PassingContainer.NotifyHandlers -= _eventDataResend_PassingContainer_NotifyHandlers;
                _eventDataResend.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_PASSINGS);
            }
        }

        /// <summary>
        /// Clearing the flag ends both the message loop and the reconnect loop. Setting the event
        /// makes Start skip the rest of its retry wait.
        /// </summary>
        public void Shutdown()
        {
            _isActive = false;
                _retryConnectionEvent.Set();
        }

        /// <summary>
        /// Runs one connection from creation to teardown. Handlers and subscriptions are set up
        /// before Connect. The loop then pumps SDK messages until the flag or _isActive is cleared,
        /// or until any exception, which returns at once. The finally block always tears down,
        /// marks the server Faulted and restarts every X2 decoder.
        /// </summary>
        private void StartEthernet()
        {
            try
            {
                // Each new connection starts without an adjustment, so decoders get one computed
                // against this connection's time.
                _isUTCAdjustmentCompleted = false;

                _sdk = SDK.CreateSDK("TorteRex.ScoringEngine");
                {
                    _mta = _sdk.CreateMTA();
                    _mta.NotifyConnectHandlers += _mta_NotifyConnectHandlers;
                    _mta.NotifyConnectionStateHandlers += _mta_NotifyConnectionStateHandlers;

                    _mta.SystemSetupContainer.NotifyHandlers += _mta_SystemSetupContainer_NotifyHandlers;
                    _mta.DeviceContainer.NotifyHandlers += _mta_DeviceContainer_NotifyHandlers;
                    _mta.LoopContainer.NotifyHandlers += _mta_LoopContainer_NotifyHandlers;

                    _mta.SubscribeToObjectData(MTAOBJECTDATA.MTAOBJECTDATA_CUSTOMCONTAINERS);
                    _mta.SubscribeToObjectData(MTAOBJECTDATA.MTAOBJECTDATA_DEVICECONTAINERS);
                    _mta.SubscribeToObjectData(MTAOBJECTDATA.MTAOBJECTDATA_DEVICESTATUS);
                    _mta.SubscribeToObjectData(MTAOBJECTDATA.MTAOBJECTDATA_IOTERMINALS);
                    _mta.SubscribeToObjectData(MTAOBJECTDATA.MTAOBJECTDATA_LOOPS);
                    _mta.SubscribeToObjectData(MTAOBJECTDATA.MTAOBJECTDATA_LOOPSTATUS);
                    _mta.SubscribeToObjectData(MTAOBJECTDATA.MTAOBJECTDATA_TRANSPONDER);

                    _eventData = _mta.CreateEventDataLive();
                    _eventData.DeviceStatusContainer.NotifyHandlers += _eventData_DeviceStatusContainer_NotifyHandlers;
                    _eventData.LoopStatusContainer.NotifyHandlers += _eventData_LoopStatusContainer_NotifyHandlers;
                    _eventData.PassingContainer.NotifyHandlers += _eventData_PassingContainer_NotifyHandlers;
                    _eventData.IOEventContainer.NotifyHandlers += _eventData_IOEventContainer_NotifyHandlers;
                    _eventData.DriverInfoContainer.NotifyHandlers += _eventData_DriverInfoContainer_NotifyHandlers;

                    _eventData.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_DEVICESTATUS);
                    _eventData.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_IOEVENTS);
                    _eventData.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_LOOPSTATUS);
                    _eventData.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_MARKERS);
                    _eventData.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_TEMPERATURES);
                    _eventData.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_SERVERSTATUS);
                    // Driver data is the only subscription here made with extra arguments; the
                    // other event types use the single-argument form.
                    _eventData.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_DRIVERS, 1000, true);
                    _eventData.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_PASSINGS);
                    _eventData.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_IDENTCONFIGS);
                    _eventData.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_TRANSPONDERS);
                    _eventData.SubscribeToEventData(MTAEVENTDATA.MTAEVENTDATA_HEARTBEAT);

                    // The interpolated string turns a null address into an empty string; username
                    // and password are passed as they are.
                    _mta.Connect($"{_ipAddress}", _username, _password);

                    // Set only after Connect returns, so a failure callback that cleared the flag
                    // during Connect is overwritten here.
                    _isAllowedToProcessQueue = true;

                    do
                    {
                        // Keep processing messages.
                        try
                        {
                            // Keep updating UTC time offset until it has matched.
                            if (!_isUTCAdjustmentCompleted)
                            {
                                if (_mta?.TimeIsSynced() == true)
                                {
                                    UpdateDevices();
                                }
                            }

                            _ = _sdk.ProcessMessageQueue(true, TimeSpan.FromMilliseconds(PROCESS_MESSAGE_QUEUE_TIMESPAN));
                        }
                        catch { return; }
                    } while (_isAllowedToProcessQueue && _isActive);
                }
            }
            finally
            {
                // Teardown mirrors setup: handlers are removed and subscriptions cancelled first,
                // then the resend stream and live stream are cleared and disposed. The nested
                // finally blocks still disconnect and dispose the MTA and SDK if an earlier step
                // throws.
                if (_mta is not null)
                {
                    try
                    {
                        _mta.NotifyConnectHandlers -= _mta_NotifyConnectHandlers;
                        _mta.NotifyConnectionStateHandlers -= _mta_NotifyConnectionStateHandlers;

                        _mta.SystemSetupContainer.NotifyHandlers -= _mta_SystemSetupContainer_NotifyHandlers;
                        _mta.DeviceContainer.NotifyHandlers -= _mta_DeviceContainer_NotifyHandlers;
                        _mta.LoopContainer.NotifyHandlers -= _mta_LoopContainer_NotifyHandlers;

                        _mta.UnsubscribeFromObjectData(MTAOBJECTDATA.MTAOBJECTDATA_CUSTOMCONTAINERS);
                        _mta.UnsubscribeFromObjectData(MTAOBJECTDATA.MTAOBJECTDATA_DEVICECONTAINERS);
                        _mta.UnsubscribeFromObjectData(MTAOBJECTDATA.MTAOBJECTDATA_DEVICESTATUS);
                        _mta.UnsubscribeFromObjectData(MTAOBJECTDATA.MTAOBJECTDATA_IOTERMINALS);
                        _mta.UnsubscribeFromObjectData(MTAOBJECTDATA.MTAOBJECTDATA_LOOPS);
                        _mta.UnsubscribeFromObjectData(MTAOBJECTDATA.MTAOBJECTDATA_LOOPSTATUS);
                        _mta.UnsubscribeFromObjectData(MTAOBJECTDATA.MTAOBJECTDATA_TRANSPONDER);

                        _eventData.DeviceStatusContainer.NotifyHandlers -= _eventData_DeviceStatusContainer_NotifyHandlers;
                        _eventData.LoopStatusContainer.NotifyHandlers -= _eventData_LoopStatusContainer_NotifyHandlers;
                        _eventData.PassingContainer.NotifyHandlers -= _eventData_PassingContainer_NotifyHandlers;
                        _eventData.IOEventContainer.NotifyHandlers -= _eventData_IOEventContainer_NotifyHandlers;
                        _eventData.DriverInfoContainer.NotifyHandlers -= _eventData_DriverInfoContainer_NotifyHandlers;

                        _eventData.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_DEVICESTATUS);
                        _eventData.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_IOEVENTS);
                        _eventData.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_LOOPSTATUS);
                        _eventData.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_MARKERS);
                        _eventData.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_TEMPERATURES);
                        _eventData.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_SERVERSTATUS);
                        _eventData.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_DRIVERS);
                        _eventData.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_PASSINGS);
                        _eventData.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_IDENTCONFIGS);
                        _eventData.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_TRANSPONDERS);
                        _eventData.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_HEARTBEAT);

                        // The resend stream is committed after unsubscribing and then cleared from
                        // the MTA before disposal; the field is reset so the next connection
                        // starts without one.
                        if (_eventDataResend is not null)
                        {
                            _eventDataResend.PassingContainer.NotifyHandlers -= _eventDataResend_PassingContainer_NotifyHandlers;
                            _eventDataResend.UnsubscribeFromEventData(MTAEVENTDATA.MTAEVENTDATA_PASSINGS);
                            _eventDataResend.CommitChanges();
                            _mta.ClearEventData(_eventDataResend);
                            _eventDataResend.Dispose();
                            _eventDataResend = null!;
                        }

                        _mta.ClearEventData(_eventData);
                        _eventData.Dispose();
                    }
                    finally
                    {
                        try
                        {
                            _ = _mta.Disconnect();
                            _sdk.ClearMTA(_mta);
                            _mta.Dispose();
                        }
                        finally
                        {
                            // The MTA field is nulled before disposing the SDK, so UpdateDevices
                            // and the getters see no MTA even if SDK disposal throws.
                            _mta = null;
                            _sdk.Dispose();
                            _sdk = null!;
                        }
                    }
                }
                else
                {
                    _sdk?.Dispose();
                    _sdk = null!;
                }

                // Every teardown ends Faulted, including one caused by Shutdown; Start then sets
                // Off once its loop exits.
                ServerStatus = ServerStatus.Faulted;

                // Each X2 decoder is restarted because its device link is gone; this throws if no
                // decoder manager was attached.
                foreach (IMYLAPSX2Decoder decoder in _decoderManager!.GetDecodersOfType<IMYLAPSX2Decoder>())
                {
                    decoder.Restart();
                }
            }
        }

        /// <summary>
        /// Ends the current message loop so Start opens a new connection with the changed settings
        /// after its retry wait.
        /// </summary>
        private void RestartEthernet()
        {
            _isAllowedToProcessQueue = false;
        }
        /// <summary>
        /// Ends the current message loop; the teardown in StartEthernet then releases the SDK
        /// objects and Start retries.
        /// </summary>
        private void CloseEthernetConnection()
        {
            _isAllowedToProcessQueue = false;
        }

        private void _mta_NotifyConnectHandlers(bool isConnected, MTA subject)
        {
        }
        /// <summary>
        /// Disconnection, failure, error and some-devices-offline all end the connection and mark
        /// it Faulted, so one offline device causes a full reconnect. CONNECTED refreshes devices,
        /// which also completes the adjustment if time is synced. Other states are ignored.
        /// </summary>
        private void _mta_NotifyConnectionStateHandlers(CONNECTIONSTATE mDPConnectionState, MTA mta)
        {
            switch (mDPConnectionState)
            {
                case CONNECTIONSTATE.DISCONNECTED:
                    {
                        CloseEthernetConnection();
                        ServerStatus = ServerStatus.Faulted;
                        break;
                    }
                case CONNECTIONSTATE.CONNECTIONFAILED:
                    {
                        CloseEthernetConnection();
                        ServerStatus = ServerStatus.Faulted;
                        break;
                    }
                case CONNECTIONSTATE.ERRORSTATE:
                    {
                        CloseEthernetConnection();
                        ServerStatus = ServerStatus.Faulted;
                        break;
                    }
                case CONNECTIONSTATE.CONNECTED:
                    {
                        UpdateDevices();
                        break;
                    }
                case CONNECTIONSTATE.SOMEDEVICESOFFLINE:
                    {
                        CloseEthernetConnection();
                        ServerStatus = ServerStatus.Faulted;
                        break;
                    }
            }
        }

        /// <summary>
        /// Any change other than a deletion rebuilds the whole device list through UpdateDevices;
        /// deletions are not reflected until the next update.
        /// </summary>
        private void _mta_DeviceContainer_NotifyHandlers(MDP_NOTIFY_TYPE mdpNotifyType, List<Device> devices, MTA mta)
        {
            if (mdpNotifyType == MDP_NOTIFY_TYPE.DELETED)
            {
                return;
            }

            UpdateDevices();
        }
        /// <summary>
        /// Loop additions or changes rebuild the device list so loop names stay current; deletions
        /// are ignored like device deletions.
        /// </summary>
        private void _mta_LoopContainer_NotifyHandlers(MDP_NOTIFY_TYPE mdpNotifyType, List<Loop> loops, MTA mta)
        {
            if (mdpNotifyType == MDP_NOTIFY_TYPE.DELETED)
            {
                return;
            }

            UpdateDevices();
        }
        /// <summary>
        /// Reads the MTA's current setup rather than the passed list, and returns quietly when
        /// there is none. Any exception ends the connection.
        /// </summary>
        private void _mta_SystemSetupContainer_NotifyHandlers(MDP_NOTIFY_TYPE nType, List<SystemSetup> systemSetups, MTA subject)
        {
            try
            {
                SystemSetup? systemSetup = _mta!.SystemSetupContainer.CurrentSystemSetup;
                if (systemSetup is null)
                {
                    return;
                }

                X2Sport = systemSetup.GetSport();
                TimeZoneID = systemSetup.TimezoneID;
                OnSystemSetupUpdated();
            }
            catch
            {
                CloseEthernetConnection();
                return;
            }
        }
        /// <summary>
        /// Finds the decoder whose MAC equals the status MAC exactly as given, without the
        /// separator and case handling used in UpdateDevices. It records satellites in use and a
        /// status record stamped with the current UTC microseconds. Any exception ends the
        /// connection.
        /// </summary>
        private void _eventData_DeviceStatusContainer_NotifyHandlers(MDP_NOTIFY_TYPE mdpNotifyType, DeviceStatus deviceStatus, EventData eventData)
        {
            try
            {
                if (mdpNotifyType == MDP_NOTIFY_TYPE.DELETED)
                {
                    return;
                }

                IMYLAPSX2Decoder? mylapsX2Decoder = _decoderManager!.GetDecodersOfType<IMYLAPSX2Decoder>().Where(x => x.MACAddress == deviceStatus.MAC).FirstOrDefault();
                if (mylapsX2Decoder is null)
                {
                    return;
                }

                byte gpsSatellitesInUse = deviceStatus.GetSatellitesInUse();
                // With zero satellites only the in-use flag is cleared; the last nonzero count
                // stays on the decoder.
                if (gpsSatellitesInUse > 0)
                {
                    mylapsX2Decoder.GPSInUse = true;
                    mylapsX2Decoder.GPSSatelliteCount = gpsSatellitesInUse;
                }
                else
                {
                    mylapsX2Decoder.GPSInUse = false;
                }

                mylapsX2Decoder.ReceiveStatusDecoderRecord(TimeHelper.MicrosecondsUTCNow);
            }
            catch
            {
                CloseEthernetConnection();
                return;
            }
        }
        /// <summary>
        /// Matches the first decoder by loop ID and updates its noise only when the SDK marks the
        /// transponder noise as valid; any exception ends the connection.
        /// </summary>
        private void _eventData_LoopStatusContainer_NotifyHandlers(MDP_NOTIFY_TYPE mdpNotifyType, LoopStatus loopStatus, EventData eventData)
        {
            try
            {
                if (mdpNotifyType == MDP_NOTIFY_TYPE.DELETED)
                {
                    return;
                }

                IMYLAPSX2Decoder? mylapsX2Decoder = _decoderManager!.GetDecodersOfType<IMYLAPSX2Decoder>().Where(x => x.LoopID == loopStatus.LoopID).FirstOrDefault();
                if (mylapsX2Decoder is null)
                {
                    return;
                }

                if (loopStatus.IsTranxNoiseValid())
                {
                    mylapsX2Decoder.Noise = ConvertDbmToNoise(loopStatus.GetNoiseTranx());
                }
            }
            catch
            {
                CloseEthernetConnection();
                return;
            }
        }
        /// <summary>
        /// Passings are sorted by UTC time first so each decoder receives them in time order within
        /// a batch. Each one goes to the first decoder on its loop; passings on loops with no
        /// decoder are dropped. Any exception ends the connection.
        /// </summary>
        private void _eventData_PassingContainer_NotifyHandlers(MDP_NOTIFY_TYPE mdpNotifyType, List<Passing> passings, EventData eventData)
        {
            try
            {
                if (mdpNotifyType == MDP_NOTIFY_TYPE.DELETED)
                {
                    return;
                }

                passings = passings.OrderBy(x => x.UTCTime).ToList();
                foreach (Passing passing in passings)
                {
                    Transponder? transponder = _mta!.TransponderContainer.All.Where(x => x.ID == passing.TransponderID).FirstOrDefault();
                    if (transponder is not null)
                    {
                        DriverInfo? driverInfo = eventData.DriverInfoContainer.LatestForTransponder(transponder);
                        if (driverInfo is not null && driverInfo.UTCEndTime == MDP_INVALID_TIME)
                        {
                            byte driverIndex = (driverInfo.DriverID & ~((long)0x1FFFFFFF)) != 0 ? (byte)(driverInfo.DriverID >> 29) : byte.MaxValue;
                        }
                    }

                    IMYLAPSX2Decoder? mylapsX2Decoder = _decoderManager!.GetDecodersOfType<IMYLAPSX2Decoder>().Where(x => x.LoopID == passing.LoopID).FirstOrDefault();
                    if (mylapsX2Decoder is null)
                    {
                        continue;
                    }

                    // Strength is passed as its absolute value, so a reading of -70 becomes 70.
                    mylapsX2Decoder.ReceivePassingDecoderRecord(passing.UTCTime, TransponderType.ECode, passing.TransponderID, passing.ID, passing.Hits, Math.Abs((long)passing.GetStrength()), string.Empty);
                }
            }
            catch
            {
                CloseEthernetConnection();
                return;
            }
        }
        /// <summary>
        /// Rising edges are skipped, so only falling edges reach decoders, in UTC order, matched by
        /// device ID. Events from devices without a decoder are dropped.
        /// </summary>
        private void _eventData_IOEventContainer_NotifyHandlers(MDP_NOTIFY_TYPE mdpNotifyType, List<IOEvent> ioEvents, EventData eventData)
        {
            if (mdpNotifyType == MDP_NOTIFY_TYPE.DELETED)
            {
                return;
            }

            ioEvents = ioEvents.OrderBy(x => x.UTCTime).ToList();
            foreach (IOEvent ioEvent in ioEvents)
            {
                if (ioEvent.IsEdgeRising())
                {
                    continue;
                }

                IMYLAPSX2Decoder? mylapsX2Decoder = _decoderManager!.GetDecodersOfType<IMYLAPSX2Decoder>().Where(x => x.DeviceID == ioEvent.DeviceID).FirstOrDefault();
                if (mylapsX2Decoder is null)
                {
                    continue;
                }

                mylapsX2Decoder.ReceivePhotocellRecord(ioEvent.UTCTime);
            }
        }
        private void _eventData_DriverInfoContainer_NotifyHandlers(MDP_NOTIFY_TYPE mdpNotifyType, List<DriverInfo> driverInfos, EventData eventData)
        {
            foreach (DriverInfo driverInfo in driverInfos)
            {
                byte driverIndex = (driverInfo.DriverID & ~((long)0x1FFFFFFF)) != 0 ? (byte)(driverInfo.DriverID >> 29) : byte.MaxValue;
            }
        }

        /// <summary>
        /// Handles passings from the resend stream the same way as live passings, sorted and
        /// matched by loop ID, but passes them to the decoder's resend method with the strength as
        /// the SDK reports it.
        /// </summary>
        private void _eventDataResend_PassingContainer_NotifyHandlers(MDP_NOTIFY_TYPE mdpNotifyType, List<Passing> passings, EventData eventData)
        {
            try
            {
                if (mdpNotifyType == MDP_NOTIFY_TYPE.DELETED)
                {
                    return;
                }

                passings = passings.OrderBy(x => x.UTCTime).ToList();
                foreach (Passing passing in passings)
                {
                    IMYLAPSX2Decoder? mylapsX2Decoder = _decoderManager!.GetDecodersOfType<IMYLAPSX2Decoder>().Where(x => x.LoopID == passing.LoopID).FirstOrDefault();
                    if (mylapsX2Decoder is null)
                    {
                        continue;
                    }

                    mylapsX2Decoder.ReceiveResendPassingDecoderRecord(passing.UTCTime, TransponderType.ECode, passing.TransponderID, passing.ID, passing.Hits, passing.GetStrength(), string.Empty);
                }
            }
            catch
            {
                CloseEthernetConnection();
                return;
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raised synchronously on the thread that changed the property, unlike the custom events
        /// above.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Maps a dBm reading onto a noise scale by shifting by 100, dividing by 33, scaling by 100
        /// and flooring. For example, -67 gives 33 / 33 * 100 = 100, -83.5 gives 16.5 / 33 * 100 =
        /// 50, and -100 gives 0. Readings below -100 give negative values, and readings above -67
        /// give values over 100.
        /// </summary>
        public static int ConvertDbmToNoise(double dbm)
        {
            return (int)Math.Floor((100 + dbm) / 33 * 100);
        }
        #endregion
    }
}
