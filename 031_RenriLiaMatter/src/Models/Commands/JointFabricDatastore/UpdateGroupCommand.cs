/*
 * Holds replacement values for a datastore group: an id, a friendly name, a key set id, GroupCAT,
 * GroupCATVersion and a privilege level. It matches the add group command field for field, and the
 * constructor copies each argument unchanged.
 */
using RenriLia.Matter.Models.Enums.AccessControl;

namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class UpdateGroupCommand
	{
		public UpdateGroupCommand(ushort groupID, string friendlyName, ushort groupKeySetID, ushort groupCAT, ushort groupCATVersion, AccessControlEntryPrivilegeEnum groupPermission)
		{
			GroupID = groupID;
			FriendlyName = friendlyName;
			GroupKeySetID = groupKeySetID;
			GroupCAT = groupCAT;
			GroupCATVersion = groupCATVersion;
			GroupPermission = groupPermission;
		}

		public ushort GroupID { get; set; }
		public string FriendlyName { get; set; }
		public ushort GroupKeySetID { get; set; }
		public ushort GroupCAT { get; set; }
		public ushort GroupCATVersion { get; set; }
		public AccessControlEntryPrivilegeEnum GroupPermission { get; set; }
	}
}
