/*
 * Pairs a user id with its status in a door lock reply; both values come straight from the
 * constructor.
 */
using RenriLia.Matter.Models.Enums.DoorLock;
using System;

namespace RenriLia.Matter.Models.Commands.DoorLock.Response
{
	public class GetUserStatusResponseCommand
	{
		public GetUserStatusResponseCommand(ushort userId, UserStatusEnum userStatus)
		{
			UserID = userId;
			UserStatus = userStatus;
		}

		public UInt16 UserID { get; set; }
		public UserStatusEnum UserStatus { get; set; }
	}
}
