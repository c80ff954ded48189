using System.Collections;

namespace BOSConfig.Editors.Common.Config.Helpers
{
    public class NamespaceSorter : IComparer
    {
        public int Compare(object? x, object? y)
        {
            // Cast x and y to TreeNode
            if (x is not TreeNode nodeX || y is not TreeNode nodeY)
                return 0;

            // Ensure that the Tag is not null
            if (nodeX.Tag == null || nodeY.Tag == null)
                return 0;
            
            // Top-level children keep their current order; the difference of two small indexes
            // cannot overflow.
            if (nodeX.Level == 1 && nodeY.Level == 1)
            {
                return nodeX.Index - nodeY.Index;
            }

            // Default alphabetical comparison by Text
            return string.CompareOrdinal(nodeX.Text, nodeY.Text);
        }
    }
}
