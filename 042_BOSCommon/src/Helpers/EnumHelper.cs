using System;
using System.ComponentModel;
using System.Reflection;

namespace BOSCommon.Helpers
{
    /// <summary>
    /// Texts of enum members for people: the member's [Description], or its name.
    /// </summary>
    public static class EnumHelper
    {
        public static string GetEnumDescription(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute description = field?.GetCustomAttribute<DescriptionAttribute>();
            return description?.Description ?? value.ToString();
        }
    }
}
