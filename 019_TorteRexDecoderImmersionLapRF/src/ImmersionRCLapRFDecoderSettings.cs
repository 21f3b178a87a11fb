/*
 * Holds the decoder's settings as a list of per-pilot entries; the list is null until assigned.
 */
using TorteRex.Decoder.Shared;
using System.Collections.Generic;
using System.Text;

namespace TorteRex.Decoder.ImmersionLapRF
{
    public class ImmersionRCLapRFDecoderSettings
    {
        public List<ImmersionRCLapRFDecoderSettingsPilot> Pilots { get; set; }
    }
}
