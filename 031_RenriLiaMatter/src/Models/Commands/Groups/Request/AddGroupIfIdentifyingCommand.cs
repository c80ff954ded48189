/*
 * Holds a 16-bit group id and a name for the add-if-identifying request, both set by the
 * constructor.
 */
using System;

namespace RenriLia.Matter.Models.Commands.Groups.Request
{
	public class AddGroupIfIdentifyingCommand
	{
		public AddGroupIfIdentifyingCommand(UInt16 groupId, string groupName)
		{
			GroupID = groupId;
			GroupName = groupName;
		}

		public UInt16 GroupID { get; set; }
		public string GroupName { get; set; }
	}
}
