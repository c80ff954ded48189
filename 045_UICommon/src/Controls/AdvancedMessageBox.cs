/*
 * Builds a dialog with the message at the top, the details in a scrolling read-only box filling
 * the middle, and buttons at the bottom. The Warning style gets Yes and No; every other style gets
 * a single OK. The clicked button's DialogResult closes the form, and the icon argument is not
 * shown.
 */
using System.Drawing;
using System.Windows.Forms;

namespace UICommon.Controls
{
    /// <summary>A message box with a longer detail text (e.g. the list of affected nodes) under its message.</summary>
    public class AdvancedMessageBox : Form
    {
        public AdvancedMessageBox(CMMsgBoxStyle style, string message, string caption, string details, MessageBoxIcon icon)
        {
            Text = caption;
            Name = "AdvancedMessageBox";
            ClientSize = new Size(480, 300);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            var text = new Label { Dock = DockStyle.Top, Height = 60, Text = message, Padding = new Padding(8) };
            var detail = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Text = details };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            if (style == CMMsgBoxStyle.Warning)
            {
                var no = new Button { Text = "No", DialogResult = DialogResult.No };
                var yes = new Button { Text = "Yes", DialogResult = DialogResult.Yes };
                // With right-to-left flow the first button added sits rightmost, so No appears to
                // the right of Yes. Escape gives No.
                buttons.Controls.Add(no);
                buttons.Controls.Add(yes);
                CancelButton = no;
            }
            else
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                buttons.Controls.Add(ok);
                AcceptButton = ok;
                CancelButton = ok;
            }

            // WinForms docks the last-added controls first. So the top label and the bottom
            // buttons are placed before the text box fills the space left between them.
            Controls.Add(detail);
            Controls.Add(buttons);
            Controls.Add(text);
        }
    }
}
