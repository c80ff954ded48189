/*
 * Response model read from the JSON keys "status" and "data"; Data starts empty, so a missing
 * "data" key leaves it empty.
 */
using RenriLia.Matter.Models.Enums.MediaPlayback;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.MediaPlayback.Response
{
    public class PlaybackResponseCommand
    {
        [JsonProperty("status")]
        public StatusEnum Status { get; set; }
        [JsonProperty("data")]
        public string Data { get; set; } = string.Empty;
    }
}
