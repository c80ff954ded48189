/*
 * A modal dialog that edits one MathOperation object in place. Edit fills the controls from the
 * operation and keeps a reference to it. The OK handler writes the control values back into that
 * same object and closes with OK. The Cancel handler writes nothing, so the object keeps its
 * loaded values.
 */
using BOSCommon;
using BOSConfig.Editors.Common.Config.Controls;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Object;
using BOSCommon.References;
using BOSConfig.Editors.Tasks.Config.Common;
using RenriLia.Tasks.MathCommands;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BOSConfig.Editors.Tasks.Config.MathCommandEditors
{
    public class MathOperationForm : Form
    {
        private IConfig mConfig;

        private IContainer components;
        private Button buttonOk;
        private Button buttonCancel;
        private GenericValueEditor gvEditorConstant;
        private Panel panel1;
        private ValueReferenceSelector propertySelectorInputProperty;
        private Label label1;
        private Label label2;
        private Label label3;
        private ComboBox comboBoxOperationType;
        private MathOperationsListEditor mathOperationsListEditor1;
        private Label label4;
        private Label label5;
        private ComboBox comboBoxFunction;

        /// <summary>
        /// This is the caller's own instance, not a copy, so changes made on OK show up through the
        /// caller's reference.
        /// </summary>
        public MathOperation Operation { get; set; }

        public MathOperationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the dialog is shown, because the OK handler writes back into Operation.
        /// </summary>
        public void Edit(MathOperation editedCommand, IConfig config, NodeHost parentTask)
        {
            mConfig = config;
            Operation = editedCommand;

            // The operation's own sub-operation collection is passed in, and the OK handler writes
            // nothing back for it.
            mathOperationsListEditor1.LoadSubControls(config, parentTask, Operation.SubOperations);

            // The first step has no previous result to combine with, so the operation type is
            // hidden.
            if (Operation.FirstCommand)
            {
                label3.Visible = false;
                comboBoxOperationType.Visible = false;
            }

            // DataSource is set before SelectedItem because binding a new source resets the
            // selection.
            comboBoxOperationType.DataSource = Enum.GetValues(typeof(MathOpertionTypes));
            // The enum values in the data source are boxed, and the match is by value: if the
            // stored type equals an item in the list, that item is selected.
            comboBoxOperationType.SelectedItem = editedCommand.OperationType;

            comboBoxFunction.DataSource = Enum.GetValues(typeof(MathOperationFunction));
            comboBoxFunction.SelectedItem = editedCommand.Function;

            // Only these numeric types can be picked as the input value.
            propertySelectorInputProperty.ShowData(mConfig, Operation.InputProperty, parentTask, new[] { typeof(double), typeof(int), typeof(uint), typeof(long), typeof(ulong) });

            // The editor's type comes from the runtime type of the stored constant.
            gvEditorConstant.EditedType = Operation.ConstantFactor.GetType();
            // EditedType is set before Value so the editor knows the constant's type when the
            // value arrives.
            gvEditorConstant.Value = Operation.ConstantFactor;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Stores a clone, not the selector's own object.
            Operation.InputProperty = (ValueReference)propertySelectorInputProperty.SelectedProperty.Clone();
            // This unboxing cast needs the editor to hold a boxed double.
            Operation.ConstantFactor = (double)gvEditorConstant.Value;
            // With no ValueMember set, SelectedValue is the selected boxed enum itself, so this
            // cast unboxes it. When the combo box is hidden for a first step, the value loaded in
            // Edit is still written back.
            Operation.OperationType = (MathOpertionTypes)comboBoxOperationType.SelectedValue;
            Operation.Function = (MathOperationFunction)comboBoxFunction.SelectedValue;

            // Set before Close so ShowDialog returns OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void comboBoxOperationType_SelectedIndexChanged(object sender, EventArgs e)
        {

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
        /// Docking is applied in reverse order of Controls.Add. label3 is added last, so it sits at
        /// the top. The list editor is added first with Fill, so it takes the space left above the
        /// button panel.
        /// </summary>
        private void InitializeComponent()
        {
            StringConverter stringConverter1 = new StringConverter();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.comboBoxOperationType = new ComboBox();
            this.label4 = new Label();
            this.label5 = new Label();
            this.comboBoxFunction = new ComboBox();
            this.mathOperationsListEditor1 = new MathOperationsListEditor();
            this.propertySelectorInputProperty = new ValueReferenceSelector();
            this.gvEditorConstant = new GenericValueEditor();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonOk.Location = new Point(354, 10);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(80, 35);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.OK;
            this.buttonCancel.Location = new Point(268, 10);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 35);
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonCancel);
            this.panel1.Controls.Add(this.buttonOk);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(10, 390);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(434, 45);
            this.panel1.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = DockStyle.Top;
            this.label1.Location = new Point(10, 44);
            this.label1.Name = "label1";
            this.label1.Size = new Size(49, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Constant";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = DockStyle.Top;
            this.label2.Location = new Point(10, 111);
            this.label2.Name = "label2";
            this.label2.Size = new Size(61, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Input Value";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = DockStyle.Top;
            this.label3.Location = new Point(10, 10);
            this.label3.Name = "label3";
            this.label3.Size = new Size(80, 13);
            this.label3.TabIndex = 16;
            this.label3.Text = "Operation Type";
            // 
            // comboBoxOperationType
            // 
            this.comboBoxOperationType.Dock = DockStyle.Top;
            this.comboBoxOperationType.FormattingEnabled = true;
            this.comboBoxOperationType.Location = new Point(10, 23);
            this.comboBoxOperationType.Name = "comboBoxOperationType";
            this.comboBoxOperationType.Size = new Size(434, 21);
            this.comboBoxOperationType.TabIndex = 17;
            this.comboBoxOperationType.SelectedIndexChanged += new EventHandler(this.comboBoxOperationType_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Dock = DockStyle.Top;
            this.label4.Location = new Point(10, 149);
            this.label4.Name = "label4";
            this.label4.Size = new Size(80, 13);
            this.label4.TabIndex = 19;
            this.label4.Text = "Sub Operations";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Dock = DockStyle.Top;
            this.label5.Location = new Point(10, 77);
            this.label5.Name = "label5";
            this.label5.Size = new Size(48, 13);
            this.label5.TabIndex = 20;
            this.label5.Text = "Function";
            // 
            // comboBoxFunction
            // 
            this.comboBoxFunction.Dock = DockStyle.Top;
            this.comboBoxFunction.FormattingEnabled = true;
            this.comboBoxFunction.Location = new Point(10, 90);
            this.comboBoxFunction.Name = "comboBoxFunction";
            this.comboBoxFunction.Size = new Size(434, 21);
            this.comboBoxFunction.TabIndex = 21;
            // 
            // mathOperationsListEditor1
            // 
            this.mathOperationsListEditor1.BackColor = Color.White;
            this.mathOperationsListEditor1.ClipboardIdentifier = "MathOperationsListEditor";
            this.mathOperationsListEditor1.Dock = DockStyle.Fill;
            this.mathOperationsListEditor1.Location = new Point(10, 162);
            this.mathOperationsListEditor1.Name = "mathOperationsListEditor1";
            this.mathOperationsListEditor1.Padding = new Padding(0, 5, 0, 0);
            this.mathOperationsListEditor1.Size = new Size(434, 228);
            this.mathOperationsListEditor1.TabIndex = 18;
            // 
            // propertySelectorInputProperty
            // 
            this.propertySelectorInputProperty.AllowDrop = true;
            this.propertySelectorInputProperty.CanClear = true;
            this.propertySelectorInputProperty.DataTypes = null;
            this.propertySelectorInputProperty.Dock = DockStyle.Top;
            this.propertySelectorInputProperty.Filter = ShowFilter.Properties;
            this.propertySelectorInputProperty.Location = new Point(10, 124);
            this.propertySelectorInputProperty.Name = "propertySelectorInputProperty";
            this.propertySelectorInputProperty.ReferenceName = "";
            this.propertySelectorInputProperty.SelectedProperty = null;
            this.propertySelectorInputProperty.Size = new Size(434, 25);
            this.propertySelectorInputProperty.TabIndex = 13;
            // 
            // gvEditorConstant
            // 
            this.gvEditorConstant.Converter = stringConverter1;
            this.gvEditorConstant.Dock = DockStyle.Top;
            this.gvEditorConstant.LocalizeBooleans = false;
            this.gvEditorConstant.Location = new Point(10, 57);
            this.gvEditorConstant.Name = "gvEditorConstant";
            this.gvEditorConstant.Size = new Size(434, 20);
            this.gvEditorConstant.TabIndex = 0;
            // 
            // MathOperationForm
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(454, 445);
            this.Controls.Add(this.mathOperationsListEditor1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.propertySelectorInputProperty);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.comboBoxFunction);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.gvEditorConstant);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxOperationType);
            this.Controls.Add(this.label3);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "MathOperationForm";
            this.Padding = new Padding(10);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Math Operation";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
