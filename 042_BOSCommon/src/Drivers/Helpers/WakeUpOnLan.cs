using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;

namespace BOSCommon.Drivers.Helpers
{
    /// <summary>
    /// Sends Wake-on-LAN magic packets: 6 bytes 0xFF then the MAC address 16 times, as a UDP
    /// broadcast to port 9. The environment variable BOS_WOL_ADDRESS ("address" or "address:port")
    /// sends it elsewhere instead, e.g. to 127.0.0.1 in tests.
    /// </summary>
    public static class WakeUpOnLan
    {
        /// <summary>
        /// Sends a magic packet for <paramref name="macAddress"/> (six hex bytes separated by ':' or
        /// '-'); a malformed address is logged on the node and nothing is sent.
        /// </summary>
        public static void WakeUp(NodeHost host, string macAddress)
        {
            try
            {
                var packet = CreateMagicPacket(macAddress);
                var target = GetTarget();
                using var client = new UdpClient();
                client.EnableBroadcast = true;
                client.Send(packet, packet.Length, target);
                host?.NodeObject?.WriteDebug(DebugLogSourceType.Network, "Wake on LAN: " + macAddress + " -> " + target);
            }
            catch (Exception ex)
            {
                host?.NodeObject?.WriteDebug(DebugLogSourceType.Error, "Wake on LAN: " + ex.Message);
            }
        }

        /// <summary>
        /// The 102-byte magic packet for <paramref name="macAddress"/>.
        /// </summary>
        public static byte[] CreateMagicPacket(string macAddress)
        {
            var parts = (macAddress ?? "").Trim().Split(':', '-');
            if (parts.Length != 6)
            {
                throw new FormatException("MAC address must have 6 bytes: " + macAddress);
            }

            var mac = new byte[6];
            for (var i = 0; i < 6; i++)
            {
                mac[i] = byte.Parse(parts[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            var packet = new byte[6 + 16 * 6];
            for (var i = 0; i < 6; i++)
            {
                packet[i] = 0xFF;
            }

            for (var i = 0; i < 16; i++)
            {
                Array.Copy(mac, 0, packet, 6 + i * 6, 6);
            }

            return packet;
        }

        private static IPEndPoint GetTarget()
        {
            var setting = Environment.GetEnvironmentVariable("BOS_WOL_ADDRESS");
            if (string.IsNullOrEmpty(setting))
            {
                return new IPEndPoint(IPAddress.Broadcast, 9);
            }

            var parts = setting.Split(':');
            return new IPEndPoint(IPAddress.Parse(parts[0]), parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 9);
        }
    }
}
