/*
 * Sets a user's PIN together with that user's status and type. The constructor takes the user ID
 * first and the PIN string last, and stores all four values unchanged.
 */
using RenriLia.Matter.Models.Enums.DoorLock;

namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class SetPINCodeCommand
    {
        public SetPINCodeCommand(ushort userId, UserStatusEnum userStatus, UserTypeEnum userType, string pin)
        {
            UserID = userId;
            UserStatus = userStatus;
            UserType = userType;
            PIN = pin;
        }

        public ushort UserID { get; set; }
        public UserStatusEnum UserStatus { get; set; }
        public UserTypeEnum UserType { get; set; }
        public string PIN { get; set; }
    }
}
