using System.Net;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using IRTrans.StandIn;
using RenriLia.IRTrans.Commands;
using RenriLia.IRTrans.Devices;
using Xunit;

namespace Devices.Tests
{
    public class IRTransTests
    {
        [Fact]
        public async Task An_IRTrans_node_sends_a_command_and_shows_a_received_code()
        {
            // The driver always dials port 21000 of the IP setting.
            using var device = new IRTransDevice(IPAddress.Loopback, 21000);
            device.Start();
            using var server = new ServerFixture();

            // As the configurator does: add the nodes, set them, and the server runs the saved tree.
            var irTrans = server.Devices.AddSubnode("IR", new RenriLia.IRTrans.IRTrans());
            irTrans.SetSetting("IP", "127.0.0.1");
            var tv = irTrans.AddSubnode("tv", new IRDevice());
            tv.SetSetting("Remote", "tv");
            var power = tv.AddSubnode("power", new IRDeviceCommand());
            power.SetSetting("Command", "power");
            var mute = tv.AddSubnode("mute", new IRDeviceBooleanState());
            mute.SetSetting("ToggleCommand", "mute");
            server.Restart();

            irTrans = server.Devices.GetNode("IR", true);
            var node = (RenriLia.IRTrans.IRTrans)irTrans.NodeObject;
            await ServerFixture.UntilAsync(() => node.Connected, 15000, "the IRTrans node to connect");
            Assert.True((bool)irTrans.GetValue("Connected"));

            // Run sends "Asnd tv,power"; the stand-in answers RESULT OK.
            irTrans.GetNode(@"tv\power", true).CallFunction("Run");
            await ServerFixture.UntilAsync(() => device.SentCodes.Length == 1, 10000, "the IR code to be sent");
            Assert.Equal("tv,power", device.SentCodes[0]);

            // Setting the boolean state sends the toggle code.
            var muteHost = irTrans.GetNode(@"tv\mute", true);
            muteHost.SetValue("State", true);
            await ServerFixture.UntilAsync(() => device.SentCodes.Length == 2, 10000, "the toggle code to be sent");
            Assert.Equal("tv,mute", device.SentCodes[1]);

            // A code from a remote control in front of the device flips the tracked state back.
            var muteNode = (IRDeviceBooleanState)muteHost.NodeObject;
            var before = muteNode.CurrentState;
            device.Receive("tv", "mute");
            await ServerFixture.UntilAsync(() => muteNode.CurrentState != before, 10000, "the received code to show");
        }

        [Fact]
        public async Task The_IRTrans_node_reconnects_after_the_device_drops_it()
        {
            using var device = new IRTransDevice(IPAddress.Loopback, 21000);
            device.Start();
            using var server = new ServerFixture();
            var irTrans = server.Devices.AddSubnode("IR", new RenriLia.IRTrans.IRTrans());
            irTrans.SetSetting("IP", "127.0.0.1");
            server.Restart();

            var node = (RenriLia.IRTrans.IRTrans)server.Devices.GetNode("IR", true).NodeObject;
            await ServerFixture.UntilAsync(() => node.Connected, 15000, "the IRTrans node to connect");
            device.DropClients();
            await ServerFixture.UntilAsync(() => device.Connections >= 2 && node.Connected, 20000, "the IRTrans node to reconnect");
        }
    }
}
