// Stand-in for a timing device that the text-protocol decoders (Trackmate, I-Lap, Vostok,
// RaceResult, TBS EventTracker, Chorus RF Laptimer) dial over TCP. It listens on 127.0.0.1 at the
// device's port, takes one decoder connection at a time, hands each request to the protocol class
// and sends back what that class builds.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TorteRex.Stubs.DecodersText
{
    public abstract class TextDeviceStandIn : IDisposable
    {
        #region Variables
        private readonly TcpListener _listener;
        private readonly object _sendLock = new object();
        private readonly List<string> _requests = new List<string>();
        private readonly SemaphoreSlim _requestSignal = new SemaphoreSlim(0);
        private readonly ManualResetEventSlim _connected = new ManualResetEventSlim(false);
        private TcpClient _client;
        private NetworkStream _stream;
        private bool _isDisposed;
        private System.Threading.Timer _heartbeatTimer;
        protected readonly List<byte> _pending = new List<byte>();
        #endregion

        #region Constructors
        protected TextDeviceStandIn(int port, int heartbeatMilliseconds)
        {
            this._listener = new TcpListener(IPAddress.Loopback, port);
            this._listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            this._listener.Start();
            Task.Run(this.AcceptLoop);

            if (heartbeatMilliseconds > 0)
            {
                this._heartbeatTimer = new System.Threading.Timer(_ => this.SafeHeartbeat(), null, heartbeatMilliseconds, heartbeatMilliseconds);
            }
        }
        #endregion

        #region Properties
        public bool IsConnected
        {
            get
            {
                return this._stream != null;
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Waits for a decoder to connect.
        /// </summary>
        public bool WaitForConnection(TimeSpan timeout)
        {
            return this._connected.Wait(timeout);
        }

        /// <summary>
        /// Waits until a request containing the given text has been received and answered.
        /// </summary>
        public bool WaitForRequest(string contains, TimeSpan timeout)
        {
            DateTime deadline = DateTime.UtcNow + timeout;
            while (true)
            {
                lock (this._requests)
                {
                    if (this._requests.Any(x => x.Contains(contains)))
                    {
                        return true;
                    }
                }

                TimeSpan left = deadline - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                {
                    return false;
                }

                this._requestSignal.Wait(left);
            }
        }

        /// <summary>
        /// Closes the decoder's connection, as a device that is switched off or unplugged would.
        /// </summary>
        public void DropConnection()
        {
            lock (this._sendLock)
            {
                this._connected.Reset();
                this._stream = null;
                this._client?.Close();
                this._client = null;
            }
        }

        public void Dispose()
        {
            this._isDisposed = true;
            this._heartbeatTimer?.Dispose();
            this.DropConnection();
            this._listener.Stop();
        }
        #endregion

        #region Protected
        /// <summary>
        /// Called once a decoder has connected.
        /// </summary>
        protected virtual void OnConnected()
        {
        }

        /// <summary>
        /// Called on the heartbeat timer while a decoder is connected.
        /// </summary>
        protected virtual void OnHeartbeat()
        {
        }

        /// <summary>
        /// Takes the received bytes (kept in _pending) and returns each complete request removed
        /// from it.
        /// </summary>
        protected abstract IEnumerable<string> TakeRequests();

        /// <summary>
        /// Answers one request.
        /// </summary>
        protected abstract void OnRequest(string request);

        protected void Send(byte[] bytes)
        {
            lock (this._sendLock)
            {
                if (this._stream == null)
                {
                    return;
                }

                try
                {
                    this._stream.Write(bytes, 0, bytes.Length);
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        protected void Send(string text)
        {
            this.Send(Encoding.ASCII.GetBytes(text));
        }
        #endregion

        #region Private
        private async Task AcceptLoop()
        {
            while (this._isDisposed == false)
            {
                TcpClient client;
                try
                {
                    client = await this._listener.AcceptTcpClientAsync();
                }
                catch
                {
                    return;
                }

                lock (this._sendLock)
                {
                    this._client?.Close();
                    this._client = client;
                    this._stream = client.GetStream();
                    this._pending.Clear();
                }

                this.OnConnected();
                this._connected.Set();
                _ = Task.Run(() => this.ReadLoop(client));
            }
        }

        private void ReadLoop(TcpClient client)
        {
            byte[] buffer = new byte[4096];
            try
            {
                NetworkStream stream = client.GetStream();
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    List<string> requests;
                    lock (this._pending)
                    {
                        this._pending.AddRange(buffer.Take(count));
                        requests = this.TakeRequests().ToList();
                    }

                    foreach (string request in requests)
                    {
                        this.OnRequest(request);
                        lock (this._requests)
                        {
                            this._requests.Add(request);
                        }
                        this._requestSignal.Release();
                    }
                }
            }
            catch
            {
                // the connection was closed by DropConnection or by the decoder
            }
        }

        private void SafeHeartbeat()
        {
            if (this._stream == null)
            {
                return;
            }

            try
            {
                this.OnHeartbeat();
            }
            catch
            {
            }
        }
        #endregion
    }
}
