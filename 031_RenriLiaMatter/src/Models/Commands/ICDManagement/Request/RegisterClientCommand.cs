/*
 * Holds a client registration request: the check-in node id, the monitored subject, two key
 * strings and a client type, each set by the constructor. The key values are kept as strings
 * exactly as passed, with no length check.
 */
using RenriLia.Matter.Models.Enums.ICDManagement;

namespace RenriLia.Matter.Models.Commands.ICDManagement.Request
{
	public class RegisterClientCommand
	{
		public RegisterClientCommand(ulong checkInNodeID, ulong monitoredSubject, string key, string verificationKey, ClientTypeEnum clientType)
		{
			CheckInNodeID = checkInNodeID;
			MonitoredSubject = monitoredSubject;
			Key = key;
			VerificationKey = verificationKey;
			ClientType = clientType;
		}

		public ulong CheckInNodeID { get; set; }
		public ulong MonitoredSubject { get; set; }
		public string Key { get; set; }
		public string VerificationKey { get; set; }
		public ClientTypeEnum ClientType { get; set; }
	}
}
