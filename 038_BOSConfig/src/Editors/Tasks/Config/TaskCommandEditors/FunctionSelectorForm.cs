/*
 * Dialog around FunctionSelector for editing a Run command. OK is enabled only while the selector
 * reports a valid function, and pressing OK copies the selector's reference and parameters into
 * SetValueCommand. Clear replaces the command with a new Run. Window bounds are restored on
 * construction and saved on closing through AppDataStorage.
 */
using RenriLia.Tasks.Common;
using RenriLia.Tasks.TaskCommands;
using System;
using System.Drawing;
using System.Windows.Forms;
using RenriLia.Tasks;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    public class FunctionSelectorForm : Form, ICommandEditor
    {
        public BOSCommon.Interfaces.IConfig Config;
        public BOSCommon.Node.Common.NodeHost CMObject;
        public Run SetValueCommand;

        public FunctionSelectorForm()
        {
            InitializeComponent();
            BOSConfig.Editors.Common.Config.Helpers.AppDataStorage.ApplyFormBounds(this);
        }

        public FunctionSelectorForm(TaskCommandBase editedCommand, BOSCommon.Interfaces.IConfig config, BOSCommon.Node.Common.NodeHost parentTask)
        {
            InitializeComponent();
            BOSConfig.Editors.Common.Config.Helpers.AppDataStorage.ApplyFormBounds(this);

            CMObject = parentTask;
            Config = config;
            SetValueCommand = (Run)editedCommand;
            // OK stays disabled until the selector raises IsValid with true.
            buttonOk.Enabled = false;
            functionSelector1.ShowData(config, SetValueCommand, parentTask);
            functionSelector1.IsValid += functionSelector1_IsValid;
        }

        public void Edit(TaskCommandBase editedCommand, BOSCommon.Interfaces.IConfig config, BOSCommon.Node.Common.NodeHost parentTask)
        {
            CMObject = parentTask;
            Config = config;
            SetValueCommand = (Run)editedCommand;
            buttonOk.Enabled = false;

            // Clear is hidden when the parent task's node is a Program.
            buttonClear.Visible = !(parentTask.NodeObject is RenriLia.Tasks.Program);

            functionSelector1.ShowData(config, SetValueCommand, parentTask);
            functionSelector1.IsValid += functionSelector1_IsValid;
        }

        private void functionSelector1_IsValid(bool valid)
        {
            buttonOk.Enabled = valid;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Copies back from the selector's working command, which ShowData built from its own
            // clone of SetValueCommand.
            SetValueCommand.Parameters = functionSelector1.RunFunction.Parameters;
            SetValueCommand.Reference = functionSelector1.RunFunction.Reference;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void functionSelector1_OnDeviceTreeviewDoubleClicked(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A leaf double click acts as OK; the null event arguments are never read.
            buttonOk_Click(this, null);
        }

        private void FunctionSelectorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            BOSConfig.Editors.Common.Config.Helpers.AppDataStorage.SaveFormBounds(this);
        }

        /// <summary>
        /// Returns an empty Run with OK, which drops the reference and parameters.
        /// </summary>
        private void buttonClear_Click(object sender, EventArgs e)
        {
            SetValueCommand = new Run();
            DialogResult = DialogResult.OK;
            Close();
        }

        private System.ComponentModel.IContainer components;
        private Button buttonClear;
        private Button buttonOk;
        private Button buttonCancel;
        private Panel panel1;
        private FunctionSelector functionSelector1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            buttonOk = new Button();
            buttonCancel = new Button();
            panel1 = new Panel();
            functionSelector1 = new FunctionSelector();
            buttonClear = new Button();
            panel1.SuspendLayout();
            SuspendLayout();

            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOk.Location = new Point(330, 12);
            buttonOk.Margin = new Padding(4, 3, 4, 3);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(93, 40);
            buttonOk.TabIndex = 1;
            buttonOk.Text = "OK";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;

            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.OK;
            buttonCancel.Location = new Point(230, 12);
            buttonCancel.Margin = new Padding(4, 3, 4, 3);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(93, 40);
            buttonCancel.TabIndex = 0;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;

            panel1.Controls.Add(buttonClear);
            panel1.Controls.Add(buttonCancel);
            panel1.Controls.Add(buttonOk);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(12, 474);
            panel1.Margin = new Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(424, 52);
            panel1.TabIndex = 2;

            functionSelector1.Dock = DockStyle.Fill;
            functionSelector1.Location = new Point(12, 12);
            functionSelector1.Margin = new Padding(5, 3, 5, 3);
            functionSelector1.Name = "functionSelector1";
            functionSelector1.RunFunction = null;
            functionSelector1.Size = new Size(424, 462);
            functionSelector1.TabIndex = 0;
            functionSelector1.OnDeviceTreeviewDoubleClicked += functionSelector1_OnDeviceTreeviewDoubleClicked;

            buttonClear.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonClear.DialogResult = DialogResult.OK;
            buttonClear.Location = new Point(0, 12);
            buttonClear.Margin = new Padding(4, 3, 4, 3);
            buttonClear.Name = "buttonClear";
            buttonClear.Size = new Size(93, 40);
            buttonClear.TabIndex = 2;
            buttonClear.Text = "Clear";
            buttonClear.UseVisualStyleBackColor = true;
            buttonClear.Click += buttonClear_Click;

            AcceptButton = buttonOk;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(448, 538);
            Controls.Add(functionSelector1);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Margin = new Padding(4, 3, 4, 3);
            Padding = new Padding(12, 12, 12, 12);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Function Selector";
            FormClosing += FunctionSelectorForm_FormClosing;
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
