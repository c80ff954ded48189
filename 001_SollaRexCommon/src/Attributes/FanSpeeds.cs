/*
 * Wraps the FanSpeed entries under "speeds" with an "ordered" flag, which Newtonsoft.Json writes
 * together as one attribute value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>The speeds of a FanSpeed trait (availableFanSpeeds).</summary>
    public class FanSpeeds
    {
        public FanSpeeds()
        {
            Speeds = new List<FanSpeed>();
        }

        [JsonProperty("speeds")]
        public List<FanSpeed> Speeds { get; set; }

        [JsonProperty("ordered")]
        public bool Ordered { get; set; }
    }
}
