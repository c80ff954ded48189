namespace BOSCommon.Node.Common
{
    /// <summary>The values ([NodeValue]) of one node with the node's Id (the value pickers match them to the session's tree by it).</summary>
    public class NodeValueWithId : NodeValueList
    {
        public NodeValueWithId(NodeHost host)
            : base(host.Path, host.NodeObject.NodeValues)
        {
            Id = host.Id;
        }

        public long Id { get; }
    }
}
