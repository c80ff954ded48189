/*
 * Request model that bundles what is needed to present one message: its ID, priority, control
 * bitmap, timing, text and optional response options.
 */
using RenriLia.Matter.Models.Bitmaps.Messages;
using RenriLia.Matter.Models.Enums.Messages;
using RenriLia.Matter.Models.Structs.Messages;

namespace RenriLia.Matter.Models.Commands.Messages.Request
{
    public class PresentMessagesRequestCommand
    {
        /// <summary>
        /// StartTime, Duration and Responses are nullable and stored as given, so null passes
        /// straight through; every argument is assigned without being checked or copied.
        /// </summary>
        public PresentMessagesRequestCommand(string messageId, MessagePriority priority, MessageControlBitmap messageControl, uint? startTime, ulong? duration, string messageText, List<MessageResponseOptionStruct>? responses)
        {
            MessageID = messageId;
            Priority = priority;
            MessageControl = messageControl;
            StartTime = startTime;
            Duration = duration;
            MessageText = messageText;
            Responses = responses;
        }
        public string MessageID { get; set; }
        public MessagePriority Priority { get; set; }
        public MessageControlBitmap MessageControl { get; set; }
        public uint? StartTime { get; set; }
        public ulong? Duration { get; set; }
        public string MessageText { get; set; }
        public List<MessageResponseOptionStruct>? Responses { get; set; }
    }
}
