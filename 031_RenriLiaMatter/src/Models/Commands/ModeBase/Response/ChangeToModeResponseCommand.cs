/*
 * Generic response model whose Status type is chosen by the caller; StatusText stays empty until
 * the JSON sets it.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.ModeBase.Response
{
    public class ChangeToModeResponseCommand<TStatusCode>
    {
        [JsonProperty("status")]
        public TStatusCode Status { get; set; }
        [JsonProperty("statusText")]
        public string StatusText { get; set; } = string.Empty;
    }
}
