/*
 * Downloads a configuration backup from a test server through the configurator, then restores it
 * and checks that the restore really takes effect. The first test works through the UI. Calls that
 * open a form are posted with BeginInvoke, so the test thread stays free to wait for that form and
 * drive it. The second test uses a bare web client to send restores that must fail: a zip with no
 * configuration in it, a file that is not a zip, and a zip whose configuration cannot start.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Interfaces;
using BOSConfig;
using BOSConfig.Forms;
using Xunit;

namespace Config.Tests
{
    /// <summary>A backup of the server's configuration downloaded through BackupForm and restored through PreRestoreForm and BackupForm.</summary>
    public class BackupRestoreTests
    {
        [Fact]
        public void Backup_ThenASettingChanged_RestoreBringsTheSettingBack()
        {
            // A Guid in "N" format gives each run its own file name, so runs don't collide. The
            // finally block deletes the file even when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), "bos-backup-" + Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                using (var server = new TestServer())
                using (var ui = new ConfiguratorUi())
                {
                    ConfigPanel panel = ui.ConnectAsAdmin(server);
                    // Recorded first so the end of the test can check that the restore brings this
                    // exact value back.
                    int kept = (int)server.Root.GetSetting("BackupsToKeep");
                    // Stays null until BackupTo returns on the UI thread. The wait below polls it.
                    BackupResult? result = null;
                    ui.Form.BeginInvoke((Action)(() => result = panel.BackupTo(file, "Before the test")));
                    SystemScreens.WaitForForm<BackupForm>(ui);
                    ui.WaitUntil(() => result != null, "the backup");

                    Assert.Equal(BackupResult.Success, result);
                    using (ZipArchive zip = ZipFile.OpenRead(file))
                    {
                        // A usable backup holds the configuration database under this path, and a
                        // metadata.json entry carrying the description given to BackupTo.
                        Assert.NotNull(zip.GetEntry("BOSServer/Building/Configuration.db"));
                        Assert.Contains("Before the test", new StreamReader(zip.GetEntry("metadata.json").Open()).ReadToEnd());
                    }

                    // The change is made through the configurator's own Configuration, on the UI
                    // thread. For example, if kept is 5, the server now holds 7, so a working
                    // restore has something to undo.
                    ui.Invoke(() => panel.Configuration.SetSetting("BackupsToKeep", kept + 2));
                    Assert.Equal(kept + 2, (int)server.Root.GetSetting("BackupsToKeep"));

                    // The task is never awaited. The test follows the restore through the
                    // PreRestoreForm and the question that come after it.
                    ui.Form.BeginInvoke((Action)(() => panel.RestoreFromAsync(file)));
                    PreRestoreForm info = SystemScreens.WaitForForm<PreRestoreForm>(ui);
                    ui.Invoke(() =>
                    {
                        Assert.Contains("Before the test", SystemScreens.Field<TextBox>(info, "textBoxInformation").Text);
                        SystemScreens.Field<Button>(info, "buttonOk").PerformClick();
                    });
                    // No copy of the configuration now.
                    Assert.StartsWith("Would you like to save a copy", SystemScreens.Answer(ui, "No"));

                    // The old panel is replaced once the configurator logs in again after the
                    // restore. A non-null TreeView means the new tree is loaded. The limit of 60
                    // is longer than the default because the server restarts.
                    ui.WaitUntil(() => ui.Form.ConfigPanel != panel && ui.Form.ConfigPanel?.TreeView != null, "the login after the restore", 60);
                    Assert.Equal(kept, (int)server.Root.GetSetting("BackupsToKeep"));
                    // Checks the new panel's copy as well as the server, so the configurator did
                    // not keep the value from before the restore.
                    Assert.Equal(kept, ui.Invoke(() => (int)ui.Form.ConfigPanel.Configuration.GetSetting("BackupsToKeep")));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Restore_OfNoBackup_IsRefused_AndOfOneThatDoesNotStart_IsRolledBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "bos-backup-" + Guid.NewGuid().ToString("N") + ".zip");
            // The same base name with a .json extension, used for the file that is not a zip.
            string text = Path.ChangeExtension(file, ".json");
            try
            {
                using (var server = new TestServer())
                {
                    // A known value. If the failed restore had left the bad configuration in
                    // place, the value would no longer be 7.
                    server.Root.SetSetting("BackupsToKeep", 7);
                    var profile = new BOSCommon.Client.Data.ConnectionProfile { Address = "127.0.0.1", Port = server.HttpPort };
                    var client = new BOSCommon.Client.WebClient(profile);
                    var login = new BOSCommon.Services.Params.LoginParams { UserName = BOSServer.DefaultTree.AdminUserName, Password = "Pass", DeviceName = "" };
                    // Logs in directly with the admin name and "Pass", with no configurator UI, so
                    // the restore calls below are plain client calls.
                    client.LoginConfig(login);

                    using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
                    {
                        // The entry is created empty and no database entry is written, so this
                        // archive has metadata but no configuration.
                        zip.CreateEntry("metadata.json");
                    }

                    Exception refused = Assert.ThrowsAny<Exception>(() => client.RestoreServerFromBackupAsync(file, default, null, true, null).GetAwaiter().GetResult());
                    Assert.Equal("The file is no configuration backup.", refused.Message);

                    // A file that is no zip is taken for a configuration; one that is none is refused before the sessions end.
                    File.WriteAllText(text, "no configuration");
                    refused = Assert.ThrowsAny<Exception>(() => client.RestoreServerFromBackupAsync(text, default, null, true, null).GetAwaiter().GetResult());
                    Assert.Equal("The file is no configuration backup.", refused.Message);
                    // The client can still read a node, so this refusal left the session open.
                    Assert.Equal("General", client.GetNode("General").Name);

                    // Update mode adds the database entry to the same archive. It now passes the
                    // check above but holds text that is not a configuration.
                    using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Update))
                    using (var writer = new StreamWriter(zip.CreateEntry("BOSServer/Building/Configuration.db").Open()))
                    {
                        writer.Write("{ not a configuration");
                    }

                    Assert.ThrowsAny<Exception>(() => client.RestoreServerFromBackupAsync(file, default, null, true, null).GetAwaiter().GetResult());
                    // Even after the failed restore, the server is running again with the earlier
                    // configuration (7 below).
                    Assert.True(server.Main.Server.Started);
                    Assert.Equal(7, (int)server.Root.GetSetting("BackupsToKeep"));
                    // The restore ended the session: a new login is needed.
                    Assert.Throws<UnauthorizedAccessException>(() => client.RestoreServerFromBackupAsync(file, default, null, true, null).GetAwaiter().GetResult());
                }
            }
            finally
            {
                // File.Delete does nothing for a path that does not exist, so cleanup also works
                // when a test fails before the file is written.
                File.Delete(file);
                File.Delete(text);
            }
        }
    }
}
