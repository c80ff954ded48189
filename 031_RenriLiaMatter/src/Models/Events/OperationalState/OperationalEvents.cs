/*
 * An error event and a completion event. The error event holds one error-state object, created up
 * front so it is not null when the key is missing. The completion event is generic over its
 * error-code type, so each caller picks the enum that CompletionErrorCode deserializes into.
 */
using RenriLia.Matter.Models.Structs.OperationalState;
using Newtonsoft.Json;
namespace RenriLia.Matter.Models.Events.OperationalState
{
    public class OperationalErrorEvent
    {
        [JsonProperty("errorState")]
        public ErrorStateStruct ErrorState { get; set; } = new ErrorStateStruct();
    }

    public class OperationCompletionEvent<TErrorStateEnum>
    {
        [JsonProperty("completionErrorCode")]
        public TErrorStateEnum CompletionErrorCode { get; set; }

        [JsonProperty("totalOperationalTime")]
        public uint? TotalOperationalTime { get; set; }

        [JsonProperty("pausedTime")]
        public uint? PausedTime { get; set; }
    }
}
