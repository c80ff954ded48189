/*
 * Identifies the admin to remove by its 64-bit node id.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class RemoveAdminCommand(ulong nodeID)
	{
		public ulong NodeID { get; set; } = nodeID;
	}
}
