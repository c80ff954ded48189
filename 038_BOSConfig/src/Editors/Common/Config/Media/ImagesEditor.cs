using System.Linq;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig.Editors.Common.Config.Helpers;

namespace BOSConfig.Editors.Common.Config.Media
{
    /// <summary>Picks an image of the configuration's images folder (General\Files\Images); SelectedItem is the reference to it.</summary>
    public class ImagesEditor : Form
    {
        private readonly TreeView mTree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, Name = "treeImages" };
        // Mono's tree forgets its selected node once the dialog is closed, so the choice is kept here.
        private NodeHost mSelected;

        public ImagesEditor()
        {
            Name = "ImagesEditor";
            Text = "Images";
            ClientSize = new Size(360, 420);
            Controls.Add(mTree);
            DialogButtons.Add(this);
            mTree.AfterSelect += (s, e) => mSelected = e.Node?.Tag as NodeHost;
            mTree.NodeMouseDoubleClick += (s, e) =>
            {
                DialogResult = DialogResult.OK;
                Close();
            };
        }

        /// <summary>The image chosen (relative to the images folder); null when a folder or nothing is selected.</summary>
        public ImageReference SelectedItem => mSelected?.NodeObject is IMediaFile
            ? new ImageReference(mSelected.Path.Substring(ImageReference.ImagesPath.Length + 1)) { ReferencedHost = mSelected }
            : null;

        /// <summary>Shows the images of the session's configuration and selects the current one (the same images for any setting: propertyName, the grid's row, does not change them).</summary>
        public void ShowData(IConfig config, ImageReference current, string propertyName = null)
        {
            mTree.Nodes.Clear();
            NodeHost images = config.Configuration?.GetNode(ImageReference.ImagesPath);
            if (images == null)
            {
                return;
            }

            TreeNode root = Add(mTree.Nodes, images);
            root.Expand();
            string path = current?.ReferencedHost?.Path;
            mTree.SelectedNode = path == null ? root : Find(root, path) ?? root;
        }

        private static TreeNode Add(TreeNodeCollection nodes, NodeHost host)
        {
            TreeNode node = nodes.Add(host.Name);
            node.Tag = host;
            foreach (NodeHost child in host.GetChildren())
            {
                Add(node.Nodes, child);
            }

            return node;
        }

        private static TreeNode Find(TreeNode node, string path)
        {
            return ((NodeHost)node.Tag).Path == path ? node : node.Nodes.Cast<TreeNode>().Select(n => Find(n, path)).FirstOrDefault(n => n != null);
        }
    }
}
