using BOSCommon.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace RenriLia.Matter.Helpers
{
    public static class EnumHelper
    {
        /// <summary>
        /// Get a list of descriptions for each flag in a flags enum value.
        /// Description comes either from the <see cref="DescriptionAttribute"/> on the enum value or the name of the enum value itself, split by camel case
        /// </summary>
        public static List<string> GetFlagsDescriptions<T>(T flagsEnum) where T : Enum
        {
            var result = new List<string>();

            // Enum.GetValues lists members in ascending value order, which sets the order of the
            // descriptions.
            foreach (T enumValue in Enum.GetValues(typeof(T)))
            { 
                // HasFlag also matches a zero-valued member for every input, so a "None"-style
                // member is listed only when the value itself has no flags set.
                if (flagsEnum.HasFlag(enumValue)
                    && (EqualityComparer<T>.Default.Equals(flagsEnum, default(T)) || !EqualityComparer<T>.Default.Equals(enumValue, default(T))))
                {
                    result.Add(GetEnumDescription(enumValue));
                }
            }

            return result;
        }

        /// <summary>
        /// Get a string with descriptions for each flag in a flags enum value.
        /// Description comes either from the <see cref="DescriptionAttribute"/> on the enum value or the name of the enum value itself, split by camel case
        /// </summary>
        public static string GetFlagsDescriptionsString<T>(this T flagsEnum) where T : Enum
        {
            var flagDescriptions = GetFlagsDescriptions(flagsEnum);

            // An empty list reads as "None" instead of an empty string.
            if(flagDescriptions.Count > 0)
            {
                return string.Join(", ", flagDescriptions);
            }

            return "None";
        }

        private static string GetEnumDescription<T>(T value) where T: Enum
        {
            try
            {
                var enumName = Enum.GetName(typeof(T), value);
                // Combined values that match no single member have no name, and land in the error
                // text below.
                var descriptionAttribute = enumName == null ? null : typeof(T).GetField(enumName);

                if(enumName == null || descriptionAttribute == null)
                {
                    return "Error getting Enum description";
                }


                // A DescriptionAttribute wins; otherwise the member name is split on camel case.
                return Attribute.GetCustomAttribute(descriptionAttribute, typeof(DescriptionAttribute)) is DescriptionAttribute attribute
                    ? attribute.Description
                    : NameCapitalizer.SplitCamelCase(enumName);
            }
            catch (Exception)
            {
                // Reflection failures become a fixed text, so formatting never throws to the
                // caller.
                return "Error getting Enum description";
            }
        }
    }
}
