/*
 * Plain data holder pairing a node value with a frequency, both longs.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5FrequencySet
    {
        public long node { get; set; }
        public long frequency { get; set; }
    }
}
