/*
 * Plain data holder carrying a single timestamp value as a long.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5GetTimestamp
    {
        public long timestamp { get; set; }
    }
}
