/*
 * Names a node, one of its endpoints and the group id to remove from that endpoint, all set by the
 * constructor.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class RemoveGroupIDFromEndpointForNodeCommand
	{
		public RemoveGroupIDFromEndpointForNodeCommand(ulong nodeID, ushort endpointID, ushort groupID)
		{
			NodeID = nodeID;
			EndpointID = endpointID;
			GroupID = groupID;
		}

		public ulong NodeID { get; set; }
		public ushort EndpointID { get; set; }
		public ushort GroupID { get; set; }
	}
}
