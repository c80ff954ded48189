/*
 * Bundles a temporary account identifier, a setup PIN string and a 64-bit node number for a login
 * request; the constructor copies each argument into its matching property.
 */
namespace RenriLia.Matter.Models.Commands.AccountLogin.Request
{
    public class LoginCommand
    {
        public LoginCommand(
            string tempAccountIdentifier,
            string setupPIN,
            ulong node)
        {
            TempAccountIdentifier = tempAccountIdentifier;
            SetupPIN = setupPIN;
            Node = node;
        }

        public string TempAccountIdentifier { get; set; }
        public string SetupPIN { get; set; }
        public ulong Node { get; set; }
    }
}
