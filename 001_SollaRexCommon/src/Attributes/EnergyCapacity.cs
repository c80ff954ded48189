using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>A capacity state of an EnergyStorage trait: a number and its unit ("PERCENTAGE", "SECONDS", ...).</summary>
    public class EnergyCapacity
    {
        [JsonProperty("rawValue")]
        public int RawValue { get; set; }

        [JsonProperty("unit")]
        public string Unit { get; set; }
    }
}
