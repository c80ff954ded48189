/*
 * Lets a user pick a ValueReference for a task setting. The label shows the current reference,
 * Add/Edit opens ValueReferenceSelectorForm, Delete clears it, and dropping a tree node opens the
 * form seeded with that node's path. ShowData must run before any button click or drop, because it
 * sets mConfig, mHost and SelectedProperty, which every handler reads. Each change path refreshes
 * labelProperty, raises ReferenceChanged and then recomputes the Add/Edit caption.
 */
using BOSCommon.Config.Controls;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.References.Common;
using RenriLia.Tasks.Config.TaskCommandEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RenriLia.Tasks.Config.Common
{
    public partial class ValueReferenceSelector : UserControl
    {
        public ValueReferenceSelector()
        {
            InitializeComponent();
            // Delete stays available unless a caller sets CanClear to false before ShowData.
            CanClear = true;
        }

        public delegate void CMObjectReferenceChangedDelegate(ValueReference reference);

        public event CMObjectReferenceChangedDelegate ReferenceChanged;

        public ValueReference SelectedProperty { get; set; }

        /// <summary>
        /// Setting an empty or null name hides the caption label, so the reference row takes the
        /// full height.
        /// </summary>
        public string ReferenceName
        {
            get => label6.Text;
            set
            {
                label6.Text = value;
                label6.Visible = !string.IsNullOrEmpty(value);
            }
        }

        public ShowFilter Filter { get; set; }

        public List<string> DataTypes { get; set; }

        public bool CanClear { get; set; }

        public void ShowData(IConfig config, ValueReference cMObjectReference, NodeHost parentTask,
            Type[] dataTypes)
        {
            // Null entries are dropped and each type becomes "FullName, AssemblyName", for example
            // typeof(int) gives "System.Int32, mscorlib" on .NET Framework, before the list
            // overload runs.
            List<string> types = dataTypes.Where(typ => typ != null).Select(typ => typ.FullName + ", " + typ.Assembly.GetName().Name).ToList();

            mHost = parentTask;

            ShowData(config, cMObjectReference, parentTask, types);
        }

        IConfig mConfig;
        NodeHost mHost;

        public void ShowData(IConfig config, ValueReference cMObjectReference, NodeHost task,
            List<string> dataTypes)
        {
            if (!CanClear)
            {
                // Once hidden, the button stays hidden, since nothing here makes it visible again.
                buttonDelete.Visible = false;
            }

            mConfig = config;
            // SelectedProperty is replaced here, so any later Delete or dialog works on this
            // object and not on the argument.
            SelectedProperty = (ValueReference)ByteArrayUtil.GetObjectClone(cMObjectReference);
            // Init gets the host passed in, which mHost also takes below.
            SelectedProperty.Init(task, null);

            mHost = task;
            DataTypes = dataTypes;
            labelProperty.Text = SelectedProperty.ToString();

            EnableButtons();
        }

        private void EnableButtons()
        {
            // A reference with no ReferencedHost is treated as empty, so the caption reads "Add",
            // otherwise "Edit".
            buttonAdd.Text = SelectedProperty.ReferencedHost == null
                ? "Add"
                : "Edit";
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            SelectedProperty.Clear();
            labelProperty.Text = SelectedProperty.ToString();

            ReferenceChanged?.Invoke(SelectedProperty);

            EnableButtons();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            ValueReferenceSelectorForm form = new ValueReferenceSelectorForm(mConfig, mHost, SelectedProperty, Filter, DataTypes);
            form.ShowDialog(ParentForm);
            if (form.DialogResult == DialogResult.OK)
            {
                SelectedProperty = form.Reference;
                labelProperty.Text = SelectedProperty.ToString();
            }
            // The event fires even when the dialog is cancelled, carrying the unchanged reference
            // in that case.
            ReferenceChanged?.Invoke(SelectedProperty);

            EnableButtons();
        }

        private void PropertySelector_DragDrop(object sender, DragEventArgs e)
        {
            // Only TreeNode drags are handled; any other dropped data is ignored without feedback.
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
            {
                //
                // The drag source is a task.
                var treeNode = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
                var host = (NodeHost)treeNode.Tag;

                // The new reference carries only the dropped node's path, so the dialog opens
                // positioned on that node.
                ValueReference reference = new ValueReference {ObjectName = host.Path};

                ValueReferenceSelectorForm valueSelector = new ValueReferenceSelectorForm(mConfig, mHost, reference, Filter, DataTypes);
                valueSelector.ShowDialog(ParentForm);
                if (valueSelector.DialogResult == DialogResult.OK)
                {
                    SelectedProperty = valueSelector.Reference;
                    labelProperty.Text = SelectedProperty.ToString();
                }

                ReferenceChanged?.Invoke(SelectedProperty);

                EnableButtons();
            }
        }

        private void PropertySelector_DragOver(object sender, DragEventArgs e)
        {
            // Copy is allowed for any drag, and the DragDrop handler filters out data that is not
            // a tree node.
            e.Effect = DragDropEffects.Copy;
        }
    }
}
