using System;

namespace BOSCommon.XNa
{
    /// <summary>
    /// Members of newer .NET that the data points call and .NET Framework 4.8 lacks:
    /// Enum.TryParse(Type, string, out object).
    /// </summary>
    internal static class NetFrameworkCompatibility
    {
        extension(Enum)
        {
            /// <summary>The enum member of the type named by the text (case-sensitive); false when there is none.</summary>
            public static bool TryParse(Type enumType, string value, out object result)
            {
                result = null;
                if (value == null || !Enum.IsDefined(enumType, value))
                {
                    return false;
                }

                result = Enum.Parse(enumType, value);
                return true;
            }
        }
    }
}
