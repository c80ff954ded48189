using System.Drawing;
using System.Windows.Forms;

namespace BOSConfig.Editors.Devices.Matter
{
    /// <summary>
    /// Asks for a device's setup code (the manual pairing code or the QR code's "MT:" text) and
    /// whether to commission over the IP network only, for the commission panel's Add.
    /// </summary>
    public class CommissionCodeDialog : Form
    {
        private readonly TextBox textBoxCode = new TextBox { Location = new Point(12, 32), Size = new Size(296, 23), Name = "textBoxCode" };
        private readonly CheckBox checkBoxNetworkOnly = new CheckBox { Location = new Point(12, 64), Size = new Size(296, 24), Text = "Network only (the device is already on the network)", Name = "checkBoxNetworkOnly" };

        public CommissionCodeDialog()
        {
            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(152, 100), Size = new Size(75, 27) };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(233, 100), Size = new Size(75, 27) };
            Controls.AddRange(new Control[] { new Label { Text = "Setup code", Location = new Point(12, 10), AutoSize = true }, textBoxCode, checkBoxNetworkOnly, buttonOk, buttonCancel });
            Text = "Commission Device";
            ClientSize = new Size(320, 139);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        public string CommissionCode => textBoxCode.Text.Trim();

        public bool NetworkOnly => checkBoxNetworkOnly.Checked;
    }
}
