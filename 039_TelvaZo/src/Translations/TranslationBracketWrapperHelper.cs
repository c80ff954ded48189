namespace TelvaZo.Translations
{
    /// <summary>
    /// Marks a text for translation on the client: "[text]", or "[context::text]" when a context
    /// names where the text belongs.
    /// </summary>
    public static class TranslationBracketWrapperHelper
    {
        public static string Wrap(string text, string context)
        {
            if (string.IsNullOrEmpty(text) || (text.StartsWith("[") && text.EndsWith("]")))
            {
                return text;
            }
            return string.IsNullOrEmpty(context) ? "[" + text + "]" : "[" + context + "::" + text + "]";
        }
    }
}
