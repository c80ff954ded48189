namespace BOSCommon.Node.Common
{
    public partial class NodeBase
    {
        /// <summary>
        /// Called on the node and each node below it when it is deleted from the configuration,
        /// while it still sits in the tree.
        /// </summary>
        public virtual void OnDeleted()
        {
        }
    }
}
