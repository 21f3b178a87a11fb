/*
 * Computes a 16-bit checksum over a byte array, starting from 65535, with a 256-entry table built
 * once in the constructor.
 */
using System;
using System.Text;

namespace TorteRex.Decoder.MYLAPSTranX2.Protocols
{
    public class EnhancedCRC16
    {
        //Polynomial used 0x1021
        private ushort[] CRC16Table = new ushort[256];

        public EnhancedCRC16()
        {
            for (ushort b = 0; b < 256; b++)
            {
                ushort entry = (ushort)(b << 8);

                for (ushort i = 0; i < 8; i++)
                {
                    ushort shifted = (ushort)(entry << 1);
                    // When bit 15 is set, the polynomial is XORed into the shifted value.
                    ushort polynomialTerm = (Convert.ToBoolean(entry & 32768)) ? ((ushort)4129) : ((ushort)0);
                    entry = (ushort)(shifted ^ polynomialTerm);
                }

                CRC16Table[b] = entry;
            }
        }

        public ushort CalcCRC16(byte[] bytes)
        {
            ushort crc = 65535;
            for (ushort i = 0; i < bytes.Length; i++)
            {
                // The high byte of the CRC indexes the table, and the input byte is XORed into the
                // low byte of the shifted CRC rather than into the index.
                crc = (ushort)(CRC16Table[(crc >> 8) & 255] ^ (crc << 8) ^ bytes[i]);
            }
            return crc;
        }
    }
}
