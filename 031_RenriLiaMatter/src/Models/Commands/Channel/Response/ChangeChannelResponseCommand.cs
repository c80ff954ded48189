/*
 * Maps the status and data JSON keys of a channel change reply; Data starts as an empty string.
 */
using RenriLia.Matter.Models.Enums.Channel;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.Channel.Response
{
    public class ChangeChannelResponseCommand
    {
        [JsonProperty("status")]
        public StatusEnum Status { get; set; }
        [JsonProperty("data")]
        public string Data { get; set; } = string.Empty;
    }
}
