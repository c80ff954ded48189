/*
 * Identifies the group to remove by its 16-bit id.
 */
using System;

namespace RenriLia.Matter.Models.Commands.Groups.Request
{
	public class RemoveGroupCommand(UInt16 groupID)
	{
		public UInt16 GroupID { get; set; } = groupID;
	}
}
