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
                ushort num = (ushort)(b << 8);

                for (ushort i = 0; i < 8; i++)
                {
                    ushort num2 = (ushort)(num << 1);
                    // 4129 is the 0x1021 polynomial, XORed in only when the top bit was set before
                    // the shift.
                    ushort num3 = (Convert.ToBoolean(num & 32768)) ? ((ushort)4129) : ((ushort)0);
                    num = (ushort)(num2 ^ num3);
                }

                CRC16Table[(int)b] = num;
            }
        }

        public ushort CalcCRC16(byte[] bytes)
        {
            // The register starts at 0xFFFF, so an empty array returns 65535.
            ushort num = 65535;
            for (ushort i = 0; i < bytes.Length; i++)
            {
                // The high byte of the register picks the table entry, and each input byte is
                // XORed into the low byte after the shift.
                num = (ushort)(CRC16Table[(num >> 8) & 255] ^ (num << 8) ^ bytes[(int)i]);
            }
            return num;
        }
    }
}
