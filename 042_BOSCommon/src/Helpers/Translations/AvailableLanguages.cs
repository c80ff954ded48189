using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BOSCommon.Helpers.Translations
{
    /// <summary>
    /// Languages and regions a user can choose, by their native names (as the clients show them).
    /// </summary>
    public static class AvailableLanguages
    {
        /// <summary>Native names of all languages, sorted.</summary>
        public static List<string> GetAvailableLanguagesString()
        {
            return CultureInfo.GetCultures(CultureTypes.NeutralCultures)
                .Where(c => !string.IsNullOrEmpty(c.Name))
                .Select(c => c.NativeName)
                .Distinct()
                .OrderBy(n => n)
                .ToList();
        }

        /// <summary>
        /// Native names of the regions where the language (given by its native name) is used,
        /// sorted; null for an unknown language.
        /// </summary>
        public static List<string> GetAvailableRegionsString(string languageNativeName)
        {
            CultureInfo language = CultureInfo.GetCultures(CultureTypes.NeutralCultures)
                .FirstOrDefault(c => !string.IsNullOrEmpty(c.Name) && c.NativeName == languageNativeName);
            if (language == null)
                return null;

            return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Where(c => c.Parent.Name == language.Name)
                .Select(c => new RegionInfo(c.Name).NativeName)
                .Distinct()
                .OrderBy(n => n)
                .ToList();
        }
    }
}
