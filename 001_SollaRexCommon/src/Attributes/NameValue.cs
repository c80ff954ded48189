/*
 * Holds one language's synonyms for a name, written as "name_synonym" and "lang"; the language
 * text comes from EnumHelper.GetEnumDescription.
 */
using System.Collections.Generic;
using BOSCommon.Helpers;
using Newtonsoft.Json;
using SollaRex.Common.Enums;

namespace SollaRex.Common.Attributes
{
    /// <summary>Synonyms of a name (input, mode) in one language.</summary>
    public class NameValue
    {
        public NameValue(LanguageEnum language)
        {
            // This list must not be null, because AvailableMode fills it with a collection
            // initializer, which calls Add on it.
            NameSynonym = new List<string>();
            Language = EnumHelper.GetEnumDescription(language);
        }

        [JsonProperty("name_synonym")]
        public List<string> NameSynonym { get; set; }

        [JsonProperty("lang")]
        public string Language { get; set; }
    }
}
