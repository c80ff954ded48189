using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using BOSConfig.Editors.Devices.Zwave;
using Config.Tests;
using Devices.Scenarios;
using RenriLia.Colibri;
using RenriLia.Colibri.Driver;
using RenriLia.Zwave.Commands.Management.Settings;
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Driver.Common;
using Xunit;
using ZwaveController.StandIn;

namespace Devices.Tests
{
    /// <summary>
    /// A Z-Wave node under Devices against the controller stand-in on a pseudo-terminal (its COM
    /// Port): discovery finds the thermometer already in the network and its report reaches the
    /// value; inclusion adds a binary switch and a dimmer with their command-class children, which
    /// are switched and set through the server and read back; exclusion removes the switch.
    /// </summary>
    public class ZwaveTests
    {
        [Fact]
        public async Task Zwave_discovers_includes_switches_dims_reads_and_excludes_nodes()
        {
            using var controller = new Controller(new[] { Device.Thermometer(2), new Device(5, 0x11, 0x01, 0x26, 2, 0x86, 2) { Level = 30 } }, new[] { Device.BinarySwitch(3), Device.Dimmer(4) });
            using var server = new ServerFixture();
            NodeHost zwave = server.Devices.AddSubnode("Z-Wave", new RenriLia.Zwave.Zwave());
            zwave.SetSetting("COMPort", controller.SlavePath);
            await Wait.UntilAsync(() => (bool)zwave.GetValue("Connected"), 15000, "the controller");

            // Discovery: the init data's node list, protocol info, node information, then the thermometer's configuration.
            Assert.True((bool)zwave.CallFunction("StartProcedure", "Discovery"));
            await Wait.UntilAsync(() => Status(zwave.GetNode("Multilevel Sensor 2", true)) == NodeStatus.Ready, 30000, "the thermometer configured");
            await Wait.UntilAsync(() => (string)zwave.GetValue("Procedure") == "", 10000, "the discovery finished");
            Assert.NotNull(zwave.GetNode("Controller 1", true));
            NodeHost temperature = zwave.GetNode(@"Multilevel Sensor 2\Temperature", true);
            Assert.Equal(21.5, temperature.GetValue("Value"));
            controller.Nodes[2].Temperature = -55;
            controller.Report(2, controller.Nodes[2].TemperatureReport());
            await Wait.UntilAsync(() => (double)temperature.GetValue("Value") == -5.5, 10000, "the thermometer's report");
            // A version 2 dimmer, which has no supported report, is read at its configuration.
            await Wait.UntilAsync(() => (int)zwave.GetNode(@"Multilevel Switch 5\Multilevel Switch", true).GetValue("Value") == 30, 10000, "the version 2 dimmer's level");

            // Inclusion: add mode, the switch's button, the new node's protocol info and configuration.
            Assert.True((bool)zwave.CallFunction("StartProcedure", "Inclusion"));
            await Wait.UntilAsync(() => controller.Mode == 0x4A, 10000, "add mode");
            controller.Press();
            await Wait.UntilAsync(() => Status(zwave.GetNode("Binary Switch 3", true)) == NodeStatus.Ready, 30000, "the switch configured");
            Assert.Equal("", zwave.GetValue("Procedure"));
            NodeHost binary = zwave.GetNode(@"Binary Switch 3\Switch", true);
            Assert.NotNull(zwave.GetNode(@"Binary Switch 3\Basic", true));
            Assert.Equal(new byte[] { 3 }, ((RenriLia.Zwave.Zwave)zwave.NodeObject).GetNodeInfos().Where(n => n.ClassName == "Binary Switch").Select(n => n.Id));

            binary.SetValue("Value", true);
            await Wait.UntilAsync(() => controller.Nodes[3].Level == 0xFF, 10000, "the switch on");
            await Wait.UntilAsync(() => (bool)binary.GetValue("Value"), 10000, "the switch's value");
            controller.Nodes[3].Level = 0;
            binary.CallFunction("Get");
            await Wait.UntilAsync(() => !(bool)binary.GetValue("Value"), 10000, "the switch's report");

            // The tree saved and loaded again: a parameter the switch reports reaches its node.
            controller.Nodes[3].Parameters[5] = (1, 7);
            server.Restart();
            zwave = server.Devices.GetNode("Z-Wave");
            await Wait.UntilAsync(() => (bool)zwave.GetValue("Connected"), 15000, "the controller after the restart");
            zwave.GetNode("Binary Switch 3", true).CallFunction("GetConfigurationValue", 5);
            await Wait.UntilAsync(() => (zwave.GetNode("Binary Switch 3", true).GetSetting("ParameterValue") as ParamValues)?.Value == 7, 10000, "the parameter after the restart");

            zwave.CallFunction("StartProcedure", "Inclusion");
            await Wait.UntilAsync(() => controller.Mode == 0x4A, 10000, "add mode");
            controller.Press();
            await Wait.UntilAsync(() => Status(zwave.GetNode("Multilevel Switch 4", true)) == NodeStatus.Ready, 30000, "the dimmer configured");
            NodeHost dimmer = zwave.GetNode(@"Multilevel Switch 4\Multilevel Switch", true);
            dimmer.SetValue("Value", 40);
            await Wait.UntilAsync(() => controller.Nodes[4].Level == 40, 10000, "the dimmer at 40");
            await Wait.UntilAsync(() => (int)dimmer.GetValue("Value") == 40 && (bool)dimmer.GetValue("Power"), 10000, "the dimmer's value");

            // Exclusion: remove mode, the switch's button; its node goes.
            Assert.True((bool)zwave.CallFunction("StartProcedure", "Exclusion"));
            await Wait.UntilAsync(() => controller.Mode == 0x4B, 10000, "remove mode");
            controller.Press(3);
            await Wait.UntilAsync(() => zwave.GetNode("Binary Switch 3", true) == null, 10000, "the switch removed");
            await Wait.UntilAsync(() => (string)zwave.GetValue("Procedure") == "", 10000, "the exclusion finished");
            Assert.NotNull(zwave.GetNode("Multilevel Switch 4", true));

            // Association group information, on the thermometer, is configured once its info report arrives.
            var info = new RenriLia.Zwave.Commands.Management.AssociationGroupInformation { Slave = true };
            info.Init((RenriLia.Zwave.Node)zwave.GetNode("Multilevel Sensor 2", true).NodeObject);
            Task configuring = info.ConfigureAsync(CancellationToken.None);
            await Wait.UntilAsync(() => controller.Nodes[2].Received.Any(c => c[0] == 0x59 && c[1] == 0x03), 10000, "the info get");
            // One group: group 1, mode 0, profile general lifeline, reserved, event 0.
            controller.Report(2, new byte[] { 0x59, 0x04, 0x01, 0x01, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00 });
            await configuring;
            Assert.True(info.Configured);
        }

        [Fact]
        public async Task Colibri_board_shares_its_controller_with_a_Zwave_node_set_to_Colibri()
        {
            // On the board (hardware type RenriLia) General holds the Colibri node, whose driver is fixed to the board's
            // serial port /dev/ttyAMA0; this machine has none, so the shared driver stays unconnected.
            Environment.SetEnvironmentVariable("BOS_HARDWARE", "RenriLia");
            try
            {
                using var server = new ServerFixture();
                var colibri = Assert.IsType<ZwaveColibri>(server.Main.Server.Root.GetNode(@"General\Colibri").NodeObject);
                var node = (RenriLia.Zwave.Zwave)server.Devices.AddSubnode("Z-Wave", new RenriLia.Zwave.Zwave { ColibriConnectionType = ZwaveConnectionTypes.Colibri }).NodeObject;
                Assert.IsType<ZwaveDriverSerial>(node.ZwaveDriver);
                Assert.Same(colibri.ZwaveDriver, node.ZwaveDriver);
                Assert.False(node.Connected);
            }
            finally
            {
                Environment.SetEnvironmentVariable("BOS_HARDWARE", null);
            }
        }

        internal static NodeStatus? Status(NodeHost node) => (NodeStatus?)node?.GetSetting("Status");

        /// <summary>A Z-Wave node on the controller with the given devices in its network, all found by discovery and configured.</summary>
        internal static async Task<NodeHost> DiscoverAsync(NodeHost devices, Controller controller)
        {
            NodeHost zwave = devices.AddSubnode("Z-Wave", new RenriLia.Zwave.Zwave());
            zwave.SetSetting("COMPort", controller.SlavePath);
            await Wait.UntilAsync(() => (bool)zwave.GetValue("Connected"), 15000, "the controller");
            zwave.CallFunction("StartProcedure", "Discovery");
            await Wait.UntilAsync(() => (string)zwave.GetValue("Procedure") == "" && zwave.GetChildren().Length == controller.Nodes.Count + 1, 30000, "the discovery");
            await Wait.UntilAsync(() => zwave.GetChildren().All(n => Status(n) == NodeStatus.Ready), 30000, "the nodes configured");
            return zwave;
        }
    }

    /// <summary>
    /// 038's Z-Wave editors in the configurator, for the controller and its switch: the devices
    /// panel and its strip (Learn Mode), the parameters form filled from the products export, the associations form and the
    /// wake-up interval drop-down; the open forms and panel follow the server (a parameter read from
    /// the device, an exclusion). It opens configurator windows: run it alone.
    /// </summary>
    public class ZwaveEditorTests
    {
        [Fact]
        public async Task Zwave_editors_open_for_the_controller_and_its_switch()
        {
            using var controller = new Controller(new[] { Device.BinarySwitch(3) }, new Device[0]);
            using var server = new TestServer();
            NodeHost zwave = await ZwaveTests.DiscoverAsync(server.Root.GetNode("Devices"), controller);
            string switchPath = zwave.GetNode("Binary Switch 3", true).Path;
            // The grid offers Wake Up Interval while the node is not online, as a sleeping device between its wake-ups.
            zwave.GetNode("Binary Switch 3", true).SetSetting("Listening", false, false);
            using var ui = new ConfiguratorUi();
            ConfigPanel panel = ui.ConnectAsAdmin(server);

            // The Devices setting's panel, below the node's settings grid, lists the nodes the controller's GetNodeInfos gives.
            ui.Invoke(() => SettingsGridUi.ShowSettings(panel, zwave.Path));
            ui.WaitUntil(() => Open<DevicesPanel>() != null, "the devices panel");
            Assert.Equal(new byte[] { 1, 3 }, ui.Invoke(() => Descendants(Open<DevicesPanel>()).OfType<DataGridView>().First().Rows.Cast<DataGridViewRow>().Select(r => ((BasicNodeInfo)r.DataBoundItem).Id).ToArray()));

            // Its strip shows Discovery, Inclusion, Exclusion and Controller side by side, each where a click finds it; Controller's Learn Mode reaches the controller.
            ui.Invoke(() =>
            {
                ToolStrip strip = Descendants(Open<DevicesPanel>()).OfType<ToolStrip>().First();
                Assert.All(strip.Items.Cast<ToolStripItem>(), item => Assert.Same(item, strip.GetItemAt(item.Bounds.X + item.Width / 2, item.Bounds.Y + item.Height / 2)));
                Assert.Equal(new[] { "Discovery", "Inclusion", "Exclusion", "Controller" }, strip.Items.Cast<ToolStripItem>().OrderBy(i => i.Bounds.X).Select(i => i.Text));
                ((ToolStripDropDownItem)strip.Items[3]).ShowDropDown();
                Field<ToolStripItem>(Open<DevicesPanel>(), "learnModeToolStripMenuItem").PerformClick();
            });
            ui.WaitUntil(() => controller.Received.Any(f => f[3] == 0x50), "learn mode at the controller");

            // The switch's manufacturer and product (its manufacturer specific report) pick its parameters in the export.
            SettingsGridUi.OpenEditor(ui, panel, switchPath, "Parameters");
            ui.WaitUntil(() => Open<ParametersForm>() != null, "the parameters form");
            Assert.Equal(new[] { "State after power failure", "Auto off" }, ui.Invoke(() => Open<ParametersForm>().Parameters.Select(p => p.Name).ToArray()));

            // A parameter's form gets the device's value: the switch's hidden ParameterValue, set on the server, reaches the forms.
            controller.Nodes[3].Parameters[ui.Invoke(() => (byte)Open<ParametersForm>().Parameters[0].Number)] = (1, 7);
            ui.Form.BeginInvoke((Action)(() => Field<ToolStripItem>(Open<ParametersForm>(), "toolStripButtonEditParam").PerformClick()));
            ui.WaitUntil(() => Open<ParametersFormEdit>() != null, "the parameter's form");
            ui.Invoke(() => Field<ToolStripItem>(Open<ParametersFormEdit>(), "toolStripButtonGet").PerformClick());
            ui.WaitUntil(() => Field<NumericUpDown>(Open<ParametersFormEdit>(), "numericUpDownCurrent").Value == 7, "the device's value in the form");
            ui.Invoke(() => Open<ParametersFormEdit>().Close());
            ui.Invoke(() => Open<ParametersForm>().Close());

            SettingsGridUi.OpenEditor(ui, panel, switchPath, "AssocValue");
            ui.WaitUntil(() => Open<MultiAssociationForm>() != null, "the associations form");
            Assert.False(ui.Invoke(() => Open<MultiAssociationForm>().MultiChannel));
            ui.Invoke(() => Open<MultiAssociationForm>().Close());

            // The multichannel associations' form, closed, is disposed: the host drops it and tells it no more of the node's values.
            SettingsGridUi.OpenEditor(ui, panel, switchPath, "MultiAssocValue");
            ui.WaitUntil(() => Open<MultiAssociationForm>() != null, "the multichannel associations form");
            MultiAssociationForm multiChannel = ui.Invoke(() => Open<MultiAssociationForm>());
            ui.Invoke(() => multiChannel.Close());
            ui.WaitUntil(() => ui.Invoke(() => multiChannel.IsDisposed), "the closed multichannel associations form disposed");

            Assert.Equal(3600, ui.Invoke(() => SettingsGridUi.EditWith(panel, switchPath, "WakeUpInterval", new DropDown(3600))));

            // Exclusion from the devices panel: it finds the controller connected, shows the procedure and loses the switch the server removes.
            ui.Invoke(() => SettingsGridUi.ShowSettings(panel, zwave.Path));
            ui.Form.BeginInvoke((Action)(() => Field<ToolStripItem>(Open<DevicesPanel>(), "toolStripButtonRemove").PerformClick()));
            ui.WaitUntil(() => controller.Mode == 0x4B || ui.DialogTexts().Length > 0, "remove mode");
            Assert.Empty(ui.DialogTexts());
            ui.WaitUntil(() => Field<Label>(Open<DevicesPanel>(), "labelProcedure").Text.StartsWith("Exclusion"), "the exclusion shown");
            controller.Press(3);
            ui.WaitUntil(() => Descendants(Open<DevicesPanel>()).OfType<DataGridView>().First().Rows.Count == 1, "the switch gone from the panel");
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        private static T Open<T>()
        {
            return Application.OpenForms.Cast<Form>().SelectMany(f => new Control[] { f }.Concat(Descendants(f))).OfType<T>().FirstOrDefault();
        }

        /// <summary>The settings grid's drop-down: the editor's control gets a value typed in.</summary>
        private sealed class DropDown : IServiceProvider, IWindowsFormsEditorService
        {
            private readonly int mValue;

            public DropDown(int value)
            {
                mValue = value;
            }

            public object GetService(Type serviceType) => this;

            public void DropDownControl(Control control) => ((NumericUpDown)control).Value = mValue;

            public void CloseDropDown()
            {
            }

            public DialogResult ShowDialog(Form dialog) => DialogResult.None;
        }
    }

    /// <summary>
    /// The Serial API rules the driver rests on: the frame and its checksum, the parser's cutting of
    /// the byte stream; through the stand-in, a frame with a bad checksum refused (NAK) and taken
    /// when sent again, the driver's frame sent again after the controller's NAK or CAN, and a
    /// transmit status taken only under the driver's own callback id; a node that no longer answers is
    /// removed as failed.
    /// </summary>
    public class ZwaveProtocolTests
    {
        [Fact]
        public void Request_frame_carries_length_type_function_payload_callback_and_the_XOR_checksum()
        {
            // The controller's version and init data requests as every Serial API host sends them.
            Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x15, 0xE9 }, ZwaveQueueItem.CreateBytes(null, 0x15));
            Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x02, 0xFE }, ZwaveQueueItem.CreateBytes(null, 0x02));
            // Add node (any, high power, network wide) with callback id 1 after the payload.
            Assert.Equal(new byte[] { 0x01, 0x05, 0x00, 0x4A, 0xC1, 0x01, 0x70 }, ZwaveQueueItem.CreateBytes(null, 0x4A, new byte[] { 0xC1 }, 1));
            // A received send data response: the checksum covers length to payload.
            Assert.Equal(0xE8, ZwaveQueueItem.GenerateChecksum(new byte[] { 0x01, 0x04, 0x01, 0x13, 0x01, 0xE8 }, 5));
        }

        [Fact]
        public async Task Parser_cuts_frames_from_split_and_joined_chunks_and_takes_ACK_NAK_CAN_only_between_frames()
        {
            var driver = new Recorder();
            var parser = new ZwavePacketParser();
            byte[] first = { 0x06, 0x01, 0x04 };
            byte[] second = { 0x01, 0x13, 0x01, 0xE8, 0x15, 0x01, 0x05, 0x00, 0x13, 0x06, 0x00, 0xEF, 0x18 };
            await parser.ParseAsync(driver, first, first.Length);
            await parser.ParseAsync(driver, second, second.Length);
            Assert.Equal(new[] { "06", "01-04-01-13-01-E8", "15", "01-05-00-13-06-00-EF", "18" }, driver.Received.Select(f => BitConverter.ToString(f)));
        }

        [Fact]
        public async Task Parser_skips_a_stray_byte_before_a_frame()
        {
            // Line noise outside a frame, as after a reconnect, does not shift the next frame.
            var driver = new Recorder();
            byte[] chunk = { 0x00, 0x01, 0x04, 0x01, 0x13, 0x01, 0xE8 };
            await new ZwavePacketParser().ParseAsync(driver, chunk, chunk.Length);
            Assert.Equal(new[] { "01-04-01-13-01-E8" }, driver.Received.Select(f => BitConverter.ToString(f)));
        }

        [Fact]
        public async Task Bad_checksum_is_refused_NAK_and_CAN_resend_and_callbacks_match_their_id()
        {
            using var controller = new Controller(new[] { Device.Thermometer(2), Device.BinarySwitch(3) }, new Device[0]);
            using var server = new ServerFixture();
            NodeHost zwave = await ZwaveTests.DiscoverAsync(server.Devices, controller);
            NodeHost temperature = zwave.GetNode(@"Multilevel Sensor 2\Temperature", true);
            NodeHost switchNode = zwave.GetNode("Binary Switch 3", true);
            NodeHost binary = switchNode.GetNode("Switch", true);

            // The report goes out first with a wrong checksum: the driver answers NAK and takes it when sent again.
            int answers = controller.Answers.Count;
            controller.CorruptNext = true;
            controller.Nodes[2].Temperature = 300;
            controller.Report(2, controller.Nodes[2].TemperatureReport());
            await Wait.UntilAsync(() => (double)temperature.GetValue("Value") == 30.0, 10000, "the report sent again");
            Assert.Equal(new[] { Controller.Nak, Controller.Ack }, controller.Answers.Skip(answers).Take(2));

            // A CRC-16 encapsulated report is taken unwrapped, but not one whose payload no longer matches its CRC.
            var values = new System.Collections.Concurrent.ConcurrentQueue<double>();
            server.Devices.MainNode.NodePropertyChanged += (s, e) => { if (e.Node == temperature && e.PropertyName == "Value") values.Enqueue((double)temperature.GetValue("Value")); };
            controller.Report(2, new byte[] { 0x56, 0x01, 0x31, 0x05, 0x01, 0x22, 0x00, 0x64, 0x9D, 0xDA });
            controller.Report(2, new byte[] { 0x56, 0x01, 0x31, 0x05, 0x01, 0x22, 0x00, 0xC8, 0x9D, 0xDA });
            await Wait.UntilAsync(() => (double)temperature.GetValue("Value") == 20.0, 10000, "the CRC-16 report");
            Assert.DoesNotContain(10.0, values);

            // The controller refuses the driver's send data (NAK, then CAN): the driver sends the same frame again.
            controller.NakNext = 1;
            binary.SetValue("Value", true);
            await Wait.UntilAsync(() => controller.Nodes[3].Level == 0xFF, 10000, "the switch on after the NAK");
            AssertSentTwice(controller);
            controller.CanNext = 1;
            binary.SetValue("Value", false);
            await Wait.UntilAsync(() => controller.Nodes[3].Level == 0, 10000, "the switch off after the CAN");
            AssertSentTwice(controller);

            // A failed transmit status under another callback id is not the driver's; its own one is.
            controller.WrongCallbackFirst = true;
            binary.SetValue("Value", true);
            await Wait.UntilAsync(() => (bool)binary.GetValue("Value"), 10000, "the switch's value");
            Assert.True((bool)switchNode.GetValue("Reachable"));
            controller.Nodes[3].Reachable = false;
            binary.SetValue("Value", false);
            await Wait.UntilAsync(() => !(bool)switchNode.GetValue("Reachable"), 10000, "the switch unreachable");
            Assert.True((bool)binary.GetValue("Value"));

            // The controller removes a node that does not answer (the devices panel's Remove Failed).
            zwave.CallFunction("RemoveFailed", (byte)3);
            await Wait.UntilAsync(() => zwave.GetNode("Binary Switch 3", true) == null, 10000, "the failed switch removed");
        }

        private static void AssertSentTwice(Controller controller)
        {
            byte[][] sendData = controller.Received.Where(f => f[3] == 0x13).ToArray();
            Assert.Equal(sendData[sendData.Length - 2], sendData[sendData.Length - 1]);
        }

        private sealed class Recorder : DriverBaseParser
        {
            public Recorder()
                : base(null)
            {
            }

            public List<byte[]> Received { get; } = new List<byte[]>();

            public override Task OnReceiveAsync(byte[] data)
            {
                Received.Add(data);
                return Task.CompletedTask;
            }

            protected override Task WriteBytesAsync(byte[] data, CancellationToken ct) => Task.CompletedTask;
        }
    }
}
