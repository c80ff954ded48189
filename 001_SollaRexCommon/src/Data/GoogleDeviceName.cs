using Newtonsoft.Json;

namespace SollaRex.Common.Data
{
    /// <summary>The names of a device in a SYNC answer.</summary>
    public class GoogleDeviceName
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
