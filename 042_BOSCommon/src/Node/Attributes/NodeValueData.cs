using System;
using System.Reflection;
using System.Runtime.Serialization;
using BOSCommon.Node.Common;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// One value of a node: its name and value, and (when read from a live node) its
    /// attribute. A node stores its persisted values as a list of these; IConvertValues gets that
    /// list on load to migrate data of older versions.
    /// </summary>
    [Serializable]
    public partial class NodeValueData : NodeData<NodeValueAttribute>
    {
        public NodeValueData(string name, object value) : base(name, value)
        {
        }

        /// <summary>The value of the property on the node, with its current value and attribute.</summary>
        public NodeValueData(PropertyInfo info, NodeBase node) : base(info, node)
        {
            ValueType = info.PropertyType;
            mNode = node;
        }

        public NodeValueData(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
