/*
 * Computes a 16-bit CRC over a byte slice, starting from a zero register. The constructor feeds
 * each byte through Calculate, which reverses the byte's bits before mixing it into the register,
 * and ToUInt16 reverses and swaps the two result bytes.
 */
using System;

namespace Miretra.ProtocolTester {
    class Crc16Kermit {
        private ushort crc = 0;

        public Crc16Kermit(byte[] data, int index, int length) {
            for (int i = 0; i < length; i++)  {
                byte b = data[i + index];
                Calculate(b);
            }
        }

        public ushort ToUInt16() {
            // Byte swap and reverse each is done here only!
            return (ushort)(Reflect((byte)(crc >> 8)) | (Reflect((byte)crc) << 8));
        }

        // Reverse byte algorithm
        private byte Reflect(byte b) {
            // Swaps nibbles, then bit pairs, then single bits, so bit 0 ends up at bit 7: 0x01
            // becomes 0x10, then 0x40, then 0x80.
            b = (byte)((b >> 4) | (b << 4));
            b = (byte)(((b << 2) & 0xcc) | ((b >> 2) & 0x33));
            b = (byte)(((b << 1) & 0xaa) | ((b >> 1) & 0x55));
            return b;
        }

        // crc calculation
        private void Calculate(byte b) {
            b = Reflect(b);
            crc = (ushort)(((byte)(crc >> 8)) | (crc << 8));
            crc ^= b;
            crc ^= (ushort)((crc & 0xff) >> 4);
            crc ^= (ushort)((crc << 8) << 4);
            crc ^= (ushort)(((crc & 0xff) << 4) << 1);
        }
    }
}
