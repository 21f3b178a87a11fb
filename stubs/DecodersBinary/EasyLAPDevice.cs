// Stand-in for an EasyLAP decoder on a serial line (38400 baud, a pty pair from socat). It sends
// what the 025 decoder reads: an 11-byte time record (0x0B, 0, 0x83, the clock in whole seconds
// as a little-endian uint32, 4 spare bytes) on a timer, and a 13-byte passing record (0x0D, 0,
// 0x84, passing number, passing time in seconds, dial, transponder ID) for each passing a test
// gives it. The decoder sends nothing to the device.
namespace TorteRex.Stubs.DecodersBinary
{
    public class EasyLAPDevice : DeviceLink
    {
        #region Variables
        private readonly uint _clockStartSeconds;
        private readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        private readonly System.Threading.Timer _timeTimer;
        #endregion

        #region Constructors
        /// <summary>
        /// The device clock starts at clockStartSeconds and is sent every timeIntervalMilliseconds.
        /// </summary>
        public EasyLAPDevice(uint clockStartSeconds, int timeIntervalMilliseconds) : base()
        {
            this._clockStartSeconds = clockStartSeconds;
            this._timeTimer = new System.Threading.Timer(_ => this.SendTime(), null, 0, timeIntervalMilliseconds);
        }
        #endregion

        #region Properties
        public uint ClockSeconds
        {
            get
            {
                return this._clockStartSeconds + (uint)this._clock.Elapsed.TotalSeconds;
            }
        }
        #endregion

        #region Public
        public void SendPassing(uint passingNumber, uint passingSeconds, byte dial, byte transponderID)
        {
            List<byte> record = new List<byte> { 0x0D, 0x00, 0x84 };
            record.AddRange(BitConverter.GetBytes(passingNumber));
            record.AddRange(BitConverter.GetBytes(passingSeconds));
            record.Add(dial);
            record.Add(transponderID);
            this.Send(record.ToArray());
        }

        public override void Dispose()
        {
            this._timeTimer.Dispose();
            base.Dispose();
        }
        #endregion

        #region Protected
        protected override void OnBytes(byte[] bytes)
        {
        }
        #endregion

        #region Private
        private void SendTime()
        {
            List<byte> record = new List<byte> { 0x0B, 0x00, 0x83 };
            record.AddRange(BitConverter.GetBytes(this.ClockSeconds));
            record.AddRange(new byte[4]);
            this.Send(record.ToArray());
        }
        #endregion
    }
}
