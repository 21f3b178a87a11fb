/*
 * Plain settings record for one pilot (identifier, enabled flag, band/channel label, frequency,
 * gain and threshold) with no validation and no change notification.
 */
using TorteRex.Decoder.Shared;
using System.Text;

namespace TorteRex.Decoder.ImmersionLapRF
{
    public class ImmersionRCLapRFDecoderSettingsPilot
    {
        public int PilotID { get; set; }
        public bool IsEnabled { get; set; }

        public string BandChannelDisplay { get; set; }
        public long Frequency { get; set; }

        public int Gain { get; set; }
        public float Threshold { get; set; }
    }
}
