/*
 * Receives a view group reply from JSON: a status byte, the group id and a name that defaults to
 * an empty string.
 */
using Newtonsoft.Json;
using System;

namespace RenriLia.Matter.Models.Commands.Groups.Response
{
	public class ViewGroupResponseCommand
	{
		[JsonProperty("status")]
		public Byte Status { get; set; }
		[JsonProperty("groupID")]
		public UInt16 GroupID { get; set; }
		[JsonProperty("groupName")]
		public string GroupName { get; set; } = string.Empty;
	}
}
