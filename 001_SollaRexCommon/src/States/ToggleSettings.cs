/*
 * Holds one sterilization flag, serialized under the key sterilization.
 */
using Newtonsoft.Json;

namespace SollaRex.Common.States
{
    public class ToggleSettings
    {
        [JsonProperty("sterilization")]
        public bool Sterilization { get; set; }
    }
}
