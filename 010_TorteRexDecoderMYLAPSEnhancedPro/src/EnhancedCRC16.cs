/*
 * Computes a 16-bit checksum: the constructor builds a 256-entry table once, which CalcCRC16
 * reuses, starting at 0xFFFF without a final XOR.
 */
using System;

namespace TorteRex.Decoder.MYLAPSEnhanced.Protocol;

public class EnhancedCRC16
{
    private ushort[] CRC16Table = new ushort[256];

    public EnhancedCRC16()
    {
        for (ushort i = 0; i < 256; i++)
        {
            ushort bit;
            ushort entry = (ushort)(i << 8);

            for (bit = 0; bit < 8; bit++)
            {
                ushort shifted = (ushort)(entry << 1);
                // A set top bit means the polynomial 0x1021 is XORed in after the shift.
                ushort polynomialTerm = Convert.ToBoolean(entry & 0x8000) ? (ushort)0x1021 : (ushort)0;
                entry = (ushort)(shifted ^ polynomialTerm);
            }

            CRC16Table[i] = entry;
        }
    }

    public ushort CalcCRC16(byte[] bytes)
    {
        ushort checksum = 0xFFFF;
        for (ushort i = 0; i < bytes.Length; i++)
        {
            // The old high byte selects the table entry, and the input byte is XORed into the low
            // byte after the shift.
            checksum = (ushort)(CRC16Table[(ushort)((checksum >> 8) & 0xFF)] ^ (ushort)(checksum << 8) ^ bytes[i]);
        }
        return checksum;
    }
}
