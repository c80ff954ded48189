/*
 * Tests of the panels and editors of device settings, plus the internal static helpers that other
 * test classes import through using static. Each test starts its own server and configurator,
 * builds nodes on the server, selects the node or opens a setting's editor, acts on the UI thread,
 * and then polls the server with ui.WaitUntil. Descendants and OpenPanel search every control of
 * the open forms. Field reads private fields by reflection, so the tests can reach controls the
 * forms do not expose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using BOSConfig.Editors.Devices.Fibaro;
using BOSConfig.Editors.Devices.IRTrans;
using BOSConfig.Editors.Devices.MQTT;
using RenriLia.Fibaro.Common;
using RenriLia.IRTrans.Commands;
using Xunit;

namespace Config.Tests
{
    /// <summary>A setting's own panel ([NodeSetting] ConfigControl), drawn below the node's settings grid, against a started server.</summary>
    public partial class SettingEditorTests
    {
        [Fact]
        public void IRTransStatesPanel_OpensFromTheGrid_AndItsChangeReachesTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                // The list state lives under an IRDevice, which sits under an IRTrans node.
                NodeHost device = server.Root.GetNode("Devices").AddSubnode("IRTrans", new RenriLia.IRTrans.IRTrans()).AddSubnode("TV", new RenriLia.IRTrans.Devices.IRDevice());
                NodeHost list = device.AddSubnode("Input", new IRDeviceListState());
                // HDMI1 comes first and HDMI2 second, so moving index 1 up swaps them.
                list.SetSetting("DiscreteCodes", new List<StateWithDiscreteCode> { new StateWithDiscreteCode { State = "HDMI1" }, new StateWithDiscreteCode { State = "HDMI2" } });
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                ShowPanels(ui, panel, list.Path);
                ui.WaitUntil(() => OpenPanel<IRDeviceListStatePanel>() != null, "the states panel");

                // Moves the second state up.
                ui.Invoke(() =>
                {
                    IRDeviceListStatePanel states = OpenPanel<IRDeviceListStatePanel>();
                    Field<ListBox>(states, "listBox1").SelectedIndex = 1;
                    // The private handler is called directly, with a null sender and
                    // EventArgs.Empty, after index 1 is selected.
                    states.GetType().GetMethod("buttonUp_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(states, new object[] { null, EventArgs.Empty });
                });

                ui.WaitUntil(() => ((List<StateWithDiscreteCode>)list.GetSetting("DiscreteCodes"))[0].State == "HDMI2", "the new order on the server");
                // The node object's States report the same new order as the stored DiscreteCodes.
                Assert.Equal(new[] { "HDMI2", "HDMI1" }, ((IRDeviceListState)list.NodeObject).States.ToArray());
            }
        }

        [Fact]
        public void FibaroDevicesPanel_ListsTheNodesOfTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                // Two Z-Wave nodes as discovery leaves them; the device stays disconnected.
                NodeHost fibaro = server.Root.GetNode("Devices").AddSubnode("HC", new RenriLia.Fibaro.Fibaro());
                fibaro.SetSetting("Enabled", false);
                var hc = (RenriLia.Fibaro.Fibaro)fibaro.NodeObject;
                // Node 4 is added before node 2, so the expected order 2, 4 shows the rows do not
                // follow the order the nodes were added.
                hc.AddNode(new RenriLia.Fibaro.Node { NodeId = 4, Name = "Dimmer", DeviceType = "multilevelSwitch" });
                hc.AddNode(new RenriLia.Fibaro.Node { NodeId = 2, Name = "Wall plug", DeviceType = "binarySwitch" });
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                ShowPanels(ui, panel, fibaro.Path);
                ui.WaitUntil(() => OpenPanel<DevicesPanel>() != null, "the devices panel");

                // The rows come from the server's GetNodeInfo, in network order.
                List<BasicNodeInfo> rows = ui.Invoke(() => Descendants(OpenPanel<DevicesPanel>()).OfType<DataGridView>().First().Rows.Cast<DataGridViewRow>().Select(r => (BasicNodeInfo)r.DataBoundItem).ToList());
                Assert.Equal(new[] { 2, 4 }, rows.Select(r => r.Id));
                // Each path is the HC node's path joined with the node's Name.
                Assert.Equal(new[] { @"Devices\HC\Wall plug", @"Devices\HC\Dimmer" }, rows.Select(r => r.Path));
            }
        }

        [Fact]
        public void MQTTClientsPanel_ListsAPlainClientConnectedToTheBroker()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                // The internal broker on a free port; an outside client connects on a plain socket.
                var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                listener.Start();
                int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                NodeHost broker = server.Root.GetNode("Devices").AddSubnode("Broker", new RenriLia.MQTT.MQTT());
                broker.SetSetting("UseInternalBroker", true);
                broker.SetSetting("BrokerEnabled", true);
                broker.SetSetting("BrokerPort", port);
                // The broker settings take effect through the restart, and the node object is
                // fetched from the tree after it.
                server.Restart();
                var node = (RenriLia.MQTT.MQTT)server.Root.GetNode(@"Devices\Broker").NodeObject;
                ui.WaitUntil(() => node.Connected, "the broker to start");
                using var plain = new Devices.Scenarios.PlainMqttClient(port);
                // A connect result of 0 is what the test requires of the plain client.
                Assert.Equal(0, plain.Connect("plain-client", "", ""));
                // The wait is on the server side before the configurator connects, so the panel's
                // first load already has the client.
                ui.WaitUntil(() => node.GetClientIds().Any(c => c.ClientId == "plain-client"), "the broker node to list the client");
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                ShowPanels(ui, panel, @"Devices\Broker");
                ui.WaitUntil(() => OpenPanel<ClientsPanel>() != null, "the clients panel");

                // The rows come from the broker node's GetClientIds.
                List<string> rows = ui.Invoke(() => Descendants(OpenPanel<ClientsPanel>()).OfType<DataGridView>().First().Rows.Cast<DataGridViewRow>().Select(r => ((RenriLia.MQTT.Common.Client)r.DataBoundItem).ClientId).ToList());
                // Exactly the one plain client is listed, with nothing else.
                Assert.Equal(new[] { "plain-client" }, rows);
            }
        }

        [Fact]
        public void MQTTFileImport_ReadsTheChosenCertificateIntoTheNodesSetting()
        {
            // The file gets a unique name (a GUID without hyphens) in the temp folder and is
            // deleted in finally, even when the test fails.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pem");
            System.IO.File.WriteAllText(file, "-----BEGIN CERTIFICATE-----\nMIIB\n-----END CERTIFICATE-----\n");
            try
            {
                using (var server = new TestServer())
                using (var ui = new ConfiguratorUi())
                {
                    NodeHost mqtt = server.Root.GetNode("Devices").AddSubnode("External", new RenriLia.MQTT.MQTT());
                    mqtt.SetSetting("SslTls", true);
                    ConfigPanel panel = ui.ConnectAsAdmin(server);

                    // The certificate's "Change ->" in the node's settings grid.
                    OpenEditor(ui, panel, mqtt.Path, "CaCertificateEditor");
                    // The file dialog is found by its title, Open.
                    Func<Form> dialog = () => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Open");
                    ui.WaitUntil(() => dialog() != null, "the file dialog");

                    // Mono's own file dialog: the file's folder in its (editable) file name box and Open (it opens the folder:
                    // the dialog refuses a file while its own folder, kept from its last use, does not exist), then the file.
                    ui.Form.BeginInvoke((Action)(() =>
                    {
                        // The exact type check skips ComboBox subclasses, and the DropDown style
                        // picks the editable name box.
                        ComboBox name = Descendants(dialog()).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                        Button open = Descendants(dialog()).OfType<Button>().First(b => b.Text == "Open");
                        name.Text = System.IO.Path.GetDirectoryName(file);
                        open.PerformClick();
                        name.Text = file;
                        open.PerformClick();
                    }));
                    // The setting holds the file's whole text, compared to a fresh read of the
                    // file.
                    ui.WaitUntil(() => (string)mqtt.GetSetting("CaCertificate") == System.IO.File.ReadAllText(file), "the certificate on the server");
                    // After the import, the editor setting still holds its button text.
                    Assert.Equal("Change ->", mqtt.GetSetting("CaCertificateEditor"));
                }
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        /// <summary>Selects the setting's row in the node's settings grid and presses its editor button, as a user does.</summary>
        internal static void OpenEditor(ConfiguratorUi ui, ConfigPanel panel, string path, string setting)
        {
            // Called by other test classes through using static, with the node's path and the
            // setting's property name.
            SettingsGridUi.OpenEditor(ui, panel, path, setting);
        }

        /// <summary>Selects the node, whose ConfigControl settings' panels are drawn below its settings grid.</summary>
        internal static void ShowPanels(ConfiguratorUi ui, ConfigPanel panel, string path)
        {
            // Runs on the UI thread; callers then wait with OpenPanel, because the panels are
            // drawn after this returns.
            ui.Invoke(() => SettingsGridUi.ShowSettings(panel, path));
        }

        /// <summary>
        /// Depth first, each control before its children; it is lazy, so it reads the current
        /// controls when enumerated.
        /// </summary>
        internal static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        internal static T OpenPanel<T>()
        {
            // Returns default (null for these panel types) when no open form holds a T, so callers
            // poll it inside WaitUntil.
            return Application.OpenForms.Cast<Form>().SelectMany(Descendants).OfType<T>().FirstOrDefault();
        }

        internal static T Field<T>(object owner, string name)
        {
            // The walk goes up through the base types, because GetField with NonPublic does not
            // return private fields declared on a base class.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    // The cast throws InvalidCastException if the field holds a value that is not
                    // a T.
                    return (T)field.GetValue(owner);
                }
            }

            // This is reached only when no type in the chain declares the name; the exception
            // names the runtime type.
            throw new MissingFieldException(owner.GetType().Name, name);
        }
    }
}
