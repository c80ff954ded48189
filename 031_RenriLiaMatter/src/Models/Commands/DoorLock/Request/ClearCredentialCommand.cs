/*
 * Wraps the CredentialStruct that picks out which credential to clear, stored exactly as passed.
 */
using RenriLia.Matter.Models.Structs.DoorLock;

namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class ClearCredentialCommand
    {
        public ClearCredentialCommand(CredentialStruct credential)
        {
            Credential = credential;
        }

        public CredentialStruct Credential { get; set; }
    }
}
