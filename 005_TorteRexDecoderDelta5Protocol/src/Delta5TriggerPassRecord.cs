/*
 * Holds a frequency and a timestamp as longs, in the shape of the sample below.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5TriggerPassRecord
    {
        // {"frequency":5658,
        //   "timestamp":1234600}

        public long frequency { get; set; }
        public long timestamp { get; set; }
    }
}
