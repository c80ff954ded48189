/*
 * Identifies the key set to remove by its 16-bit id, set through the primary constructor.
 */
using System;

namespace RenriLia.Matter.Models.Commands.GroupKeyManagement.Request
{
	public class KeySetRemoveCommand(UInt16 groupKeySetID)
	{
		public UInt16 GroupKeySetID { get; set; } = groupKeySetID;

	}
}
