using System;
using System.Text;
using System.Linq;

namespace RenriLia.EIB.Driver.Common
{
    /// <summary>
    /// Address helper functions to convert from and to bytes or string descriptions
    /// </summary>
    public static class AddressHelper
    {
        /// <summary>
        /// Convert to individual address from to x.x.x format
        /// </summary>
        /// <param name="addressUshort">unt16 address</param>
        /// <returns>String with x.x.x adress individual /returns>
        public static string IndividualToString(ushort addressUshort)
        {
            // GetBytes follows machine byte order; on little-endian hosts [0] is the low byte.
            // Example: 0x1203 gives 1.2.3 (area high nibble, line low nibble, device low byte).
            byte[] addressBytes = BitConverter.GetBytes(addressUshort);
            byte lowByte = addressBytes[0];
            int bit4 = addressBytes[1] & 0x0F;
            int bit4high = addressBytes[1] >> 4;

            return $"{bit4high}.{bit4}.{lowByte}";
        }

        /// <summary>
        /// Converts a KNX address to a string representation based on the specified address type.
        /// </summary>
        /// <remarks>This method supports three types of conversions: <see
        /// cref="GroupAddressesType.ThreeLevel"/> formats the address in the "main/middle/sub" notation, 
        /// <see cref="GroupAddressesType.TwoLevel"/> formats the address in the "main/sub" notation, 
        /// and <see cref="GroupAddressesType.Free"/> returns the address as a decimal string.</remarks>
        /// <param name="type">The type of KNX address representation to generate. Must be one of <see
        /// cref="GroupAddressesType.ThreeLevel"/>, <see cref="GroupAddressesType.TwoLevel"/>,  or <see
        /// cref="GroupAddressesType.Free"/>.</param>
        /// <param name="address">The KNX address to be converted. This is a 16-bit unsigned integer representing the address  in a
        /// packed format.</param>
        /// <returns>A string representation of the KNX address in the specified format. Returns an empty string if <paramref
        /// name="address"/> is zero.</returns>
        public static string GroupToString(GroupAddressesType type, ushort address)
        {
            // Zero is treated as "no address", so it formats as an empty string rather than 0/0/0.
            if (address == 0)
            {
                return "";
            }
            var bytes = BitConverter.GetBytes(address);
            switch (type)
            {
                case GroupAddressesType.ThreeLevel:
                {
                    // Three-level layout is 5/3/8 bits. Example: 0x0A03 gives 1/2/3.
                    var bit3 = bytes[1] & 0x07;
                    var bit4 = bytes[1] >> 3;
                    var bit8 = bytes[0];
                    return $"{bit4}/{bit3}/{bit8}";
                }
                case GroupAddressesType.TwoLevel:
                {
                    var bit4 = bytes[1] >> 3;
                    // Two-level layout is 5/11 bits. Example: 0x0A03 gives 1/515.
                    var bit11 = ((bytes[1] & 0x07) << 8) | bytes[0];
                    return $"{bit4}/{bit11}";
                }
                case GroupAddressesType.Free:
                {
                    return address.ToString();
                }
                default:
                {
                    return address.ToString();
                }

            }
        }

        /// <summary>
        /// Convert string to a group address
        /// </summary>
        /// <param name="value">String to convert</param>
        /// <returns>Group address as ushort</returns>
        public static ushort StringToGroup(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            // Inner spaces become slashes, so "1 2 3" parses like "1/2/3".
            value = GetCorrectedValue(value);

            try
            {
                // Slash means a group address with 3 main bits shifted; dot means an individual
                // address with a 4-bit nibble, only in the three-part form.
                if (value.Contains("/") || value.Contains("."))
                {
                    int bitshift = 3;
                    string[] splitsArray;
                    if (value.Contains("/"))
                    {
                        splitsArray = value.Split('/');
                    }
                    else
                    {
                        splitsArray = value.Split('.');
                        bitshift = 4;
                    }
                    if (splitsArray.Length == 3)
                    {
                        var arr = new byte[2];
                        // shift 3 bits
                        arr[1] = (byte)(byte.Parse(splitsArray[0]) << bitshift | byte.Parse(splitsArray[1]));
                        arr[0] = byte.Parse(splitsArray[2]);

                        return BitConverter.ToUInt16(arr, 0);
                    }
                    else if (splitsArray.Length == 2)
                    {
                        var arr = new byte[2];
                        var low = ushort.Parse(splitsArray[1]);
                        // shift 3 bits
                        arr[1] = (byte)((byte.Parse(splitsArray[0]) << 3) | (low >> 8));
                        arr[0] = (byte)(low & 0xFF);

                        return BitConverter.ToUInt16(arr, 0);
                    }
                }
                // A plain number is taken as the raw 16-bit value. Any parse failure or overflow
                // falls through to 0, the same result as empty input.
                return Convert.ToUInt16(value);
            }
            catch (Exception) { }

            return 0;
        }

        public static string GetCorrectedValue(string value)
        {
            string corrected = value;

            // try removing the spaces at the begining and end
            corrected = corrected.TrimStart(' ');
            // Only spaces are trimmed; tabs and other whitespace are kept and make parsing fail.
            corrected = corrected.TrimEnd(' ');

            if (corrected.Contains(" "))
            {
                // replace all " " with "/" and try again to convert
                corrected = corrected.Replace(" ", "/");
            }

            return corrected;
        }
    }
}
