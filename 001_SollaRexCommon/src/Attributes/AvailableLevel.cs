using System.Collections.Generic;
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>One level: the name commands use and its synonyms per language.</summary>
    public class AvailableLevel
    {
        public AvailableLevel()
        {
            LevelValues = new List<AvailableLevelValue>();
        }

        [JsonProperty("level_name")]
        public string LevelName { get; set; }

        [JsonProperty("level_values")]
        public List<AvailableLevelValue> LevelValues { get; set; }
    }
}
