/*
 * Holds a group definition for the joint fabric datastore: an id, a friendly name, a key set id,
 * the GroupCAT and GroupCATVersion values and a privilege level. The constructor copies all six
 * arguments, and groupCat and groupCatVersion feed the upper-case properties.
 */
using RenriLia.Matter.Models.Enums.AccessControl;

namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class AddGroupCommand
	{
		public AddGroupCommand(ushort groupID, string friendlyName, ushort groupKeySetID, ushort groupCat, ushort groupCatVersion, AccessControlEntryPrivilegeEnum groupPermission)
		{
			GroupID = groupID;
			FriendlyName = friendlyName;
			GroupKeySetID = groupKeySetID;
			GroupCAT = groupCat;
			GroupCATVersion = groupCatVersion;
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
