// Stands in for a MYLAPS X2 server: the address, user and password MTA.Connect checks, its devices
// and loops, and the passings (stored for resends), device status and loop status it sends to the
// connected MTAs' event data.
using System.Collections.Concurrent;
using MylapsSDK.Objects;
using TorteRex.Decoder.Objects.Enums;
using static MylapsSDK.MylapsSDKLibrary;

namespace MylapsSDK.StandIn
{
    public sealed class X2ServerStandIn : IDisposable
    {
        private static readonly ConcurrentDictionary<string, X2ServerStandIn> _servers = new ConcurrentDictionary<string, X2ServerStandIn>();

        private readonly List<MTA> _mtas = new List<MTA>();
        private readonly List<Device> _devices = new List<Device>();
        private readonly List<Loop> _loops = new List<Loop>();
        private readonly List<Passing> _passings = new List<Passing>();
        private int _refusedLogins;

        public string Address { get; }
        public string Username { get; }
        public string Password { get; }
        public int RefusedLogins => this._refusedLogins;
        public int ConnectedClients
        {
            get
            {
                lock (this._mtas)
                {
                    return this._mtas.Count;
                }
            }
        }

        internal SystemSetup SystemSetup { get; } = new SystemSetup() { Sport = X2Sport.CarRacing, TimezoneID = "UTC" };
        internal List<Device> Devices { get { lock (this._devices) { return this._devices.ToList(); } } }
        internal List<Loop> Loops { get { lock (this._loops) { return this._loops.ToList(); } } }
        internal List<Passing> Passings { get { lock (this._passings) { return this._passings.ToList(); } } }

        public X2ServerStandIn(string address, string username, string password)
        {
            this.Address = address;
            this.Username = username;
            this.Password = password;
            if (!_servers.TryAdd(address, this))
            {
                throw new InvalidOperationException($"An X2 server stand-in already runs at {address}.");
            }
        }

        internal static X2ServerStandIn Find(string address)
        {
            _servers.TryGetValue(address ?? string.Empty, out X2ServerStandIn server);
            return server;
        }

        public void AddDevice(long id, string mac, string name, uint loopID, string loopName)
        {
            Device device = new Device() { ID = id, MAC = mac, Name = name, LoopID = loopID, IPAddress = 0x0100007F, Version = 0x040201 };
            Loop loop = new Loop() { ID = loopID, Name = loopName };
            lock (this._devices)
            {
                this._devices.Add(device);
            }

            lock (this._loops)
            {
                this._loops.Add(loop);
            }

            foreach (MTA mta in this.GetMTAs())
            {
                mta.DeviceContainer.Add(device);
                mta.LoopContainer.Add(loop);
                mta.PostObjects(MTAOBJECTDATA.MTAOBJECTDATA_DEVICECONTAINERS, mta.DeviceContainer, new List<Device>() { device });
                mta.PostObjects(MTAOBJECTDATA.MTAOBJECTDATA_LOOPS, mta.LoopContainer, new List<Loop>() { loop });
            }
        }

        /// <summary>
        /// Stores the passing (numbered from 1) and sends it to every live subscription.
        /// </summary>
        public Passing SendPassing(uint loopID, long transponderID, long utcTimeMicroseconds, int hits, int strength)
        {
            Passing passing;
            lock (this._passings)
            {
                passing = new Passing() { ID = this._passings.Count + 1, LoopID = loopID, TransponderID = transponderID, UTCTime = utcTimeMicroseconds, Hits = hits, Strength = strength };
                this._passings.Add(passing);
            }

            foreach (MTA mta in this.GetMTAs())
            {
                if (!mta.TransponderContainer.All.Any(x => x.ID == transponderID))
                {
                    mta.TransponderContainer.Add(new Transponder() { ID = transponderID });
                }

                foreach (EventData eventData in mta.EventDatas.Where(x => x.IsLive && x.IsSubscribed(MTAEVENTDATA.MTAEVENTDATA_PASSINGS)))
                {
                    mta.Post(() => eventData.PassingContainer.Notify(MDP_NOTIFY_TYPE.INSERTED, new List<Passing>() { passing }, eventData));
                }
            }

            return passing;
        }

        public void SendDeviceStatus(string mac, byte satellitesInUse)
        {
            DeviceStatus deviceStatus = new DeviceStatus() { MAC = mac, SatellitesInUse = satellitesInUse };
            foreach (MTA mta in this.GetMTAs())
            {
                foreach (EventData eventData in mta.EventDatas.Where(x => x.IsLive && x.IsSubscribed(MTAEVENTDATA.MTAEVENTDATA_DEVICESTATUS)))
                {
                    mta.Post(() => eventData.DeviceStatusContainer.Notify(MDP_NOTIFY_TYPE.UPDATED, deviceStatus, eventData));
                }
            }
        }

        public void SendLoopStatus(uint loopID, double noiseTranxDbm)
        {
            LoopStatus loopStatus = new LoopStatus() { LoopID = loopID, NoiseTranx = noiseTranxDbm };
            foreach (MTA mta in this.GetMTAs())
            {
                foreach (EventData eventData in mta.EventDatas.Where(x => x.IsLive && x.IsSubscribed(MTAEVENTDATA.MTAEVENTDATA_LOOPSTATUS)))
                {
                    mta.Post(() => eventData.LoopStatusContainer.Notify(MDP_NOTIFY_TYPE.UPDATED, loopStatus, eventData));
                }
            }
        }

        public void Dispose()
        {
            _servers.TryRemove(new KeyValuePair<string, X2ServerStandIn>(this.Address, this));
            foreach (MTA mta in this.GetMTAs())
            {
                mta.OnServerClosed();
            }

            lock (this._mtas)
            {
                this._mtas.Clear();
            }
        }

        internal void CountRefusedLogin()
        {
            Interlocked.Increment(ref this._refusedLogins);
        }

        internal void Attach(MTA mta)
        {
            lock (this._mtas)
            {
                this._mtas.Add(mta);
            }
        }

        internal void Detach(MTA mta)
        {
            lock (this._mtas)
            {
                this._mtas.Remove(mta);
            }
        }

        private List<MTA> GetMTAs()
        {
            lock (this._mtas)
            {
                return this._mtas.ToList();
            }
        }
    }
}
