/*
 * Receives a PIN code lookup reply through Newtonsoft.Json, with each property bound to the key
 * named in its JsonProperty attribute.
 */
using Newtonsoft.Json;
using System;
using RenriLia.Matter.Models.Enums.DoorLock;

namespace RenriLia.Matter.Models.Commands.DoorLock.Response
{
	public class GetPINCodeResponseCommand
	{
		[JsonProperty("userID")]
		public UInt16 UserID { get; set; }
		[JsonProperty("userStatus")]
		public UserStatusEnum UserStatus { get; set; }
		[JsonProperty("userType")]
		public UserTypeEnum UserType { get; set; }
		/// <summary>
		/// Starts as an empty string, so it is not null when the key is absent.
		/// </summary>
		[JsonProperty("pINCode")]
		public string PINCode { get; set; } = string.Empty;
	}
}
