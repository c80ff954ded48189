/*
 * Extension methods that convert between hex text and bytes, reading pairs of digits and writing
 * uppercase digits with no separators.
 */
using System;

namespace ZalraNor.Common
{
    public static class UtilExtensions
    {
        public static byte[] ToByteArray(this string hexString)
        {
            // For example, "0A FF" becomes "0AFF" and then {0x0A, 0xFF}. With an odd length,
            // Substring(i, 2) throws on the last character.
            hexString = hexString.Replace(" ", "");
            int length = hexString.Length;
            byte[] bytes = new byte[length / 2];
            for (int i = 0; i < length; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hexString.Substring(i, 2), 16);
            }
            return bytes;
        }

        public static string ByteArrayToString(this byte[] byteArray)
        {
            return BitConverter.ToString(byteArray).Replace("-", string.Empty);
        }
    }
}
