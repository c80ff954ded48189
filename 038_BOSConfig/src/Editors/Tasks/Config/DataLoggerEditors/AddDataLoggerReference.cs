/*
 * Provides a dialog for picking a node from the configuration tree to build or replace a
 * ThemeObjectReference for a data logger plot. The constructor fills the tree from the config's
 * Configuration, and the caller then calls AddRefernce or EditReference, which keep the config,
 * prune nodes that cannot show the filter type, and reselect a remembered or existing path.
 * Selecting a node that has available controls enables Add and, when its path differs from the
 * current reference, builds a new reference whose extended plot parameters depend on the node's
 * type string. The Open node button asks the config to select the node and closes the dialog with
 * Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BOSCommon;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Object.Namespace;
using BOSCommon.References.Common;
using TelvaZo;
using TelvaZo.Common;
using TelvaZo.References;
using BOSCommon.Object;
using BOSConfig.Editors.Common.Config.Helpers;

namespace BOSConfig.Editors.Tasks.Config.DataLoggerEditors
{
    public partial class AddDataLoggerReference : Form
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type TypeFilter { get; set; }

        /// <summary>
        /// The result the caller reads after OK; it is replaced by a fresh instance whenever a
        /// different supported node is selected.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ThemeObjectReference Reference { get; set; }

        private NodeHost configuration;

        /// <summary>
        /// Assigned only by AddRefernce or EditReference, so one of them must run before the Open
        /// node button is used.
        /// </summary>
        private IConfig mConfig;

        public AddDataLoggerReference(IConfig config)
        {
            configuration = config.Configuration;
            InitializeComponent();
            mNodeTreeView.ShowConfiguration(config, configuration, false);
        }

        private void buttonSource_Click(object sender, EventArgs e)
        {
            if (mNodeTreeView.SelectedNode == null)
            {
                return;
            }

            if (mNodeTreeView.SelectedNode.Tag is NodeHost nodeHost)
            {
                mConfig.SelectNode(nodeHost.Path);
                // Cancel stops the caller from treating the navigation as an added reference.
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        public void AddRefernce(IConfig config, Type uiTypeFilter)
        {
            mConfig = config;
            Reference = new ThemeObjectReference();
            TypeFilter = uiTypeFilter;
            // Pruning runs before the path search, so only nodes that survive can be reselected.
            HideUnsupportedNodes(mNodeTreeView.Nodes[0], uiTypeFilter);
            // The path is written by deviceTreeView_AfterSelect on every selection of a node host.
            // It is split on backslashes and matched segment by segment starting at the children
            // of the first root: "A\B\C" descends into child "A", then "B", then selects "C".
            string lastObjectName = (string)AppDataStorage.GetData("AddUILastPath", "");
            if (mNodeTreeView.Nodes.Count > 0 && lastObjectName != null)
            {
                FindNextNode(mNodeTreeView.Nodes[0], lastObjectName.Split('\\'), 0);
            }
        }

        public void EditReference(IConfig config, ThemeObjectReference refrence, Type uiTypeFilter)
        {
            mConfig = config;
            Reference = refrence;
            TypeFilter = uiTypeFilter;
            buttonAdd.Text = "Edit";
            HideUnsupportedNodes(mNodeTreeView.Nodes[0], uiTypeFilter);
            // Selecting the stored path fires deviceTreeView_AfterSelect; because that path equals
            // Reference.ObjectName, the passed reference and its extended parameters are kept.
            if (Reference.ObjectName != null && mNodeTreeView.Nodes.Count > 0)
            {
                FindNextNode(mNodeTreeView.Nodes[0], Reference.ObjectName.Split('\\'), 0);
            }
        }

        /// <summary>
        /// Works bottom-up, from the last child to the first, so removing a child does not shift
        /// the indices still to be visited. A node is removed only when its own type is unsupported
        /// and no children remain after pruning, so ancestors of supported nodes stay in the tree.
        /// </summary>
        public void HideUnsupportedNodes(TreeNode treeNode, Type compatibleType)
        {
            for (int index = treeNode.Nodes.Count - 1; index >= 0; index--)
            {
                TreeNode childNode = treeNode.Nodes[index];
                HideUnsupportedNodes(childNode, compatibleType);
            }
            if (!TreeNodeContainsCompatibleType((NodeHost)treeNode.Tag, compatibleType) && treeNode.Nodes.Count == 0)
            {
                treeNode.Remove();
            }
        }

        public bool TreeNodeContainsCompatibleType(NodeHost cmoh, Type compatibleType)
        {
            // Compatibility is decided by comparing type strings, not Type objects.
            string compatibleObjectType = Reflector.GetTypeString(compatibleType);
            return NamespaceBrowser.ObjectSupportsControlType(cmoh.NodeObject.TypeString, compatibleObjectType);
        }

        /// <summary>
        /// Depth-first match of one path segment per tree level; it returns true once a node
        /// matching the last segment is selected, and false if any segment has no matching child.
        /// </summary>
        private bool FindNextNode(TreeNode dhMain, string[] pathStrings, int level)
        {
            foreach (TreeNode childNode in dhMain.Nodes)
            {
                if (childNode.Text == pathStrings[level])
                {
                    if(level == (pathStrings.Length - 1) && childNode.Text == pathStrings[level])
                    {
                        mNodeTreeView.SelectedNode = childNode;
                        return true;
                    }
                    else
                    {
                        level++;
                        if(FindNextNode(childNode, pathStrings, level) == true)
                        {
                            return true;
                        }
                    }

                }
            }
            return false;
        }

        #region Events

        private void deviceTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Add starts disabled, so it stays off for nodes without a NodeHost tag or without
            // available controls.
            buttonAdd.Enabled = false;
            if (mNodeTreeView.SelectedNode == null)
            {
                return;
            }
            object node = mNodeTreeView.SelectedNode.Tag;
            if (node is NodeHost)
            {
                NodeHost nh = (NodeHost)node;
                AppDataStorage.SetData("AddUILastPath", nh.Path);
                bool enable = ((NodeHost)node).NodeTypeInfo.GetAvailableControls().Count > 0;
                buttonAdd.Enabled = enable;
                if (enable && ((NodeHost)node).Path != Reference.ObjectName)
                {
                    Reference = new ThemeObjectReference();
                    Reference.ReferencedHost = (NodeHost)node;
                    
                    if(Reference.ReferencedHost != null)
                    {
                        // A new reference gets plot settings that match its log kind, with the
                        // legend defaulting to the node name; existing settings are kept only if
                        // they are already of that kind.
                        if(Reference.ReferencedHost.NodeObject.TypeString.Contains("AnalogLog"))
                        {
                            if(!(Reference.ExtendedParameters is RenriLia.Tasks.Controls.PlotData.AnalogPlotDataUI))
                            {
                                //reset the extended data
                                Reference.ExtendedParameters = new RenriLia.Tasks.Controls.PlotData.AnalogPlotDataUI();
                                ((RenriLia.Tasks.Controls.PlotData.AnalogPlotDataUI)Reference.ExtendedParameters).LegendText = Reference.ReferencedHost.Name;
                            }
                            
                        }
                        if (Reference.ReferencedHost.NodeObject.TypeString.Contains("CounterLog"))
                        {
                            if (!(Reference.ExtendedParameters is RenriLia.Tasks.Controls.PlotData.CounterPlotDataUI))
                            {
                                //reset the extended data
                                Reference.ExtendedParameters = new RenriLia.Tasks.Controls.PlotData.CounterPlotDataUI();
                                ((RenriLia.Tasks.Controls.PlotData.CounterPlotDataUI)Reference.ExtendedParameters).LegendText = Reference.ReferencedHost.Name;
                            }

                        }
                    }
                    

                }
            }
        }

        private void AddUI_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void deviceTreeView_DoubleClick(object sender, EventArgs e)
        {
            // Only fires when a supported node is selected; setting DialogResult closes the modal
            // dialog as if Add were pressed.
            if (buttonAdd.Enabled)
            {
                DialogResult = DialogResult.OK;
            }
        }

        #endregion
    }
}
