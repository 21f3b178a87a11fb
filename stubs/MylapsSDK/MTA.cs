// Stands in for the MYLAPS SDK's MTA (the connection to an X2 server): connects to an
// X2ServerStandIn at the given address, checks the user and password, and holds the server's objects.
using MylapsSDK.Objects;
using MylapsSDK.StandIn;
using static MylapsSDK.MylapsSDKLibrary;

namespace MylapsSDK
{
    public delegate void NotifyConnectHandler(bool isConnected, MTA subject);
    public delegate void NotifyConnectionStateHandler(CONNECTIONSTATE connectionState, MTA subject);

    public class MTA : IDisposable
    {
        private readonly SDK _sdk;
        private readonly HashSet<MTAOBJECTDATA> _objectData = new HashSet<MTAOBJECTDATA>();
        private readonly List<EventData> _eventDatas = new List<EventData>();
        private X2ServerStandIn _server;

        public event NotifyConnectHandler NotifyConnectHandlers;
        public event NotifyConnectionStateHandler NotifyConnectionStateHandlers;

        public ObjectContainer<Device> DeviceContainer { get; } = new ObjectContainer<Device>();
        public ObjectContainer<Loop> LoopContainer { get; } = new ObjectContainer<Loop>();
        public ObjectContainer<IOTerminal> IOTerminalContainer { get; } = new ObjectContainer<IOTerminal>();
        public ObjectContainer<Transponder> TransponderContainer { get; } = new ObjectContainer<Transponder>();
        public SystemSetupContainer SystemSetupContainer { get; } = new SystemSetupContainer();

        internal MTA(SDK sdk)
        {
            this._sdk = sdk;
        }

        internal X2ServerStandIn Server => this._server;

        /// <summary>
        /// No server at the address, or a wrong user or password, is reported as CONNECTIONFAILED.
        /// </summary>
        public bool Connect(string address, string user, string password)
        {
            X2ServerStandIn server = X2ServerStandIn.Find(address);
            if (server == null || server.Username != user || server.Password != password)
            {
                server?.CountRefusedLogin();
                this.Post(() => this.NotifyConnectionStateHandlers?.Invoke(CONNECTIONSTATE.CONNECTIONFAILED, this));
                return false;
            }

            this._server = server;
            this.DeviceContainer.Set(server.Devices);
            this.LoopContainer.Set(server.Loops);
            this.SystemSetupContainer.Set(new[] { server.SystemSetup });
            server.Attach(this);

            this.Post(() => this.NotifyConnectHandlers?.Invoke(true, this));
            this.Post(() => this.NotifyConnectionStateHandlers?.Invoke(CONNECTIONSTATE.CONNECTED, this));
            this.PostObjects(MTAOBJECTDATA.MTAOBJECTDATA_DEVICECONTAINERS, this.DeviceContainer, server.Devices);
            this.PostObjects(MTAOBJECTDATA.MTAOBJECTDATA_LOOPS, this.LoopContainer, server.Loops);
            this.PostObjects(MTAOBJECTDATA.MTAOBJECTDATA_CUSTOMCONTAINERS, this.SystemSetupContainer, new List<SystemSetup>() { server.SystemSetup });
            return true;
        }

        public bool Disconnect()
        {
            X2ServerStandIn server = this._server;
            this._server = null;
            if (server == null)
            {
                return false;
            }

            server.Detach(this);
            return true;
        }

        public bool IsConnected() => this._server != null;

        public bool TimeIsSynced() => this._server != null;

        /// <summary>
        /// Microseconds since the Unix epoch, UTC.
        /// </summary>
        public long GetUTCTime() => (DateTime.UtcNow - DateTime.UnixEpoch).Ticks / 10;

        public DateTime GetUTCTimeAsDateTime() => DateTime.UtcNow;

        public DateTime GetLocalTimeAsDateTime() => DateTime.Now;

        public void SubscribeToObjectData(MTAOBJECTDATA objectData)
        {
            lock (this._objectData)
            {
                this._objectData.Add(objectData);
            }
        }

        public void UnsubscribeFromObjectData(MTAOBJECTDATA objectData)
        {
            lock (this._objectData)
            {
                this._objectData.Remove(objectData);
            }
        }

        public EventData CreateEventDataLive() => this.AddEventData(new EventData(this, true, null, null));

        public EventData CreateEventDataLiveWithResend(DateTime fromDateTimeUTC) => this.AddEventData(new EventData(this, true, fromDateTimeUTC, null));

        public EventData CreateEventDataResend(DateTime fromDateTimeUTC, DateTime toDateTimeUTC) => this.AddEventData(new EventData(this, false, fromDateTimeUTC, toDateTimeUTC));

        public void ClearEventData(EventData eventData)
        {
            lock (this._eventDatas)
            {
                this._eventDatas.Remove(eventData);
            }
        }

        public void Dispose()
        {
            this.Disconnect();
        }

        #region Server side
        internal void Post(Action message)
        {
            this._sdk.Post(message);
        }

        internal bool IsSubscribed(MTAOBJECTDATA objectData)
        {
            lock (this._objectData)
            {
                return this._objectData.Contains(objectData);
            }
        }

        internal void PostObjects<T>(MTAOBJECTDATA objectData, ObjectContainer<T> container, List<T> objects)
        {
            if (this.IsSubscribed(objectData))
            {
                this.Post(() => container.Notify(MDP_NOTIFY_TYPE.INSERTED, objects, this));
            }
        }

        internal List<EventData> EventDatas
        {
            get
            {
                lock (this._eventDatas)
                {
                    return this._eventDatas.ToList();
                }
            }
        }

        internal void OnServerClosed()
        {
            this._server = null;
            this.Post(() => this.NotifyConnectionStateHandlers?.Invoke(CONNECTIONSTATE.DISCONNECTED, this));
        }

        private EventData AddEventData(EventData eventData)
        {
            lock (this._eventDatas)
            {
                this._eventDatas.Add(eventData);
            }

            return eventData;
        }
        #endregion
    }
}
