using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Devices.GC100;
using BOSConfig.Editors.Devices.GC100.Forms;
using RenriLia.GC100.Commands;
using RenriLia.GC100.Common;
using RenriLia.GC100.Devices;
using Xunit;

namespace Config.Tests
{
    /// <summary>032's editors in the configurator: the strips and the AC panel its nodes name, the import and learn forms.</summary>
    public class GC100EditorTests
    {
        [Fact]
        public void GC100Editors_OpenForTheirNodes_AndAnImportedCodeReachesTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost gc = server.Root.GetNode("Devices").AddSubnode("GC", new RenriLia.GC100.GC100());
                gc.SetSetting("LearnerSettings", new IRLDriverSettings { Connection = IRDriverConnectionType.ITachFlex, IPAddressFlex = "127.0.0.33" });
                gc.AddSubnode("TV", new IRDevice()).AddSubnode("Power", new IRDeviceCommand());
                gc.AddSubnode("AC", new ACDevice()).SetSetting("RemoteData", new List<ACIRCommand> { new ACIRCommand(22, ACMode.COOLING, "38000,1,1,96,24") });
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                ui.Invoke(() => panel.TreeView.SelectPath(@"Devices\GC\TV"));
                ui.WaitUntil(() => panel.NodeStrip is DeviceStrip, "the IR device's strip");
                ui.Invoke(() => panel.TreeView.SelectPath(@"Devices\GC\TV\Power"));
                ui.WaitUntil(() => panel.NodeStrip is CommandStrip, "the command's strip");
                ui.Invoke(() => panel.TreeView.SelectPath(@"Devices\GC\AC"));
                ui.WaitUntil(() => panel.NodePanel is ACDevicePanel, "the AC device's panel");
                Assert.Equal("COOLING, 22, 38000,1,1,96,24", ui.Invoke(() => panel.NodePanel.Controls.Find("listBoxCommands", true).OfType<ListBox>().Single().Items[0].ToString()));

                // The learn form shows the learner connection kept on the GC100 node.
                NodeHost tv = panel.Configuration.GetNode(@"Devices\GC\TV", true);
                Assert.Equal(2, ui.Invoke(() =>
                {
                    using (var form = new LearnForm(tv))
                    {
                        form.Show();
                        return form.Controls.Find("comboBoxConnection", true).OfType<ComboBox>().Single().SelectedIndex;
                    }
                }));

                // A code imported under a new name becomes a command of the device on the server.
                ui.Invoke(() =>
                {
                    using (var form = new ImportForm(tv))
                    {
                        form.Show();
                        ((TextBox)form.Controls[2]).Text = "Mute";
                        ((TextBox)form.Controls[0]).Text = "38000,1,1,96,24";
                        form.AcceptButton.PerformClick();
                    }
                });
                ui.WaitUntil(() => server.Root.GetNode(@"Devices\GC\TV\Mute", true) != null, "the imported command on the server");
                Assert.Equal("38000,1,1,96,24", server.Root.GetNode(@"Devices\GC\TV\Mute", true).GetSetting("Code"));
            }
        }
    }
}
