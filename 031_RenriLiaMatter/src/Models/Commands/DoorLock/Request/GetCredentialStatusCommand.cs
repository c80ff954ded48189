/*
 * Wraps the CredentialStruct whose status is being requested, stored exactly as the caller passes
 * it.
 */
using RenriLia.Matter.Models.Structs.DoorLock;

namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class GetCredentialStatusCommand
    {
        public GetCredentialStatusCommand(CredentialStruct credential)
        {
            Credential = credential;
        }

        public CredentialStruct Credential { get; set; }
    }
}
