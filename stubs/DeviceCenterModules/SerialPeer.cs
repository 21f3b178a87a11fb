// Stand-in for the serial cable and the device at its far end (the race lights of 030, the RIDE
// display board of 035): a pty pair made by socat (Debian's package). The module opens
// ModulePortName; this class holds the other end and hands every chunk the module writes to the
// device class (OnText). Unplug ends the pair and removes the port, as a cable pulled out; Plug
// makes it again under the same name.
using System.Diagnostics;
using System.IO.Ports;
using System.Text;

namespace TorteRex.Stubs.DeviceCenterModules
{
    public abstract class SerialPeer : IDisposable
    {
        #region Variables
        private readonly object _lock = new object();
        private readonly string _folder;
        private readonly string _devicePortName;
        private Process _socat;
        private SerialPort _serialPort;
        #endregion

        #region Constructors
        protected SerialPeer()
        {
            this._folder = Directory.CreateTempSubdirectory("torterex-dc-pty-").FullName;
            this.ModulePortName = Path.Combine(this._folder, "module");
            this._devicePortName = Path.Combine(this._folder, "device");
            this.Plug();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The serial port name the module is given.
        /// </summary>
        public string ModulePortName { get; private set; }
        #endregion

        #region Public
        public void Plug()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("socat")
            {
                RedirectStandardError = true,
                UseShellExecute = false
            };
            startInfo.ArgumentList.Add($"pty,raw,echo=0,link={this.ModulePortName}");
            startInfo.ArgumentList.Add($"pty,raw,echo=0,link={this._devicePortName}");
            this._socat = Process.Start(startInfo);
            this._socat.ErrorDataReceived += (sender, e) => { };
            this._socat.BeginErrorReadLine();

            DateTime deadline = DateTime.UtcNow.AddSeconds(10);
            while (!(File.Exists(this.ModulePortName) && File.Exists(this._devicePortName)))
            {
                if (DateTime.UtcNow > deadline || this._socat.HasExited)
                {
                    throw new InvalidOperationException("socat did not make the pty pair.");
                }

                Thread.Sleep(20);
            }

            this._serialPort = new SerialPort(this._devicePortName);
            this._serialPort.Open();
            SerialPort serialPort = this._serialPort;
            Task.Run(() => this.ReadLoop(serialPort));
        }

        public void Unplug()
        {
            try
            {
                this._socat?.Kill();
                this._socat?.WaitForExit(5000);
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

            File.Delete(this.ModulePortName);
            File.Delete(this._devicePortName);
            this._socat?.Dispose();
            this._socat = null;
        }

        /// <summary>
        /// Polls the condition (under the device's lock) until it holds or the timeout ends.
        /// </summary>
        public bool WaitFor(Func<bool> condition, TimeSpan timeout)
        {
            DateTime deadline = DateTime.UtcNow + timeout;
            while (true)
            {
                lock (this._lock)
                {
                    if (condition())
                    {
                        return true;
                    }
                }

                if (DateTime.UtcNow > deadline)
                {
                    return false;
                }

                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            this.Unplug();
            try
            {
                Directory.Delete(this._folder, true);
            }
            catch (IOException)
            {
            }
        }
        #endregion

        #region Protected
        /// <summary>
        /// Called (under the device's lock) with each chunk of text the module writes.
        /// </summary>
        protected abstract void OnText(string text);
        #endregion

        #region Private
        private void ReadLoop(SerialPort serialPort)
        {
            byte[] buffer = new byte[4096];
            try
            {
                int count;
                while ((count = serialPort.BaseStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    lock (this._lock)
                    {
                        this.OnText(Encoding.ASCII.GetString(buffer, 0, count));
                    }
                }
            }
            catch
            {
                // the pair was ended by Unplug
            }
        }
        #endregion
    }
}
