/*
 * Shows a state's name and discrete command in two text boxes of a fixed dialog, the command box
 * enabled only when useDescrete is true. The OK button's click handler copies both texts into the
 * StateWithDiscreteCode passed in, so Cancel leaves it untouched.
 */
using RenriLia.IRTrans.Commands;

namespace BOSConfig.Editors.Devices.IRTrans.Forms
{
    /// <summary>
    /// Edits one state of an IR list state: its name and, when the node uses discrete commands,
    /// the command sent for it. The state is written on OK only.
    /// </summary>
    public class ListStateForm : Form
    {
        private readonly TextBox mName = new TextBox { Left = 130, Top = 12, Width = 200 };
        private readonly TextBox mCommand = new TextBox { Left = 130, Top = 40, Width = 200 };

        public ListStateForm(StateWithDiscreteCode state, bool useDescrete)
        {
            State = state;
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
            mName.Text = state.State;
            mCommand.Text = state.DescereteCommand;
            mCommand.Enabled = useDescrete;
            // The command text is written even when its box is disabled; it is then the unchanged
            // original value, so OK never alters it.
            ok.Click += (s, e) =>
            {
                State.State = mName.Text;
                State.DescereteCommand = mCommand.Text;
            };
        }

        /// <summary>
        /// The same instance given to the constructor, edited in place on OK rather than copied.
        /// </summary>
        public StateWithDiscreteCode State { get; }
    }
}
