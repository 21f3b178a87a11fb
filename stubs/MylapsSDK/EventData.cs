// Stands in for the MYLAPS SDK's EventData: a live, live-with-resend or resend subscription to the
// X2 server's passings, status records, I/O events and driver info.
using MylapsSDK.Objects;
using static MylapsSDK.MylapsSDKLibrary;

namespace MylapsSDK
{
    public class EventData : IDisposable
    {
        private readonly MTA _mta;
        private readonly HashSet<MTAEVENTDATA> _subscriptions = new HashSet<MTAEVENTDATA>();

        public EventListContainer<Passing> PassingContainer { get; } = new EventListContainer<Passing>();
        public EventItemContainer<DeviceStatus> DeviceStatusContainer { get; } = new EventItemContainer<DeviceStatus>();
        public EventItemContainer<LoopStatus> LoopStatusContainer { get; } = new EventItemContainer<LoopStatus>();
        public EventListContainer<IOEvent> IOEventContainer { get; } = new EventListContainer<IOEvent>();
        public DriverInfoContainer DriverInfoContainer { get; } = new DriverInfoContainer();

        internal bool IsLive { get; }
        internal DateTime? FromDateTimeUTC { get; }
        internal DateTime? ToDateTimeUTC { get; }

        internal EventData(MTA mta, bool isLive, DateTime? fromDateTimeUTC, DateTime? toDateTimeUTC)
        {
            this._mta = mta;
            this.IsLive = isLive;
            this.FromDateTimeUTC = fromDateTimeUTC;
            this.ToDateTimeUTC = toDateTimeUTC;
        }

        public void SubscribeToEventData(MTAEVENTDATA eventData)
        {
            this.SubscribeToEventData(eventData, 0, false);
        }

        public void SubscribeToEventData(MTAEVENTDATA eventData, uint maxCount, bool includeHistory)
        {
            lock (this._subscriptions)
            {
                this._subscriptions.Add(eventData);
            }
        }

        public void UnsubscribeFromEventData(MTAEVENTDATA eventData)
        {
            lock (this._subscriptions)
            {
                this._subscriptions.Remove(eventData);
            }
        }

        /// <summary>
        /// A resend subscription receives the server's stored passings from its start time (to its end
        /// time, if any) once its changes are committed.
        /// </summary>
        public void CommitChanges()
        {
            if (!this.FromDateTimeUTC.HasValue || !this.IsSubscribed(MTAEVENTDATA.MTAEVENTDATA_PASSINGS) || this._mta.Server == null)
            {
                return;
            }

            long fromMicroseconds = (this.FromDateTimeUTC.Value - DateTime.UnixEpoch).Ticks / 10;
            long toMicroseconds = this.ToDateTimeUTC.HasValue ? (this.ToDateTimeUTC.Value - DateTime.UnixEpoch).Ticks / 10 : long.MaxValue;
            List<Passing> passings = this._mta.Server.Passings.Where(x => x.UTCTime >= fromMicroseconds && x.UTCTime <= toMicroseconds).ToList();
            if (passings.Count > 0)
            {
                this._mta.Post(() => this.PassingContainer.Notify(MDP_NOTIFY_TYPE.INSERTED, passings, this));
            }
        }

        public void Dispose()
        {
            lock (this._subscriptions)
            {
                this._subscriptions.Clear();
            }
        }

        internal bool IsSubscribed(MTAEVENTDATA eventData)
        {
            lock (this._subscriptions)
            {
                return this._subscriptions.Contains(eventData);
            }
        }
    }
}
