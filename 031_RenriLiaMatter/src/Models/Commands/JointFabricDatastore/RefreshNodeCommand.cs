/*
 * Identifies the node to refresh by its 64-bit id.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class RefreshNodeCommand
	{
		public RefreshNodeCommand(ulong nodeID)
		{
			NodeID = nodeID;
		}

		public ulong NodeID { get; set; }
	}
}
