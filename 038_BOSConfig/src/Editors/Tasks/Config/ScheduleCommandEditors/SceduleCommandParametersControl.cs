/*
 * Edits the display name of one schedule command. DisplayData must be called first, to bind the
 * command and the list of names already in use. The user then edits the text box, and
 * VerifyCorrectName checks the text and only then writes it back to the command.
 */
using RenriLia.Tasks.Common.Schedule;

namespace BOSConfig.Editors.Tasks.Config.ScheduleCommandEditors {
    public class SceduleCommandParametersControl : UserControl {

        private ScheduleCommandBase mCommand;
        private List<string> mExistingDisplayNames;
        private System.ComponentModel.IContainer components;
        private TextBox textBoxCommandName;
        private Label label1;

        public SceduleCommandParametersControl() {
            InitializeComponent();
        }

        public void DisplayData(ScheduleCommandBase command, List<string> displayNames) {
            mCommand = command;
            mExistingDisplayNames = displayNames;
            textBoxCommandName.Text = command.DisplayName;
        }

        /// <summary>
        /// Returns false and puts focus back in the box when the text is empty or is already in the
        /// list. List Contains is an exact, case-sensitive match, so "Run" and "run" count as
        /// different names. Only a passing name overwrites the command's DisplayName.
        /// </summary>
        public bool VerifyCorrectName() {
            if(textBoxCommandName.Text == string.Empty) {
                MessageBox.Show(this, "Display name cannot be empty.", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                textBoxCommandName.Focus();
                return false;
            }

            if(mExistingDisplayNames.Contains(textBoxCommandName.Text)) {
                MessageBox.Show(this, "A command with display name '" + textBoxCommandName.Text + "' already exists. Please define another name.", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                textBoxCommandName.Focus();
                // Selects the whole rejected name so that typing replaces it.
                textBoxCommandName.SelectionStart = 0;
                textBoxCommandName.SelectionLength = textBoxCommandName.Text.Length;
                return false;
            }
            mCommand.DisplayName = textBoxCommandName.Text;
            return true;
        }

        /// <summary>
        /// Changes only the text box. The command keeps its old name until VerifyCorrectName
        /// succeeds.
        /// </summary>
        public void SetText(string displayName) {
            textBoxCommandName.Text = displayName;
        }

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            textBoxCommandName = new TextBox();
            label1 = new Label();
            SuspendLayout();
            // 
            // textBoxCommandName
            // 
            textBoxCommandName.Dock = DockStyle.Fill;
            textBoxCommandName.Location = new Point(0, 21);
            textBoxCommandName.Margin = new Padding(4, 3, 4, 3);
            textBoxCommandName.Name = "textBoxCommandName";
            textBoxCommandName.Size = new Size(346, 23);
            textBoxCommandName.TabIndex = 0;
            // 
            // label1
            // 
            label1.Dock = DockStyle.Top;
            label1.Location = new Point(0, 0);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new Size(346, 21);
            label1.TabIndex = 1;
            label1.Text = "Display name:";
            label1.TextAlign = ContentAlignment.BottomLeft;
            // 
            // SceduleCommandParametersControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(textBoxCommandName);
            Controls.Add(label1);
            Margin = new Padding(4, 3, 4, 3);
            Name = "SceduleCommandParametersControl";
            Size = new Size(346, 48);
            ResumeLayout(false);
            PerformLayout();
        }

    }
}
