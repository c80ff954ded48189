using System;
using System.Reflection;
using System.Runtime.Serialization;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Common;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// A named value of a node (a setting or a value), stored with the exact type of its value
    /// so that it reads back as that type.
    /// </summary>
    [Serializable]
    public abstract class NodeData : ISerializable
    {
        protected NodeData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        protected NodeData(SerializationInfo info, StreamingContext context)
        {
            Name = info.GetString("Name");
            Value = BosSerializer.GetTypedValue(info, "Value");
        }

        /// <summary>Property name.</summary>
        public string Name { get; set; }

        /// <summary>The value.</summary>
        public object Value { get; set; }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", Name);
            BosSerializer.AddTypedValue(info, "Value", Value);
        }

        public override string ToString()
        {
            return Name + " = " + Value;
        }
    }

    /// <summary>A NodeData that, when read from a live node, also carries the property's attribute.</summary>
    [Serializable]
    public abstract class NodeData<TAttribute> : NodeData
        where TAttribute : Attribute
    {
        protected NodeData(string name, object value) : base(name, value)
        {
        }

        /// <summary>The property on the node, with its current value and attribute.</summary>
        protected NodeData(PropertyInfo info, NodeBase node) : base(info.Name, info.CanRead ? info.GetValue(node, null) : null)
        {
            Attribute = info.GetCustomAttribute<TAttribute>(true);
        }

        protected NodeData(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>The property's attribute; null for data read from storage.</summary>
        public TAttribute Attribute { get; }
    }
}
