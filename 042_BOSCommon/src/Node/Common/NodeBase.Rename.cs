namespace BOSCommon.Node.Common
{
    public partial class NodeBase
    {
        /// <summary>
        /// Called after the node's host was renamed, so a node that shows its name (a theme panel's
        /// text) can follow it.
        /// </summary>
        public virtual void Rename()
        {
        }
    }
}
