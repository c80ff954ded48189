/*
 * Builds a fixed-size confirmation dialog that shows the caller's message and returns
 * DialogResult.Yes only through its Revert button.
 */
namespace BOSConfig.Editors.Backup
{
    /// <summary>Asks whether the server is to be reverted (the message says what it means); Yes or No.</summary>
    public class RevertConfirmForm : Form
    {
        public RevertConfirmForm(string message)
        {
            Text = "Revert Server";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = ShowIcon = false;
            ClientSize = new Size(440, 220);
            var yes = new Button { Text = "Revert", DialogResult = DialogResult.Yes, Location = new Point(248, 180), Size = new Size(86, 28) };
            var no = new Button { Text = "Cancel", DialogResult = DialogResult.No, Location = new Point(342, 180), Size = new Size(86, 28) };
            Controls.Add(new Label { Text = message, Location = new Point(12, 12), Size = new Size(416, 160) });
            Controls.Add(yes);
            Controls.Add(no);
            // Enter and Escape both map to Cancel, so only a click on Revert gives Yes; closing
            // the window gives Cancel.
            AcceptButton = no;
            CancelButton = no;
        }
    }
}
