// Stands for the BACnet library's address of a station: its data link kind, network number and MAC (for
// BACnet/IP the IPv4 address and UDP port, 6 bytes); a station behind a router keeps the router's address
// and its own in RoutedSource.
using System.Linq;
using System.Net;

namespace System.IO.BACnet
{
    [Serializable]
    public class BacnetAddress : IEquatable<BacnetAddress>
    {
        public BacnetAddressTypes type;
        public ushort net;
        public byte[] adr;
        public byte[] VMac;
        public BacnetAddress RoutedSource;

        public BacnetAddress(BacnetAddressTypes addressType, ushort network, byte[] address)
        {
            type = addressType;
            net = network;
            adr = address ?? new byte[0];
        }

        /// <summary>An address from its text: "ip:port" for IP (port 47808 when left out), a number for MS/TP.</summary>
        public BacnetAddress(BacnetAddressTypes addressType, string address) : this(addressType, 0, null)
        {
            if (addressType == BacnetAddressTypes.IP)
            {
                string[] parts = address.Split(':');
                adr = IPAddress.Parse(parts[0]).GetAddressBytes().Concat(PortBytes(parts.Length > 1 ? int.Parse(parts[1]) : 0xBAC0)).ToArray();
            }
            else if (addressType == BacnetAddressTypes.MSTP)
            {
                adr = new[] { byte.Parse(address) };
            }
        }

        internal static BacnetAddress FromEndPoint(IPEndPoint endPoint)
        {
            return new BacnetAddress(BacnetAddressTypes.IP, 0, endPoint.Address.GetAddressBytes().Concat(PortBytes(endPoint.Port)).ToArray());
        }

        internal IPEndPoint ToEndPoint()
        {
            return new IPEndPoint(new IPAddress(adr.Take(4).ToArray()), (adr[4] << 8) | adr[5]);
        }

        private static byte[] PortBytes(int port)
        {
            return new[] { (byte)(port >> 8), (byte)port };
        }

        public bool Equals(BacnetAddress other)
        {
            return other is not null && type == other.type && net == other.net && adr.SequenceEqual(other.adr ?? new byte[0])
                && (RoutedSource?.Equals(other.RoutedSource) ?? other.RoutedSource is null);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BacnetAddress);
        }

        public override int GetHashCode()
        {
            return adr.Aggregate((int)type * 31 + net, (hash, b) => hash * 31 + b);
        }

        public override string ToString()
        {
            string text = type == BacnetAddressTypes.IP && adr.Length == 6 ? ToEndPoint().ToString() : string.Join(" ", adr);
            return RoutedSource is null ? text : $"{RoutedSource.net}:{string.Join(" ", RoutedSource.adr)} via {text}";
        }
    }
}
