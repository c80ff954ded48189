using RenriLia.Matter.Models.Enums.ContentAppObserver;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.ContentAppObserver.Response
{
    /// <summary>
    /// App message reply. Deserialisation maps the lower-case JSON keys onto these properties. Data
    /// and EncodingHint default to empty strings, so neither is null when its key is missing.
    /// </summary>
    public class ContentAppMessageResponseCommand
    {
        /// <summary>
        /// An implementation specific status of a request.
        /// </summary>
        [JsonProperty("status")]
        public StatusEnum Status { get; set; }

        /// <summary>
        /// A string containing the implementation specific response data.
        /// </summary>
        [JsonProperty("data")]
        public string Data { get; set; } = string.Empty;

        /// <summary>
        /// Hint indicating the encoding of the data field
        /// </summary>
        [JsonProperty("encodingHint")]
        public string EncodingHint { get; set; } = string.Empty;
    }
}
