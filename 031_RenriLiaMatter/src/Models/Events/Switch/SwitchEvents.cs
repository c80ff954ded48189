/*
 * Press, release and latch events from a switch. Each carries a byte position: the new position
 * for press and latch events and the previous position for release events. The two multi-press
 * events add a press count.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.Switch
{
    public class InitialPressEvent
    {
        [JsonProperty("newPosition")]
        public byte NewPosition { get; set; }
    }

    public class LongPressEvent
    {
        [JsonProperty("newPosition")]
        public byte NewPosition { get; set; }
    }

    public class LongReleaseEvent
    {
        [JsonProperty("previousPosition")]
        public byte PreviousPosition { get; set; }
    }

    public class MultiPressCompleteEvent
    {
        [JsonProperty("previousPosition")]
        public byte PreviousPosition { get; set; }

        /// <summary>
        /// The total once the sequence has ended; CurrentNumberOfPressesCounted in the ongoing
        /// event is the interim figure.
        /// </summary>
        [JsonProperty("totalNumberOfPressesCounted")]
        public byte TotalNumberOfPressesCounted { get; set; }
    }

    public class MultiPressOngoingEvent
    {
        [JsonProperty("newPosition")]
        public byte NewPosition { get; set; }

        [JsonProperty("currentNumberOfPressesCounted")]
        public byte CurrentNumberOfPressesCounted { get; set; }
    }

    public class ShortReleaseEvent
    {
        [JsonProperty("previousPosition")]
        public byte PreviousPosition { get; set; }
    }

    public class SwitchLatchedEvent
    {
        [JsonProperty("newPosition")]
        public byte NewPosition { get; set; }
    }
}
