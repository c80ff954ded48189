/*
 * The class-level null handling drops unset members, so only the identifiers that were set reach
 * the JSON.
 */
using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>A TV channel by number or call sign.</summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class AlexaChannel
    {
        /// <summary>
        /// The channel number is a string, not an int.
        /// </summary>
        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("callSign")]
        public string CallSign { get; set; }

        [JsonProperty("affiliateCallSign")]
        public string AffiliateCallSign { get; set; }
    }
}
