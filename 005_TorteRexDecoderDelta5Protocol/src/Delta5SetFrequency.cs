/*
 * Plain data holder pairing a node value with a frequency, both stored as longs.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5SetFrequency
    {
        public long node { get; set; }
        public long frequency { get; set; }
    }
}
