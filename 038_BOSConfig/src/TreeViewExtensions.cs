/*
 * Saves and restores which tree nodes are expanded, keyed by each node's Tag text, so the
 * expansion state can be reapplied after the tree is rebuilt. Both methods visit every node
 * through Descendants, a lazy depth-first walk that yields each parent before its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BOSConfig;

public static class TreeViewExtensions
{
    public static List<string> GetExpansionState(this TreeNodeCollection nodes)
    {
        // Every node needs a non-null Tag, otherwise ToString throws.
        return (from n in nodes.Descendants() where n.IsExpanded select n.Tag.ToString()).ToList();
    }

    public static void SetExpansionState(this TreeNodeCollection nodes, List<string> savedExpansionState)
    {
        HashSet<string> expanded = new(savedExpansionState);

        // Nodes whose Tag text is the same are all expanded.
        foreach (var n in from n in nodes.Descendants() where expanded.Contains(n.Tag.ToString() ?? string.Empty) select n)
            n.Expand();
    }

    public static IEnumerable<TreeNode> Descendants(this TreeNodeCollection c)
    {
        foreach (TreeNode node in c.OfType<TreeNode>())
        {
            yield return node;
            foreach (TreeNode d in node.Nodes.Descendants())
                yield return d;
        }
    }
}
