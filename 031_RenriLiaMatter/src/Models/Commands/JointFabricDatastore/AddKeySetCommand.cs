/*
 * Wraps one group key set to add to the datastore, set by the constructor.
 */
using RenriLia.Matter.Models.Structs.GroupKeyManagement;

namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class AddKeySetCommand
	{
		public AddKeySetCommand(GroupKeySetStruct groupKeySet)
		{
			GroupKeySet = groupKeySet;
		}

		public GroupKeySetStruct GroupKeySet { get; set; }
	}
}
