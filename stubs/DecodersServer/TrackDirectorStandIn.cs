// Stand-in for a Flagtronics Track Director that 008 dials over TCP (54321 read-only, 54322
// otherwise). It listens on 127.0.0.1, takes one connection, sends a device-status frame every
// second and the FT200 GPS position frames a test gives. Frames are '$', message type, command,
// data, LRC (two's complement of the byte sum) and '#'.
using System.Net;
using System.Net.Sockets;

namespace TorteRex.Stubs.DecodersServer
{
    public sealed class TrackDirectorStandIn : IDisposable
    {
        #region Variables
        public const int ReadOnlyPort = 54321;
        public const int Port = 54322;

        private const byte FrameStart = 0x24;
        private const byte FrameEnd = 0x23;
        private const byte IncomingVariableBytesOfData = 0x5F;
        private const byte CommandFullSerialBuffer = 0x46;
        private const byte CommandFT200Locations = 0x4A;

        private readonly TcpListener _listener;
        private readonly ManualResetEventSlim _connected = new ManualResetEventSlim(false);
        private readonly System.Threading.Timer _statusTimer;
        private TcpClient _client;
        #endregion

        #region Constructors
        public TrackDirectorStandIn(int port = Port)
        {
            this._listener = new TcpListener(IPAddress.Loopback, port);
            this._listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            this._listener.Start();
            Task.Run(this.AcceptLoop);
            this._statusTimer = new System.Threading.Timer(_ => this.SendFrame(CommandFullSerialBuffer, new byte[0]), null, 0, 1000);
        }
        #endregion

        #region Public
        public bool WaitForConnection(TimeSpan timeout)
        {
            return this._connected.Wait(timeout);
        }

        /// <summary>
        /// One FT200 locations frame: the time of the fix in milliseconds since midnight UTC, then
        /// per tracker its id, latitude, longitude and speed byte.
        /// </summary>
        public void SendPositions(uint millisecondsSinceMidnightUTC, params (uint TrackerID, float Latitude, float Longitude, byte Speed)[] trackers)
        {
            List<byte> data = new List<byte>();
            data.AddRange(BitConverter.GetBytes((ushort)(14 + 16 * trackers.Length)));
            data.AddRange(new byte[4]);
            data.AddRange(BitConverter.GetBytes(millisecondsSinceMidnightUTC));
            foreach (var tracker in trackers)
            {
                data.AddRange(BitConverter.GetBytes(tracker.TrackerID));
                data.AddRange(BitConverter.GetBytes(tracker.Latitude));
                data.AddRange(BitConverter.GetBytes(tracker.Longitude));
                data.Add(tracker.Speed);
                data.Add(0);
                data.Add(0);
                data.AddRange(BitConverter.GetBytes((ushort)0));
            }

            this.SendFrame(CommandFT200Locations, data.ToArray());
        }

        public void Dispose()
        {
            this._statusTimer.Dispose();
            this._client?.Close();
            this._listener.Stop();
        }
        #endregion

        #region Private
        private async Task AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = await this._listener.AcceptTcpClientAsync();
                    this._client?.Close();
                    this._client = client;
                    this._connected.Set();
                }
            }
            catch (Exception) when (!this._listener.Server.IsBound)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// The decoder ends a frame at the first '#', so a frame whose body or LRC holds that byte
        /// cannot be sent.
        /// </summary>
        private void SendFrame(byte command, byte[] data)
        {
            List<byte> body = new List<byte>() { IncomingVariableBytesOfData, command };
            body.AddRange(data);
            byte lrc = (byte)(((body.Sum(x => x) ^ 0xFF) + 1) & 0xFF);
            if (body.Contains(FrameEnd) || lrc == FrameEnd)
            {
                throw new ArgumentException("The frame would hold the end marker '#'.");
            }

            List<byte> frame = new List<byte>() { FrameStart };
            frame.AddRange(body);
            frame.Add(lrc);
            frame.Add(FrameEnd);

            TcpClient client = this._client;
            if (client == null)
            {
                return;
            }

            try
            {
                lock (client)
                {
                    client.GetStream().Write(frame.ToArray());
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
            }
        }
        #endregion
    }
}
