/*
 * Holds major and minor version numbers as longs, shaped like the sample below.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5GetVersion
    {
        // {"major":1,"minor":0}

        public long major { get; set; }
        public long minor { get; set; }
    }
}
