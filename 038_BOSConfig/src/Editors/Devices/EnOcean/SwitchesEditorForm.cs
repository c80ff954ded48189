/*
 * Modal grid dialog for editing an array of EnOcean switches. The constructor binds the grid to
 * the given array and adds an ID text column and a Button combo column listing SwitchButtonEnum
 * values. OK and Cancel set DialogResult and close, and the caller reads Switches after OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BOSConfig.Editors.Common;
using RenriLia.EnOcean.Common;

namespace BOSConfig.Editors.Devices.EnOcean
{
    /// <summary>
    /// Property editor for EnOcean switches in EnOceanDevice
    /// </summary>
    public class SwitchesEditorForm : Form
    {
        private IContainer components;
        private DataGridView dataGridView1;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// Hidden keeps the designer from serializing this runtime-only value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EnOceanSwitch[] Switches { get; set; }

        /// <summary>
        /// SwitchesEditor default constructor
        /// </summary>
        public SwitchesEditorForm(EnOceanSwitch[] switches)
        {
            InitializeComponent();
            // Automatic columns are off, so only the two columns added below appear, bound by
            // DataPropertyName to SwitchID and SwitchButton.
            dataGridView1.AutoGenerateColumns = false;
            Switches = switches;
            // Switches holds the same array instance that the grid displays.
            dataGridView1.DataSource = Switches;

            DataGridViewTextBoxColumn idColumn = new DataGridViewTextBoxColumn();
            idColumn.DataPropertyName = "SwitchID";
            idColumn.Name = "ID";
            dataGridView1.Columns.Add(idColumn);

            DataGridViewComboBoxColumn buttonColumn = new DataGridViewComboBoxColumn();
            buttonColumn.DataPropertyName = "SwitchButton";
            buttonColumn.Name = "Button";
            // The combo's items are every value of SwitchButtonEnum.
            buttonColumn.DataSource = Enum.GetValues(typeof(SwitchButtonEnum));
            dataGridView1.Columns.Add(buttonColumn);
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // No action
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close, so the caller can check it after ShowDialog
            // returns.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            dataGridView1 = new DataGridView();
            buttonOK = new Button();
            buttonCancel = new Button();
            ((ISupportInitialize)dataGridView1).BeginInit();
            SuspendLayout();
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeColumns = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
            dataGridView1.Location = new Point(12, 12);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.Size = new Size(254, 274);
            dataGridView1.TabIndex = 0;
            dataGridView1.CellContentClick += new DataGridViewCellEventHandler(dataGridView1_CellContentClick);
            // 
            // buttonOK
            // 
            buttonOK.Location = new Point(12, 303);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 32);
            buttonOK.TabIndex = 1;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new Point(93, 303);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 32);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            // 
            // SwitchesEditorForm
            // 
            AcceptButton = buttonOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(278, 357);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOK);
            Controls.Add(dataGridView1);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "SwitchesEditorForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Enocean Switches Editor";
            ((ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
        }
    }
}
