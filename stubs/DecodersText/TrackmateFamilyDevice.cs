// Stand-in for a Trackmate, I-Lap or Vostok timing decoder on TCP port 5100. Frames are SOH,
// tab-separated ASCII fields, a check field and CR LF. It answers the version (33), time reset
// (11) and get time (10) requests, sends a status record every second and sends passings made
// from the transponder numbers and decoder times it is given. The check field is the family's
// literal ("2499" Trackmate, "C249" I-Lap) or, for Vostok, the CRC16 (polynomial 0x1021, start
// 0xFFFF) of the record up to and including the last tab, in hex.
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace TorteRex.Stubs.DecodersText
{
    public enum TrackmateFamily
    {
        Trackmate,
        ILap,
        Vostok
    }

    public class TrackmateFamilyDevice : TextDeviceStandIn
    {
        #region Constant/Read-only
        public const int PORT = 5100;
        private const char SOR = (char)0x01;
        private const string EOR = "\r\n";
        #endregion

        #region Variables
        private readonly TrackmateFamily _family;
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private long _recordCounter;
        private bool _corruptNextVersionReply;
        private bool _isVersionAnswered;
        #endregion

        #region Constructors
        public TrackmateFamilyDevice(TrackmateFamily family)
            : base(PORT, 1000)
        {
            this._family = family;
        }
        #endregion

        #region Public
        /// <summary>
        /// The version reply sent next carries a wrong check field, as from a device of another
        /// protocol.
        /// </summary>
        public void CorruptNextVersionReply()
        {
            this._corruptNextVersionReply = true;
        }

        /// <summary>
        /// Sends one passing of the given transponder at the given decoder time (seconds since the
        /// decoder's time reset). A corrupt passing carries a wrong check field.
        /// </summary>
        public void SendPassing(long transponderNumber, decimal decoderSeconds, bool corruptCheck = false)
        {
            string seconds = decoderSeconds.ToString("0.000000", CultureInfo.InvariantCulture);
            long counter = Interlocked.Increment(ref this._recordCounter);

            switch (this._family)
            {
                case TrackmateFamily.Trackmate:
                    // @ counter line transponder seconds raw strength
                    this.SendRecord(corruptCheck, "@", counter.ToString(), "1", transponderNumber.ToString(), seconds, "0", "90");
                    break;
                case TrackmateFamily.ILap:
                    // @ counter ordinal transponder seconds nanoseconds milliseconds
                    this.SendRecord(corruptCheck, "@", counter.ToString(), counter.ToString(), transponderNumber.ToString(), seconds, "0", "0");
                    break;
                case TrackmateFamily.Vostok:
                    // @ message type, decoder id, transponder, seconds, edge type, edge number
                    this.SendRecord(corruptCheck, "@", "1", "1", transponderNumber.ToString(), seconds, "0", counter.ToString());
                    break;
            }
        }

        /// <summary>
        /// The family's check field for a record body (the fields without SOH, the last tab
        /// included).
        /// </summary>
        public static string CheckField(TrackmateFamily family, string bodyWithLastTab)
        {
            switch (family)
            {
                case TrackmateFamily.Trackmate:
                    return "C2499";
                case TrackmateFamily.ILap:
                    return "CC249";
                default:
                    return "C" + CRC16(Encoding.ASCII.GetBytes(bodyWithLastTab)).ToString("X4");
            }
        }

        /// <summary>
        /// CRC16, polynomial 0x1021, start 0xFFFF, message bits shifted in from the right.
        /// </summary>
        public static ushort CRC16(byte[] bytes)
        {
            int crc = 0xFFFF;
            foreach (byte b in bytes)
            {
                for (int bit = 7; bit >= 0; bit--)
                {
                    bool top = (crc & 0x8000) != 0;
                    crc = ((crc << 1) | ((b >> bit) & 1)) & 0xFFFF;
                    if (top)
                    {
                        crc ^= 0x1021;
                    }
                }
            }

            return (ushort)crc;
        }
        #endregion

        #region Protected
        protected override IEnumerable<string> TakeRequests()
        {
            while (true)
            {
                int end = IndexOfEOR(this._pending);
                if (end < 0)
                {
                    yield break;
                }

                string frame = Encoding.ASCII.GetString(this._pending.Take(end).ToArray());
                this._pending.RemoveRange(0, end + 2);
                int start = frame.IndexOf(SOR);
                if (start >= 0)
                {
                    yield return frame.Substring(start + 1);
                }
            }
        }

        /// <summary>
        /// Requests are "?" then fields split by ',' (Trackmate) or ';' (I-Lap, Vostok); field 3
        /// is the command code.
        /// </summary>
        protected override void OnRequest(string request)
        {
            string[] fields = request.Split(',', ';');
            if (fields.Length < 4 || fields[0] != "?")
            {
                return;
            }

            long counter = Interlocked.Increment(ref this._recordCounter);
            switch (fields[3])
            {
                case "33":
                    this.SendVersion(counter);
                    this._isVersionAnswered = true;
                    break;
                case "11":
                    this._clock.Restart();
                    this.SendRecord(false, "$", counter.ToString(), "0", "11", "0.000000");
                    break;
                case "10":
                    this.SendRecord(false, "$", counter.ToString(), "0", "10", this.Seconds());
                    break;
            }
        }

        protected override void OnConnected()
        {
            this._isVersionAnswered = false;
        }

        /// <summary>
        /// Status records start once the decoder has asked for the version, so the version reply
        /// is the first record of a connection.
        /// </summary>
        protected override void OnHeartbeat()
        {
            if (this._isVersionAnswered == false)
            {
                return;
            }

            long counter = Interlocked.Increment(ref this._recordCounter);
            this.SendRecord(false, "#", counter.ToString(), "0", "12", this.Seconds());
        }
        #endregion

        #region Private
        private void SendVersion(long counter)
        {
            bool corrupt = this._corruptNextVersionReply;
            this._corruptNextVersionReply = false;

            switch (this._family)
            {
                case TrackmateFamily.Trackmate:
                    this.SendRecord(corrupt, "$", counter.ToString(), "33", "0");
                    break;
                case TrackmateFamily.ILap:
                    this.SendRecord(corrupt, "$", counter.ToString(), "33", "'I-LapRc Decoder'.'2.1'");
                    break;
                case TrackmateFamily.Vostok:
                    this.SendRecord(corrupt, "$", counter.ToString(), "F", "33", "IDPRO", "'4.6.94'");
                    break;
            }
        }

        private void SendRecord(bool corruptCheck, params string[] fields)
        {
            string body = string.Join("\t", fields) + "\t";
            string check = CheckField(this._family, body);
            if (corruptCheck)
            {
                check = check.Substring(0, check.Length - 1) + (check.EndsWith("0") ? "1" : "0");
            }

            this.Send(SOR + body + check + EOR);
        }

        private string Seconds()
        {
            return ((decimal)this._clock.Elapsed.Ticks / TimeSpan.TicksPerSecond).ToString("0.000000", CultureInfo.InvariantCulture);
        }

        private static int IndexOfEOR(List<byte> bytes)
        {
            for (int index = 0; index + 1 < bytes.Count; index++)
            {
                if (bytes[index] == '\r' && bytes[index + 1] == '\n')
                {
                    return index;
                }
            }

            return -1;
        }
        #endregion
    }
}
