using System;
using System.Drawing.Design;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Devices.HUE;
using Xunit;

namespace Config.Tests
{
    /// <summary>The Hue bridge's Login and Add Lamps (CallFunction settings) and network settings editor, pressed in the node's settings grid.</summary>
    public class HueEditorTests
    {
        [Fact]
        public void HueLoginAndAddLamps_ShowTheUsernameAndLamps_AndNetworkSettingsEditorSetsTheBridgesAddress()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using (var bridge = new HueBridge.StandIn.HueBridge(port))
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                bridge.Start();
                NodeHost hue = server.Root.GetNode("Devices").AddSubnode("Hue", new RenriLia.HUE.HUE());
                hue.SetSetting("RemoteIP", "127.0.0.1:" + port);
                hue.SetSetting("Scheme", "http");
                server.Restart();
                hue = server.Root.GetNode(@"Devices\Hue");
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // Login asks its question, then calls the node's CreateUser on the server: before the link button the
                // bridge refuses (the node logs its answer), after it the bridge pairs.
                SettingEditorTests.OpenEditor(ui, panel, hue.Path, "Login");
                Assert.Equal("Press the button on the HUE hub before continuing.", SystemScreens.Answer(ui, "Yes"));
                ui.Invoke(() => panel.SettingsGrid.Refresh());
                Assert.Empty(bridge.Users);
                Assert.False(((RenriLia.HUE.HUE)hue.NodeObject).Connected);
                bridge.PressLinkButton();
                SettingEditorTests.OpenEditor(ui, panel, hue.Path, "Login");
                SystemScreens.Answer(ui, "Yes");
                ui.WaitUntil(() => ((RenriLia.HUE.HUE)hue.NodeObject).Connected, "the paired bridge");

                // The configurator takes the node again after the call: its grid shows the Username the login stored,
                // and after Add Lamps the tree shows the lamps the node added (the lamps' nodes are added as it starts).
                ui.WaitUntil(() => Equals(hue.GetSetting("Username"), ui.Invoke(() => SettingsGridUi.Items(panel.SettingsGrid).Single(i => i.PropertyDescriptor.Name == "Username").Value)), "the Username in the grid");
                string user = (string)hue.GetSetting("Username");
                ui.WaitUntil(() => hue.GetNode("Lamps").GetChildrenCount() == 2, "the lamps on the server");
                SettingEditorTests.OpenEditor(ui, panel, hue.Path, "AddLamps");
                ui.WaitUntil(() => ui.Invoke(() => panel.TreeView.GetNodeWithPath(hue.Path + @"\Lamps")?.Nodes.Count) == 2, "the lamps in the tree");
                // A node the server renames later (as Denon's "Player" once HEOS answers) is followed while the bridge shows.
                hue.GetNode("Lamps").GetChildren()[0].Rename("Desk");
                ui.WaitUntil(() => ui.Invoke(() => panel.TreeView.GetNodeWithPath(hue.Path + @"\Lamps\Desk")) != null, "the renamed lamp in the tree");
                Assert.Equal(hue.Path, ui.Invoke(() => panel.SelectedHost?.Path));

                // The bridge's "Set Network->" in its settings grid.
                SettingEditorTests.OpenEditor(ui, panel, hue.Path, "NetworkSettings");
                ui.WaitUntil(() => OpenForm() != null, "the network settings form");

                ui.Invoke(() =>
                {
                    NetworkSettingsEditorForm form = OpenForm();
                    Set(form, "checkBoxDHCP", c => ((CheckBox)c).Checked = false);
                    Set(form, "textBoxIPaddress", c => c.Text = "127.0.0.5");
                    Set(form, "textBoxNetmask", c => c.Text = "255.0.0.0");
                    Set(form, "textBoxGateway", c => c.Text = "127.0.0.1");
                    form.GetType().GetMethod("buttonOK_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
                });

                ui.WaitUntil(() => (string)bridge.Handle("GET", "/api/" + user + "/config", null)["ipaddress"] == "127.0.0.5", "the bridge's new address");
                Assert.False((bool)bridge.Handle("GET", "/api/" + user + "/config", null)["dhcp"]);
            }
        }

        private static NetworkSettingsEditorForm OpenForm()
        {
            return Application.OpenForms.OfType<NetworkSettingsEditorForm>().FirstOrDefault();
        }

        private static void Set(Form form, string name, Action<Control> set)
        {
            set((Control)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
        }
    }
}
