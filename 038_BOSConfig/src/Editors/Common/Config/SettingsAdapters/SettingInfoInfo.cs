using System.Reflection;
using BOSCommon.Object.Attributes;

namespace BOSConfig.Editors.Common.Config.SettingsAdapters
{
    /// <summary>One [SettingInfo] property of a settings object: its name, attribute and property.</summary>
    public class SettingInfoInfo
    {
        public SettingInfoInfo(string name, SettingInfoAttribute attribute, PropertyInfo property)
        {
            Name = name;
            Attribute = attribute;
            Property = property;
        }

        public string Name { get; }

        public SettingInfoAttribute Attribute { get; }

        public PropertyInfo Property { get; }
    }
}
