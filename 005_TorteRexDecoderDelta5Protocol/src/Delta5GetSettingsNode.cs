/*
 * One element of Delta5GetSettings.nodes, holding a frequency plus current and trigger RSSI
 * values.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5GetSettingsNode
    {
        public long frequency { get; set; }
        public long current_rssi { get; set; }
        public long trigger_rssi { get; set; }
    }
}
