/*
 * Runs a SignalR server inside an ASP.NET Core host and keeps a locked list of device connections,
 * each with its own login state: accepted, guest, child and live. The hub side enters through
 * AddServiceDeviceConnection, RemoveServiceDeviceConnection and ProcessIncomingPacket. Packets are
 * unpacked with PacketHelper, and logins are checked against the version, the password or parent
 * credentials, and a limit for each kind of login; other packets from accepted connections become
 * events for the host. Outgoing contracts go to one connection, to every accepted live connection
 * or to every accepted child connection, all through the IHubContext captured in Start. Start owns
 * the host's whole lifetime and ends only after Shutdown cancels its token; until Start has run,
 * sends do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.DeviceCenter.Service.Module.Helpers;
using TorteRex.DeviceCenter.Service.Module.Hubs;
using M = TorteRex.DeviceCenter.Objects.Methods;

namespace TorteRex.DeviceCenter.Service.Module
{
    /// <summary>
    /// Hosts InternalHub on http://0.0.0.0:{Port}{HUB_PATH}. Logins, child logins, pings, logouts
    /// and live-mode changes are answered here; every other request is raised as its *Request event
    /// with ServerRequestEventArgs, and the host answers through the matching Send*Response method.
    /// Start blocks until Shutdown.
    /// </summary>
    public class ServiceModuleWorker : IServiceModule, INotifyPropertyChanged
    {
        #region Constants
        /// <summary>
        /// Used as the source name on every logging and error call this class makes to the manager.
        /// </summary>
        private const string MODULE_NAME = "Service";
        /// <summary>
        /// The constructor copies this into _port, so a new worker listens here until the Port
        /// property is changed.
        /// </summary>
        public const int DEFAULT_PORT = 54344;
        /// <summary>
        /// Passed to MapHub, so a client connects to the machine's address, the configured port and
        /// this path, for example port 54344 followed by /InternalHub.
        /// </summary>
        public const string HUB_PATH = "/InternalHub";
        /// <summary>
        /// Name of the client-side handler that SendAsync invokes; every outgoing packet arrives
        /// under this one name, whatever its contract, and the receiver tells packets apart by
        /// MethodPacket.PacketType.
        /// </summary>
        public const string CLIENT_METHOD = "Response";
        /// <summary>
        /// Both login paths compare it for exact equality, so a client on any other version, higher
        /// or lower, is refused before its password or credentials are looked at.
        /// </summary>
        public const int API_VERSION = 1;
        #endregion Constants

        #region Private Fields
        /// <summary>
        /// Guards only _deviceConnections. Every read or write of the list, including counts and
        /// snapshots, takes it; manager callbacks, notifications and sends run after it is
        /// released.
        /// </summary>
        private readonly object _connectionsLock = new object();
        private IDeviceCenterManager _iDeviceCenterManager;
        /// <summary>
        /// Holds every registered hub connection, whether logged in or not. Entries are matched by
        /// ConnectionId, and the list is cleared when the host stops.
        /// </summary>
        private ObservableCollection<ServiceDeviceConnection> _deviceConnections;
        /// <summary>
        /// Decides in Start whether the CORS services and middleware are added at all.
        /// </summary>
        private bool _isWebAddOnAvailable;
        /// <summary>
        /// Only the port of a browser's Origin is compared with this value; the host part of the
        /// origin is not checked.
        /// </summary>
        private long _webModulePort;
        private int _port;
        private bool _isActive;
        private int _allowedConnections;
        private string _errorMessage;
        /// <summary>
        /// Read each time an outgoing packet is packed, so a change takes effect from the next send
        /// on.
        /// </summary>
        private bool _isCompressed;
        private bool _isEncrypted;
        /// <summary>
        /// Read at each login together with the two limits below, and compared with the current
        /// counts of accepted connections of the same kind.
        /// </summary>
        private long _allowedGuestConnections;
        private long _allowedValidatedConnections;
        private long _allowedChildConnections;
        private string _password;
        private string _parentUserName;
        private string _parentPassword;
        private SoftwareEdition _softwareEdition;
        /// <summary>
        /// Sent back, together with _workstationID, in every accepted LoginResponse.
        /// </summary>
        private long _accountID;
        private long _workstationID;
        /// <summary>
        /// A new host is built on each Start and disposed at the end of that run.
        /// </summary>
        private WebApplication _webApplication;
        /// <summary>
        /// Null until the first Start reaches GetRequiredService; SendToConnections returns without
        /// sending while it is null.
        /// </summary>
        private IHubContext<InternalHub> _hubContext;
        /// <summary>
        /// A new source is created per Start; Shutdown cancels it, which ends the infinite wait in
        /// Start.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        #endregion Private Fields

        #region Events
        /// <summary>
        /// The Child*Response events fire when a child connection answers a request sent by the
        /// matching SendChild*Request. Each carries a ServerResponseEventArgs&lt;T&gt;, where T is
        /// the response contract, passed as plain EventArgs, so a handler must cast it with the
        /// same contract type to read Response and DeviceConnection.
        /// </summary>
        public event EventHandler ChildForceBumpUpFinishResponse;
        public event EventHandler ChildForceFalseStartNextRaceResponse;
        public event EventHandler ChildForceFlagChangeResponse;
        public event EventHandler ChildForceRaceChangeResponse;
        public event EventHandler ChildForceRaceFalseStartResponse;
        public event EventHandler ChildForceRaceFinishResponse;
        public event EventHandler ChildForceRaceStartResponse;
        public event EventHandler ChildForceStartNextRaceResponse;
        public event EventHandler ChildRemoveTransponderFromLiveRaceEntryResponse;
        public event EventHandler ChildSetBumpUpToRaceEntryResponse;
        public event EventHandler ChildSetTransponderToLiveRaceEntryResponse;
        public event EventHandler ChildStartQueuedStaggeredStartsResponse;
        /// <summary>
        /// The remaining events carry a ServerRequestEventArgs&lt;T&gt;, where T is the request
        /// contract of the same name, passed as plain EventArgs. When an event has no subscriber,
        /// the packet is dropped without being deserialized, and nothing is sent back to the
        /// client.
        /// </summary>
        public event EventHandler DriverOnlineRegistrationRequest;
        public event EventHandler DriverOnlineRegistrationUpdateRequest;
        public event EventHandler DriverRaceClassTransponderAddRequest;
        public event EventHandler DriverRaceClassTranspondersByEventRequest;
        public event EventHandler DriverRaceClassTransponderRequest;
        public event EventHandler EventRequest;
        public event EventHandler EventByDriverRequest;
        public event EventHandler EventByDateRangeDriverRequest;
        public event EventHandler EventDriverRaceClassTransponderRentalAddRequest;
        public event EventHandler EventDriverRaceClassTransponderRentalsRequest;
        public event EventHandler FalseStartRaceRequest;
        public event EventHandler FinalResultsReportPDFRequest;
        public event EventHandler FinishRaceRequest;
        public event EventHandler LeaderboardReportPDFRequest;
        public event EventHandler LineupReportPDFRequest;
        public event EventHandler LiveEstimatedPositionRequest;
        public event EventHandler LiveGPSDriverRequest;
        public event EventHandler LiveGPSMapRequest;
        public event EventHandler LivePracticeSessionRequest;
        public event EventHandler LivePracticeStateRequest;
        public event EventHandler LivePracticeTimeSyncRequest;
        public event EventHandler LiveRaceEntryRequest;
        public event EventHandler LiveRaceStateRequest;
        public event EventHandler LiveRaceTimeSyncRequest;
        public event EventHandler LiveSettingRequest;
        public event EventHandler LiveStateRequest;
        public event EventHandler LocalDriverByAmericanMotorcyclistAssociationNumberRequest;
        public event EventHandler LocalDriverByEventRaceClassNameRequest;
        public event EventHandler LocalDriverByEventRaceClassPermanentCarNumberRequest;
        public event EventHandler LocalDriverByNameRequest;
        public event EventHandler LocalDriverByTransponderRequest;
        public event EventHandler ManualPassingRequest;
        public event EventHandler OnlineRegistrationSyncChangesRequest;
        public event EventHandler PracticeLapRequest;
        public event EventHandler PracticeSessionReportPDFRequest;
        public event EventHandler PracticeSessionRequest;
        public event EventHandler RaceByRoundDriverRequest;
        public event EventHandler RaceByRoundRaceOrderNumberRequest;
        public event EventHandler RaceClassesByEventRequest;
        public event EventHandler RaceEntryByDriverEventRequest;
        public event EventHandler RaceEntryByDriverRequest;
        public event EventHandler RaceEntryByRacePriorRequest;
        public event EventHandler RaceEntryByRaceRequest;
        public event EventHandler RaceLapByRaceResultRequest;
        public event EventHandler RaceResultReportPDFRequest;
        public event EventHandler RoundByEventDriverRequest;
        public event EventHandler StartRaceRequest;
        public event EventHandler TransponderRentalRequest;
        public event EventHandler WorkstationIDRequest;
        #endregion Events

        #region Properties
        public ModuleType ModuleType => ModuleType.Service;

        public string Name => MODULE_NAME;

        /// <summary>
        /// Like the other modules, the setter asks the manager to start or shut down the module;
        /// _isActive itself changes only inside Start.
        /// </summary>
        public bool IsActive
        {
            get { return this._isActive; }
            set
            {
                // Setting the current value does nothing; for example, IsActive = true on a
                // running module calls no manager method.
                if (this._isActive != value)
                {
                    // Branches on the current state, which is the opposite of value here, so true
                    // means a stop was requested. The getter keeps returning the old value until
                    // Start itself sets or clears _isActive.
                    if (this._isActive)
                    {
                        this._iDeviceCenterManager.ShutdownModule(this.ModuleType);
                    }
                    else
                    {
                        this._iDeviceCenterManager.StartModule(this.ModuleType);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike most setters in this class, this one raises PropertyChanged only when the value
        /// actually changes.
        /// </summary>
        public int AllowedConnections
        {
            get { return this._allowedConnections; }
            set
            {
                if (this._allowedConnections != value)
                {
                    this._allowedConnections = value;
                    NotifyPropertyChanged("AllowedConnections");
                }
            }
        }

        public ObservableCollection<IDeviceConnection> DeviceConnections
        {
            get
            {
                // The copy is made under the lock so that hub threads adding or removing
                // connections cannot change the list during enumeration. The returned collection
                // is new, so adding to it or removing from it leaves the registry untouched, but
                // its items are the same connection objects the worker uses.
                lock (this._connectionsLock)
                {
                    return new ObservableCollection<IDeviceConnection>(this._deviceConnections.Cast<IDeviceConnection>());
                }
            }
        }

        /// <summary>
        /// Set only when the hosted run ends in an exception. Start resets it to null, without a
        /// notification, at the beginning of each run.
        /// </summary>
        public string ErrorMessage => this._errorMessage;

        /// <summary>
        /// The port the hub listens on; read at Start.
        /// </summary>
        public int Port
        {
            get { return this._port; }
            set
            {
                if (this._port != value)
                {
                    this._port = value;
                    NotifyPropertyChanged("Port");
                }
            }
        }

        /// <summary>
        /// Only outgoing packets depend on this flag; incoming ones are read whatever the sender
        /// chose. The setter raises PropertyChanged even when the value has not changed.
        /// </summary>
        public bool IsCompressed
        {
            get { return this._isCompressed; }
            set { this._isCompressed = value; NotifyPropertyChanged("IsCompressed"); }
        }

        /// <summary>
        /// Kept for the contract; packets are not encrypted.
        /// </summary>
        public bool IsEncrypted
        {
            get { return this._isEncrypted; }
            set { this._isEncrypted = value; NotifyPropertyChanged("IsEncrypted"); }
        }

        /// <summary>
        /// A new guest login is refused when GuestConnections already equals or exceeds this value,
        /// so 0 refuses every guest. Lowering the value does not end guests who are already
        /// accepted.
        /// </summary>
        public long AllowedGuestConnections
        {
            get { return this._allowedGuestConnections; }
            set { this._allowedGuestConnections = value; NotifyPropertyChanged("AllowedGuestConnections"); }
        }

        /// <summary>
        /// Applies the same rule to logins that give the correct password; child connections are
        /// not counted against it.
        /// </summary>
        public long AllowedValidatedConnections
        {
            get { return this._allowedValidatedConnections; }
            set { this._allowedValidatedConnections = value; NotifyPropertyChanged("AllowedValidatedConnections"); }
        }

        /// <summary>
        /// Checked only in ProcessLoginForChildRequest, with the same equal-or-exceeds rule as the
        /// other limits.
        /// </summary>
        public long AllowedChildConnections
        {
            get { return this._allowedChildConnections; }
            set { this._allowedChildConnections = value; NotifyPropertyChanged("AllowedChildConnections"); }
        }

        /// <summary>
        /// The validation password: a login giving it is a validated connection, a login giving no
        /// password is a guest, any other password is refused.
        /// </summary>
        public string Password
        {
            get { return this._password; }
            set { this._password = value; NotifyPropertyChanged("Password"); }
        }

        /// <summary>
        /// The account credentials a child workstation must give in LoginForChild.
        /// </summary>
        public string ParentUserName
        {
            get { return this._parentUserName; }
            set { this._parentUserName = value; NotifyPropertyChanged("ParentUserName"); }
        }

        /// <summary>
        /// Compared with the child's password case-sensitively, while ParentUserName is compared
        /// ignoring case.
        /// </summary>
        public string ParentPassword
        {
            get { return this._parentPassword; }
            set { this._parentPassword = value; NotifyPropertyChanged("ParentPassword"); }
        }

        public SoftwareEdition SoftwareEdition
        {
            get { return this._softwareEdition; }
            set { this._softwareEdition = value; NotifyPropertyChanged("SoftwareEdition"); }
        }

        /// <summary>
        /// Returned in accepted LoginResponse packets together with WorkstationID; accepted child
        /// logins do not receive either value.
        /// </summary>
        public long AccountID
        {
            get { return this._accountID; }
            set { this._accountID = value; NotifyPropertyChanged("AccountID"); }
        }

        public long WorkstationID
        {
            get { return this._workstationID; }
            set { this._workstationID = value; NotifyPropertyChanged("WorkstationID"); }
        }

        public int APIVersion => API_VERSION;

        /// <summary>
        /// Counts every registered connection, including those that have not logged in yet and
        /// those that have logged out.
        /// </summary>
        public long IncomingConnections => this.CountConnections(x => true);

        /// <summary>
        /// Example: three registered connections, one accepted guest, one accepted with the
        /// password and one not logged in, give Incoming 3, Guest 1, Validated 1 and Child 0.
        /// </summary>
        public long GuestConnections => this.CountConnections(x => x.IsLoginAccepted && x.IsGuest);

        /// <summary>
        /// A child login sets IsGuest to false, so the !IsChild test is what keeps children out of
        /// this count.
        /// </summary>
        public long ValidatedConnections => this.CountConnections(x => x.IsLoginAccepted && !x.IsGuest && !x.IsChild);

        public long ChildConnections => this.CountConnections(x => x.IsLoginAccepted && x.IsChild);
        #endregion Properties

        #region Constructors
        /// <summary>
        /// With the web add-on on, browsers showing the Web module's pages (served on
        /// webModulePort) may call the hub across origins.
        /// </summary>
        public ServiceModuleWorker(IDeviceCenterManager iDeviceCenterManager, bool isWebAddOnAvailable, long webModulePort)
        {
            // Only stores settings and creates the empty registry; nothing listens until Start
            // runs.
            this._iDeviceCenterManager = iDeviceCenterManager;
            this._isWebAddOnAvailable = isWebAddOnAvailable;
            this._webModulePort = webModulePort;
            this._deviceConnections = new ObservableCollection<ServiceDeviceConnection>();
            this._port = DEFAULT_PORT;
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Because the method is async void, the caller gets control back at the first await and
        /// can never catch an exception from it. Every failure is handled inside, through
        /// ErrorMessage, the manager or ErrorLog.txt.
        /// </summary>
        public async void Start()
        {
            try
            {
                this._errorMessage = null;
                // IsActive turns true before the host is even built; if starting then fails, the
                // later steps clear it again.
                this._isActive = true;
                NotifyPropertyChanged("IsActive");
                // Stored in HubHelper's static property before the host is built, so it is already
                // in place when the first hub call can arrive.
                HubHelper.ServiceModuleWorker = this;

                WebApplicationBuilder builder = WebApplication.CreateBuilder();
                builder.WebHost.UseUrls($"http://0.0.0.0:{this._port}");
                // Keeps the host's startup and shutdown status messages off the console.
                builder.WebHost.SuppressStatusMessages(true);
                builder.Services.AddSignalR();
                if (this._isWebAddOnAvailable)
                {
                    builder.Services.AddCors(options => options.AddDefaultPolicy(policy => policy
                        .SetIsOriginAllowed(origin => Uri.TryCreate(origin, UriKind.Absolute, out Uri uri) && uri.Port == this._webModulePort)
                        .AllowAnyHeader()
                        .AllowAnyMethod()
                        .AllowCredentials()));
                }
                this._webApplication = builder.Build();
                if (this._isWebAddOnAvailable)
                {
                    // Added to the pipeline before the hub is mapped, so hub requests pass through
                    // the CORS policy.
                    this._webApplication.UseCors();
                }
                this._webApplication.MapHub<InternalHub>(HUB_PATH);
                // Captured here so that code running outside a hub call, such as the Send and
                // Broadcast methods, can push packets to clients by connection ID.
                this._hubContext = this._webApplication.Services.GetRequiredService<IHubContext<InternalHub>>();

                // A fresh source for each run; Shutdown cancels whichever source is current.
                this._cancellationTokenSource = new CancellationTokenSource();
                CancellationToken cancellationToken = this._cancellationTokenSource.Token;
                try
                {
                    // Failures here, such as a port already in use, go to the catch below and
                    // become ErrorMessage.
                    await this._webApplication.StartAsync(cancellationToken);
                    // Tells the manager only after the host is actually listening.
                    this._iDeviceCenterManager.OnStatusChanged();
                    // Waits until Shutdown cancels the token. The continuation runs only on
                    // cancellation and then completes normally, so a regular shutdown leaves the
                    // try without an exception and sets no ErrorMessage.
                    await Task.Delay(Timeout.Infinite, cancellationToken).ContinueWith(t => { }, TaskContinuationOptions.OnlyOnCanceled);
                }
                catch (Exception ex)
                {
                    // Also reached when Shutdown cancels during StartAsync, because that
                    // cancellation comes from StartAsync and not from the wait the continuation
                    // covers.
                    this._errorMessage = ex.Message;
                    NotifyPropertyChanged("ErrorMessage");
                    this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
                }
                finally
                {
                    // Gives StopAsync at most five seconds to close connections before its token
                    // cancels the graceful stop.
                    using (CancellationTokenSource stopCancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
                    {
                        // Each teardown step has its own try, so a failing StopAsync still lets
                        // DisposeAsync run; errors from either step go only to ErrorLog.txt.
                        try { await this._webApplication.StopAsync(stopCancellationTokenSource.Token); }
                        catch (Exception ex) { TorteRex.Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] ServiceModuleWorker Start StopAsync Error:{ex}{Environment.NewLine}", "ErrorLog.txt"); }
                        try { await this._webApplication.DisposeAsync(); }
                        catch (Exception ex) { TorteRex.Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] ServiceModuleWorker Start DisposeAsync Error:{ex}{Environment.NewLine}", "ErrorLog.txt"); }
                    }
                }

                // Every SignalR connection ends with the host, so the registry is emptied and the
                // next Start begins with no connections.
                lock (this._connectionsLock)
                {
                    this._deviceConnections.Clear();
                }
                this._iDeviceCenterManager.OnConnectionsChanged();
                // Cleared only after the host is disposed and the registry emptied, so IsActive
                // reads false only once teardown has finished.
                this._isActive = false;
                NotifyPropertyChanged("IsActive");
                this._iDeviceCenterManager.OnStatusChanged();
            }
            catch (Exception ex)
            {
                // Reached by failures outside the inner try, such as building the host; these are
                // written only to ErrorLog.txt, and _isActive is cleared here.
                this._isActive = false;
                TorteRex.Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] ServiceModuleWorker Start Error:{ex}{Environment.NewLine}", "ErrorLog.txt");
            }
        }

        public void RefreshAll()
        {
            // DeviceConnections and the counters have no setters, so listeners learn of their
            // changes only through these notifications. Every registry or login change in this
            // class calls this method.
            NotifyPropertyChanged("DeviceConnections");
            NotifyPropertyChanged("IncomingConnections");
            NotifyPropertyChanged("GuestConnections");
            NotifyPropertyChanged("ValidatedConnections");
            NotifyPropertyChanged("ChildConnections");
            NotifyPropertyChanged("ErrorMessage");
        }

        /// <summary>
        /// Tells the device it is logged out and forgets it, so its later requests are ignored.
        /// </summary>
        public void Disconnect(IDeviceConnection deviceConnection)
        {
            // Only connections of this worker's own type, and only those still registered, are
            // handled; anything else is ignored without sending.
            ServiceDeviceConnection serviceDeviceConnection = deviceConnection as ServiceDeviceConnection;
            if (serviceDeviceConnection == null || this.GetServiceDeviceConnection(serviceDeviceConnection.ConnectionId) == null)
            {
                return;
            }
            // The logout is sent before removal. Unlike a client's own LogoutRequest, which leaves
            // the connection registered, this removes it from the registry.
            this.SendToConnection(serviceDeviceConnection, new M.LogoutResponse { IsOK = true });
            this.RemoveServiceDeviceConnection(serviceDeviceConnection);
        }

        /// <summary>
        /// Only cancels the wait in Start, which then stops the host and clears IsActive.
        /// </summary>
        public void Shutdown()
        {
            // Tells the manager now; Start tells it again after the host has stopped.
            this._iDeviceCenterManager.OnStatusChanged();
            // The null check covers a Shutdown before any Start, when no source exists yet; a
            // second call only cancels a source that is already cancelled.
            this._cancellationTokenSource?.Cancel();
        }

        public ServiceDeviceConnection GetServiceDeviceConnection(string connectionId)
        {
            lock (this._connectionsLock)
            {
                // Returns null when no connection has this ID, which Disconnect treats as already
                // removed.
                return this._deviceConnections.FirstOrDefault(x => x.ConnectionId == connectionId);
            }
        }

        public void AddServiceDeviceConnection(ServiceDeviceConnection serviceDeviceConnection)
        {
            // Stamped with local time as the connection enters the registry.
            serviceDeviceConnection.ConnectedDateTime = DateTime.Now;
            // The lock covers only the list change. RefreshAll and the manager callback run after
            // it is released, so their handlers can read DeviceConnections or the counters.
            lock (this._connectionsLock)
            {
                this._deviceConnections.Add(serviceDeviceConnection);
            }
            this.RefreshAll();
            this._iDeviceCenterManager.OnConnectionsChanged();
        }

        public void RemoveServiceDeviceConnection(ServiceDeviceConnection serviceDeviceConnection)
        {
            lock (this._connectionsLock)
            {
                // Removing a connection that is not in the list changes nothing, but the
                // notifications below still fire.
                this._deviceConnections.Remove(serviceDeviceConnection);
            }
            this.RefreshAll();
            this._iDeviceCenterManager.OnConnectionsChanged();
        }

        /// <summary>
        /// Login, child login and ping are answered to any registered connection; every other packet
        /// only once the connection's login was accepted.
        /// </summary>
        public void ProcessIncomingPacket(ServiceDeviceConnection serviceDeviceConnection, M.MethodPacket methodPacket)
        {
            try
            {
                // A null packet or a null type matches no case here and goes on to the login gate.
                switch (methodPacket?.PacketType)
                {
                    // Login, child login and ping are handled before the login gate, so a client
                    // can log in at all and can ping without credentials.
                    case nameof(M.LoginRequest):
                        this.ProcessLoginRequest(serviceDeviceConnection, PacketHelper.Unpack<M.LoginRequest>(methodPacket));
                        return;
                    case nameof(M.LoginForChildRequest):
                        this.ProcessLoginForChildRequest(serviceDeviceConnection, PacketHelper.Unpack<M.LoginForChildRequest>(methodPacket));
                        return;
                    case nameof(M.PingRequest):
                        // Answered directly with the service's UTC clock; no event is raised for a
                        // ping.
                        this.SendToConnection(serviceDeviceConnection, new M.PingResponse { IsOK = true, DateTimeUTC = DateTime.UtcNow });
                        return;
                }

                // Also stops connections whose login was refused and connections that have logged
                // out.
                if (!serviceDeviceConnection.IsLoginAccepted)
                {
                    // For a null packet, the interpolated type prints as empty.
                    this._iDeviceCenterManager.OnLoggingRequest(MODULE_NAME, $"{methodPacket?.PacketType} from {serviceDeviceConnection.IPAddress} ignored: not logged in.");
                    return;
                }

                // A null packet from a logged-in connection throws here and ends up in the catch
                // below.
                switch (methodPacket.PacketType)
                {
                    // The connection stays registered with IsLoginAccepted false, so it drops out
                    // of the counters and may log in again later.
                    case nameof(M.LogoutRequest):
                        serviceDeviceConnection.IsLoginAccepted = false;
                        this.SendToConnection(serviceDeviceConnection, new M.LogoutResponse { IsOK = true });
                        this.RefreshAll();
                        this._iDeviceCenterManager.OnConnectionsChanged();
                        break;
                    case nameof(M.LiveModeRequest):
                        // A packet with no bytes unpacks to null, so reading IsLive throws and no
                        // LiveModeResponse is sent.
                        M.LiveModeRequest liveModeRequest = PacketHelper.Unpack<M.LiveModeRequest>(methodPacket);
                        // From here on, SendToLiveConnections includes or excludes this
                        // connection; the filter is stored exactly as sent.
                        serviceDeviceConnection.IsLive = liveModeRequest.IsLive;
                        serviceDeviceConnection.LiveDriverLIDFilter = liveModeRequest.LiveDriverLIDFilter;
                        this.SendToConnection(serviceDeviceConnection, new M.LiveModeResponse { IsOK = true });
                        break;
                // Answers from child workstations are raised through OnResponseReceived as
                // ServerResponseEventArgs, carrying the child connection that replied.
                case nameof(M.ChildForceBumpUpFinishResponse):
                    this.OnResponseReceived<M.ChildForceBumpUpFinishResponse>(this.ChildForceBumpUpFinishResponse, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.ChildForceFalseStartNextRaceResponse):
                    this.OnResponseReceived<M.ChildForceFalseStartNextRaceResponse>(this.ChildForceFalseStartNextRaceResponse, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.ChildForceFlagChangeResponse):
                    this.OnResponseReceived<M.ChildForceFlagChangeResponse>(this.ChildForceFlagChangeResponse, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.ChildForceRaceChangeResponse):
                    this.OnResponseReceived<M.ChildForceRaceChangeResponse>(this.ChildForceRaceChangeResponse, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.ChildForceRaceFalseStartResponse):
                    this.OnResponseReceived<M.ChildForceRaceFalseStartResponse>(this.ChildForceRaceFalseStartResponse, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.ChildForceRaceFinishResponse):
                    this.OnResponseReceived<M.ChildForceRaceFinishResponse>(this.ChildForceRaceFinishResponse, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.ChildForceRaceStartResponse):
                    this.OnResponseReceived<M.ChildForceRaceStartResponse>(this.ChildForceRaceStartResponse, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.ChildForceStartNextRaceResponse):
                    this.OnResponseReceived<M.ChildForceStartNextRaceResponse>(this.ChildForceStartNextRaceResponse, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.ChildRemoveTransponderFromLiveRaceEntryResponse):
                    this.OnResponseReceived<M.ChildRemoveTransponderFromLiveRaceEntryResponse>(this.ChildRemoveTransponderFromLiveRaceEntryResponse, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.ChildSetBumpUpToRaceEntryResponse):
                    this.OnResponseReceived<M.ChildSetBumpUpToRaceEntryResponse>(this.ChildSetBumpUpToRaceEntryResponse, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.ChildSetTransponderToLiveRaceEntryResponse):
                    this.OnResponseReceived<M.ChildSetTransponderToLiveRaceEntryResponse>(this.ChildSetTransponderToLiveRaceEntryResponse, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.ChildStartQueuedStaggeredStartsResponse):
                    this.OnResponseReceived<M.ChildStartQueuedStaggeredStartsResponse>(this.ChildStartQueuedStaggeredStartsResponse, serviceDeviceConnection, methodPacket);
                    break;
                // Requests are raised through OnRequestReceived. Nothing is sent back from here;
                // any answer comes from a handler calling the matching Send method.
                case nameof(M.DriverOnlineRegistrationRequest):
                    this.OnRequestReceived<M.DriverOnlineRegistrationRequest>(this.DriverOnlineRegistrationRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.DriverOnlineRegistrationUpdateRequest):
                    this.OnRequestReceived<M.DriverOnlineRegistrationUpdateRequest>(this.DriverOnlineRegistrationUpdateRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.DriverRaceClassTransponderAddRequest):
                    this.OnRequestReceived<M.DriverRaceClassTransponderAddRequest>(this.DriverRaceClassTransponderAddRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.DriverRaceClassTranspondersByEventRequest):
                    this.OnRequestReceived<M.DriverRaceClassTranspondersByEventRequest>(this.DriverRaceClassTranspondersByEventRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.DriverRaceClassTransponderRequest):
                    this.OnRequestReceived<M.DriverRaceClassTransponderRequest>(this.DriverRaceClassTransponderRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.EventRequest):
                    this.OnRequestReceived<M.EventRequest>(this.EventRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.EventByDriverRequest):
                    this.OnRequestReceived<M.EventByDriverRequest>(this.EventByDriverRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.EventByDateRangeDriverRequest):
                    this.OnRequestReceived<M.EventByDateRangeDriverRequest>(this.EventByDateRangeDriverRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.EventDriverRaceClassTransponderRentalAddRequest):
                    this.OnRequestReceived<M.EventDriverRaceClassTransponderRentalAddRequest>(this.EventDriverRaceClassTransponderRentalAddRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.EventDriverRaceClassTransponderRentalsRequest):
                    this.OnRequestReceived<M.EventDriverRaceClassTransponderRentalsRequest>(this.EventDriverRaceClassTransponderRentalsRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.FalseStartRaceRequest):
                    this.OnRequestReceived<M.FalseStartRaceRequest>(this.FalseStartRaceRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.FinalResultsReportPDFRequest):
                    this.OnRequestReceived<M.FinalResultsReportPDFRequest>(this.FinalResultsReportPDFRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.FinishRaceRequest):
                    this.OnRequestReceived<M.FinishRaceRequest>(this.FinishRaceRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LeaderboardReportPDFRequest):
                    this.OnRequestReceived<M.LeaderboardReportPDFRequest>(this.LeaderboardReportPDFRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LineupReportPDFRequest):
                    this.OnRequestReceived<M.LineupReportPDFRequest>(this.LineupReportPDFRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LiveEstimatedPositionRequest):
                    this.OnRequestReceived<M.LiveEstimatedPositionRequest>(this.LiveEstimatedPositionRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LiveGPSDriverRequest):
                    this.OnRequestReceived<M.LiveGPSDriverRequest>(this.LiveGPSDriverRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LiveGPSMapRequest):
                    this.OnRequestReceived<M.LiveGPSMapRequest>(this.LiveGPSMapRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LivePracticeSessionRequest):
                    this.OnRequestReceived<M.LivePracticeSessionRequest>(this.LivePracticeSessionRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LivePracticeStateRequest):
                    this.OnRequestReceived<M.LivePracticeStateRequest>(this.LivePracticeStateRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LivePracticeTimeSyncRequest):
                    this.OnRequestReceived<M.LivePracticeTimeSyncRequest>(this.LivePracticeTimeSyncRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LiveRaceEntryRequest):
                    this.OnRequestReceived<M.LiveRaceEntryRequest>(this.LiveRaceEntryRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LiveRaceStateRequest):
                    this.OnRequestReceived<M.LiveRaceStateRequest>(this.LiveRaceStateRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LiveRaceTimeSyncRequest):
                    this.OnRequestReceived<M.LiveRaceTimeSyncRequest>(this.LiveRaceTimeSyncRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LiveSettingRequest):
                    this.OnRequestReceived<M.LiveSettingRequest>(this.LiveSettingRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LiveStateRequest):
                    this.OnRequestReceived<M.LiveStateRequest>(this.LiveStateRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LocalDriverByAmericanMotorcyclistAssociationNumberRequest):
                    this.OnRequestReceived<M.LocalDriverByAmericanMotorcyclistAssociationNumberRequest>(this.LocalDriverByAmericanMotorcyclistAssociationNumberRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LocalDriverByEventRaceClassNameRequest):
                    this.OnRequestReceived<M.LocalDriverByEventRaceClassNameRequest>(this.LocalDriverByEventRaceClassNameRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LocalDriverByEventRaceClassPermanentCarNumberRequest):
                    this.OnRequestReceived<M.LocalDriverByEventRaceClassPermanentCarNumberRequest>(this.LocalDriverByEventRaceClassPermanentCarNumberRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LocalDriverByNameRequest):
                    this.OnRequestReceived<M.LocalDriverByNameRequest>(this.LocalDriverByNameRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.LocalDriverByTransponderRequest):
                    this.OnRequestReceived<M.LocalDriverByTransponderRequest>(this.LocalDriverByTransponderRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.ManualPassingRequest):
                    this.OnRequestReceived<M.ManualPassingRequest>(this.ManualPassingRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.OnlineRegistrationSyncChangesRequest):
                    this.OnRequestReceived<M.OnlineRegistrationSyncChangesRequest>(this.OnlineRegistrationSyncChangesRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.PracticeLapRequest):
                    this.OnRequestReceived<M.PracticeLapRequest>(this.PracticeLapRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.PracticeSessionReportPDFRequest):
                    this.OnRequestReceived<M.PracticeSessionReportPDFRequest>(this.PracticeSessionReportPDFRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.PracticeSessionRequest):
                    this.OnRequestReceived<M.PracticeSessionRequest>(this.PracticeSessionRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.RaceByRoundDriverRequest):
                    this.OnRequestReceived<M.RaceByRoundDriverRequest>(this.RaceByRoundDriverRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.RaceByRoundRaceOrderNumberRequest):
                    this.OnRequestReceived<M.RaceByRoundRaceOrderNumberRequest>(this.RaceByRoundRaceOrderNumberRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.RaceClassesByEventRequest):
                    this.OnRequestReceived<M.RaceClassesByEventRequest>(this.RaceClassesByEventRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.RaceEntryByDriverEventRequest):
                    this.OnRequestReceived<M.RaceEntryByDriverEventRequest>(this.RaceEntryByDriverEventRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.RaceEntryByDriverRequest):
                    this.OnRequestReceived<M.RaceEntryByDriverRequest>(this.RaceEntryByDriverRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.RaceEntryByRacePriorRequest):
                    this.OnRequestReceived<M.RaceEntryByRacePriorRequest>(this.RaceEntryByRacePriorRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.RaceEntryByRaceRequest):
                    this.OnRequestReceived<M.RaceEntryByRaceRequest>(this.RaceEntryByRaceRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.RaceLapByRaceResultRequest):
                    this.OnRequestReceived<M.RaceLapByRaceResultRequest>(this.RaceLapByRaceResultRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.RaceResultReportPDFRequest):
                    this.OnRequestReceived<M.RaceResultReportPDFRequest>(this.RaceResultReportPDFRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.RoundByEventDriverRequest):
                    this.OnRequestReceived<M.RoundByEventDriverRequest>(this.RoundByEventDriverRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.StartRaceRequest):
                    this.OnRequestReceived<M.StartRaceRequest>(this.StartRaceRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.TransponderRentalRequest):
                    this.OnRequestReceived<M.TransponderRentalRequest>(this.TransponderRentalRequest, serviceDeviceConnection, methodPacket);
                    break;
                case nameof(M.WorkstationIDRequest):
                    this.OnRequestReceived<M.WorkstationIDRequest>(this.WorkstationIDRequest, serviceDeviceConnection, methodPacket);
                    break;

                    // Any type not listed above, including contracts that only this service sends,
                    // is logged and otherwise ignored.
                    default:
                        this._iDeviceCenterManager.OnLoggingRequest(MODULE_NAME, $"Unknown packet type {methodPacket.PacketType} from {serviceDeviceConnection.IPAddress}.");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Unpack errors, such as bad gzip or JSON, and exceptions thrown by event handlers
                // end here. They are reported to the manager and not rethrown, so the caller sees
                // no failure.
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// The checks run in a fixed order, and the first failure decides the error: version,
        /// password, then the limit for this kind of login. Example with Password "abc": an empty
        /// or null password logs in as a guest, "abc" as validated and "xyz" is refused. A client
        /// on version 2 is refused for its version even when it gives "abc".
        /// </summary>
        private void ProcessLoginRequest(ServiceDeviceConnection serviceDeviceConnection, M.LoginRequest loginRequest)
        {
            M.LoginResponse loginResponse = new M.LoginResponse();
            bool isGuest = string.IsNullOrEmpty(loginRequest.Password);
            if (loginRequest.APIVersion != API_VERSION)
            {
                loginResponse.Error = $"The service speaks API version {API_VERSION}; this client speaks version {loginRequest.APIVersion}.";
            }
            else if (!isGuest && loginRequest.Password != this._password)
            {
                loginResponse.Error = "The service password is not valid.";
            }
            else if (isGuest && this.GuestConnections >= this._allowedGuestConnections)
            {
                loginResponse.Error = "The service allows no more guest connections.";
            }
            else if (!isGuest && this.ValidatedConnections >= this._allowedValidatedConnections)
            {
                loginResponse.Error = "The service allows no more validated connections.";
            }
            else
            {
                // Connection fields are written only on success; a refused login leaves the
                // connection as it was.
                serviceDeviceConnection.DeviceName = loginRequest.DeviceName;
                serviceDeviceConnection.ApplicationType = loginRequest.ApplicationType;
                serviceDeviceConnection.ClientOperatingSystem = loginRequest.ClientOperatingSystem;
                serviceDeviceConnection.IsGuest = isGuest;
                // Cleared so that a connection that was a child and logs in this way is counted as
                // a guest or as validated.
                serviceDeviceConnection.IsChild = false;
                serviceDeviceConnection.IsLive = loginRequest.IsLive;
                serviceDeviceConnection.LiveDriverLIDFilter = loginRequest.LiveDriverLIDFilter;
                serviceDeviceConnection.IsLoginAccepted = true;
                loginResponse.IsOK = true;
                loginResponse.IsLoginAccepted = true;
                loginResponse.AccountID = this._accountID;
                loginResponse.WorkstationID = this._workstationID;
            }
            // Only refusals are logged to the manager; accepted logins show up through the
            // counters instead.
            if (!loginResponse.IsLoginAccepted)
            {
                this._iDeviceCenterManager.OnLoggingRequest(MODULE_NAME, $"Login from {serviceDeviceConnection.IPAddress} refused: {loginResponse.Error}");
            }
            // The response is sent in every case, accepted or refused, before listeners are told
            // of the change.
            this.SendToConnection(serviceDeviceConnection, loginResponse);
            this.RefreshAll();
            this._iDeviceCenterManager.OnConnectionsChanged();
        }

        /// <summary>
        /// This path has no guest case: the checks run in the order version, parent credentials,
        /// child limit, and the first failure decides the error.
        /// </summary>
        private void ProcessLoginForChildRequest(ServiceDeviceConnection serviceDeviceConnection, M.LoginForChildRequest loginForChildRequest)
        {
            M.LoginForChildResponse loginForChildResponse = new M.LoginForChildResponse();
            if (loginForChildRequest.APIVersion != API_VERSION)
            {
                loginForChildResponse.Error = $"The service speaks API version {API_VERSION}; this client speaks version {loginForChildRequest.APIVersion}.";
            }
            else if (!string.Equals(loginForChildRequest.UserName, this._parentUserName, StringComparison.OrdinalIgnoreCase) || loginForChildRequest.Password != this._parentPassword)
            {
                loginForChildResponse.Error = "The user name or password does not match the parent workstation's account.";
            }
            else if (this.ChildConnections >= this._allowedChildConnections)
            {
                loginForChildResponse.Error = "The service allows no more child connections.";
            }
            else
            {
                serviceDeviceConnection.DeviceName = loginForChildRequest.DeviceName;
                serviceDeviceConnection.ApplicationType = loginForChildRequest.ApplicationType;
                serviceDeviceConnection.ClientOperatingSystem = loginForChildRequest.ClientOperatingSystem;
                // IsLive is left as it was, so a child login by itself does not put the connection
                // into live mode.
                serviceDeviceConnection.IsGuest = false;
                serviceDeviceConnection.IsChild = true;
                serviceDeviceConnection.IsLoginAccepted = true;
                loginForChildResponse.IsOK = true;
                // Unlike LoginResponse, the child response carries no AccountID or WorkstationID.
                loginForChildResponse.IsLoginAccepted = true;
            }
            this.SendToConnection(serviceDeviceConnection, loginForChildResponse);
            this.RefreshAll();
            this._iDeviceCenterManager.OnConnectionsChanged();
        }

        /// <summary>
        /// With null-conditional invocation, the arguments are evaluated only when there is a
        /// subscriber, so an unhandled packet is never unpacked and its decoding errors never
        /// surface. A packet with no bytes arrives as a null Request.
        /// </summary>
        private void OnRequestReceived<T>(EventHandler eventHandler, ServiceDeviceConnection serviceDeviceConnection, M.MethodPacket methodPacket)
        {
            eventHandler?.Invoke(this, new ServerRequestEventArgs<T> { DeviceConnection = serviceDeviceConnection, Request = PacketHelper.Unpack<T>(methodPacket) });
        }

        private void OnResponseReceived<T>(EventHandler eventHandler, ServiceDeviceConnection serviceDeviceConnection, M.MethodPacket methodPacket)
        {
            // Follows the same rules as OnRequestReceived: the packet is unpacked only when there
            // is a subscriber, and empty bytes give a null Response.
            eventHandler?.Invoke(this, new ServerResponseEventArgs<T> { DeviceConnection = serviceDeviceConnection, Response = PacketHelper.Unpack<T>(methodPacket) });
        }

        private long CountConnections(Func<ServiceDeviceConnection, bool> predicate)
        {
            lock (this._connectionsLock)
            {
                // Counts under the lock and returns a snapshot; the logins use this number to test
                // their limits.
                return this._deviceConnections.Count(predicate);
            }
        }

        private void SendToConnection<T>(IDeviceConnection deviceConnection, T contract)
        {
            // Only this worker's connection type can be addressed; null or any other type is
            // dropped without an error.
            ServiceDeviceConnection serviceDeviceConnection = deviceConnection as ServiceDeviceConnection;
            if (serviceDeviceConnection == null)
            {
                return;
            }
            this.SendToConnections(new List<ServiceDeviceConnection> { serviceDeviceConnection }, contract);
        }

        private void SendToLiveConnections<T>(T contract)
        {
            List<ServiceDeviceConnection> serviceDeviceConnections;
            lock (this._connectionsLock)
            {
                // The recipient list is copied under the lock, and sending happens after release,
                // so a connection removed in between can still receive this packet.
                serviceDeviceConnections = this._deviceConnections.Where(x => x.IsLoginAccepted && x.IsLive).ToList();
            }
            this.SendToConnections(serviceDeviceConnections, contract);
        }

        private void SendToChildConnections<T>(T contract)
        {
            List<ServiceDeviceConnection> serviceDeviceConnections;
            lock (this._connectionsLock)
            {
                // Only accepted children receive the packet; a child that has logged out stays
                // registered but gets nothing.
                serviceDeviceConnections = this._deviceConnections.Where(x => x.IsLoginAccepted && x.IsChild).ToList();
            }
            this.SendToConnections(serviceDeviceConnections, contract);
        }

        private void SendToConnections<T>(List<ServiceDeviceConnection> serviceDeviceConnections, T contract)
        {
            // Read once into a local, so the whole send uses one context.
            IHubContext<InternalHub> hubContext = this._hubContext;
            // Before Start, or with no recipients, the method returns before the contract is even
            // serialized.
            if (hubContext == null || serviceDeviceConnections.Count == 0)
            {
                return;
            }
            // Packed once, so every recipient gets the same bytes, compressed according to
            // IsCompressed at this moment.
            M.MethodPacket methodPacket = PacketHelper.Pack(contract, this._isCompressed);
            foreach (ServiceDeviceConnection serviceDeviceConnection in serviceDeviceConnections)
            {
                // SendAsync is not awaited, so the method returns before delivery. A failed send
                // is reported to the manager through the continuation, which runs only when the
                // send faults.
                hubContext.Clients.Client(serviceDeviceConnection.ConnectionId).SendAsync(CLIENT_METHOD, methodPacket).ContinueWith(t =>
                {
                    this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, t.Exception?.ToString());
                }, TaskContinuationOptions.OnlyOnFaulted);
            }
        }
        #endregion Methods

        #region Send Methods
        /// <summary>
        /// Each Send*Response method passes its contract to SendToConnection for a single device;
        /// the DeviceConnection from the matching request's event args is the one to pass back
        /// here.
        /// </summary>
        public void SendDriverOnlineRegistrationResponse(IDeviceConnection deviceConnection, M.DriverOnlineRegistrationResponse driverOnlineRegistrationResponse)
        {
            this.SendToConnection(deviceConnection, driverOnlineRegistrationResponse);
        }

        public void SendDriverOnlineRegistrationUpdateResponse(IDeviceConnection deviceConnection, M.DriverOnlineRegistrationUpdateResponse driverOnlineRegistrationUpdateResponse)
        {
            this.SendToConnection(deviceConnection, driverOnlineRegistrationUpdateResponse);
        }

        public void SendDriverRaceClassTransponderAddResponse(IDeviceConnection deviceConnection, M.DriverRaceClassTransponderAddResponse driverRaceClassTransponderAddResponse)
        {
            this.SendToConnection(deviceConnection, driverRaceClassTransponderAddResponse);
        }

        public void SendDriverRaceClassTransponderResponse(IDeviceConnection deviceConnection, M.DriverRaceClassTransponderResponse driverRaceClassTransponderResponse)
        {
            this.SendToConnection(deviceConnection, driverRaceClassTransponderResponse);
        }

        public void SendEventDriverRaceClassTransponderRentalAddResponse(IDeviceConnection deviceConnection, M.EventDriverRaceClassTransponderRentalAddResponse eventDriverRaceClassTransponderRentalAddResponse)
        {
            this.SendToConnection(deviceConnection, eventDriverRaceClassTransponderRentalAddResponse);
        }

        public void SendEventDriverRaceClassTransponderRentalsResponse(IDeviceConnection deviceConnection, M.EventDriverRaceClassTransponderRentalsResponse eventDriverRaceClassTransponderRentalsResponse)
        {
            this.SendToConnection(deviceConnection, eventDriverRaceClassTransponderRentalsResponse);
        }

        public void SendEventResponse(IDeviceConnection deviceConnection, M.EventResponse eventResponse)
        {
            this.SendToConnection(deviceConnection, eventResponse);
        }

        public void SendEventByDriverResponse(IDeviceConnection deviceConnection, M.EventByDriverResponse eventByDriverResponse)
        {
            this.SendToConnection(deviceConnection, eventByDriverResponse);
        }

        public void SendEventByDateRangeDriverResponse(IDeviceConnection deviceConnection, M.EventByDateRangeDriverResponse eventByDateRangeDriverResponse)
        {
            this.SendToConnection(deviceConnection, eventByDateRangeDriverResponse);
        }

        public void SendFalseStartRaceResponse(IDeviceConnection deviceConnection, M.FalseStartRaceResponse falseStartRaceResponse)
        {
            this.SendToConnection(deviceConnection, falseStartRaceResponse);
        }

        public void SendFinishRaceResponse(IDeviceConnection deviceConnection, M.FinishRaceResponse finishRaceResponse)
        {
            this.SendToConnection(deviceConnection, finishRaceResponse);
        }

        public void SendLiveEstimatedPositionResponse(IDeviceConnection deviceConnection, M.LiveEstimatedPositionResponse liveEstimatedPositionResponse)
        {
            this.SendToConnection(deviceConnection, liveEstimatedPositionResponse);
        }

        public void SendLiveGPSDriverResponse(IDeviceConnection deviceConnection, M.LiveGPSDriverResponse liveGPSDriverResponse)
        {
            this.SendToConnection(deviceConnection, liveGPSDriverResponse);
        }

        public void SendLiveGPSMapResponse(IDeviceConnection deviceConnection, M.LiveGPSMapResponse liveGPSMapResponse)
        {
            this.SendToConnection(deviceConnection, liveGPSMapResponse);
        }

        public void SendLivePracticeSessionResponse(IDeviceConnection deviceConnection, M.LivePracticeSessionResponse livePracticeSessionInformationResponse)
        {
            this.SendToConnection(deviceConnection, livePracticeSessionInformationResponse);
        }

        public void SendLivePracticeStateResponse(IDeviceConnection deviceConnection, M.LivePracticeStateResponse livePracticeStateResponse)
        {
            this.SendToConnection(deviceConnection, livePracticeStateResponse);
        }

        public void SendLivePracticeTimeSyncResponse(IDeviceConnection deviceConnection, M.LivePracticeTimeSyncResponse livePracticeTimeSyncResponse)
        {
            this.SendToConnection(deviceConnection, livePracticeTimeSyncResponse);
        }

        public void SendLiveRaceEntryResponse(IDeviceConnection deviceConnection, M.LiveRaceEntryResponse liveRaceEntryResponse)
        {
            this.SendToConnection(deviceConnection, liveRaceEntryResponse);
        }

        public void SendLiveRaceStateResponse(IDeviceConnection deviceConnection, M.LiveRaceStateResponse liveRaceStateResponse)
        {
            this.SendToConnection(deviceConnection, liveRaceStateResponse);
        }

        public void SendLiveRaceTimeSyncResponse(IDeviceConnection deviceConnection, M.LiveRaceTimeSyncResponse liveRaceTimeSyncResponse)
        {
            this.SendToConnection(deviceConnection, liveRaceTimeSyncResponse);
        }

        public void SendLiveSettingResponse(IDeviceConnection deviceConnection, M.LiveSettingResponse liveSettingResponse)
        {
            this.SendToConnection(deviceConnection, liveSettingResponse);
        }

        public void SendLiveStateResponse(IDeviceConnection deviceConnection, M.LiveStateResponse liveStateResponse)
        {
            this.SendToConnection(deviceConnection, liveStateResponse);
        }

        public void SendLocalDriverResponse(IDeviceConnection deviceConnection, M.LocalDriverResponse localDriverResponse)
        {
            this.SendToConnection(deviceConnection, localDriverResponse);
        }

        /// <summary>
        /// Sends a logout without changing the connection's login state or registry entry, unlike
        /// Disconnect.
        /// </summary>
        public void SendLogoutResponse(IDeviceConnection deviceConnection, M.LogoutResponse logoutResponse)
        {
            this.SendToConnection(deviceConnection, logoutResponse);
        }

        public void SendOnlineRegistrationSyncChangesResponse(IDeviceConnection deviceConnection, M.OnlineRegistrationSyncChangesResponse onlineRegistrationSyncChangesResponse)
        {
            this.SendToConnection(deviceConnection, onlineRegistrationSyncChangesResponse);
        }

        /// <summary>
        /// Reaches one device; BroadcastMessageResponse sends the same kind of packet to every
        /// accepted live connection instead.
        /// </summary>
        public void SendMessageResponse(IDeviceConnection deviceConnection, M.MessageResponse messageResponse)
        {
            this.SendToConnection(deviceConnection, messageResponse);
        }

        public void SendPracticeLapResponse(IDeviceConnection deviceConnection, M.PracticeLapResponse practiceLapResponse)
        {
            this.SendToConnection(deviceConnection, practiceLapResponse);
        }

        public void SendPracticeSessionResponse(IDeviceConnection deviceConnection, M.PracticeSessionResponse practiceSessionResponse)
        {
            this.SendToConnection(deviceConnection, practiceSessionResponse);
        }

        public void SendRaceByRoundDriverResponse(IDeviceConnection deviceConnection, M.RaceByRoundDriverResponse raceByRoundDriverResponse)
        {
            this.SendToConnection(deviceConnection, raceByRoundDriverResponse);
        }

        public void SendRaceByRoundRaceOrderNumberResponse(IDeviceConnection deviceConnection, M.RaceByRoundRaceOrderNumberResponse raceByRoundRaceOrderNumberResponse)
        {
            this.SendToConnection(deviceConnection, raceByRoundRaceOrderNumberResponse);
        }

        public void SendRaceClassResponse(IDeviceConnection deviceConnection, M.RaceClassResponse raceClassResponse)
        {
            this.SendToConnection(deviceConnection, raceClassResponse);
        }

        public void SendRaceLapByRaceResultResponse(IDeviceConnection deviceConnection, M.RaceLapByRaceResultResponse raceLapByRaceResultResponse)
        {
            this.SendToConnection(deviceConnection, raceLapByRaceResultResponse);
        }

        public void SendRaceEntryByDriverEventResponse(IDeviceConnection deviceConnection, M.RaceEntryByDriverEventResponse raceEntryByDriverEventResponse)
        {
            this.SendToConnection(deviceConnection, raceEntryByDriverEventResponse);
        }

        public void SendRaceEntryByDriverResponse(IDeviceConnection deviceConnection, M.RaceEntryByDriverResponse raceEntryResponse)
        {
            this.SendToConnection(deviceConnection, raceEntryResponse);
        }

        public void SendRaceEntryByRacePriorResponse(IDeviceConnection deviceConnection, M.RaceEntryByRacePriorResponse raceEntryByRacePriorResponse)
        {
            this.SendToConnection(deviceConnection, raceEntryByRacePriorResponse);
        }

        public void SendRaceEntryByRaceResponse(IDeviceConnection deviceConnection, M.RaceEntryByRaceResponse raceEntryByRaceResponse)
        {
            this.SendToConnection(deviceConnection, raceEntryByRaceResponse);
        }

        public void SendReportPDFResponse(IDeviceConnection deviceConnection, M.ReportPDFResponse reportPDFResponse)
        {
            this.SendToConnection(deviceConnection, reportPDFResponse);
        }

        public void SendRoundByEventDriverResponse(IDeviceConnection deviceConnection, M.RoundByEventDriverResponse roundByEventDriverResponse)
        {
            this.SendToConnection(deviceConnection, roundByEventDriverResponse);
        }

        public void SendStartRaceResponse(IDeviceConnection deviceConnection, M.StartRaceResponse startRaceResponse)
        {
            this.SendToConnection(deviceConnection, startRaceResponse);
        }

        public void SendTransponderRentalResponse(IDeviceConnection deviceConnection, M.TransponderRentalResponse transponderRentalResponse)
        {
            this.SendToConnection(deviceConnection, transponderRentalResponse);
        }

        public void SendWorkstationIDResponse(IDeviceConnection deviceConnection, M.WorkstationIDResponse workstationIDResponse)
        {
            this.SendToConnection(deviceConnection, workstationIDResponse);
        }

        /// <summary>
        /// Each SendChild*Request method goes to every accepted child connection at once. Answers
        /// come back one per child as Child*Response events, each carrying the connection that
        /// replied.
        /// </summary>
        public void SendChildForceBumpUpFinishRequest(M.ChildForceBumpUpFinishRequest childForceBumpUpFinishRequest)
        {
            this.SendToChildConnections(childForceBumpUpFinishRequest);
        }

        public void SendChildForceFalseStartNextRaceRequest(M.ChildForceFalseStartNextRaceRequest childForceFalseStartNextRaceRequest)
        {
            this.SendToChildConnections(childForceFalseStartNextRaceRequest);
        }

        public void SendChildForceFlagAddRequest(M.ChildForceFlagAddRequest childForceFlagAddRequest)
        {
            this.SendToChildConnections(childForceFlagAddRequest);
        }

        public void SendChildForceFlagChangeRequest(M.ChildForceFlagChangeRequest childForceFlagChangeRequest)
        {
            this.SendToChildConnections(childForceFlagChangeRequest);
        }

        public void SendChildForceFlagRemoveRequest(M.ChildForceFlagRemoveRequest childForceFlagRemoveRequest)
        {
            this.SendToChildConnections(childForceFlagRemoveRequest);
        }

        public void SendChildForceRaceChangeRequest(M.ChildForceRaceChangeRequest childForceRaceChangeRequest)
        {
            this.SendToChildConnections(childForceRaceChangeRequest);
        }

        public void SendChildForceRaceFalseStartRequest(M.ChildForceRaceFalseStartRequest childForceRaceFalseStartRequest)
        {
            this.SendToChildConnections(childForceRaceFalseStartRequest);
        }

        public void SendChildForceRaceFinishRequest(M.ChildForceRaceFinishRequest childForceRaceFinishRequest)
        {
            this.SendToChildConnections(childForceRaceFinishRequest);
        }

        public void SendChildForceRaceStartRequest(M.ChildForceRaceStartRequest childForceRaceStartRequest)
        {
            this.SendToChildConnections(childForceRaceStartRequest);
        }

        public void SendChildForceStartNextRaceRequest(M.ChildForceStartNextRaceRequest childForceStartNextRaceRequest)
        {
            this.SendToChildConnections(childForceStartNextRaceRequest);
        }

        public void SendChildRemoveTransponderFromLiveRaceEntryRequest(M.ChildRemoveTransponderFromLiveRaceEntryRequest childRemoveTransponderFromLiveRaceEntryRequest)
        {
            this.SendToChildConnections(childRemoveTransponderFromLiveRaceEntryRequest);
        }

        public void SendChildSetBumpUpToRaceEntryRequest(M.ChildSetBumpUpToRaceEntryRequest childSetBumpUpToRaceEntryRequest)
        {
            this.SendToChildConnections(childSetBumpUpToRaceEntryRequest);
        }

        public void SendChildSetTransponderToLiveRaceEntryRequest(M.ChildSetTransponderToLiveRaceEntryRequest childSetTransponderToLiveRaceEntryRequest)
        {
            this.SendToChildConnections(childSetTransponderToLiveRaceEntryRequest);
        }

        public void SendChildStartQueuedStaggeredStartsRequest(M.ChildStartQueuedStaggeredStartsRequest childStartQueuedStaggeredStartsRequest)
        {
            this.SendToChildConnections(childStartQueuedStaggeredStartsRequest);
        }

        /// <summary>
        /// Each Broadcast method reaches only connections that are logged in and have live mode on,
        /// set at login or by a LiveModeRequest.
        /// </summary>
        public void BroadcastLiveEstimatedPositionResponse(M.LiveEstimatedPositionResponse liveEstimatedPositionResponse)
        {
            this.SendToLiveConnections(liveEstimatedPositionResponse);
        }

        public void BroadcastLivePracticeSessionResponse(M.LivePracticeSessionResponse livePracticeSessionResponse)
        {
            this.SendToLiveConnections(livePracticeSessionResponse);
        }

        public void BroadcastLivePracticeStateResponse(M.LivePracticeStateResponse livePracticeStateResponse)
        {
            this.SendToLiveConnections(livePracticeStateResponse);
        }

        public void BroadcastLivePracticeTimeSyncResponse(M.LivePracticeTimeSyncResponse livePracticeTimeSyncResponse)
        {
            this.SendToLiveConnections(livePracticeTimeSyncResponse);
        }

        public void BroadcastLiveRaceEntryResponse(M.LiveRaceEntryResponse liveRaceEntryResponse)
        {
            this.SendToLiveConnections(liveRaceEntryResponse);
        }

        public void BroadcastLiveGPSDriverResponse(M.LiveGPSDriverResponse liveGPSDriverResponse)
        {
            this.SendToLiveConnections(liveGPSDriverResponse);
        }

        public void BroadcastLiveGPSMapResponse(M.LiveGPSMapResponse liveGPSMapResponse)
        {
            this.SendToLiveConnections(liveGPSMapResponse);
        }

        public void BroadcastLiveRaceStateResponse(M.LiveRaceStateResponse liveRaceStateResponse)
        {
            this.SendToLiveConnections(liveRaceStateResponse);
        }

        public void BroadcastLiveRaceTimeSyncResponse(M.LiveRaceTimeSyncResponse liveRaceTimeSyncResponse)
        {
            this.SendToLiveConnections(liveRaceTimeSyncResponse);
        }

        public void BroadcastLiveSettingResponse(M.LiveSettingResponse liveSettingResponse)
        {
            this.SendToLiveConnections(liveSettingResponse);
        }

        public void BroadcastLiveStateResponse(M.LiveStateResponse liveStateResponse)
        {
            this.SendToLiveConnections(liveStateResponse);
        }

        public void BroadcastMessageResponse(M.MessageResponse messageResponse)
        {
            this.SendToLiveConnections(messageResponse);
        }
        #endregion Send Methods

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers run synchronously on whichever thread called the setter or RefreshAll,
        /// including the thread that processes an incoming login or logout.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion INotifyPropertyChanged
    }
}
