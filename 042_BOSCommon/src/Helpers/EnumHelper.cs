using System;
using System.ComponentModel;
using System.Reflection;

namespace BOSCommon.Helpers
{
    /// <summary>Texts of enum members.</summary>
    public static class EnumHelper
    {
        /// <summary>
        /// The member's [Description] text, or its name when it has none (e.g. a device type's
        /// "action.devices.types.LIGHT", an Alexa asset id "Alexa.Setting.Opening").
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            if (value == null)
            {
                return null;
            }
            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name);
            DescriptionAttribute attribute = field?.GetCustomAttribute<DescriptionAttribute>(false);
            return attribute?.Description ?? name;
        }
    }
}
