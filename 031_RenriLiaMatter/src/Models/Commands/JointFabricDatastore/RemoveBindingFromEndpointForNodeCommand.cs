/*
 * Holds a binding removal request addressed by ListID, endpoint id and node id; the constructor
 * takes them in that order.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class RemoveBindingFromEndpointForNodeCommand
	{
		public RemoveBindingFromEndpointForNodeCommand(ushort listID, ushort endpointID, ulong nodeID)
		{
			ListID = listID;
			EndpointID = endpointID;
			NodeID = nodeID;
		}

		public ushort ListID { get; set; }
		public ushort EndpointID { get; set; }
		public ulong NodeID { get; set; }
	}
}
