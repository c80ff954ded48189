using System;
using BOSConfig.Editors.Common.Config.Helpers;

namespace BOSConfig.Forms
{
    /// <summary>
    /// Asked at login when this configurator is newer than the server (or the server did not
    /// tell its version): OK updates the server.
    /// </summary>
    public class ConfigUpdateForm : Form
    {
        private readonly Label mText = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public ConfigUpdateForm()
        {
            Text = "Server update";
            Name = "ConfigUpdateForm";
            ClientSize = new Size(420, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Controls.Add(mText);
            DialogButtons.Add(this, "Update");
        }

        public void LoadPanel(ConfigPanel config, string localVersion, string serverVersion)
        {
            mText.Text = "The server runs bOS " + (serverVersion ?? "(unknown)") + "; this configurator belongs to bOS " + localVersion + "." + Environment.NewLine + "Update the server?";
        }
    }
}
