/*
 * Lists the record-type codes, which run from 0xDA01 to 0xDA0E with 0xDA03 absent, and a holder
 * for a record header's length, CRC and record type. As a C# enum, TOR can still hold codes
 * outside this list.
 */
using TorteRex.Decoder.Shared;
using System.Text;

namespace TorteRex.Decoder.ImmersionLapRF.Protocol
{
    public enum ImmersionRCLapRFTypeOfRecord
    {
        RFSettings = 0xDA02,
        Detections = 0xDA09,
        Status = 0xDA0A,
        StateControl = 0xDA04,
        DataDump = 0xDA05,
        CalibrationLogs = 0xDA06,
        Settings = 0xDA07,
        Descriptor = 0xDA08,
        DetectionCount = 0xDA0B,
        GetSetTime = 0xDA0C,
        RSSI = 0xDA01,
        Network = 0xDA0D,
        GPS = 0xDA0E
    }
    
    public class ImmersionRCLapRFHeader
    {
        public int Length { get; set; }
        public int CRC { get; set; }
        public ImmersionRCLapRFTypeOfRecord TOR { get; set; }
    }
}
