/*
 * Changes one user's type, keyed by a ushort user ID; the constructor stores both values exactly
 * as passed.
 */
using RenriLia.Matter.Models.Enums.DoorLock;

namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class SetUserTypeCommand
    {
        public SetUserTypeCommand(ushort userId, UserTypeEnum userType)
        {
            UserID = userId;
            UserType = userType;
        }

        public ushort UserID { get; set; }
        public UserTypeEnum UserType { get; set; }
    }
}
