using System.Threading.Tasks;
using BOSCommon.Node.Common;
using IRTrans.StandIn;
using RenriLia.IRTrans.Commands;
using RenriLia.IRTrans.Devices;
using Xunit;

namespace Devices.Scenarios
{
    /// <summary>
    /// An IRTrans node "IR" with an IR device "tv" (remote "tv"), a command "power" and a toggled
    /// state "mute", against the stand-in (which the driver reaches on port 21000 of the IP setting;
    /// each test project uses its own loopback address, so they can run side by side).
    /// </summary>
    public static class IRTransScenario
    {
        public static IRTransDevice StartDevice(string address)
        {
            var device = new IRTransDevice(System.Net.IPAddress.Parse(address), 21000);
            device.Start();
            return device;
        }

        public static void AddNodes(NodeHost parent, string address)
        {
            var irTrans = parent.AddSubnode("IR", new RenriLia.IRTrans.IRTrans());
            irTrans.SetSetting("IP", address);
            var tv = irTrans.AddSubnode("tv", new IRDevice());
            tv.SetSetting("Remote", "tv");
            tv.AddSubnode("power", new IRDeviceCommand()).SetSetting("Command", "power");
            tv.AddSubnode("mute", new IRDeviceBooleanState()).SetSetting("ToggleCommand", "mute");
        }

        public static async Task RunAsync(NodeHost parent, IRTransDevice device)
        {
            var irTrans = parent.GetNode("IR", true);
            var node = (RenriLia.IRTrans.IRTrans)irTrans.NodeObject;
            await Wait.UntilAsync(() => node.Connected, 15000, "the IRTrans node to connect");
            Assert.True((bool)irTrans.GetValue("Connected"));

            // Run sends "Asnd tv,power"; the stand-in answers RESULT OK.
            irTrans.GetNode(@"tv\power", true).CallFunction("Run");
            await Wait.UntilAsync(() => device.SentCodes.Length == 1, 10000, "the IR code to be sent");
            Assert.Equal("tv,power", device.SentCodes[0]);

            // Setting the boolean state sends its toggle code; the acknowledgement sets the state.
            var mute = irTrans.GetNode(@"tv\mute", true);
            var state = (IRDeviceBooleanState)mute.NodeObject;
            mute.SetValue("State", true);
            await Wait.UntilAsync(() => device.SentCodes.Length == 2, 10000, "the toggle code to be sent");
            Assert.Equal("tv,mute", device.SentCodes[1]);
            await Wait.UntilAsync(() => state.CurrentState, 10000, "the acknowledged state");

            // A code from a remote control in front of the device toggles the tracked state.
            device.Receive("tv", "mute");
            await Wait.UntilAsync(() => !state.CurrentState, 10000, "the received code to show");

            // The connection comes back after the device drops it.
            var sessions = device.Connections;
            device.DropClients();
            await Wait.UntilAsync(() => device.Connections > sessions && node.Connected, 20000, "the IRTrans node to reconnect");
        }
    }
}
