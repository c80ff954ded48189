/*
 * Dialog for choosing the function and parameters that a schedule RunFunction command runs. The
 * FunctionSelector edits a separate Run object built from the command's reference and parameters.
 * Only the display name is written to the command as soon as a function is picked. Reference and
 * parameters are copied back from the selector on OK, after the name control accepts the name.
 */
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig.Editors.Tasks.Config.TaskCommandEditors;
using RenriLia.Tasks.Common.Schedule;
using RenriLia.Tasks.TaskCommands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BOSConfig.Editors.Tasks.Config.ScheduleCommandEditors
{
    public class ScheduleRunFunctionForm : Form
    {
        /// <summary>
        /// Run object handed to the FunctionSelector so it edits this instead of the RunFunction.
        /// </summary>
        Run mSetValueCommand;
        RunFunction mRunFunction;
        private IContainer components;
        private Button buttonOk;
        private Button buttonCancel;
        private Panel panel1;
        private FunctionSelector functionSelector1;
        private SceduleCommandParametersControl sceduleCommandParametersControl1;

        public ScheduleRunFunctionForm()
        {
            InitializeComponent();
        }

        public void Edit(ScheduleCommandBase editedCommand, IConfig config, NodeHost parentTask, List<string> displayNames)
        {
            sceduleCommandParametersControl1.DisplayData(editedCommand, displayNames);
            // The cast throws if the command passed in is not a RunFunction.
            mRunFunction = (RunFunction)editedCommand;
            mSetValueCommand = new Run()
            {
                Reference = mRunFunction.Reference,
                Parameters = mRunFunction.Parameters,
            };

            functionSelector1.ShowData(config, mSetValueCommand, parentTask);
            functionSelector1.FunctionSelected += OnFunctionSelected;
        }

        private void OnFunctionSelected(FunctionReference reference)
        {
            // Null or Empty references leave the current display name unchanged.
            if (reference != null && !reference.Empty)
            {
                mRunFunction.DisplayName = reference.ReferencedHost.Name;
                sceduleCommandParametersControl1.SetText(mRunFunction.DisplayName);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (sceduleCommandParametersControl1.VerifyCorrectName())
            {
                // Values are read from the selector's RunFunction, not from mSetValueCommand, so
                // they reflect whatever the selector holds when OK is pressed.
                mRunFunction.Reference = functionSelector1.RunFunction.Reference;
                mRunFunction.Parameters = functionSelector1.RunFunction.Parameters;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void functionSelector1_OnDeviceTreeviewDoubleClicked(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Unlike the custom value form, a double-click always attempts OK; the name check
            // inside still decides whether the dialog closes.
            buttonOk_Click(this, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            buttonOk = new Button();
            buttonCancel = new Button();
            panel1 = new Panel();
            functionSelector1 = new FunctionSelector();
            sceduleCommandParametersControl1 = new SceduleCommandParametersControl();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // buttonOk
            // 
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOk.Location = new Point(284, 10);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(80, 35);
            buttonOk.TabIndex = 1;
            buttonOk.Text = "OK";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.OK;
            buttonCancel.Location = new Point(198, 10);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(80, 35);
            buttonCancel.TabIndex = 0;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // panel1
            // 
            panel1.Controls.Add(buttonCancel);
            panel1.Controls.Add(buttonOk);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(10, 411);
            panel1.Name = "panel1";
            panel1.Size = new Size(364, 45);
            panel1.TabIndex = 2;
            // 
            // functionSelector1
            // 
            functionSelector1.Dock = DockStyle.Fill;
            functionSelector1.Location = new Point(10, 10);
            functionSelector1.Name = "functionSelector1";
            functionSelector1.RunFunction = null;
            functionSelector1.Size = new Size(364, 359);
            functionSelector1.TabIndex = 0;
            functionSelector1.OnDeviceTreeviewDoubleClicked += functionSelector1_OnDeviceTreeviewDoubleClicked;
            // 
            // sceduleCommandParametersControl1
            // 
            sceduleCommandParametersControl1.Dock = DockStyle.Bottom;
            sceduleCommandParametersControl1.Location = new Point(10, 369);
            sceduleCommandParametersControl1.Name = "sceduleCommandParametersControl1";
            sceduleCommandParametersControl1.Size = new Size(364, 42);
            sceduleCommandParametersControl1.TabIndex = 1;
            // 
            // ScheduleRunFunctionForm
            // 
            AcceptButton = buttonOk;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(384, 466);
            Controls.Add(functionSelector1);
            Controls.Add(sceduleCommandParametersControl1);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "ScheduleRunFunctionForm";
            Padding = new Padding(10);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Schedule Function";
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
