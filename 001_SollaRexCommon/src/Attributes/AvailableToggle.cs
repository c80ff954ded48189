/*
 * Builds the JSON shape for one toggle entry: a name plus a single name_values item that holds
 * that name as its only synonym and the language tag EN. Newtonsoft serializes it under the
 * snake_case keys set by the JsonProperty attributes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SollaRex.Common.Enums;

namespace SollaRex.Common.Attributes
{
    public class AvailableToggle
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("name_values")]
        public IEnumerable<NameValue> NameValues { get; set; }

        public AvailableToggle(string name, LanguageEnum language)
        {
            this.Name = name;
            var langNameValues = new NameValue(name);
            this.NameValues = new List<NameValue>() { langNameValues };
        }

        public class NameValue
        {
            [JsonProperty("name_synonym")]
            public List<string> NameSynonym { get; set; }
            [JsonProperty("lang")]
            public string Language { get; set; }

            public NameValue(string name)
            {
                this.NameSynonym = new List<string>() { name };
                this.Language = "EN";
            }
        }
    }
}
