/*
 * Shows and edits a schedule command's display name. DisplayData must be called first: it stores
 * the command and the names already in use, and fills the text box. VerifyCorrectName then rejects
 * an empty name or one already in that list, shows an error and puts focus back in the box.
 * SetText changes only the box, not the command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using RenriLia.Tasks.Common.Schedule;

namespace RenriLia.Tasks.Config.ScheduleCommandEditors
{
    /// <summary>
    /// Base command editor control for command edition.
    /// </summary>
    public partial class SceduleCommandParametersControl : UserControl
    {
        private ScheduleCommandBase mCommand;
        /// <summary>
        /// Names held by other commands; List.Contains compares them exactly and case-sensitively,
        /// so "Run" and "run" both pass.
        /// </summary>
        private List<string> mExistingDisplayNames;

        public SceduleCommandParametersControl()
        {
            InitializeComponent();
        }
         /// <summary>
 		/// Display data
 		/// </summary>
        public void DisplayData(ScheduleCommandBase command, List<string> displayNames)
        {
            mCommand = command;
            mExistingDisplayNames = displayNames;
            textBoxCommandName.Text = command.DisplayName;
        }

        /// <summary>
        /// Verivies that the name is ok
        /// </summary>
        public bool VerifyCorrectName()
        {
            if (textBoxCommandName.Text == string.Empty)
            {
                MessageBox.Show(this, "Display name cannot be empty.", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                textBoxCommandName.Focus();
                return false;
            }
            if (mExistingDisplayNames.Contains(textBoxCommandName.Text))
            {
                MessageBox.Show(this, "A command with display name '" + textBoxCommandName.Text + "' already exists. Please define another name.", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                textBoxCommandName.Focus();
                // Selecting the whole duplicate name lets the user replace it by just typing.
                textBoxCommandName.SelectionStart = 0;
                textBoxCommandName.SelectionLength = textBoxCommandName.Text.Length;
                return false;
            }
            // The command is written only after both checks pass, so a rejected name leaves it
            // unchanged.
            mCommand.DisplayName = textBoxCommandName.Text;
            return true;
        }

        public void SetText(string displayName)
        {
            textBoxCommandName.Text = displayName;
        }
    }
}
