// Stands in for System.Data.HashFunction.CRC's CRC (package not served here): a bitwise CRC of any
// width up to 64 bits, MSB first unless ReflectIn; the result is written least significant byte
// first in (HashSizeInBits + 7) / 8 bytes.
namespace System.Data.HashFunction.CRC
{
    internal class CRC : ICRC
    {
        private readonly CRCConfig mConfig;

        /// <summary>
        /// A null config is accepted here and fails only later in ComputeHash, whereas the
        /// library's CRC constructor throws ArgumentNullException at once.
        /// </summary>
        public CRC(CRCConfig config)
        {
            mConfig = config;
        }

        public IHashValue ComputeHash(byte[] data)
        {
            var width = mConfig.HashSizeInBits;
            var mask = width == 64 ? ulong.MaxValue : (1UL << width) - 1;
            var top = 1UL << (width - 1);
            var poly = mConfig.Polynomial & mask;
            var crc = mConfig.InitialValue & mask;

            foreach (var b in data)
            {
                var value = mConfig.ReflectIn ? Reflect(b, 8) : b;
                for (var bit = 7; bit >= 0; bit--)
                {
                    var inBit = ((value >> bit) & 1) != 0;
                    var topBit = (crc & top) != 0;
                    crc = (crc << 1) & mask;
                    if (inBit ^ topBit)
                        crc ^= poly;
                }
            }

            if (mConfig.ReflectOut)
                crc = Reflect(crc, width);
            crc = (crc ^ mConfig.XOrOut) & mask;

            var hash = new byte[(width + 7) / 8];
            for (var i = 0; i < hash.Length; i++)
                hash[i] = (byte)(crc >> (8 * i));

            return new HashValue(hash, width);
        }

        private static ulong Reflect(ulong value, int width)
        {
            ulong result = 0;
            for (var i = 0; i < width; i++)
                if ((value & (1UL << i)) != 0)
                    result |= 1UL << (width - 1 - i);
            return result;
        }
    }
}
