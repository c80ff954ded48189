using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>Authorisation of a directive or event ("BearerToken" and the token).</summary>
    public class AlexaScope
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("token", NullValueHandling = NullValueHandling.Ignore)]
        public string Token { get; set; }
    }
}
