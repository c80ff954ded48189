using System.ComponentModel;
using System.Reflection;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig.Editors.Common.Config.Controls;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    /// <summary>
    /// Lets the user pick a node in the configuration tree and one of its values (a program's
    /// condition, the value a command sets, a scene or schedule member). The tree keeps only the
    /// nodes with values of the filter's kind (writable for the set-value filters, else readable)
    /// and of the compatible types; the choice is a copy of the reference, in ValueReference.
    /// </summary>
    public class PropertySelector : UserControl
    {
        public delegate void ValueSelectedDelegate(ValueReference reference);

        private NodeTreeView mNodeTreeView;
        private Label mObjectLabel;
        private Label mValueLabel;
        public ComboBox comboPropertyName;
        private bool mWritable;
        private List<string> mCompatibleTypes;

        public PropertySelector()
        {
            InitializeComponent();
            mNodeTreeView.OnDeviceTreeviewDoubleClicked += OnNodeTreeViewNodeMouseDoubleClick;
        }

        /// <summary>A value was picked (null: the selected node offers none).</summary>
        public event ValueSelectedDelegate ValueSelected;

        /// <summary>A node without subnodes was double-clicked while it offers values.</summary>
        public event TreeNodeMouseClickEventHandler OnDeviceTreeviewDoubleClicked;

        /// <summary>The reference as picked so far.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ValueReference ValueReference { get; private set; }

        public void ShowData(IConfig config, NodeHost parentTask, ValueReference reference, ShowFilter filter, List<string> compatibleTypes = null)
        {
            ValueReference = (ValueReference)ByteArrayUtil.GetObjectClone(reference ?? new ValueReference());
            ValueReference.Init(parentTask);
            mCompatibleTypes = compatibleTypes;
            mWritable = filter is ShowFilter.WritableValue or ShowFilter.Writable or ShowFilter.WriteableProperty or ShowFilter.ISetPropertyValueTask;
            // Selecting the referenced node (UpdateDevicesStyle) fills the value list.
            mNodeTreeView.UpdateDevicesStyle(config, parentTask, ValueReference, mWritable ? ShowFilter.WriteableProperty : ShowFilter.ReadableProperty, compatibleTypes);
        }

        private void OnNodeSelected(object sender, TreeViewEventArgs e)
        {
            string propertyName = ValueReference.PropertyName;
            comboPropertyName.Items.Clear();
            var host = mNodeTreeView.SelectedNode?.Tag as NodeHost;
            if (host?.NodeObject == null)
            {
                return;
            }

            NodeTypeInfo info = host.NodeTypeInfo;
            List<PropertyInfo> values = mWritable ? info.GetTaskWritableProperties(mCompatibleTypes) : info.GetTaskReadableProperties(mCompatibleTypes);
            foreach (PropertyInfo value in values)
            {
                if (!value.GetCustomAttribute<NodeValueAttribute>(true).Hidden)
                {
                    comboPropertyName.Items.Add(value.Name);
                }
            }

            ValueReference.ObjectName = host.Path;
            ValueReference.ReferencedHost = host;
            comboPropertyName.Enabled = comboPropertyName.Items.Count > 0;
            if (comboPropertyName.Items.Count == 0)
            {
                ValueReference.PropertyName = null;
                ValueSelected?.Invoke(null);
                return;
            }

            // The value the reference named stays picked where the node has it; else the first.
            comboPropertyName.SelectedIndex = propertyName == null ? 0 : Math.Max(0, comboPropertyName.Items.IndexOf(propertyName));
        }

        private void comboPropertyName_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValueReference.PropertyName = (string)comboPropertyName.SelectedItem;
            ValueReference.ValueData = null;
            ValueSelected?.Invoke(ValueReference);
        }

        private void OnNodeTreeViewNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Nodes.Count == 0 && comboPropertyName.Items.Count != 0)
            {
                OnDeviceTreeviewDoubleClicked?.Invoke(sender, e);
            }
        }

        private void InitializeComponent()
        {
            mObjectLabel = new Label { Dock = DockStyle.Top, AutoSize = true, Text = "Object", Name = "labelObject" };
            mNodeTreeView = new NodeTreeView { Dock = DockStyle.Fill, EnableEdit = false, HideSelection = false, ItemHeight = 18, Name = "mNodeTreeView" };
            mValueLabel = new Label { Dock = DockStyle.Bottom, AutoSize = true, Text = "Value", Name = "labelValue" };
            comboPropertyName = new ComboBox { Dock = DockStyle.Bottom, DropDownStyle = ComboBoxStyle.DropDownList, Enabled = false, Name = "comboPropertyName" };
            SuspendLayout();
            mNodeTreeView.AfterSelect += OnNodeSelected;
            comboPropertyName.SelectedIndexChanged += comboPropertyName_SelectedIndexChanged;
            Controls.Add(mNodeTreeView);
            Controls.Add(mValueLabel);
            Controls.Add(comboPropertyName);
            Controls.Add(mObjectLabel);
            Name = "PropertySelector";
            Size = new Size(395, 300);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
