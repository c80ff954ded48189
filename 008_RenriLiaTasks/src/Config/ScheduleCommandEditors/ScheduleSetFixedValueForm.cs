/*
 * Edits a SetValue schedule command, which writes one fixed value to a chosen writable property.
 * Edit must be called first: it fills the shared parameters control, points the property selector
 * at the command's current reference and shows the stored value. Choosing a property updates the
 * command's reference and display name at once. OK copies the editor value into the command,
 * checks that property, value and display name are set, and closes only if the parameters control
 * accepts the name.
 */
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.References;
using RenriLia.Tasks.Common.Schedule;
using RenriLia.Tasks.Config.TaskCommandEditors;
using System;
using System.Windows.Forms;

namespace RenriLia.Tasks.Config.ScheduleCommandEditors
{
    public class ScheduleSetFixedValueForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label label5;
        private BOSCommon.Config.Controls.GenericValueEditor gvEditor;
        private RenriLia.Tasks.Config.TaskCommandEditors.PropertySelector propertySelector1;

        private SetValue mSetValue;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private SceduleCommandParametersControl sceduleCommandParametersControl1;

        public ScheduleSetFixedValueForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Throws InvalidCastException when editedCommand is not a SetValue; the ValueSelected
        /// handler is attached only after the initial data is shown.
        /// </summary>
        public void Edit(ScheduleCommandBase editedCommand, IConfig config, NodeHost parentTask, System.Collections.Generic.List<string> displayNames)
        {

            sceduleCommandParametersControl1.DisplayData(editedCommand, displayNames);

            mSetValue = (SetValue)editedCommand;


            propertySelector1.ShowData(config, parentTask, mSetValue.Reference, BOSCommon.Helpers.ShowFilter.Writable, null);

            gvEditor.ShowValue(mSetValue.Value);

            propertySelector1.ValueSelected += OnValueSelected;
        }

        /// <summary>
        /// A null reference (selection cleared) disables the value editor and leaves the command
        /// unchanged.
        /// </summary>
        private void OnValueSelected(ValueReference reference)
        {
            gvEditor.Enabled = reference != null;

            if (reference != null)
            {
                mSetValue.Reference = reference;

                mSetValue.DisplayName = reference.ReferencedHost.Name;
                sceduleCommandParametersControl1.SetText(mSetValue.DisplayName);


                // A value whose runtime type differs from the new property's type, or a null
                // value, is replaced by the property's current value; for example, moving from an
                // int property to a string property loads that string.
                if (mSetValue.Value?.GetType() != reference.PropertyType)
                {
                    mSetValue.Value = reference.Value;
                    gvEditor.ShowValue(mSetValue.Value);
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Stored before validation, so the command keeps this value even when a check below
            // fails and the dialog stays open.
            mSetValue.Value = gvEditor.Value;

            if (mSetValue.Reference == null)
            {
                MessageBox.Show(this, "Field Property was not set.", "",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            if (mSetValue.Value == null)
            {
                MessageBox.Show(this, "Field Value was not set.", "",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            if (string.IsNullOrEmpty(mSetValue.DisplayName))
            {
                MessageBox.Show(this, "Field Display name was not set.", "",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            if (sceduleCommandParametersControl1.VerifyCorrectName())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Double-clicking the device tree acts as pressing OK and runs the same checks; that
        /// handler ignores the null EventArgs.
        /// </summary>
        private void propertySelector1_OnDeviceTreeviewDoubleClicked(object sender, TreeNodeMouseClickEventArgs e)
        {
            buttonOk_Click(this, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Later-added controls dock first, so panel1 sits at the bottom, the parameters control
        /// above it, then the value panel, and the property selector fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.StringConverter stringConverter1 = new System.ComponentModel.StringConverter();
            buttonOk = new Button();
            buttonCancel = new Button();
            label5 = new Label();
            panel1 = new Panel();
            panel2 = new Panel();
            gvEditor = new BOSCommon.Config.Controls.GenericValueEditor();
            propertySelector1 = new PropertySelector();
            sceduleCommandParametersControl1 = new SceduleCommandParametersControl();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // buttonOk
            // 
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOk.Location = new System.Drawing.Point(284, 10);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(80, 35);
            buttonOk.TabIndex = 1;
            buttonOk.Text = "OK";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.OK;
            buttonCancel.Location = new System.Drawing.Point(198, 10);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(80, 35);
            buttonCancel.TabIndex = 0;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Dock = DockStyle.Top;
            label5.Location = new System.Drawing.Point(0, 0);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(37, 13);
            label5.TabIndex = 10;
            label5.Text = "Value:";
            // 
            // panel1
            // 
            panel1.Controls.Add(buttonCancel);
            panel1.Controls.Add(buttonOk);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(10, 411);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(364, 45);
            panel1.TabIndex = 2;
            // 
            // panel2
            // 
            panel2.Controls.Add(gvEditor);
            panel2.Controls.Add(label5);
            panel2.Dock = DockStyle.Bottom;
            panel2.Location = new System.Drawing.Point(10, 326);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(364, 43);
            panel2.TabIndex = 1;
            // 
            // gvEditor
            // 
            gvEditor.Converter = stringConverter1;
            gvEditor.Dock = DockStyle.Top;
            gvEditor.LocalizeBooleans = false;
            gvEditor.Location = new System.Drawing.Point(0, 13);
            gvEditor.Name = "gvEditor";
            gvEditor.Size = new System.Drawing.Size(364, 20);
            gvEditor.TabIndex = 0;
            // 
            // propertySelector1
            // 
            propertySelector1.Dock = DockStyle.Fill;
            propertySelector1.Location = new System.Drawing.Point(10, 10);
            propertySelector1.Name = "propertySelector1";
            propertySelector1.Size = new System.Drawing.Size(364, 316);
            propertySelector1.TabIndex = 0;
            propertySelector1.OnDeviceTreeviewDoubleClicked += propertySelector1_OnDeviceTreeviewDoubleClicked;
            // 
            // sceduleCommandParametersControl1
            // 
            sceduleCommandParametersControl1.Dock = DockStyle.Bottom;
            sceduleCommandParametersControl1.Location = new System.Drawing.Point(10, 369);
            sceduleCommandParametersControl1.Name = "sceduleCommandParametersControl1";
            sceduleCommandParametersControl1.Size = new System.Drawing.Size(364, 42);
            sceduleCommandParametersControl1.TabIndex = 1;
            // 
            // ScheduleSetFixedValueForm
            // 
            AcceptButton = buttonOk;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(384, 466);
            Controls.Add(propertySelector1);
            Controls.Add(panel2);
            Controls.Add(sceduleCommandParametersControl1);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "ScheduleSetFixedValueForm";
            Padding = new Padding(10);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Schedule Fixed Value";
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ResumeLayout(false);
        }
    }
}
