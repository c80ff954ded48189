/*
 * Identifies the key set to read by its 16-bit id, set through the primary constructor.
 */
using System;

namespace RenriLia.Matter.Models.Commands.GroupKeyManagement.Request
{
	public class KeySetReadCommand(UInt16 groupKeySetID)
	{
		public UInt16 GroupKeySetID { get; set; } = groupKeySetID;
	}
}
