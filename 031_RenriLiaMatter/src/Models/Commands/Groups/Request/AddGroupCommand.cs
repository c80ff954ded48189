/*
 * Holds a group add request: a 16-bit group id and a name string.
 */
using System;

namespace RenriLia.Matter.Models.Commands.Groups.Request
{
	public class AddGroupCommand(UInt16 groupId, string groupName)
	{
		public UInt16 GroupID { get; set; } = groupId;
		public string GroupName { get; set; } = groupName;
	}
}
