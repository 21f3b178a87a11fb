/*
 * Holds three long settings plus a nodes array of Delta5GetSettingsNode entries, null until
 * assigned.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5GetSettings
    {
        public long calibration_threshold { get; set; }
        public long calibration_offset { get; set; }
        public long trigger_threshold { get; set; }
        public Delta5GetSettingsNode[] nodes { get; set; }
    }
}
