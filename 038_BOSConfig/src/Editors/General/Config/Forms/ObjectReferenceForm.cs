using System.Collections.Generic;
using System.Linq;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.References.Common;
using BOSConfig.Editors.Common.Config.Helpers;

namespace BOSConfig.Editors.General.Config.Forms
{
    /// <summary>
    /// Picks a node below root whose type is one of the types given (all types when none are);
    /// SelectedDeviceName is its path after OK.
    /// </summary>
    public class ObjectReferenceForm : Form
    {
        private readonly TreeView mTree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, Name = "treeObjects" };
        private readonly List<string> mTypes;

        public ObjectReferenceForm(IConfig config, NodeHost root, object value, List<string> types)
        {
            mTypes = types ?? new List<string>();
            Name = "ObjectReferenceForm";
            Text = "Select object";
            ClientSize = new Size(400, 480);
            Controls.Add(mTree);
            Button ok = DialogButtons.Add(this);
            ok.Enabled = false;
            mTree.AfterSelect += (s, e) =>
            {
                ok.Enabled = IsSelectable(e.Node.Tag as NodeHost);
                SelectedDeviceName = (e.Node.Tag as NodeHost)?.Path;
            };

            if (root != null)
            {
                Add(mTree.Nodes, root)?.Expand();
            }

            string current = (value as ReferenceBase)?.ReferencedHost?.Path;
            if (current != null)
            {
                mTree.SelectedNode = All(mTree.Nodes).FirstOrDefault(n => ((NodeHost)n.Tag).Path == current);
            }
        }

        /// <summary>Path of the node chosen (kept as it is selected: Mono's tree forgets its selection when the dialog closes).</summary>
        public string SelectedDeviceName { get; private set; }

        private bool IsSelectable(NodeHost host)
        {
            return host?.NodeObject != null && (mTypes.Count == 0 || mTypes.Contains(host.NodeObject.TypeString));
        }

        /// <summary>Adds the host when it or a node below it can be chosen.</summary>
        private TreeNode Add(TreeNodeCollection nodes, NodeHost host)
        {
            if (!host.Any(IsSelectable))
            {
                return null;
            }

            TreeNode node = nodes.Add(host.Name);
            node.Tag = host;
            foreach (NodeHost child in host.GetChildren())
            {
                Add(node.Nodes, child);
            }

            return node;
        }

        private static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
        }
    }
}
