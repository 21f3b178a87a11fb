// Stand-in for a Miberen IDEC decoder on TCP port 10001 (127.0.0.1). It speaks the binary frames
// the 051 decoder reads: header B6 AB 31 E0, a 2-byte little-endian length (type + payload), a
// 2-byte type, the payload, then a CRC-32 (MSB first, polynomial 0x04C11DB7, start all ones,
// inverted) over length, type and payload, stored little-endian. It answers the status request
// (type 0x8001) with a status report that carries its clock, and sends crossing reports made from
// the transponder and crossing time a test gives it.
using System.Globalization;
using System.Text;

namespace TorteRex.Stubs.DecodersBinary
{
    public class MiberenDevice : DeviceLink
    {
        #region Constants
        public const int PORT = 10001;

        private static readonly byte[] HEADER = { 0xB6, 0xAB, 0x31, 0xE0 };
        private static readonly DateTime JAN1ST_2000 = new DateTime(2000, 1, 1);

        private const ushort STATUS_REPORT = 0x0001;
        private const ushort CROSSING_REPORT = 0x0002;
        private const ushort STATUS_REQUEST = 0x8001;
        #endregion

        #region Variables
        private readonly List<byte> _pending = new List<byte>();
        private readonly TimeSpan _clockOffset;
        private readonly SemaphoreSlim _statusRequests = new SemaphoreSlim(0);
        #endregion

        #region Constructors
        /// <summary>
        /// The device's clock runs clockOffset ahead of the host's UTC clock.
        /// </summary>
        public MiberenDevice(TimeSpan clockOffset) : base(PORT)
        {
            this._clockOffset = clockOffset;
        }
        #endregion

        #region Properties
        public DateTime DeviceClock
        {
            get
            {
                return DateTime.UtcNow + this._clockOffset;
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Waits until the decoder has asked for a status report and been answered.
        /// </summary>
        public bool WaitForStatusRequest(TimeSpan timeout)
        {
            return this._statusRequests.Wait(timeout);
        }

        /// <summary>
        /// Sends a crossing report for the transponder at the device time given (resolution
        /// 1/65536 s); passingSeconds and passingNanoseconds are the report's own counters.
        /// </summary>
        public void SendCrossing(uint transponder, DateTime crossingDeviceTime, uint passingSeconds, uint passingNanoseconds, byte rollingBytes)
        {
            TimeSpan sinceJan2000 = crossingDeviceTime - JAN1ST_2000;
            uint seconds = (uint)Math.Floor(sinceJan2000.TotalSeconds);
            uint fraction = (uint)((sinceJan2000.Ticks - seconds * TimeSpan.TicksPerSecond) * 65536 / TimeSpan.TicksPerSecond);

            List<byte> payload = new List<byte>();
            payload.AddRange(BitConverter.GetBytes(passingSeconds));
            payload.AddRange(BitConverter.GetBytes(transponder));
            payload.AddRange(BitConverter.GetBytes(passingNanoseconds));
            payload.AddRange(BitConverter.GetBytes(seconds));
            payload.AddRange(BitConverter.GetBytes(fraction | (uint)rollingBytes << 24));
            this.Send(BuildFrame(CROSSING_REPORT, payload));
        }

        /// <summary>
        /// CRC-32 as the device computes it over length, type and payload.
        /// </summary>
        public static uint CalcCRC32(IEnumerable<byte> bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= (uint)b << 24;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
                }
            }

            return crc ^ 0xFFFFFFFF;
        }
        #endregion

        #region Protected
        protected override void OnBytes(byte[] bytes)
        {
            lock (this._pending)
            {
                this._pending.AddRange(bytes);

                while (true)
                {
                    int start = IndexOfHeader(this._pending);
                    if (start < 0)
                    {
                        return;
                    }

                    this._pending.RemoveRange(0, start);
                    if (this._pending.Count < 6)
                    {
                        return;
                    }

                    int length = this._pending[4] | this._pending[5] << 8;
                    int frameLength = 4 + 2 + length + 4;
                    if (this._pending.Count < frameLength)
                    {
                        return;
                    }

                    List<byte> frame = this._pending.GetRange(0, frameLength);
                    this._pending.RemoveRange(0, frameLength);
                    this.OnFrame(frame);
                }
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Answers one request frame; a frame whose CRC does not match is ignored.
        /// </summary>
        private void OnFrame(List<byte> frame)
        {
            List<byte> body = frame.GetRange(4, frame.Count - 8);
            uint crc = BitConverter.ToUInt32(frame.GetRange(frame.Count - 4, 4).ToArray(), 0);
            if (crc != CalcCRC32(body) || body.Count < 4)
            {
                return;
            }

            ushort type = (ushort)(body[2] | body[3] << 8);
            if (type == STATUS_REQUEST)
            {
                // firmware version (18 bytes), serial number (10 bytes), then the clock as text
                List<byte> payload = new List<byte>();
                payload.AddRange(Encoding.ASCII.GetBytes("IDEC FW 2.1.4     "));
                payload.AddRange(Encoding.ASCII.GetBytes("SN00012345"));
                string clock = this.DeviceClock.ToString("HH:mm:ss.fff MMM d, yyyy", CultureInfo.InvariantCulture);
                payload.AddRange(Encoding.ASCII.GetBytes("TIMESTAMP " + clock + " UTC"));
                this.Send(BuildFrame(STATUS_REPORT, payload));
                this._statusRequests.Release();
            }
        }

        private static byte[] BuildFrame(ushort type, List<byte> payload)
        {
            List<byte> body = new List<byte>();
            body.AddRange(BitConverter.GetBytes((ushort)(2 + payload.Count)));
            body.AddRange(BitConverter.GetBytes(type));
            body.AddRange(payload);

            List<byte> frame = new List<byte>(HEADER);
            frame.AddRange(body);
            frame.AddRange(BitConverter.GetBytes(CalcCRC32(body)));
            return frame.ToArray();
        }

        private static int IndexOfHeader(List<byte> bytes)
        {
            for (int i = 0; i + 3 < bytes.Count; i++)
            {
                if (bytes[i] == HEADER[0] && bytes[i + 1] == HEADER[1] && bytes[i + 2] == HEADER[2] && bytes[i + 3] == HEADER[3])
                {
                    return i;
                }
            }

            return -1;
        }
        #endregion
    }
}
