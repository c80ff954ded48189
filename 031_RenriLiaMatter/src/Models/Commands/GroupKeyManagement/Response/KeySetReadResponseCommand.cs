/*
 * Holds the single group key set returned by a key set read, set through the primary constructor.
 */
using RenriLia.Matter.Models.Structs.GroupKeyManagement;

namespace RenriLia.Matter.Models.Commands.GroupKeyManagement.Response
{
	public class KeySetReadResponseCommand(GroupKeySetStruct groupKeySet)
	{
		public GroupKeySetStruct GroupKeySet { get; set; } = groupKeySet;
	}
}
