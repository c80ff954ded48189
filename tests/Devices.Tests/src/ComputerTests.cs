using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace Devices.Tests
{
    public class ComputerTests
    {
        [Fact]
        public async Task A_computer_node_reports_power_from_ping_and_sends_a_magic_packet()
        {
            // Wake-on-LAN goes to this socket on 127.0.0.1 instead of the broadcast address.
            using var wol = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            Environment.SetEnvironmentVariable("BOS_WOL_ADDRESS", "127.0.0.1:" + ((IPEndPoint)wol.Client.LocalEndPoint).Port);
            try
            {
                using var server = new ServerFixture();
                var computer = server.Devices.AddSubnode("PC", new RenriLia.Computer.Computer());
                computer.SetSetting("Address", "127.0.0.1");
                computer.SetSetting("MACAddress", "00:11:22:33:44:55");
                server.Restart();

                computer = server.Devices.GetNode("PC", true);
                // The first ping goes out 15 s after start.
                await ServerFixture.UntilAsync(() => (bool)computer.GetValue("Power"), 30000, "power to follow the ping");

                computer.CallFunction("WakeUp");
                var receive = wol.ReceiveAsync();
                Assert.True(await Task.WhenAny(receive, Task.Delay(5000)) == receive, "No magic packet.");
                var packet = receive.Result.Buffer;
                Assert.Equal(102, packet.Length);
                for (var i = 0; i < 6; i++)
                {
                    Assert.Equal(0xFF, packet[i]);
                }

                for (var i = 0; i < 16; i++)
                {
                    Assert.Equal(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 }, new ArraySegment<byte>(packet, 6 + i * 6, 6));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("BOS_WOL_ADDRESS", null);
            }
        }
    }
}
