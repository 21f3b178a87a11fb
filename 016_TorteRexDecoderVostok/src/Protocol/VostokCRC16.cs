/*
 * Computes a 16-bit checksum with polynomial 0x1021: the constructor fills a 256-entry lookup
 * table once, and CalcCRC16 folds each byte through it, starting from 0xFFFF.
 */
using System;

namespace TorteRex.Decoder.Vostok.Protocol;

public class VostokCRC16
{
    private ushort[] CRC16Table = new ushort[256];

    public VostokCRC16()
    {
        for (ushort i = 0; i < 256; i++)
        {
            ushort j;
            ushort value = (ushort)(i << 8);
            
            for (j = 0; j < 8; j++)
            {
                ushort value1 = (ushort)(value << 1);
                // When the top bit is about to be shifted out, the polynomial is XORed into the
                // shifted value.
                ushort value2 = Convert.ToBoolean(value & 0x8000) ? (ushort)0x1021 : (ushort)0;
                value = (ushort)(value1 ^ value2);
            }

            CRC16Table[i] = value;
        }
    }

    public ushort CalcCRC16(byte[] bytes)
    {
        ushort result = 0xFFFF;
        
        for (ushort i = 0; i < bytes.Length; i++)
        {
            ushort value1 = CRC16Table[(ushort)(result >> 8) & 0xFF];
            // The input byte is XORed into the low bits after the table step.
            result = (ushort)((ushort)(value1 ^ (result << 8)) ^ bytes[i]);
        }

        return result;
    }
}
