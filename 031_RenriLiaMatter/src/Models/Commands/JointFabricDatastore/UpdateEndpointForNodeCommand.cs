/*
 * Holds a new FriendName for one endpoint of a node; the constructor takes the endpoint id before
 * the node id.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class UpdateEndpointForNodeCommand
	{
		public UpdateEndpointForNodeCommand(ushort endpointID, ulong nodeID, string friendName)
		{
			EndpointID = endpointID;
			NodeID = nodeID;
			FriendName = friendName;
		}

		public ushort EndpointID { get; set; }
		public ulong NodeID { get; set; }
		public string FriendName { get; set; }
	}
}
