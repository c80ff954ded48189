/*
 * Test scenario for a Computer node. AddNodes creates it with a loopback address and a MAC, and
 * RunAsync waits for the ping to report power and then checks the Wake-on-LAN packet the node
 * sends. The constructor binds a UDP socket and points BOS_WOL_ADDRESS at it, and Dispose clears
 * the variable and closes the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using Xunit;

namespace Devices.Scenarios
{
    /// <summary>
    /// A Computer node "PC" pinging 127.0.0.1; Wake-on-LAN goes to a socket on 127.0.0.1
    /// (BOS_WOL_ADDRESS) instead of the broadcast address.
    /// </summary>
    public sealed class ComputerScenario : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS choose a free port, which the constructor then publishes.
        /// </summary>
        private readonly UdpClient mWakeOnLan = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        public ComputerScenario()
        {
            Environment.SetEnvironmentVariable("BOS_WOL_ADDRESS", "127.0.0.1:" + ((IPEndPoint)mWakeOnLan.Client.LocalEndPoint).Port);
        }

        public static void AddNodes(NodeHost parent)
        {
            var computer = parent.AddSubnode("PC", new RenriLia.Computer.Computer());
            computer.SetSetting("Address", "127.0.0.1");
            computer.SetSetting("MACAddress", "00:11:22:33:44:55");
        }

        public async Task RunAsync(NodeHost parent)
        {
            var computer = parent.GetNode("PC", true);
            // The first ping goes out 15 s after start.
            await Wait.UntilAsync(() => (bool)computer.GetValue("Power"), 30000, "power to follow the ping");

            computer.CallFunction("WakeUp");
            // Started after WakeUp, because a datagram that arrives first waits in the socket's
            // buffer.
            var receive = mWakeOnLan.ReceiveAsync();
            Assert.True(await Task.WhenAny(receive, Task.Delay(5000)) == receive, "No magic packet.");
            var packet = receive.Result.Buffer;
            // A magic packet is 6 bytes of 0xFF followed by the MAC repeated 16 times, so 6 + 16 ×
            // 6 = 102 bytes.
            Assert.Equal(102, packet.Length);
            for (var i = 0; i < 6; i++)
            {
                Assert.Equal(0xFF, packet[i]);
            }

            for (var i = 0; i < 16; i++)
            {
                // Repetition i starts at 6 + i × 6, so the last one (i = 15) covers bytes 96 to
                // 101.
                Assert.Equal(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 }, new ArraySegment<byte>(packet, 6 + i * 6, 6));
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("BOS_WOL_ADDRESS", null);
            mWakeOnLan.Close();
        }
    }
}
