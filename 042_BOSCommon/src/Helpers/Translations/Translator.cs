using System.Globalization;
using System.Linq;
using BOSCommon.Translations;

namespace BOSCommon.Helpers.Translations
{
    /// <summary>
    /// Translates texts with the building's translations node.
    /// </summary>
    public static class Translator
    {
        /// <summary>
        /// The building's translations; set by the server once the configuration is loaded.
        /// Without it every text stays as it is.
        /// </summary>
        public static IConfigurationTranslator Source { get; set; }

        /// <summary>
        /// The translation of text into the culture's language, or text itself when there is none.
        /// </summary>
        public static string Translate(string text, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(text) || culture == null || Source?.TranslationDataList == null)
                return text;

            // Keys are stored with single quotes escaped (see Translations.RegisterTranslationString).
            string key = text.Replace("'", "\\''");
            TranslationData data = Source.TranslationDataList.FirstOrDefault(x => x.Key == key);
            return data?.GetTranslation(culture.TwoLetterISOLanguageName) ?? text;
        }
    }
}
