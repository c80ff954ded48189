using System;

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
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "Update", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(mText);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void LoadPanel(ConfigPanel config, string localVersion, string serverVersion)
        {
            mText.Text = "The server runs bOS " + (serverVersion ?? "(unknown)") + "; this configurator belongs to bOS " + localVersion + "." + Environment.NewLine + "Update the server?";
        }
    }
}
