/*
 * Pairs a user id with its user type in a door lock reply, stored exactly as passed to the
 * constructor.
 */
using RenriLia.Matter.Models.Enums.DoorLock;
using System;

namespace RenriLia.Matter.Models.Commands.DoorLock.Response
{
	public class GetUserTypeResponseCommand
	{
		public GetUserTypeResponseCommand(ushort userId, UserTypeEnum userType)
		{
			UserID = userId;
			UserType = userType;
		}

		public UInt16 UserID { get; set; }
		public UserTypeEnum UserType { get; set; }
	}
}
