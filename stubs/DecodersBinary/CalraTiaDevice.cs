// Stand-in for a Calra TIA drag-race start/finish system on a serial line (115200 baud, a pty
// pair from socat). It reads the LF-terminated commands the 026 decoder writes and answers them
// (PING -> PONG, GETMODE -> MODE:n, GETSTARTMODE -> STARTMODE:n, VERSION -> H:/F:/CF:/MF:,
// GETSENSORSENABLED -> SENSORSENABLED:..., RACESTART -> RACESTART:startmode (0 when refused), RACERESET ...), and
// sends the sensor hits a test gives it as "1" + lane + sensor + five digits of milliseconds.
using System.Text;

namespace TorteRex.Stubs.DecodersBinary
{
    public class CalraTiaDevice : DeviceLink
    {
        #region Variables
        private readonly List<byte> _pending = new List<byte>();
        private readonly List<string> _commands = new List<string>();
        private readonly SemaphoreSlim _commandSignal = new SemaphoreSlim(0);
        #endregion

        #region Constructors
        public CalraTiaDevice(int startMode) : base()
        {
            this.StartMode = startMode;
        }
        #endregion

        #region Properties
        public int StartMode { get; private set; }

        /// <summary>
        /// When set, a race start is refused (answered RACESTART:0), as when a lane is not staged.
        /// </summary>
        public bool IsStartRefused { get; set; }
        #endregion

        #region Public
        /// <summary>
        /// Waits until the decoder has sent the command given.
        /// </summary>
        public bool WaitForCommand(string command, TimeSpan timeout)
        {
            DateTime deadline = DateTime.UtcNow + timeout;
            while (true)
            {
                lock (this._commands)
                {
                    if (this._commands.Contains(command))
                    {
                        return true;
                    }
                }

                TimeSpan left = deadline - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                {
                    return false;
                }

                this._commandSignal.Wait(left);
            }
        }

        /// <summary>
        /// A sensor hit: lane 1 left, 2 right; sensor 0 system light, 1 staging, 2 start, 3 60 ft,
        /// 4 mid, 5 speed trap, 6 finish; milliseconds since the start (0 reports a lost sensor).
        /// </summary>
        public void SendSensor(int lane, int sensor, int milliseconds)
        {
            this.SendLine(string.Format("1{0}{1}{2:D5}", lane, sensor, milliseconds));
        }

        public void SendLine(string line)
        {
            this.Send(Encoding.ASCII.GetBytes(line + "\n"));
        }
        #endregion

        #region Protected
        protected override void OnBytes(byte[] bytes)
        {
            List<string> commands = new List<string>();
            lock (this._pending)
            {
                foreach (byte b in bytes)
                {
                    if (b == '\n')
                    {
                        string command = Encoding.ASCII.GetString(this._pending.ToArray()).Trim();
                        this._pending.Clear();
                        if (command.Length > 0)
                        {
                            commands.Add(command);
                        }
                    }
                    else
                    {
                        this._pending.Add(b);
                    }
                }
            }

            foreach (string command in commands)
            {
                this.Answer(command);
                lock (this._commands)
                {
                    this._commands.Add(command);
                }
                this._commandSignal.Release();
            }
        }
        #endregion

        #region Private
        private void Answer(string command)
        {
            switch (command)
            {
                case "PING":
                    this.SendLine("PONG");
                    break;
                case "GETMODE":
                    this.SendLine("MODE:1");
                    break;
                case "GETCONTROLMODE":
                    this.SendLine("CONTROLMODE:0");
                    break;
                case "GETDEBUGMODE":
                    this.SendLine("DEBUGMODE:0");
                    break;
                case "GETBOARDONLYMODE":
                    this.SendLine("BOARDONLYMODE:0");
                    break;
                case "GETSTARTMODE":
                    this.SendLine("STARTMODE:" + this.StartMode);
                    break;
                case "GETSTARTDELAY":
                    this.SendLine("STARTDELAY:0.5-2.5");
                    break;
                case "GETRACETIMEOUT":
                    this.SendLine("RACETIMEOUT:30");
                    break;
                case "VERSION":
                    this.SendLine("H:1.2/F:3.4/CF:5.6/MF:7.8");
                    break;
                case "UPTIME":
                    this.SendLine("UPTIME:" + Environment.TickCount64 / 1000);
                    break;
                case "GETSENSORSENABLED":
                    this.SendLine("SENSORSENABLED:11111111");
                    break;
                case "RACESTART":
                    this.SendLine("RACESTART:" + (this.IsStartRefused ? 0 : this.StartMode));
                    break;
                case "RACERESET":
                    this.SendLine("RACERESET");
                    break;
                default:
                    if (command.StartsWith("SETSTARTMODE="))
                    {
                        this.StartMode = int.Parse(command.Substring(13));
                        this.SendLine("STARTMODE:" + this.StartMode);
                    }
                    break;
            }
        }
        #endregion
    }
}
