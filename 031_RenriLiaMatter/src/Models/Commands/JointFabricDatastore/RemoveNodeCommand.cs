/*
 * Identifies the node to remove by its 64-bit id.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class RemoveNodeCommand
	{
		public RemoveNodeCommand(ulong nodeID)
		{
			NodeID = nodeID;
		}

		public ulong NodeID { get; set; }
	}
}
