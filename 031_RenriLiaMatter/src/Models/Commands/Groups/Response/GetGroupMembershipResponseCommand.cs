/*
 * Receives a membership reply: a capacity byte and a group id list that starts empty rather than
 * null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.Groups.Response
{
	public class GetGroupMembershipResponseCommand
	{
		[JsonProperty("capacity")]
		public Byte Capacity { get; set; }
		[JsonProperty("groupList")]
		public List<UInt16> GroupList { get; set; } = [];

	}
}
