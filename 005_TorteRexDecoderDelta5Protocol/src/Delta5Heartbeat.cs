/*
 * Holds an array of current_rssi readings, null until assigned; the sample carries four.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5Heartbeat
    {
        // {"current_rssi":[38,58,44,43]}

        public long[] current_rssi { get; set; }
    }
}
