using System.Linq;
using BOSCommon.Node.Common;
using BOSCommon.References;
using RenriLia.Basic;
using RenriLia.Basic.Commands;

namespace BOSConfig.Editors.Devices.Basic.Forms
{
    /// <summary>
    /// Edits one state of a Basic list state: its name and, when the node uses discrete commands,
    /// the command of its device that selects it. The state is written on OK only.
    /// </summary>
    public class ListStateForm : Form
    {
        private readonly TextBox mName = new TextBox { Left = 130, Top = 12, Width = 200 };
        private readonly ComboBox mCommand = new ComboBox { Left = 130, Top = 40, Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };

        public ListStateForm(StateWithDiscreteCode state, NodeHost listState)
        {
            Text = "State";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(345, 105);
            var ok = new Button { Text = "OK", Left = 174, Top = 72, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Left = 255, Top = 72, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { new Label { Text = "State:", Left = 12, Top = 15, AutoSize = true }, mName,
                new Label { Text = "Discrete command:", Left = 12, Top = 43, AutoSize = true }, mCommand, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;

            // The commands of the list state's device, by path; the first entry is none.
            var device = listState?.GetParentNode(typeof(BasicDevice));
            var commands = device?.GetDescendantsNodeObjectsOfType<Command>().Select(c => c.Host.Path).ToArray() ?? new string[0];
            mCommand.Items.Add("");
            mCommand.Items.AddRange(commands);
            mCommand.SelectedItem = state.DescereteCode?.ObjectName ?? "";
            if (mCommand.SelectedIndex < 0)
                mCommand.SelectedIndex = 0;
            mCommand.Enabled = listState?.GetSetting<bool>("DescreteCommands") == true;
            mName.Text = state.State;
            ok.Click += (s, e) =>
            {
                state.State = mName.Text;
                state.DescereteCode = new NodeReference { ObjectName = (string)mCommand.SelectedItem };
            };
        }
    }
}
