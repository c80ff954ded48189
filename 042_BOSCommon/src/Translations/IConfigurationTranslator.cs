using System.Collections.Generic;
using System.Globalization;

namespace BOSCommon.Translations
{
    /// <summary>
    /// The node that holds the building's translations (DorroFen.Translations).
    /// </summary>
    public interface IConfigurationTranslator
    {
        List<TranslationData> TranslationDataList { get; }

        List<string> AddedLanguages { get; }

        void RegisterTranslationString(string path, string text);

        CultureInfo GetDefaultLanguage();
    }
}
