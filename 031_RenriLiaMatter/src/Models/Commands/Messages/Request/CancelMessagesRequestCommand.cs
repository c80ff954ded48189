/*
 * Request model wrapping a list of message ID strings; the constructor stores the caller's list
 * reference itself.
 */
namespace RenriLia.Matter.Models.Commands.Messages.Request
{
    public class CancelMessagesRequestCommand
    {
        public CancelMessagesRequestCommand(List<string> messageIds)
        {
            MessageIDs = messageIds;
        }
        public List<string> MessageIDs { get; set; }
    }
}
