/*
 * Shows pending update information as HTML and runs update actions on the server through Config.
 * Every server action is a Config.CallFunction call with an empty first argument and a function
 * name, and its result is cast to UpdateData where one is expected. The install, repair, beta and
 * alpha actions share a two-step flow: an optional backup question, then a separate confirmation
 * before the call and Close. LoadPanel must run before any button is used, because it sets Config.
 */
using BOSCommon;
using BOSCommon.Data;
using BOSCommon.Helpers.Translations;
using BOSCommon.Interfaces;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace BOSConfig.Forms
{
    public partial class UpdatesFormOld : Form
    {
        /// <summary>
        /// The update count from the last result; it enables the Install button.
        /// </summary>
        private int mTotalCount;
        public IConfig Config;

        public UpdatesFormOld()
        {
            InitializeComponent();
        }

        

        public void LoadPanel(IConfig config)
        {
            Config = config;
            // A null result passes the cast and is ignored by RefreshUpdates, while a result that
            // is not UpdateData throws InvalidCastException.
            RefreshUpdates((UpdateData)config.CallFunction("", "GetUpdates"));
        }

        private void RefreshUpdates(UpdateData installer)
        {
            // A null result leaves the button state, the page and the status unchanged.
            if (installer != null)
            {
                mTotalCount = installer.TotalCount;
                toolStripButtonInstallSystem.Enabled = mTotalCount > 0;

                DisplayHtml(installer.UpdateInfoHtml);

                // Tells Config whether any updates are pending.
                Config.UpdateUpdatesStatus(mTotalCount > 0);
            }
        }

        private void DisplayHtml(string html)
        {
            html = Translator.Translate("DorroFen", html);
            // The browser is reset to a blank page and its document emptied before the new text is
            // set. Any failure while emptying it is ignored, and DocumentText is still assigned.
            webBrowser1.Navigate("about:blank");
            try
            {
                if (webBrowser1.Document != null)
                {
                    webBrowser1.Document.Write(string.Empty);
                }
            }
            catch (Exception ) { }

            webBrowser1.DocumentText = html;
        }

        private void toolStripButtonRefreshSystem_Click(object sender, EventArgs e)
        {
            RefreshUpdates((UpdateData)Config.CallFunction("", "RefreshUpdates"));
        }

        private void toolStripButtonInstallSystem_Click(object sender, EventArgs e)
        {
            // The backup question is asked and acted on before the install confirmation, so a
            // backup may start even if the install is then declined.
            if (MessageBox.Show(this, "Would you like to backup the current configuration?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                Config.StartBackup();
            }

            if (MessageBox.Show(this, "Installation will restart the server. Are you sure you want to proceed?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                Config.CallFunction("", "UpdateSystem");
                Close();
            }
        }

        private void reinstallBOSConfigToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            // The relative path is appended to ServerURL without a separator, and the resulting
            // address is opened through the shell.
            Process.Start(new ProcessStartInfo(Config.ServerURL + "Install/BOSConfigSetup.msi") { UseShellExecute = true });
        }

        private void reinstallBOSClientToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            Process.Start(new ProcessStartInfo(Config.ServerURL + "Install/BOSClientSetup.msi") { UseShellExecute = true });
        }

        /// <summary>
        /// Sends the same UpdateSystem call as the Install button, but here the pending update
        /// count is not checked.
        /// </summary>
        private void repairBOSServerToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Would you like to backup the current configuration?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                Config.StartBackup();
            }
            if (MessageBox.Show(this, "Installation will restart the server. Are you sure you want to proceed?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                Config.CallFunction("", "UpdateSystem");
                Close();
            }
        }

        /// <summary>
        /// Same flow as Install, but it calls InstallBeta and uses a Stop icon on the confirmation.
        /// </summary>
        private void installBetaVersionToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Would you like to backup the current configuration?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                Config.StartBackup();
            }
            if (MessageBox.Show(this, "Are you sure you want to install the BETA version of bOS? Installation will restart the server.", "", MessageBoxButtons.YesNo, MessageBoxIcon.Stop) == DialogResult.Yes)
            {
                Config.CallFunction("", "InstallBeta");
                Close();
            }
        }
        /// <summary>
        /// The designer hides this item and gives it Ctrl+Shift+A as its shortcut key. It calls
        /// InstallAlpha after the same backup and confirmation steps.
        /// </summary>
        private void installBOSServerALPHAToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Would you like to backup the current configuration?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                Config.StartBackup();
            }
            if (MessageBox.Show(this, "Are you sure you want to install the ALPHA version of bOS? Installation will restart the server.", "", MessageBoxButtons.YesNo, MessageBoxIcon.Stop) == DialogResult.Yes)
            {
                Config.CallFunction("", "InstallAlpha");
                Close();
            }
        }
    }
}
