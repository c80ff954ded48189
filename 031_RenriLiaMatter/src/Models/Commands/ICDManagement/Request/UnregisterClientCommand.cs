/*
 * Holds an unregister request: the check-in node id and the verification key string, both set by
 * the constructor.
 */
namespace RenriLia.Matter.Models.Commands.ICDManagement.Request
{
	public class UnregisterClientCommand
	{
		public UnregisterClientCommand(ulong checkInNodeID, string verificationKey)
		{
			CheckInNodeID = checkInNodeID;
			VerificationKey = verificationKey;
		}

		public ulong CheckInNodeID { get; set; }
		public string VerificationKey { get; set; }
	}
}
