/*
 * Identifies the key set to remove from the datastore by its 16-bit id.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class RemoveKeySetCommand
	{
		public RemoveKeySetCommand(ushort groupKeySetID)
		{
			GroupKeySetID = groupKeySetID;
		}

		public ushort GroupKeySetID { get; set; }
	}
}
