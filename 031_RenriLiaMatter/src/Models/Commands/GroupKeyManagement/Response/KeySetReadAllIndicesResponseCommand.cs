/*
 * Holds the list of 16-bit key set ids in a read-all reply; the list reference is kept, not
 * copied.
 */
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.GroupKeyManagement.Response
{
	public class KeySetReadAllIndicesResponseCommand(List<UInt16> groupKeySetIDs)
	{
		public List<UInt16> GroupKeySetIDs { get; set; } = groupKeySetIDs;
	}
}
