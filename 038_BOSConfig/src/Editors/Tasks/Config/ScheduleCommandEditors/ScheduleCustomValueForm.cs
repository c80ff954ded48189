/*
 * Dialog for editing a schedule CustomValue, which pairs a chosen property reference with a value
 * and a display name. Edit fills the name control and the property selector from the command and
 * subscribes to selection changes. Each selection writes the reference, display name and possibly
 * the value straight into the edited object rather than waiting for OK. OK then checks that
 * reference, value and display name are all set, and that the name control accepts its name,
 * before closing with DialogResult.OK.
 */
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig.Editors.Tasks.Config.TaskCommandEditors;
using RenriLia.Tasks.Common.Schedule;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BOSConfig.Editors.Tasks.Config.ScheduleCommandEditors
{
    public class ScheduleCustomValueForm : Form
    {
        /// <summary>
        /// Edited command, assigned in Edit; the handlers dereference it, so Edit must run before
        /// the dialog is shown.
        /// </summary>
        CustomValue mCustomValue;
        NodeHost mHost;
        private IContainer components;
        private Button buttonOk;
        private Button buttonCancel;
        private Panel panel1;
        private SceduleCommandParametersControl sceduleCommandParametersControl1;
        private PropertySelector propertySelector1;

        public ScheduleCustomValueForm(NodeHost host)
        {
            mHost = host;
            InitializeComponent();
        }

        /// <summary>
        /// The selector starts on the command's current Reference and lists only properties
        /// matching ShowFilter.ISetPropertyValueTask.
        /// </summary>
        public void Edit(CustomValue editedCommand, IConfig config, NodeHost parentTask, List<string> displayNames)
        {
            sceduleCommandParametersControl1.DisplayData(editedCommand, displayNames);
            mCustomValue = editedCommand;
            propertySelector1.ShowData(config, parentTask, mCustomValue.Reference, ShowFilter.ISetPropertyValueTask);
            propertySelector1.ValueSelected += OnValueSelected;
        }

        private void OnValueSelected(ValueReference reference)
        {
            ValueReference oldReference = mCustomValue.Reference;
            mCustomValue.Reference = reference;
            // OK is enabled only for a reference to an object other than this form's host,
            // compared by host Path against the reference's ObjectName.
            bool enableOk = ((reference != null) && mHost.Path != reference.ObjectName);
            buttonOk.Enabled = enableOk;

            if (reference == null)
            {
                mCustomValue.DisplayName = null;
                mCustomValue.Value = null;
            }
            else
            {
                mCustomValue.DisplayName = reference.ReferencedHost.Name;
                sceduleCommandParametersControl1.SetText(mCustomValue.DisplayName);

                // The value is reconsidered only when the object or property actually changes, so
                // reselecting the same property keeps a value the user already set.
                if (oldReference == null || oldReference.ObjectName != reference.ObjectName || oldReference.PropertyName != reference.PropertyName)
                {
                    // Example: an old value of int 5 with a new property type of int keeps 5,
                    // while a string property type takes reference.Value. A null old value yields
                    // a null type here, so the value is replaced whenever PropertyType is not
                    // null.
                    if (mCustomValue.Value?.GetType() != reference.PropertyType)
                        mCustomValue.Value = reference.Value;
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Checks run in order and stop at the first missing field, so only one error is shown
            // at a time.
            if (mCustomValue.Reference == null)
            {
                MessageBox.Show(this, "Field Property was not set.", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (mCustomValue.Value == null)
            {
                MessageBox.Show(this, "Field Value was not set.", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (string.IsNullOrEmpty(mCustomValue.DisplayName))
            {
                MessageBox.Show(this, "Field Display name was not set.", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (sceduleCommandParametersControl1.VerifyCorrectName())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void propertySelector1_OnDeviceTreeviewDoubleClicked(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Double-clicking a tree node acts as OK only when the current selection has enabled
            // the OK button.
            if (buttonOk.Enabled)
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
            sceduleCommandParametersControl1 = new SceduleCommandParametersControl();
            propertySelector1 = new PropertySelector();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // buttonOk
            // 
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOk.Location = new Point(375, 12);
            buttonOk.Margin = new Padding(4, 3, 4, 3);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(93, 40);
            buttonOk.TabIndex = 1;
            buttonOk.Text = "OK";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(274, 12);
            buttonCancel.Margin = new Padding(4, 3, 4, 3);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(93, 40);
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
            panel1.Location = new Point(12, 506);
            panel1.Margin = new Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(468, 52);
            panel1.TabIndex = 1;
            // 
            // sceduleCommandParametersControl1
            // 
            sceduleCommandParametersControl1.Dock = DockStyle.Bottom;
            sceduleCommandParametersControl1.Location = new Point(12, 452);
            sceduleCommandParametersControl1.Margin = new Padding(5, 3, 5, 3);
            sceduleCommandParametersControl1.Name = "sceduleCommandParametersControl1";
            sceduleCommandParametersControl1.Padding = new Padding(0, 6, 0, 0);
            sceduleCommandParametersControl1.Size = new Size(468, 54);
            sceduleCommandParametersControl1.TabIndex = 1;
            // 
            // propertySelector1
            // 
            propertySelector1.Dock = DockStyle.Fill;
            propertySelector1.Location = new Point(12, 12);
            propertySelector1.Margin = new Padding(5, 3, 5, 3);
            propertySelector1.Name = "propertySelector1";
            propertySelector1.Size = new Size(468, 440);
            propertySelector1.TabIndex = 2;
            propertySelector1.OnDeviceTreeviewDoubleClicked += propertySelector1_OnDeviceTreeviewDoubleClicked;
            // 
            // ScheduleCustomValueForm
            // 
            AcceptButton = buttonOk;
            AutoScaleDimensions = new SizeF(7f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(492, 570);
            Controls.Add(propertySelector1);
            Controls.Add(sceduleCommandParametersControl1);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Margin = new Padding(4, 3, 4, 3);
            Name = "ScheduleCustomValueForm";
            Padding = new Padding(12, 12, 12, 12);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Schedule Custom Value";
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
