/*
 * Computes 16-bit CRCs over byte arrays from a 256-entry lookup table. The table is static, but
 * the instance constructor fills it, so every new instance rebuilds the same entries. CalcCRC16
 * starts at 0. For each byte it indexes the table with the low byte of CRC XOR input and shifts
 * the CRC right eight bits. CalcCRC16Reverse uses the same index but XORs in the entry shifted
 * left eight bits, without shifting the CRC. An empty array yields 0 from both.
 */
namespace TorteRex.Decoder.ImmersionLapRF.Protocol
{
    public class ImmersionRCLapRFCRC16
    {
        private static readonly ushort[] table = new ushort[256];
        private const ushort polynomial = 40961;

        public ImmersionRCLapRFCRC16()
        {
            for (ushort i = 0; i < table.Length; ++i)
            {
                ushort value = 0;
                ushort temp = i;
                for (byte j = 0; j < 8; j++)
                {
                    // The table entry for byte i is built bit by bit: when the low bits of value
                    // and temp differ, the value is shifted right and XORed with the polynomial;
                    // otherwise it is only shifted.
                    if (((value ^ temp) & 0x0001) != 0)
                    {
                        value = (ushort)((value >> 1) ^ polynomial);
                    }
                    else
                    {
                        value >>= 1;
                    }

                    temp >>= 1;
                }
                table[i] = value;
            }
        }

        public ushort CalcCRC16(byte[] bytes)
        {
            ushort CRC = 0;
            for (int i = 0; i < bytes.Length; ++i)
            {
                byte index = (byte)(CRC ^ bytes[i]);
                CRC = (ushort)((CRC >> 8) ^ table[index]);
            }

            return CRC;
        }

        public ushort CalcCRC16Reverse(byte[] bytes)
        {
            ushort CRC = 0;
            for (int i = 0; i < bytes.Length; ++i)
            {
                byte index = (byte)(CRC ^ bytes[i]);
                // The table entry is shifted left by eight, so its top byte is lost when the
                // result is cast back to ushort.
                CRC = (ushort)(CRC ^ (table[index] << 8));
            }

            return CRC;
        }
    }
}
