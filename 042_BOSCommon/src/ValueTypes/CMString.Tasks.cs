using System;
using System.Globalization;
using BOSCommon.Node.Common;
using BOSCommon.References;

namespace BOSCommon.ValueTypes
{
    public partial class CMString
    {
        /// <summary>
        /// No text is set.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(Text);

        /// <summary>
        /// The text a message shows for the value of its placeholder number index: an enum mode
        /// as its text, numbers and dates in the server's culture.
        /// The message is passed along so a converter may also rewrite it.
        /// </summary>
        public static string ConvertValueToString(object value, ValueReference reference, NodeHost host, int index, ref string message)
        {
            switch (value)
            {
                case null:
                    return string.Empty;
                case BOSEnum enumValue:
                    return enumValue.ToString();
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.CurrentCulture);
                default:
                    return value.ToString();
            }
        }
    }
}
