using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BOSCommon.Drawing;
using BOSCommon.Node.Common;
using Devices.Scenarios;
using Makaretu.Dns;
using RenriLia.HUE;
using RenriLia.HUE.Common;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// A Hue bridge node under Devices against the bridge stand-in on its own loopback port: it pairs
    /// only after the link button, then switches, dims and colours a lamp and its group, and follows
    /// what the bridge reports.
    /// </summary>
    public class HueTests
    {
        [Fact]
        public async Task Hue_pairs_after_the_link_button_switches_dims_colours_and_follows_the_bridge()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using var bridge = new HueBridge.StandIn.HueBridge(port);
            bridge.Start();
            using var server = new ServerFixture();
            // The bridge is on loopback: past the closed proxy the test data folder sets.
            System.Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");
            server.Devices.AddSubnode("Hue", new HUE()).SetSetting("RemoteIP", "127.0.0.1:" + port);
            server.Restart();
            var hue = server.Devices.GetNode("Hue", true);

            // The bridge refuses a user until its link button is pressed.
            hue.CallFunction("CreateUser");
            Assert.Empty(bridge.Users);
            Assert.True(string.IsNullOrEmpty((string)hue.GetSetting("Username")));
            bridge.PressLinkButton();
            hue.CallFunction("CreateUser");
            Assert.Equal(bridge.Users.Single(), (string)hue.GetSetting("Username"));

            // The restarted node reads the bridge's lights and groups into its folders.
            await Wait.UntilAsync(() => hue.GetNode(@"Lamps\Hue color lamp 1") != null && hue.GetNode(@"Groups\Living room") != null
                && ((HUE)hue.NodeObject).Connected, 20000, "the bridge's lamps and groups");
            var lamp = hue.GetNode(@"Lamps\Hue color lamp 1", true);
            Assert.Equal("ExtendedLight", lamp.NodeObject.GetType().Name);

            lamp.SetValue("Power", true);
            lamp.SetValue("Brightness", 50);
            await Wait.UntilAsync(() => (bool)bridge.LightState(1)["on"] && (int)bridge.LightState(1)["bri"] == 127, 10000, "the lamp on at half");
            lamp.SetValue("Color", Color.FromArgb(0, 0, 255));
            await Wait.UntilAsync(() => (int)bridge.LightState(1)["hue"] == 43690, 10000, "the lamp blue");

            hue.GetNode(@"Groups\Living room", true).SetValue("Power", false);
            await Wait.UntilAsync(() => !(bool)bridge.LightState(1)["on"] && !(bool)bridge.LightState(2)["on"], 10000, "the group off");

            // A change made at the bridge shows at the next poll.
            bridge.Handle("PUT", "/api/" + bridge.Users[0] + "/lights/2/state", "{\"on\":true,\"bri\":254}");
            var white = hue.GetNode(@"Lamps\Hue white lamp 1", true);
            await Wait.UntilAsync(() => (bool)white.GetValue("Power") && (int)white.GetValue("Brightness") == 100, 25000, "the lamp switched at the bridge");
        }

        /// <summary>The bridge's mDNS answer (kept on loopback) gives its address; an SRV port of 443 means https.</summary>
        [Fact]
        public async Task Hue_discovery_finds_the_bridge_by_mdns()
        {
            System.Environment.SetEnvironmentVariable("BOS_MDNS_ADDRESS", "127.0.0.1");
            try
            {
                using var responder = new ServiceDiscovery();
                responder.Advertise(new ServiceProfile("Hue Bridge", "_hue._tcp", 443, new[] { IPAddress.Loopback }));
                using var server = new ServerFixture();
                var hue = (HUE)server.Devices.AddSubnode("Hue", new HUE()).NodeObject;
                var found = Assert.IsType<HueBridgeDiscoveryData>(Assert.Single(await hue.DiscoverAsync()));
                Assert.Equal("127.0.0.1", found.Address);
                Assert.Equal("https", found.Scheme);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("BOS_MDNS_ADDRESS", null);
            }
        }

        /// <summary>RGB goes to the bridge as hue 0..65535 with sat and bri 0..255, and comes back the same.</summary>
        [Theory]
        [InlineData(255, 0, 0, 0, 255, 255)]
        [InlineData(0, 255, 0, 21845, 255, 255)]
        [InlineData(0, 0, 255, 43690, 255, 255)]
        [InlineData(255, 255, 255, 0, 0, 255)]
        public void Colour_converts_between_rgb_and_the_bridges_hue_sat_bri(int r, int g, int b, int hue, int sat, int bri)
        {
            // ColorConverters is internal to the part.
            var converters = typeof(HUE).Assembly.GetType("RenriLia.HUE.Common.ColorConverters", true);
            var hsv = (double[])converters.GetMethod("RGBtoHSV").Invoke(null, new object[] { Color.FromArgb(r, g, b) });
            Assert.Equal(new double[] { hue, sat, bri }, hsv.Select(x => (double)(int)x).ToArray());
            Assert.Equal(new byte[] { (byte)r, (byte)g, (byte)b }, converters.GetMethod("HSVtoRGB").Invoke(null, new object[] { hsv[0], hsv[1], hsv[2] }));
        }
    }
}
