using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Log.Filters;
using BOSCommon.Node.Common;
using Devices.Scenarios;
using RenriLia.SamsungTV;
using SamsungTV.StandIn;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// Samsung TV nodes in the running server against TV stand-ins on 127.0.0.5 (pairing allowed) and
    /// 127.0.0.6 (pairing refused); SSDP searches and magic packets go to the first TV's UDP ports on
    /// loopback (BOS_SSDP_ADDRESS, BOS_WOL_ADDRESS).
    /// </summary>
    public class SamsungTVTests
    {
        private const string Mac = "00:11:22:33:44:66";

        [Fact]
        public async Task Tv_is_found_pairs_takes_keys_and_powers_off_by_its_key_and_on_by_a_magic_packet()
        {
            using var tv = new SamsungTVDevice(IPAddress.Parse("127.0.0.5"), Mac);
            using var refusing = new SamsungTVDevice(IPAddress.Parse("127.0.0.6"), "00:11:22:33:44:77") { AllowPairing = false };
            tv.Start();
            refusing.Start();
            Environment.SetEnvironmentVariable("BOS_SSDP_ADDRESS", tv.SsdpEndPoint.ToString());
            Environment.SetEnvironmentVariable("BOS_WOL_ADDRESS", tv.WakeOnLanEndPoint.ToString());
            using var server = new ServerFixture();
            try
            {
                // Debug logging is switched on so that the denial message awaited further down
                // reaches GetDebugLogMessages.
                server.Main.Server.Root.CallFunction("SetDebugStatus", true);
                server.Devices.AddSubnode("TV", new RenriLia.SamsungTV.SamsungTV());
                var socket = server.Devices.AddSubnode("TV websocket", new RenriLia.SamsungTV.SamsungTV());
                socket.SetSetting("ConnectionType", RenriLia.SamsungTV.SamsungTV.ConnectionTypes.WebSocket);
                socket.SetSetting("Address", "127.0.0.5");
                server.Devices.AddSubnode("TV refused", new RenriLia.SamsungTV.SamsungTV()).SetSetting("Address", "127.0.0.6");
                server.Restart();

                // The TV answers the SSDP search; picking it sets the address and restarts the node.
                var node = server.Devices.GetNode("TV", true);
                var device = (RenriLia.SamsungTV.SamsungTV)node.NodeObject;
                var found = await device.DiscoverAsync();
                Assert.Equal("127.0.0.5", Assert.Single(found).Address);
                device.DiscoveryComplete(found[0]);
                node.SetSetting("MACAddress", Mac);
                // The node object is read again after the restart, so the waits below watch the
                // object that now serves the node.
                device = (RenriLia.SamsungTV.SamsungTV)node.NodeObject;
                await Wait.UntilAsync(() => device.Connected && (bool)node.GetValue("Power"), 20000, "the TV to pair");

                node.CallFunction("SendKey", "KEY_VOLUP");
                node.CallFunction("SendKey", "KEY_VOLUP");
                node.CallFunction("SendKey", "KEY_MUTE");
                await Wait.UntilAsync(() => tv.Volume == 12 && tv.Muted, 10000, "volume up twice and mute");

                var webSocket = (RenriLia.SamsungTV.SamsungTV)server.Devices.GetNode("TV websocket", true).NodeObject;
                await Wait.UntilAsync(() => webSocket.Connected, 20000, "the websocket channel to connect");
                server.Devices.GetNode("TV websocket", true).CallFunction("SendKey", "KEY_VOLDOWN");
                await Wait.UntilAsync(() => tv.Volume == 11, 10000, "volume down over the websocket");

                node.SetValue("Power", false);
                // The key list checked below shows that setting Power false sends KEY_POWEROFF.
                // The node must then show both Power off and no connection.
                await Wait.UntilAsync(() => !tv.Power && !(bool)node.GetValue("Power") && !device.Connected, 10000, "the TV to switch off");

                node.SetValue("Power", true);
                await Wait.UntilAsync(() => tv.MagicPackets == 1 && tv.Power, 10000, "the magic packet");
                await Wait.UntilAsync(() => device.Connected && (bool)node.GetValue("Power"), 20000, "the TV to connect again");
                // Keys from both nodes land in one list in send order, and the power-on adds none.
                Assert.Equal(new[] { "KEY_VOLUP", "KEY_VOLUP", "KEY_MUTE", "KEY_VOLDOWN", "KEY_POWEROFF" }, tv.Keys);

                // The refused TV: the driver logs the denial, and a key is refused for want of a connection.
                var refused = server.Devices.GetNode("TV refused", true);
                // Polls the debug log until a message holds the node's path followed by the denial
                // text.
                await Wait.UntilAsync(() => server.Main.Server.GetDebugLogMessages(new LogFilter()).Any(x => x.Message.Contains(refused.Path + ": Connection denied.")), 20000, "the denial");
                Assert.False((bool)refused.GetValue("Connected"));
                var error = Assert.Throws<NotConnectedException>(() => refused.CallFunction("SendKey", "KEY_MUTE"));
                Assert.Contains("[DeviceNotConnected]", error.Message);
                Assert.Empty(refusing.Keys);
            }
            finally
            {
                server.Main.Server.Root.CallFunction("SetDebugStatus", false);
                Environment.SetEnvironmentVariable("BOS_SSDP_ADDRESS", null);
                Environment.SetEnvironmentVariable("BOS_WOL_ADDRESS", null);
            }
        }

        [Fact]
        public async Task Websocket_tv_shows_power_on_while_connected_and_off_when_switched_off()
        {
            using var tv = new SamsungTVDevice(IPAddress.Parse("127.0.0.5"), Mac);
            tv.Start();
            using var server = new ServerFixture();
            var node = server.Devices.AddSubnode("TV", new RenriLia.SamsungTV.SamsungTV());
            node.SetSetting("ConnectionType", RenriLia.SamsungTV.SamsungTV.ConnectionTypes.WebSocket);
            node.SetSetting("Address", "127.0.0.5");
            var device = (RenriLia.SamsungTV.SamsungTV)node.NodeObject;
            // With the WebSocket type, Power shows on once the channel connects. No discovery or
            // MAC is set up here, so only power off is checked.
            await Wait.UntilAsync(() => device.Connected && (bool)node.GetValue("Power"), 20000, "the websocket TV to show Power on");

            node.SetValue("Power", false);
            await Wait.UntilAsync(() => !tv.Power && !(bool)node.GetValue("Power"), 10000, "the TV to show Power off");
        }
    }
}
