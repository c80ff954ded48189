/*
 * Holds the group ids to ask about, keeping the caller's list instance.
 */
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.Groups.Request
{
	public class GetGroupMembershipCommand(List<UInt16> groupList)
	{
		public List<UInt16> GroupList { get; set; } = groupList;
	}
}
