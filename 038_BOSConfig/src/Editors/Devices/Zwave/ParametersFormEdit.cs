/*
 * A dialog for editing one Parameter. The constructor copies the parameter's fields into three
 * tabs and its value ranges into a grid. The Get and Set buttons send calls by name to the node,
 * using the number, value and size shown. Updates come back through the parent form's ValueChanged
 * event, which OnConfigValueChanged handles from construction until a successful close. Closing
 * writes every field back into the same Parameter object and replaces its Values with the grid
 * rows.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RenriLia.Zwave.Common;
using BOSCommon.Node.Common;
using RenriLia.Zwave.Commands.Management.Settings;
using System;
using System.Collections.Generic;
using UICommon.Editors;

namespace BOSConfig.Editors.Devices.Zwave
{
    public class ParametersFormEdit : Form
    {
        /// <summary>
        /// Edited in place when the dialog closes, so the caller's object receives the changes; it
        /// is read in the constructor and written in the closing handler.
        /// </summary>
        private readonly Parameter mParameter;
        private readonly NodeHost mNode;
        /// <summary>
        /// Raises ValueChanged, which this dialog listens to between construction and a successful
        /// close.
        /// </summary>
        private readonly ParametersForm mParametersForm;

        private IContainer components;
        private Panel panel1;
        private Button buttonOk;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private NumericUpDown numericUpDownCurrent;
        private Label label5;
        private TextBox textBoxName;
        private Label label2;
        private NumericUpDown numericUpDownParam;
        private Label label3;
        private ToolStrip toolStrip1;
        private ToolStripButtonSvg toolStripButtonGet;
        private ToolStripButtonSvg toolStripButtonSet;
        private TabPage tabPage2;
        private TextBox textBoxDescription;
        private Label label1;
        private NumericUpDown numericUpDownDefault;
        private Label label6;
        private NumericUpDown numericUpDownSize;
        private Label label4;
        private TabPage tabPage3;
        private DataGridView dataGridViewValues;
        private DataGridViewTextBoxColumn ColumnDescription;
        private DataGridViewTextBoxColumn ColumnFrom;
        private DataGridViewTextBoxColumn ColumnTo;
        private ToolStrip toolStrip2;
        private ToolStripButtonSvg toolStripButtonAdd;
        private ToolStripButtonSvg toolStripButtonDelete;

        public ParametersFormEdit(ParametersForm parameterForm, NodeHost node, Parameter parameter)
        {
            // Must run before the field copies below, because they write into controls that it
            // creates.
            InitializeComponent();

            mParameter = parameter;
            mNode = node;
            mParametersForm = parameterForm;
            // Subscribed even when parameter is null, so a Get reply still updates the fields.
            mParametersForm.ValueChanged += OnConfigValueChanged;

            // With a null parameter the controls keep their designer defaults and the grid starts
            // empty.
            if (mParameter != null)
            {
                textBoxName.Text = mParameter.Name;
                textBoxDescription.Text = mParameter.Description;
                // Each value must fit its control's designer range: 0 to 255 for the number, plus
                // or minus int.MaxValue for the value and default, and the NumericUpDown default
                // range for the size.
                numericUpDownParam.Value = mParameter.Number;
                numericUpDownCurrent.Value = mParameter.Value;
                numericUpDownSize.Value = mParameter.Size;
                numericUpDownDefault.Value = mParameter.Default;

                foreach (ParameterValueInfo valueInfo in mParameter.Values)
                {
                    // Columns are filled in grid order, so each row reads Description, From, To.
                    dataGridViewValues.Rows.Add(valueInfo.Description, valueInfo.From, valueInfo.To);
                }
            }
        }

        /// <summary>
        /// Saving does not happen here; the edits are written back by the FormClosing handler that
        /// closing the modal dialog triggers. A second Close would run that handler again after a
        /// cancelled close (an empty name), showing its warning twice.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void toolStripButtonGet_Click(object sender, EventArgs e)
        {
            // Only the number is sent; the value is not read here but shown when
            // OnConfigValueChanged receives a ParameterValue update.
            mNode.CallFunction("GetConfigurationValue", (int) numericUpDownParam.Value);
        }

        private void OnConfigValueChanged(string propertyName, object value)
        {
            if(propertyName == "ParameterValue")
            {
                ParamValues paramValue = value as ParamValues;
                // Payloads of another type, and parameter numbers of 0 or below, are ignored.
                if(paramValue != null && paramValue.Parameter > 0)
                {
                    numericUpDownCurrent.Value = paramValue.Value;
                    numericUpDownSize.Value = paramValue.Size;
                }
            }
        }

        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            // Nothing is removed unless a cell is selected and the user confirms.
            if (dataGridViewValues.CurrentCell == null) return;
            int rowIndex = dataGridViewValues.CurrentCell.RowIndex;

            if (rowIndex < 0) return;

            if (MessageBox.Show("Do you want to remove this value?", "Delete Value", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
            {
                dataGridViewValues.Rows.RemoveAt(rowIndex);
            }
        }

        private void toolStripButtonAdd_Click(object sender, EventArgs e)
        {
            // Empty strings rather than null cells give the closing handler's ToString calls a
            // value; such a cell then fails to parse and is stored as -1.
            dataGridViewValues.Rows.Add("", "", "");
        }

        private void AddParameterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detached after the name check, so the dialog keeps listening while it stays open.
            // With an empty name the close is cancelled, nothing below runs and mParameter
            // keeps its previous values.
            if (string.IsNullOrEmpty(textBoxName.Text))
            {
                MessageBox.Show("Please enter a name for the parameter", "Missing Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
                return;
            }
            mParametersForm.ValueChanged -= OnConfigValueChanged;

            List<ParameterValueInfo> valueInfos = new List<ParameterValueInfo>();
            foreach (DataGridViewRow row in dataGridViewValues.Rows)
            {
                // -1 marks a bound that is not a whole number, so From "5" and To "abc" give (5,
                // -1, description).
                int from = -1;
                int to = -1;

                string description = (string)row.Cells["ColumnDescription"].Value;
                if (int.TryParse(row.Cells["ColumnFrom"].Value.ToString(), out int value))
                {
                    from = value;
                }

                if (int.TryParse(row.Cells["ColumnTo"].Value.ToString(), out value))
                {
                    to = value;
                }

                valueInfos.Add(new ParameterValueInfo(from, to, description));
            }

            mParameter.Number = (int)numericUpDownParam.Value;
            mParameter.Name = textBoxName.Text;
            mParameter.Description = textBoxDescription.Text;
            mParameter.Value = (int)numericUpDownCurrent.Value;
            mParameter.Size = (int)numericUpDownSize.Value;
            mParameter.Default = (int)numericUpDownDefault.Value;
            // The old list is replaced, not merged, and keeps the grid's row order.
            mParameter.Values = valueInfos;
        }

        private void toolStripButtonSet_Click(object sender, EventArgs e)
        {
            // Sends what the controls show now, not the saved parameter, with the size narrowed to
            // a byte.
            ParamValues pv = new ParamValues
            {
                Parameter = (int)numericUpDownParam.Value,
                Value = (int)numericUpDownCurrent.Value,
                Size = (byte)numericUpDownSize.Value,
            };
            mNode.CallFunction("SetConfigurationValue", pv);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The size box is disabled, so only the constructor and value updates
        /// change it. AcceptButton lets Enter trigger the Close button, and FormClosing is wired to
        /// the handler that saves.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new Panel();
            buttonOk = new Button();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            numericUpDownCurrent = new NumericUpDown();
            label5 = new Label();
            textBoxName = new TextBox();
            label2 = new Label();
            numericUpDownParam = new NumericUpDown();
            label3 = new Label();
            toolStrip1 = new ToolStrip();
            toolStripButtonGet = new ToolStripButtonSvg();
            toolStripButtonSet = new ToolStripButtonSvg();
            tabPage2 = new TabPage();
            textBoxDescription = new TextBox();
            label1 = new Label();
            numericUpDownDefault = new NumericUpDown();
            label6 = new Label();
            numericUpDownSize = new NumericUpDown();
            label4 = new Label();
            tabPage3 = new TabPage();
            dataGridViewValues = new DataGridView();
            ColumnDescription = new DataGridViewTextBoxColumn();
            ColumnFrom = new DataGridViewTextBoxColumn();
            ColumnTo = new DataGridViewTextBoxColumn();
            toolStrip2 = new ToolStrip();
            toolStripButtonAdd = new ToolStripButtonSvg();
            toolStripButtonDelete = new ToolStripButtonSvg();
            panel1.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            ((ISupportInitialize)numericUpDownCurrent).BeginInit();
            ((ISupportInitialize)numericUpDownParam).BeginInit();
            toolStrip1.SuspendLayout();
            tabPage2.SuspendLayout();
            ((ISupportInitialize)numericUpDownDefault).BeginInit();
            ((ISupportInitialize)numericUpDownSize).BeginInit();
            tabPage3.SuspendLayout();
            ((ISupportInitialize)dataGridViewValues).BeginInit();
            toolStrip2.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(buttonOk);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(10, 257);
            panel1.Name = "panel1";
            panel1.Size = new Size(349, 45);
            panel1.TabIndex = 13;
            // 
            // buttonOk
            // 
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOk.Location = new Point(269, 10);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(80, 35);
            buttonOk.TabIndex = 0;
            buttonOk.Text = "Close";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn1.HeaderText = "Description";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewTextBoxColumn2.HeaderText = "From";
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewTextBoxColumn3.HeaderText = "To";
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabPage3);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new Point(10, 10);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(349, 247);
            tabControl1.TabIndex = 25;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(numericUpDownCurrent);
            tabPage1.Controls.Add(label5);
            tabPage1.Controls.Add(textBoxName);
            tabPage1.Controls.Add(label2);
            tabPage1.Controls.Add(numericUpDownParam);
            tabPage1.Controls.Add(label3);
            tabPage1.Controls.Add(toolStrip1);
            tabPage1.Location = new Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new Size(341, 221);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Parameter";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // numericUpDownCurrent
            // 
            numericUpDownCurrent.Dock = DockStyle.Top;
            numericUpDownCurrent.Location = new Point(3, 109);
            numericUpDownCurrent.Maximum = int.MaxValue;
            numericUpDownCurrent.Minimum = -int.MaxValue;
            numericUpDownCurrent.Name = "numericUpDownCurrent";
            numericUpDownCurrent.Size = new Size(335, 20);
            numericUpDownCurrent.TabIndex = 29;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Dock = DockStyle.Top;
            label5.Location = new Point(3, 96);
            label5.Name = "label5";
            label5.Size = new Size(37, 13);
            label5.TabIndex = 26;
            label5.Text = " Value";
            // 
            // textBoxName
            // 
            textBoxName.Dock = DockStyle.Top;
            textBoxName.Location = new Point(3, 76);
            textBoxName.Name = "textBoxName";
            textBoxName.Size = new Size(335, 20);
            textBoxName.TabIndex = 27;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Dock = DockStyle.Top;
            label2.Location = new Point(3, 63);
            label2.Name = "label2";
            label2.Size = new Size(35, 13);
            label2.TabIndex = 24;
            label2.Text = "Name";
            // 
            // numericUpDownParam
            // 
            numericUpDownParam.Dock = DockStyle.Top;
            numericUpDownParam.Location = new Point(3, 43);
            numericUpDownParam.Maximum = 255;
            numericUpDownParam.Name = "numericUpDownParam";
            numericUpDownParam.Size = new Size(335, 20);
            numericUpDownParam.TabIndex = 28;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Dock = DockStyle.Top;
            label3.Location = new Point(3, 30);
            label3.Name = "label3";
            label3.Size = new Size(55, 13);
            label3.TabIndex = 25;
            label3.Text = "Parameter";
            // 
            // toolStrip1
            // 
            toolStrip1.BackColor = Color.White;
            toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip1.ImageScalingSize = new Size(20, 20);
            toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripButtonGet, toolStripButtonSet });
            toolStrip1.Location = new Point(3, 3);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new Size(335, 27);
            toolStrip1.TabIndex = 30;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonGet
            // 
            toolStripButtonGet.ImageSvg = "Download";
            toolStripButtonGet.ImageTransparentColor = Color.Magenta;
            toolStripButtonGet.Name = "toolStripButtonGet";
            toolStripButtonGet.Size = new Size(49, 24);
            toolStripButtonGet.Text = "Get";
            toolStripButtonGet.Click += toolStripButtonGet_Click;
            // 
            // toolStripButtonSet
            // 
            toolStripButtonSet.ImageSvg = "Upload";
            toolStripButtonSet.ImageTransparentColor = Color.Magenta;
            toolStripButtonSet.Name = "toolStripButtonSet";
            toolStripButtonSet.Size = new Size(47, 24);
            toolStripButtonSet.Text = "Set";
            toolStripButtonSet.Click += toolStripButtonSet_Click;
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(textBoxDescription);
            tabPage2.Controls.Add(label1);
            tabPage2.Controls.Add(numericUpDownDefault);
            tabPage2.Controls.Add(label6);
            tabPage2.Controls.Add(numericUpDownSize);
            tabPage2.Controls.Add(label4);
            tabPage2.Location = new Point(4, 22);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new Size(341, 221);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Info";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // textBoxDescription
            // 
            textBoxDescription.Dock = DockStyle.Fill;
            textBoxDescription.Location = new Point(3, 82);
            textBoxDescription.Multiline = true;
            textBoxDescription.Name = "textBoxDescription";
            textBoxDescription.ScrollBars = ScrollBars.Both;
            textBoxDescription.Size = new Size(335, 136);
            textBoxDescription.TabIndex = 32;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Dock = DockStyle.Top;
            label1.Location = new Point(3, 69);
            label1.Name = "label1";
            label1.Size = new Size(60, 13);
            label1.TabIndex = 25;
            label1.Text = "Description";
            // 
            // numericUpDownDefault
            // 
            numericUpDownDefault.Dock = DockStyle.Top;
            numericUpDownDefault.Location = new Point(3, 49);
            numericUpDownDefault.Maximum = int.MaxValue;
            numericUpDownDefault.Minimum = -int.MaxValue;
            numericUpDownDefault.Name = "numericUpDownDefault";
            numericUpDownDefault.Size = new Size(335, 20);
            numericUpDownDefault.TabIndex = 31;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Dock = DockStyle.Top;
            label6.Location = new Point(3, 36);
            label6.Name = "label6";
            label6.Size = new Size(71, 13);
            label6.TabIndex = 27;
            label6.Text = "Default Value";
            // 
            // numericUpDownSize
            // 
            numericUpDownSize.Dock = DockStyle.Top;
            numericUpDownSize.Enabled = false;
            numericUpDownSize.Location = new Point(3, 16);
            numericUpDownSize.Name = "numericUpDownSize";
            numericUpDownSize.Size = new Size(335, 20);
            numericUpDownSize.TabIndex = 30;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Dock = DockStyle.Top;
            label4.Location = new Point(3, 3);
            label4.Name = "label4";
            label4.Size = new Size(27, 13);
            label4.TabIndex = 26;
            label4.Text = "Size";
            // 
            // tabPage3
            // 
            tabPage3.Controls.Add(dataGridViewValues);
            tabPage3.Controls.Add(toolStrip2);
            tabPage3.Location = new Point(4, 22);
            tabPage3.Name = "tabPage3";
            tabPage3.Size = new Size(341, 221);
            tabPage3.TabIndex = 2;
            tabPage3.Text = "Values";
            tabPage3.UseVisualStyleBackColor = true;
            // 
            // dataGridViewValues
            // 
            dataGridViewValues.AllowUserToAddRows = false;
            dataGridViewValues.BackgroundColor = Color.White;
            dataGridViewValues.BorderStyle = BorderStyle.None;
            dataGridViewValues.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewValues.Columns.AddRange(new DataGridViewColumn[] { ColumnDescription, ColumnFrom, ColumnTo });
            dataGridViewValues.Dock = DockStyle.Fill;
            dataGridViewValues.Location = new Point(0, 25);
            dataGridViewValues.Name = "dataGridViewValues";
            dataGridViewValues.RowHeadersVisible = false;
            dataGridViewValues.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViewValues.Size = new Size(341, 196);
            dataGridViewValues.TabIndex = 34;
            // 
            // ColumnDescription
            // 
            ColumnDescription.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnDescription.HeaderText = "Description";
            ColumnDescription.Name = "ColumnDescription";
            // 
            // ColumnFrom
            // 
            ColumnFrom.HeaderText = "From";
            ColumnFrom.Name = "ColumnFrom";
            // 
            // ColumnTo
            // 
            ColumnTo.HeaderText = "To";
            ColumnTo.Name = "ColumnTo";
            // 
            // toolStrip2
            // 
            toolStrip2.BackColor = Color.White;
            toolStrip2.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip2.Items.AddRange(new ToolStripItem[] { toolStripButtonAdd, toolStripButtonDelete });
            toolStrip2.Location = new Point(0, 0);
            toolStrip2.Name = "toolStrip2";
            toolStrip2.Size = new Size(341, 25);
            toolStrip2.TabIndex = 35;
            toolStrip2.Text = "toolStrip2";
            // 
            // toolStripButtonAdd
            // 
            toolStripButtonAdd.ImageSvg = "Add";
            toolStripButtonAdd.ImageTransparentColor = Color.Magenta;
            toolStripButtonAdd.Name = "toolStripButtonAdd";
            toolStripButtonAdd.Size = new Size(49, 22);
            toolStripButtonAdd.Text = "Add";
            toolStripButtonAdd.Click += toolStripButtonAdd_Click;
            // 
            // toolStripButtonDelete
            // 
            toolStripButtonDelete.ImageSvg = "Delete";
            toolStripButtonDelete.ImageTransparentColor = Color.Magenta;
            toolStripButtonDelete.Name = "toolStripButtonDelete";
            toolStripButtonDelete.Size = new Size(60, 22);
            toolStripButtonDelete.Text = "Delete";
            toolStripButtonDelete.Click += toolStripButtonDelete_Click;
            // 
            // ParametersFormEdit
            // 
            AcceptButton = buttonOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(369, 312);
            Controls.Add(tabControl1);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "ParametersFormEdit";
            Padding = new Padding(10);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Parameter";
            FormClosing += AddParameterForm_FormClosing;
            panel1.ResumeLayout(false);
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            ((ISupportInitialize)numericUpDownCurrent).EndInit();
            ((ISupportInitialize)numericUpDownParam).EndInit();
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            ((ISupportInitialize)numericUpDownDefault).EndInit();
            ((ISupportInitialize)numericUpDownSize).EndInit();
            tabPage3.ResumeLayout(false);
            tabPage3.PerformLayout();
            ((ISupportInitialize)dataGridViewValues).EndInit();
            toolStrip2.ResumeLayout(false);
            toolStrip2.PerformLayout();
            ResumeLayout(false);
        }
    }
}
