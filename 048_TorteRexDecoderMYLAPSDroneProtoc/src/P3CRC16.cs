/*
 * Computes a 16-bit CRC of a byte array from a 256-entry table built once in the constructor with
 * polynomial 0x1021; CalcCRC16 starts at 0xFFFF, so an empty array gives 0xFFFF.
 */
using System;
using System.Text;

namespace TorteRex.Decoder.MYLAPSDrone.Protocol
{
    public class P3CRC16
    {
        private UInt16[] crc16Table = new UInt16[256];

        public P3CRC16()
        {
            for(UInt16 i = 0; i < 256; i++)
            {
                UInt16 j;
                UInt16 actual_crc16 = (UInt16)(i << 8);
                for(j = 0; j < 8; j++)
                {
                    UInt16 Temp1 = (UInt16)(actual_crc16 << 1);
                    UInt16 Temp2 = (UInt16)(Convert.ToBoolean(actual_crc16 & 0x8000) ? 0x1021 : 0);
                    actual_crc16 = (UInt16)(Temp1 ^ Temp2);
                }
                crc16Table[i] = actual_crc16;
            }
        }

        public UInt16 CalcCRC16(byte[] bytes)
        {
            UInt16 crc = 0xFFFF;
            UInt16 i;
            for(i=0; i<bytes.Length; i++)
            {
                // The old high byte indexes the table, and the input byte is XORed into the
                // shifted result.
                crc = (UInt16)(crc16Table[(UInt16)(((crc & 0xFF00) >> 8) & 0xFF)] ^ (crc << 8) ^ bytes[i]);
            }
            return crc;
        }
    }
}
