/*
 * Sets a user's RFID code together with that user's status and type. The constructor takes the
 * user ID first and the code string last, and stores all four values unchanged.
 */
using RenriLia.Matter.Models.Enums.DoorLock;

namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class SetRFIDCodeCommand
    {
        public SetRFIDCodeCommand(ushort userId, UserStatusEnum userStatus, UserTypeEnum userType, string rfidCode)
        {
            UserID = userId;
            UserStatus = userStatus;
            UserType = userType;
            RFIDCode = rfidCode;
        }

        public ushort UserID { get; set; }
        public UserStatusEnum UserStatus { get; set; }
        public UserTypeEnum UserType { get; set; }
        public string RFIDCode { get; set; }
    }
}
