/*
 * Three message lifecycle events (queued, presented and completed) linked by a string MessageID.
 * Every string property defaults to empty, so absent keys never produce null. The completion event
 * also records the response ID, the reply and the preference for future messages.
 */
using RenriLia.Matter.Models.Enums.Messages;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.Messages
{
    public class MessageCompleteEvent
    {
        [JsonProperty("messageID")]
        public string MessageID { get; set; } = string.Empty;

        [JsonProperty("responseID")]
        public uint ResponseID { get; set; }

        [JsonProperty("reply")]
        public string Reply { get; set; } = string.Empty;

        [JsonProperty("futureMessagesPreference")]
        public FutureMessagePreference FutureMessagesPreference { get; set; }
    }

    public class MessagePresentedEvent
    {
        [JsonProperty("messageID")]
        public string MessageID { get; set; } = string.Empty;
    }

    public class MessageQueuedEvent
    {
        [JsonProperty("messageID")]
        public string MessageID { get; set; } = string.Empty;
    }
}
