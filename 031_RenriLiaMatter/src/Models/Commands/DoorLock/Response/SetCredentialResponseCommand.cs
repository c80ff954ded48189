/*
 * Holds the reply to a credential write: a status, the index of the user involved and the next
 * credential index, all copied unchanged by the constructor.
 */
using RenriLia.Matter.Models.Enums.DoorLock;

namespace RenriLia.Matter.Models.Commands.DoorLock.Response
{
    public class SetCredentialResponseCommand
    {
        public SetCredentialResponseCommand(StatusCodeEnum status, ushort userIndex, ushort nextCredentialIndex)
        {
            Status = status;
            UserIndex = userIndex;
            NextCredentialIndex = nextCredentialIndex;
        }

        public StatusCodeEnum Status { get; set; }
        public ushort UserIndex { get; set; }
        public ushort NextCredentialIndex { get; set; }
    }
}
