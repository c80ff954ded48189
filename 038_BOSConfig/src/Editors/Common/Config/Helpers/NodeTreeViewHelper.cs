namespace BOSConfig.Editors.Common.Config.Helpers
{
    /// <summary>What is being dragged out of a node tree view (a TreeNode), for drop targets in other windows.</summary>
    public static class NodeTreeViewHelper
    {
        public static object DraggedObject { get; set; }
    }
}
