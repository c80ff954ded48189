/*
 * Drives the configurator's updates form against a CloudStubServer, opened from the Building
 * node's UpdateData setting of a TestServer. The BOS_CLOUD_URL environment variable points at the
 * stub. It is set before the server and configurator are created and cleared in finally, so no
 * later test reaches a stopped stub. The form's private controls are read by name through
 * SystemScreens.Field inside ui.Invoke. Its private key handler is called by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BOSCloudStub;
using BOSCommon.Helpers.Instance;
using BOSConfig;
using BOSConfig.Forms;
using Xunit;

namespace Config.Tests
{
    /// <summary>The updates screen of Building's Updates setting against the cloud stand-in, which offers no update and no licence.</summary>
    public class UpdatesTests
    {
        /// <summary>
        /// One test covers the whole screen in order: no update offered, Install disabled, no Alpha
        /// channel, no revert, then the extra channel that Ctrl+A adds.
        /// </summary>
        [Fact]
        public void UpdatesScreen_ShowsNoUpdate_AndNoAlphaChannelWithoutTheLicence()
        {
            // A free port is asked for rather than a fixed one, so the stub does not fail to bind
            // to a port already in use.
            using (var cloud = new CloudStubServer("http://127.0.0.1:" + BOSServer.Tests.TestDataFolder.FreePort() + "/", null))
            {
                cloud.Start();
                // Set before TestServer and ConfiguratorUi are created, so both are built with the
                // stub's address already in place.
                Environment.SetEnvironmentVariable("BOS_CLOUD_URL", cloud.Prefix);
                try
                {
                    using (var server = new TestServer())
                    using (var ui = new ConfiguratorUi())
                    {
                        ConfigPanel panel = ui.ConnectAsAdmin(server);
                        SystemScreens.OpenBuildingSetting(ui, panel, "UpdateData");
                        UpdatesForm form = SystemScreens.WaitForForm<UpdatesForm>(ui);

                        string version = GlobalVariables.GetBosBuildVersionString();
                        // The label joins the installed build and the offered build with an arrow.
                        // With no update offered, both sides are the local build string.
                        ui.WaitUntil(() => SystemScreens.Field<Label>(form, "labelUpdateTo").Text == version + " → " + version, "the channel's version");
                        Assert.False(ui.Invoke(() => SystemScreens.Field<Button>(form, "buttonInstall").Enabled));
                        Assert.Equal(new[] { "Release", "Beta" }, ui.Invoke(() => SystemScreens.Field<ToolStripComboBox>(form, "versionTypeComboBox").Items.Cast<string>().ToArray()));
                        Assert.Contains("offers no updates", ui.Invoke(() => SystemScreens.Field<Control>(form, "webView2").Controls[0].Text));
                        // The server keeps no older version to go back to.
                        Assert.False(ui.Invoke(() => SystemScreens.Field<ToolStripMenuItem>(form, "revertMenuItem").Visible));

                        // Ctrl+A adds the pull-request builds (the stand-in has none), not Alpha.
                        ui.Invoke(() => form.GetType().GetMethod("UpdatesForm_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, new KeyEventArgs(Keys.Control | Keys.A) }));
                        // The handler is called directly by reflection rather than through a
                        // keystroke. The list gains the pull-request entry after Beta, and Alpha
                        // is still absent.
                        Assert.Equal(new[] { "Release", "Beta", "Pull Requests" }, ui.Invoke(() => SystemScreens.Field<ToolStripComboBox>(form, "versionTypeComboBox").Items.Cast<string>().ToArray()));
                        // Closed before the using blocks dispose the configurator and the server.
                        ui.Invoke(() => form.Close());
                    }
                }
                finally
                {
                    // Cleared even when an assertion fails, so the stub's address does not outlive
                    // this test.
                    Environment.SetEnvironmentVariable("BOS_CLOUD_URL", null);
                }
            }
        }
    }
}
