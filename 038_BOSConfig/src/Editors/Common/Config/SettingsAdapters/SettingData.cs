using System.Reflection;
using BOSCommon.Config;
using BOSCommon.Object.Attributes;

namespace BOSConfig.Editors.Common.Config.SettingsAdapters
{
    /// <summary>
    /// One setting of a settings object (not a node) as GenericSettingsInfoGridAdapter shows it:
    /// the attribute's texts and flags, and the value read from and written to the object.
    /// </summary>
    public class SettingData
    {
        private readonly SettingInfoInfo mInfo;
        private readonly object mObject;

        public SettingData(SettingInfoInfo info, object obj)
        {
            mInfo = info;
            mObject = obj;
            UpdateValueFromPropertyInfo();
        }

        public string Name => mInfo.Name;

        public string DisplayName => mInfo.Attribute.GetDisplayName(mInfo.Name);

        public string Description => mInfo.Attribute.Description;

        public string Category => mInfo.Attribute.Category;

        public bool ReadOnly => mInfo.Attribute.ReadOnly || !mInfo.Property.CanWrite;

        public bool Hidden => mInfo.Attribute.Hidden;

        public bool PasswordField => mInfo.Attribute.PasswordField;

        public string Validator => mInfo.Attribute.Validator;

        public string ConfigControl => mInfo.Attribute.ConfigControl;

        public string FilterPropertyName => mInfo.Attribute.FilterPropertyName;

        public object FilterPropertyValue => mInfo.Attribute.FilterPropertyValue;

        /// <summary>The types ("Namespace.Type, Assembly") an object reference of this setting may point at ([SettingInfo] ObjectReferenceTypeFilter, ';' separated).</summary>
        public List<string> ObjectReferenceTypes => mInfo.Attribute.ObjectReferenceTypeFilter?.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();

        public Type ValueType => mInfo.Property.PropertyType;

        public object Value { get; private set; }

        /// <summary>Reads the value from the object again.</summary>
        public void UpdateValueFromPropertyInfo()
        {
            Value = mInfo.Property.GetValue(mObject, null);
        }

        /// <summary>Writes the value to the object.</summary>
        public void SetValue(object value)
        {
            mInfo.Property.SetValue(mObject, value, null);
            Value = value;
        }

        /// <summary>The setting's own editor ([SettingInfo] Editor), or null.</summary>
        public object GetEditor()
        {
            Type type = ConfigEditorTypes.Find(mInfo.Attribute.Editor);
            return type == null ? null : Activator.CreateInstance(type);
        }
    }
}
