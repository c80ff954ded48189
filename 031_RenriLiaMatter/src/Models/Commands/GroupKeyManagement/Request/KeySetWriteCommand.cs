/*
 * Wraps a whole group key set struct for a write request, passed in through the primary
 * constructor.
 */
using RenriLia.Matter.Models.Structs.GroupKeyManagement;

namespace RenriLia.Matter.Models.Commands.GroupKeyManagement.Request
{
	public class KeySetWriteCommand(GroupKeySetStruct groupKeySetStruct)
	{
		public GroupKeySetStruct GroupKeySetStruct { get; set; } = groupKeySetStruct;
	}
}
