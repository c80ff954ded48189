/*
 * Holds one door lock user record returned by a user query: index, name, unique id, status, type,
 * credential rule, credential list, the two fabric indexes and the next user index. The
 * constructor copies every argument without validation.
 */
using RenriLia.Matter.Models.Enums.DoorLock;
using RenriLia.Matter.Models.Structs.DoorLock;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.DoorLock.Response
{
	public class GetUserResponseCommand
	{
		public GetUserResponseCommand(ushort userIndex, string userName, uint userUniqueId, UserStatusEnum userStatus, UserTypeEnum userType, CredentialRuleEnum credentialRule, List<CredentialStruct> credentials, byte creatorFabricIndex, byte lastModifiedFabricIndex, ushort nextUserIndex)
		{
			UserIndex = userIndex;
			UserName = userName;
			UserUniqueId = userUniqueId;
			UserStatus = userStatus;
			UserType = userType;
			CredentialRule = credentialRule;
			// The list passed in is stored by reference, not copied, so later changes the caller
			// makes to that list show through Credentials.
			Credentials = credentials;
			CreatorFabricIndex = creatorFabricIndex;
			LastModifiedFabricIndex = lastModifiedFabricIndex;
			NextUserIndex = nextUserIndex;
		}

		public UInt16 UserIndex { get; set; }
		public string UserName { get; set; }
		public UInt32 UserUniqueId { get; set; }
		public UserStatusEnum UserStatus { get; set; }
		public UserTypeEnum UserType { get; set; }
		public CredentialRuleEnum CredentialRule { get; set; }
		public List<CredentialStruct> Credentials { get; set; }
		public Byte CreatorFabricIndex { get; set; }
		public Byte LastModifiedFabricIndex { get; set; }
		public UInt16 NextUserIndex { get; set; }
	}
}
