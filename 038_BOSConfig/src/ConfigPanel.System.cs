using BOSCommon.Client;
using BOSCommon.Client.Common;
using BOSCommon.Client.Data;
using BOSCommon.Dtos;
using BOSCommon.Interfaces;
using BOSConfig.Editors.General.Settings;
using BOSConfig.Forms;

namespace BOSConfig
{
    /// <summary>
    /// Configuration backups and restores of the server (PreSaveFileForm, BackupForm, PreRestoreForm):
    /// StartBackup and StartRestoreAsync ask for the file, BackupTo and RestoreFromAsync run with it,
    /// and the updates screen asks for its backups through IConfig. A restore ends every session on
    /// the server, so the configurator logs in again afterwards. After the login, addresses the server
    /// put on its blocklist since the configurator last showed it are told (NewBlockedIpsForm).
    /// </summary>
    public partial class ConfigPanel
    {
        private const string BackupFilter = "bOS backup (*.zip)|*.zip";
        private const string RestoreFilter = "bOS backup or configuration (*.zip;*.json;*.bin)|*.zip;*.json;*.bin";

        /// <summary>Asks for a comment and a file and downloads a backup of the server's configuration into it.</summary>
        public BackupResult StartBackup()
        {
            return AskAndBackUp((form, file, comment) => form.StartGetBackup(file, comment), null);
        }

        public BackupResult CreatePreUpdateBackup(string version)
        {
            return AskAndBackUp((form, file, comment) => form.StartGetPreUpdateBackup(file, comment), "The server will be updated to " + version + ".");
        }

        public BackupResult CreatePreRevertBackup(string version)
        {
            return AskAndBackUp((form, file, comment) => form.StartGetPreRevertBackup(file, comment), "The server will be reverted to " + version + ".");
        }

        public BackupResult CreatePreUpdateBackupOnServer(string version)
        {
            try
            {
                Task.Run(() => WebClient.CreateServerBackupAsync("PreUpdate", "Before the update to " + version, CancellationToken.None)).GetAwaiter().GetResult();
                return BackupResult.Success;
            }
            catch (OperationInProgressException)
            {
                return BackupResult.ServerBusy;
            }
            catch (OperationConnectionLostException)
            {
                return BackupResult.ConnectionLost;
            }
            catch (Exception)
            {
                return BackupResult.Failed;
            }
        }

        /// <summary>Downloads a backup of the server's configuration into the file (BackupForm) and tells how it ended.</summary>
        public BackupResult BackupTo(string fileName, string comment)
        {
            return RunBackup((form, file, text) => form.StartGetBackup(file, text), fileName, comment);
        }

        private BackupResult AskAndBackUp(Action<BackupForm, string, string> start, string notice)
        {
            using (var comment = new PreSaveFileForm())
            using (var dialog = new SaveFileDialog { Filter = BackupFilter, FileName = Configuration.Name + "_" + DateTime.Now.ToString("yyyy-MM-dd") })
            {
                comment.Init(PreSaveFileForm.FormType.Backup, notice);
                if (comment.ShowDialog(this) != DialogResult.OK || dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return BackupResult.Failed;
                }

                return RunBackup(start, dialog.FileName, comment.Comment);
            }
        }

        private BackupResult RunBackup(Action<BackupForm, string, string> start, string fileName, string comment)
        {
            using (var form = new BackupForm())
            {
                form.Shown += (s, e) => start(form, fileName, comment);
                form.ShowDialog(this);
                switch (form.Result)
                {
                    case BackupForm.BackupResult.Ok:
                        return BackupResult.Success;
                    case BackupForm.BackupResult.Lost:
                        return BackupResult.ConnectionLost;
                    case BackupForm.BackupResult.Busy:
                        return BackupResult.ServerBusy;
                    default:
                        return BackupResult.Failed;
                }
            }
        }

        /// <summary>Asks for a backup file and restores the server's configuration from it.</summary>
        public async Task StartRestoreAsync()
        {
            using (var dialog = new OpenFileDialog { Filter = RestoreFilter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    await RestoreFromAsync(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Shows what the backup holds (PreRestoreForm), offers a backup of the configuration now, and
        /// restores the server from the file (BackupForm, rolled back on the server when the backup does
        /// not start); then logs in again.
        /// </summary>
        public async Task RestoreFromAsync(string fileName)
        {
            using (var info = new PreRestoreForm())
            {
                await info.InitAsync(fileName, this);
                if (info.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                if (MessageBox.Show(this, "Would you like to save a copy of the current configuration to your computer before restoring?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes
                    && !Helpers.BackupResultPrompt.ConfirmProceed(this, AskAndBackUp((form, file, comment) => form.StartGetPreRestoreBackup(file, comment), null),
                        "Creating the configuration backup failed. If you continue, the configuration will be replaced without a copy of the current one. Do you want to continue?"))
                {
                    return;
                }

                using (var form = new BackupForm())
                {
                    form.Shown += (s, e) => form.StartRestoreBackup(fileName, info.IsLegacyFormat, WebClient, true);
                    form.ShowDialog(this);
                }
            }

            ConnectionProfile profile = CurrentProfile;
            mMain.BeginInvoke((Action)(() =>
            {
                mMain.CloseConnection();
                mMain.ConnectTo(profile);
            }));
        }

        /// <summary>Tells the addresses the server blocked since the configurator last showed its blocklist, and opens it when asked.</summary>
        private async void ShowNewBlockedAddresses()
        {
            try
            {
                long seen = (long)Configuration.GetSetting("LastSeenBlocklistId");
                WebClient client = WebClient;
                List<BlocklistDto> added = (await Task.Run(() => client.GetDatabaseBlocklistAsync())).Where(x => x.Id > seen).ToList();
                if (added.Count == 0 || IsDisposed)
                {
                    return;
                }

                using (var notice = new NewBlockedIpsForm(added))
                {
                    if (notice.ShowDialog(this) != DialogResult.Yes)
                    {
                        // Shown: the security screen would mark them seen too.
                        await Task.Run(() => client.MarkBlocklistSeenAsync(added.Max(x => x.Id)));
                        return;
                    }
                }

                using (var manager = new SecurityManagerForm(Configuration))
                {
                    manager.ShowDialog(this);
                }
            }
            catch (Exception)
            {
                // The notice is left out when the blocklist can't be read.
            }
        }
    }
}
