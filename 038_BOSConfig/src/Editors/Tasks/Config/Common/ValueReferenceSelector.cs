/*
 * Shows a ValueReference in a read-only label and lets the user set it through
 * ValueReferenceSelectorForm, opened from the Add/Edit button or by dropping a tree node, or clear
 * it with Delete. ShowData must be called first: it stores the config, the host and the allowed
 * data type names that every later dialog receives. After each dialog or clear, ReferenceChanged
 * is raised with SelectedProperty and EnableButtons relabels the first button.
 */
using System.ComponentModel;

using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.References;

using BOSConfig.Editors.Tasks.Config.TaskCommandEditors;

using Color = System.Drawing.Color;
using Control = System.Windows.Forms.Control;
using ControlCollection = System.Windows.Forms.Control.ControlCollection;
using Label = System.Windows.Forms.Label;
using Task = System.Threading.Tasks.Task; // Note: always use System.Threading.Tasks.Task alias.
using UserControl = System.Windows.Forms.UserControl;

namespace BOSConfig.Editors.Tasks.Config.Common;

/// <summary>
/// User control that allows selecting a host and a specific member to reference.
/// </summary>
public partial class ValueReferenceSelector : UserControl
{
    /// <summary>
    /// Config and host captured by ShowData and passed on to every ValueReferenceSelectorForm; both
    /// stay null until ShowData runs.
    /// </summary>
    private IConfig mConfig;
    private NodeHost mHost;

    public ValueReferenceSelector()
    {
        InitializeComponent();

        // Delete stays available unless a caller sets CanClear to false before calling ShowData.
        CanClear = true;
    }

    /// <summary>
    /// Gets or sets the selected value reference.
    /// </summary>
    /// <value>The selected value reference.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ValueReference SelectedProperty { get; set; }

    /// <summary>
    /// Passed unchanged to ValueReferenceSelectorForm and not read anywhere else in this control.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ShowFilter Filter { get; set; }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public List<string> DataTypes { get; set; }

    public delegate void CMObjectReferenceChangedDelegate(ValueReference reference);

    // declare the event itself:
    public event CMObjectReferenceChangedDelegate ReferenceChanged;

    /// <summary>
    /// Gets or sets the name of the reference.
    /// </summary>
    /// <value>The name of the reference.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string ReferenceName
    {
        get => label6.Text;
        set
        {
            label6.Text = value;
            // The caption label is hidden for a null or empty name, so the Fill-docked reference
            // label takes its space.
            label6.Visible = !string.IsNullOrEmpty(value);
        }
    }



    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool CanClear { get; set; }

    /// <summary>
    /// Shows the selected reference.
    /// </summary>
    /// <param name="cMObjectReference"></param>
    /// <param name="parentTask"></param>
    /// <param name="dataTypes"></param>
    public void ShowData(IConfig config, ValueReference cMObjectReference, NodeHost parentTask, Type[] dataTypes)
    {
        // Null entries are dropped and Nullable<T> is unwrapped to T before GetTypeString, so
        // typeof(int?) and typeof(int) give the same name.
        var dtNames = new List<string>(dataTypes.Where(typ => typ != null).Select(typ => BOSCommon.Object.Namespace.Reflector.GetTypeString(Nullable.GetUnderlyingType(typ) ?? typ)));

        mHost = parentTask;

        ShowData(config, cMObjectReference, parentTask, dtNames);
    }

    /// <summary>
    /// Type of the data selected must be in the list.
    /// </summary>
    /// <param name="cMObjectReference">Reference value.</param>
    /// <param name="dataTypes">Data types.</param>
    public void ShowData(IConfig config, ValueReference cMObjectReference, NodeHost task, List<string> dataTypes)
    {
        // This only hides the Delete button; a later call with CanClear true does not show it
        // again.
        if (!CanClear)
        {
            buttonDelete.Visible = false;
        }

        mConfig = config;
        mHost = task;

        // SelectedProperty holds the object returned by ByteArrayUtil.GetObjectClone, not the
        // caller's reference, and Init is called with the host before ToString fills the label.
        SelectedProperty = (ValueReference)ByteArrayUtil.GetObjectClone(cMObjectReference);
        SelectedProperty.Init(mHost);


        DataTypes = dataTypes;

        labelProperty.Text = SelectedProperty.ToString();

        EnableButtons();
    }

    private void EnableButtons()
    {
        // A reference with no ReferencedHost counts as empty and shows Add; any other shows Edit.
        buttonAdd.Text = SelectedProperty.ReferencedHost == null ? "Add" : "Edit";
    }

    /// <summary>
    /// Clear the reference.
    /// </summary>
    private void buttonDelete_Click(object sender, EventArgs e)
    {
        SelectedProperty.Clear();
        labelProperty.Text = SelectedProperty.ToString();

        ReferenceChanged?.Invoke(SelectedProperty);

        EnableButtons();
    }

    /// <summary>
    /// Show form.
    /// </summary>
    private void buttonAdd_Click(object sender, EventArgs e)
    {
        // The dialog receives the current SelectedProperty; only an OK result replaces it with
        // form.Reference.
        var form = new ValueReferenceSelectorForm(mConfig, mHost, SelectedProperty, Filter, DataTypes);

        form.ShowDialog(ParentForm);
        if (form.DialogResult == DialogResult.OK)
        {
            SelectedProperty = form.Reference;
            labelProperty.Text = SelectedProperty.ToString();
        }

        // Raised whether or not the dialog ended with OK, so listeners also see an unchanged
        // reference.
        ReferenceChanged?.Invoke(SelectedProperty);

        EnableButtons();
    }

    private void PropertySelector_DragDrop(object sender, DragEventArgs e)
    {
        // Drops without a TreeNode payload are ignored.
        if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
        {
            // This local mHost is the dropped node's Tag and shadows the field; only its Path is
            // used, while the form gets the control's own host through this.mHost.
            var mHost = (NodeHost)((System.Windows.Forms.TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode")).Tag;

            var selectedRef = new ValueReference { ObjectName = mHost.Path };

            var form = new ValueReferenceSelectorForm(mConfig, this.mHost, selectedRef, Filter, DataTypes);

            form.ShowDialog(ParentForm);
            if (form.DialogResult == DialogResult.OK)
            {
                SelectedProperty = form.Reference;
                labelProperty.Text = SelectedProperty.ToString();
            }

            ReferenceChanged?.Invoke(SelectedProperty);

            EnableButtons();
        }
    }

    private void PropertySelector_DragOver(object sender, DragEventArgs e)
    {
        // Every drag is accepted as Copy here; the payload is checked only on drop.
        e.Effect = DragDropEffects.Copy;
    }
}
