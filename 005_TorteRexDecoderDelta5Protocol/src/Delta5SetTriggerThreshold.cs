/*
 * Plain data holder carrying a single trigger_threshold value as a long.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5SetTriggerThreshold
    {
        public long trigger_threshold { get; set; }
    }
}
