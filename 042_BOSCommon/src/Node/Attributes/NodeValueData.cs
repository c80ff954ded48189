using System;
using System.Reflection;
using System.Runtime.Serialization;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Common;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// One value of a node: its name and value, and (when read from a live node) its
    /// attribute. A node stores its persisted values as a list of these; IConvertValues gets that list
    /// on load to migrate values of older versions.
    /// </summary>
    [Serializable]
    public class NodeValueData : ISerializable
    {
        public NodeValueData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>The value of the property on the node, with its current value.</summary>
        public NodeValueData(PropertyInfo info, NodeBase node)
        {
            Name = info.Name;
            Attribute = info.GetCustomAttribute<NodeValueAttribute>(true);
            Value = info.CanRead ? info.GetValue(node, null) : null;
        }

        public NodeValueData(SerializationInfo info, StreamingContext context)
        {
            Name = info.GetString("Name");
            Value = BosSerializer.GetTypedValue(info, "Value");
        }

        /// <summary>Property name of the value.</summary>
        public string Name { get; set; }

        /// <summary>The value.</summary>
        public object Value { get; set; }

        /// <summary>The value's attribute; null for data read from storage.</summary>
        public NodeValueAttribute Attribute { get; }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", Name);
            BosSerializer.AddTypedValue(info, "Value", Value);
        }

        public override string ToString()
        {
            return Name + " = " + Value;
        }
    }
}
