/*
 * Requests a channel change using a single match string supplied at construction.
 */
namespace RenriLia.Matter.Models.Commands.Channel.Request
{
    public class ChangeChannelCommand
    {
        public ChangeChannelCommand(string match)
        {
            Match = match;
        }
        
        public string Match { get; set; }
    }
}
