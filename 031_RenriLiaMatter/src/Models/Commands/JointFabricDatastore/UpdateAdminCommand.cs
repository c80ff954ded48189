/*
 * Holds an admin update: a node id, a friendly name and an ICAC string.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class UpdateAdminCommand
	{
		public UpdateAdminCommand(ulong nodeID, string friendlyName, string ICAC)
		{
			NodeID = nodeID;
			FriendlyName = friendlyName;
			// Without the this. prefix, the parameter would be assigned to itself.
			this.ICAC = ICAC;
		}

		public ulong NodeID { get; set; }
		public string FriendlyName { get; set; }
		public string ICAC { get; set; }
	}
}
