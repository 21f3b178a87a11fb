// Stand-in for a Chorus RF Laptimer chain on TCP port 9000: ASCII lines ending in LF, values in
// hex. "N0" enumerates the nodes ("N<count>"); "R<node|*><command>[value]" reads or sets a node
// value and is answered "S<node><command><value>" by each node addressed. Race mode 2 starts the
// race clock. Every 500 ms node 0 reports its RSSI, and laps are sent as
// "S<node>L<lap, 2 hex><milliseconds, 8 hex>" from the node numbers and race times it is given.
using System.Text;

namespace TorteRex.Stubs.DecodersText
{
    public class ChorusRFLaptimerDevice : TextDeviceStandIn
    {
        #region Constant/Read-only
        public const int PORT = 9000;
        #endregion

        #region Variables
        private readonly List<Dictionary<char, string>> _nodes = new List<Dictionary<char, string>>();
        private readonly int[] _lapCounts;
        private readonly System.Diagnostics.Stopwatch _raceClock = new System.Diagnostics.Stopwatch();
        #endregion

        #region Constructors
        /// <summary>
        /// One node for each video frequency given, in MHz.
        /// </summary>
        public ChorusRFLaptimerDevice(params int[] frequencies)
            : base(PORT, 500)
        {
            foreach (int frequency in frequencies)
            {
                this._nodes.Add(new Dictionary<char, string>()
                {
                    { 'B', "0" },
                    { 'C', "0" },
                    { 'F', frequency.ToString("X4") },
                    { 'T', "0064" },
                    { 'r', "0080" },
                    { '#', "0004" },
                    { 'v', "0100" },
                    { 'y', "1" },
                    { 'R', "0" },
                    { 'M', "00" },
                    { 'J', "00000000" },
                    { '1', "0" },
                    { 'S', "0" },
                    { 'I', "0064" },
                    { 'H', "0" }
                });
            }

            this._lapCounts = new int[frequencies.Length];
        }
        #endregion

        #region Public
        /// <summary>
        /// Sends the next lap of the given node at the given race time, in milliseconds.
        /// </summary>
        public void SendLap(int node, long raceMilliseconds)
        {
            int lap = Interlocked.Increment(ref this._lapCounts[node]);
            this.Send("S" + node + "L" + lap.ToString("X2") + raceMilliseconds.ToString("X8") + "\n");
        }
        #endregion

        #region Protected
        protected override void OnHeartbeat()
        {
            if (this._nodes.Count > 0)
            {
                this.Send("S0r" + this._nodes[0]['r'] + "\n");
            }
        }

        protected override IEnumerable<string> TakeRequests()
        {
            while (true)
            {
                int end = this._pending.IndexOf((byte)'\n');
                if (end < 0)
                {
                    yield break;
                }

                string line = Encoding.ASCII.GetString(this._pending.Take(end).ToArray());
                this._pending.RemoveRange(0, end + 1);
                yield return line;
            }
        }

        protected override void OnRequest(string request)
        {
            if (request.StartsWith("N"))
            {
                this.Send("N" + this._nodes.Count + "\n");
                return;
            }

            if (request.Length < 3 || request[0] != 'R')
            {
                return;
            }

            char command = request[2];
            string value = request.Substring(3);
            var answer = new StringBuilder();

            for (int node = 0; node < this._nodes.Count; node++)
            {
                if (request[1] != '*' && request[1] != node.ToString("X")[0])
                {
                    continue;
                }

                if (command == 't')
                {
                    answer.Append("S" + node + "t" + this._raceClock.ElapsedMilliseconds.ToString("X8") + "\n");
                    continue;
                }

                if (this._nodes[node].ContainsKey(command) == false)
                {
                    continue;
                }

                if (value.Length > 0)
                {
                    this._nodes[node][command] = value;
                }

                answer.Append("S" + node + command + this._nodes[node][command] + "\n");
            }

            if (command == 'R' && value == "2")
            {
                this._raceClock.Restart();
            }

            this.Send(answer.ToString());
        }
        #endregion
    }
}
