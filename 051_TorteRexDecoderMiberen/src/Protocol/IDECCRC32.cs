/*
 * Computes a CRC-32 one byte at a time, most significant bit first, with the generator polynomial
 * 0x04C11DB7 and no lookup table; callers supply the starting value and final inversion.
 */
using System;

namespace TorteRex.Decoder.Miberen.Protocol
{
    public class IDECCRC32
    {
        public uint calc_CRC32(Byte byteInput, uint syndrome)
        {
            int i;
            uint uByte = (uint)byteInput << 24;

            syndrome ^= uByte;

            for (i = 0; i < 8; i++)
            {
                if (Convert.ToBoolean(syndrome & 0x80000000))
                {
                    syndrome = (syndrome << 1) ^ 0x04C11DB7;
                }
                else
                {
                    syndrome <<= 1;
                }
            }

            return syndrome;
        }
    }
}
