namespace BOSCommon.Node.Common
{
    /// <summary>
    /// A node standing in for a stored node whose type could not be loaded
    /// (BosSerializer.UnresolvedNodeType). It keeps the stored node as JSON so that saving the
    /// configuration writes it back unchanged.
    /// </summary>
    public interface IUnresolvedNode
    {
        /// <summary>The stored node: JSON object {"Type": type name, "NodeObject": stored data}.</summary>
        string UnresolvedNodeObject { get; set; }
    }
}
