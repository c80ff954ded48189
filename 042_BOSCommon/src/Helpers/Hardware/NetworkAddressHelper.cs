using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace BOSCommon.Helpers.Hardware
{
    /// <summary>Finds the server's own addresses.</summary>
    public static class NetworkAddressHelper
    {
        /// <summary>
        /// The IPv4 address of the first interface that is up, not loopback and has a gateway
        /// (any up interface when none has one); loopback when there is none.
        /// </summary>
        public static IPAddress GetPrimaryLocalIP()
        {
            var interfaces = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .ToList();
            var ordered = interfaces.Where(n => n.GetIPProperties().GatewayAddresses.Any(g => g.Address.AddressFamily == AddressFamily.InterNetwork && !g.Address.Equals(IPAddress.Any)))
                .Concat(interfaces);
            foreach (var nic in ordered)
            {
                var address = nic.GetIPProperties().UnicastAddresses
                    .Select(a => a.Address)
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                if (address != null)
                {
                    return address;
                }
            }
            return IPAddress.Loopback;
        }

        /// <summary>
        /// The local address the system uses to reach <paramref name="remoteAddress"/> (a UDP
        /// socket is connected, nothing is sent); the primary address when that fails.
        /// </summary>
        public static string GetLocalIP(string remoteAddress)
        {
            if (IPAddress.TryParse(remoteAddress, out IPAddress remote))
            {
                try
                {
                    using (var socket = new Socket(remote.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
                    {
                        socket.Connect(remote, 9);
                        return ((IPEndPoint)socket.LocalEndPoint).Address.ToString();
                    }
                }
                catch (SocketException)
                {
                }
            }
            return GetPrimaryLocalIP().ToString();
        }
    }
}
