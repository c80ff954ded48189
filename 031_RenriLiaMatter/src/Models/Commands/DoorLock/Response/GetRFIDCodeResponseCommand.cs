/*
 * Holds an RFID code lookup reply. The constructor stores its four arguments unchanged: userId
 * lands in UserID, and the code is kept as a string.
 */
using RenriLia.Matter.Models.Enums.DoorLock;
using System;

namespace RenriLia.Matter.Models.Commands.DoorLock.Response
{
	public class GetRFIDCodeResponseCommand
	{
		public GetRFIDCodeResponseCommand(UInt16 userId, UserStatusEnum userStatus, UserTypeEnum userType, string rfidCode)
		{
			UserID = userId;
			UserStatus = userStatus;
			UserType = userType;
			RFIDCode = rfidCode;
		}

		public UInt16 UserID { get; set; }
		public UserStatusEnum UserStatus { get; set; }
		public UserTypeEnum UserType { get; set; }
		public string RFIDCode { get; set; }
	}
}
