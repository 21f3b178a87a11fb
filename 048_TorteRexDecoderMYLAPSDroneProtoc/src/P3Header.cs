/*
 * Plain settable header fields for a P3 record; TOR holds the record type as a P3TypeOfRecord
 * code.
 */
using System;
using System.Text;

namespace TorteRex.Decoder.MYLAPSDrone.Protocol
{
    public class P3Header
    {
        public int ProtocolVersion { get; set; }
        public int Spare { get; set; }
        public int CRC { get; set; }
        public int Flags { get; set; }
        public P3TypeOfRecord TOR { get; set; }
    }
}
