using System;
using System.Collections.Generic;
using System.Linq;

namespace BOSCommon.Translations
{
    /// <summary>
    /// One translatable text of the building and its translations, by two-letter ISO language name.
    /// </summary>
    [Serializable]
    public class TranslationData
    {
        public TranslationData()
        {
            Translations = new Dictionary<string, string>();
        }

        public TranslationData(string key, bool exists) : this()
        {
            Key = key;
            Exists = exists;
        }

        /// <summary>The text as registered (single quotes escaped as \'').</summary>
        public string Key { get; set; }

        /// <summary>Whether the text is still in use (see Translations.RefreshTranslations).</summary>
        public bool Exists { get; set; }

        public Dictionary<string, string> Translations { get; set; }

        /// <summary>Sets the translation for a language; false when the language or text is empty.</summary>
        public bool TrySetTranslation(string language, string text)
        {
            if (string.IsNullOrEmpty(language) || string.IsNullOrEmpty(text))
                return false;

            Translations[language] = text;
            return true;
        }

        /// <summary>The translation for a language, or null when there is none.</summary>
        public string GetTranslation(string language)
        {
            return language != null && Translations.TryGetValue(language, out string text) && !string.IsNullOrEmpty(text) ? text : null;
        }

        /// <summary>Drops the translations of every language not in the list.</summary>
        public void CleanUpUnusedLanguages(List<string> languages)
        {
            foreach (string language in Translations.Keys.Where(l => !languages.Contains(l)).ToList())
                Translations.Remove(language);
        }
    }
}
