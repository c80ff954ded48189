/*
 * Shows the server build offered for a chosen channel with its release notes, and lets the user
 * install it, reinstall a component or revert the server. On load, the form starts the web view,
 * fills the channel list (Alpha only when the licence allows it), and loads the update for the
 * selected channel while the revert-version lookup runs alongside. _updateData is the shared
 * state: channel loads, the pull-request list and Reinstall all replace it, and DisplayUpdate
 * reads it to set the label, the notes and which of Install or Reinstall Server is enabled.
 * Building calls go through CallBuildingFunction, which blocks the calling thread until the
 * building replies.
 */
using BOSCloud;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Threading;
using BOSCommon.Interfaces;
using System.Drawing;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Windows.Forms;
using BOSCloud.Data;
using BOSConfig.Forms;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Instance;
using BOSCommon.Helpers.Translations;
using UICommon;
using BOSConfig.Editors.Backup;
using BOSConfig.Editors.Common.Config.Controls;
using UICommon.Controls;

namespace BOSConfig.Forms
{
    public partial class UpdatesForm : Form
    {
        /// <summary>
        /// Set only by the IConfig constructor; several methods dereference it, and the reinstall
        /// menu handlers cast it to ConfigPanel.
        /// </summary>
        public IConfig Config;
        /// <summary>
        /// The build being shown and targeted by Install; channel loads, pull-request selection and
        /// Reinstall replace it.
        /// </summary>
        private UpdateData _updateData;
        /// <summary>
        /// Version from the revert lookup; null or empty keeps the revert item hidden and makes
        /// RevertToPreviousVersionAsync return at once.
        /// </summary>
        private string _revertVersion;

        /// <summary>
        /// Leaves Config and _updateData null and KeyPreview unchanged.
        /// </summary>
        public UpdatesForm()
        {
            InitializeComponent();
        }

        public UpdatesForm(IConfig config)
        {
            InitializeComponent();
            Config = config;
            _updateData = new UpdateData();
            // KeyPreview routes Escape and Ctrl+A to UpdatesForm_KeyDown before the focused
            // control gets them.
            this.KeyPreview = true;
        }

        /// <summary>
        /// With no channel selected nothing happens; the token reaches only the pull-request fetch.
        /// </summary>
        private async Task LoadDataAsync(CancellationToken token)
        {
            if (versionTypeComboBox.SelectedItem != null)
            {
                if (versionTypeComboBox.SelectedItem.ToString() == "Pull Requests")
                {
                    List<UpdateData> pullRequests = await ConfigPanel.AspClient.GetPullRequestBuildsAsync(token);
                    pullRequestComboBox.Visible = true;
                    if (pullRequests != null)
                    {
                        // In this branch _updateData is not assigned here; it changes only when
                        // pullRequestComboBox_SelectedIndexChanged fires for the bound list.
                        pullRequestComboBox.ComboBox.DataSource = pullRequests;
                        pullRequestComboBox.ComboBox.DisplayMember = nameof(UpdateData.Version);
                    }
                    else
                    {
                        MessageBox.Show("Error getting pull requests from " + BOSUrls.APIUrl + ".");
                    }
                }
                else
                {
                    pullRequestComboBox.Visible = false;
                    // A null result leaves _updateData null, so DisplayUpdate below keeps the
                    // previous label and notes; a non-null result of another type throws
                    // InvalidCastException.
                    _updateData = (UpdateData)CallBuildingFunction("GetUpdates", new object[] { versionTypeComboBox.SelectedItem.ToString() });
                }
                DisplayUpdate();
            }
        }

        /// <summary>
        /// The Update flag picks which action is live: true enables Install and disables Reinstall
        /// Server, false does the reverse, so exactly one is enabled. Example: running 1.2 with
        /// Version "1.3" gives the label "1.2 → 1.3".
        /// </summary>
        private void DisplayUpdate()
        {
            if (_updateData != null)
            {
                labelUpdateTo.Text = GlobalVariables.GetBosBuildVersionString() + " → " + _updateData.Version;

                DisplayHtml(_updateData.ReleaseNotes);
                if (_updateData.Update)
                {
                    buttonInstall.Enabled = true;
                    reinstallServerMenuItem.Enabled = false;
                }
                else
                {
                    buttonInstall.Enabled = false;
                    reinstallServerMenuItem.Enabled = true;
                }
            }
        }

        private void DisplayHtml(string html)
        {
            // Notes are translated into the user's culture before being wrapped as the body of a
            // page that loads the Roboto font.
            html = Translator.Translate(html, Config.UserCulture);
            html = @"
                <html>
                <head>
                    <link href='https://fonts.googleapis.com/css2?family=Roboto' rel='stylesheet'>
                    <style>
                        body {
                            font-family: 'Roboto';
                        }
                    </style>
                </head>
                <body>
                    " + html + @"
                </body>
                </html>";
            try
            {
                // The navigation task is not awaited, so the method returns before the page loads;
                // the catch covers only exceptions thrown while starting the calls.
                webView2.LoadUrl("about:blank");
                webView2.NavigateToStringAsync(html);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The designer does not wire this handler; SetVersionTypeOptions attaches it. Any
        /// exception, including cancellation after the 10-second timeout, ends here without a
        /// message.
        /// </summary>
        private async void versionTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                {
                    await LoadDataAsync(cts.Token);

                    return;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Refuses while a server update runs, asks extra confirmation for non-Release builds, then
        /// asks to proceed (three-way for pull requests), backs up unless skipped, runs
        /// InstallUpdate with the build's URL and version, and closes.
        /// </summary>
        private void toolStripButtonInstallSystem_Click(object sender, EventArgs e)
        {
            // A null property counts as false; a non-null value that is not a bool throws
            // InvalidCastException.
            if (((bool?)Config.GetProperty("Building", "BosServerUpdateRunning")).GetValueOrDefault())
            {
                MessageBox.Show(this, "A server update is already in progress.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Example: Type "Beta" asks "install Beta version?", while "Release" goes straight on.
            if (_updateData.Type!="Release" && MessageBox.Show(this, "Are you sure you want to install " + _updateData.Type + " version?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Error) != DialogResult.Yes)
            {
                return;
            }

            bool skipBackup = false;
            if (versionTypeComboBox.SelectedItem?.ToString() == "Pull Requests")
            {
                // net48 has no TaskDialog: No stands for its "Yes (skip backup)" button (the default, so
                // pressing Enter on the pull-request prompt installs without a backup), Cancel for its No.
                DialogResult result = MessageBox.Show(this, "Installation will restart the server. A backup of the current configuration will be created before the update. Are you sure you want to proceed?\n\nNo: proceed and skip the backup.", "", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

                if (result == DialogResult.Cancel)
                {
                    return;
                }

                // Yes leaves skipBackup false and takes the backup path; No installs without a
                // backup.
                skipBackup = result == DialogResult.No;
            }
            else
            {
                if (MessageBox.Show(this, "Installation will restart the server. A backup of the current configuration will be created before the update. Are you sure you want to proceed?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                {
                    return;
                }
            }

            if (skipBackup)
            {
                // Blocks the UI thread until the building call finishes; an exception from it
                // reaches this click handler.
                Task.Run(() => CallBuildingFunction("InstallUpdate", new object[] { _updateData.DownloadUrl, _updateData.Version })).GetAwaiter().GetResult();
                Close();
            }
            else
            {
                BackupResult backupResult;
                // Yes makes the local-copy backup, No makes the server-side one; both are tied to
                // the target version.
                if (MessageBox.Show(this, "Would you like to save a copy of the configuration backup to your computer before updating?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    backupResult = Config.CreatePreUpdateBackup(_updateData.Version);
                }
                else
                {
                    backupResult = Config.CreatePreUpdateBackupOnServer(_updateData.Version);
                }
                // A false return stops before anything is installed.
                if (!Helpers.BackupResultPrompt.ConfirmProceed(this, backupResult,
                    "Creating the configuration backup failed. If you continue, the update will be installed without a backup of the current configuration. Do you want to continue?"))
                {
                    return;
                }
                Task.Run(() => CallBuildingFunction("InstallUpdate", new object[] { _updateData.DownloadUrl, _updateData.Version })).GetAwaiter().GetResult();
                Close();
            }
        }

        /// <summary>
        /// Starts a setup download for the current profile; ShowInstallStatus reports failures, and
        /// the message box appears as soon as Connect returns.
        /// </summary>
        private void GetBOSConfig(object sender, EventArgs e)
        {
            var ep = new Connections.Install();
            ep.SetConnectionStatus += ShowInstallStatus;
            ep.Connect(((ConfigPanel)Config).CurrentProfile);
            MessageBox.Show("Downloading Config Setup");
        }

        private void GetBOSClient(object sender, EventArgs e)
        {
            // Same as GetBOSConfig except for the AppName set on the connection.
            var ep = new Connections.Install { AppName = "RenriLia" };
            ep.SetConnectionStatus += ShowInstallStatus;
            ep.Connect(((ConfigPanel)Config).CurrentProfile);
            MessageBox.Show("Downloading Client Setup");
        }

        /// <summary>Shows why a setup download failed (Connections.Install reports from its own thread).</summary>
        private void ShowInstallStatus(BOSCommon.Client.Panels.ConnectionStatusFormState state, string message)
        {
            // Normal status is not reported; BeginInvoke moves the message box to the UI thread
            // without waiting for it.
            if (state != BOSCommon.Client.Panels.ConnectionStatusFormState.Normal)
            {
                BeginInvoke((Action)(() => MessageBox.Show(this, message)));
            }
        }

        /// <summary>
        /// Task.Run starts the call on a pool thread without the UI synchronization context, so
        /// awaits inside it do not need the blocked UI thread to resume. The raw result is returned
        /// for the caller to cast.
        /// </summary>
        private object CallBuildingFunction(string name, object[] arguments = null)
        {
            var result = Task.Run(() => Config.CallFunctionAsync("", name, arguments)).GetAwaiter().GetResult();
            return result;
        }

        /// <summary>
        /// Any exception, a null result or a result that is not a License2 counts as no alpha
        /// access.
        /// </summary>
        private bool HasAlphaAccess()
        {
            try
            {
                var license = CallBuildingFunction("GetLicense") as License2;
                if (license != null)
                    return license.AlphaAccess;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Order is fixed: Release, Beta, then Alpha and Pull Requests when requested. The handler
        /// is detached while rebinding so the new DataSource and selection do not start a load;
        /// callers load themselves afterwards. Example: includeAlpha false with selectedType
        /// "Alpha" falls back to index 0, "Release".
        /// </summary>
        private void SetVersionTypeOptions(bool includeAlpha, bool includePullRequests, string selectedType)
        {
            if (versionTypeComboBox.ComboBox == null)
                return;

            var options = new List<string> { "Release", "Beta" };
            if (includeAlpha)
                options.Add("Alpha");
            if (includePullRequests)
                options.Add("Pull Requests");

            // Removing a handler that was never attached does nothing, so the first call here is
            // also the one that first attaches it.
            versionTypeComboBox.SelectedIndexChanged -= versionTypeComboBox_SelectedIndexChanged;
            versionTypeComboBox.ComboBox.DataSource = options;
            if (selectedType != null && options.Contains(selectedType))
                versionTypeComboBox.ComboBox.SelectedItem = selectedType;
            else
                versionTypeComboBox.ComboBox.SelectedIndex = 0;
            versionTypeComboBox.SelectedIndexChanged += versionTypeComboBox_SelectedIndexChanged;
        }

        /// <summary>
        /// Refuses while a server update runs, then re-fetches the named channel's build and
        /// installs it whatever its Update flag, then closes.
        /// </summary>
        private void Reinstall(string name)
        {
            if (((bool?)Config.GetProperty("Building", "BosServerUpdateRunning")).GetValueOrDefault())
            { 
                MessageBox.Show(this, "A server update is already in progress.", "", MessageBoxButtons.OK, MessageBoxIcon.Information); 
                return; 
            }
            if (MessageBox.Show(this, "Are you sure you want to re-install " + name +" version?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Error) != DialogResult.Yes)
            {
                return;
            }

            // "as" yields null for a result of another type.
            _updateData = Task.Run(() => CallBuildingFunction("GetUpdates", new object[] { name })).GetAwaiter().GetResult() as UpdateData;

            Task.Run(() => CallBuildingFunction("InstallUpdate", new object[] { _updateData.DownloadUrl, _updateData.Version })).GetAwaiter().GetResult();
            
            Close();
        }

        private void reinstallServerMenuItem_Click(object sender, EventArgs e)
        {
            // Reached only when DisplayUpdate saw Update false, which is the only case that
            // enables this item.
            Reinstall(_updateData.Type);
        }

        private async void revertMenuItem_Click(object sender, EventArgs e)
        {
            await RevertToPreviousVersionAsync();
        }

        /// <summary>
        /// Ctrl+A rebuilds the list with Pull Requests and loads directly, since the rebuild keeps
        /// the selection handler from firing; without alpha access the selection falls back to
        /// Release.
        /// </summary>
        private async void UpdatesForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Escape)
                {
                    Close();
                }

                if (e != null && e.Control && e.KeyCode == Keys.A)
                {
                    // Ctrl+A exposes the Pull Requests channel and selects Alpha; Alpha stays behind
                    // the licence's AlphaAccess, as at load time.
                    SetVersionTypeOptions(HasAlphaAccess(), true, "Alpha");
                    await LoadDataAsync(CancellationToken.None);
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine("Error occured while closing form: " + exc.Message);
            }
        }

        /// <summary>
        /// InitAsync is not awaited. The first call passes no previous selection, so Release is
        /// chosen; Pull Requests is not offered here, so the load below never takes the
        /// pull-request branch.
        /// </summary>
        private async void UpdatesForm_Load(object sender, EventArgs e)
        {
            try
            {
                webView2.InitAsync();

                SetVersionTypeOptions(HasAlphaAccess(), includePullRequests: false, versionTypeComboBox.SelectedItem?.ToString());

                // The 10-second token bounds only the revert lookup, started before LoadDataAsync
                // so both are in flight together.
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                {
                    // fire off the revert-version lookup in parallel with the rest of the load sequence
                    Task<string> revertVersionTask = GetRevertVersionAsync(cts.Token);

                    await LoadDataAsync(CancellationToken.None);

                    _revertVersion = await revertVersionTask;
                    // The revert item stays hidden when the lookup returns null or empty.
                    if (!string.IsNullOrEmpty(_revertVersion))
                    {
                        revertMenuItem.Text = "Revert Server to " + _revertVersion;
                        revertMenuItem.Visible = true;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Returns null when there is no AspClient or on any failure, including cancellation after
        /// the timeout.
        /// </summary>
        private static async Task<string> GetRevertVersionAsync(CancellationToken token)
        {
            try
            {
                if (ConfigPanel.AspClient == null)
                    return null;
                return await ConfigPanel.AspClient.GetRevertVersionAsync(token);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Any selected item that is not an UpdateData ends in the error box; a valid one becomes
        /// the install target and is displayed.
        /// </summary>
        private void pullRequestComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (pullRequestComboBox.ComboBox.SelectedItem is UpdateData selectedPullRequest)
                {
                    _updateData = selectedPullRequest;
                    DisplayUpdate();
                }
                else
                    throw new Exception("Selected pull request is of wrong type.");
            }
            catch (Exception exc)
            {
                MessageBox.Show("Error occured while changing selected pull request: " + exc.Message);
            }
        }

        /// <summary>
        /// Needs a known revert version and a Yes from RevertConfirmForm. A local copy is made only
        /// on request, and a failed copy can still abort through ConfirmProceed. The revert call
        /// has no timeout, and exceptions only reach the console, leaving the form open.
        /// </summary>
        private async Task RevertToPreviousVersionAsync()
        {
            try
            {
                if (string.IsNullOrEmpty(_revertVersion))
                    return;

                using (var confirmForm = new RevertConfirmForm(
                    $"Reverting will restart the server and roll back to {_revertVersion}.\n\n" +
                    $"The current configuration will be replaced by the one saved with {_revertVersion}, " +
                    $"so any changes made since then will be lost. You can save a copy of the current " +
                    "configuration in the next step.\n\nAre you sure you want to proceed?"))
                {
                    if (confirmForm.ShowDialog(this) != DialogResult.Yes)
                        return;

                    if (MessageBox.Show(this, "Would you like to save a copy of the configuration backup to your computer before reverting?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        BackupResult backupResult = Config.CreatePreRevertBackup(_revertVersion);
                        if (!Helpers.BackupResultPrompt.ConfirmProceed(this, backupResult,
                            "Creating the configuration backup failed. If you continue, the server will be reverted without a copy of the current configuration. Do you want to continue?"))
                            return;
                    }

                    await ConfigPanel.AspClient.RevertToPreviousVersionAsync(_revertVersion, CancellationToken.None);
                    Close();
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc);
            }
        }
    }
}
