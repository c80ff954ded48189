/*
 * A modal WinForms dialog that edits an If task command, either as one comparison (a property
 * reference, a condition, and a constant or a second property) or as a list of nested
 * sub-conditions. Edit must be called before the form is shown: it clones the given command, works
 * only on that clone and its sub-condition list, and fills the controls. The list is changed
 * through add, edit, delete, copy, cut, paste and move handlers, each of which edits the list and
 * then calls RefreshList to rebind the ListBox, reset the FirstCommand flags and update button
 * states. Adding or editing a sub-condition opens a nested IfForm. The original command is updated
 * only when OK passes validation.
 */
using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Object;
using BOSCommon.References;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Tasks.Config.Common;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.TaskCommands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors;

public class IfForm : Form, ICommandEditor
{
    private IConfig mConfig;
    private NodeHost mHost;
    private If mCommand;//creates a copy
    /// <summary>
    /// The command passed to Edit; it is written only in buttonOk_Click, after validation, so
    /// cancelling leaves it unchanged.
    /// </summary>
    private If mOriginalCommand;
    /// <summary>
    /// Clipboard data format name used to store and detect copied sub-conditions; the constructor
    /// sets it.
    /// </summary>
    private string mClipboardIdentifier;
    /// <summary>
    /// The same list object as mCommand.SubConditions, so list edits act directly on the clone.
    /// </summary>
    private List<If> mSubConditions;

    private IContainer components;
    private PropertySelector propertySelector;
    private Button buttonCancel;
    private Button buttonOk;
    private Panel panel1;
    private Panel panel2;
    private ContextMenuStrip contextMenuStripRightClick;
    private ComboBox comboBoxSubConditionOperation;
    private Label labelOperation;
    private ListBox listBox;
    private ToolStrip toolStripTop;
    private UICommon.Editors.ToolStripButtonSvg toolStripButtonAdd;
    private UICommon.Editors.ToolStripButtonSvg toolStripButtonEdit;
    private UICommon.Editors.ToolStripButtonSvg toolStripButtonDelete;
    private ToolStripSeparator toolStripSeparator4;
    private UICommon.Editors.ToolStripButtonSvg toolStripButtonCopy;
    private UICommon.Editors.ToolStripButtonSvg toolStripButtonPaste;
    private UICommon.Editors.ToolStripButtonSvg toolStripButtonCut;
    private ToolStripSeparator toolStripSeparator5;
    private UICommon.Editors.ToolStripButtonSvg toolStripButtonUp;
    private UICommon.Editors.ToolStripButtonSvg toolStripButtonDown;
    private RadioButton radioButtonSubConditions;
    private ValueReferenceSelector propertySelectorValueProperty;
    private RadioButton radioButtonProperty;
    private GenericValueEditor gvEditor;
    private Label labelValue;
    private RadioButton radioButtonConstant;
    private ComboBox comboCondition;
    private Label labelCondition;

    public IfForm()
    {
        InitializeComponent();
        // Restores the bounds saved by IfForm_FormClosing.
        BOSConfig.Editors.Common.Config.Helpers.AppDataStorage.ApplyFormBounds(this);
        propertySelector.OnDeviceTreeviewDoubleClicked += OnPropertySelectorTreeviewDoubleClicked;
        ClipboardIdentifier = "SubConditionEditor";
    }

    public string ClipboardIdentifier
    {
        get => mClipboardIdentifier;
        set => mClipboardIdentifier = value;
    }

    /// <summary>
    /// Fills the dialog for one command and must run before ShowDialog. Initialisation order
    /// matters: references are bound to the host before the selectors show them, and
    /// radioButtonConstant is checked first so that the later sub-condition or property choice can
    /// override it.
    /// </summary>
    public void Edit(TaskCommandBase editedCommand, IConfig config, NodeHost parentTask)
    {
        mConfig = config;
        mOriginalCommand = (If)editedCommand;
        mCommand = (If)mOriginalCommand.Clone();
        mHost = parentTask;
        // Init is called only on references that exist; a new sub-condition has none yet.
        mCommand.Reference?.Init(mHost);
        mCommand.ValueReference?.Init(mHost);
        mSubConditions = mCommand.SubConditions;
        // Guarantees a non-null list so that the list handlers and RefreshList never need null
        // checks.
        if (mSubConditions == null)
        {
            mSubConditions = [];
            mCommand.SubConditions = mSubConditions;
        }

        propertySelector.ShowData(mConfig, mHost, mCommand.Reference, ShowFilter.Actions, null);
        propertySelectorValueProperty.ShowData(config, mCommand.ValueReference, mHost, ConversionHelpers.ComparableValueTypes);

        // The Operation combo appears only for a sub-condition that is not the first in its
        // parent's list, because the first entry has no preceding condition to combine with.
        if (mCommand.IsSubCondition && !mCommand.FirstCommand)
        {
            labelOperation.Visible = true;
            comboBoxSubConditionOperation.Visible = true;
        }
        else
        {
            labelOperation.Visible = false;
            comboBoxSubConditionOperation.Visible = false;
        }

        radioButtonConstant.Checked = true;
        comboBoxSubConditionOperation.DataSource = Enum.GetValues(typeof(If.SubConditionOperationTypes));
        comboBoxSubConditionOperation.FormattingEnabled = true;
        comboBoxSubConditionOperation.SelectedItem = mCommand.SubConditionOperation;

        comboCondition.DataSource = Enum.GetValues(typeof(If.ConditionTypes));
        comboCondition.FormattingEnabled = true;
        // Displays each condition as its enum name followed by its description in parentheses.
        comboCondition.Format += delegate (object sender, ListControlConvertEventArgs e)
        {
            If.ConditionTypes type = (If.ConditionTypes)e.ListItem;

            e.Value = type + " (" + EnumHelper.GetEnumDescription(type) + ")";
        };

        // A command that already has sub-conditions opens in sub-condition mode; the
        // single-comparison fields are filled only otherwise.
        if (mSubConditions.Count > 0)
        {
            radioButtonSubConditions.Checked = true;
        }
        else
        {
            comboCondition.SelectedItem = mCommand.Condition;
            if (mCommand.Reference != null)
            {
                // Converts the stored value to the reference's property type so that gvEditor
                // shows it as that type.
                mCommand.Value = mCommand.Reference.ConvertValue(mCommand.Value);
            }

            gvEditor.ShowValue(mCommand.Value, mCommand.Reference?.PropertyType);
            radioButtonProperty.Checked = mCommand.ValueFromReference;
        }

        propertySelectorValueProperty.Enabled = radioButtonProperty.Checked;

        RefreshList();

        // Attached only after the controls are filled, so property picks from now on go to
        // OnValueSelected.
        propertySelector.ValueSelected += OnValueSelected;
    }

    /// <summary>
    /// Rebinds the ListBox to mSubConditions after any change to the list. It also keeps the
    /// invariant that only index 0 has FirstCommand set. For example, after moving the item at
    /// index 2 to index 0, that item becomes the first and the old first item is cleared.
    /// </summary>
    public void RefreshList()
    {
        foreach (If i in mSubConditions)
        {
            i.FirstCommand = false;
        }

        if (mSubConditions.Count > 0)
        {
            mSubConditions[0].FirstCommand = true;
        }
        listBox.DataSource = null;//workaround to make the binding work (when adding an element to the list it does not appear otherwise)
        listBox.BindingContext = new BindingContext();
        listBox.DataSource = mSubConditions;
        // Rebinding leaves no selection; callers that need one set it again after this call.
        listBox.ClearSelected();

        listBox.ContextMenuStrip = contextMenuStripRightClick;

        EnableButtonsAndContextMenuStripItems();
    }

    /// <summary>
    /// Recomputes toolbar enabled states. Every button is disabled unless sub-condition mode is on.
    /// Edit ends up enabled only with exactly one selected item, because the second assignment
    /// replaces the first. Up and Down also need one selected item that is not already at the top
    /// or bottom.
    /// </summary>
    private void EnableButtonsAndContextMenuStripItems()
    {
        bool sub = radioButtonSubConditions.Checked;
        toolStripButtonAdd.Enabled = sub;
        toolStripButtonEdit.Enabled = toolStripButtonDelete.Enabled = toolStripButtonCut.Enabled = toolStripButtonCopy.Enabled = sub && listBox.SelectedItems.Count != 0;
        toolStripButtonEdit.Enabled = sub && listBox.SelectedItems.Count == 1;

        IDataObject c = Clipboard.GetDataObject();
        // Paste is enabled only when the clipboard holds data in this form's own format.
        toolStripButtonPaste.Enabled = sub && c != null && c.GetDataPresent(ClipboardIdentifier);

        toolStripButtonUp.Enabled = sub && listBox.SelectedItems.Count == 1 && listBox.SelectedIndex > 0;
        toolStripButtonDown.Enabled = sub && listBox.SelectedItems.Count == 1 && listBox.SelectedIndex < mSubConditions.Count - 1;
    }

    // insert at the end of the list or after the current selected item
    private bool AddCommand(If subif, bool isEdit)
    {
        // SelectedIndex is -1 when nothing is selected, so the new item is appended.
        int idx = listBox.SelectedIndex;

        // When the last item is selected, the item is also appended rather than inserted. For
        // example, with 4 items: selecting index 1 inserts the new item at index 2, while
        // selecting index 3 appends it.
        if (idx >= 0 && idx < listBox.Items.Count - 1)
        {
            if (!isEdit)
            {
                // With isEdit the index is not advanced, so the edited copy goes in at the
                // selected position instead of after it.
                idx++;//insert after selected item
            }

            mSubConditions.Insert(idx, subif);
        }
        else
        {
            mSubConditions.Add(subif);
        }

        RefreshList();

        // Selects the inserted item so that it becomes the anchor for the next insert.
        listBox.SelectedItem = subif;
        return true;
    }

    /// <summary>
    /// Builds a new sub-condition and edits it in a nested IfForm offset by 20 pixels. It is added
    /// to the list only when the nested dialog returns OK.
    /// </summary>
    private void OnAdd(object sender, EventArgs e)
    {
        If subif = new If
        {
            IsSubCondition = true
        };
        if (mSubConditions.Count == 0)
        {
            // RefreshList would set this flag anyway. Setting it here lets the nested form hide
            // the Operation combo for the first entry.
            subif.FirstCommand = true;
        }

        IfForm newForm = new()
        {
            StartPosition = FormStartPosition.Manual,
            Left = Left + 20,
            Top = Top + 20
        };
        newForm.Edit(subif, mConfig, mHost);
        if (newForm.ShowDialog(ParentForm) == DialogResult.OK)
        {
            // The nested form's working clone holds the accepted values.
            If editedSubif = newForm.mCommand;
            _ = AddCommand(editedSubif, false);
        }
    }

    /// <summary>
    /// Opens the selected sub-condition in a nested form on a clone, so cancelling leaves the list
    /// item unchanged. On OK the old object is removed and the edited clone is inserted at the
    /// selected position.
    /// </summary>
    private void OnEdit(object sender, EventArgs e)
    {
        if (listBox.SelectedItem != null)
        {
            If subif = (If)listBox.SelectedItem;
            IfForm newForm = new()
            {
                StartPosition = FormStartPosition.Manual,
                Left = Left + 20,
                Top = Top + 20
            };
            If cloned = (If)subif.Clone();

            newForm.Edit(cloned, mConfig, mHost);
            if (newForm.ShowDialog(ParentForm) == DialogResult.OK)
            {
                If editedSubif = newForm.mCommand;
                _ = mSubConditions.Remove(subif);
                _ = AddCommand(editedSubif, true);
            }
        }
    }

    /// <summary>
    /// Removes every selected item and then selects a nearby survivor.
    /// </summary>
    private void OnDelete(object sender, EventArgs e)
    {
        if (listBox.SelectedItems.Count == 0)
        {
            return;
        }

        // Position of the last selected item; the selection after deletion is chosen from it.
        int lastIndex = listBox.Items.IndexOf(listBox.SelectedItems[listBox.SelectedItems.Count - 1]);
        If nextSelectable = null;

        //determine element to select after deletion
        if (lastIndex < listBox.Items.Count - 1)
        {
            //select next element
            nextSelectable = (If)listBox.Items[lastIndex + 1];
        }
        else
        {
            //or the last unselected
            for (int i = listBox.Items.Count - 1; i >= 0; i--)
            {
                // Example: with items A B C D and C and D selected, no item follows D. The scan
                // from the end skips D and C and picks B.
                if (!listBox.SelectedItems.Contains(listBox.Items[i]))
                {
                    nextSelectable = (If)listBox.Items[i];
                    break;
                }
            }
        }

        //remove selected items
        List<If> l = [];

        // Selected items are collected into a separate list first, because removing them changes
        // the ListBox's selected collection while it is being looped over.
        foreach (If f in listBox.SelectedItems)
        {
            l.Add(f);
        }

        foreach (If f in l)
        {
            _ = mSubConditions.Remove(f);
        }

        RefreshList();

        //select new item
        if (nextSelectable != null)
        {
            listBox.SelectedItem = nextSelectable;
        }
    }

    private void OnCopy(object sender, EventArgs e)
    {
        try
        {
            // Stores clones of the selected items under ClipboardIdentifier. Later edits to the
            // list therefore do not change what is on the clipboard.
            IDataObject data = new DataObject();
            ArrayList l = [];

            foreach (If f in listBox.SelectedItems)
            {
                If clone = (If)f.Clone();
                _ = l.Add(clone);
            }

            // autoConvert is false, so the data is stored only under this format name.
            data.SetData(ClipboardIdentifier, false, l);
            Clipboard.SetDataObject(data);
            EnableButtonsAndContextMenuStripItems();//update paste, etc
        }
        catch (Exception ex)
        {
            _ = MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// Each clipboard entry is cloned again, so the same copy can be pasted several times as
    /// separate objects. Each clone goes through AddCommand, which places it relative to the
    /// current selection.
    /// </summary>
    private void OnPaste(object sender, EventArgs e)
    {
        List<If> pasted = [];

        try
        {
            IDataObject dataObject = Clipboard.GetDataObject();
            if (dataObject != null && dataObject.GetDataPresent(ClipboardIdentifier))
            {
                foreach (If copied in (ArrayList)dataObject.GetData(ClipboardIdentifier))
                {
                    If f = (If)copied.Clone();
                    if (AddCommand(f, false))
                    {
                        pasted.Add(f);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            _ = MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        // Runs even after a clipboard error, so items pasted before the failure still show.
        RefreshList();

        //select pasted items
        listBox.SelectedIndices.Clear();
        foreach (If f in pasted)
        {
            listBox.SetSelected(listBox.Items.IndexOf(f), true);
        }
    }

    /// <summary>
    /// Copy must run before delete, because OnDelete removes the selected items that OnCopy reads.
    /// </summary>
    private void OnCut(object sender, EventArgs e)
    {
        OnCopy(this, e);
        OnDelete(this, e);
    }

    /// <summary>
    /// Swaps the selected sub-condition with the one above it, rebinds the list and selects the
    /// moved item again. The check on SelectedIndex keeps index 0 and an empty selection from
    /// moving.
    /// </summary>
    private void UpCommand(object sender, EventArgs e)
    {
        if (listBox.SelectedIndex > 0)
        {
            int i = listBox.SelectedIndex;

            //swap with preceding
            If f = mSubConditions[i - 1];
            mSubConditions[i - 1] = mSubConditions[i];
            mSubConditions[i] = f;

            RefreshList();

            //select moved command
            listBox.SelectedIndex = --i;
        }
    }

    /// <summary>
    /// Mirror of UpCommand: swaps the selected sub-condition with the one below it, then reselects
    /// the moved item at its new index.
    /// </summary>
    private void DownCommand(object sender, EventArgs e)
    {
        if (listBox.SelectedIndex < mSubConditions.Count - 1)
        {
            int i = listBox.SelectedIndex;

            //swap with following
            If f = mSubConditions[i + 1];
            mSubConditions[i + 1] = mSubConditions[i];
            mSubConditions[i] = f;

            RefreshList();
            //select moved command
            listBox.SelectedIndex = ++i;
        }
    }

    /// <summary>
    /// Called when a property is picked in propertySelector. It keeps mCommand.Value usable for the
    /// new property's type.
    /// </summary>
    private void OnValueSelected(ValueReference reference)
    {
        if (reference != null)
        {
            // The reference counts as new when its object or property name differs from the
            // current one, or when there was no reference before.
            bool isNewReference = mCommand.Reference == null || mCommand.Reference.ObjectName != reference.ObjectName || mCommand.Reference.PropertyName != reference.PropertyName;

            mCommand.Reference = reference;

            Type currentType = mCommand.Value?.GetType();
            bool valueIsCompatible = currentType == reference.PropertyType;

            // Different numeric types are treated as compatible. For example, an int value with a
            // double property is kept and converted rather than discarded.
            if (!valueIsCompatible && currentType != null && reference.PropertyType != null && ConversionHelpers.NumericValueTypes.Contains(currentType) && ConversionHelpers.NumericValueTypes.Contains(reference.PropertyType))
            {
                valueIsCompatible = true;
            }

            if (valueIsCompatible)
            {
                mCommand.Value = reference.ConvertValue(mCommand.Value);
            }
            else if (isNewReference || mCommand.Value == null || !valueIsCompatible)
            {
                // Otherwise the value is replaced with the picked property's current value.
                mCommand.Value = reference.Value;

                if (isNewReference)
                {
                    // Choosing a different property clears the comparison property and reloads its
                    // selector.
                    mCommand.ValueReference = new ValueReference();
                    propertySelectorValueProperty.ShowData(mConfig, mCommand.ValueReference, mHost, ConversionHelpers.ComparableValueTypes);
                }
            }

            gvEditor.ShowValue(mCommand.Value, reference.PropertyType);
        }

        // The constant editor is usable only when a property has been picked and Constant mode is
        // on.
        gvEditor.Enabled = reference != null && radioButtonConstant.Checked;
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Validates the chosen mode and copies the clone's fields back to the original only if all
    /// checks pass. An early return leaves the dialog open and the original unchanged.
    /// </summary>
    private void buttonOk_Click(object sender, EventArgs e)
    {
        if (radioButtonSubConditions.Checked)
        {
            mCommand.SubConditions = mSubConditions;
            mCommand.SubConditionOperation = (If.SubConditionOperationTypes)comboBoxSubConditionOperation.SelectedValue;
            // Sub-condition mode with an empty list is rejected.
            if (mCommand.SubConditions.Count == 0)
            {
                _ = MessageBox.Show(this, "No Subconditions were added.", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
        else
        {
            mCommand.Condition = (If.ConditionTypes)comboCondition.SelectedValue;
            mCommand.ValueFromReference = radioButtonProperty.Checked;
            mCommand.SubConditionOperation = (If.SubConditionOperationTypes)comboBoxSubConditionOperation.SelectedValue;

            // The compared property must be picked and have a known type.
            if (mCommand.Reference == null || mCommand.Reference.PropertyType == null)
            {
                _ = MessageBox.Show(this, "Field Property was not set.", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (radioButtonProperty.Checked)
            {
                if (mCommand.ValueReference == null || mCommand.ValueReference.PropertyType == null)
                {
                    _ = MessageBox.Show(this, "Field Value property was not set.", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                // In Constant mode the value is read from gvEditor only now, at commit time.
                mCommand.Value = gvEditor.Value;

                if (!If.IsConstantValueSet(mCommand.Value))
                {
                    _ = MessageBox.Show(this, "Field Value was not set.", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // In comparison mode any sub-conditions are cleared, so the saved command holds one
            // form or the other.
            mCommand.SubConditions?.Clear();
        }

        // Fields are assigned one by one onto the original object instead of replacing it, so code
        // holding a reference to that object sees the changes.
        mOriginalCommand.Condition = mCommand.Condition;
        mOriginalCommand.ValueFromReference = mCommand.ValueFromReference;
        mOriginalCommand.SubConditionOperation = mCommand.SubConditionOperation;
        mOriginalCommand.Reference = mCommand.Reference;
        mOriginalCommand.ValueReference = mCommand.ValueReference;
        mOriginalCommand.Value = mCommand.Value;
        mOriginalCommand.SubConditions = mCommand.SubConditions;
        mOriginalCommand.IsSubCondition = mCommand.IsSubCondition;
        mOriginalCommand.FirstCommand = mCommand.FirstCommand;

        DialogResult = DialogResult.OK;
        Close();
    }

    private void OnPropertySelectorTreeviewDoubleClicked(object sender, MouseEventArgs e)
    {
        // A double-click in the property tree acts as OK and runs the same validation.
        buttonOk_Click(this, e);
    }

    private void radioButtonProperty_CheckedChanged(object sender, EventArgs e)
    {
        propertySelectorValueProperty.Enabled = radioButtonProperty.Checked;
    }

    private void radioButtonConstant_CheckedChanged(object sender, EventArgs e)
    {
        // The constant editor needs a property with a known type; mCommand may still be null if
        // this fires before Edit.
        gvEditor.Enabled = radioButtonConstant.Checked && mCommand?.Reference?.PropertyType != null;
        if (radioButtonConstant.Checked)
        {
            propertySelectorValueProperty.Enabled = false;
        }
    }

    /// <summary>
    /// Switches between the two modes: the comparison controls and the sub-condition list are
    /// enabled opposite to each other.
    /// </summary>
    private void radioButtonSubConditions_CheckedChanged(object sender, EventArgs e)
    {
        bool subconditions = radioButtonSubConditions.Checked;
        propertySelector.comboPropertyName.Enabled = propertySelector.Enabled = !subconditions;
        labelCondition.Enabled = comboCondition.Enabled = !subconditions;
        labelValue.Enabled = !subconditions;
        gvEditor.Enabled = !subconditions;
        propertySelectorValueProperty.Enabled = !subconditions;

        listBox.Enabled = subconditions;

        EnableButtonsAndContextMenuStripItems();
    }

    /// <summary>
    /// Keeps the clone's comparison property in step with the value-property selector.
    /// </summary>
    private void propertySelectorValueProperty_CMObjectReferenceChanged(BOSCommon.References.ValueReference reference)
    {
        mCommand.ValueReference = reference;
    }

    private void IfForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Saves the window bounds that the constructor restores on the next open.
        BOSConfig.Editors.Common.Config.Helpers.AppDataStorage.SaveFormBounds(this);
    }

    private void listBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        EnableButtonsAndContextMenuStripItems();
    }

    private void listBox_Enter(object sender, EventArgs e)
    {
        EnableButtonsAndContextMenuStripItems();
    }

    /// <summary>
    /// Owner-draws each list row using the item's ToString text. Rows whose text contains "[Error]"
    /// get a light coral background unless they are selected; selected rows use white text.
    /// </summary>
    private void listBox_DrawItem(object sender, DrawItemEventArgs e)
    {
        // The framework can raise DrawItem with index -1, for example for an empty list, and there
        // is no item to draw then.
        if (e.Index < 0)
        {
            return;
        }
        string str = ((ListBox)sender).Items[e.Index].ToString();
        Rectangle rectangle = new(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
        Color color;
        Color textColor;
        if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
        {
            color = e.BackColor;
            textColor = Color.White;
        }
        else if (str.Contains("[Error]"))
        {
            color = Color.LightCoral;
            textColor = Color.Black;
        }
        else
        {
            color = e.BackColor;
            textColor = e.ForeColor;
        }
        using (SolidBrush brush = new(color))
        {
            e.Graphics.FillRectangle(brush, rectangle);
        }
        TextRenderer.DrawText(e.Graphics, str, e.Font, rectangle, textColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        e.DrawFocusRectangle();
    }

    /// <summary>
    /// Disposes the designer component container along with the form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer-generated layout. In panel1 the controls docked to the top stack with
    /// labelOperation at the top, and listBox fills the remaining space below the toolbar. The list
    /// allows extended multi-select, which the copy, cut and delete handlers rely on.
    /// </summary>
    private void InitializeComponent()
    {
        StringConverter stringConverter1 = new StringConverter();
        buttonCancel = new Button();
        buttonOk = new Button();
        panel1 = new Panel();
        listBox = new ListBox();
        toolStripTop = new ToolStrip();
        toolStripButtonAdd = new UICommon.Editors.ToolStripButtonSvg();
        toolStripButtonEdit = new UICommon.Editors.ToolStripButtonSvg();
        toolStripButtonDelete = new UICommon.Editors.ToolStripButtonSvg();
        toolStripSeparator4 = new ToolStripSeparator();
        toolStripButtonCopy = new UICommon.Editors.ToolStripButtonSvg();
        toolStripButtonPaste = new UICommon.Editors.ToolStripButtonSvg();
        toolStripButtonCut = new UICommon.Editors.ToolStripButtonSvg();
        toolStripSeparator5 = new ToolStripSeparator();
        toolStripButtonUp = new UICommon.Editors.ToolStripButtonSvg();
        toolStripButtonDown = new UICommon.Editors.ToolStripButtonSvg();
        radioButtonSubConditions = new RadioButton();
        propertySelectorValueProperty = new ValueReferenceSelector();
        radioButtonProperty = new RadioButton();
        gvEditor = new GenericValueEditor();
        labelValue = new Label();
        radioButtonConstant = new RadioButton();
        comboCondition = new ComboBox();
        labelCondition = new Label();
        comboBoxSubConditionOperation = new ComboBox();
        labelOperation = new Label();
        panel2 = new Panel();
        propertySelector = new PropertySelector();
        panel1.SuspendLayout();
        toolStripTop.SuspendLayout();
        panel2.SuspendLayout();
        SuspendLayout();
        // 
        // buttonCancel
        // 
        buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonCancel.DialogResult = DialogResult.OK;
        buttonCancel.Location = new Point(332, 12);
        buttonCancel.Margin = new Padding(4, 3, 4, 3);
        buttonCancel.Name = "buttonCancel";
        buttonCancel.Size = new Size(93, 40);
        buttonCancel.TabIndex = 0;
        buttonCancel.Text = "Cancel";
        buttonCancel.UseVisualStyleBackColor = true;
        buttonCancel.Click += buttonCancel_Click;
        // 
        // buttonOk
        // 
        buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonOk.Location = new Point(432, 12);
        buttonOk.Margin = new Padding(4, 3, 4, 3);
        buttonOk.Name = "buttonOk";
        buttonOk.Size = new Size(93, 40);
        buttonOk.TabIndex = 1;
        buttonOk.Text = "OK";
        buttonOk.UseVisualStyleBackColor = true;
        buttonOk.Click += buttonOk_Click;
        // 
        // panel1
        // 
        panel1.Controls.Add(listBox);
        panel1.Controls.Add(toolStripTop);
        panel1.Controls.Add(radioButtonSubConditions);
        panel1.Controls.Add(propertySelectorValueProperty);
        panel1.Controls.Add(radioButtonProperty);
        panel1.Controls.Add(gvEditor);
        panel1.Controls.Add(labelValue);
        panel1.Controls.Add(radioButtonConstant);
        panel1.Controls.Add(comboCondition);
        panel1.Controls.Add(labelCondition);
        panel1.Controls.Add(comboBoxSubConditionOperation);
        panel1.Controls.Add(labelOperation);
        panel1.Dock = DockStyle.Bottom;
        panel1.Location = new Point(12, 308);
        panel1.Margin = new Padding(4, 3, 4, 3);
        panel1.Name = "panel1";
        panel1.Size = new Size(526, 323);
        panel1.TabIndex = 1;
        // 
        // listBox
        // 
        listBox.Dock = DockStyle.Fill;
        listBox.DrawMode = DrawMode.OwnerDrawFixed;
        listBox.FormattingEnabled = true;
        listBox.ItemHeight = 18;
        listBox.Location = new Point(0, 223);
        listBox.Margin = new Padding(4, 3, 4, 3);
        listBox.Name = "listBox";
        listBox.SelectionMode = SelectionMode.MultiExtended;
        listBox.Size = new Size(526, 100);
        listBox.TabIndex = 88;
        listBox.DrawItem += listBox_DrawItem;
        listBox.SelectedIndexChanged += listBox_SelectedIndexChanged;
        listBox.DoubleClick += OnEdit;
        listBox.Enter += listBox_Enter;
        // 
        // toolStripTop
        // 
        toolStripTop.BackColor = SystemColors.Control;
        toolStripTop.Items.AddRange(new ToolStripItem[] { toolStripButtonAdd, toolStripButtonEdit, toolStripButtonDelete, toolStripSeparator4, toolStripButtonCopy, toolStripButtonPaste, toolStripButtonCut, toolStripSeparator5, toolStripButtonUp, toolStripButtonDown });
        toolStripTop.LayoutStyle = ToolStripLayoutStyle.Flow;
        toolStripTop.Location = new Point(0, 200);
        toolStripTop.Name = "toolStripTop";
        toolStripTop.RenderMode = ToolStripRenderMode.System;
        toolStripTop.Size = new Size(526, 23);
        toolStripTop.TabIndex = 87;
        toolStripTop.Text = "toolStrip1";
        // 
        // toolStripButtonAdd
        // 
        toolStripButtonAdd.ImageSvg = "Add";
        toolStripButtonAdd.ImageTransparentColor = Color.Magenta;
        toolStripButtonAdd.Name = "toolStripButtonAdd";
        toolStripButtonAdd.Size = new Size(49, 20);
        toolStripButtonAdd.Text = "Add";
        toolStripButtonAdd.Click += OnAdd;
        // 
        // toolStripButtonEdit
        // 
        toolStripButtonEdit.ImageSvg = "Edit";
        toolStripButtonEdit.ImageTransparentColor = Color.Magenta;
        toolStripButtonEdit.Name = "toolStripButtonEdit";
        toolStripButtonEdit.Size = new Size(47, 20);
        toolStripButtonEdit.Text = "Edit";
        toolStripButtonEdit.Click += OnEdit;
        // 
        // toolStripButtonDelete
        // 
        toolStripButtonDelete.ImageSvg = "Delete";
        toolStripButtonDelete.ImageTransparentColor = Color.Magenta;
        toolStripButtonDelete.Name = "toolStripButtonDelete";
        toolStripButtonDelete.Size = new Size(60, 20);
        toolStripButtonDelete.Text = "Delete";
        toolStripButtonDelete.Click += OnDelete;
        // 
        // toolStripSeparator4
        // 
        toolStripSeparator4.Name = "toolStripSeparator4";
        toolStripSeparator4.Size = new Size(6, 23);
        // 
        // toolStripButtonCopy
        // 
        toolStripButtonCopy.ImageSvg = "Copy";
        toolStripButtonCopy.ImageTransparentColor = Color.Magenta;
        toolStripButtonCopy.Name = "toolStripButtonCopy";
        toolStripButtonCopy.Size = new Size(55, 20);
        toolStripButtonCopy.Text = "Copy";
        toolStripButtonCopy.Click += OnCopy;
        // 
        // toolStripButtonPaste
        // 
        toolStripButtonPaste.ImageSvg = "Paste";
        toolStripButtonPaste.ImageTransparentColor = Color.Magenta;
        toolStripButtonPaste.Name = "toolStripButtonPaste";
        toolStripButtonPaste.Size = new Size(55, 20);
        toolStripButtonPaste.Text = "Paste";
        toolStripButtonPaste.Click += OnPaste;
        // 
        // toolStripButtonCut
        // 
        toolStripButtonCut.ImageSvg = "Cut";
        toolStripButtonCut.ImageTransparentColor = Color.Magenta;
        toolStripButtonCut.Name = "toolStripButtonCut";
        toolStripButtonCut.Size = new Size(46, 20);
        toolStripButtonCut.Text = "Cut";
        toolStripButtonCut.Click += OnCut;
        // 
        // toolStripSeparator5
        // 
        toolStripSeparator5.Name = "toolStripSeparator5";
        toolStripSeparator5.Size = new Size(6, 23);
        // 
        // toolStripButtonUp
        // 
        toolStripButtonUp.ImageSvg = "Up";
        toolStripButtonUp.ImageTransparentColor = Color.Magenta;
        toolStripButtonUp.Name = "toolStripButtonUp";
        toolStripButtonUp.Size = new Size(42, 20);
        toolStripButtonUp.Text = "Up";
        toolStripButtonUp.Click += UpCommand;
        // 
        // toolStripButtonDown
        // 
        toolStripButtonDown.ImageSvg = "Down";
        toolStripButtonDown.ImageTransparentColor = Color.Magenta;
        toolStripButtonDown.Name = "toolStripButtonDown";
        toolStripButtonDown.Size = new Size(58, 20);
        toolStripButtonDown.Text = "Down";
        toolStripButtonDown.Click += DownCommand;
        // 
        // radioButtonSubConditions
        // 
        radioButtonSubConditions.AutoSize = true;
        radioButtonSubConditions.Dock = DockStyle.Top;
        radioButtonSubConditions.ImageAlign = ContentAlignment.TopLeft;
        radioButtonSubConditions.Location = new Point(0, 181);
        radioButtonSubConditions.Margin = new Padding(4, 3, 4, 3);
        radioButtonSubConditions.Name = "radioButtonSubConditions";
        radioButtonSubConditions.Size = new Size(526, 19);
        radioButtonSubConditions.TabIndex = 86;
        radioButtonSubConditions.TabStop = true;
        radioButtonSubConditions.Text = "Subconditions";
        radioButtonSubConditions.UseVisualStyleBackColor = true;
        radioButtonSubConditions.CheckedChanged += radioButtonSubConditions_CheckedChanged;
        // 
        // propertySelectorValueProperty
        // 
        propertySelectorValueProperty.AllowDrop = true;
        propertySelectorValueProperty.Dock = DockStyle.Top;
        propertySelectorValueProperty.Filter = ShowFilter.Actions;
        propertySelectorValueProperty.Location = new Point(0, 152);
        propertySelectorValueProperty.Margin = new Padding(5, 3, 5, 3);
        propertySelectorValueProperty.Name = "propertySelectorValueProperty";
        propertySelectorValueProperty.ReferenceName = "";
        propertySelectorValueProperty.Size = new Size(526, 29);
        propertySelectorValueProperty.TabIndex = 85;
        propertySelectorValueProperty.ReferenceChanged += propertySelectorValueProperty_CMObjectReferenceChanged;
        // 
        // radioButtonProperty
        // 
        radioButtonProperty.AutoSize = true;
        radioButtonProperty.Dock = DockStyle.Top;
        radioButtonProperty.Location = new Point(0, 133);
        radioButtonProperty.Margin = new Padding(4, 3, 4, 3);
        radioButtonProperty.Name = "radioButtonProperty";
        radioButtonProperty.Size = new Size(526, 19);
        radioButtonProperty.TabIndex = 84;
        radioButtonProperty.TabStop = true;
        radioButtonProperty.Text = "Value";
        radioButtonProperty.UseVisualStyleBackColor = true;
        radioButtonProperty.CheckedChanged += radioButtonProperty_CheckedChanged;
        // 
        // gvEditor
        // 
        gvEditor.Converter = stringConverter1;
        gvEditor.Dock = DockStyle.Top;
        gvEditor.Location = new Point(0, 110);
        gvEditor.Margin = new Padding(4, 3, 4, 3);
        gvEditor.Name = "gvEditor";
        gvEditor.Size = new Size(526, 23);
        gvEditor.TabIndex = 1;
        // 
        // labelValue
        // 
        labelValue.AutoSize = true;
        labelValue.Dock = DockStyle.Top;
        labelValue.Location = new Point(0, 95);
        labelValue.Margin = new Padding(4, 0, 4, 0);
        labelValue.Name = "labelValue";
        labelValue.Size = new Size(38, 15);
        labelValue.TabIndex = 81;
        labelValue.Text = "Value:";
        // 
        // radioButtonConstant
        // 
        radioButtonConstant.AutoSize = true;
        radioButtonConstant.Dock = DockStyle.Top;
        radioButtonConstant.Location = new Point(0, 76);
        radioButtonConstant.Margin = new Padding(4, 3, 4, 3);
        radioButtonConstant.Name = "radioButtonConstant";
        radioButtonConstant.Size = new Size(526, 19);
        radioButtonConstant.TabIndex = 83;
        radioButtonConstant.TabStop = true;
        radioButtonConstant.Text = "Constant";
        radioButtonConstant.UseVisualStyleBackColor = true;
        radioButtonConstant.CheckedChanged += radioButtonConstant_CheckedChanged;
        // 
        // comboCondition
        // 
        comboCondition.Dock = DockStyle.Top;
        comboCondition.DropDownStyle = ComboBoxStyle.DropDownList;
        comboCondition.FormattingEnabled = true;
        comboCondition.Location = new Point(0, 53);
        comboCondition.Margin = new Padding(4, 3, 4, 3);
        comboCondition.Name = "comboCondition";
        comboCondition.Size = new Size(526, 23);
        comboCondition.TabIndex = 79;
        // 
        // labelCondition
        // 
        labelCondition.AutoSize = true;
        labelCondition.Dock = DockStyle.Top;
        labelCondition.Location = new Point(0, 38);
        labelCondition.Margin = new Padding(4, 0, 4, 0);
        labelCondition.Name = "labelCondition";
        labelCondition.Size = new Size(63, 15);
        labelCondition.TabIndex = 82;
        labelCondition.Text = "Condition:";
        // 
        // comboBoxSubConditionOperation
        // 
        comboBoxSubConditionOperation.Dock = DockStyle.Top;
        comboBoxSubConditionOperation.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBoxSubConditionOperation.FormattingEnabled = true;
        comboBoxSubConditionOperation.Location = new Point(0, 15);
        comboBoxSubConditionOperation.Margin = new Padding(4, 3, 4, 3);
        comboBoxSubConditionOperation.Name = "comboBoxSubConditionOperation";
        comboBoxSubConditionOperation.Size = new Size(526, 23);
        comboBoxSubConditionOperation.TabIndex = 77;
        // 
        // labelOperation
        // 
        labelOperation.AutoSize = true;
        labelOperation.Dock = DockStyle.Top;
        labelOperation.Location = new Point(0, 0);
        labelOperation.Margin = new Padding(4, 0, 4, 0);
        labelOperation.Name = "labelOperation";
        labelOperation.Size = new Size(63, 15);
        labelOperation.TabIndex = 78;
        labelOperation.Text = "Operation:";
        // 
        // panel2
        // 
        panel2.Controls.Add(buttonOk);
        panel2.Controls.Add(buttonCancel);
        panel2.Dock = DockStyle.Bottom;
        panel2.Location = new Point(12, 631);
        panel2.Margin = new Padding(4, 3, 4, 3);
        panel2.Name = "panel2";
        panel2.Size = new Size(526, 52);
        panel2.TabIndex = 2;
        // 
        // propertySelector
        // 
        propertySelector.Dock = DockStyle.Fill;
        propertySelector.Location = new Point(12, 12);
        propertySelector.Margin = new Padding(5, 3, 5, 3);
        propertySelector.Name = "propertySelector";
        propertySelector.Size = new Size(526, 296);
        propertySelector.TabIndex = 0;
        // 
        // IfForm
        // 
        AcceptButton = buttonOk;
        AutoScaleDimensions = new SizeF(7f, 15f);
        AutoScaleMode = AutoScaleMode.Font;
        AutoScroll = true;
        CancelButton = buttonCancel;
        ClientSize = new Size(550, 695);
        MinimumSize = new Size(550, 600);
        Controls.Add(propertySelector);
        Controls.Add(panel1);
        Controls.Add(panel2);
        FormBorderStyle = FormBorderStyle.SizableToolWindow;
        Margin = new Padding(4, 3, 4, 3);
        Padding = new Padding(12);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "If";
        FormClosing += IfForm_FormClosing;
        panel1.ResumeLayout(false);
        panel1.PerformLayout();
        toolStripTop.ResumeLayout(false);
        toolStripTop.PerformLayout();
        panel2.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }
}
