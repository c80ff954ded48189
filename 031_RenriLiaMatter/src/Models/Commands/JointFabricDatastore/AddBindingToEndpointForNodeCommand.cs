/*
 * Holds a request to bind a target to one endpoint of a node. The binding argument is stored in
 * BindingTarget.
 */
using RenriLia.Matter.Models.Structs.Binding;
using System;

namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class AddBindingToEndpointForNodeCommand
	{
		public AddBindingToEndpointForNodeCommand(ulong nodeID, UInt16 endpointID, TargetStruct binding)
		{
			NodeID = nodeID;
			EndpointID = endpointID;
			BindingTarget = binding;
		}

		public ulong NodeID { get; set; }
		public ushort EndpointID { get; set; }
		public TargetStruct BindingTarget { get; set; }
	}
}
