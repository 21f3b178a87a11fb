/*
 * Defines the field-type codes of a status record and a plain holder for one status reading: input
 * voltage, pilot, RSSI as a float, gate state as a bool, and a count.
 */
using TorteRex.Decoder.Shared;
using System.Text;

namespace TorteRex.Decoder.ImmersionLapRF.Protocol
{
    public enum ImmersionRCLapRFStatusTypeOfField
    {
        StatusInputVoltage = 0x21,
        PilotID = 0x01,
        StatusRSSI = 0x22,
        StatusGateState = 0x23,
        StatusCount = 0x24
    }
    
    public class ImmersionRCLapRFStatus
    {
        public int StatusInputVoltage { get; set; }
        public int PilotID { get; set; }
        public float StatusRSSI { get; set; }
        public bool StatusGateState { get; set; }
        public int StatusCount { get; set; }
    }
}
