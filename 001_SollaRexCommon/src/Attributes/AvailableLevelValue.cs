/*
 * Newtonsoft.Json writes one language's entry of a level as "lang" with its "level_synonym" list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>Synonyms of a level in one language.</summary>
    public class AvailableLevelValue
    {
        public AvailableLevelValue()
        {
            // The list starts empty, so synonyms can be added right after construction.
            LevelSynonym = new List<string>();
        }

        [JsonProperty("level_synonym")]
        public List<string> LevelSynonym { get; set; }

        [JsonProperty("lang")]
        public string Language { get; set; }
    }
}
