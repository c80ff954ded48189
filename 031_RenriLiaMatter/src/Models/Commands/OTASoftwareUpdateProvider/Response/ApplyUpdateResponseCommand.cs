/*
 * Response model mapping action and delayedActionTime; an absent delayedActionTime key leaves the
 * unsigned value at zero.
 */
using RenriLia.Matter.Models.Enums.OTASoftwareUpdateProvider;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.OTASoftwareUpdateProvider.Response
{
    public class ApplyUpdateResponseCommand
    {
        [JsonProperty("action")]
        public ApplyUpdateAction Action { get; set; }

        [JsonProperty("delayedActionTime")]
        public uint DelayedActionTime { get; set; }
    }
}
