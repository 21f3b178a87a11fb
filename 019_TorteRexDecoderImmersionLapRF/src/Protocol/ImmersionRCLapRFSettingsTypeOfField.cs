/*
 * Field-type codes of a settings record: pilot, name, status update period in milliseconds, save,
 * minimum lap and module enable.
 */
using TorteRex.Decoder.Shared;
using System.Text;

namespace TorteRex.Decoder.ImmersionLapRF.Protocol
{
    public enum ImmersionRCLapRFSettingsTypeOfField
    {
        PilotID = 0x01,
        SettingsName = 0x20,
        SettingsStatusUpdatePeriodMS = 0x22,
        SettingsSaveSettings = 0x25,
        SettingsMinLap = 0x26,
        SettingsModuleEnabled = 0x27
    }
}
