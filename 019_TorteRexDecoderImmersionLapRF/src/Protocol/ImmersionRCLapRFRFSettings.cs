/*
 * Defines the field-type codes of an RF-settings record and a plain holder for one pilot's values.
 * Enable, channel, band, gain and frequency are integers and threshold is a float, whereas
 * ImmersionRCLapRFPilot keeps band, channel and frequency as long and enabled as bool.
 */
using TorteRex.Decoder.Shared;
using System.Text;

namespace TorteRex.Decoder.ImmersionLapRF.Protocol
{
    public enum ImmersionRCLapRFRFSettingsTypeOfField
    {
        PilotID = 0x01,
        RFSettingsEnable = 0x20,
        RFSettingsChannel = 0x21,
        RFSettingsBand = 0x22,
        RFSettingsThreshold = 0x23,
        RFSettingsGain = 0x24,
        RFSettingsFrequency = 0x25
    }
    
    public class ImmersionRCLapRFRFSettings
    {
        public int PilotID { get; set; }
        public int RFSettingsEnable { get; set; }
        public int RFSettingsChannel { get; set; }
        public int RFSettingsBand { get; set; }
        public float RFSettingsThreshold { get; set; }
        public int RFSettingsGain { get; set; }
        public int RFSettingsFrequency { get; set; }
    }
}
