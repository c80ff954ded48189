using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace BOSCommon.Data.Converters
{
    /// <summary>
    /// Enum converter that shows each member by its [Description] text (the member's name when it
    /// has none) and reads it back from that text.
    /// </summary>
    public class DescriptionEnumConverter : EnumConverter
    {
        private readonly Type mEnumType;

        public DescriptionEnumConverter(Type type) : base(type)
        {
            mEnumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && mEnumType.IsInstanceOfType(value))
            {
                FieldInfo field = mEnumType.GetField(Enum.GetName(mEnumType, value) ?? "");
                DescriptionAttribute description = field?.GetCustomAttribute<DescriptionAttribute>();
                if (description != null)
                    return description.Description;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                foreach (FieldInfo field in mEnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.GetCustomAttribute<DescriptionAttribute>()?.Description == text)
                        return field.GetValue(null);
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
