/*
 * Holds the temporary account identifier for a setup PIN request; the constructor sets it, and it
 * stays writable afterwards.
 */
namespace RenriLia.Matter.Models.Commands.AccountLogin.Request
{
    public class GetSetupPINCommand
    {
        public GetSetupPINCommand(
            string tempAccountIdentifier)
        {
            TempAccountIdentifier = tempAccountIdentifier;
        }

        public string TempAccountIdentifier { get; set; }
    }
}
