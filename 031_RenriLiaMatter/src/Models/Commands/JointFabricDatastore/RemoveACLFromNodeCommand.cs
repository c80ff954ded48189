/*
 * Holds the ListID and 64-bit node id for an ACL removal request, both set by the constructor.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class RemoveACLFromNodeCommand
	{
		public RemoveACLFromNodeCommand(ushort listID, ulong nodeID)
		{
			ListID = listID;
			NodeID = nodeID;
		}

		public ushort ListID { get; set; }
		public ulong NodeID { get; set; }
	}
}
