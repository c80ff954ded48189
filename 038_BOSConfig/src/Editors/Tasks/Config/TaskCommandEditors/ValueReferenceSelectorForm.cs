/*
 * A modal dialog for picking a value reference through a PropertySelector. The constructor loads
 * the selector, restores the saved window bounds and wires the selector's events. OK is enabled
 * only for a valid selection. The caller reads Reference, which comes straight from the selector,
 * after the dialog closes.
 */
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig.Editors.Common.Config.Helpers;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors;

public class ValueReferenceSelectorForm : Form {
    private readonly NodeHost mHost;
    private System.ComponentModel.IContainer components;
    private Button buttonOk;
    private Button buttonCancel;
    private PropertySelector propertySelector;
    private Panel panel1;
    private Button buttonClear;

    public ValueReferenceSelectorForm(IConfig config, NodeHost parentTask, ValueReference reference, ShowFilter showTaskInputProperties, List<string> compatibleTypes) {
        InitializeComponent();
        mHost = parentTask;
        AppDataStorage.ApplyFormBounds(this);

        propertySelector.ShowData(config, parentTask, reference, showTaskInputProperties, compatibleTypes);

        propertySelector.ValueSelected += OnValueSelected;
        propertySelector.OnDeviceTreeviewDoubleClicked += OnPropertySelectorDeviceTreeviewDoubleClicked;
        // With no referenced host there is nothing to confirm yet, so OK starts disabled.
        if(reference.ReferencedHost is null) {
            buttonOk.Enabled = false;
        }
    }

    /// <summary>
    /// A double-click confirms only while OK is enabled.
    /// </summary>
    private void OnPropertySelectorDeviceTreeviewDoubleClicked(object sender, MouseEventArgs e) {
        if(buttonOk.Enabled) {
            DialogResult = DialogResult.OK;
        }
    }

    private void OnValueSelected(ValueReference newProperyPath) {
        // Rejects null and any selection whose ObjectName equals the parent task's path. With no
        // host, the ?. yields null, so any non-null selection passes.
        buttonOk.Enabled = newProperyPath is not null && mHost?.Path != newProperyPath.ObjectName;
    }
    
    #region -- Event handlers

    /// <summary>
    /// Empties the selector's reference in place and reports OK, so the caller gets an empty
    /// reference instead of a cancel. This overrides the button's Cancel result.
    /// </summary>
    private void buttonClear_Click(object sender, EventArgs e) {
        Reference.Clear();
        DialogResult = DialogResult.OK;
        Close();
    }
    
    private void buttonOk_Click(object sender, EventArgs e) {
        DialogResult = DialogResult.OK;

    }

    /// <summary>
    /// Runs on every way out, including Cancel and Clear.
    /// </summary>
    private void PropertySelectorForm_FormClosing(object sender, FormClosingEventArgs e) {
        AppDataStorage.SaveFormBounds(this);
    }
    #endregion

    public ValueReference Reference {
        get {
            return propertySelector.ValueReference;
        }
    }

    protected override void Dispose(bool disposing) {
        if(disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        buttonOk = new Button();
        buttonCancel = new Button();
        panel1 = new Panel();
        buttonClear = new Button();
        propertySelector = new PropertySelector();
        panel1.SuspendLayout();
        SuspendLayout();
        // 
        // buttonOk
        // 
        buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonOk.DialogResult = DialogResult.OK;
        buttonOk.Location = new Point(330, 12);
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
        buttonCancel.Location = new Point(230, 12);
        buttonCancel.Margin = new Padding(4, 3, 4, 3);
        buttonCancel.Name = "buttonCancel";
        buttonCancel.Size = new Size(93, 40);
        buttonCancel.TabIndex = 0;
        buttonCancel.Text = "Cancel";
        buttonCancel.UseVisualStyleBackColor = true;
        // 
        // panel1
        // 
        panel1.Controls.Add(buttonClear);
        panel1.Controls.Add(buttonCancel);
        panel1.Controls.Add(buttonOk);
        panel1.Dock = DockStyle.Bottom;
        panel1.Location = new Point(12, 474);
        panel1.Margin = new Padding(4, 3, 4, 3);
        panel1.Name = "panel1";
        panel1.Size = new Size(424, 52);
        panel1.TabIndex = 1;
        // 
        // buttonClear
        // 
        buttonClear.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonClear.DialogResult = DialogResult.Cancel;
        buttonClear.Location = new Point(0, 12);
        buttonClear.Margin = new Padding(4, 3, 4, 3);
        buttonClear.Name = "buttonClear";
        buttonClear.Size = new Size(93, 40);
        buttonClear.TabIndex = 2;
        buttonClear.Text = "Clear";
        buttonClear.UseVisualStyleBackColor = true;
        buttonClear.Click += buttonClear_Click;
        // 
        // propertySelector
        // 
        propertySelector.AutoScroll = true;
        propertySelector.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        propertySelector.Dock = DockStyle.Fill;
        propertySelector.Location = new Point(12, 12);
        propertySelector.Margin = new Padding(5, 3, 5, 3);
        propertySelector.Name = "propertySelector";
        propertySelector.Padding = new Padding(0, 0, 0, 6);
        propertySelector.Size = new Size(424, 462);
        propertySelector.TabIndex = 0;
        // 
        // ValueReferenceSelectorForm
        // 
        AcceptButton = buttonOk;
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = buttonCancel;
        ClientSize = new Size(448, 538);
        Controls.Add(propertySelector);
        Controls.Add(panel1);
        FormBorderStyle = FormBorderStyle.SizableToolWindow;
        Margin = new Padding(4, 3, 4, 3);
        Name = "ValueReferenceSelectorForm";
        Padding = new Padding(12, 12, 12, 12);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Property Selector";
        FormClosing += PropertySelectorForm_FormClosing;
        panel1.ResumeLayout(false);
        ResumeLayout(false);
    }

}
