/*
 * Defines the field-type codes of a detection record and a plain holder for one detection: pilot,
 * real-time-clock time, decoder, detection number, peak height and flags. The holder does no
 * parsing, and each property matches one enum code.
 */
using TorteRex.Decoder.Shared;
using System.Text;

namespace TorteRex.Decoder.ImmersionLapRF.Protocol
{
    public enum ImmersionRCLapRFDetectionTypeOfField
    {
        PilotID = 0x01,
        RTCTime = 0x02,
        DecoderID = 0x20,
        DetectionNumber = 0x21,
        DetectionPeakHeight = 0x22,
        DetectionFlags = 0x23
    }
    
    public class ImmersionRCLapRFDetection
    {
        public int PilotID { get; set; }
        public long RTCTime { get; set; }
        public int DecoderID { get; set; }
        public int DetectionNumber { get; set; }
        public int DetectionPeakHeight { get; set; }
        public int DetectionFlags { get; set; }
    }
}
