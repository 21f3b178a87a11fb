/*
 * Plain data holder carrying only a node value, stored as a long.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5CaptureTriggerRSSI
    {
        public long node { get; set; }
    }
}
