/*
 * Identifies the group to remove from the datastore by its 16-bit id.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class RemoveGroupCommand(ushort groupID)
	{
		public ushort GroupID { get; set; } = groupID;
	}
}
