// Stand-in for an ImmersionRC LapRF timing gate on TCP port 5403 (127.0.0.1). It speaks the
// binary frames the 019 decoder reads and writes: SOR 0x5A, a 2-byte little-endian length (whole
// frame), a 2-byte CRC16 (computed with the CRC field zeroed), a 2-byte record type, then fields
// (id, length, value), then EOR 0x5B; SOR/EOR/ESC inside the frame are escaped as ESC, byte+0x40.
// It answers the descriptor, RF settings and time requests, and sends detections made from the
// pilot, time and detection number a test gives it.
namespace TorteRex.Stubs.DecodersBinary
{
    public class LapRFDevice : DeviceLink
    {
        #region Constants
        public const int PORT = 5403;

        private const byte SOR = 0x5A;
        private const byte EOR = 0x5B;
        private const byte ESC = 0x5C;
        private const byte ESC_OFFSET = 0x40;

        private const ushort RF_SETTINGS = 0xDA02;
        private const ushort DESCRIPTOR = 0xDA08;
        private const ushort DETECTIONS = 0xDA09;
        private const ushort GET_SET_TIME = 0xDA0C;
        #endregion

        #region Variables
        private readonly List<byte> _pending = new List<byte>();
        private readonly long _clockStartMicroseconds;
        private readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        private readonly SemaphoreSlim _timeRequests = new SemaphoreSlim(0);
        #endregion

        #region Constructors
        /// <summary>
        /// The gate's real-time clock starts at clockStartMicroseconds. Pilot slot n (1..8) is on
        /// band bands[n-1], channel n, frequency frequencies[n-1].
        /// </summary>
        public LapRFDevice(long clockStartMicroseconds, short[] bands, short[] frequencies) : base(PORT)
        {
            this._clockStartMicroseconds = clockStartMicroseconds;
            this.Bands = bands;
            this.Frequencies = frequencies;
        }
        #endregion

        #region Properties
        public short[] Bands { get; private set; }

        public short[] Frequencies { get; private set; }

        /// <summary>
        /// The gate's clock now, in microseconds.
        /// </summary>
        public long RTCMicroseconds
        {
            get
            {
                return this._clockStartMicroseconds + this._clock.Elapsed.Ticks / 10;
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Waits until the decoder has asked for the gate's time and been answered.
        /// </summary>
        public bool WaitForTimeRequest(TimeSpan timeout)
        {
            return this._timeRequests.Wait(timeout);
        }

        /// <summary>
        /// Sends a detection; with a wrong CRC when isCRCBroken.
        /// </summary>
        public void SendDetection(byte pilotID, long rtcMicroseconds, int detectionNumber, short peakHeight, bool isCRCBroken = false)
        {
            List<byte> fields = new List<byte>();
            AddField(fields, 0x01, new byte[] { pilotID });
            AddField(fields, 0x02, BitConverter.GetBytes(rtcMicroseconds));
            AddField(fields, 0x20, BitConverter.GetBytes(1));
            AddField(fields, 0x21, BitConverter.GetBytes(detectionNumber));
            AddField(fields, 0x22, BitConverter.GetBytes(peakHeight));
            AddField(fields, 0x23, BitConverter.GetBytes((short)0));
            this.Send(BuildFrame(DETECTIONS, fields, isCRCBroken));
        }

        /// <summary>
        /// CRC16 as the gate computes it: reflected polynomial 0xA001, starting at 0.
        /// </summary>
        public static ushort CalcCRC16(IEnumerable<byte> bytes)
        {
            ushort crc = 0;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }

            return crc;
        }
        #endregion

        #region Protected
        protected override void OnBytes(byte[] bytes)
        {
            lock (this._pending)
            {
                foreach (byte b in bytes)
                {
                    if (b == SOR)
                    {
                        this._pending.Clear();
                    }

                    this._pending.Add(b);

                    if (b == EOR && this._pending[0] == SOR)
                    {
                        this.OnFrame(Unescape(this._pending));
                        this._pending.Clear();
                    }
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
            if (frame.Count < 8)
            {
                return;
            }

            ushort crc = (ushort)(frame[3] | frame[4] << 8);
            frame[3] = 0;
            frame[4] = 0;
            if (crc != CalcCRC16(frame))
            {
                return;
            }

            ushort recordType = (ushort)(frame[5] | frame[6] << 8);
            switch (recordType)
            {
                case DESCRIPTOR:
                    {
                        List<byte> fields = new List<byte>();
                        // system version 1.0.0.9, revision first
                        AddField(fields, 0x20, new byte[] { 9, 0, 0, 1 });
                        AddField(fields, 0x21, new byte[] { 1 });
                        this.Send(BuildFrame(DESCRIPTOR, fields, false));
                        break;
                    }
                case RF_SETTINGS:
                    {
                        // one reply a pilot slot asked for (field 0x01 holds the slot)
                        for (int i = 7; i + 2 < frame.Count; i += 3)
                        {
                            if (frame[i] != 0x01)
                            {
                                continue;
                            }

                            int slot = frame[i + 2];
                            if (slot < 1 || slot > this.Bands.Length)
                            {
                                continue;
                            }

                            List<byte> fields = new List<byte>();
                            AddField(fields, 0x01, new byte[] { (byte)slot });
                            AddField(fields, 0x20, BitConverter.GetBytes((short)1));
                            AddField(fields, 0x21, BitConverter.GetBytes((short)slot));
                            AddField(fields, 0x22, BitConverter.GetBytes(this.Bands[slot - 1]));
                            AddField(fields, 0x23, BitConverter.GetBytes(900f));
                            AddField(fields, 0x24, BitConverter.GetBytes((short)50));
                            AddField(fields, 0x25, BitConverter.GetBytes(this.Frequencies[slot - 1]));
                            this.Send(BuildFrame(RF_SETTINGS, fields, false));
                        }
                        break;
                    }
                case GET_SET_TIME:
                    {
                        // firmware 1.0.0.9 answers the time in milliseconds
                        List<byte> fields = new List<byte>();
                        AddField(fields, 0x02, BitConverter.GetBytes(this.RTCMicroseconds / 1000));
                        this.Send(BuildFrame(GET_SET_TIME, fields, false));
                        this._timeRequests.Release();
                        break;
                    }
                default:
                    break;
            }
        }

        private static void AddField(List<byte> fields, byte id, byte[] value)
        {
            fields.Add(id);
            fields.Add((byte)value.Length);
            fields.AddRange(value);
        }

        private static byte[] BuildFrame(ushort recordType, List<byte> fields, bool isCRCBroken)
        {
            List<byte> frame = new List<byte> { SOR, 0, 0, 0, 0 };
            frame.AddRange(BitConverter.GetBytes(recordType));
            frame.AddRange(fields);
            frame.Add(EOR);

            byte[] length = BitConverter.GetBytes((ushort)frame.Count);
            frame[1] = length[0];
            frame[2] = length[1];

            ushort crc = CalcCRC16(frame);
            if (isCRCBroken)
            {
                crc ^= 0x0101;
            }

            frame[3] = (byte)(crc & 0xFF);
            frame[4] = (byte)(crc >> 8);

            List<byte> escaped = new List<byte> { SOR };
            for (int i = 1; i < frame.Count - 1; i++)
            {
                if (frame[i] == SOR || frame[i] == EOR || frame[i] == ESC)
                {
                    escaped.Add(ESC);
                    escaped.Add((byte)(frame[i] + ESC_OFFSET));
                }
                else
                {
                    escaped.Add(frame[i]);
                }
            }

            escaped.Add(EOR);
            return escaped.ToArray();
        }

        private static List<byte> Unescape(List<byte> frame)
        {
            List<byte> bytes = new List<byte>();
            bool isEscaped = false;
            foreach (byte b in frame)
            {
                if (b == ESC)
                {
                    isEscaped = true;
                }
                else if (isEscaped)
                {
                    bytes.Add((byte)(b - ESC_OFFSET));
                    isEscaped = false;
                }
                else
                {
                    bytes.Add(b);
                }
            }

            return bytes;
        }
        #endregion
    }
}
