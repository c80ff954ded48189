using System;
using System.Linq;
using System.Reflection;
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
        /// editors' namespace such as "General.TypeEditors.COMPortSelector"), or null when it has
        /// none or the editor's part is not loaded.
        /// </summary>
        public object GetEditor()
        {
            string editor = Attribute?.Editor;
            if (string.IsNullOrEmpty(editor))
            {
                return null;
            }

            System.Type type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(GetTypes)
                .FirstOrDefault(t => t.FullName != null && t.FullName.EndsWith("." + editor, StringComparison.Ordinal) && t.GetConstructor(System.Type.EmptyTypes) != null);
            return type == null ? null : Activator.CreateInstance(type);
        }

        private static System.Type[] GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
