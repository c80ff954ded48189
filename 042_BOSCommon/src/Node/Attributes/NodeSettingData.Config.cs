using System;
using System.Reflection;
using BOSCommon.Config;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Common;

namespace BOSCommon.Node.Attributes
{
    /// <summary>What the configurator's settings grid needs of a setting read from a live node.</summary>
    public partial class NodeSettingData
    {
        /// <summary>The setting's property; null for data read from storage.</summary>
        public PropertyInfo Property { get; private set; }

        /// <summary>The node the setting was read from; null for data read from storage.</summary>
        public NodeBase NodeObject { get; private set; }

        /// <summary>When the data was read from the node.</summary>
        public DateTime LastChange { get; private set; } = DateTime.Now;

        /// <summary>The value type's name ("Namespace.Type, Assembly").</summary>
        public string Type => ValueType == null ? null : BosSerializer.GetTypeName(ValueType);

        public string DisplayName => Attribute?.GetDisplayName(Name) ?? Name;

        /// <summary>Takes a new value (the node itself is set by NodeHost.SetSetting).</summary>
        public void SetValue(object value)
        {
            Value = value;
            LastChange = DateTime.Now;
        }

        /// <summary>
        /// An instance of the setting's own editor ([NodeSetting] Editor, a type name below the
        /// editors' namespace such as "General.TypeEditors.COMPortSelector", see ConfigEditorTypes;
        /// else the value type's [Editor]; else its panel, [NodeSetting] ConfigControl), or null
        /// when it has none or the editor's part is not loaded. A panel made for a value type (a
        /// variable group's list of members) is given the type of the node's Value.
        /// </summary>
        public object GetEditor()
        {
            System.Type type = ConfigEditorTypes.Find(Attribute?.Editor)
                ?? ConfigEditorTypes.Find(ValueType?.GetCustomAttribute<BOSCommon.Object.Attributes.EditorAttribute>(true)?.Editor)
                ?? ConfigEditorTypes.Find(Attribute?.ConfigControl);
            return type == null ? null : type.GetConstructor(System.Type.EmptyTypes) != null ? Activator.CreateInstance(type) : Activator.CreateInstance(type, NodeObject?.Host?.GetValueType("Value"));
        }
    }
}
