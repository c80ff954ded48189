/*
 * Holds a pending node's 64-bit id and its FriendName string, both set by the constructor.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class AddPendingNodeCommand
	{
		public AddPendingNodeCommand(ulong nodeID, string friendName)
		{
			NodeID = nodeID;
			FriendName = friendName;
		}

		public ulong NodeID { get; set; }
		public string FriendName { get; set; }
	}
}
