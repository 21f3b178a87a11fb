/*
 * Keeps a WebSocket client session with a race-link server at a configured IP address,
 * authenticates, subscribes to message topics and turns the JSON messages it receives into device
 * lists, race-link lists, a UTC time adjustment and GPS and CAN records for an attached decoder
 * manager. Start blocks its caller in a reconnect loop: each pass runs StartWebSocket, which
 * connects, sends the opening requests and then reads and dispatches messages on that same thread
 * until the socket closes. Outgoing requests are built by the SendMessage* helpers and serialized
 * by SendMessage, which drops anything sent while no socket is open. The microsecond adjustment
 * and the RSSI and battery dictionaries are filled by separate incoming messages and read later
 * when GPS and CAN records are built. AttachDecoderManager has to run before GPS, CAN or
 * geotrigger data arrives, because those paths use the manager without a null check.
 */
using TorteRex.Decoder.Objects.Data;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;

namespace TorteRex.Decoder.MYLAPSX2LinkServer;

//---------------------------------------------------------------------------

public class MYLAPSX2LinkServer : IMYLAPSX2LinkServer, INotifyPropertyChanged
{
    /// <summary>
    /// Address of the link server; StartWebSocket accepts only a literal IP address here, so a host
    /// name makes each connection attempt return without connecting.
    /// </summary>
    public string? IPAddress
    {
        get
        {
            return _ipAddress;
        }
        set
        {
            if (_ipAddress != value)
            {
                _ipAddress = value;

                // Attempt to create a WebSocket connection after changing IP address

                CloseWebSocketConnection();
                // Closing first ends the current connection; setting the event then cuts short
                // Start's retry wait, so a new connection using the new value is tried at once
                // rather than after RETRY_CONNECTION_TIMEOUT.
                _retryConnectionEvent.Set();
            }
        }
    }

    /// <summary>
    /// Sent in plain form in the authenticate message after the server's welcome, so a change only
    /// takes effect on the reconnect that this setter forces.
    /// </summary>
    public string? Username
    {
        get
        {
            return _username;
        }
        set
        {
            if (_username != value)
            {
                _username = value;

                // Attempt to create a WebSocket connection after changing username

                CloseWebSocketConnection();
                _retryConnectionEvent.Set();
            }
        }
    }

    /// <summary>
    /// Never sent as is; SendMessageSendAuthenticate hashes it with the welcome token, and a change
    /// forces a reconnect so a new handshake uses it.
    /// </summary>
    public string? Password
    {
        get
        {
            return _password;
        }
        set
        {
            if (_password != value)
            {
                _password = value;

                // Attempt to create a WebSocket connection after changing password

                CloseWebSocketConnection();
                _retryConnectionEvent.Set();
            }
        }
    }

    /// <summary>
    /// Gate checked by SendGlobalFlag and SendRacelinkFlag; while false, both return without
    /// sending anything.
    /// </summary>
    public bool IsFlagCallsAllowed
    {
        get
        {
            return _isFlagCallsAllowed;
        }
        set
        {
            if (_isFlagCallsAllowed != value)
            {
                _isFlagCallsAllowed = value;
            }
        }
    }

    /// <summary>
    /// The Timestamp handler computes an adjustment only while this is true, so turning it off
    /// leaves the adjustment at 0 after the reset below and GPS and CAN times go out as the decoder
    /// reported them.
    /// </summary>
    public bool IsUsingAdjustedTime
    {
        get
        {
            return _isUsingAdjustedTime;
        }
        set
        {
            if (_isUsingAdjustedTime != value)
            {
                _isUsingAdjustedTime = value;
                // Zeroes the adjustment and asks for a new timestamp, so the value matching the
                // new setting is computed from the next reply.
                ResetUTCAdjustment();
                return;
            }
        }
    }

    /// <summary>
    /// When true, each announcelist message makes UpdateAnnounceRaceLinkList raise the bandwidth
    /// mode if needed and ask the server to activate every announced race link.
    /// </summary>
    public bool IsAutomaticRaceLinkActivation
    {
        get
        {
            return _isAutomaticRaceLinkActivation;
        }
        set
        {
            if (_isAutomaticRaceLinkActivation != value)
            {
                _isAutomaticRaceLinkActivation = value;

                if (_isAutomaticRaceLinkActivation)
                {
                    // Catch-up for links already announced before the switch was turned on: with
                    // 60 active and 10 announced, 70 slots are needed, so 128 is requested if
                    // BandwidthMode is null or below 70.
                    UpdateBandwidthMode(MYLAPSX2ActiveRaceLinks.Count() + MYLAPSX2AnnounceRaceLinks.Count());
                    AddRacelinksToActiveList(MYLAPSX2AnnounceRaceLinks.Select(x => (int)x.ID).ToArray());
                }
            }
        }
    }

    /// <summary>
    /// Set to Connected by the server's ping, to Disconnected when a connection ends and to
    /// Inactive when Start returns; only a real change raises PropertyChanged and then
    /// StatusChanged.
    /// </summary>
    public ServerStatus ServerStatus
    {
        get
        {
            return _serverStatus;
        }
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

    /// <summary>
    /// Mirrors the authenticated flag of the last authenticate reply; it is not reset by this class
    /// when a connection drops.
    /// </summary>
    public bool IsAuthenticated
    {
        get
        {
            return _isAuthenticated;
        }
        set
        {
            if (_isAuthenticated != value)
            {
                _isAuthenticated = value;
                NotifyPropertyChanged("IsAuthenticated");
            }
        }
    }

    /// <summary>
    /// Null until the first linksettings message arrives; UpdateBandwidthMode treats null as too
    /// small and requests a mode.
    /// </summary>
    public int? BandwidthMode
    {
        get
        {
            return _bandwidthMode;
        }
        set
        {
            if (_bandwidthMode != value)
            {
                _bandwidthMode = value;
                NotifyPropertyChanged("BandwidthMode");
            }
        }
    }

    public string? TimeZoneID
    {
        get
        {
            return _timeZoneID;
        }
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
    /// Devices are matched by their base-link ID; entries are added or edited in place by the
    /// UpdateBaseLink* methods, and those edits are signalled through DevicesUpdated, not
    /// PropertyChanged.
    /// </summary>
    public List<IMYLAPSX2ServerDevice> MYLAPSX2ServerDevices
    {
        get
        {
            return _mylapsX2ServerDevices;
        }
        set
        {
            if (_mylapsX2ServerDevices != value)
            {
                _mylapsX2ServerDevices = value;

                NotifyPropertyChanged("MYLAPSX2ServerDevices");
            }
        }
    }

    /// <summary>
    /// Filled only from activelist messages by UpdateActiveRaceLinkList; in-place changes are
    /// signalled through RaceLinksUpdated.
    /// </summary>
    public List<IMYLAPSX2RaceLink> MYLAPSX2ActiveRaceLinks
    {
        get
        {
            return _mylapsX2ActiveRaceLinks;
        }
        set
        {
            if (_mylapsX2ActiveRaceLinks != value)
            {
                _mylapsX2ActiveRaceLinks = value;

                NotifyPropertyChanged("MYLAPSX2ActiveRaceLinks");
            }
        }
    }

    /// <summary>
    /// Replaced in full from each announcelist message; only the IDs are kept.
    /// </summary>
    public List<IMYLAPSX2RaceLink> MYLAPSX2AnnounceRaceLinks
    {
        get
        {
            return _mylapsX2AnnounceRaceLinks;
        }
        set
        {
            if (_mylapsX2AnnounceRaceLinks != value)
            {
                _mylapsX2AnnounceRaceLinks = value;

                NotifyPropertyChanged("MYLAPSX2AnnounceRaceLinks");
            }
        }
    }

    //-----------------------------------------------------------------------

    public MYLAPSX2LinkServer()
    {
        // Lists are created here so the getters return empty lists, not null, before any server
        // data arrives.
        _serverStatus = ServerStatus.Inactive;
        _isAuthenticated = false;

        _mylapsX2ServerDevices = new List<IMYLAPSX2ServerDevice>();
        _mylapsX2ActiveRaceLinks = new List<IMYLAPSX2RaceLink>();
        _mylapsX2AnnounceRaceLinks = new List<IMYLAPSX2RaceLink>();
    }

    //-----------------------------------------------------------------------
    // IMYLAPSX2LinkServer methods
    //-----------------------------------------------------------------------

    public void AttachDecoderManager(IDecoderManager decoderManager)
    {
        // The manager receives GPS and CAN records and supplies the GPS decoders; several paths
        // dereference it without checking, so attach it before Start.
        _decoderManager = decoderManager;
    }

    /// <summary>
    /// Blocks the calling thread until Shutdown clears _isActive; each pass makes one connection
    /// attempt and then waits before the next.
    /// </summary>
    public void Start()
    {
        _isActive = true;

        while (_isActive)
        {
            try
            {
                // A new event for each attempt; if a setter or Shutdown sets it while the attempt
                // runs, it stays signalled and the wait below returns at once.
                _retryConnectionEvent = new AutoResetEvent(false);
                // Returns when the socket closes or when the IP address is not valid; a failed
                // connect or receive throws and is reported below.
                StartWebSocket();
            }
            catch (Exception ex)
            {
                _decoderManager?.OnErrorOccurred("MYLAPS X2 Link Server Start Error", ex.ToString());
            }

            // With an unparsable or null address StartWebSocket returns immediately, so the loop
            // checks again every 5000 ms until IPAddress is set.
            _retryConnectionEvent.WaitOne(RETRY_CONNECTION_TIMEOUT);
        }

        // Reached only after Shutdown, since the loop runs while _isActive is true.
        ServerStatus = ServerStatus.Inactive;
    }

    /// <summary>
    /// Clearing _isUTCAdjustmentCompleted lets the next timestamp reply compute a new adjustment,
    /// if IsUsingAdjustedTime is on; GPS decoders drop their copies so none keeps using the old
    /// value.
    /// </summary>
    public void ResetUTCAdjustment()
    {
        _decoderMicrosecondsUTCAdjustment = 0;
        _isUTCAdjustmentCompleted = false;

        if (_decoderManager != null)
        {
            foreach (var gpsDecoder in _decoderManager.GetDecodersOfType<IGPSDecoder>())
            {
                gpsDecoder.ClearUTCAdustment();
            }

            // Without a decoder manager no timestamp is requested here; StartWebSocket requests
            // one on every new connection in any case.
            SendMessageSendTimestamp();
        }
    }

    /// <summary>
    /// Does nothing until Start has set _isActive.
    /// </summary>
    public void UpdateDevices()
    {
        if (!_isActive)
        {
            return;
        }

        this.OnDevicesUpdated();

        // GPS decoders ask for this and wait for the server's connection and UTC adjustment.
        if (_decoderManager is not null)
        {
            // Only decoders with a GPSTimelineLID are listed, so PingGPSDecoders restarts those
            // without one.
            PingGPSDecoders(_decoderManager.GetDecodersOfType<IGPSDecoder>().Where(x => x.GPSTimelineLID.HasValue).Select(x => x.GPSTimelineLID.Value).ToList());
        }
    }

    /// <summary>
    /// Blocks for up to GET_UTC_TIME_TIMEOUT ms; the Timestamp handler stores the server's time in
    /// _lastTime and sets the event. With no open socket no request goes out, so the call waits the
    /// full 3000 ms and returns null.
    /// </summary>
    public long? GetUTCTime()
    {
        try
        {
            // A new event per call keeps a signal from an earlier reply from satisfying this wait.
            _getUTCTimeEvent = new AutoResetEvent(false);

            SendMessageSendTimestamp();

            if (_getUTCTimeEvent.WaitOne(GET_UTC_TIME_TIMEOUT))
            {
                // The server's time as received, without the decoder adjustment applied.
                return _lastTime;
            }
            else
            {
                return null;
            }
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Called for geotrigger messages with the geoline as timeline ID and the beacon ID as
    /// transponder number; passings whose timeline matches no GPS decoder are dropped, and the
    /// first match wins if several share an ID.
    /// </summary>
    public void ReceiveGPSPassingDecoderRecord(long gpsTimelineLID, long microsecondsUTC, long transponderNumber, string rawRecordData)
    {
        var gpsDecoder = _decoderManager.GetDecodersOfType<IGPSDecoder>().Where(x => x.GPSTimelineLID == gpsTimelineLID).FirstOrDefault();

        if (gpsDecoder is null)
        {
            return;
        }

        gpsDecoder.ReceivePassingDecoderRecord(microsecondsUTC, transponderNumber, rawRecordData);
    }

    /// <summary>
    /// Also used by UpdateBandwidthMode with an empty passphrase; BandwidthMode changes only when a
    /// linksettings message comes back.
    /// </summary>
    public void SendLinkSettings(int bandwidthmode, string? passphrase)
    {
        SendMessageSendLinkSettings(bandwidthmode, passphrase);
    }

    /// <summary>
    /// Only a request: the local active list changes only when the server sends an activelist
    /// message.
    /// </summary>
    public void AddRacelinksToActiveList(int[] raceLinkIDs)
    {
        SendMessageSendActiveListAdd(raceLinkIDs);
    }

    /// <summary>
    /// Only a request; the local list is edited when the server's activelist message with action
    /// "remove" arrives.
    /// </summary>
    public void RemoveRacelinksFromActiveList(int[] raceLinkIDs)
    {
        SendMessageSendActiveListRemove(raceLinkIDs);
    }

    /// <summary>
    /// The info object is serialized to a JSON string and carried as a string field inside the
    /// outer JSON message.
    /// </summary>
    public void AddTrackConfiguration(string name, TrackConfigurationInfo trackConfigurationInfo)
    {
        MessageSendTrackConfiguration messageSendTrackConfiguration = new MessageSendTrackConfiguration
        {
            trackconfiguration = new MessageSendTrackConfigurationTrackConfiguration
            {
                action = "add",
                name = name,
                info = JsonConvert.SerializeObject(trackConfigurationInfo)
            }
        };

        SendMessage(messageSendTrackConfiguration);
    }

    /// <summary>
    /// Selection uses the current field, not name; null fields are left out by
    /// jsonSerializerSettings, so the message carries only action and current.
    /// </summary>
    public void SelectTrackConfiguration(string name)
    {
        MessageSendTrackConfiguration messageSendTrackConfiguration = new MessageSendTrackConfiguration
        {
            trackconfiguration = new MessageSendTrackConfigurationTrackConfiguration
            {
                action = "select",
                current = name
            }
        };

        SendMessage(messageSendTrackConfiguration);
    }

    /// <summary>
    /// Carries only action and name, since the other null fields are omitted when serialized.
    /// </summary>
    public void RemoveTrackConfiguration(string name)
    {
        MessageSendTrackConfiguration messageSendTrackConfiguration = new MessageSendTrackConfiguration
        {
            trackconfiguration = new MessageSendTrackConfigurationTrackConfiguration
            {
                action = "remove",
                name = name
            }
        };

        SendMessage(messageSendTrackConfiguration);
    }

    /// <summary>
    /// The GUID is sent in "N" format, 32 hex digits without hyphens, the same format
    /// RemoveRegistration uses, so the two refer to the same entry.
    /// </summary>
    public void AddRegistration(Guid guid, int number, string firstname, string lastname, string tla, int racelink, string color, string className, int transponder, int type, bool active, string userdata, string vehicle)
    {
        MessageSendRegistration messageSendRegistration = new MessageSendRegistration
        {
            registration = new MessageSendRegistrationRegistration
            {
                action = "add",
                guid = guid.ToString("N"),
                number = number,
                firstname = firstname,
                lastname = lastname,
                tla = tla,
                racelink = racelink,
                color = color,
                className = className,
                transponder = transponder,
                type = type,
                active = active,
                userdata = userdata,
                vehicle = vehicle
            }
        };

        SendMessage(messageSendRegistration);
    }

    /// <summary>
    /// Only the action and GUID are sent; the other registration fields are null and omitted from
    /// the JSON.
    /// </summary>
    public void RemoveRegistration(Guid guid)
    {
        MessageSendRegistration messageSendRegistration = new MessageSendRegistration
        {
            registration = new MessageSendRegistrationRegistration
            {
                action = "remove",
                guid = guid.ToString("N"),
            }
        };

        SendMessage(messageSendRegistration);
    }

    /// <summary>
    /// Maps the engine's flag type to the server's flag ID and broadcasts it to all race links;
    /// nothing is sent while IsFlagCallsAllowed is false.
    /// </summary>
    public void SendGlobalFlag(FlagType? flagType)
    {
        if (!_isFlagCallsAllowed)
        {
            return;
        }

        int mylapX2flagId = 0;

        if (flagType is not null)
        {
            switch (flagType)
            {
                case FlagType.Yellow:
                case FlagType.GreenToYellow:
                    mylapX2flagId = 5; // Yellow
                    break;

                case FlagType.White:
                    mylapX2flagId = 2; // White
                    break;

                case FlagType.Black:
                    mylapX2flagId = 7; // Black
                    break;

                case FlagType.BlackOrange:
                case FlagType.AlternatingBlackOrange:
                    mylapX2flagId = 4; // Black/Orange
                    break;

                case FlagType.RedLights:
                    mylapX2flagId = 22; // Red with Lights
                    break;

                // Any FlagType not listed above, for example a plain green, sends Green, the same
                // as a null flag.
                default:
                    mylapX2flagId = 1; // Green
                    break;
            }
        }
        else
        {
            // No flag given is sent as Green.
            mylapX2flagId = 1;
        }

        SendMessageSendGlobalFlag(mylapX2flagId);
    }

    /// <summary>
    /// Same mapping as SendGlobalFlag, but the flag is set on the single race link with this ID.
    /// </summary>
    public void SendRacelinkFlag(int id, FlagType? flagType)
    {
        if (!_isFlagCallsAllowed)
        {
            return;
        }

        int mylapX2flagId = 0;

        if (flagType is not null)
        {
            switch (flagType)
            {
                case FlagType.Yellow:
                case FlagType.GreenToYellow:
                    mylapX2flagId = 5; // Yellow
                    break;

                case FlagType.White:
                    mylapX2flagId = 2; // White
                    break;

                case FlagType.Black:
                    mylapX2flagId = 7; // Black
                    break;

                case FlagType.BlackOrange:
                case FlagType.AlternatingBlackOrange:
                    mylapX2flagId = 4; // Black/Orange
                    break;

                case FlagType.RedLights:
                    mylapX2flagId = 22; // Red with Lights
                    break;

                default:
                    mylapX2flagId = 1; // Green
                    break;
            }
        }
        else
        {
            mylapX2flagId = 1;
        }

        SendMessageSendRacelinkSetFlag(id, mylapX2flagId);
    }

    /// <summary>
    /// Each GPS decoder named in the list gets the current adjustment while the server is
    /// Connected; every other decoder is restarted, and while not Connected all of them are.
    /// Example: list [3], decoders 3 and 7, Connected: 3 gets the adjustment and 7 restarts.
    /// </summary>
    public void PingGPSDecoders(List<long> gpsDecoderLIDs)
    {
        foreach (var gpsDecoder in _decoderManager.GetDecodersOfType<IGPSDecoder>())
        {
            if (gpsDecoderLIDs.Where(x => x == gpsDecoder.GPSTimelineLID).Any() && this.ServerStatus == ServerStatus.Connected)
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
    /// Order matters: clearing _isActive first stops Start from retrying, setting the event ends
    /// its wait, and closing the socket ends the receive loop in StartWebSocket.
    /// </summary>
    public void Shutdown()
    {
        _isActive = false;

        _retryConnectionEvent.Set();

        CloseWebSocketConnection();
    }

    //---------------------------------------------------------------------------
    // Events
    //---------------------------------------------------------------------------

    // Event: StatusChanged

    public event EventHandler? StatusChanged;

    /// <summary>
    /// Handlers run on a thread-pool task, so the receive thread does not wait for them; handlers
    /// of separate raises may run in any order.
    /// </summary>
    public void OnStatusChanged()
    {
        if (StatusChanged == null)
        {
            return;
        }

        Task.Run(() => this.StatusChanged?.Invoke(this, EventArgs.Empty));
    }

    // Event: DevicesUpdated

    public event EventHandler? DevicesUpdated;

    /// <summary>
    /// Raised after device list changes and from UpdateDevices; handlers run on a thread-pool task.
    /// </summary>
    public void OnDevicesUpdated()
    {
        if (DevicesUpdated == null)
        {
            return;
        }

        Task.Run(() => this.DevicesUpdated?.Invoke(this, EventArgs.Empty));
    }

    // Event: RaceLinksUpdated

    public event EventHandler? RaceLinksUpdated;

    /// <summary>
    /// Raised after every active or announce list message, even when no entry changed.
    /// </summary>
    public void OnRaceLinksUpdated()
    {
        if (RaceLinksUpdated == null)
        {
            return;
        }

        Task.Run(() => this.RaceLinksUpdated?.Invoke(this, EventArgs.Empty));
    }

    // Event: SystemSetupUpdated

    public event EventHandler? SystemSetupUpdated;

    /// <summary>
    /// Handlers run on a thread-pool task like the other events; nothing in this class raises it.
    /// </summary>
    public void OnSystemSetupUpdated()
    {
        if (SystemSetupUpdated == null)
        {
            return;
        }

        Task.Run(() => this.SystemSetupUpdated?.Invoke(this, EventArgs.Empty));
    }

    //-----------------------------------------------------------------------
    // IPC Communications for the MYLAPS X2 Link Server
    //-----------------------------------------------------------------------

    private void StartWebSocket()
    {
        // TryParse fails on null or a host name, so no connection is tried and the finally below
        // does not run, leaving ServerStatus as it was.
        if (!System.Net.IPAddress.TryParse(_ipAddress, out _))
        {
            return;
        }

        try
        {
            // A new socket and token source per attempt, because a ClientWebSocket can be
            // connected only once.
            _clientWebSocket = new ClientWebSocket();

            // Plain unencrypted WebSocket on a fixed port.
            var uri = new Uri($"ws://{_ipAddress}:{PORT_NUMBER}");
            _cancellationTokenSource = new CancellationTokenSource();

            // Blocks until connected; a failure surfaces as an AggregateException that passes
            // through the finally below to Start's catch.
            _clientWebSocket.ConnectAsync(uri, _cancellationTokenSource.Token).Wait();

            // Each connection computes its own adjustment from its first timestamp reply.
            _isUTCAdjustmentCompleted = false;

            // Opening requests; authentication is not sent here but when the server's welcome
            // message arrives with its token.
            SendMessageSendTimestamp();

            SendMessageSendRequest("linksettings");

            SendMessageSendSubscribe([
                "announcelist",
                "activelist",
                "linksettings",
                "globalflag",
                "baselink",
                "baselinklist",
                "baselinkgpsinfo",
                "status",
                "gps",
                "can",
                "rssi",
                "status",
                "flag",
                "racelink",
                "racelinkreset",
                "geotrigger",
            ]);

            // Requested after subscribing, so the full lists arrive and later changes come as
            // subscribed updates.
            SendMessageSendRequest("baselinklist");

            SendMessageSendRequest("announcelist");

            SendMessageSendRequest("activelist");

            SendMessageSendTrackConfigurationGet();

            // Collects the fragments of one message until EndOfMessage.
            _message = [];
            var receiveBuffer = new ArraySegment<byte>(new byte[DATA_BYTE_BUFFER_SIZE]);

            // Process received data

            while (_clientWebSocket.State == WebSocketState.Open)
            {
                // Read the next fragment from the WebSocket
                var receiveTask = _clientWebSocket.ReceiveAsync(receiveBuffer, _cancellationTokenSource.Token);
                // Messages are read and handled one at a time on this thread, so every handler
                // below runs on the thread that called Start.
                receiveTask.Wait();

                if (receiveBuffer.Count > 0)
                {
                    // Only the bytes received this time are appended; a message arriving as
                    // fragments of 32768 and 7232 bytes is joined to 40000 bytes before parsing.
                    _message.AddRange(receiveBuffer.Array.Take(receiveTask.Result.Count));

                    if (receiveTask.Result.EndOfMessage)
                    {
                        // The whole message is decoded as ASCII and parsed only once its final
                        // fragment has arrived.
                        ParseMYLAPSX2LinkServerMessage(Encoding.ASCII.GetString(_message.ToArray()));

                        _message = [];
                        // Both the byte list and the receive buffer start fresh for the next
                        // message.
                        receiveBuffer = new ArraySegment<byte>(new byte[DATA_BYTE_BUFFER_SIZE]);
                    }
                }
            }
        }
        finally
        {
            // Runs on a normal close and on an exception; an exception still propagates to Start
            // after this.
            CloseWebSocketConnection();

            ServerStatus = ServerStatus.Disconnected;
        }
    }

    private void ParseMYLAPSX2LinkServerMessage(string jsonMessage)
    {
        // NUL characters are removed before parsing.
        jsonMessage = jsonMessage.Replace("\0", "");

        // First pass reads only the msg field to choose the message type; each case then
        // deserializes the same text again as its full type.
        var messageResponseHeader = JsonConvert.DeserializeObject<MessageRepsonseHeader>(jsonMessage);

        if (messageResponseHeader.msg == MessageType.None)
        {
            return;
        }

        switch (messageResponseHeader.msg)
        {
            // Message types without a case are ignored.
            default:
                break;

            case MessageType.Welcome:
                {
                    var messageResponseWelcome = JsonConvert.DeserializeObject<MessageResponseWelcome>(jsonMessage);

                    if (messageResponseWelcome is not null)
                    {
                        // The welcome token is mixed into the password hash, so a hash is valid
                        // only for this welcome.
                        SendMessageSendAuthenticate(_username, _password, messageResponseWelcome.welcome.token, "ScoringEngine");
                    }
                }
                break;

            case MessageType.Timestamp:
                {
                    var messageResponseTimestamp = JsonConvert.DeserializeObject<MessageResponseTimestamp>(jsonMessage);

                    if (messageResponseTimestamp?.timestamp is not null)
                    {
                        // Stored for every timestamp reply so GetUTCTime can return it.
                        _lastTime = messageResponseTimestamp.timestamp.time;

                        // Computed once per connection or reset; later timestamps leave the
                        // adjustment unchanged until ResetUTCAdjustment or a reconnect clears the
                        // flag.
                        if (!_isUTCAdjustmentCompleted && _isUsingAdjustedTime)
                        {
                            _decoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(messageResponseTimestamp.timestamp.time);
                            _isUTCAdjustmentCompleted = true;
                        }

                        // Wakes a waiting GetUTCTime; with none waiting the signal stays set on
                        // that event object until it is replaced.
                        _getUTCTimeEvent.Set();
                    }
                }
                break;

            case MessageType.Authenticate:
                {
                    var messageResponseAuthenticate = JsonConvert.DeserializeObject<MessageResponseAuthenticate>(jsonMessage);

                    if ((messageResponseAuthenticate is not null) &&
                        (messageResponseAuthenticate.authenticate is not null))
                    {
                        IsAuthenticated = messageResponseAuthenticate.authenticate.authenticated;
                    }
                }
                break;

            case MessageType.Server:
                {
                    var messageResponseServer = JsonConvert.DeserializeObject<MessageResponseServer>(jsonMessage);

                    if (messageResponseServer?.server == "ping")
                    {
                        // The connection counts as Connected only after the first server ping, not
                        // when the socket opens; each ping is answered with a pong.
                        ServerStatus = ServerStatus.Connected;
                        SendMessageSendServer();
                    }
                }
                break;

            case MessageType.LinkSettings:
                {
                    var messageResponseLinkSettings = JsonConvert.DeserializeObject<MessageResponseLinkSettings>(jsonMessage);

                    if (messageResponseLinkSettings?.linksettings is not null)
                    {
                        // Replies to the linksettings request and subscribed updates keep
                        // BandwidthMode in step with the server.
                        BandwidthMode = messageResponseLinkSettings.linksettings.bandwidthmode;
                    }
                }
                break;

            case MessageType.Subscribe:
                {
                    var messageResponseSubscribe = JsonConvert.DeserializeObject<MessageResponseSubscribe>(jsonMessage);
                }
                break;

            case MessageType.BaseLinkList:
                {
                    var messageResponseBaseLinkList = JsonConvert.DeserializeObject<MessageResponseBaseLinkList>(jsonMessage);

                    // Handles both the requested list and subscribed updates.
                    UpdateBaseLinkList(messageResponseBaseLinkList);
                }
                break;

            case MessageType.BaseLink:
                {
                    var messageResponseBaseLink = JsonConvert.DeserializeObject<MessageResponseBaseLink>(jsonMessage);

                    // Replies to the version and network-settings requests sent for newly seen
                    // devices; other actions are ignored.
                    if (messageResponseBaseLink?.baselink?.action == "version")
                    {
                        UpdateBaseLinkVersion(messageResponseBaseLink);
                    }
                    else if (messageResponseBaseLink?.baselink?.action == "getnetworksettings")
                    {
                        UpdateBaseLinkGetNetworkSettings(messageResponseBaseLink);
                    }
                }
                break;

            case MessageType.BaseLinkGPSInfo:
                {
                    var messageResponseBaseLinkGPSInfo = JsonConvert.DeserializeObject<MessageResponseBaseLinkGPSInfo>(jsonMessage);

                    UpdateBaseLinkGPSInfo(messageResponseBaseLinkGPSInfo);
                }
                break;

            case MessageType.ActiveList:
                {
                    var messageResponseActiveList = JsonConvert.DeserializeObject<MessageResponseActiveList>(jsonMessage);

                    if (messageResponseActiveList?.activelist?.list is not null)
                    {
                        // The action field decides whether the list replaces, extends or shrinks
                        // the local active list.
                        UpdateActiveRaceLinkList(messageResponseActiveList.activelist.action, messageResponseActiveList.activelist.list);
                    }
                }
                break;

            case MessageType.AnnounceList:
                {
                    var messageResponseAnnounceList = JsonConvert.DeserializeObject<MessageResponseAnnounceList>(jsonMessage);

                    if (messageResponseAnnounceList?.announcelist?.list is not null)
                    {
                        // Only IDs are kept; each announcelist replaces the previous announce
                        // list.
                        UpdateAnnounceRaceLinkList(messageResponseAnnounceList.announcelist.list.Select(x => x.id).ToArray());
                    }
                }
                break;

            case MessageType.GPS: // Provides GPS position information from the Timing Beacons
                {
                    var messageResponseGPS = JsonConvert.DeserializeObject<MessageResponseGPS>(jsonMessage);

                    // The client ID is used as the base-link ID; no accuracy is reported, so null
                    // is passed.
                    ParseMYLAPSX2LinkServerMessageGPS(messageResponseGPS.clientid, messageResponseGPS.gps.time, messageResponseGPS.gps.id, messageResponseGPS.gps.lat, messageResponseGPS.gps.lon, null, messageResponseGPS.gps.kph);
                }
                break;

            case MessageType.RSSI: // Provides RSSI information from the Timing Beacons
                {
                    var messageResponseRSSI = JsonConvert.DeserializeObject<MessageResponseRSSI>(jsonMessage);

                    // Keeps the latest RSSI per beacon ID; it is attached to that beacon's next
                    // GPS record.
                    if (_gpsRSSIDictionary.ContainsKey(messageResponseRSSI.rssi.id))
                    {
                        _gpsRSSIDictionary[messageResponseRSSI.rssi.id] = messageResponseRSSI.rssi.rssi;
                    }
                    else
                    {
                        _gpsRSSIDictionary.TryAdd(messageResponseRSSI.rssi.id, messageResponseRSSI.rssi.rssi);
                    }
                }
                break;

            case MessageType.Status: // Provides battery charge information from the Timing Beacons
                {
                    var messageResponseStatus = JsonConvert.DeserializeObject<MessageResponseStatus>(jsonMessage);

                    // Keeps the latest battery value per beacon ID, cast to int, for that beacon's
                    // next GPS record.
                    if (_gpsBatteryDictionary.ContainsKey(messageResponseStatus.status.id))
                    {
                        _gpsBatteryDictionary[messageResponseStatus.status.id] = (int)messageResponseStatus.status.battery;
                    }
                    else
                    {
                        _gpsBatteryDictionary.TryAdd(messageResponseStatus.status.id, (int)messageResponseStatus.status.battery);
                    }
                }
                break;

            case MessageType.CAN:   // CAN Bus
                {
                    var messageResponseCAN = JsonConvert.DeserializeObject<MessageResponseCAN>(jsonMessage);

                    // can.id is passed both as the record ID and as the transponder number, and
                    // the client ID as the base-link ID.
                    ParseMYLAPSX2LinkServerMessageCAN(messageResponseCAN.can.id, messageResponseCAN.clientid, messageResponseCAN.can.time, messageResponseCAN.can.id, messageResponseCAN.can.canid, messageResponseCAN.can.data, messageResponseCAN.can.rtr);
                }
                break;

            case MessageType.GlobalFlag:
                {
                    var messageResponseGlobalFlag = JsonConvert.DeserializeObject<MessageResponseGlobalFlag>(jsonMessage);
                }
                break;

            case MessageType.RaceLink:
                {
                    var messageResponseRaceLink = JsonConvert.DeserializeObject<MessageResponseRacelink>(jsonMessage);
                }
                break;

            case MessageType.TrackConfiguration:
                {
                    var messageResponseTrackConfiguration = JsonConvert.DeserializeObject<MessageResponseTrackConfiguration>(jsonMessage);

                    if (messageResponseTrackConfiguration?.trackConfiguration?.action == "get")
                    {
                        if (messageResponseTrackConfiguration.trackConfiguration?.info is not null)
                        {
                            JsonConvert.DeserializeObject<TrackConfigurationInfo>(messageResponseTrackConfiguration.trackConfiguration.info);
                        }
                    }
                }
                break;

            case MessageType.Path:
                {
                    var messageResponsePath = JsonConvert.DeserializeObject<MessageResponsePath>(jsonMessage);
                }
                break;

            case MessageType.Sector:
                {
                    var messageResponseSector = JsonConvert.DeserializeObject<MessageResponseSector>(jsonMessage);
                }
                break;

            case MessageType.Flag:
                {
                    var messageResponseFlag = JsonConvert.DeserializeObject<MessageResponseFlag>(jsonMessage);
                }
                break;

            case MessageType.Geotrigger:
                {
                    var messageResponseGeotrigger = JsonConvert.DeserializeObject<MessageResponseGeotrigger>(jsonMessage);

                    // A geotrigger becomes a passing for the GPS decoder whose timeline matches
                    // the geoline, with an empty raw-record string.
                    ReceiveGPSPassingDecoderRecord(messageResponseGeotrigger.geotrigger.geoline, messageResponseGeotrigger.geotrigger.time, messageResponseGeotrigger.geotrigger.id, "");
                }
                break;
        }
    }

    /// <summary>
    /// Keeps the raw decoder time and the adjustment, and stores their sum as UTC: raw 1,000,000
    /// with adjustment -250 gives 999,750.
    /// </summary>
    public void ParseMYLAPSX2LinkServerMessageCAN(long id, long baseLinkID, long microsecondsUTC, long transponderNumber, long canID, int[] data, bool isRemoteRequestFrame)
    {
        var canRecordViewModel = new CANRecordViewModel()
        {
            ID = id,
            BaseLinkID = baseLinkID,
            DecoderMicroseconds = microsecondsUTC,
            DecoderMicrosecondsUTCAdjustment = _decoderMicrosecondsUTCAdjustment,
            MicrosecondsUTC = microsecondsUTC + _decoderMicrosecondsUTCAdjustment,
            TransponderNumber = transponderNumber,
            CanID = canID,
            Data = data,
            IsRemoteRequestFrame = isRemoteRequestFrame,
        };

        // Throws if no decoder manager is attached.
        _decoderManager.OnCANReceived(canRecordViewModel);
    }

    /// <summary>
    /// Combines a GPS position with the last RSSI and battery values seen for the same beacon; both
    /// default to 0 when none has arrived yet.
    /// </summary>
    public void ParseMYLAPSX2LinkServerMessageGPS(long baseLinkID, long microsecondsUTC, long transponderNumber, double latitude, double longitude, long? accuracyInMeters, double speedKPH)
    {
        int rssi = 0;

        if (_gpsRSSIDictionary.ContainsKey(transponderNumber))
        {
            rssi = _gpsRSSIDictionary[transponderNumber];
        }

        int? batteryCharge = 0;

        if (_gpsBatteryDictionary.ContainsKey(transponderNumber))
        {
            batteryCharge = _gpsBatteryDictionary[transponderNumber];
        }

        // UTC time is the raw time plus the current adjustment, which stays 0 until a timestamp
        // reply sets it or when IsUsingAdjustedTime is off.
        var gpsRecordViewModel = new GPSRecordViewModel()
        {
            BaseLinkID = baseLinkID,
            DecoderMicroseconds = microsecondsUTC,
            DecoderMicrosecondsUTCAdjustment = _decoderMicrosecondsUTCAdjustment,
            MicrosecondsUTC = microsecondsUTC + _decoderMicrosecondsUTCAdjustment,
            TransponderNumber = transponderNumber,
            Strength = rssi,
            Latitude = latitude,
            Longitude = longitude,
            AccuracyInMeters = accuracyInMeters,
            SpeedKPH = speedKPH,
            BatteryPercentage = batteryCharge
        };

        _decoderManager.OnGPSReceived(gpsRecordViewModel);
    }

    //-----------------------------------------------------------------------
    // Internal Methods
    //-----------------------------------------------------------------------

    private void SendMessageSendTrackConfigurationGet()
    {
        // Its reply arrives as a trackconfiguration message with action "get".
        MessageSendTrackConfiguration messageSendTrackConfiguration = new MessageSendTrackConfiguration
        {
            trackconfiguration = new MessageSendTrackConfigurationTrackConfiguration
            {
                action = "get"
            }
        };

        SendMessage(messageSendTrackConfiguration);
    }

    /// <summary>
    /// Known devices get only their connected state updated; new ones are added and their version
    /// and network settings are requested. Devices missing from the list are not removed, and
    /// DevicesUpdated is raised once per list.
    /// </summary>
    private void UpdateBaseLinkList(MessageResponseBaseLinkList messageResponseBaseLinkList)
    {
        foreach (var baselink in messageResponseBaseLinkList.baselinklist.list)
        {
            var mylapsX2ServerDevice = MYLAPSX2ServerDevices.Where(x => x.ID == baselink.id).FirstOrDefault();

            if (mylapsX2ServerDevice is not null)
            {
                mylapsX2ServerDevice.IsConnected = baselink.connected;
            }
            else
            {
                var newMylapsX2ServerDevice = new IMYLAPSX2ServerDevice()
                {
                    ID = baselink.id,
                    IPAddress = baselink.hostname,
                    Name = baselink.name,
                    IsConnected = baselink.connected
                };

                _mylapsX2ServerDevices.Add(newMylapsX2ServerDevice);

                // The replies come back as baselink messages and are handled by
                // UpdateBaseLinkVersion and UpdateBaseLinkGetNetworkSettings.
                SendMessageSendBaselinkVersion(baselink.id);
                SendMessageSendBaselinkGetNetworkSettings(baselink.id);
            }
        }

        OnDevicesUpdated();
    }

    /// <summary>
    /// Fills in firmware version and MAC address; replies for IDs not in the device list are
    /// ignored.
    /// </summary>
    private void UpdateBaseLinkVersion(MessageResponseBaseLink messageResponseBaseLink)
    {
        var mylapsX2ServerDevice = MYLAPSX2ServerDevices.Where(x => x.ID == messageResponseBaseLink.baselink.id).FirstOrDefault();

        if (mylapsX2ServerDevice is null)
        {
            return;
        }

        mylapsX2ServerDevice.Version = messageResponseBaseLink.baselink.firmware;
        mylapsX2ServerDevice.MACAddress = messageResponseBaseLink.baselink.macaddress;

        OnDevicesUpdated();
    }

    /// <summary>
    /// Replies for IDs not in the device list are ignored; otherwise DevicesUpdated is raised.
    /// </summary>
    private void UpdateBaseLinkGetNetworkSettings(MessageResponseBaseLink messageResponseBaseLink)
    {
        var mylapsX2ServerDevice = MYLAPSX2ServerDevices.Where(x => x.ID == messageResponseBaseLink.baselink.id).FirstOrDefault();

        if (mylapsX2ServerDevice is null)
        {
            return;
        }

        mylapsX2ServerDevice.IPAddress = mylapsX2ServerDevice.IPAddress;

        OnDevicesUpdated();
    }

    /// <summary>
    /// Stores the base link's own position; data for an unknown ID is ignored and raises no event.
    /// </summary>
    private void UpdateBaseLinkGPSInfo(MessageResponseBaseLinkGPSInfo messageResponseBaseLinkGPSInfo)
    {
        var mylapsX2ServerDevice = MYLAPSX2ServerDevices.Where(x => x.ID == messageResponseBaseLinkGPSInfo.baselinkgpsinfo.id).FirstOrDefault();

        if (mylapsX2ServerDevice is not null)
        {
            mylapsX2ServerDevice.Latitude = (double)messageResponseBaseLinkGPSInfo.baselinkgpsinfo.lat;
            mylapsX2ServerDevice.Longitude = (double)messageResponseBaseLinkGPSInfo.baselinkgpsinfo.lon;
            OnDevicesUpdated();
        }
    }

    /// <summary>
    /// "list" replaces the local list, "add" appends without checking for duplicates, and "remove"
    /// drops the first entry per ID. An unknown action changes nothing but still raises
    /// RaceLinksUpdated.
    /// </summary>
    private void UpdateActiveRaceLinkList(string action, int[] list)
    {
        switch (action)
        {
            case "list":
                _mylapsX2ActiveRaceLinks.Clear();

                foreach (var listItem in list)
                {
                    IMYLAPSX2RaceLink raceLink = new()
                    {
                        ID = listItem
                    };

                    _mylapsX2ActiveRaceLinks.Add(raceLink);
                }
                break;

            case "add":
                foreach (var listItem in list)
                {
                    IMYLAPSX2RaceLink raceLink = new()
                    {
                        ID = listItem
                    };

                    _mylapsX2ActiveRaceLinks.Add(raceLink);
                }
                break;

            case "remove":
                foreach (var listItem in list)
                {
                    var raceLink = _mylapsX2ActiveRaceLinks.Where(x => x.ID == listItem).FirstOrDefault();

                    if (raceLink is not null)
                    {
                        _mylapsX2ActiveRaceLinks.Remove(raceLink);
                    }
                }
                break;
        }

        OnRaceLinksUpdated();
    }

    /// <summary>
    /// The event is raised before any activation request, so handlers see the new announce list
    /// while the active list is still unchanged.
    /// </summary>
    private void UpdateAnnounceRaceLinkList(int[] list)
    {
        _mylapsX2AnnounceRaceLinks.Clear();

        foreach (var listItem in list)
        {
            IMYLAPSX2RaceLink raceLink = new()
            {
                ID = listItem
            };

            _mylapsX2AnnounceRaceLinks.Add(raceLink);
        }

        OnRaceLinksUpdated();

        if (_isAutomaticRaceLinkActivation)
        {
            // Sizes for every link already active plus every announced one; the server's
            // activelist reply is what updates the local active list.
            UpdateBandwidthMode(_mylapsX2ActiveRaceLinks.Count() + list.Count());
            AddRacelinksToActiveList(list);
        }
    }

    /// <summary>
    /// Only raises the mode, never lowers it. Needing 70 with mode 64 sends 128; needing 300 sends
    /// 512; with mode 128 and 100 needed nothing is sent. Counts above 512 still request 512.
    /// </summary>
    private void UpdateBandwidthMode(int activeRaceLinksNeeded)
    {
        if (!BandwidthMode.HasValue || BandwidthMode < activeRaceLinksNeeded)
        {
            if (activeRaceLinksNeeded > 256)
            {
                SendLinkSettings(512, "");
            }
            else if (activeRaceLinksNeeded > 128)
            {
                SendLinkSettings(256, "");
            }
            else if (activeRaceLinksNeeded > 64)
            {
                SendLinkSettings(128, "");
            }
            else
            {
                SendLinkSettings(64, "");
            }
        }
    }

    //-----------------------------------------------------------------------
    // Message Formats
    //-----------------------------------------------------------------------

    private void SendMessageSendTimestamp()
    {
        // Empty timestamp request; the server's reply is handled in the Timestamp case.
        MessageSendTimestamp messageSendTimestamp = new MessageSendTimestamp
        {
            timestamp = new MessageSendTimestampTimestamp()
        };

        SendMessage(messageSendTimestamp);
    }

    /// <summary>
    /// hash = lowercase hex of SHA-256(lowercase hex of SHA-256(UTF-8 password) + token); a null
    /// password is hashed as an empty string.
    /// </summary>
    private void SendMessageSendAuthenticate(string? user, string? password, string token, string clientname)
    {
        UTF8Encoding encoder = new UTF8Encoding();
        byte[] encodedPassword = encoder.GetBytes(password ?? string.Empty);

        string hashedValue = string.Empty;

        using (SHA256 sha256 = SHA256.Create())
        {
            // Hex without dashes in lowercase, so the hex text fed into the second hash has a
            // fixed form.
            var hashedPassword = BitConverter.ToString(sha256.ComputeHash(encodedPassword)).Replace("-", "").ToLower();
            var hashedPasswordWithToken = hashedPassword + token;

            byte[] encodedHashedPasswordWithToken = encoder.GetBytes(hashedPasswordWithToken);

            hashedValue = BitConverter.ToString(sha256.ComputeHash(encodedHashedPasswordWithToken)).Replace("-", "").ToLower();
        }

        MessageSendAuthenticate messageSendAuthenticate = new MessageSendAuthenticate()
        {
            authenticate = new MessageSendAuthenticateAuthenticate()
            {
                user = user,
                hash = hashedValue,
                clientname = clientname
            }
        };

        SendMessage(messageSendAuthenticate);
    }

    /// <summary>
    /// Reply to the server's ping.
    /// </summary>
    private void SendMessageSendServer()
    {
        MessageSendServer messageSendServer = new MessageSendServer
        {
            server = "pong"
        };

        SendMessage(messageSendServer);
    }

    private void SendMessageSendLinkSettings(int bandwidthmode, string? passphrase)
    {
        MessageSendLinkSettings messageSendLinkSettings = new MessageSendLinkSettings
        {
            linksettings = new MessageSendLinkSettingsLinkSettings
            {
                bandwidthmode = bandwidthmode,
                passphrase = passphrase
            }
        };

        SendMessage(messageSendLinkSettings);
    }

    private void SendMessageSendBaselinkVersion(int id)
    {
        MessageSendBaselink messageSendBaselinkVersion = new MessageSendBaselink
        {
            baselink = new MessageSendBaselinkBaselink
            {
                action = "version",
                id = id
            }
        };

        SendMessage(messageSendBaselinkVersion);
    }

    private void SendMessageSendBaselinkGetNetworkSettings(int id)
    {
        MessageSendBaselink messageSendBaselinkGetNetworkSettings = new MessageSendBaselink
        {
            baselink = new MessageSendBaselinkBaselink
            {
                action = "getnetworksettings",
                id = id
            }
        };

        SendMessage(messageSendBaselinkGetNetworkSettings);
    }

    private void SendMessageSendGlobalFlag(int flag)
    {
        MessageSendGlobalFlag messageSendGlobalFlag = new MessageSendGlobalFlag
        {
            globalflag = new MessageSendGlobalFlagGlobalFlag
            {
                flag = flag
            }
        };

        SendMessage(messageSendGlobalFlag);
    }

    private void SendMessageSendActiveListAdd(int[] list)
    {
        MessageSendActiveList messageSendActiveListAdd = new MessageSendActiveList
        {
            activelist = new MessageSendActiveListActiveList
            {
                action = "add",
                list = list
            }
        };

        SendMessage(messageSendActiveListAdd);
    }

    private void SendMessageSendActiveListRemove(int[] list)
    {
        MessageSendActiveList messageSendActiveListRemove = new MessageSendActiveList
        {
            activelist = new MessageSendActiveListActiveList
            {
                action = "remove",
                list = list
            }
        };

        SendMessage(messageSendActiveListRemove);
    }

    private void SendMessageSendSubscribe(string[] subscribe)
    {
        MessageSendSubscribe messageSendSubscribe = new MessageSendSubscribe
        {
            subscribe = subscribe
        };

        SendMessage(messageSendSubscribe);
    }

    private void SendMessageSendRacelinkSetFlag(int id, int flag)
    {
        MessageSendRacelink messageSendRacelink = new MessageSendRacelink
        {
            racelink = new MessageSendRacelinkRacelink
            {
                action = "setflag",
                id = id,
                flag = flag
            }
        };

        SendMessage(messageSendRacelink);
    }

    private void SendMessageSendRequest(string request)
    {
        MessageSendRequest messageSendRequest = new MessageSendRequest
        {
            request = request
        };

        SendMessage(messageSendRequest);
    }

    /// <summary>
    /// Drops the message when there is no socket or it is not open; null properties are left out of
    /// the JSON, and exceptions from serializing or starting the send are swallowed.
    /// </summary>
    private void SendMessage<T>(T message)
    {
        if (_clientWebSocket == null)
        {
            return;
        }

        if (_clientWebSocket.State != WebSocketState.Open)
        {
            return;
        }

        try
        {
            string jsonResult = JsonConvert.SerializeObject(message, jsonSerializerSettings);

            var clientMessage = Encoding.UTF8.GetBytes(jsonResult);

            var sendBuffer = new ArraySegment<byte>(clientMessage);

            // Sent as one complete text frame; the call is not waited on, so the caller returns
            // before the send finishes.
            _clientWebSocket.SendAsync(sendBuffer, WebSocketMessageType.Text, true, _cancellationTokenSource.Token);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Disposes the socket before cancelling the token; exceptions from either are ignored. With
    /// both fields already null, calling it again does nothing.
    /// </summary>
    private void CloseWebSocketConnection()
    {
        try
        {
            if (_clientWebSocket is not null)
            {
                _clientWebSocket.Dispose();
            }
        }
        catch
        {
        }

        _clientWebSocket = null;

        try
        {
            if (_cancellationTokenSource is not null)
            {
                _cancellationTokenSource.Cancel();
            }
        }
        catch
        {
        }

        _cancellationTokenSource = null;
    }

    //-----------------------------------------------------------------------
    // INotifyPropertyChanged methods
    //-----------------------------------------------------------------------

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Raised synchronously on the caller's thread, which for status and list values is usually the
    /// receive thread, unlike the four events above.
    /// </summary>
    public void NotifyPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    //-----------------------------------------------------------------------
    // Member Variables
    //-----------------------------------------------------------------------

    private const int PORT_NUMBER = 23456;
    /// <summary>
    /// Size of one receive read; longer messages are built from several reads.
    /// </summary>
    private const int DATA_BYTE_BUFFER_SIZE = 32768;
    /// <summary>
    /// Milliseconds Start waits between connection attempts unless the retry event is set.
    /// </summary>
    private const int RETRY_CONNECTION_TIMEOUT = 5000;
    /// <summary>
    /// Milliseconds GetUTCTime waits for a timestamp reply.
    /// </summary>
    private const int GET_UTC_TIME_TIMEOUT = 3000;

    /// <summary>
    /// Cleared on each connection and reset, and set after the first timestamp reply while
    /// IsUsingAdjustedTime is on.
    /// </summary>
    protected bool _isUTCAdjustmentCompleted;
    /// <summary>
    /// Microseconds added to decoder times to get UTC, and handed to GPS decoders by
    /// PingGPSDecoders.
    /// </summary>
    protected long _decoderMicrosecondsUTCAdjustment;

    /// <summary>
    /// Keeps Start's loop running; cleared only by Shutdown.
    /// </summary>
    private bool _isActive;

    private string? _ipAddress;
    private string? _username;
    private string? _password;
    private bool _isFlagCallsAllowed;
    private bool _isUsingAdjustedTime;
    private bool _isAutomaticRaceLinkActivation;
    private ServerStatus _serverStatus;
    private bool _isAuthenticated;
    private int? _bandwidthMode;
    private string? _timeZoneID;

    /// <summary>
    /// Last server time received; null before any timestamp reply.
    /// </summary>
    private long? _lastTime;

    private ClientWebSocket? _clientWebSocket;
    private CancellationTokenSource? _cancellationTokenSource;

    private IDecoderManager? _decoderManager;

    /// <summary>
    /// Bytes of the message being assembled from WebSocket fragments.
    /// </summary>
    private List<byte> _message = [];

    /// <summary>
    /// Omitting nulls keeps unused fields of the shared message classes out of the JSON, such as
    /// name in a select request.
    /// </summary>
    private JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings()
    {
        NullValueHandling = NullValueHandling.Ignore
    };

    /// <summary>
    /// Replaced by Start on each attempt; setters and Shutdown set it to end the retry wait early.
    /// </summary>
    private AutoResetEvent _retryConnectionEvent = new AutoResetEvent(false);
    /// <summary>
    /// Replaced by each GetUTCTime call and set by the Timestamp handler.
    /// </summary>
    private AutoResetEvent _getUTCTimeEvent = new AutoResetEvent(false);

    private List<IMYLAPSX2ServerDevice> _mylapsX2ServerDevices;
    private List<IMYLAPSX2RaceLink> _mylapsX2ActiveRaceLinks;
    private List<IMYLAPSX2RaceLink> _mylapsX2AnnounceRaceLinks;

    /// <summary>
    /// Keyed by beacon ID; concurrent because other threads may read while the receive thread
    /// writes.
    /// </summary>
    private ConcurrentDictionary<long, int> _gpsRSSIDictionary = new();
    private ConcurrentDictionary<long, int?> _gpsBatteryDictionary = new();
}
