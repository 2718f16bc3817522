/*
 * Computes a table-driven CRC-16 with polynomial 0x1021, most significant bit first. A 256-entry
 * table is built once when the type is first used, so each data byte costs one lookup, one shift
 * and one XOR.
 */
namespace Melvinor
{
    /// <summary>
    /// CRC-16 of firmware headers and binaries: CCITT polynomial 0x1021, most significant bit first, from a seed.
    /// </summary>
    public static class Crc16
    {
        private const ushort Polynomial = 0x1021;
        private static readonly ushort[] table = CreateTable();

        public static ushort ComputeChecksum(ushort seed, byte[] data, int offset, int count)
        {
            ushort crc = seed;
            for (int i = offset; i < offset + count; i++)
                crc = (ushort)((crc << 8) ^ table[(crc >> 8) ^ data[i]]);
            return crc;
        }

        private static ushort[] CreateTable()
        {
            ushort[] t = new ushort[256];
            for (int i = 0; i < 256; i++)
            {
                int v = i << 8;
                for (int b = 0; b < 8; b++)
                    v = (v & 0x8000) != 0 ? (v << 1) ^ Polynomial : v << 1;
                t[i] = (ushort)v;
            }
            return t;
        }
    }
}
