// Stands in for the MYLAPS SDK's SDK class: creates MTA connections and runs their notifications
// on the thread that calls ProcessMessageQueue, as the SDK does.
using System.Collections.Concurrent;

namespace MylapsSDK
{
    public class SDK : IDisposable
    {
        private readonly BlockingCollection<Action> _messageQueue = new BlockingCollection<Action>();
        private readonly List<MTA> _mtas = new List<MTA>();

        public string ApplicationName { get; }

        private SDK(string applicationName)
        {
            this.ApplicationName = applicationName;
        }

        public static SDK CreateSDK(string applicationName)
        {
            return new SDK(applicationName);
        }

        public MTA CreateMTA()
        {
            MTA mta = new MTA(this);
            lock (this._mtas)
            {
                this._mtas.Add(mta);
            }

            return mta;
        }

        public void ClearMTA(MTA mta)
        {
            lock (this._mtas)
            {
                this._mtas.Remove(mta);
            }
        }

        /// <summary>
        /// Runs the queued notifications; with wait, waits up to timeout for the first one.
        /// Returns whether any ran.
        /// </summary>
        public bool ProcessMessageQueue(bool wait, TimeSpan timeout)
        {
            bool processed = false;
            Action message;
            if (this._messageQueue.TryTake(out message, wait ? timeout : TimeSpan.Zero))
            {
                do
                {
                    message();
                    processed = true;
                }
                while (this._messageQueue.TryTake(out message));
            }

            return processed;
        }

        internal void Post(Action message)
        {
            this._messageQueue.Add(message);
        }

        public void Dispose()
        {
            lock (this._mtas)
            {
                foreach (MTA mta in this._mtas.ToList())
                {
                    mta.Disconnect();
                }

                this._mtas.Clear();
            }
        }
    }
}
