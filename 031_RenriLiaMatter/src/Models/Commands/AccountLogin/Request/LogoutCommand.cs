/*
 * Carries the 64-bit node number that a logout request targets.
 */
namespace RenriLia.Matter.Models.Commands.AccountLogin.Request
{
    public class LogoutCommand
    {
        public LogoutCommand(
            ulong node)
        {
            Node = node;
        }

        public ulong Node { get; set; }
    }
}
