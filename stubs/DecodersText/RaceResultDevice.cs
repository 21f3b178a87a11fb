// Stand-in for a RaceResult decoder on TCP port 3601: ';'-separated ASCII lines ending in CR LF.
// It answers SETPROTOCOL, STARTOPERATION, SETPUSHPASSINGS, GETSTATUS, GETTIME and PING, and pushes
// "#P" passing lines made from the transponder numbers and decoder times it is given. The decoder
// clock is local time starting at ClockOrigin.
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace TorteRex.Stubs.DecodersText
{
    public class RaceResultDevice : TextDeviceStandIn
    {
        #region Constant/Read-only
        public const int PORT = 3601;
        private const string EOR = "\r\n";
        #endregion

        #region Variables
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private readonly DateTime _clockOrigin;
        private long _passingNumber;
        #endregion

        #region Constructors
        public RaceResultDevice()
            : base(PORT, 0)
        {
            DateTime now = DateTime.Now;
            this._clockOrigin = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Local);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Local date and time of decoder time 0.
        /// </summary>
        public DateTime ClockOrigin
        {
            get
            {
                return this._clockOrigin;
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Pushes one passing of the given transponder at ClockOrigin plus the given seconds.
        /// </summary>
        public void SendPassing(long transponderNumber, decimal decoderSeconds)
        {
            long passingNumber = Interlocked.Increment(ref this._passingNumber);
            DateTime passingTime = this._clockOrigin.AddTicks((long)(decoderSeconds * TimeSpan.TicksPerSecond));

            // #P passing code date time strength hits transponder (6 unused) speed decoderid
            this.Send(string.Join(";", "#P", passingNumber.ToString(), transponderNumber.ToString(),
                passingTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), passingTime.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture),
                "95", "3", transponderNumber.ToString(), "0", "0", "0", "0", "0", "0", "0", "1") + EOR);
        }

        /// <summary>
        /// Sends a line as is, for records the decoder must reject.
        /// </summary>
        public void SendLine(string line)
        {
            this.Send(line + EOR);
        }
        #endregion

        #region Protected
        protected override IEnumerable<string> TakeRequests()
        {
            while (true)
            {
                int end = -1;
                for (int index = 0; index + 1 < this._pending.Count; index++)
                {
                    if (this._pending[index] == '\r' && this._pending[index + 1] == '\n')
                    {
                        end = index;
                        break;
                    }
                }

                if (end < 0)
                {
                    yield break;
                }

                string line = Encoding.ASCII.GetString(this._pending.Take(end).ToArray());
                this._pending.RemoveRange(0, end + 2);
                yield return line;
            }
        }

        protected override void OnRequest(string request)
        {
            string[] fields = request.Split(';');
            DateTime now = this._clockOrigin.AddTicks(this._clock.Elapsed.Ticks);

            switch (fields[0])
            {
                case "SETPROTOCOL":
                    this.Send("SETPROTOCOL;" + (fields.Length > 1 ? fields[1] : "2.0") + EOR);
                    break;
                case "STARTOPERATION":
                    this.Send("STARTOPERATION;OK" + EOR);
                    break;
                case "SETPUSHPASSINGS":
                    this.Send("SETPUSHPASSINGS;OK" + EOR);
                    break;
                case "GETSTATUS":
                    this.Send("GETSTATUS;" + now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ";" + now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + ";1;0;0;0;" + this._passingNumber + EOR);
                    break;
                case "GETTIME":
                    this.Send("GETTIME;" + now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ";" + now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + EOR);
                    break;
                case "PING":
                    this.Send("PING;" + EOR);
                    break;
            }
        }
        #endregion
    }
}
