/*
 * Dialog that edits an If task command, which compares a chosen field property with either a
 * constant or another property's value under a selected condition. Edit loads the command into the
 * property tree, the constant editor, the condition list and the value-property selector. Picking
 * a property in the tree can reset the value to match that property's type. OK copies the controls
 * back into the command and closes only when both a property and a value are set. Edit must run
 * before OK is pressed, because buttonOk_Click writes through mCommand.
 */
#region using

using System;
using System.Windows.Forms;
using BOSCommon.Config.Controls;
using BOSCommon.Config.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.TaskCommands;
using BOSCommon.Helpers;
using BOSCommon.References;
using BOSCommon.Core.References;
using RenriLia.Tasks.Config.Common;

#endregion

namespace RenriLia.Tasks.Config.TaskCommandEditors;

public class IfForm : Form, ICommandEditor
{
    private IConfig mConfig;

    private If mCommand;
	private System.ComponentModel.IContainer components;
	private PropertySelector propertySelector;
	private GenericValueEditor gvEditor;
	private System.Windows.Forms.ComboBox comboCondition;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.Button buttonOk;
	private System.Windows.Forms.Label labelValue;
	private System.Windows.Forms.Panel panel1;
	private System.Windows.Forms.Label labelCondition;
	private ValueReferenceSelector propertySelectorValueProperty;
	private Panel panel2;
	private RadioButton radioButtonConstant;
	private RadioButton radioButtonProperty;

	public IfForm()
	{
		InitializeComponent();
		// Restores the saved size and position; IfForm_FormClosing stores them again.
		AppDataStorage.ApplyFormBounds(this);
		propertySelector.OnDeviceTreeviewDoubleClicked += OnPropertySelectorTreeviewDoubleClicked;
	}

	public void Edit(TaskCommandBase editedCommand, IConfig config, NodeHost parentTask)
	{
		mConfig = config;
		mCommand = (If) editedCommand;

		propertySelector.ShowData(mConfig, parentTask, mCommand.Reference, ShowFilter.FieldPropertiesOnly, null);
		// The allowed types hold the current value's type, which is null when the command has no
		// value yet.
		propertySelectorValueProperty.ShowData(config, mCommand.ValueReference, null, new Type[] { mCommand.Value?.GetType() });

		radioButtonConstant.Checked = true;

		comboCondition.DataSource = Enum.GetValues(typeof(If.ConditionTypes));
		comboCondition.FormattingEnabled = true;
		// Each condition shows as its enum name followed by its description in brackets.
		comboCondition.Format += delegate(object sender, ListControlConvertEventArgs e)
		{
			var value = (If.ConditionTypes) e.ListItem;
			e.Value = value.ToString() + @" (" + EnumHelper.GetEnumDescription(value) + @")";
		};
		comboCondition.SelectedItem = mCommand.Condition;

		gvEditor.ShowValue(mCommand.Value);

		radioButtonProperty.Checked = mCommand.ValueFromReference;

		propertySelector.ValueSelected += OnValueSelected;
	}

	private void OnValueSelected(ValueReference reference)
	{
		// Clearing the selection (null) disables the constant editor and leaves the command's
		// Reference unchanged.
		gvEditor.Enabled = reference != null;

		if (reference != null)
		{
			mCommand.Reference = reference;
			// When the stored value's type differs from the new property's type, the value is
			// replaced by the property's current value. For example, an int value with a string
			// property becomes that string. The value reference is also reset, and its selector is
			// limited to comparable types.
			if (mCommand.Value?.GetType() != reference.PropertyType)
			{
				mCommand.Value = reference.Value;
				gvEditor.ShowValue(mCommand.Value);

				mCommand.ValueReference = new ValueReference();
				propertySelectorValueProperty.ShowData(mConfig, mCommand.ValueReference, mCommand.Host, ConversionHelpers.ComparableValueTypes);
			}
		}
	}

	private void buttonCancel_Click(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
	}

	private void buttonOk_Click(object sender, EventArgs e)
	{
		// Controls are copied into the command before validation, so a rejected OK still leaves
		// these changes on the command.
		mCommand.Value = gvEditor.Value;
		mCommand.Condition = (If.ConditionTypes) comboCondition.SelectedValue;
		mCommand.ValueFromReference = radioButtonProperty.Checked;

		if (mCommand.Reference == null)
		{
			MessageBox.Show(this, @"Field Property was not set.", @"", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return;
		}

		if (mCommand.Value == null)
		{
			MessageBox.Show(this, @"Field Value was not set.", @"", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return;
		}

		DialogResult = DialogResult.OK;

		Close();
	}

	private void OnPropertySelectorTreeviewDoubleClicked(object sender, MouseEventArgs e)
	{
		// Double-clicking a tree entry acts like pressing OK.
		buttonOk_Click(this, e);
	}

    private void radioButtonProperty_CheckedChanged(object sender, EventArgs e)
    {
	    propertySelectorValueProperty.Enabled = radioButtonProperty.Checked;
    }

    private void radioButtonConstant_CheckedChanged(object sender, EventArgs e)
    {
	    gvEditor.Enabled = radioButtonConstant.Checked;
    }

    private void propertySelectorValueProperty_CMObjectReferenceChanged(ValueReference reference)
    {
	    mCommand.ValueReference = reference;
    }

    private void IfForm_FormClosing(object sender, FormClosingEventArgs e)
    {
	    AppDataStorage.SaveFormBounds(this);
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
    /// Controls docked Top inside panel1 stack in reverse order of adding, so labelCondition
    /// appears first.
    /// </summary>
    private void InitializeComponent()
    {
	    System.ComponentModel.StringConverter stringConverter1 = new System.ComponentModel.StringConverter();
	    comboCondition = new System.Windows.Forms.ComboBox();
	    buttonCancel = new System.Windows.Forms.Button();
	    buttonOk = new System.Windows.Forms.Button();
	    labelValue = new System.Windows.Forms.Label();
	    panel1 = new System.Windows.Forms.Panel();
	    propertySelectorValueProperty = new ValueReferenceSelector();
	    radioButtonProperty = new System.Windows.Forms.RadioButton();
	    gvEditor = new GenericValueEditor();
	    radioButtonConstant = new System.Windows.Forms.RadioButton();
	    labelCondition = new System.Windows.Forms.Label();
	    panel2 = new System.Windows.Forms.Panel();
	    propertySelector = new PropertySelector();
	    panel1.SuspendLayout();
	    panel2.SuspendLayout();
	    this.SuspendLayout();
	    // 
	    // comboCondition
	    // 
	    comboCondition.Dock = System.Windows.Forms.DockStyle.Top;
	    comboCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
	    comboCondition.FormattingEnabled = true;
	    comboCondition.Location = new System.Drawing.Point(0, 13);
	    comboCondition.Name = "comboCondition";
	    comboCondition.Size = new System.Drawing.Size(364, 21);
	    comboCondition.TabIndex = 0;
	    // 
	    // buttonCancel
	    // 
	    buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
	    buttonCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
	    buttonCancel.Location = new System.Drawing.Point(198, 10);
	    buttonCancel.Name = "buttonCancel";
	    buttonCancel.Size = new System.Drawing.Size(80, 35);
	    buttonCancel.TabIndex = 0;
	    buttonCancel.Text = "Cancel";
	    buttonCancel.UseVisualStyleBackColor = true;
	    buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
	    // 
	    // buttonOk
	    // 
	    buttonOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
	    buttonOk.Location = new System.Drawing.Point(284, 10);
	    buttonOk.Name = "buttonOk";
	    buttonOk.Size = new System.Drawing.Size(80, 35);
	    buttonOk.TabIndex = 1;
	    buttonOk.Text = "OK";
	    buttonOk.UseVisualStyleBackColor = true;
	    buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
	    // 
	    // labelValue
	    // 
	    labelValue.AutoSize = true;
	    labelValue.Dock = System.Windows.Forms.DockStyle.Top;
	    labelValue.Location = new System.Drawing.Point(0, 51);
	    labelValue.Name = "labelValue";
	    labelValue.Size = new System.Drawing.Size(37, 13);
	    labelValue.TabIndex = 67;
	    labelValue.Text = "Value:";
	    // 
	    // panel1
	    // 
	    panel1.Controls.Add(this.propertySelectorValueProperty);
	    panel1.Controls.Add(this.radioButtonProperty);
	    panel1.Controls.Add(this.gvEditor);
	    panel1.Controls.Add(this.labelValue);
	    panel1.Controls.Add(this.radioButtonConstant);
	    panel1.Controls.Add(this.comboCondition);
	    panel1.Controls.Add(this.labelCondition);
	    panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
	    panel1.Location = new System.Drawing.Point(10, 271);
	    panel1.Name = "panel1";
	    panel1.Size = new System.Drawing.Size(364, 140);
	    panel1.TabIndex = 1;
	    // 
	    // propertySelectorValueProperty
	    // 
	    propertySelectorValueProperty.AllowDrop = true;
	    propertySelectorValueProperty.CanClear = true;
	    propertySelectorValueProperty.DataTypes = null;
	    propertySelectorValueProperty.Dock = System.Windows.Forms.DockStyle.Top;
	    propertySelectorValueProperty.Filter = ShowFilter.FieldPropertiesOnly;
	    propertySelectorValueProperty.Location = new System.Drawing.Point(0, 101);
	    propertySelectorValueProperty.Name = "propertySelectorValueProperty";
	    propertySelectorValueProperty.ReferenceName = "";
	    propertySelectorValueProperty.SelectedProperty = null;
	    propertySelectorValueProperty.Size = new System.Drawing.Size(364, 25);
	    propertySelectorValueProperty.TabIndex = 73;
	    propertySelectorValueProperty.ReferenceChanged += new ValueReferenceSelector.CMObjectReferenceChangedDelegate(this.propertySelectorValueProperty_CMObjectReferenceChanged);
	    // 
	    // radioButtonProperty
	    // 
	    radioButtonProperty.AutoSize = true;
	    radioButtonProperty.Dock = System.Windows.Forms.DockStyle.Top;
	    radioButtonProperty.Location = new System.Drawing.Point(0, 84);
	    radioButtonProperty.Name = "radioButtonProperty";
	    radioButtonProperty.Size = new System.Drawing.Size(364, 17);
	    radioButtonProperty.TabIndex = 72;
	    radioButtonProperty.TabStop = true;
	    radioButtonProperty.Text = "Value";
	    radioButtonProperty.UseVisualStyleBackColor = true;
	    radioButtonProperty.CheckedChanged += new System.EventHandler(this.radioButtonProperty_CheckedChanged);
	    // 
	    // gvEditor
	    // 
	    gvEditor.Converter = stringConverter1;
	    gvEditor.Dock = System.Windows.Forms.DockStyle.Top;
	    gvEditor.LocalizeBooleans = false;
	    gvEditor.Location = new System.Drawing.Point(0, 64);
	    gvEditor.Name = "gvEditor";
	    gvEditor.Size = new System.Drawing.Size(364, 20);
	    gvEditor.TabIndex = 1;
	    // 
	    // radioButtonConstant
	    // 
	    radioButtonConstant.AutoSize = true;
	    radioButtonConstant.Dock = System.Windows.Forms.DockStyle.Top;
	    radioButtonConstant.Location = new System.Drawing.Point(0, 34);
	    radioButtonConstant.Name = "radioButtonConstant";
	    radioButtonConstant.Size = new System.Drawing.Size(364, 17);
	    radioButtonConstant.TabIndex = 71;
	    radioButtonConstant.TabStop = true;
	    radioButtonConstant.Text = "Constant";
	    radioButtonConstant.UseVisualStyleBackColor = true;
	    radioButtonConstant.CheckedChanged += new System.EventHandler(this.radioButtonConstant_CheckedChanged);
	    // 
	    // labelCondition
	    // 
	    labelCondition.AutoSize = true;
	    labelCondition.Dock = System.Windows.Forms.DockStyle.Top;
	    labelCondition.Location = new System.Drawing.Point(0, 0);
	    labelCondition.Name = "labelCondition";
	    labelCondition.Size = new System.Drawing.Size(54, 13);
	    labelCondition.TabIndex = 70;
	    labelCondition.Text = "Condition:";
	    // 
	    // panel2
	    // 
	    panel2.Controls.Add(this.buttonOk);
	    panel2.Controls.Add(this.buttonCancel);
	    panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
	    panel2.Location = new System.Drawing.Point(10, 411);
	    panel2.Name = "panel2";
	    panel2.Size = new System.Drawing.Size(364, 45);
	    panel2.TabIndex = 2;
	    // 
	    // propertySelector
	    // 
	    propertySelector.AutoSize = true;
	    propertySelector.Dock = System.Windows.Forms.DockStyle.Fill;
	    propertySelector.Location = new System.Drawing.Point(10, 10);
	    propertySelector.Name = "propertySelector";
	    propertySelector.Size = new System.Drawing.Size(364, 261);
	    propertySelector.TabIndex = 0;
	    // 
	    // IfForm
	    // 
	    AcceptButton = this.buttonOk;
	    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	    this.AutoScroll = true;
	    CancelButton = this.buttonCancel;
	    ClientSize = new System.Drawing.Size(384, 466);
	    this.Controls.Add(propertySelector);
	    this.Controls.Add(panel1);
	    this.Controls.Add(panel2);
	    FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
	    this.Name = "IfForm";
	    this.Padding = new System.Windows.Forms.Padding(10);
	    ShowIcon = false;
	    ShowInTaskbar = false;
	    StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
	    this.Text = "If";
	    this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IfForm_FormClosing);
	    panel1.ResumeLayout(false);
	    panel1.PerformLayout();
	    panel2.ResumeLayout(false);
	    this.ResumeLayout(false);
	    this.PerformLayout();
    }
    }
