/*
 * Parses a string of contiguous hex digit pairs into bytes; null, empty, odd-length or non-hex
 * input, spaces included, yields an empty array rather than a partial one.
 */
using System;
using System.Linq;

namespace RenriLia.Basic.Common
{
    public class StringHelper
    {
        public static byte[] StringToByteArray(string hex)
        {
            if (string.IsNullOrEmpty(hex))
                return [];
            
            try
            {
                return Enumerable.Range(0, hex.Length)
                    .Where(x => x % 2 == 0)
                    .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                    .ToArray();
            }
            catch (Exception)
            {
                return [];
            }
        }
    }
}
