using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using SBus.StandIn;
using Xunit;

namespace Devices.Scenarios
{
    /// <summary>
    /// An SBus node "SBus" with a 6-channel relay module 1.2. The node sends from and listens on one
    /// UDP port of every local address; the gateway stand-in sits on the same port of 127.0.0.2,
    /// another loopback address.
    /// </summary>
    public static class SBusScenario
    {
        public static SBusGateway StartGateway()
        {
            int port;
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }

            var gateway = new SBusGateway(new IPEndPoint(IPAddress.Parse("127.0.0.2"), port));
            gateway.Start();
            return gateway;
        }

        public static void AddNodes(NodeHost parent, SBusGateway gateway)
        {
            var sbus = parent.AddSubnode("SBus", new RenriLia.SBus.SBus());
            sbus.SetSetting("IPAddress", "127.0.0.2");
            sbus.SetSetting("Port", gateway.LocalEndPoint.Port);
            // Relay is internal to the part.
            var relayType = typeof(RenriLia.SBus.SBus).Assembly.GetType("RenriLia.SBus.Device.Relay");
            var relay = sbus.AddSubnode("Relay", (NodeBase)Activator.CreateInstance(relayType, true));
            relay.SetSetting("SubnetID", 1);
            relay.SetSetting("DeviceID", 2);
        }

        public static async Task RunAsync(NodeHost parent, SBusGateway gateway)
        {
            var sbus = parent.GetNode("SBus", true);
            var node = (RenriLia.SBus.SBus)sbus.NodeObject;
            // Each reply is taken as it arrives (not when the next datagram comes, after the ack timeout).
            await Wait.UntilAsync(() => node.Connected, 3000, "the SBus node to connect");

            var channel = sbus.GetNode(@"Relay\Rel3", true);
            channel.SetValue("Value", true);
            await Wait.UntilAsync(() => gateway.GetRelay(1, 2, 3), 10000, "the relay to switch on");
            await Wait.UntilAsync(() => (bool)channel.GetValue("Value"), 3000, "the node to read the state back");

            channel.SetValue("Value", false);
            await Wait.UntilAsync(() => !gateway.GetRelay(1, 2, 3), 10000, "the relay to switch off");
            await Wait.UntilAsync(() => !(bool)channel.GetValue("Value"), 10000, "the node to read the state back");
        }
    }
}
