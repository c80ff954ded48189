using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Log.Filters;
using Devices.Scenarios;
using GC100.StandIn;
using RenriLia.GC100.Commands;
using RenriLia.GC100.Common;
using RenriLia.GC100.Devices;
using RenriLia.GC100.Driver.Commands;
using RenriLia.GC100.Driver.Common;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// A GC100 node under Devices against the stand-in on 127.0.0.32 (the driver's port 4998 is
    /// fixed, so the address is this test's own): its modules are added from getdevices, an IR
    /// command goes out and completes, an AC device sends its setpoint's code, a relay switches
    /// and reads back, and an input's statechange shows on its node.
    /// </summary>
    public class GC100Tests
    {
        private const string Address = "127.0.0.32";

        [Fact]
        public async Task GC100_adds_its_modules_sends_IR_switches_a_relay_and_shows_input_changes()
        {
            Environment.SetEnvironmentVariable("BOS_MULTICAST_ADDRESS", "127.0.0.1");
            using var device = new GC100Device(IPAddress.Parse(Address));
            device.Start();
            using var server = new ServerFixture();
            var added = server.Devices.AddSubnode("GC", new RenriLia.GC100.GC100());
            added.SetSetting("IP", Address);
            var ac = added.AddSubnode("AC", new ACDevice());
            ac.SetSetting("Relay", 2);
            ac.SetSetting("RemoteData", new List<ACIRCommand> { new ACIRCommand(22, ACMode.HEATING, "38000,1,1,96,24") });
            server.Restart();

            var gc = server.Devices.GetNode("GC", true);
            var node = (RenriLia.GC100.GC100)gc.NodeObject;
            await Wait.UntilAsync(() => node.Connected, 15000, "the GC100 node to connect");

            // getdevices: three relays, three IR outputs and three inputs become nodes.
            gc.CallFunction("GetDevices");
            await Wait.UntilAsync(() => gc.GetChildrenCount() == 10, 10000, "the modules to be added");

            // Run sends the code in the gateway's own form; completeir marks the command sent.
            var acked = false;
            server.Devices.MainNode.NodePropertyChanged += (sender, e) => acked |= e.PropertyName == "CommandSent";
            var power = gc.GetNode("IRDevice 4-1", true).AddSubnode("power", new IRDeviceCommand());
            power.SetSetting("Code", "38000,1,1,342,171,21,21,21,64,21,1000");
            power.CallFunction("Run");
            await Wait.UntilAsync(() => acked, 10000, "completeir for the IR code");
            Assert.Equal("sendir,4:1,1,38000,1,1,342,171,21,21,21,64,21,1000", device.SentCodes[0]);

            // An error reply (IR to a sensor module: unknowncommand 21) frees the queue: the next code
            // follows at once, not after the acknowledgement's timeout and reconnect.
            var wrong = gc.AddSubnode("Wrong", new IRDevice { Module = 5 }).AddSubnode("power", new IRDeviceCommand());
            wrong.SetSetting("Code", "38000,1,1,96,24");
            wrong.CallFunction("Run");
            power.CallFunction("Run");
            await Wait.UntilAsync(() => device.SentCodes.Length == 2, 4000, "the next code right after the error reply");

            // The AC device sends the code of its mode and setpoint, and shows them once it completes.
            var airCon = gc.GetNode("AC", true);
            airCon.SetValue("Temperature", 22);
            await Wait.UntilAsync(() => (bool)airCon.GetValue("Power"), 10000, "the AC device's code to complete");
            Assert.Equal("sendir,4:2,1,38000,1,1,96,24", device.SentCodes[2]);
            Assert.Equal(22, airCon.GetValue("Temperature"));

            // The relay's value follows the gateway's state reply.
            var relay = gc.GetNode("RelayOutput 3-2", true);
            relay.SetValue("Value", true);
            await Wait.UntilAsync(() => (bool)relay.GetValue("Value"), 10000, "the relay to read back on");
            Assert.True(device.GetState(3, 2));

            // A statechange shows on the input (inverted by default: the contact opens, the value turns on).
            var input = gc.GetNode("DigitalInput 5-1", true);
            device.SetInput(5, 1, false);
            await Wait.UntilAsync(() => (bool)input.GetValue("Value"), 10000, "the input's statechange");
        }

        [Fact]
        public async Task Closing_the_IR_learner_leaves_relays_and_IR_working()
        {
            using var device = new GC100Device(IPAddress.Parse(Address));
            device.Start();
            using var server = new ServerFixture();
            var gc = server.Devices.AddSubnode("GC", new RenriLia.GC100.GC100());
            gc.SetSetting("IP", Address);
            var relay = gc.AddSubnode("Relay", new RelayOutput { Module = 3, Relay = 2 });
            var power = gc.AddSubnode("IR", new IRDevice { Module = 4, Relay = 1 }).AddSubnode("power", new IRDeviceCommand { Code = "38000,1,1,96,24" });
            var node = (RenriLia.GC100.GC100)gc.NodeObject;
            await Wait.UntilAsync(() => node.Connected, 15000, "the GC100 node to connect");

            // The learner on the GC-100's serial port (4999) opens and closes as the learn form does.
            await gc.CallFunctionAsync("ConnectLearner", new IRLDriverSettings { Connection = IRDriverConnectionType.SerialOnDevice, IPAddress = Address });
            await Wait.UntilAsync(() => node.LearnerConnected, 10000, "the learner to connect");
            await gc.CallFunctionAsync("DisconnectLearner");
            Assert.False(node.LearnerConnected);
            Assert.True(node.Connected);

            relay.SetValue("Value", true);
            power.CallFunction("Run");
            await Wait.UntilAsync(() => device.GetState(3, 2) && device.SentCodes.Length == 1, 10000, "the relay and the IR code right after the learner closed");
        }

        [Fact]
        public async Task An_error_reply_logs_the_text_of_its_own_code()
        {
            using var device = new GC100Device(IPAddress.Parse(Address));
            device.Start();
            using var server = new ServerFixture();
            server.Main.Server.Root.CallFunction("SetDebugStatus", true);
            try
            {
                var gc = server.Devices.AddSubnode("GC", new RenriLia.GC100.GC100());
                gc.SetSetting("IP", Address);
                await Wait.UntilAsync(() => ((RenriLia.GC100.GC100)gc.NodeObject).Connected, 15000, "the GC100 node to connect");

                // IR to a sensor module: the gateway answers unknowncommand 21.
                gc.AddSubnode("Sensor", new IRDevice { Module = 5 }).AddSubnode("power", new IRDeviceCommand { Code = "38000,1,1,96,24" }).CallFunction("Run");
                await Wait.UntilAsync(() => server.Main.Server.GetDebugLogMessages(new LogFilter()).Any(x => x.Message.EndsWith("Attempted to send an IR command to a non-IR module.")), 10000, "code 21's text in the debug log");
            }
            finally
            {
                server.Main.Server.Root.CallFunction("SetDebugStatus", false);
            }
        }

        [Fact]
        public void Commands_are_framed_as_the_gateway_reads_them()
        {
            var address = new ConnectorAddress(4, 12);
            // A Pronto (CCF) code: carrier 0x006D gives 38 kHz, the pulse pairs follow in carrier cycles.
            var ccf = new SendCode(address, "0000 006D 0000 0002 0156 00AB 0015 0040", null, null);
            Assert.Equal("sendir,4:12,0,38000,1,1,342,171,21,64\r", Encoding.ASCII.GetString(ccf.Data));
            Assert.Equal("sendir,4:12,1,40000,1,1,96,24\r", Encoding.ASCII.GetString(new SendCode(address, "40000,1,1,96,24", null, null).Data));
            Assert.Equal("setstate,4:12,1\r", Encoding.ASCII.GetString(new SetState(address, true, null).Data));
            Assert.Equal("getstate,4:12\r", Encoding.ASCII.GetString(new GetState(address, null).Data));
        }
    }
}
