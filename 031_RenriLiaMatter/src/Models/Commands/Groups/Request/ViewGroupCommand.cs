/*
 * Identifies the group to view by its 16-bit id.
 */
using System;

namespace RenriLia.Matter.Models.Commands.Groups.Request
{
	public class ViewGroupCommand(UInt16 groupId)
	{
		public UInt16 GroupID { get; set; } = groupId;

	}
}
