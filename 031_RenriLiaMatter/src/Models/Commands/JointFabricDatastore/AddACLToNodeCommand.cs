/*
 * Pairs a node id with one access control entry to add to that node.
 */
using RenriLia.Matter.Models.Structs.AccessControl;

namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class AddACLToNodeCommand
	{
		public AddACLToNodeCommand(ulong nodeID, AccessControlEntryStruct ACLEntry)
		{
			NodeID = nodeID;
			// The this. prefix is required here because the parameter shadows the property name.
			this.ACLEntry = ACLEntry;
		}

		public ulong NodeID { get; set; }
		public AccessControlEntryStruct ACLEntry { get; set; }
	}
}
