/*
 * Orders the nodes of the configuration tree for a TreeView sorter. Children of a Building node
 * and of a General node follow the fixed name lists below. Under the General Templates, Files and
 * API paths, media folders come before the files beside them. Other hosted nodes keep their host
 * Index order, and everything else falls back to case-insensitive text. Compare picks the rule
 * from the parent's Tag and the first node's Tag, then either hands the matching order table to
 * CompareNodes or compares the nodes directly.
 */
using System.Collections;
using BOSCommon.Node.Common;
using DorroFen;
using DorroFen.MediaFile;

namespace BOSConfig.Editors.Common.Config.Helpers
{
    public class ConfigTreeViewSorter : IComparer
    {
        /// <summary>
        /// Rank of the child names under a Building node; a child's position in this list is its
        /// sort key, so moving an entry moves that child in the tree.
        /// </summary>
        private static readonly List<string> BuildingSubnodeOrder = new List<string>
        {
            "General",
            "Devices",
            "Tasks",
            "Themes",
            "Areas"
        };

        /// <summary>
        /// Same role for the children of a General node; for example "Users" (index 2) sorts before
        /// "Time" (index 7).
        /// </summary>
        private static readonly List<string> GeneralSubnodeOrder = new List<string>
        {
            "Jigsaw",
            "Colibri",
            "Users",
            "Messaging",
            "Translations",
            "Templates",
            "Files",
            "Time",
            "Sun",
            "Web",
            "API"
        };

        // creates a lookup table (Dictionary<string,int>)
        // that maps each name in the list to its zero-based position (index)
        private static Dictionary<string, int> ToDictionary(List<string> subnodes)
        {
            return subnodes.Select((name, index) => new  { name, index}).ToDictionary(item => item.name, item => item.index);
        }

        public int Compare(object x, object y) {
            // Non-TreeNode values and root nodes (no parent) compare by their ToString text,
            // ignoring case; a null side becomes a null string, which string.Compare puts first.
            if (x is not TreeNode nodeX || nodeX.Parent == null)
                return string.Compare(x?.ToString(), y?.ToString(), StringComparison.OrdinalIgnoreCase);
            if (y is not TreeNode nodeY)
                return string.Compare(x?.ToString(), y?.ToString(), StringComparison.OrdinalIgnoreCase);

            // Only nodeX's parent is inspected, so the rule relies on both nodes being siblings,
            // which is how a TreeView sorter compares them.
            if (nodeX.Parent.Tag is NodeHost hostX && hostX.NodeObject is Building building)
            {
                // The table is rebuilt from the list on every comparison.
                Dictionary<string, int> order = ToDictionary(BuildingSubnodeOrder);
                return CompareNodes(order, nodeX, nodeY);
            }
            
            if (nodeX.Parent.Tag is NodeHost hostY && hostY.NodeObject is DorroFen.General general)
            {
                Dictionary<string, int> order = ToDictionary(GeneralSubnodeOrder);
                return CompareNodes(order, nodeX, nodeY);
            }
            
            if (nodeX.Tag is NodeHost nodeHostX)
            {
                // The path prefixes select the media subtrees. Inside them a folder sorts before a
                // file of the same kind (image or sound), and every other pair sorts by Text.
                // nodeY.Tag is cast without a check, so it is expected to be a NodeHost here or
                // the cast throws.
                if (nodeHostX.Path.StartsWith(@"General\Templates") || nodeHostX.Path.StartsWith(@"General\Files") || nodeHostX.Path.StartsWith(@"General\API"))
                {
                    NodeHost nodeHostY = (NodeHost)nodeY.Tag;
                    if (nodeHostX.NodeObject is ImageFolder && nodeHostY.NodeObject is ImageFile)
                        return -1;
                    if (nodeHostY.NodeObject is ImageFolder && nodeHostX.NodeObject is ImageFile)
                        return 1;
                    if (nodeHostX.NodeObject is SoundFolder && nodeHostY.NodeObject is SoundFile)
                        return -1;
                    if (nodeHostY.NodeObject is SoundFolder && nodeHostX.NodeObject is SoundFile)
                        return 1;
                    return string.Compare(nodeX.Text, nodeY.Text, StringComparison.OrdinalIgnoreCase);
                }
            }
            // For other node types, use NodeIndex if both nodes are NodeHost
            if (nodeX.Tag is NodeHost hostA && nodeY.Tag is NodeHost hostB)
            {
                // Compare NodeIndex if the parent's tag is also a NodeHost
                if (nodeX.Parent?.Tag is NodeHost)
                {
                    // Ascending host Index keeps siblings in their stored order, e.g. Index 0
                    // before Index 3.
                    return hostA.Index.CompareTo(hostB.Index);
                }
            }
            // Hosted nodes outside the rules above, or nodes without a NodeHost tag, sort by their
            // text, ignoring case.
            return string.Compare(nodeX.ToString(), nodeY.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Listed names sort by list index, a listed name always precedes an unlisted one, and two
        /// unlisted names sort by Text ignoring case. The dictionary lookup is case-sensitive.
        /// Example with GeneralSubnodeOrder: "Web" (9) vs "Files" (6) gives 1, so Files comes
        /// first. "Custom" vs "API" also gives 1, because only API is listed.
        /// </summary>
        private static int CompareNodes(Dictionary<string,int> order, TreeNode nodeX, TreeNode nodeY)
        {
            bool isIndexedX = order.TryGetValue(nodeX.Text, out int indexX);
            bool isIndexedY = order.TryGetValue(nodeY.Text, out int indexY);
            if (isIndexedX && isIndexedY)
                return indexX.CompareTo(indexY);
            if (isIndexedX)
                return -1;
            if (isIndexedY)
                return 1;
            return string.Compare(nodeX.Text, nodeY.Text, StringComparison.OrdinalIgnoreCase);
        }
    }
}
