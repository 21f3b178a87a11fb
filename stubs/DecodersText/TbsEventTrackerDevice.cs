// Stand-in for a TBS EventTracker on TCP port 8711: one JSON object a line, ending in CR LF.
// On connect and on each {"Ping":...} from the decoder, and every second, it sends its status
// (eight receiver channels, read options, State, time stamp); it sends passings made from the
// receiver numbers and decoder times it is given, with the channel that receiver is set to. A
// channel or option change is answered with State "Busy" while it is applied, then "Ready".
using System.Globalization;
using System.Text;

namespace TorteRex.Stubs.DecodersText
{
    public class TbsEventTrackerDevice : TextDeviceStandIn
    {
        #region Constant/Read-only
        public const int PORT = 8711;
        private const string EOR = "\r\n";
        #endregion

        #region Variables
        private readonly string[] _frequencies = new string[] { "R1", "R2", "R3", "R4", "R5", "R6", "R7", "R8" };
        private readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        private bool _isApplyingChange;
        #endregion

        #region Constructors
        public TbsEventTrackerDevice()
            : base(PORT, 1000)
        {
        }
        #endregion

        #region Public
        /// <summary>
        /// Sends one passing seen by the given receiver (1 to 8) at the given decoder time.
        /// </summary>
        public void SendPassing(int receiver, decimal decoderSeconds)
        {
            this.Send("{\"Receiver\":" + receiver + ",\"Frq\":\"" + this._frequencies[receiver - 1] + "\",\"TimeStamp\":\"" + FormatTimeStamp(TimeSpan.FromTicks((long)(decoderSeconds * TimeSpan.TicksPerSecond))) + "\"}" + EOR);
        }

        /// <summary>
        /// The channel name receiver 1 to 8 is set to, e.g. "R1".
        /// </summary>
        public string GetFrequency(int receiver)
        {
            return this._frequencies[receiver - 1];
        }
        #endregion

        #region Protected
        protected override void OnConnected()
        {
            this.SendStatus();
        }

        protected override void OnHeartbeat()
        {
            this.SendStatus();
        }

        /// <summary>
        /// The decoder writes JSON objects with no line end, so a request ends at '}'.
        /// </summary>
        protected override IEnumerable<string> TakeRequests()
        {
            while (true)
            {
                int end = this._pending.IndexOf((byte)'}');
                if (end < 0)
                {
                    yield break;
                }

                string request = Encoding.ASCII.GetString(this._pending.Take(end + 1).ToArray()).Trim();
                this._pending.RemoveRange(0, end + 1);
                yield return request;
            }
        }

        protected override void OnRequest(string request)
        {
            if (request.Contains("\"Ping\""))
            {
                this.SendStatus();
            }
            else if (request.Contains("\":\""))
            {
                // Any other object with values is a channel (RXCh1..8) or option change.
                this._isApplyingChange = true;
                this.SendStatus();
                for (int receiver = 1; receiver <= 8; receiver++)
                {
                    string key = "\"RXCh" + receiver + "\":\"";
                    int index = request.IndexOf(key);
                    if (index >= 0)
                    {
                        int start = index + key.Length;
                        this._frequencies[receiver - 1] = request.Substring(start, request.IndexOf('"', start) - start);
                    }
                }

                this._isApplyingChange = false;
                this.SendStatus();
            }
        }
        #endregion

        #region Private
        private void SendStatus()
        {
            var status = new StringBuilder("{\"FWVersion\":\"1.0\"");
            for (int receiver = 1; receiver <= 8; receiver++)
            {
                status.Append(",\"Frq" + receiver + "\":\"" + this._frequencies[receiver - 1] + "\",\"State_R" + receiver + "\":\"1\"");
            }

            status.Append(",\"RssiMode\":\"1\",\"SRSValue\":\"70\",\"SRSConnexValue\":\"70\",\"FastReadMode\":\"1\",\"FastReadValue\":\"20\",\"RssiSelection\":\"1\",\"RssiManualValue\":\"250\",\"RssiConnexManualValue\":\"250\"");
            status.Append(",\"State\":\"" + (this._isApplyingChange ? "Busy" : "Ready") + "\"");
            status.Append(",\"TimeStamp\":\"" + FormatTimeStamp(this._clock.Elapsed) + "\"}");
            this.Send(status + EOR);
        }

        private static string FormatTimeStamp(TimeSpan timeSpan)
        {
            return timeSpan.ToString("c", CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
