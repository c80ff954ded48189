using System;
using System.Reflection;
using System.Runtime.Serialization;
using BOSCommon.Node.Common;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// One setting of a node: its name and value, and (when read from a live node) its
    /// attribute. A node stores its settings as a list of these; IConvertSettings gets that
    /// list on load to migrate data of older versions.
    /// </summary>
    [Serializable]
    public partial class NodeSettingData : NodeData<NodeSettingAttribute>
    {
        /// <summary>An entry a converter fills in (Name, Value, ValueType).</summary>
        public NodeSettingData() : base(null, null)
        {
        }

        public NodeSettingData(string name, object value) : base(name, value)
        {
        }

        /// <summary>The setting of the property on the node, with its current value and attribute.</summary>
        public NodeSettingData(PropertyInfo info, NodeBase node) : base(info, node)
        {
            Property = info;
            NodeObject = node;
            ValueType = info.PropertyType;
        }

        public NodeSettingData(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [NonSerialized]
        private Type mValueType;

        /// <summary>
        /// Type of the value: the one set (by a converter that adds a setting of a new type, or for
        /// a live setting its property's type), else the stored value's own type.
        /// </summary>
        public Type ValueType
        {
            get { return mValueType ?? Value?.GetType(); }
            set { mValueType = value; }
        }
    }
}
