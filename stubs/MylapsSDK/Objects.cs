// Stands in for the MYLAPS SDK's object classes (MylapsSDK.Objects): the X2 server's devices, loops,
// transponders, passings, I/O events, driver info, status records and system setup, with the members 021 reads.
using System.Collections.ObjectModel;
using TorteRex.Decoder.Objects.Enums;
using static MylapsSDK.MylapsSDKLibrary;

namespace MylapsSDK.Objects
{
    public class Device
    {
        public long ID { get; set; }
        public uint LoopID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// IPv4 address, lowest byte first.
        /// </summary>
        public uint IPAddress { get; set; }
        public string MAC { get; set; }
        public uint Version { get; set; }
        public bool Connected { get; set; } = true;
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }

        public bool IsConnected() => this.Connected;
        public bool IsReconnecting() => false;
        public bool IsOffline() => !this.Connected;
        public bool IsGpsLostWarning() => !this.Latitude.HasValue;
        public bool IsGpsLostError() => false;
        public bool IsLatitudeValid() => this.Latitude.HasValue;
        public bool IsLongitudeValid() => this.Longitude.HasValue;
        public double GetLatitude() => this.Latitude ?? 0;
        public double GetLongitude() => this.Longitude ?? 0;
    }

    public class Loop
    {
        public uint ID { get; set; }
        public string Name { get; set; }
    }

    public class IOTerminal
    {
        public long ID { get; set; }
        public long DeviceID { get; set; }
    }

    public class Transponder
    {
        public long ID { get; set; }
    }

    public class Passing
    {
        public long ID { get; set; }
        public long TransponderID { get; set; }
        public uint LoopID { get; set; }
        /// <summary>
        /// Microseconds since the Unix epoch, UTC.
        /// </summary>
        public long UTCTime { get; set; }
        public int Hits { get; set; }
        public int Strength { get; set; }

        public int GetStrength() => this.Strength;
    }

    public class IOEvent
    {
        public long DeviceID { get; set; }
        public long UTCTime { get; set; }
        public bool EdgeRising { get; set; }

        public bool IsEdgeRising() => this.EdgeRising;
    }

    public class DriverInfo
    {
        public long TransponderID { get; set; }
        public long DriverID { get; set; }
        public long UTCStartTime { get; set; }
        public long UTCEndTime { get; set; } = long.MaxValue;
    }

    public class DeviceStatus
    {
        public string MAC { get; set; }
        public byte SatellitesInUse { get; set; }

        public byte GetSatellitesInUse() => this.SatellitesInUse;
    }

    public class LoopStatus
    {
        public uint LoopID { get; set; }
        public double? NoiseTranx { get; set; }

        public bool IsTranxNoiseValid() => this.NoiseTranx.HasValue;
        public double GetNoiseTranx() => this.NoiseTranx ?? 0;
    }

    public class SystemSetup
    {
        public X2Sport Sport { get; set; }
        public string TimezoneID { get; set; }

        public X2Sport GetSport() => this.Sport;
    }

    #region Containers
    public delegate void ObjectNotifyHandler<T>(MDP_NOTIFY_TYPE nType, List<T> objects, MTA subject);
    public delegate void EventListNotifyHandler<T>(MDP_NOTIFY_TYPE nType, List<T> objects, EventData subject);
    public delegate void EventItemNotifyHandler<T>(MDP_NOTIFY_TYPE nType, T item, EventData subject);

    /// <summary>
    /// Objects of the server the MTA is connected to; NotifyHandlers runs from SDK.ProcessMessageQueue.
    /// </summary>
    public class ObjectContainer<T>
    {
        private readonly List<T> _items = new List<T>();

        public event ObjectNotifyHandler<T> NotifyHandlers;

        public ReadOnlyCollection<T> All
        {
            get
            {
                lock (this._items)
                {
                    return this._items.ToList().AsReadOnly();
                }
            }
        }

        internal void Set(IEnumerable<T> items)
        {
            lock (this._items)
            {
                this._items.Clear();
                this._items.AddRange(items);
            }
        }

        internal void Add(T item)
        {
            lock (this._items)
            {
                this._items.Add(item);
            }
        }

        internal void Notify(MDP_NOTIFY_TYPE nType, List<T> objects, MTA subject)
        {
            this.NotifyHandlers?.Invoke(nType, objects, subject);
        }
    }

    public class SystemSetupContainer : ObjectContainer<SystemSetup>
    {
        public SystemSetup CurrentSystemSetup => this.All.LastOrDefault();
    }

    public class EventListContainer<T>
    {
        public event EventListNotifyHandler<T> NotifyHandlers;

        internal void Notify(MDP_NOTIFY_TYPE nType, List<T> objects, EventData subject)
        {
            this.NotifyHandlers?.Invoke(nType, objects, subject);
        }
    }

    public class EventItemContainer<T>
    {
        public event EventItemNotifyHandler<T> NotifyHandlers;

        internal void Notify(MDP_NOTIFY_TYPE nType, T item, EventData subject)
        {
            this.NotifyHandlers?.Invoke(nType, item, subject);
        }
    }

    public class DriverInfoContainer : EventListContainer<DriverInfo>
    {
        private readonly List<DriverInfo> _driverInfos = new List<DriverInfo>();

        internal void Add(DriverInfo driverInfo)
        {
            lock (this._driverInfos)
            {
                this._driverInfos.Add(driverInfo);
            }
        }

        public DriverInfo LatestForTransponder(Transponder transponder)
        {
            lock (this._driverInfos)
            {
                return this._driverInfos.Where(x => x.TransponderID == transponder.ID).OrderBy(x => x.UTCStartTime).LastOrDefault();
            }
        }
    }
    #endregion
}
