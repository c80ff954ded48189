/*
 * Three 8-bit checksums over a byte array, each keeping its running value in a byte so sums wrap
 * modulo 256.
 */
namespace RenriLia.Basic.Common
{
    public static class ChecksumHelper
    {
        public static byte CheckSum8Xor(byte[] dataBytes)
        {
            byte checksum = 0;
            foreach (byte t in dataBytes)
                checksum ^= t;

            return checksum;
        }

        public static byte CheckSum8Modulo256(byte[] dataBytes)
        {
            byte checksum = 0;
            foreach (byte t in dataBytes)
                checksum += t;

            return (byte)(checksum % 256);
        }

        public static byte CheckSum8Complement2s(byte[] dataBytes)
        {
            byte checksum = 0;
            foreach (byte t in dataBytes)
                checksum += t;

            // Negating the sum makes sum plus checksum wrap to zero: bytes 01 02 03 sum to 06,
            // invert to F9 and give FA.
            checksum = (byte)~checksum;
            checksum++;

            return checksum;
        }
    }
}
