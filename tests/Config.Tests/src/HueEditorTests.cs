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
    /// <summary>The Hue bridge's network settings editor, opened for the configurator's copy of the node, sends its settings to the bridge.</summary>
    public class HueEditorTests
    {
        [Fact]
        public void HueNetworkSettingsEditor_Opens_AndSetsTheBridgesAddress()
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
                bridge.PressLinkButton();
                NodeHost hue = server.Root.GetNode("Devices").AddSubnode("Hue", new RenriLia.HUE.HUE());
                hue.SetSetting("RemoteIP", "127.0.0.1:" + port);
                hue.SetSetting("Scheme", "http");
                server.Restart();
                hue = server.Root.GetNode(@"Devices\Hue");
                hue.CallFunction("CreateUser");
                ui.WaitUntil(() => ((RenriLia.HUE.HUE)hue.NodeObject).Connected, "the paired bridge");
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // The editor as the grid's cell opens it (GenericCell); the grid itself lists no setting whose text holds "->".
                ui.Form.BeginInvoke((Action)(() =>
                {
                    NodeHost copy = panel.Configuration.GetNode(hue.Path);
                    NodeSettingData data = copy.NodeObject.NodeSettings.First(d => d.Name == "NetworkSettings");
                    ((UITypeEditor)data.GetEditor()).EditValue(new SettingEditorContext(copy, data), null, data.Value);
                }));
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

                string user = bridge.Users.Single();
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
