using System;
using System.Reflection;
using System.Runtime.Serialization;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Common;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// One setting of a node: its name and value, and (when read from a live node) its
    /// attribute. A node stores its settings as a list of these; IConvertSettings gets that list
    /// on load to migrate settings of older versions.
    /// </summary>
    [Serializable]
    public class NodeSettingData : ISerializable
    {
        public NodeSettingData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>The setting of the property on the node, with its current value.</summary>
        public NodeSettingData(PropertyInfo info, NodeBase node)
        {
            Name = info.Name;
            Attribute = info.GetCustomAttribute<NodeSettingAttribute>(true);
            Value = info.CanRead ? info.GetValue(node, null) : null;
        }

        public NodeSettingData(SerializationInfo info, StreamingContext context)
        {
            Name = info.GetString("Name");
            Value = BosSerializer.GetTypedValue(info, "Value");
        }

        /// <summary>Property name of the setting.</summary>
        public string Name { get; set; }

        /// <summary>The setting's value.</summary>
        public object Value { get; set; }

        /// <summary>The setting's attribute; null for data read from storage.</summary>
        public NodeSettingAttribute Attribute { get; }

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
