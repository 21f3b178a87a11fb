/*
 * Version information from a descriptor record: the field-type codes for system and protocol
 * version, plus a plain holder for major, minor, build, revision and protocol-version numbers.
 */
using TorteRex.Decoder.Shared;
using System.Text;

namespace TorteRex.Decoder.ImmersionLapRF.Protocol
{
    public enum ImmersionRCLapRFDescriptiorTypeOfField
    {
        SystemVersion = 0x20,
        ProtocolVersion = 0x21
    }
    
    public class ImmersionRCLapRFDescriptor
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }
        public int Revision { get; set; }
        public int ProtocolVersion { get; set; }
    }
}
