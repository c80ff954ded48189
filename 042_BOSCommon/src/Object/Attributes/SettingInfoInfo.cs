using System.Reflection;

namespace BOSCommon.Object.Attributes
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
