using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSConfig;
using Config.Tests;
using Devices.Scenarios;
using RenriLia.SBus.Device;
using SBus.StandIn;
using Xunit;

namespace Devices.Tests
{
    /// <summary>An SBus dimmer's outputs (030's DimmerSettings) edited in the editor its settings row opens.</summary>
    public class SBusEditorTests
    {
        [Fact]
        public void A_dimmers_outputs_edited_in_its_editor_reach_the_server()
        {
            using var gateway = SBusScenario.StartGateway();
            using var server = new TestServer();
            SBusScenario.AddNodes(server.Root.GetNode("Devices"), gateway);
            // Dimmer is internal to the part.
            var dimmerType = typeof(RenriLia.SBus.SBus).Assembly.GetType("RenriLia.SBus.Device.Dimmer");
            NodeHost dimmer = server.Root.GetNode(@"Devices\SBus").AddSubnode("Dimmer", (NodeBase)Activator.CreateInstance(dimmerType, true));
            using var ui = new ConfiguratorUi();
            ConfigPanel panel = ui.ConnectAsAdmin(server);

            // The Outputs row's button opens the editor on a copy of the setting; the count set in its grid is the node's after OK.
            SettingsGridUi.OpenEditor(ui, panel, dimmer.Path, "DeviceSettings");
            ui.WaitUntil(() => Editor() != null, "the outputs editor");
            ui.Invoke(() =>
            {
                PropertyGrid grid = Editor().Controls.OfType<PropertyGrid>().Single();
                TypeDescriptor.GetProperties(grid.SelectedObject)["Outputs"].SetValue(grid.SelectedObject, 4);
                Editor().AcceptButton.PerformClick();
            });
            ui.WaitUntil(() => ((DimmerSettings)dimmer.GetSetting("DeviceSettings")).Outputs == 4, "the dimmer's outputs on the server");
        }

        [Fact]
        public async Task A_blind_sent_back_while_moving_switches_its_first_relay_off_before_the_other_on()
        {
            using var gateway = SBusScenario.StartGateway();
            using var server = new ServerFixture();
            SBusScenario.AddNodes(server.Devices, gateway);
            // A blinds node on channels 5 (down) and 6 (up) of relay module 1.2; BlindsNode is internal to the part.
            var blindsType = typeof(RenriLia.SBus.SBus).Assembly.GetType("RenriLia.SBus.Subnode.BlindsNode");
            NodeHost blinds = server.Devices.GetNode(@"SBus\Relay", true).AddSubnode("Blinds", (NodeBase)Activator.CreateInstance(blindsType, true));
            blinds.SetSetting("Channel", 5);
            blinds.SetSetting("ChannelDown", 5);
            blinds.SetSetting("ChannelUp", 6);
            blindsType.GetMethod("BuildSubNodes").Invoke(blinds.NodeObject, null);
            await Wait.UntilAsync(() => ((RenriLia.SBus.SBus)server.Devices.GetNode("SBus", true).NodeObject).Connected, 3000, "the SBus node to connect");

            // Two seconds of the 22 s run from 0 to 70 bring the blind to about 9 %, so 0 sends it back for about 2 s.
            blinds.SetValue("Value", 70);
            await Wait.UntilAsync(() => gateway.GetRelay(1, 2, 5), 10000, "the first relay to switch on");
            await Task.Delay(2000);
            blinds.SetValue("Value", 0);
            await Wait.UntilAsync(() => gateway.GetRelay(1, 2, 6), 10000, "the other relay to switch on");
            Assert.False(gateway.GetRelay(1, 2, 5));
        }

        [Fact]
        public async Task A_relay_status_second_in_a_datagram_is_read()
        {
            using var gateway = SBusScenario.StartGateway();
            using var server = new ServerFixture();
            SBusScenario.AddNodes(server.Devices, gateway);
            await Wait.UntilAsync(() => ((RenriLia.SBus.SBus)server.Devices.GetNode("SBus", true).NodeObject).Connected, 3000, "the SBus node to connect");

            // A ping reply of module 1.9, then the status of module 1.2 with relay 3 on (bit 2 of 24 channels), in one datagram.
            byte[] sender = { 127, 0, 0, 3 };
            var ping = new SBusFrame { SourceSubnet = 1, SourceDevice = 9, DeviceType = 0x0A0D, OperationCode = SBusGateway.PingResponse }.ToDatagram(sender);
            var status = new SBusFrame { SourceSubnet = 1, SourceDevice = 2, DeviceType = 0x0A0D, OperationCode = SBusGateway.RelayStatusResponse, Payload = new byte[] { 0, 24, 4, 0, 0 } }.ToDatagram(sender);
            var datagram = ping.Concat(status.Skip(14)).ToArray();
            using var udp = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.3"), 0));
            udp.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, gateway.LocalEndPoint.Port));
            await Wait.UntilAsync(() => (bool)server.Devices.GetNode(@"SBus\Relay\Rel3", true).GetValue("Value"), 5000, "relay 3 to read on");
        }

        private static Form Editor()
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "SBusConfiguration");
        }
    }
}
