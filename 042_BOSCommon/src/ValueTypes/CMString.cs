using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using BOSCommon.Helpers.Translations;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace BOSCommon.ValueTypes
{
    /// <summary>
    /// A message text that is translated for its reader and may show live values: {0}, {1}, ...
    /// stand for the values of References[0], References[1], ... It is a HostObject so that its
    /// references are resolved with the node that holds it.
    /// </summary>
    [Serializable]
    public partial class CMString : HostObject
    {
        public CMString()
        {
            Text = string.Empty;
            References = new List<ValueReference>();
        }

        public CMString(string text) : this()
        {
            Text = text;
        }

        public CMString(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [SettingInfo]
        public string Text { get; set; }

        [SettingInfo]
        public List<ValueReference> References { get; set; }

        /// <summary>The text translated into the culture's language, with the values filled in.</summary>
        public string GetTranslatedString(CultureInfo culture)
        {
            return Format(Translator.Translate(Text, culture), culture);
        }

        /// <summary>The text with the values filled in, untranslated.</summary>
        public override string ToString()
        {
            return Format(Text, CultureInfo.CurrentCulture);
        }

        private string Format(string text, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(text) || References == null || References.Count == 0)
                return text ?? string.Empty;

            for (int i = 0; i < References.Count; i++)
            {
                object value = References[i]?.Value;
                text = text.Replace("{" + i + "}", Convert.ToString(value, culture) ?? "");
            }
            return text;
        }
    }
}
