/*
 * Wraps a SignalR hub connection so that callers can send typed request contracts and get typed
 * answers, and requests from the other side, back as events. Connect builds a fresh HubConnection,
 * routes every incoming packet to ProcessIncomingPacket, and blocks until the hub starts. Every
 * Send* method goes through the private Send, which packs the contract with PacketHelper and
 * blocks on one hub method. Incoming packets are matched on their PacketType name and raised on
 * the event of that name, and login answers also set the logged-in flag. Start parks its thread
 * until Shutdown, which disconnects silently and releases it.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.DeviceCenter.Service.Module;
using TorteRex.DeviceCenter.Service.Module.Helpers;
using M = TorteRex.DeviceCenter.Objects.Methods;

namespace TorteRex.DeviceCenter.Service.Client
{
    /// <summary>
    /// The client of the Service module's InternalHub, used by child workstations and RaceVision.
    /// Connect, Login and every Send* method block until the packet is sent; answers and the
    /// parent's Child* requests arrive as events with ClientResponseEventArgs and
    /// ClientRequestEventArgs.
    /// </summary>
    public class ClientWorker : IClientWorker
    {
        #region Constants
        /// <summary>
        /// Every outgoing contract goes to this single hub method, whatever its type.
        /// </summary>
        private const string HUB_METHOD = "Request";
        #endregion Constants

        #region Private Fields
        /// <summary>
        /// Set once in the constructor and sent only by LoginForChild; Login takes an application
        /// type argument of its own instead.
        /// </summary>
        private ApplicationType _applicationType;
        /// <summary>
        /// Replaced on each Connect and cleared by Disconnect. Send and Disconnect copy it to a
        /// local first, so the field changing during the call does not change the connection they
        /// work on.
        /// </summary>
        private HubConnection _hubConnection;
        /// <summary>
        /// Blocks the thread that calls Start. It is created unsignaled, reset at each Start and
        /// signaled only by Shutdown.
        /// </summary>
        private ManualResetEvent _shutdownResetEvent;
        /// <summary>
        /// Holds the resolved hub URL, which can differ from the string passed to Connect.
        /// </summary>
        private string _url;
        private int _port;
        private bool _isActive;
        /// <summary>
        /// True only from the start of Connect until its StartAsync attempt ends, whether that
        /// attempt succeeds or fails.
        /// </summary>
        private bool _isConnecting;
        /// <summary>
        /// Set from IsLoginAccepted in login answers; cleared by Logout, LogoutResponse, Disconnect
        /// and the Closed handler.
        /// </summary>
        private bool _isLoggedIn;
        /// <summary>
        /// Read by Send at packing time, so a change takes effect on the next packet sent.
        /// </summary>
        private bool _isCompressed;
        private bool _isEncrypted;
        /// <summary>
        /// Suppresses the Disconnected event in the Closed handler. Disconnect sets it from its
        /// argument before stopping, and Connect clears it once the new connection is in place.
        /// </summary>
        private bool _isDisconnectEventsDisabled;
        #endregion Private Fields

        #region Events
        /// <summary>
        /// Raised on the thread that called Connect, before the new connection is built.
        /// </summary>
        public event EventHandler Connecting;
        public event EventHandler Connected;
        /// <summary>
        /// Raised from the connection's Closed callback unless suppressed, and also by Connect
        /// itself when StartAsync throws.
        /// </summary>
        public event EventHandler Disconnected;
        /// <summary>
        /// The Child* events carry ClientRequestEventArgs of the request type with the same name;
        /// they announce requests from the other side, not answers to anything this client sent.
        /// </summary>
        public event EventHandler ChildForceBumpUpFinishRequest;
        public event EventHandler ChildForceFalseStartNextRaceRequest;
        public event EventHandler ChildForceFlagAddRequest;
        public event EventHandler ChildForceFlagChangeRequest;
        public event EventHandler ChildForceFlagRemoveRequest;
        public event EventHandler ChildForceRaceChangeRequest;
        public event EventHandler ChildForceRaceFalseStartRequest;
        public event EventHandler ChildForceRaceFinishRequest;
        public event EventHandler ChildForceRaceStartRequest;
        public event EventHandler ChildForceStartNextRaceRequest;
        public event EventHandler ChildRemoveTransponderFromLiveRaceEntryRequest;
        public event EventHandler ChildSetBumpUpToRaceEntryRequest;
        public event EventHandler ChildSetTransponderToLiveRaceEntryRequest;
        public event EventHandler ChildStartQueuedStaggeredStartsRequest;
        /// <summary>
        /// The remaining events carry ClientResponseEventArgs of the contract type whose name
        /// matches the event.
        /// </summary>
        public event EventHandler DriverOnlineRegistrationResponse;
        public event EventHandler DriverOnlineRegistrationUpdateResponse;
        public event EventHandler DriverRaceClassTransponderAddResponse;
        public event EventHandler DriverRaceClassTransponderResponse;
        public event EventHandler EventDriverRaceClassTransponderRentalAddResponse;
        public event EventHandler EventDriverRaceClassTransponderRentalsResponse;
        public event EventHandler EventResponse;
        public event EventHandler EventByDriverResponse;
        public event EventHandler EventByDateRangeDriverResponse;
        public event EventHandler FalseStartRaceResponse;
        public event EventHandler FinishRaceResponse;
        public event EventHandler LiveEstimatedPositionResponse;
        public event EventHandler LiveModeResponse;
        public event EventHandler LivePracticeSessionResponse;
        public event EventHandler LivePracticeStateResponse;
        public event EventHandler LivePracticeTimeSyncResponse;
        public event EventHandler LiveRaceEntryResponse;
        public event EventHandler LiveRaceStateResponse;
        public event EventHandler LiveRaceTimeSyncResponse;
        public event EventHandler LiveSettingResponse;
        public event EventHandler LiveStateResponse;
        public event EventHandler LocalDriverResponse;
        /// <summary>
        /// Raised only after the logged-in flag has been updated from the answer, as is
        /// LoginForChildResponse.
        /// </summary>
        public event EventHandler LoginResponse;
        public event EventHandler LoginForChildResponse;
        public event EventHandler OnlineRegistrationSyncChangesResponse;
        public event EventHandler MessageResponse;
        public event EventHandler PingResponse;
        public event EventHandler PracticeLapResponse;
        public event EventHandler PracticeSessionResponse;
        public event EventHandler RaceByRoundDriverResponse;
        public event EventHandler RaceByRoundRaceOrderNumberResponse;
        public event EventHandler RaceClassResponse;
        public event EventHandler RaceEntryByDriverEventResponse;
        public event EventHandler RaceEntryByDriverResponse;
        public event EventHandler RaceEntryByRacePriorResponse;
        public event EventHandler RaceEntryByRaceResponse;
        public event EventHandler RaceLapByRaceResultResponse;
        public event EventHandler ReportPDFResponse;
        public event EventHandler RoundByEventDriverResponse;
        public event EventHandler StartRaceResponse;
        public event EventHandler TransponderRentalResponse;
        public event EventHandler WorkstationIDResponse;
        #endregion Events

        #region Properties
        public bool IsCompressed
        {
            get { return this._isCompressed; }
            set { this._isCompressed = value; }
        }

        /// <summary>
        /// Kept for the contract; packets are not encrypted.
        /// </summary>
        public bool IsEncrypted
        {
            get { return this._isEncrypted; }
            set { this._isEncrypted = value; }
        }

        public bool IsActive => this._isActive;

        /// <summary>
        /// Null before the first Connect. After a failed Connect it still holds the URL that was
        /// attempted.
        /// </summary>
        public string URL => this._url;

        /// <summary>
        /// The service port used when Connect is given a bare address.
        /// </summary>
        public int Port
        {
            get { return this._port; }
            set { this._port = value; }
        }

        /// <summary>
        /// Cleared on both success and failure, so it is never left true after Connect returns.
        /// </summary>
        public bool IsConnecting => this._isConnecting;

        /// <summary>
        /// False when there is no connection object; otherwise it follows the hub connection's own
        /// state, not a flag kept here.
        /// </summary>
        public bool IsConnected => this._hubConnection?.State == HubConnectionState.Connected;

        /// <summary>
        /// A login flag left over from a dropped connection does not count, because the connection
        /// must also be live.
        /// </summary>
        public bool IsLoggedIn => this._isLoggedIn && this.IsConnected;
        #endregion Properties

        #region Constructors
        public ClientWorker(ApplicationType applicationType)
        {
            this._applicationType = applicationType;
            // The port only matters when Connect is given a bare host rather than a URL with a
            // scheme.
            this._port = ServiceModuleWorker.DEFAULT_PORT;
            // Created unsignaled so that Start blocks until Shutdown signals it.
            this._shutdownResetEvent = new ManualResetEvent(false);
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Runs until Shutdown; the connection itself is made by Connect.
        /// </summary>
        public void Start()
        {
            this._isActive = true;
            // Clears a signal left by an earlier Shutdown, so a second Start blocks again instead
            // of returning at once.
            this._shutdownResetEvent.Reset();
            this._shutdownResetEvent.WaitOne();
            // IsActive is true for exactly the time the caller's thread is parked in WaitOne.
            this._isActive = false;
        }

        /// <summary>
        /// Takes the service's IP address (the service's Port is added) or a full hub URL. Raises
        /// Connected when the hub answers, Disconnected when it cannot be reached.
        /// </summary>
        public void Connect(string url)
        {
            // Tears down any earlier connection with events disabled, so a reconnect does not show
            // up as a Disconnected event to listeners.
            this.Disconnect(true);
            this._url = url.Contains("://") ? url : $"http://{url}:{this._port}{ServiceModuleWorker.HUB_PATH}";
            this._isConnecting = true;
            this.Connecting?.Invoke(this, EventArgs.Empty);

            // A new connection object is built for every Connect. Handlers are attached before
            // StartAsync so that no packet or close during start-up is missed.
            HubConnection hubConnection = new HubConnectionBuilder().WithUrl(this._url).Build();
            // Every packet from the server arrives through this one client method and is sorted
            // out by ProcessIncomingPacket.
            hubConnection.On<M.MethodPacket>(ServiceModuleWorker.CLIENT_METHOD, this.ProcessIncomingPacket);
            // Runs whenever this connection closes, including when Disconnect stops it, so the
            // suppression flag decides whether listeners are told.
            hubConnection.Closed += exception =>
            {
                this._isLoggedIn = false;
                if (!this._isDisconnectEventsDisabled)
                {
                    this.Disconnected?.Invoke(this, EventArgs.Empty);
                }
                return Task.CompletedTask;
            };
            // Assigned before starting so that Disconnect can stop a connection that is still
            // starting. Send still drops packets until the state reaches Connected.
            this._hubConnection = hubConnection;
            // Clears the suppression left by the Disconnect(true) at the top, so later drops of
            // this connection raise Disconnected again.
            this._isDisconnectEventsDisabled = false;
            try
            {
                // Blocks the caller until the hub handshake completes or throws.
                hubConnection.StartAsync().GetAwaiter().GetResult();
                this._isConnecting = false;
                this.Connected?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // A failed start is reported through the Disconnected event instead of an
                // exception. The failed connection object stays in the field until the next
                // Disconnect or Connect.
                this._isConnecting = false;
                TorteRex.Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] ClientWorker Connect Error:{ex.Message}{Environment.NewLine}", "ErrorLog.txt");
                this.Disconnected?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sends the request and returns; the outcome arrives later through LoginResponse. The
        /// application type and operating system given here are sent as they are, not taken from
        /// the constructor or this machine.
        /// </summary>
        public void Login(string password, bool isLive, long? liveDriverLIDFilter, string deviceName, ApplicationType applicationType, ClientOperatingSystem clientOperatingSystem)
        {
            this.Send(new M.LoginRequest
            {
                APIVersion = ServiceModuleWorker.API_VERSION,
                Password = password,
                IsLive = isLive,
                LiveDriverLIDFilter = liveDriverLIDFilter,
                DeviceName = deviceName,
                ApplicationType = applicationType,
                ClientOperatingSystem = clientOperatingSystem
            });
        }

        /// <summary>
        /// Unlike Login, this fills the device name, application type and operating system from
        /// this machine and the constructor. The answer arrives through LoginForChildResponse.
        /// </summary>
        public void LoginForChild(string userName, string password, DateTime localDateTime)
        {
            this.Send(new M.LoginForChildRequest
            {
                APIVersion = ServiceModuleWorker.API_VERSION,
                UserName = userName,
                Password = password,
                LocalDateTime = localDateTime,
                DeviceName = Environment.MachineName,
                ApplicationType = this._applicationType,
                ClientOperatingSystem = GetClientOperatingSystem()
            });
        }

        public void Logout()
        {
            this.Send(new M.LogoutRequest());
            // The flag is cleared at once, without waiting for LogoutResponse, and even when Send
            // dropped the packet because there was no connection.
            this._isLoggedIn = false;
        }

        public void Disconnect(bool disableEvents = false)
        {
            // Does nothing when there is no connection, so it is safe to call repeatedly, as
            // Connect and Shutdown both do.
            HubConnection hubConnection = this._hubConnection;
            if (hubConnection == null)
            {
                return;
            }
            // Set before StopAsync so the Closed handler, which StopAsync triggers, sees it. It
            // stays set until the next Connect clears it.
            this._isDisconnectEventsDisabled = disableEvents;
            this._isLoggedIn = false;
            try
            {
                // Stopping and disposing both block. A failure in either is logged, and the field
                // is still cleared below.
                hubConnection.StopAsync().GetAwaiter().GetResult();
                hubConnection.DisposeAsync().AsTask().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                TorteRex.Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] ClientWorker Disconnect Error:{ex.Message}{Environment.NewLine}", "ErrorLog.txt");
            }
            // Clears the field only if it still holds the connection stopped here, so a connection
            // installed meanwhile by another Connect is left alone.
            if (this._hubConnection == hubConnection)
            {
                this._hubConnection = null;
            }
        }

        public void Shutdown()
        {
            // Disconnects without raising Disconnected, then releases the thread blocked in Start.
            this.Disconnect(true);
            this._shutdownResetEvent.Set();
        }

        /// <summary>
        /// A packet sent while not connected is dropped.
        /// </summary>
        private void Send<T>(T contract)
        {
            // The local copy keeps the state check and the send on the same connection object,
            // even if the field changes in between.
            HubConnection hubConnection = this._hubConnection;
            // Drops the packet silently when there is no live connection. The caller gets no
            // error, and no response event will follow.
            if (hubConnection == null || hubConnection.State != HubConnectionState.Connected)
            {
                return;
            }
            try
            {
                // Blocks until SignalR has handed the packet off. Compression follows IsCompressed
                // as it stands at this call.
                hubConnection.SendAsync(HUB_METHOD, PacketHelper.Pack(contract, this._isCompressed)).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                // Send failures are logged with the contract's type name and are not rethrown.
                TorteRex.Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] ClientWorker Send {typeof(T).Name} Error:{ex.Message}{Environment.NewLine}", "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Called by the hub connection for each incoming packet, so every event raised from here
        /// runs on that callback and not on the thread that called Send.
        /// </summary>
        private void ProcessIncomingPacket(M.MethodPacket methodPacket)
        {
            try
            {
                // A null packet, or a PacketType that matches no case, is ignored. The labels are
                // nameof the contract types, so PacketType must be the bare type name, and
                // renaming a contract changes what is matched.
                switch (methodPacket?.PacketType)
                {
                    case nameof(M.LoginResponse):
                        M.LoginResponse loginResponse = PacketHelper.Unpack<M.LoginResponse>(methodPacket);
                        // The flag is set before the event is raised, so handlers that read
                        // IsLoggedIn see the new value.
                        this._isLoggedIn = loginResponse.IsLoginAccepted;
                        this.LoginResponse?.Invoke(this, new ClientResponseEventArgs<M.LoginResponse> { Response = loginResponse });
                        break;
                    case nameof(M.LoginForChildResponse):
                        M.LoginForChildResponse loginForChildResponse = PacketHelper.Unpack<M.LoginForChildResponse>(methodPacket);
                        this._isLoggedIn = loginForChildResponse.IsLoginAccepted;
                        this.LoginForChildResponse?.Invoke(this, new ClientResponseEventArgs<M.LoginForChildResponse> { Response = loginForChildResponse });
                        break;
                    // Logout answers raise no event; they only clear the flag.
                    case nameof(M.LogoutResponse):
                        this._isLoggedIn = false;
                        break;
                    // Child* packets are requests from the other side and are passed on as
                    // ClientRequestEventArgs. Each later case is passed on as
                    // ClientResponseEventArgs.
                    case nameof(M.ChildForceBumpUpFinishRequest):
                        this.OnRequestReceived<M.ChildForceBumpUpFinishRequest>(this.ChildForceBumpUpFinishRequest, methodPacket);
                        break;
                    case nameof(M.ChildForceFalseStartNextRaceRequest):
                        this.OnRequestReceived<M.ChildForceFalseStartNextRaceRequest>(this.ChildForceFalseStartNextRaceRequest, methodPacket);
                        break;
                    case nameof(M.ChildForceFlagAddRequest):
                        this.OnRequestReceived<M.ChildForceFlagAddRequest>(this.ChildForceFlagAddRequest, methodPacket);
                        break;
                    case nameof(M.ChildForceFlagChangeRequest):
                        this.OnRequestReceived<M.ChildForceFlagChangeRequest>(this.ChildForceFlagChangeRequest, methodPacket);
                        break;
                    case nameof(M.ChildForceFlagRemoveRequest):
                        this.OnRequestReceived<M.ChildForceFlagRemoveRequest>(this.ChildForceFlagRemoveRequest, methodPacket);
                        break;
                    case nameof(M.ChildForceRaceChangeRequest):
                        this.OnRequestReceived<M.ChildForceRaceChangeRequest>(this.ChildForceRaceChangeRequest, methodPacket);
                        break;
                    case nameof(M.ChildForceRaceFalseStartRequest):
                        this.OnRequestReceived<M.ChildForceRaceFalseStartRequest>(this.ChildForceRaceFalseStartRequest, methodPacket);
                        break;
                    case nameof(M.ChildForceRaceFinishRequest):
                        this.OnRequestReceived<M.ChildForceRaceFinishRequest>(this.ChildForceRaceFinishRequest, methodPacket);
                        break;
                    case nameof(M.ChildForceRaceStartRequest):
                        this.OnRequestReceived<M.ChildForceRaceStartRequest>(this.ChildForceRaceStartRequest, methodPacket);
                        break;
                    case nameof(M.ChildForceStartNextRaceRequest):
                        this.OnRequestReceived<M.ChildForceStartNextRaceRequest>(this.ChildForceStartNextRaceRequest, methodPacket);
                        break;
                    case nameof(M.ChildRemoveTransponderFromLiveRaceEntryRequest):
                        this.OnRequestReceived<M.ChildRemoveTransponderFromLiveRaceEntryRequest>(this.ChildRemoveTransponderFromLiveRaceEntryRequest, methodPacket);
                        break;
                    case nameof(M.ChildSetBumpUpToRaceEntryRequest):
                        this.OnRequestReceived<M.ChildSetBumpUpToRaceEntryRequest>(this.ChildSetBumpUpToRaceEntryRequest, methodPacket);
                        break;
                    case nameof(M.ChildSetTransponderToLiveRaceEntryRequest):
                        this.OnRequestReceived<M.ChildSetTransponderToLiveRaceEntryRequest>(this.ChildSetTransponderToLiveRaceEntryRequest, methodPacket);
                        break;
                    case nameof(M.ChildStartQueuedStaggeredStartsRequest):
                        this.OnRequestReceived<M.ChildStartQueuedStaggeredStartsRequest>(this.ChildStartQueuedStaggeredStartsRequest, methodPacket);
                        break;
                    // From here on, each case unpacks the contract with the same name and raises
                    // the event with that name. Adding a contract means adding a case here as well
                    // as its event.
                    case nameof(M.DriverOnlineRegistrationResponse):
                        this.OnResponseReceived<M.DriverOnlineRegistrationResponse>(this.DriverOnlineRegistrationResponse, methodPacket);
                        break;
                    case nameof(M.DriverOnlineRegistrationUpdateResponse):
                        this.OnResponseReceived<M.DriverOnlineRegistrationUpdateResponse>(this.DriverOnlineRegistrationUpdateResponse, methodPacket);
                        break;
                    case nameof(M.DriverRaceClassTransponderAddResponse):
                        this.OnResponseReceived<M.DriverRaceClassTransponderAddResponse>(this.DriverRaceClassTransponderAddResponse, methodPacket);
                        break;
                    case nameof(M.DriverRaceClassTransponderResponse):
                        this.OnResponseReceived<M.DriverRaceClassTransponderResponse>(this.DriverRaceClassTransponderResponse, methodPacket);
                        break;
                    case nameof(M.EventDriverRaceClassTransponderRentalAddResponse):
                        this.OnResponseReceived<M.EventDriverRaceClassTransponderRentalAddResponse>(this.EventDriverRaceClassTransponderRentalAddResponse, methodPacket);
                        break;
                    case nameof(M.EventDriverRaceClassTransponderRentalsResponse):
                        this.OnResponseReceived<M.EventDriverRaceClassTransponderRentalsResponse>(this.EventDriverRaceClassTransponderRentalsResponse, methodPacket);
                        break;
                    case nameof(M.EventResponse):
                        this.OnResponseReceived<M.EventResponse>(this.EventResponse, methodPacket);
                        break;
                    case nameof(M.EventByDriverResponse):
                        this.OnResponseReceived<M.EventByDriverResponse>(this.EventByDriverResponse, methodPacket);
                        break;
                    case nameof(M.EventByDateRangeDriverResponse):
                        this.OnResponseReceived<M.EventByDateRangeDriverResponse>(this.EventByDateRangeDriverResponse, methodPacket);
                        break;
                    case nameof(M.FalseStartRaceResponse):
                        this.OnResponseReceived<M.FalseStartRaceResponse>(this.FalseStartRaceResponse, methodPacket);
                        break;
                    case nameof(M.FinishRaceResponse):
                        this.OnResponseReceived<M.FinishRaceResponse>(this.FinishRaceResponse, methodPacket);
                        break;
                    case nameof(M.LiveEstimatedPositionResponse):
                        this.OnResponseReceived<M.LiveEstimatedPositionResponse>(this.LiveEstimatedPositionResponse, methodPacket);
                        break;
                    case nameof(M.LiveModeResponse):
                        this.OnResponseReceived<M.LiveModeResponse>(this.LiveModeResponse, methodPacket);
                        break;
                    case nameof(M.LivePracticeSessionResponse):
                        this.OnResponseReceived<M.LivePracticeSessionResponse>(this.LivePracticeSessionResponse, methodPacket);
                        break;
                    case nameof(M.LivePracticeStateResponse):
                        this.OnResponseReceived<M.LivePracticeStateResponse>(this.LivePracticeStateResponse, methodPacket);
                        break;
                    case nameof(M.LivePracticeTimeSyncResponse):
                        this.OnResponseReceived<M.LivePracticeTimeSyncResponse>(this.LivePracticeTimeSyncResponse, methodPacket);
                        break;
                    case nameof(M.LiveRaceEntryResponse):
                        this.OnResponseReceived<M.LiveRaceEntryResponse>(this.LiveRaceEntryResponse, methodPacket);
                        break;
                    case nameof(M.LiveRaceStateResponse):
                        this.OnResponseReceived<M.LiveRaceStateResponse>(this.LiveRaceStateResponse, methodPacket);
                        break;
                    case nameof(M.LiveRaceTimeSyncResponse):
                        this.OnResponseReceived<M.LiveRaceTimeSyncResponse>(this.LiveRaceTimeSyncResponse, methodPacket);
                        break;
                    case nameof(M.LiveSettingResponse):
                        this.OnResponseReceived<M.LiveSettingResponse>(this.LiveSettingResponse, methodPacket);
                        break;
                    case nameof(M.LiveStateResponse):
                        this.OnResponseReceived<M.LiveStateResponse>(this.LiveStateResponse, methodPacket);
                        break;
                    case nameof(M.LocalDriverResponse):
                        this.OnResponseReceived<M.LocalDriverResponse>(this.LocalDriverResponse, methodPacket);
                        break;
                    case nameof(M.OnlineRegistrationSyncChangesResponse):
                        this.OnResponseReceived<M.OnlineRegistrationSyncChangesResponse>(this.OnlineRegistrationSyncChangesResponse, methodPacket);
                        break;
                    case nameof(M.MessageResponse):
                        this.OnResponseReceived<M.MessageResponse>(this.MessageResponse, methodPacket);
                        break;
                    case nameof(M.PingResponse):
                        this.OnResponseReceived<M.PingResponse>(this.PingResponse, methodPacket);
                        break;
                    case nameof(M.PracticeLapResponse):
                        this.OnResponseReceived<M.PracticeLapResponse>(this.PracticeLapResponse, methodPacket);
                        break;
                    case nameof(M.PracticeSessionResponse):
                        this.OnResponseReceived<M.PracticeSessionResponse>(this.PracticeSessionResponse, methodPacket);
                        break;
                    case nameof(M.RaceByRoundDriverResponse):
                        this.OnResponseReceived<M.RaceByRoundDriverResponse>(this.RaceByRoundDriverResponse, methodPacket);
                        break;
                    case nameof(M.RaceByRoundRaceOrderNumberResponse):
                        this.OnResponseReceived<M.RaceByRoundRaceOrderNumberResponse>(this.RaceByRoundRaceOrderNumberResponse, methodPacket);
                        break;
                    case nameof(M.RaceClassResponse):
                        this.OnResponseReceived<M.RaceClassResponse>(this.RaceClassResponse, methodPacket);
                        break;
                    case nameof(M.RaceEntryByDriverEventResponse):
                        this.OnResponseReceived<M.RaceEntryByDriverEventResponse>(this.RaceEntryByDriverEventResponse, methodPacket);
                        break;
                    case nameof(M.RaceEntryByDriverResponse):
                        this.OnResponseReceived<M.RaceEntryByDriverResponse>(this.RaceEntryByDriverResponse, methodPacket);
                        break;
                    case nameof(M.RaceEntryByRacePriorResponse):
                        this.OnResponseReceived<M.RaceEntryByRacePriorResponse>(this.RaceEntryByRacePriorResponse, methodPacket);
                        break;
                    case nameof(M.RaceEntryByRaceResponse):
                        this.OnResponseReceived<M.RaceEntryByRaceResponse>(this.RaceEntryByRaceResponse, methodPacket);
                        break;
                    case nameof(M.RaceLapByRaceResultResponse):
                        this.OnResponseReceived<M.RaceLapByRaceResultResponse>(this.RaceLapByRaceResultResponse, methodPacket);
                        break;
                    case nameof(M.ReportPDFResponse):
                        this.OnResponseReceived<M.ReportPDFResponse>(this.ReportPDFResponse, methodPacket);
                        break;
                    case nameof(M.RoundByEventDriverResponse):
                        this.OnResponseReceived<M.RoundByEventDriverResponse>(this.RoundByEventDriverResponse, methodPacket);
                        break;
                    case nameof(M.StartRaceResponse):
                        this.OnResponseReceived<M.StartRaceResponse>(this.StartRaceResponse, methodPacket);
                        break;
                    case nameof(M.TransponderRentalResponse):
                        this.OnResponseReceived<M.TransponderRentalResponse>(this.TransponderRentalResponse, methodPacket);
                        break;
                    case nameof(M.WorkstationIDResponse):
                        this.OnResponseReceived<M.WorkstationIDResponse>(this.WorkstationIDResponse, methodPacket);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from unpacking or from event handlers are logged with the full
                // exception and are not passed back into the hub connection.
                TorteRex.Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] ClientWorker ProcessIncomingPacket Error:{ex}{Environment.NewLine}", "ErrorLog.txt");
            }
        }

        private void OnResponseReceived<T>(EventHandler eventHandler, M.MethodPacket methodPacket)
        {
            // The null-conditional call skips its argument when there is no subscriber, so a
            // packet nobody listens for is never unpacked. The delegate is read when the switch
            // runs, so the subscribers at that moment are the ones called.
            eventHandler?.Invoke(this, new ClientResponseEventArgs<T> { Response = PacketHelper.Unpack<T>(methodPacket) });
        }

        private void OnRequestReceived<T>(EventHandler eventHandler, M.MethodPacket methodPacket)
        {
            // Same as OnResponseReceived, except the payload is placed under Request in
            // ClientRequestEventArgs.
            eventHandler?.Invoke(this, new ClientRequestEventArgs<T> { Request = PacketHelper.Unpack<T>(methodPacket) });
        }

        private static ClientOperatingSystem GetClientOperatingSystem()
        {
            // Checks Windows, then OSX, then Linux; any other platform reports Unknown.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return ClientOperatingSystem.Windows;
            }
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return ClientOperatingSystem.OSX;
            }
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return ClientOperatingSystem.Linux;
            }
            return ClientOperatingSystem.Unknown;
        }
        #endregion Methods

        #region Send Methods
        /// <summary>
        /// Each Send* method below is a typed wrapper over Send and follows its rules: it blocks
        /// until the packet is sent, drops the packet when not connected, and reports failures only
        /// to the log.
        /// </summary>
        public void SendDriverOnlineRegistrationRequest(M.DriverOnlineRegistrationRequest driverOnlineRegistrationRequest)
        {
            this.Send(driverOnlineRegistrationRequest);
        }

        public void SendDriverOnlineRegistrationUpdateRequest(M.DriverOnlineRegistrationUpdateRequest driverOnlineRegistrationUpdateRequest)
        {
            this.Send(driverOnlineRegistrationUpdateRequest);
        }

        public void SendDriverRaceClassTransponderAddRequest(M.DriverRaceClassTransponderAddRequest driverRaceClassTransponderAddRequest)
        {
            this.Send(driverRaceClassTransponderAddRequest);
        }

        public void SendDriverRaceClassTranspondersByEventRequest(M.DriverRaceClassTranspondersByEventRequest driverRaceClassTranspondersByEventRequest)
        {
            this.Send(driverRaceClassTranspondersByEventRequest);
        }

        public void SendDriverRaceClassTransponderRequest(M.DriverRaceClassTransponderRequest driverRaceClassTransponderRequest)
        {
            this.Send(driverRaceClassTransponderRequest);
        }

        public void SendEventRequest(M.EventRequest eventRequest)
        {
            this.Send(eventRequest);
        }

        public void SendEventByDriverRequest(M.EventByDriverRequest eventByDriverRequest)
        {
            this.Send(eventByDriverRequest);
        }

        public void SendEventByDateRangeDriverRequest(M.EventByDateRangeDriverRequest eventByDateRangeDriverRequest)
        {
            this.Send(eventByDateRangeDriverRequest);
        }

        public void SendEventDriverRaceClassTransponderRentalAddRequest(M.EventDriverRaceClassTransponderRentalAddRequest eventDriverRaceClassTransponderRentalAddRequest)
        {
            this.Send(eventDriverRaceClassTransponderRentalAddRequest);
        }

        public void SendEventDriverRaceClassTransponderRentalsRequest(M.EventDriverRaceClassTransponderRentalsRequest eventDriverRaceClassTransponderRentalsRequest)
        {
            this.Send(eventDriverRaceClassTransponderRentalsRequest);
        }

        public void SendFalseStartRaceRequest(M.FalseStartRaceRequest falseStartRaceRequest)
        {
            this.Send(falseStartRaceRequest);
        }

        /// <summary>
        /// The report PDF requests have no answer event of their own here; the only report event is
        /// ReportPDFResponse.
        /// </summary>
        public void SendFinalResultsReportPDFRequest(M.FinalResultsReportPDFRequest finalResultsReportPDFRequest)
        {
            this.Send(finalResultsReportPDFRequest);
        }

        public void SendFinishRaceRequest(M.FinishRaceRequest finishRaceRequest)
        {
            this.Send(finishRaceRequest);
        }

        public void SendLeaderboardReportPDFRequest(M.LeaderboardReportPDFRequest leaderboardReportPDFRequest)
        {
            this.Send(leaderboardReportPDFRequest);
        }

        public void SendLineupReportPDFRequest(M.LineupReportPDFRequest lineupReportPDFRequest)
        {
            this.Send(lineupReportPDFRequest);
        }

        public void SendLiveEstimatedPositionRequest(M.LiveEstimatedPositionRequest liveEstimatedPositionRequest)
        {
            this.Send(liveEstimatedPositionRequest);
        }

        public void SendLiveModeRequest(M.LiveModeRequest liveModeRequest)
        {
            this.Send(liveModeRequest);
        }

        public void SendLivePracticeSessionRequest(M.LivePracticeSessionRequest livePracticeSessionRequest)
        {
            this.Send(livePracticeSessionRequest);
        }

        public void SendLivePracticeStateRequest(M.LivePracticeStateRequest livePracticeStateRequest)
        {
            this.Send(livePracticeStateRequest);
        }

        public void SendLivePracticeTimeSyncRequest(M.LivePracticeTimeSyncRequest livePracticeTimeSyncRequest)
        {
            this.Send(livePracticeTimeSyncRequest);
        }

        public void SendLiveRaceEntryRequest(M.LiveRaceEntryRequest liveRaceEntryRequest)
        {
            this.Send(liveRaceEntryRequest);
        }

        public void SendLiveRaceStateRequest(M.LiveRaceStateRequest liveRaceStateRequest)
        {
            this.Send(liveRaceStateRequest);
        }

        public void SendLiveRaceTimeSyncRequest(M.LiveRaceTimeSyncRequest liveRaceTimeSyncRequest)
        {
            this.Send(liveRaceTimeSyncRequest);
        }

        public void SendLiveSettingRequest(M.LiveSettingRequest settingRequest)
        {
            this.Send(settingRequest);
        }

        public void SendLiveStateRequest(M.LiveStateRequest liveStateRequest)
        {
            this.Send(liveStateRequest);
        }

        public void SendLocalDriverByAmericanMotorcyclistAssociationNumberRequest(M.LocalDriverByAmericanMotorcyclistAssociationNumberRequest localDriverByAmericanMotorcyclistAssociationNumberRequest)
        {
            this.Send(localDriverByAmericanMotorcyclistAssociationNumberRequest);
        }

        public void SendLocalDriverByEventRaceClassNameRequest(M.LocalDriverByEventRaceClassNameRequest localDriverByEventRaceClassNameRequest)
        {
            this.Send(localDriverByEventRaceClassNameRequest);
        }

        public void SendLocalDriverByEventRaceClassPermanentCarNumberRequest(M.LocalDriverByEventRaceClassPermanentCarNumberRequest localDriverByEventRaceClassPermanentCarNumberRequest)
        {
            this.Send(localDriverByEventRaceClassPermanentCarNumberRequest);
        }

        public void SendLocalDriverByNameRequest(M.LocalDriverByNameRequest localDriverByNameRequest)
        {
            this.Send(localDriverByNameRequest);
        }

        public void SendLocalDriverByTransponderRequest(M.LocalDriverByTransponderRequest localDriverByTransponderRequest)
        {
            this.Send(localDriverByTransponderRequest);
        }

        /// <summary>
        /// No event in this class carries a name matching this request.
        /// </summary>
        public void SendManualPassingRequest(M.ManualPassingRequest manualPassingRequest)
        {
            this.Send(manualPassingRequest);
        }

        public void SendOnlineRegistrationSyncChangesRequest(M.OnlineRegistrationSyncChangesRequest onlineRegistrationSyncChangesRequest)
        {
            this.Send(onlineRegistrationSyncChangesRequest);
        }

        /// <summary>
        /// Its answer, if one comes, arrives through PingResponse, which ProcessIncomingPacket
        /// raises like any other response.
        /// </summary>
        public void SendPingRequest(M.PingRequest pingRequest)
        {
            this.Send(pingRequest);
        }

        public void SendPracticeLapRequest(M.PracticeLapRequest practiceLapRequest)
        {
            this.Send(practiceLapRequest);
        }

        public void SendPracticeSessionReportPDFRequest(M.PracticeSessionReportPDFRequest practiceSessionReportPDFRequest)
        {
            this.Send(practiceSessionReportPDFRequest);
        }

        public void SendPracticeSessionRequest(M.PracticeSessionRequest practiceSessionRequest)
        {
            this.Send(practiceSessionRequest);
        }

        public void SendRaceByRoundDriverRequest(M.RaceByRoundDriverRequest raceByRoundDriverRequest)
        {
            this.Send(raceByRoundDriverRequest);
        }

        public void SendRaceByRoundRaceOrderNumberRequest(M.RaceByRoundRaceOrderNumberRequest raceByRoundRaceOrderNumberRequest)
        {
            this.Send(raceByRoundRaceOrderNumberRequest);
        }

        public void SendRaceClassesByEventRequest(M.RaceClassesByEventRequest raceClassesByEventRequest)
        {
            this.Send(raceClassesByEventRequest);
        }

        public void SendRaceLapByRaceResultRequest(M.RaceLapByRaceResultRequest raceLapByRaceResultRequest)
        {
            this.Send(raceLapByRaceResultRequest);
        }

        public void SendRaceEntryByDriverRequest(M.RaceEntryByDriverRequest raceEntryByDriverRequest)
        {
            this.Send(raceEntryByDriverRequest);
        }

        public void SendRaceEntryByDriverEventRequest(M.RaceEntryByDriverEventRequest raceEntryByDriverEventRequest)
        {
            this.Send(raceEntryByDriverEventRequest);
        }

        public void SendRaceEntryByRacePriorRequest(M.RaceEntryByRacePriorRequest raceEntryByRacePriorRequest)
        {
            this.Send(raceEntryByRacePriorRequest);
        }

        public void SendRaceEntryByRaceRequest(M.RaceEntryByRaceRequest raceEntryByRaceRequest)
        {
            this.Send(raceEntryByRaceRequest);
        }

        public void SendRaceResultReportPDFRequest(M.RaceResultReportPDFRequest raceResultReportPDFRequest)
        {
            this.Send(raceResultReportPDFRequest);
        }

        public void SendRoundByEventDriverRequest(M.RoundByEventDriverRequest roundByEventDriverRequest)
        {
            this.Send(roundByEventDriverRequest);
        }

        public void SendStartRaceRequest(M.StartRaceRequest startRaceRequest)
        {
            this.Send(startRaceRequest);
        }

        public void SendTransponderRentalRequest(M.TransponderRentalRequest transponderRentalRequest)
        {
            this.Send(transponderRentalRequest);
        }

        /// <summary>
        /// Its answer arrives through WorkstationIDResponse. It is dropped like every other packet
        /// if sent before Connect succeeds.
        /// </summary>
        public void SendWorkstationIDRequest(M.WorkstationIDRequest workstationIDRequest)
        {
            this.Send(workstationIDRequest);
        }
        #endregion Send Methods
    }
}
