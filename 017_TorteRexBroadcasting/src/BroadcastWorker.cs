/*
 * Streams live race timing data over a Socket.IO connection and reports account activity to the
 * cloud service. BroadcastStart records the account, event and mode, then opens the shared socket.
 * Once the socket opens, the status becomes Broadcasting, an account status update is sent, and a
 * two-minute timer repeats that update. Each Send method is gated on IsBroadcasting, turns its
 * input into a JSON object tagged with a topic key built from the account and event IDs, and hands
 * it to Emit, which only sends on a connected socket. CloseSocket is the teardown path for
 * BroadcastStop, failed emits and server-side closes: it emits leaveTrack, releases the socket and
 * resets the status. Status and error changes are reported through StatusChanged, and every sent
 * payload through LogUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using System.Timers;

using TorteRex.Cloud.Objects.Interfaces;
using TorteRex.Broadcasting.Objects.Enums;
using TorteRex.Broadcasting.Objects.Interfaces;
using TorteRex.Broadcasting.Objects.EventArguments;

using TorteRex.Broadcasting.Objects.Methods;

using SocketIOClient;
using Newtonsoft.Json;
using TorteRex.Cloud.Objects.Methods.AccountStatusUpdate;

namespace TorteRex.Broadcasting
{
    /// <summary>
    /// Implements IBroadcastWorker. The socket and status it manages are shared by the public
    /// methods, the ping timer and the socket event handlers.
    /// </summary>
    public class BroadcastWorker : IBroadcastWorker
    {
        /// <summary>
        /// Ping interval in milliseconds: 120000 ms is two minutes between account status updates.
        /// </summary>
        private const int BROADCAST_PING_INTERVAL = 120000;
        private bool _isActive;
        /// <summary>
        /// Cloud client used only to send account status updates, which carry the event ID and the
        /// mode.
        /// </summary>
        private TorteRex.Cloud.Objects.Interfaces.ICloudWorker _cloudWorker;

        /// <summary>
        /// Drives IsBroadcasting, which gates every send; only Broadcasting and BroadcastError
        /// count as broadcasting.
        /// </summary>
        private BroadcastStatus _broadcastStatus;

        /// <summary>
        /// Sent as the numeric activity_status in every account status update. It is changed by
        /// BroadcastStart and SetBroadcastMode.
        /// </summary>
        private BroadcastMode _broadcastMode;

        /// <summary>
        /// Last error shown to callers; empty means no error. It is cleared on socket open, after a
        /// successful emit and after a successful status update.
        /// </summary>
        private string _errorMessage;


        /// <summary>
        /// Static, so one connection is shared by every BroadcastWorker in the process.
        /// InitializeSocket reuses it while it is connected or connecting, and CloseSocket sets it
        /// back to null.
        /// </summary>
        private static SocketIOClient.Client _socket;


#region account and event Properties

        /// <summary>
        /// Forms the topic key together with _eventID, as "t{account}" or "t{account}-{event}".
        /// </summary>
        private long _accountID;

        /// <summary>
        /// Base address of the live data server. It is read only when InitializeSocket creates a
        /// new socket, so a change has no effect on a socket that is already connected.
        /// </summary>
        public string LiveAPIURI { get => _liveAPIURI;
            set
            {
                if (_liveAPIURI != value)
                {
                    _liveAPIURI = value;
                }
            }
        }
        private string _liveAPIURI = "https://livedata.example";

        /// <summary>
        /// Null when no event is given; a null value is sent as 0 in status updates.
        /// </summary>
        private long? _eventID;

        /// <summary>
        /// Picks the per-event topic key for race, clock, driver, GPS and estimated position header
        /// data.
        /// </summary>
        private bool _isMultiEventBroadcast;

        /// <summary>
        /// Stays stopped until the socket opens, and is stopped again in CloseSocket.
        /// </summary>
        private Timer _broadcastPingTimer;
#endregion

        /// <summary>
        /// Set from outside. Unlike _isMultiEventBroadcast, this flag decides the topic key for
        /// estimated position driver data, series points data and the leaveTrack message.
        /// </summary>
        public bool IsEventBroadcastActive
        {
            get => _isEventBroadcastActive;
            set
            {
                if (_isEventBroadcastActive != value)
                {
                    _isEventBroadcastActive = value;

                }
            }
        }
        private bool _isEventBroadcastActive;

        /// <summary>
        /// Set by Start and cleared by Shutdown; nothing else in this class reads it.
        /// </summary>
        public bool IsActive { get => _isActive; }


        /// <summary>
        /// Reports the shared socket's connection, so it can be true for any instance once another
        /// instance has connected.
        /// </summary>
        public bool IsConnected { get => _socket is not null && _socket.IsConnected; }
        public BroadcastStatus BroadcastStatus { get => _broadcastStatus; }
        public string ErrorMessage { get => _errorMessage; }


        /// <summary>
        /// True while connected and also after a socket error. Sends therefore keep passing this
        /// check in BroadcastError, and it is Emit's IsConnected check that then drops them.
        /// </summary>
        public bool IsBroadcasting
        {
            get
            {
                if (_broadcastStatus == BroadcastStatus.NotBroadcasting) return false;
                if(_broadcastStatus == BroadcastStatus.BroadcastError || _broadcastStatus == BroadcastStatus.Broadcasting ) return true;
                return false;
            }
        }


        /// <summary>
        /// Starts NotBroadcasting in Inactive mode with no error; no socket is created until
        /// BroadcastStart.
        /// </summary>
        public BroadcastWorker(ICloudWorker cloudWorker) {

            _cloudWorker = cloudWorker;

            _broadcastStatus = BroadcastStatus.NotBroadcasting;
            _broadcastMode = BroadcastMode.Inactive;

            _errorMessage = string.Empty;
            _isEventBroadcastActive = false;
          
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler can run
            // concurrently with the caller's sends.
            _broadcastPingTimer = new Timer();
            _broadcastPingTimer.Elapsed += _broadcastPingTimer_Elapsed;
            _broadcastPingTimer.Interval = BROADCAST_PING_INTERVAL;
            _broadcastPingTimer.Stop();

        }

        /// <summary>
        /// Only marks the worker active and does not connect; BroadcastStart does that.
        /// </summary>
        public void Start()
        {
            _isActive = true;
        }

        /// <summary>
        /// Stores the target before connecting, so topic keys and status updates built later use
        /// these values. If the socket is already connected, a repeat call keeps that socket and
        /// simply switches to the new account and event.
        /// </summary>
        public void BroadcastStart(long accountID, long? eventID, bool isMultiEventBroadcast, BroadcastMode broadcastMode)
        {
            _accountID = accountID;
            _eventID = eventID;
            _isMultiEventBroadcast = isMultiEventBroadcast;

            _broadcastMode = broadcastMode;

            // Returns before the connection completes. The status turns Broadcasting when the
            // socket's Opened event fires, or at once if the socket is already connected.
            InitializeSocket();
        }

        /// <summary>
        /// Does nothing unless the status is Broadcasting or BroadcastError, so a socket that is
        /// still connecting is left alone.
        /// </summary>
        public void BroadcastStop()
        {

            if (IsBroadcasting == true) CloseSocket();
        }
        /// <summary>
        /// Stops any broadcast first, then clears the active flag. The ping timer is stopped by
        /// CloseSocket, not here.
        /// </summary>
        public void Shutdown()
        {

            if (IsBroadcasting == true)
            {
                BroadcastStop();
            }
            _isActive = false;
        }

        /// <summary>
        /// The new mode is always stored. When broadcasting, it is also pushed to the cloud at once
        /// on a background task rather than waiting up to two minutes for the next ping.
        /// </summary>
        public void SetBroadcastMode(BroadcastMode broadcastMode)
        {
            _broadcastMode = broadcastMode;

            if (IsBroadcasting == false) return;
            _ = Task.Run(() =>
            {
                SendAccountStatusUpdateToTorteRexCloud();
            });
        }

        /// <summary>
        /// Every Send method follows the same pattern: drop the data when not broadcasting, convert
        /// it to JSON with the current topic key, and emit it under a fixed event name.
        /// </summary>
        public void SendRaceData(RaceData raceData)
        {
            if (IsBroadcasting == false) return;

            Emit("sendRaceData", ConvertRaceDataToJSONString(raceData));
        }

        public void SendClockData(ClockData clockData)
        {
            if (IsBroadcasting == false) return;

            Emit("sendClockData", ConvertClockDataToJSONString(clockData));
        }

        public void SendDriverData(Dictionary<string, string> driverData)
        {
            if (IsBroadcasting == false) return;

            Emit("sendDriverData", ConvertDriverDataToJSONString(driverData));
        }


        public void SendDriverGPSData(Dictionary<string, string> driverGPSData)
        {
            if (IsBroadcasting == false) return;

            Emit("sendDriverGPSData", ConvertDriverGPSDataToJSONString(driverGPSData));
        }

        public void SendObjectGPSData(Dictionary<string, string> objectGPSData)
        {
            if (IsBroadcasting == false) return;

            Emit("sendObjectGPSData", ConvertObjectGPSDataToJSONString(objectGPSData));
        }

        public void SendEstimatedPositionDataHeader(EstimatedPositionDataHeader estimatedPositionDataHeader)
        {
            if (IsBroadcasting == false) return;

            Emit("sendEstimatedPositionDataHeader", ConvertEstimatedPositionDataHeaderToJSONString(estimatedPositionDataHeader));
        }

        public void SendEstimatedPositionDataDriver(Dictionary<string, string> estimatedPositionDataDriver)
        {
            if (IsBroadcasting == false) return;

            Emit("sendEstimatedPositionDataDriver", ConvertEstimatedPositionDataDriverToJSONString(estimatedPositionDataDriver));
        }

        public void SendSeriesPointsData(Dictionary<string, string> deltaSeriesPointsData)
        {
            if (IsBroadcasting == false) return;

            Emit("sendSeriesPointsData", ConvertSeriesPointsDataToJSONString(deltaSeriesPointsData));
        }



        #region JSON String Conversion Functions
        /// <summary>
        /// Joins 46 fields into one pipe-separated string. Each field is identified only by its
        /// position, so inserting, removing or reordering a field shifts the position of every
        /// later field in the string.
        /// </summary>
        private string ConvertRaceDataToJSONString(RaceData raceData)
        {
            // Values are concatenated in their default string forms, so a null field leaves an
            // empty slot, as in "a||c".
            var bdstr = raceData.classNames + "|" + raceData.classIDs + "|" + raceData.raceStatus + "|" + raceData.raceLength + "|" + raceData.raceNumber +
                "|" + raceData.totalRaces + "|" + raceData.roundNumber + "|" + raceData.TQ + "|" + raceData.TorteRexVersion + "|" +
                raceData.roundType + "|" + raceData.sectorCount + "|" + raceData.isPitInUsed + "|" + raceData.eventName + "|" + 
                raceData.sortType + "|" + raceData.isPitOutUsed + "|" + raceData.isSpeedTrapUsed + "|" + raceData.isRaceLineLengthUsed  + "|" + 
                raceData.heatNumber + "|" + raceData.totalHeats + "|" + raceData.eventStartDate + "|" + raceData.eventEndDate + "|" + raceData.numberOfDriversInRace  + "|" +
                raceData.autoCamSwitchingEnabled + "|" + raceData.isJokerLaneUsed + "|" + raceData.lengthType + "|" + raceData.raceClassColor + "|" + raceData.notes + "|" + raceData.allowLapsAfterTimeExpiresCount + "|" +
                raceData.startType + "|" + raceData.numberOfDriversToBumpUp  + "|" + raceData.raceLID + "|" + raceData.classLIDs + "|" + raceData.finalRoundDisplayType + "|" +
                raceData.lapLimit + "|" + raceData.raceNameOverride + "|" + raceData.raceInformationOverride + "|" + raceData.raceClassSortingType + "|" + 
                raceData.gpsRefreshIntervalMilliseconds + "|" + raceData.sectorNames + "|" + raceData.currentMainNumber + "|" + raceData.totalMains + "|" + raceData.seriesNames + "|" +
                raceData.isMultipleSeries + "|" + raceData.segmentCount + "|" + raceData.segmentNames + "|" + raceData.ianaTimeZone;

            // Topic key example: account 42 gives "t42", and with multi-event on and event 7 it
            // becomes "t42-7".
            string t = string.Format("t{0}", _accountID);

            if (_isMultiEventBroadcast == true)
            {
                t = string.Format("t{0}-{1}", _accountID, _eventID);
            }


            JSONBroadcastObjectDataString jsonBDObj = new JSONBroadcastObjectDataString();
            jsonBDObj.t = t;
            jsonBDObj.d = bdstr;
            JsonSerializerSettings settings = new JsonSerializerSettings();
            return JsonConvert.SerializeObject(jsonBDObj, Newtonsoft.Json.Formatting.None, settings); ;

        }

        /// <summary>
        /// Uses the same envelope as race data, with four clock fields in this order: elapsed,
        /// remaining, flag type, caution elapsed.
        /// </summary>
        private string ConvertClockDataToJSONString(ClockData clockData)
        {
            var bdstr = clockData.TimeElapsed  + "|" +clockData.Remaining + "|" +clockData.FlagType + "|" +clockData.CautionTimeElapsed;


            string t = string.Format("t{0}", _accountID);

            if (_isMultiEventBroadcast == true)
            {
                t = string.Format("t{0}-{1}", _accountID, _eventID);
            }


            JSONBroadcastObjectDataString jsonBDObj = new JSONBroadcastObjectDataString();
            jsonBDObj.t = t;
            jsonBDObj.d = bdstr;
            JsonSerializerSettings settings = new JsonSerializerSettings();
            return JsonConvert.SerializeObject(jsonBDObj, Newtonsoft.Json.Formatting.None, settings); ;

        }

        private string ConvertDriverDataToJSONString(Dictionary<string, string> driverData)
        {
            // Builds a new dictionary without the null-valued entries, so the caller's dictionary
            // is left unchanged.
            driverData = driverData.Where(x => x.Value is not null).ToDictionary(i => i.Key, i => i.Value);


            string t = string.Format("t{0}", _accountID);

            if (_isMultiEventBroadcast == true)
            {
                t = string.Format("t{0}-{1}", _accountID, _eventID);
            }

            JSONBroadcastObjectDataObject jsonBDObj = new JSONBroadcastObjectDataObject();
            jsonBDObj.t = t;
            jsonBDObj.d = driverData;
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;
            return JsonConvert.SerializeObject(jsonBDObj, Newtonsoft.Json.Formatting.None, settings);

        }

        /// <summary>
        /// Applies the same null filtering and topic key as driver data.
        /// </summary>
        private string ConvertDriverGPSDataToJSONString(Dictionary<string, string> driverGPSData)
        {

            driverGPSData = driverGPSData.Where(x => x.Value is not null).ToDictionary(i => i.Key, i => i.Value);

            string t = string.Format("t{0}", _accountID);

            if (_isMultiEventBroadcast == true)
            {
                t = string.Format("t{0}-{1}", _accountID, _eventID);
            }

            JSONBroadcastObjectDataObject jsonBDObj = new JSONBroadcastObjectDataObject();
            jsonBDObj.t = t;
            jsonBDObj.d = driverGPSData;

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;

            return JsonConvert.SerializeObject(jsonBDObj, Newtonsoft.Json.Formatting.None, settings);

        }

        /// <summary>
        /// Applies the same null filtering and topic key as driver data.
        /// </summary>
        private string ConvertObjectGPSDataToJSONString(Dictionary<string, string> objectGPSData)
        {

            objectGPSData = objectGPSData.Where(x => x.Value is not null).ToDictionary(i => i.Key, i => i.Value);


            string t = string.Format("t{0}", _accountID);

            if (_isMultiEventBroadcast == true)
            {
                t = string.Format("t{0}-{1}", _accountID, _eventID);
            }


            JSONBroadcastObjectDataObject jsonBDObj = new JSONBroadcastObjectDataObject();
            jsonBDObj.t = t;
            jsonBDObj.d = objectGPSData;

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;

            return JsonConvert.SerializeObject(jsonBDObj, Newtonsoft.Json.Formatting.None, settings);

        }

        /// <summary>
        /// Sends the header as a pipe-separated string of eight fields, as race data does, but
        /// wrapped in JSONBroadcastObjectDataObject instead of the string wrapper.
        /// </summary>
        private string ConvertEstimatedPositionDataHeaderToJSONString(EstimatedPositionDataHeader estimatedPositionDataHeader)
        {



            var bdstr = estimatedPositionDataHeader.className  + "|" +estimatedPositionDataHeader.heatNumber  + "|" +estimatedPositionDataHeader.totalHeats  + "|" +estimatedPositionDataHeader.eventMainSeedingType   + "|" + estimatedPositionDataHeader.numberOfDriversInList + "|" + estimatedPositionDataHeader.isPermanentNumberVisible +
                "|" + estimatedPositionDataHeader.ClassID + "|" + estimatedPositionDataHeader.ClassLID;


            string t = string.Format("t{0}", _accountID);

            if (_isMultiEventBroadcast == true)
            {
                t = string.Format("t{0}-{1}", _accountID, _eventID);
            }


            JSONBroadcastObjectDataObject jsonBDObj = new JSONBroadcastObjectDataObject();
            jsonBDObj.t = t;
            jsonBDObj.d = bdstr;



            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;

            return JsonConvert.SerializeObject(jsonBDObj, Newtonsoft.Json.Formatting.None, settings);

        }

        /// <summary>
        /// Unlike the driver and GPS converters, null values are not filtered out first, and the
        /// topic key follows IsEventBroadcastActive instead of the multi-event flag.
        /// </summary>
        private string ConvertEstimatedPositionDataDriverToJSONString(Dictionary<string, string> estimatedPositionDataDriver)
        {

            string t = string.Format("t{0}", _accountID);

            if (_isEventBroadcastActive == true)
            {
                t = string.Format("t{0}-{1}", _accountID, _eventID);
            }


            JSONBroadcastObjectDataObject jsonBDObj = new JSONBroadcastObjectDataObject();
            jsonBDObj.t = t;
            jsonBDObj.d = estimatedPositionDataDriver;

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;

            return JsonConvert.SerializeObject(jsonBDObj, Newtonsoft.Json.Formatting.None, settings);

        }

        /// <summary>
        /// Works like the estimated position driver converter: the dictionary is wrapped as given,
        /// and the key follows IsEventBroadcastActive.
        /// </summary>
        private string ConvertSeriesPointsDataToJSONString(Dictionary<string, string> deltaSeriesPointsData)
        {

            string t = string.Format("t{0}", _accountID);

            if (_isEventBroadcastActive == true)
            {
                t = string.Format("t{0}-{1}", _accountID, _eventID);
            }


            JSONBroadcastObjectDataObject jsonBDObj = new JSONBroadcastObjectDataObject();
            jsonBDObj.t = t;
            jsonBDObj.d = deltaSeriesPointsData;

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;

            return JsonConvert.SerializeObject(jsonBDObj, Newtonsoft.Json.Formatting.None, settings);

        }

        #endregion

        #region Events
        public event EventHandler StatusChanged;
        /// <summary>
        /// Carries no data and a null sender, so listeners must read BroadcastStatus, ErrorMessage
        /// and IsConnected to learn what changed.
        /// </summary>
        private void OnStatusChanged()
        {
            if (StatusChanged != null)
            {
                StatusChanged(null, EventArgs.Empty);
            }
        }

        public event EventHandler LogUpdate;
        /// <summary>
        /// Stamped with the current UTC time. It is raised for every emitted payload, every failed
        /// emit, and each socket open, close or error.
        /// </summary>
        private void OnLogUpdate(string eventName, string logEntry)
        {
            BroadcastWorkerLogUpdateEventArgs e = new BroadcastWorkerLogUpdateEventArgs();
            e.UTCDateTime = DateTime.UtcNow;
            e.EventName = eventName;
            e.LogEntry = logEntry;

            if (LogUpdate != null)
            {
                LogUpdate(null, e);
            }
        }

        public event EventHandler RecordingError;
        /// <summary>
        /// Raised only from the socket error handler, carrying the socket's last error text before
        /// any rewording.
        /// </summary>
        private void OnRecordingError(string errorMessage)
        {
            BroadcastingErrorEventArgs e = new BroadcastingErrorEventArgs();
            e.ErrorMessage = errorMessage;

            if (RecordingError != null)
            {
                RecordingError(null, e);
            }
        }
        #endregion


        /// <summary>
        /// Skips the update when not broadcasting. Otherwise the update runs on a task that is not
        /// awaited, so failures surface only through ErrorMessage and StatusChanged.
        /// </summary>
        private void _broadcastPingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (IsBroadcasting == false) return;

            _ = Task.Run(() =>
            {
                SendAccountStatusUpdateToTorteRexCloud();
            });
        }

        /// <summary>
        /// Reports the current event and mode to the cloud and maps the reply onto _errorMessage.
        /// StatusChanged fires on every failure, but on success only when an earlier error is being
        /// cleared.
        /// </summary>
        private void SendAccountStatusUpdateToTorteRexCloud()
        {
            if (IsBroadcasting == false) return;
           try
            {


                AccountStatusUpdateRequest accountStatusUpdateRequest = new AccountStatusUpdateRequest();
                // A null event ID is sent as 0.
                accountStatusUpdateRequest.event_id = _eventID == null ? 0 : _eventID.Value ;
                // The mode is sent as its underlying enum number.
                accountStatusUpdateRequest.activity_status = (long)_broadcastMode;

                var result = _cloudWorker.SendAccountStatusUpdateRequest(accountStatusUpdateRequest);
                // A null reply records "No response" without changing the broadcast status.
                if (result is null)
                {
                   _errorMessage = "No response";
                    OnStatusChanged();
                   return;
                }

                // A state of 1 means success.
                if (result?.state == 1)
                {
                    if(_errorMessage != string.Empty)
                    {
                        _errorMessage = string.Empty;
                        OnStatusChanged();
                    }
                }
                else
                {

                    // Any other state takes its message from the error part of the reply.
                    _errorMessage = result?.error.message;
                    OnStatusChanged();
                }

            }
            catch (Exception ex)
            {
              // Any exception is stored as its full text, stack trace included.
              _errorMessage =  ex.ToString();
                OnStatusChanged();
            }
        }


        /// <summary>
        /// Reuses the shared socket when it is already connected or connecting; otherwise replaces
        /// it with a new one.
        /// </summary>
        private void InitializeSocket()
        {
            if (_socket?.IsConnected ?? false)
            {
                // Already connected, just update the broadcast status.
                _broadcastStatus = BroadcastStatus.Broadcasting;
                OnStatusChanged();
                return;
            }

            // A connection in progress is left to finish, and its Opened handler sets the status.
            if (_socket?.ReadyState == WebSocket4Net.WebSocketState.Connecting)
            {
                return;
            }

            _socket = new SocketIOClient.Client(string.Format("{0}?userType={1}", _liveAPIURI, "TorteRex"));
            // Allows the client five connection retry attempts.
            _socket.RetryConnectionAttempts = 5;

            // These four handlers are removed again in CloseSocket, and the two sets must stay
            // paired so a released socket cannot call back into this worker.
            _socket.Opened += _socket_Opened;
            _socket.Message += _socket_Message;
            _socket.SocketConnectionClosed += _socket_SocketConnectionClosed;
            _socket.Error += _socket_Error;

            // Connect runs on a background task, so BroadcastStart does not block on the network.
            _ = Task.Run(() =>
            {
                _socket.Connect();
            });

        }

        /// <summary>
        /// Sends one event, logs the payload and clears the error. It returns silently when not
        /// broadcasting, when the socket is null or when it is not connected, so data sent in those
        /// states is dropped, not queued.
        /// </summary>
        private void Emit(string eventName, string payload)
        {
            try
            {
                if (IsBroadcasting == false) return;
                if (_socket is null) return;
                if (_socket.IsConnected == false) return;
                _socket.Emit(eventName, payload);
                OnLogUpdate(eventName, payload);
                // Cleared without raising StatusChanged, so listeners see the change only at the
                // next status event.
                _errorMessage = string.Empty;
            }
            catch (Exception ex)
            {
                OnLogUpdate(eventName, string.Format("Error: {0}",ex.ToString()));

                // Any other failed emit tears the connection down. leaveTrack is excluded because
                // CloseSocket emits it itself, and closing again from here would re-enter
                // CloseSocket.
                if (eventName != "leaveTrack") CloseSocket();

            }


        }

        /// <summary>
        /// The teardown path: stop pinging, emit leaveTrack, unhook and release the socket, then
        /// report NotBroadcasting. It runs from BroadcastStop, a failed emit and a server-side
        /// close.
        /// </summary>
        private void CloseSocket()
        {
            OnLogUpdate("Socket", "Closed");
            // Stopping the timer first means no further ping ticks start during teardown.
            _broadcastPingTimer?.Stop();

           

            // The leaveTrack payload is the bare topic key, such as "t42" or "t42-7".
            string t = string.Format("t{0}", _accountID);

            if (_isEventBroadcastActive == true)
            {
                t = string.Format("t{0}-{1}", _accountID, _eventID);
            }

            // leaveTrack is emitted before teardown, because Emit needs the socket still connected
            // and the status still broadcasting. A failure here is only logged, since this method
            // goes on to tear the socket down.
            Emit("leaveTrack", t);

            //Close and remove socket
            if (_socket is not null)
            {
                // Removing the handlers before Close keeps a close notification from re-entering
                // this method through _socket_SocketConnectionClosed.
                _socket.Opened -= _socket_Opened;
                _socket.Message -= _socket_Message;
                _socket.SocketConnectionClosed -= _socket_SocketConnectionClosed;
                _socket.Error -= _socket_Error;

                // Close is only tried on a connected socket; Dispose runs either way.
                if (_socket?.IsConnected??false)
                {
                    try
                    {
                        _socket?.Close();
                    }
                    catch
                    {

                    }
                }

                // Errors from Close and Dispose are swallowed so teardown always reaches the null
                // reset and the status change.
                try
                {
                    _socket?.Dispose();
                }
                catch
                {

                }


                // With the field null, the next BroadcastStart builds a fresh connection.
                _socket = null;
            }

            _broadcastStatus = BroadcastStatus.NotBroadcasting;
            OnStatusChanged();
        }


        /// <summary>
        /// Marks the connection live, sends the first status update and starts the ping timer.
        /// </summary>
        private void _socket_Opened(object sender, EventArgs e)
        {

            _errorMessage = string.Empty;
            _broadcastStatus = BroadcastStatus.Broadcasting;
            OnStatusChanged();
            OnLogUpdate("Socket", "Opened");
            // Runs inline, so the timer starts only after this first update returns.
            SendAccountStatusUpdateToTorteRexCloud();

            _broadcastPingTimer.Start();


        }

        /// <summary>
        /// Incoming server messages are ignored.
        /// </summary>
        private void _socket_Message(object sender, MessageEventArgs e)
        {

        }

        /// <summary>
        /// Routes a dropped connection through the normal teardown. There, the leaveTrack emit is
        /// skipped once the socket is no longer connected.
        /// </summary>
        private void _socket_SocketConnectionClosed(object sender, EventArgs e)
        {
            OnLogUpdate("Socket", "Connection Closed");
            CloseSocket();
        }


        /// <summary>
        /// Records the socket's last error as ErrorMessage and sets BroadcastError. The socket is
        /// kept, so the status stays at BroadcastError until a close or a later Opened event.
        /// </summary>
        private void _socket_Error(object sender, ErrorEventArgs e)
        {
            try
            {

                OnLogUpdate("Socket", "Error:" + _socket.LastErrorMessage);
                OnRecordingError(_socket.LastErrorMessage);

                // A handshake failure is reworded into a user-facing message, which is written
                // back onto the socket's own error text.
                if (_socket.LastErrorMessage.Contains("Error initializing handshake"))
                {
                    _socket.LastErrorMessage = "Error staying connected to FenteTo.  Check your internet connection.";
                }

                _errorMessage = _socket.LastErrorMessage;
            }
            catch
            {
                // Used when reading the socket's error fails, for example after the socket has
                // already been set to null.
                _errorMessage = "Error staying connected to FenteTo.  Check your internet connection.";
            }
            finally
            {
                // Set in finally so every error ends in BroadcastError. IsBroadcasting stays true
                // in that state, which lets BroadcastStop still close the socket.
                _broadcastStatus = BroadcastStatus.BroadcastError;
                OnStatusChanged();

            }
        }

    }
}
