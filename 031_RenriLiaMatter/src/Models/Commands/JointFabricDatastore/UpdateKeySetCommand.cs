/*
 * Wraps the group key set to update in the datastore, set by the constructor.
 */
using RenriLia.Matter.Models.Structs.GroupKeyManagement;

namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class UpdateKeySetCommand
	{
		public UpdateKeySetCommand(GroupKeySetStruct groupKeySet)
		{
			GroupKeySet = groupKeySet;
		}

		public GroupKeySetStruct GroupKeySet { get; set; }
	}
}
