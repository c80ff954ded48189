namespace BOSCommon.References
{
    public partial class NodeReference
    {
        /// <summary>A reference to the node at <paramref name="objectName"/> (its path).</summary>
        public NodeReference(string objectName)
        {
            ObjectName = objectName;
        }
    }
}
