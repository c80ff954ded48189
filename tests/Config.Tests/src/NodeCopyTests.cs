/*
 * Checks the configurator's node copy against a shared TestServer. Two tests set NodeReference
 * settings on the server and read, through Shown, how the settings grid's converter prints them. A
 * resolvable reference shows its path, and a missing target shows the path prefixed with [Error].
 * Deleting the target in the tree must switch the text and set the server's Error flag. The third
 * test calls WriteDebug on the copy and waits for the line in the server's debug log.
 */
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Log.Data;
using BOSCommon.Log.Filters;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig;
using RenriLia.Basic;
using RenriLia.Basic.Commands;
using Xunit;

namespace Config.Tests
{
    /// <summary>The configurator's copy of the server's nodes: its references as the server resolves them, and the function the parts' panels call on it.</summary>
    public class NodeCopyTests : IClassFixture<TestServer>
    {
        /// <summary>
        /// Shared by all tests in the class, so each test adds nodes under its own names.
        /// </summary>
        private readonly TestServer mServer;

        public NodeCopyTests(TestServer server)
        {
            mServer = server;
        }

        [Fact]
        public void Reference_ToANodeOfTheTree_ShowsItsPath_AndOneToAMissingNode_ItsError()
        {
            NodeHost devices = mServer.Root.GetNode("Devices");
            NodeHost projector = devices.AddSubnode("Projector", new BasicDevice());
            NodeHost start = projector.AddSubnode("Start", new Command());
            projector.SetSetting("OnConnected", new NodeReference { ObjectName = start.Path });
            // Nothing named Gone is ever created, so this reference can never resolve.
            devices.AddSubnode("Screen", new BasicDevice()).SetSetting("OnConnected", new NodeReference { ObjectName = @"Devices\Screen\Gone" });
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(mServer);
                Assert.Equal(@"Devices\Projector\Start", ui.Invoke(() => Shown(panel, projector.Path, "OnConnected")));
                Assert.Equal(@"[Error]Devices\Screen\Gone", ui.Invoke(() => Shown(panel, @"Devices\Screen", "OnConnected")));
            }
        }

        [Fact]
        public void Reference_ToANodeDeletedInTheTree_ShowsItsErrorAtOnce()
        {
            NodeHost beamer = mServer.Root.GetNode("Devices").AddSubnode("Beamer", new BasicDevice());
            NodeHost start = beamer.AddSubnode("Start", new Command());
            beamer.SetSetting("OnConnected", new NodeReference { ObjectName = start.Path });
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(mServer);
                Assert.Equal(start.Path, ui.Invoke(() => Shown(panel, beamer.Path, "OnConnected")));

                // As the tree's Delete does once its question (the node is linked with others) is answered Yes.
                ui.Invoke(() =>
                {
                    panel.TreeView.SelectPath(start.Path);
                    // Both the tree node and the copy's node are passed, so the delete acts on the
                    // copy the panel shows.
                    panel.TreeView.DeleteNode(panel.TreeView.SelectedNode, panel.Configuration.GetNode(start.Path));
                });

                // The setting is read right after the delete without waiting, so the error must
                // already show.
                Assert.Equal(@"[Error]Devices\Beamer\Start", ui.Invoke(() => Shown(panel, beamer.Path, "OnConnected")));
                // The reference held on the server is flagged as well, not only the text shown.
                Assert.True(((NodeReference)beamer.GetSetting("OnConnected")).Error);
            }
        }

        [Fact]
        public void WriteDebug_CalledOnTheCopyAsThePanelsCallIt_ReachesTheNodesDebugLog()
        {
            // Enabled just for this test and reset in finally, so the other tests run with the
            // debug log off.
            DebugLog.DebugEnabled = true;
            try
            {
                using (var ui = new ConfiguratorUi())
                {
                    ConfigPanel panel = ui.ConnectAsAdmin(mServer);
                    // 003's and 041's DevicesPanel and 031's CommissionPanel write their refresh's error so.
                    ui.Invoke(() => panel.Configuration.GetNode("Devices").CallFunction("WriteDebug", DebugLogSourceType.Communication, "Refresh failed"));
                    // The expected line is the source in brackets, the node path, a colon and the
                    // message.
                    ui.WaitUntil(() => mServer.Main.Server.GetDebugLogMessages(new LogFilter { Limit = 10000 }).Any(x => x.Message == @"[Communication] Devices: Refresh failed"), "the line in the debug log");
                }
            }
            finally
            {
                DebugLog.DebugEnabled = false;
            }
        }

        /// <summary>The setting's text in the node's settings grid.</summary>
        private static string Shown(ConfigPanel panel, string path, string setting)
        {
            GridItem item = SettingsGridUi.Select(panel, path, setting);
            // The property's own converter gives the text the grid displays for the value.
            return item.PropertyDescriptor.Converter.ConvertToString(item.Value);
        }
    }
}
