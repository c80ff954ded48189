/*
 * Two tests of the server's address blocklist, each with its own server. The first drives
 * SecurityManagerForm. It adds an address through AddSecurityLog, sees it listed, turns blocking
 * off, and removes the entry after confirming the message box. It then reopens the screen to see
 * that the empty list comes from the server. The second makes the server block the client through
 * failed logins, then checks that logging in shows NewBlockedIpsForm and that its button opens the
 * list. Buttons that bring up a modal form are pressed with BeginInvoke, so the test thread is
 * free to wait for the form and fill it in.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BOSConfig;
using BOSConfig.Editors.General.Settings;
using Xunit;

namespace Config.Tests
{
    /// <summary>The security screen of Building's Security setting: the server's blocklist added to, listed, deleted from, switched off.</summary>
    public class SecurityManagerTests
    {
        [Fact]
        public void BlockedAddress_Added_IsListed_AndDeleted()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                SystemScreens.OpenBuildingSetting(ui, panel, "Security");
                SecurityManagerForm form = SystemScreens.WaitForForm<SecurityManagerForm>(ui);
                DataGridView grid = SystemScreens.Field<DataGridView>(form, "dataGridViewDb");
                // A fresh server starts with an empty blocklist.
                Assert.Equal(0, ui.Invoke(() => grid.Rows.Count));

                // BeginInvoke, because Invoke would not return while the modal AddSecurityLog form
                // is open.
                ui.Form.BeginInvoke((Action)(() => SystemScreens.Field<ToolStripItem>(form, "toolStripButtonSvgAdd").PerformClick()));
                AddSecurityLog add = SystemScreens.WaitForForm<AddSecurityLog>(ui);
                ui.Invoke(() =>
                {
                    SystemScreens.Field<TextBox>(add, "textBoxIPAddress").Text = "192.0.2.7";
                    SystemScreens.Field<Button>(add, "buttonOK").PerformClick();
                });

                ui.WaitUntil(() => grid.Rows.Count == 1, "the address in the list");
                Assert.Equal("192.0.2.7", ui.Invoke(() => (string)grid.Rows[0].Cells["IP"].Value));
                // Once the single entry is listed, the server's LastSeenBlocklistId reads 1.
                Assert.Equal(1L, (long)server.Root.GetSetting("LastSeenBlocklistId"));

                // Unchecking the box writes BlocklistEnabled at once, so the next assertion reads
                // it without waiting.
                ui.Invoke(() => SystemScreens.Field<CheckBox>(form, "enableBlocking").Checked = false);
                Assert.False((bool)server.Root.GetSetting("BlocklistEnabled"));

                // Selecting the row and pressing Remove happen in one posted call, because Remove
                // brings up a confirmation box; Answer presses OK on it and returns its text.
                ui.Form.BeginInvoke((Action)(() =>
                {
                    grid.Rows[0].Selected = true;
                    SystemScreens.Field<ToolStripItem>(form, "toolStripButtonSvgRemove").PerformClick();
                }));
                Assert.StartsWith("Are you sure you want to remove the selected IP", SystemScreens.Answer(ui, "OK"));
                ui.WaitUntil(() => grid.Rows.Count == 0, "the address deleted");

                // Opened again, the list comes from the server.
                ui.Invoke(() => form.Close());
                SystemScreens.OpenBuildingSetting(ui, panel, "Security");
                ui.WaitUntil(() => Application.OpenForms.OfType<SecurityManagerForm>().Any(f => f != form), "the security screen again");
                // Last takes the newest screen, whose rows are loaded from the server again.
                Assert.Equal(0, ui.Invoke(() => SystemScreens.Field<DataGridView>(Application.OpenForms.OfType<SecurityManagerForm>().Last(), "dataGridViewDb").Rows.Count));
            }
        }

        [Fact]
        public void AddressesBlockedSinceTheListWasSeen_AreToldAtLogin_AndOpenTheList()
        {
            using (var server = new TestServer())
            {
                // Wrong logins block this address; with the blocklist off the server still answers it.
                server.Root.SetSetting("BlocklistEnabled", false);
                var client = new BOSCommon.Client.WebClient(new BOSCommon.Client.Data.ConnectionProfile { Address = "127.0.0.1", Port = server.HttpPort });
                // Exactly the number of wrong-password admin logins it takes to block, all sent
                // from the same client.
                for (int i = 0; i < BOSServer.Web.Blocklist.FailedLoginsToBlock; i++)
                {
                    client.LoginConfig(new BOSCommon.Services.Params.LoginParams { UserName = BOSServer.DefaultTree.AdminUserName, Password = "wrong", DeviceName = "" });
                }

                using (var ui = new ConfiguratorUi())
                {
                    ui.ConnectAsAdmin(server);
                    // The notice appears right after login without any click.
                    NewBlockedIpsForm notice = SystemScreens.WaitForForm<NewBlockedIpsForm>(ui);
                    // The address is the second column of the notice's only row, and Single fails
                    // if more than one address is listed.
                    Assert.Equal("127.0.0.1", ui.Invoke(() => SystemScreens.Field<ListView>(notice, "listViewAddresses").Items.Cast<ListViewItem>().Single().SubItems[1].Text));

                    ui.Invoke(() => SystemScreens.Field<Button>(notice, "buttonOpenBlocklist").PerformClick());
                    SecurityManagerForm form = SystemScreens.WaitForForm<SecurityManagerForm>(ui);
                    Assert.Equal(1, ui.Invoke(() => SystemScreens.Field<DataGridView>(form, "dataGridViewDb").Rows.Count));
                    // After the notice's button opens the list, the server's LastSeenBlocklistId
                    // is 1.
                    Assert.Equal(1L, (long)server.Root.GetSetting("LastSeenBlocklistId"));
                }
            }
        }
    }
}
