/*
 * Holds the reply to a credential status query as a plain object. The constructor copies its six
 * arguments into settable properties without checks, so any value, including a null
 * CredentialData, is stored as given.
 */
using System;

namespace RenriLia.Matter.Models.Commands.DoorLock.Response
{
	public class GetCredentialStatusResponseCommand
	{
		public GetCredentialStatusResponseCommand(bool credentialExists, ushort userIndex, byte creatorFabricIndex, byte lastModifiedFabricIndex, ushort nextCredentialIndex, string credentialData)
		{
			CredentialExists = credentialExists;
			UserIndex = userIndex;
			CreatorFabricIndex = creatorFabricIndex;
			LastModifiedFabricIndex = lastModifiedFabricIndex;
			NextCredentialIndex = nextCredentialIndex;
			CredentialData = credentialData;
		}

		public bool CredentialExists { get; set; }
		public UInt16 UserIndex { get; set; }
		public Byte CreatorFabricIndex { get; set; }
		public Byte LastModifiedFabricIndex { get; set; }
		public UInt16 NextCredentialIndex { get; set; }
		public string CredentialData { get; set; }
	}
}
