/*
 * Names a node, one of its endpoints and a group id to add there, all set by the constructor.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class AddGroupIDToEndpointForNodeCommand
	{
		public AddGroupIDToEndpointForNodeCommand(ulong nodeID, ushort endpointID, ushort groupID)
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
