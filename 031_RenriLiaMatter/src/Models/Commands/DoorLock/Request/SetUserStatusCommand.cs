/*
 * Changes one user's status, keyed by a ushort user ID; the constructor stores both values exactly
 * as passed.
 */
using RenriLia.Matter.Models.Enums.DoorLock;

namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class SetUserStatusCommand
    {
        public SetUserStatusCommand(ushort userId, UserStatusEnum userStatus)
        {
            UserID = userId;
            UserStatus = userStatus;
        }

        public ushort UserID { get; set; }
        public UserStatusEnum UserStatus { get; set; }
    }
}
