/*
 * Computes a 16-bit CRC over a byte range in the constructor, starting from zero. ToUInt16 then
 * returns that value with all 16 bits reversed.
 */
using System;

namespace Miretra.BoschNursecallTester
{
    class Crc16Kermit
    {
        private UInt16 crc;

        public Crc16Kermit(byte[] data, int index, int length)
        {
            for (int i = 0; i < length; i++)
            {
                var b = data[i + index];
                Calculate(b);
            }
        }

        public UInt16 ToUInt16()
        {
            // Reflecting each byte and swapping the two bytes reverses the whole 16-bit value,
            // e.g. 0x0001 becomes 0x8000.
            return (UInt16)(Reflect((byte)(crc >> 8)) | (Reflect((byte)(crc)) << 8));
        }

        private byte Reflect(byte b)
        {
            // reverse the bits in the byte
            b = (byte)(((b >> 4) & 0x0f) | ((b << 4) & 0xf0));
            b = (byte)(((b << 2) & 0xcc) | ((b >> 2) & 0x33));
            b = (byte)(((b << 1) & 0xaa) | ((b >> 1) & 0x55));
            return b;
        }

        private void Calculate(byte b)
        {
            b = Reflect(b);
            // The byte swap and the following xor steps apply polynomial 0x1021 one byte at a time
            // without a lookup table. Each input byte is bit-reversed first.
            crc = (UInt16)((byte)(crc >> 8) | (crc << 8));
            crc ^= b;
            crc ^= (UInt16)(((crc & 0xff) >> 4));
            crc ^= (UInt16)(crc << 8 << 4);
            crc ^= (UInt16)(((crc & 0xff) << 4) << 1);
        }
    }
}
