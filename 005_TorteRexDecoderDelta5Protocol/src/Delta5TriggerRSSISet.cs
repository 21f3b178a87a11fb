/*
 * Pairs a node value with a trigger_rssi value, both stored as longs.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5TriggerRSSISet
    {
        public long node { get; set; }
        public long trigger_rssi { get; set; }
    }
}
