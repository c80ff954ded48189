using System;
using BOSCommon.Helpers;

namespace ObdaLio.Common
{
    /// <summary>Enum texts as the interfaces write them (AssetSetting.GetEnumDescription()).</summary>
    public static class EnumExtensions
    {
        /// <summary>The member's [Description] (an Alexa asset or action id), else its name.</summary>
        public static string GetEnumDescription(this Enum value)
        {
            return EnumHelper.GetEnumDescription(value);
        }
    }
}
