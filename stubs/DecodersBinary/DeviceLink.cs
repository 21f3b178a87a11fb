// Stand-in for the cable or network between a timing device and the decoders with binary or
// serial-only protocols (ImmersionRC LapRF, Miberen, EasyLAP, Portatree, Calra TIA). Over Ethernet
// it is a TCP listener on 127.0.0.1 at the device's port. Over serial it is a pty pair made by
// socat (Debian's package): the decoder opens DecoderPortName, the stand-in holds the other end.
// Bytes from the decoder go to the device class (OnBytes); the device class sends with Send.
using System.Diagnostics;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;

namespace TorteRex.Stubs.DecodersBinary
{
    public abstract class DeviceLink : IDisposable
    {
        #region Variables
        private readonly object _sendLock = new object();
        private readonly ManualResetEventSlim _connected = new ManualResetEventSlim(false);
        private readonly TcpListener _listener;
        private TcpClient _client;
        private Stream _stream;
        private Process _socat;
        private SerialPort _serialPort;
        private string _folder;
        private bool _isDisposed;
        #endregion

        #region Constructors
        /// <summary>
        /// A device on the network: listens on 127.0.0.1 at the given port.
        /// </summary>
        protected DeviceLink(int port)
        {
            this._listener = new TcpListener(IPAddress.Loopback, port);
            this._listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            this._listener.Start();
            Task.Run(this.AcceptLoop);
        }

        /// <summary>
        /// A device on a serial line: a pty pair, the decoder's end at DecoderPortName.
        /// </summary>
        protected DeviceLink()
        {
            this._folder = Directory.CreateTempSubdirectory("torterex-pty-").FullName;
            this.DecoderPortName = Path.Combine(this._folder, "decoder");
            string devicePortName = Path.Combine(this._folder, "device");

            ProcessStartInfo startInfo = new ProcessStartInfo("socat")
            {
                RedirectStandardError = true,
                UseShellExecute = false
            };
            startInfo.ArgumentList.Add("-d");
            startInfo.ArgumentList.Add($"pty,raw,echo=0,link={this.DecoderPortName}");
            startInfo.ArgumentList.Add($"pty,raw,echo=0,link={devicePortName}");
            this._socat = Process.Start(startInfo);
            this._socat.ErrorDataReceived += (sender, e) => { };
            this._socat.BeginErrorReadLine();

            DateTime deadline = DateTime.UtcNow.AddSeconds(10);
            while (!(File.Exists(this.DecoderPortName) && File.Exists(devicePortName)))
            {
                if (DateTime.UtcNow > deadline || this._socat.HasExited)
                {
                    throw new InvalidOperationException("socat did not make the pty pair.");
                }

                Thread.Sleep(20);
            }

            this._serialPort = new SerialPort(devicePortName);
            this._serialPort.Open();
            this._stream = this._serialPort.BaseStream;
            this._connected.Set();
            this.StartReadLoop(this._stream);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The serial port name a decoder opens; null for a network device.
        /// </summary>
        public string DecoderPortName { get; private set; }
        #endregion

        #region Public
        /// <summary>
        /// Waits for a decoder to connect (a serial line is always connected).
        /// </summary>
        public bool WaitForConnection(TimeSpan timeout)
        {
            return this._connected.Wait(timeout);
        }

        /// <summary>
        /// Closes the decoder's TCP connection, or ends the pty pair, as a device that is switched
        /// off or unplugged.
        /// </summary>
        public void Unplug()
        {
            lock (this._sendLock)
            {
                this._connected.Reset();
                this._stream = null;
                this._client?.Close();
                this._client = null;

                if (this._socat != null)
                {
                    try
                    {
                        this._socat.Kill();
                        this._socat.WaitForExit(5000);
                    }
                    catch (InvalidOperationException)
                    {
                    }

                    try
                    {
                        this._serialPort?.Close();
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        public virtual void Dispose()
        {
            this._isDisposed = true;
            this.Unplug();
            this._listener?.Stop();
            this._socat?.Dispose();

            if (this._folder != null)
            {
                try
                {
                    Directory.Delete(this._folder, true);
                }
                catch (IOException)
                {
                }
            }
        }
        #endregion

        #region Protected
        /// <summary>
        /// Called with every chunk of bytes the decoder sends.
        /// </summary>
        protected abstract void OnBytes(byte[] bytes);

        /// <summary>
        /// Called once a decoder has connected.
        /// </summary>
        protected virtual void OnConnected()
        {
        }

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
                    this._stream.Flush();
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }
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

                NetworkStream stream = client.GetStream();
                lock (this._sendLock)
                {
                    this._client?.Close();
                    this._client = client;
                    this._stream = stream;
                }

                this.OnConnected();
                this._connected.Set();
                this.StartReadLoop(stream);
            }
        }

        /// <summary>
        /// The read blocks for as long as the link lasts, so it gets a thread of its own rather
        /// than one of the pool's.
        /// </summary>
        private void StartReadLoop(Stream stream)
        {
            Thread thread = new Thread(() => this.ReadLoop(stream)) { IsBackground = true, Name = "Stand-in device read" };
            thread.Start();
        }

        private void ReadLoop(Stream stream)
        {
            byte[] buffer = new byte[4096];
            try
            {
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    this.OnBytes(buffer.Take(count).ToArray());
                }
            }
            catch
            {
                // the link was closed by Unplug or by the decoder
            }
        }
        #endregion
    }
}
