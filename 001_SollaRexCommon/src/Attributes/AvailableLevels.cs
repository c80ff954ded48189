using System.Collections.Generic;
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>The levels of an ArmDisarm or Fill trait (availableArmLevels, availableFillLevels).</summary>
    public class AvailableLevels
    {
        public AvailableLevels()
        {
            Levels = new List<AvailableLevel>();
        }

        [JsonProperty("levels")]
        public List<AvailableLevel> Levels { get; set; }

        /// <summary>True when the levels go from lowest to highest.</summary>
        [JsonProperty("ordered")]
        public bool Ordered { get; set; }
    }
}
