/*
 * Validates typed network addresses: IPv4 text needs four dotted parts and a successful parse, a
 * subnet mask must also be IPv4 with contiguous leading ones, and IPv6 checks only parse and
 * address family.
 */
using System.Net;
using System.Net.Sockets;

namespace BOSCommon.Helpers.Network
{
    /// <summary>Checks of the addresses typed into the network settings.</summary>
    public static class NetworkAddressValidation
    {
        /// <summary>A dotted IPv4 address of four numbers 0-255 ("192.168.1.10").</summary>
        public static bool IsValidIPv4(string text)
        {
            // Counting four parts rejects short forms that the parser accepts, such as "10.1".
            string[] parts = text?.Split('.');
            return parts != null && parts.Length == 4 && IPAddress.TryParse(text, out IPAddress address) && address.AddressFamily == AddressFamily.InterNetwork;
        }

        /// <summary>An IPv4 mask: ones followed by zeros ("255.255.255.0").</summary>
        public static bool IsValidSubnetMask(string text)
        {
            if (!IsValidIPv4(text))
            {
                return false;
            }

            byte[] bytes = IPAddress.Parse(text).GetAddressBytes();
            uint mask = (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]);
            return (~mask & (~mask + 1)) == 0;
        }

        public static bool IsValidIPv6(string text)
        {
            return IPAddress.TryParse(text ?? "", out IPAddress address) && address.AddressFamily == AddressFamily.InterNetworkV6;
        }

        public static bool IsValidIPv6PrefixLength(int length)
        {
            return length >= 0 && length <= 128;
        }
    }
}
