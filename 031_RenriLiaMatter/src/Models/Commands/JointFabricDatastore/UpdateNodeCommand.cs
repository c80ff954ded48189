/*
 * Holds a node's 64-bit id and its new FriendName string, both set by the constructor.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class UpdateNodeCommand
	{
		public UpdateNodeCommand(ulong nodeID, string friendName)
		{
			NodeID = nodeID;
			FriendName = friendName;
		}

		public ulong NodeID { get; set; }
		public string FriendName { get; set; }
	}
}
