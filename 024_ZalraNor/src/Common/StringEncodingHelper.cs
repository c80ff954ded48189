/*
 * Removes characters from the end of a string one at a time until its UTF-8 encoding fits within a
 * byte limit.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZalraNor.Common
{
    public static class StringEncodingHelper
    {
        public static string GetStringByUTF8MaximumByteLength(string desiredString, int maxByteLengthInUTF8)
        {
            Encoding encoding = Encoding.UTF8;
            String tmpstring = desiredString;

            byte[] bytes = encoding.GetBytes(tmpstring);
            // For example, "héllo" is 6 bytes, so a limit of 5 drops one character and returns
            // "héll" at 5 bytes.
            while (bytes.Length > maxByteLengthInUTF8)
            {
                tmpstring = tmpstring.Remove(tmpstring.Length - 1, 1);
                bytes = encoding.GetBytes(tmpstring);
            }

            return tmpstring;
        }
    }
}
