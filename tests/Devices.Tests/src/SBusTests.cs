using System.Net;
using System.Threading.Tasks;
using SBus.StandIn;
using Xunit;

namespace Devices.Tests
{
    public class SBusTests
    {
        [Fact]
        public async Task An_SBus_relay_switches_and_reads_back_its_state()
        {
            // The node sends from and listens on one UDP port of every local address; the gateway
            // stand-in sits on the same port of 127.0.0.2, another loopback address.
            var port = FreeUdpPort();
            using var gateway = new SBusGateway(new IPEndPoint(IPAddress.Parse("127.0.0.2"), port));
            gateway.Start();
            using var server = new ServerFixture();

            var sbus = server.Devices.AddSubnode("SBus", new RenriLia.SBus.SBus());
            sbus.SetSetting("IPAddress", "127.0.0.2");
            sbus.SetSetting("Port", port);
            var relay = sbus.AddSubnode("Relay", (BOSCommon.Node.Common.NodeBase)System.Activator.CreateInstance(
                typeof(RenriLia.SBus.SBus).Assembly.GetType("RenriLia.SBus.Device.Relay"), true));
            relay.SetSetting("SubnetID", 1);
            relay.SetSetting("DeviceID", 2);
            server.Restart();

            sbus = server.Devices.GetNode("SBus", true);
            var node = (RenriLia.SBus.SBus)sbus.NodeObject;
            await ServerFixture.UntilAsync(() => node.Connected, 30000, "the SBus node to connect");

            var channel = sbus.GetNode(@"Relay\Rel3", true);
            channel.SetValue("Value", true);
            await ServerFixture.UntilAsync(() => gateway.GetRelay(1, 2, 3), 10000, "the relay to switch on");
            await ServerFixture.UntilAsync(() => (bool)channel.GetValue("Value"), 10000, "the node to read the state back");

            channel.SetValue("Value", false);
            await ServerFixture.UntilAsync(() => !gateway.GetRelay(1, 2, 3), 10000, "the relay to switch off");
            await ServerFixture.UntilAsync(() => !(bool)channel.GetValue("Value"), 10000, "the node to read the state back");
        }

        private static int FreeUdpPort()
        {
            using var probe = new System.Net.Sockets.UdpClient(new IPEndPoint(IPAddress.Any, 0));
            return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }
    }
}
