using System;
using System.Runtime.Serialization;
using BOSCommon.References.Common;

namespace BOSCommon.References
{
    /// <summary>
    /// Reference to a node of the tree, filtered in the configurator by ObjectReferenceTypeFilter.
    /// </summary>
    [Serializable]
    public partial class NodeReference : ReferenceBase
    {
        public NodeReference()
        {
        }

        public NodeReference(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }
    }
}
