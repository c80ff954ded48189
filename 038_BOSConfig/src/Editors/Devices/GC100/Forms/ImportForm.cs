/*
 * Lets the user enter an IR code as text and stores it without parsing. Opened on an IR command
 * node, it replaces that command's Code and closes. Opened on a device, it adds a command under
 * the entered name or, after confirmation, overwrites the command that already has that name; the
 * fields are then emptied and the form stays open for the next code.
 */
using BOSCommon.Node.Common;
using System;
using System.Windows.Forms;

namespace BOSConfig.Editors.Devices.GC100.Forms
{
    /// <summary>
    /// Imports an IR code the user already has (a Pronto/CCF code or the GC-100's own
    /// "frequency,count,offset,on,off,..." form): for an IR device it is saved as a command of the
    /// given name (an existing one is overwritten on request), for a command it becomes its code.
    /// </summary>
    public class ImportForm : Form
    {
        /// <summary>
        /// Command nodes are recognised by this exact type string, both for the opened node and for
        /// the device's children.
        /// </summary>
        private const string CommandType = "RenriLia.GC100.Commands.IRDeviceCommand, RenriLia.GC100";

        private readonly NodeHost mDeviceHost;
        private readonly NodeHost mSingleCommand;
        private readonly TextBox textBoxName = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox textBoxCode = new TextBox { Dock = DockStyle.Fill, Multiline = true };
        private readonly Button buttonImport = new Button { Text = "Import", Dock = DockStyle.Right, Width = 80 };
        private readonly Button buttonClose = new Button { Text = "Close", Dock = DockStyle.Right, Width = 80, DialogResult = DialogResult.Cancel };

        public ImportForm(NodeHost selectedObject)
        {
            // When opened on a command, its parent is the device and only the code can be edited;
            // any other node is taken to be the device.
            if (selectedObject.NodeObject.TypeString == CommandType)
            {
                mSingleCommand = selectedObject;
                mDeviceHost = selectedObject.Parent;
                textBoxName.Text = selectedObject.Name;
                textBoxName.Enabled = false;
                // A Code setting that is not a string leaves the box empty.
                textBoxCode.Text = selectedObject.GetSetting("Code") as string;
            }
            else
            {
                mDeviceHost = selectedObject;
            }

            // Docking places the last control added first, so the button panel claims the bottom
            // edge, the labels and the name box stack from the top in reverse order of adding, and
            // the code box fills the rest; in the same way, Import ends up to the right of Close.
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 34 };
            buttons.Controls.Add(buttonClose);
            buttons.Controls.Add(buttonImport);
            Controls.Add(textBoxCode);
            Controls.Add(new Label { Text = "IR code:", Dock = DockStyle.Top });
            Controls.Add(textBoxName);
            Controls.Add(new Label { Text = "Command name:", Dock = DockStyle.Top });
            Controls.Add(buttons);
            buttonImport.Click += ButtonImport_Click;
            AcceptButton = buttonImport;
            CancelButton = buttonClose;
            ClientSize = new System.Drawing.Size(417, 240);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Padding = new Padding(10);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Import";
        }

        private void ButtonImport_Click(object sender, EventArgs e)
        {
            if (mSingleCommand != null)
            {
                mSingleCommand.SetSetting("Code", textBoxCode.Text);
                Close();
                return;
            }

            // Only device imports need a name; the single-command case has already returned above.
            if (textBoxName.Text == "")
            {
                MessageBox.Show(this, "Command name can not be empty.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            foreach (NodeHost host in mDeviceHost.GetChildren())
            {
                // The name match is exact and case-sensitive.
                if (host.NodeObject.TypeString == CommandType && host.Name == textBoxName.Text)
                {
                    // Declining leaves the fields as typed, so the name can be changed and the
                    // import tried again.
                    if (MessageBox.Show(this, "This command already exists. Do you want to overwrite the command?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        return;
                    }

                    // Overwriting keeps the form open and clears it, while the single-command case
                    // closes the form.
                    host.SetSetting("Code", textBoxCode.Text);
                    Clear();
                    return;
                }
            }

            mDeviceHost.AddSubnodeCopy(new NodeHost(textBoxName.Text, mDeviceHost.Parent, new RenriLia.GC100.Commands.IRDeviceCommand { Code = textBoxCode.Text }));
            // The tree is refreshed so that the new command appears under the device.
            mDeviceHost.Config.RefreshTreeNode(mDeviceHost);
            Clear();
        }

        /// <summary>Empties the fields for the next code.</summary>
        private void Clear()
        {
            textBoxName.Text = "";
            textBoxCode.Text = "";
            textBoxName.Focus();
        }
    }
}
