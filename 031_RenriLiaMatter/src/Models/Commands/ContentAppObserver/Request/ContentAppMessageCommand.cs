/*
 * Pairs a message string with a hint about its encoding; the constructor stores both without
 * checks.
 */
namespace RenriLia.Matter.Models.Commands.ContentAppObserver.Request
{
    public class ContentAppMessageCommand
    {
        public ContentAppMessageCommand(string data, string encodingHint)
        {
            Data = data;
            EncodingHint = encodingHint;
        }

        public string Data { get; set; }
        public string EncodingHint { get; set; }
    }
}
