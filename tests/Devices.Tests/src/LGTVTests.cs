using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BOSCommon.Log.Data;
using BOSCommon.Log.Filters;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using Devices.Scenarios;
using LGTV.StandIn;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// Two LG TV nodes in one server: "TV" against a stand-in on 127.0.0.25 whose pairing prompt is
    /// accepted, "Refusing" against one on 127.0.0.26 that refuses it. Both on ws port 3000 (Secure off);
    /// Wake-on-LAN goes to the first stand-in's UDP port (BOS_WOL_ADDRESS), SSDP searches to the second's.
    /// </summary>
    public sealed class LGTVFixture : IDisposable
    {
        public LGTVFixture()
        {
            // The refused-pairing test looks for the TV's error in the debug log, so debug logging
            // is on for the fixture's whole life.
            DebugLog.DebugEnabled = true;
            Tv = Start("127.0.0.25", true);
            Refusing = Start("127.0.0.26", false);
            Environment.SetEnvironmentVariable("BOS_WOL_ADDRESS", "127.0.0.25:" + Tv.WakeOnLanPort);
            Environment.SetEnvironmentVariable("BOS_SSDP_ADDRESS", "127.0.0.26:" + Refusing.SsdpPort);
            Server = new ServerFixture();
            Add("TV", "127.0.0.25");
            Add("Refusing", "127.0.0.26");
        }

        public LGTVDevice Tv { get; }

        public LGTVDevice Refusing { get; }

        public ServerFixture Server { get; }

        private static LGTVDevice Start(string address, bool accept)
        {
            var tv = new LGTVDevice(IPAddress.Parse(address), "00:11:22:33:44:55") { AcceptPairing = accept };
            tv.Start();
            return tv;
        }

        private void Add(string name, string address)
        {
            var tv = Server.Devices.AddSubnode(name, new RenriLia.LGTV.LGTV());
            // A setting change restarts the running node: the address goes last, so it pairs once.
            tv.SetSetting("Secure", false);
            tv.SetSetting("MACAddress", "00:11:22:33:44:55");
            tv.SetSetting("Address", address);
        }

        public void Dispose()
        {
            Server.Dispose();
            Tv.Dispose();
            Refusing.Dispose();
            Environment.SetEnvironmentVariable("BOS_WOL_ADDRESS", null);
            Environment.SetEnvironmentVariable("BOS_SSDP_ADDRESS", null);
            DebugLog.DebugEnabled = false;
        }
    }

    public class LGTVTests : IClassFixture<LGTVFixture>
    {
        private readonly LGTVFixture mFixture;

        public LGTVTests(LGTVFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public async Task Pairs_takes_keys_and_volume_and_powers_off_and_on_by_magic_packet()
        {
            var tv = mFixture.Tv;
            var node = mFixture.Server.Devices.GetNode("TV", true);
            var lgtv = (RenriLia.LGTV.LGTV)node.NodeObject;

            // The prompt is accepted: the key is stored and the inputs and channels are read.
            await Wait.UntilAsync(() => lgtv.Connected && !string.IsNullOrEmpty(lgtv.ClientKey) && lgtv.Input.StatusValues?.Count == 4 && lgtv.ChannelList?.Count == 3, 20000, "the TV to pair");
            Assert.True((bool)node.GetValue("Power"));
            // One prompt so far, as the address was set last in Add.
            Assert.Equal(1, tv.Prompts);

            node.SetValue("Volume", 25);
            await Wait.UntilAsync(() => tv.Volume == 25 && (int)node.GetValue("Volume") == 25, 10000, "the volume to be set and pushed back");
            node.SetValue("Mute", true);
            await Wait.UntilAsync(() => tv.Muted, 10000, "the TV to mute");
            // Input and Channel take a BOSEnum whose Mode picks from the lists read at pairing.
            // Mode 2 must land on HDMI_3, and Mode 1 on the channel id below.
            node.SetValue("Input", new BOSEnum { Mode = 2 });
            await Wait.UntilAsync(() => tv.Input == "HDMI_3", 10000, "the input to switch");
            node.SetValue("Channel", new BOSEnum { Mode = 1 });
            await Wait.UntilAsync(() => tv.ChannelId == "1_1_2_0_0_1020_0", 10000, "the channel to open");
            node.CallFunction("SendNotification", "Dinner is ready");
            node.CallFunction("LaunchYoutube", "https://www.youtube.com/tv#/watch?v=abc");
            // Each array must hold exactly one entry; the launch record is compared only by its
            // leading app id.
            await Wait.UntilAsync(() => tv.Toasts.Length == 1 && tv.Launched.Length == 1, 10000, "the toast and the app");
            Assert.Equal("Dinner is ready", tv.Toasts[0]);
            Assert.StartsWith("youtube.leanback.v4 ", tv.Launched[0]);

            // Keys go through the pointer socket.
            node.CallFunction("Up");
            node.CallFunction("SendNumberKey", RenriLia.LGTV.LGTV.NumberKey.NUM_7);
            node.CallFunction("Ok");
            await Wait.UntilAsync(() => tv.Buttons.Length == 3, 10000, "the keys");
            // Number key 7 arrives as "7" and Ok as "ENTER", in the order they were called.
            Assert.Equal(new[] { "UP", "7", "ENTER" }, tv.Buttons);

            // Off by its command; on by a magic packet, then the stored key registers without a prompt.
            node.SetValue("Power", false);
            await Wait.UntilAsync(() => !tv.Power && !(bool)node.GetValue("Power"), 10000, "the TV to turn off");
            node.SetValue("Power", true);
            await Wait.UntilAsync(() => tv.MagicPackets == 1 && tv.Power, 10000, "the magic packet");
            await Wait.UntilAsync(() => (bool)node.GetValue("Power") && lgtv.Connected, 20000, "the TV to reconnect");
            // Still one prompt: the reconnect registered with the stored key.
            Assert.Equal(1, tv.Prompts);

            // The key was saved with the tree: the server started again registers with it.
            mFixture.Server.Restart();
            // The node object is looked up again after Restart and not reused.
            lgtv = (RenriLia.LGTV.LGTV)mFixture.Server.Devices.GetNode("TV", true).NodeObject;
            await Wait.UntilAsync(() => lgtv.Connected, 20000, "the TV to register again");
            Assert.Equal(1, tv.Prompts);
        }

        [Fact]
        public async Task A_refused_pairing_leaves_the_node_unpaired_with_the_TVs_error()
        {
            var node = mFixture.Server.Devices.GetNode("Refusing", true);
            var lgtv = (RenriLia.LGTV.LGTV)node.NodeObject;
            // At least one prompt, as more may follow a refusal while the fixture's node keeps
            // running.
            await Wait.UntilAsync(() => mFixture.Refusing.Prompts >= 1, 20000, "the pairing prompt");
            // The TV's refusal text "403 User denied access" must appear in a debug entry that
            // names the node.
            await Wait.UntilAsync(() => mFixture.Server.Main.Server.GetDebugLogMessages(new LogFilter { Limit = 10000 }).Any(x => x.Message.Contains("Refusing") && x.Message.Contains("403 User denied access")), 10000, "the error in the debug log");
            Assert.False(lgtv.Connected);
            Assert.True(string.IsNullOrEmpty(lgtv.ClientKey));
            Assert.False((bool)node.GetValue("Power"));
        }

        [Fact]
        public async Task Discovery_finds_the_TV_by_SSDP()
        {
            var lgtv = (RenriLia.LGTV.LGTV)mFixture.Server.Devices.GetNode("Refusing", true).NodeObject;
            var found = await lgtv.DiscoverAsync();
            Assert.Equal("127.0.0.26", Assert.Single(found).Address);
        }
    }
}
