/*
 * Connects to a Delta 5 timer through a Socket.IO websocket on port 5000 of a configured IP
 * address, sends it requests, and turns its JSON replies and pushed events into time, status and
 * passing records plus local threshold and per-node state. Start loops while the decoder is
 * active: each pass makes fresh wait events, runs StartEthernet for Ethernet connections, then
 * waits up to two seconds before trying again. StartEthernet registers handlers, connects and
 * blocks on _disconnectEvent, which connection errors, disconnects and reply parse failures set to
 * end the session. On connect the decoder asks for version, settings and time. Shutdown clears
 * _isActive and wakes both waits so the loop ends.
 */
using TorteRex.Decoder.Delta5.Protocol;
using TorteRex.Decoder.Shared;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quobject.EngineIoClientDotNet.Client.Transports;
using Quobject.SocketIoClientDotNet.Client;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Net;
using System.Threading;
using DecObj = TorteRex.Decoder.Objects;

namespace TorteRex.Decoder.Delta5
{
  public class Delta5Decoder : DecoderBase, DecObj.Interfaces.IDelta5Decoder
  {
    #region Constants

    // Connection
    const int CONNECT_READSYNC_TIMEOUT = 2000;
    const int CONNECT_WRITESYNC_TIMEOUT = 2000;

    // Read/Write
    const int READSYNC_TIMEOUT = 5000;
    const int WRITESYNC_TIMEOUT = 5000;

    #endregion

    #region Properties

    #region Calibration

    private long _calibrationThreshold;

    /// <summary>
    /// The setter notifies listeners and the decoder manager only when the value really changes, so
    /// a device echo of the current value stays silent. Assigning it sends nothing to the device;
    /// SetCalibrationThreshold does that, and this property follows once the device answers with
    /// calibration_threshold_set.
    /// </summary>
    public long CalibrationThreshold
    {
      get { return _calibrationThreshold; }
      set
      {
        if (_calibrationThreshold != value)
        {
          _calibrationThreshold = value;
          NotifyPropertyChanged("CalibrationThreshold");
          _decoderManager.OnDecoderSettingChanged(this);
        }
      }
    }

    private long _calibrationOffset;

    /// <summary>
    /// Same change-only notification as CalibrationThreshold; device replies to get_settings and
    /// calibration_offset_set write through this setter.
    /// </summary>
    public long CalibrationOffset
    {
      get { return _calibrationOffset; }
      set
      {
        if (_calibrationOffset != value)
        {
          _calibrationOffset = value;
          NotifyPropertyChanged("CalibrationOffset");
          _decoderManager.OnDecoderSettingChanged(this);
        }
      }
    }

    #endregion

    #region Trigger

    private long _triggerThreshold;

    /// <summary>
    /// Same change-only notification as CalibrationThreshold; written from get_settings and
    /// trigger_threshold_set replies.
    /// </summary>
    public long TriggerThreshold
    {
      get { return _triggerThreshold; }
      set
      {
        if (_triggerThreshold != value)
        {
          _triggerThreshold = value;
          NotifyPropertyChanged("TriggerThreshold");
          _decoderManager.OnDecoderSettingChanged(this);
        }
      }
    }

    #endregion

    #region Nodes

    /// <summary>
    /// One entry per receiver node, looked up everywhere by NodeID, which equals the node's index
    /// in the device's settings and heartbeat arrays.
    /// </summary>
    private List<DecObj.Interfaces.IDelta5Node> _nodes;

    /// <summary>
    /// Replacing the list notifies listeners but, unlike the threshold properties, does not call
    /// the decoder manager.
    /// </summary>
    public List<DecObj.Interfaces.IDelta5Node> Nodes
    {
      get { return _nodes; }
      set
      {
        if (_nodes != value)
        {
          _nodes = value;
          NotifyPropertyChanged("Nodes");
        }
      }
    }

    #endregion

    #endregion

    List<byte> _message = new List<byte>();

    #region Constructor

    /// <summary>
    /// Declares what this decoder type supports; the UTC adjustment starts out incomplete so the
    /// first timestamp reply computes it.
    /// </summary>
    public Delta5Decoder(DecObj.Interfaces.IBluetoothLEAbility iBluetoothLEAbility) : base(iBluetoothLEAbility)
    {
      // Type
      _type = DecObj.Enums.DecoderType.Delta_5;

      // Reader Type
      _decoderReaderType = DecObj.Enums.DecoderReaderType.Read_And_Write;

      // UTC Adjustment
      _isUTCAdjustmentCompleted = false;
      _decoderMicrosecondsUTCAdjustment = 0;

      // Connection Settings Available
      _isConnectionSettingsAvailable = true;

      // USB Serial Available
      _isUSBSerialAvailable = true;

      // USB Serial Advanced Options Available
      _isUSBSerialAdvancedOptionsAvailable = false;

      // Ethernet Available
      _isEthernetAvailable = true;

      // Bluetooth Smart Available
      _isBluetoothSmartAvailable = false;

      // USB Direct Available
      _isUSBDirectAvailable = false;

      // Is Retrieval By Passing Number Range Available
      _isRetrievalByPassingNumberRangeAvailable = false;

      // Is Retrieval By Date Time Range Available
      _isRetrievalByDateTimeRangeAvailable = false;

      // Timeline Numbering Configurable
      _isTimelineNumberingConfigurable = true;

      // Nodes
      _nodes = new List<DecObj.Interfaces.IDelta5Node>();
    }

    #endregion

    #region Start

    /// <summary>
    /// Blocks the calling thread until Shutdown clears _isActive; each pass is one connection
    /// attempt.
    /// </summary>
    public void Start()
    {
      _isStarted = true;

      while (_isActive)
      {
        // New events each pass keep a Set left over from the last session from ending the next
        // wait at once.
        _retryConnectionEvent = new AutoResetEvent(false);
        _disconnectEvent = new AutoResetEvent(false);

        try
        {
          switch (_connectionType)
          {
            case DecObj.Enums.DecoderConnectionType.Ethernet:
              StartEthernet();
              break;

            // USB serial and Bluetooth have no handling here, so for them each pass only waits out
            // the retry delay.
            case DecObj.Enums.DecoderConnectionType.USB_Serial:
              break;

            case DecObj.Enums.DecoderConnectionType.Bluetooth_Smart:
              break;
          }
        }
        catch (Exception ex)
        {
          // A failure is reported and the loop carries on, so one bad attempt does not stop
          // retries.
          _decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
        }

        // Waits 2000 ms between attempts; Shutdown sets this event so the loop exits without the
        // delay.
        _retryConnectionEvent.WaitOne(CONNECT_READSYNC_TIMEOUT); // Wait this amount of time to retry connection
      }
    }

    #endregion

    /// <summary>
    /// Clearing the flag before the request makes the timestamp reply recompute the adjustment
    /// instead of keeping the old one.
    /// </summary>
    public void ResetUTCAdjustment()
    {
      _decoderMicrosecondsUTCAdjustment = 0;
      _isUTCAdjustmentCompleted = false;
      RequestTime();
    }

    #region Requests

    #region RequestTime

    public void RequestTime()
    {
      GetTimestamp();
    }

    #endregion

    #region ResetCalibration

    /// <summary>
    /// Finds the first node whose Frequency equals the given value; if none matches, the request is
    /// sent with node -1.
    /// </summary>
    public void ResetCalibration(long? frequency)
    {
      DecObj.Interfaces.IDelta5Node node = _nodes.Where(x => x.Frequency == frequency).FirstOrDefault();
      long nodeID = -1;

      if (node != null)
        nodeID = node.NodeID;

      Delta5ResetAutoCalibration delta5ResetAutoCalibration = new Delta5ResetAutoCalibration();
      delta5ResetAutoCalibration.node = nodeID;
      // Before a socket exists the null-conditional call sends nothing and raises no error.
      _socketIO?.Emit("reset_auto_calibration", ParseObjectToJSON(delta5ResetAutoCalibration));
    }

    #endregion

    #endregion

    #region Shutdown

    /// <summary>
    /// _isActive is cleared before the events are set, so the woken Start loop and StartEthernet
    /// cleanup see the decoder as inactive.
    /// </summary>
    public void Shutdown()
    {
      _isActive = false;
      _retryConnectionEvent.Set();
      _disconnectEvent?.Set();
    }

    #endregion

    #region LoadSettingsXML

    public void LoadSettingsXML(string settingsXML)
    {
    }

    #endregion

    #region GetSettingsXML

    public string GetSettingsXML()
    {
      return null;
    }

    #endregion

    #region RetrievePassingRecords

    public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
    {
    }

    public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
    {
    }

    #endregion

    #region Delta 5 Functions

    /// <summary>
    /// Emits with an acknowledgement callback, so the device's reply is delivered to
    /// ParseDelta5GetVersionRecord instead of a named event.
    /// </summary>
    public void GetVersion()
    {
      _socketIO?.Emit("get_version", ParseDelta5GetVersionRecord);
    }

    public void GetTimestamp()
    {
      _socketIO?.Emit("get_timestamp", ParseDelta5GetTimestampRecord);
    }

    public void GetSettings()
    {
      _socketIO?.Emit("get_settings", ParseDelta5GetSettingsRecord);
    }

    /// <summary>
    /// The local CalibrationThreshold is not changed here; it updates when the device answers on
    /// calibration_threshold_set.
    /// </summary>
    public void SetCalibrationThreshold(long calibrationThreshold)
    {
      Delta5SetCalibrationThreshold delta5SetCalibrationThreshold = new Delta5SetCalibrationThreshold();
      delta5SetCalibrationThreshold.calibration_threshold = calibrationThreshold;
      _socketIO?.Emit("set_calibration_threshold", ParseObjectToJSON(delta5SetCalibrationThreshold));
    }

    public void SetCalibrationOffset(long calibrationOffset)
    {
      Delta5SetCalibrationOffset delta5SetCalibrationOffset = new Delta5SetCalibrationOffset();
      delta5SetCalibrationOffset.calibration_offset = calibrationOffset;
      _socketIO?.Emit("set_calibration_offset", ParseObjectToJSON(delta5SetCalibrationOffset));
    }

    public void SetTriggerThreshold(long triggerThreshold)
    {
      Delta5SetTriggerThreshold delta5SetTriggerThreshold = new Delta5SetTriggerThreshold();
      delta5SetTriggerThreshold.trigger_threshold = triggerThreshold;
      _socketIO?.Emit("set_trigger_threshold", ParseObjectToJSON(delta5SetTriggerThreshold));
    }

    /// <summary>
    /// The node's Frequency and SetFrequency update only when the device confirms with
    /// frequency_set for that node.
    /// </summary>
    public void SetFrequency(long node, long frequency)
    {
      Delta5SetFrequency delta5SetFrequency = new Delta5SetFrequency();
      delta5SetFrequency.node = node;
      delta5SetFrequency.frequency = frequency;
      _socketIO?.Emit("set_frequency", ParseObjectToJSON(delta5SetFrequency));
    }

    public void SetTriggerRSSI(long node, long triggerRSSI)
    {
      Delta5SetTriggerRSSI delta5SetTriggerRSSI = new Delta5SetTriggerRSSI();
      delta5SetTriggerRSSI.node = node;
      delta5SetTriggerRSSI.trigger_rssi = triggerRSSI;
      _socketIO?.Emit("set_trigger_rssi", ParseObjectToJSON(delta5SetTriggerRSSI));
    }

    public void CaptureTriggerRSSI(long node)
    {
      Delta5CaptureTriggerRSSI delta5CaptureTriggerRSSI = new Delta5CaptureTriggerRSSI();
      delta5CaptureTriggerRSSI.node = node;
      _socketIO?.Emit("capture_trigger_rssi", ParseObjectToJSON(delta5CaptureTriggerRSSI));
    }

    #endregion

    #region Ethernet

    /// <summary>
    /// If _ipAddress does not parse, nothing happens and the Start loop simply waits and tries
    /// again.
    /// </summary>
    private void StartEthernet()
    {
      if (System.Net.IPAddress.TryParse(_ipAddress, out System.Net.IPAddress ipAddress))
      {
        try
        {
          // Socket
          IO.Options optionsSocket = new IO.Options
          {
            IgnoreServerCertificateValidation = false,
            AutoConnect = false,
            Reconnection = false,
            ReconnectionAttempts = 0,
            RememberUpgrade = false,
            ForceNew = true,
            Upgrade = false,
            Transports = ImmutableList.Create(WebSocket.NAME)
          };

          // Information For Connection
          string uri = $"http://{ipAddress}:5000";

          // Socket Connection
          _socketIO = IO.Socket(uri, optionsSocket);

          // Declare Socket Event Receivers
          _socketIO.On(Socket.EVENT_CONNECT, OnEventConnect);
          // Every failure or disconnect handler sets _disconnectEvent, releasing the wait below so
          // the finally block tears the session down. Automatic reconnection is off in the
          // options, so the Start loop does all retries.
          _socketIO.On(Socket.EVENT_CONNECT_ERROR, OnEventConnectError);
          _socketIO.On(Socket.EVENT_CONNECT_TIMEOUT, OnEventConnectTimeout);
          _socketIO.On(Socket.EVENT_ERROR, OnEventError);
          _socketIO.On(Socket.EVENT_RECONNECT_ERROR, OnEventReconnectError);
          _socketIO.On(Socket.EVENT_RECONNECT_FAILED, OnEventReconnectFailed);
          _socketIO.On(Socket.EVENT_DISCONNECT, OnEventDisconnect);

          // Declare Delta5 Socket Receivers
          _socketIO.On("heartbeat", ParseDelta5HeartbeatRecord);
          // Events the device pushes on its own; each handler converts the JSON payload and
          // updates state or forwards a record.
          _socketIO.On("calibration_threshold_set", ParseDelta5CalibrationThresholdSet);
          _socketIO.On("calibration_offset_set", ParseDelta5CalibrationOffsetSet);
          _socketIO.On("trigger_threshold_set", ParseDelta5TriggerThresholdSet);
          _socketIO.On("frequency_set", ParseDelta5FrequencySetRecord);
          _socketIO.On("trigger_rssi_set", ParseDelta5TriggerRSSISetRecord);
          _socketIO.On("pass_record", ParseDelta5PassRecordRecord);

          // Connect the Socket
          _socketIO.Connect();

          // Wait On Disconnect
          _disconnectEvent?.WaitOne();
        }
        finally
        {
          // Closing repeats while _socketIO is still set and the decoder is active; after Shutdown
          // it runs only once.
          do
          {
            CloseEthernetConnection();
          }
          while (_socketIO != null && _isActive);

          // Every ended session, including one ended by Shutdown or an exception, leaves the
          // status Lost.
          ChangeStatus(DecObj.Enums.DecoderStatus.Lost);
        }
      }
    }

    #region OnEventConnect

    /// <summary>
    /// Clearing the flag here makes the timestamp reply for this connection compute a fresh UTC
    /// adjustment.
    /// </summary>
    private void OnEventConnect(object data)
    {
      // Query Decoder
      GetVersion();
      GetSettings();
      _isUTCAdjustmentCompleted = false;
      RequestTime();
    }

    #endregion

    #region OnEventConnectError

    /// <summary>
    /// This and the handlers below only release the StartEthernet wait; teardown and retry happen
    /// there.
    /// </summary>
    private void OnEventConnectError(object data)
    {
      _disconnectEvent?.Set();
    }

    #endregion

    #region OnEventConnectTimeout

    private void OnEventConnectTimeout(object data)
    {
      _disconnectEvent?.Set();
    }

    #endregion

    #region OnEventError

    private void OnEventError(object data)
    {
      _disconnectEvent?.Set();
    }

    #endregion

    #region OnEventReconnectError

    private void OnEventReconnectError(object data)
    {
      _disconnectEvent?.Set();
    }

    #endregion

    #region OnEventReconnectFailed

    private void OnEventReconnectFailed(object data)
    {
      _disconnectEvent?.Set();
    }

    #endregion

    #region OnEventDisconnect

    private void OnEventDisconnect(object data)
    {
      _disconnectEvent?.Set();
    }

    #endregion

    #endregion

    #region Record Methods - Ethernet

    #region ParseDelta5GetVersionRecord

    /// <summary>
    /// The cast throws on a payload that is not a JSON object; the catch then ends the session so
    /// the Start loop reconnects. A reply with major 1 and minor 4 gives FirmwareVersion "1.4".
    /// </summary>
    private void ParseDelta5GetVersionRecord(object data)
    {
      try
      {
        JObject jsonObject = (JObject)data;

        Delta5GetVersion delta5GetVersion = jsonObject.ToObject<Delta5GetVersion>();

        if (delta5GetVersion == null)
          return;

        // FirmwareVersion
        FirmwareVersion = $"{delta5GetVersion.major}.{delta5GetVersion.minor}";
      }
      catch
      {
        _disconnectEvent?.Set();
      }
    }

    #endregion

    #region ParseDelta5GetTimestampRecord

    private void ParseDelta5GetTimestampRecord(object data)
    {
      try
      {
        JObject jsonObject = (JObject)data;

        Delta5GetTimestamp delta5GetTimestamp = jsonObject.ToObject<Delta5GetTimestamp>();

        if (delta5GetTimestamp == null)
          return;

        // The device timestamp is multiplied by 1,000 into the microsecond scale used for records;
        // 1500 becomes 1,500,000.
        long time = delta5GetTimestamp.timestamp * 1_000;

        // The adjustment is computed only once per connection or ResetUTCAdjustment; later replies
        // keep it.
        if (!_isUTCAdjustmentCompleted)
        {
          DecoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(time);
          IsUTCAdjustmentCompleted = true;
        }

        // A time record with the raw compact JSON is forwarded on every reply, whether or not the
        // adjustment was just computed.
        SendTimeDecoderRecord(time, jsonObject.ToString(Formatting.None));
      }
      catch
      {
        _disconnectEvent?.Set();
      }
    }

    #endregion

    #region ParseDelta5GetSettingsRecord

    /// <summary>
    /// Thresholds are applied first through their setters; a reply without a nodes array stops
    /// after that.
    /// </summary>
    private void ParseDelta5GetSettingsRecord(object data)
    {
      try
      {
        JObject jsonObject = (JObject)data;

        Delta5GetSettings delta5GetSettings = jsonObject.ToObject<Delta5GetSettings>();

        if (delta5GetSettings == null)
          return;

        CalibrationThreshold = delta5GetSettings.calibration_threshold;
        CalibrationOffset = delta5GetSettings.calibration_offset;
        TriggerThreshold = delta5GetSettings.trigger_threshold;

        if (delta5GetSettings.nodes == null)
          return;

        // Array position is the node ID: nodes[2] updates or creates the node with NodeID 2. Nodes
        // beyond the array length are left in the list.
        for (int index = 0; index < delta5GetSettings.nodes.Length; index++)
        {
          // Delta5 Node Record
          DecObj.Interfaces.IDelta5Node currentDelta5Node = _nodes.Where(x => x.NodeID == index).FirstOrDefault();

          if (currentDelta5Node == null)
          {
            // Only adding a new node notifies the decoder manager; updating an existing one below
            // does not.
            currentDelta5Node = new Delta5Node(this, index);
            currentDelta5Node.Frequency = delta5GetSettings.nodes[index].frequency;
            currentDelta5Node.SetFrequency = delta5GetSettings.nodes[index].frequency;
            currentDelta5Node.Trigger = delta5GetSettings.nodes[index].trigger_rssi;
            currentDelta5Node.RSSI = delta5GetSettings.nodes[index].current_rssi;
            _nodes.Add(currentDelta5Node);

            _decoderManager.OnDecoderSettingChanged(this);
          }
          else
          {
            // Frequency and SetFrequency both take the device frequency, so the two agree after a
            // settings reply.
            currentDelta5Node.Frequency = delta5GetSettings.nodes[index].frequency;
            currentDelta5Node.SetFrequency = delta5GetSettings.nodes[index].frequency;
            currentDelta5Node.Trigger = delta5GetSettings.nodes[index].trigger_rssi;
            currentDelta5Node.RSSI = delta5GetSettings.nodes[index].current_rssi;
          }
        }
      }
      catch
      {
        _disconnectEvent?.Set();
      }
    }

    #endregion

    #region ParseDelta5HeartbeatRecord

    /// <summary>
    /// The status record is sent before the null checks, so every heartbeat produces one even
    /// without RSSI data.
    /// </summary>
    private void ParseDelta5HeartbeatRecord(object data)
    {
      try
      {
        JObject jsonObject = (JObject)data;

        Delta5Heartbeat delta5Heartbeat = jsonObject.ToObject<Delta5Heartbeat>();

        // Decoder Record
        SendStatusDecoderRecord(TimeHelper.MicrosecondsUTCNow, 0, jsonObject.ToString(Formatting.None));

        if (delta5Heartbeat == null)
          return;

        if (delta5Heartbeat.current_rssi == null)
          return;

        // current_rssi is indexed like the settings nodes; readings for indexes with no known node
        // are dropped.
        for (int index = 0; index < delta5Heartbeat.current_rssi.Length; index++)
        {
          // Delta5 Node Record
          DecObj.Interfaces.IDelta5Node currentDelta5Node = _nodes.Where(x => x.NodeID == index).FirstOrDefault();

          if (currentDelta5Node != null)
            currentDelta5Node.RSSI = delta5Heartbeat.current_rssi[index];
        }
      }
      catch
      {
        _disconnectEvent?.Set();
      }
    }

    #endregion

    #region ParseDelta5CalibrationThresholdSet

    /// <summary>
    /// Writing through the property notifies listeners and the decoder manager only if the
    /// threshold differs.
    /// </summary>
    private void ParseDelta5CalibrationThresholdSet(object data)
    {
      try
      {
        JObject jsonObject = (JObject)data;

        Delta5CalibrationThresholdSet oDelta5CalibrationThresholdSetRecord = jsonObject.ToObject<Delta5CalibrationThresholdSet>();

        if (oDelta5CalibrationThresholdSetRecord == null)
          return;

        CalibrationThreshold = oDelta5CalibrationThresholdSetRecord.calibration_threshold;
      }
      catch
      {
        _disconnectEvent?.Set();
      }
    }

    #endregion

    #region ParseDelta5CalibrationOffsetSet

    private void ParseDelta5CalibrationOffsetSet(object data)
    {
      try
      {
        JObject jsonObject = (JObject)data;

        Delta5CalibrationOffsetSet delta5CalibrationOffsetSet = jsonObject.ToObject<Delta5CalibrationOffsetSet>();

        if (delta5CalibrationOffsetSet == null)
          return;

        CalibrationOffset = delta5CalibrationOffsetSet.calibration_offset;
      }
      catch
      {
        _disconnectEvent?.Set();
      }
    }

    #endregion

    #region ParseDelta5TriggerThresholdSet

    private void ParseDelta5TriggerThresholdSet(object data)
    {
      try
      {
        JObject jsonObject = (JObject)data;

        Delta5TriggerThresholdSet delta5TriggerThresholdSet = jsonObject.ToObject<Delta5TriggerThresholdSet>();

        if (delta5TriggerThresholdSet == null)
          return;

        TriggerThreshold = delta5TriggerThresholdSet.trigger_threshold;
      }
      catch
      {
        _disconnectEvent?.Set();
      }
    }

    #endregion

    #region ParseDelta5FrequencySetRecord

    /// <summary>
    /// A confirmation for a node ID not in _nodes is ignored.
    /// </summary>
    private void ParseDelta5FrequencySetRecord(object data)
    {
      try
      {
        JObject jsonObject = (JObject)data;

        Delta5FrequencySet delta5FrequencySet = jsonObject.ToObject<Delta5FrequencySet>();

        if (delta5FrequencySet == null)
          return;

        // Delta5 Node Record
        DecObj.Interfaces.IDelta5Node currentDelta5Node = _nodes.Where(x => x.NodeID == delta5FrequencySet.node).FirstOrDefault();

        if (currentDelta5Node == null)
          return;

        currentDelta5Node.Frequency = delta5FrequencySet.frequency;
        currentDelta5Node.SetFrequency = delta5FrequencySet.frequency;
      }
      catch
      {
        _disconnectEvent?.Set();
      }
    }

    #endregion

    #region ParseDelta5TriggerRSSISetRecord

    private void ParseDelta5TriggerRSSISetRecord(object data)
    {
      try
      {
        JObject jsonObject = (JObject)data;

        Delta5TriggerRSSISet delta5TriggerRSSISet = jsonObject.ToObject<Delta5TriggerRSSISet>();
      }
      catch
      {
        _disconnectEvent?.Set();
      }
    }

    #endregion

    #region ParseDelta5PassRecordRecord

    /// <summary>
    /// The cast happens before the try, so a payload that is not a JSON object raises from the
    /// handler instead of ending the session.
    /// </summary>
    private void ParseDelta5PassRecordRecord(object data)
    {
      JObject jsonObject = (JObject)data;

      try
      {
        Delta5TriggerPassRecord delta5TriggerPassRecord = jsonObject.ToObject<Delta5TriggerPassRecord>();

        if (delta5TriggerPassRecord == null)
          return;

        // Milliseconds become microseconds as in the timestamp reply; the passing record carries
        // the frequency and the raw compact JSON.
        long timestampMicro = delta5TriggerPassRecord.timestamp * 1_000;

        // Decoder Record
        SendPassingRecordViewModel(timestampMicro, TransponderType.Decoder, null, null, "PASS", null, delta5TriggerPassRecord.frequency, null, null, null, null, null, null, jsonObject.ToString(Formatting.None));
      }
      catch
      {
        _disconnectEvent?.Set();
      }
    }

    #endregion

    #endregion
  }
}
