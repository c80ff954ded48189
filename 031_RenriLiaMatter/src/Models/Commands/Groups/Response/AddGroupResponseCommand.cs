/*
 * Receives an add group reply from JSON: a status byte and the group id.
 */
using Newtonsoft.Json;
using System;

namespace RenriLia.Matter.Models.Commands.Groups.Response
{
	public class AddGroupResponseCommand
	{
		[JsonProperty("status")]
		public byte Status { get; set; }
		[JsonProperty("groupID")]
		public UInt16 GroupID { get; set; }

	}
}
