/*
 * Field-type codes of a state-control record, selecting race, calibration, data dump or static
 * calibration.
 */
using TorteRex.Decoder.Shared;
using System.Text;

namespace TorteRex.Decoder.ImmersionLapRF.Protocol
{
    public enum ImmersionRCLapRFStateControlTypeOfField
    {
        StateCtrlRace = 0x20,
        StateCtrlCalibration = 0x21,
        StateCtrlDataDump = 0x22,
        StateCtrlStaticCalibration = 0x23
    }
}
