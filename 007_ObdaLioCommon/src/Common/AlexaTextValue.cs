using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>Value of a friendly name: text and locale, or an asset id.</summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class AlexaTextValue
    {
        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("locale")]
        public string Locale { get; set; }

        [JsonProperty("assetId")]
        public string AssetId { get; set; }
    }
}
