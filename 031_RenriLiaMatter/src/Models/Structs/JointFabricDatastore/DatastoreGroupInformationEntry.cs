/*
 * Holds a group's information record: group ID, friendly name, key set ID, CAT, CAT version and a
 * permission from AccessControlEntryPrivilegeEnum. A JObject passed to the constructor goes to the
 * base ParseAttributes. SetAttribute then converts each value by its numeric id: integers through
 * range-checked Convert calls, and the permission through a byte cast into the enum. Summary shows
 * FriendlyName, so that setter raises both notices.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.AccessControl;
using RenriLia.Matter.Models.Structs;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.JointFabricDatastore
{
	[Serializable]
	public class DatastoreGroupInformationEntry : StructBase
	{
		public DatastoreGroupInformationEntry(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public DatastoreGroupInformationEntry()
		{
		}

		public DatastoreGroupInformationEntry(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		protected override string Summary => FriendlyName;

		[NodeSetting(DisplayName = "Group ID", ReadOnly = true)]
		public ulong GroupID
		{
			get => groupID;
			set
			{
				groupID = value;
				OnPropertyChanged(nameof(GroupID));
			}
		}
		private ulong groupID = 0;

		[NodeSetting(DisplayName = "Friendly Name", ReadOnly = true)]
		public string FriendlyName
		{
			get => friendlyName;
			set
			{
				friendlyName = value;
				OnPropertyChanged(nameof(Summary));
				OnPropertyChanged(nameof(FriendlyName));
			}
		}
		private string friendlyName = string.Empty;

		[NodeSetting(DisplayName = "Group Key Set ID", ReadOnly = true)]
		public ushort GroupKeySetID
		{
			get => groupKeySetID;
			set
			{
				groupKeySetID = value;
				OnPropertyChanged(nameof(GroupKeySetID));
			}
		}
		private ushort groupKeySetID = 0;

		[NodeSetting(DisplayName = "Group CAT", ReadOnly = true)]
		public ushort GroupCAT
		{
			get => groupCAT;
			set
			{
				groupCAT = value;
				OnPropertyChanged(nameof(GroupCAT));
			}
		}
		private ushort groupCAT = 0;

		[NodeSetting(DisplayName = "Group CAT Version", ReadOnly = true)]
		public ushort GroupCATVersion
		{
			get => groupCatVersion;
			set
			{
				groupCatVersion = value;
				OnPropertyChanged(nameof(GroupCATVersion));
			}
		}
		private ushort groupCatVersion = 0;

		[NodeSetting(DisplayName = "Group Permission", ReadOnly = true)]
		public AccessControlEntryPrivilegeEnum GroupPermission
		{
			get => groupPermission;
			set
			{
				groupPermission = value;
				OnPropertyChanged(nameof(GroupPermission));
			}
		}
		/// <summary>
		/// Zero is the default until a permission is parsed, and it need not be a named member of
		/// the enum.
		/// </summary>
		private AccessControlEntryPrivilegeEnum groupPermission = 0;

		#region Attribute Parsing
		/// <summary>
		/// Ids run from 0 to 5; any other id falls through the switch and changes nothing.
		/// </summary>
		private enum AttributeId
		{
			GroupID = 0,
			FriendlyName = 1,
			GroupKeySetID = 2,
			GroupCAT = 3,
			GroupCATVersion = 4,
			GroupPermission = 5,
		}
		protected override void SetAttribute(uint attributeId, object? value)
		{
			switch ((AttributeId)attributeId)
			{
				case AttributeId.GroupID:
					GroupID = Convert.ToUInt64(value);
					break;
				case AttributeId.FriendlyName:
					FriendlyName = Convert.ToString(value) ?? string.Empty;
					break;
				case AttributeId.GroupKeySetID:
					GroupKeySetID = Convert.ToUInt16(value);
					break;
				case AttributeId.GroupCAT:
					// GroupKeySetID, GroupCAT and GroupCATVersion are all 16-bit, so a value below
					// 0 or above 65535 throws OverflowException instead of wrapping.
					GroupCAT = Convert.ToUInt16(value);
					break;
				case AttributeId.GroupCATVersion:
					GroupCATVersion = Convert.ToUInt16(value);
					break;
				case AttributeId.GroupPermission:
					// Convert.ToByte limits the input to 0 to 255, so 300 throws
					// OverflowException. Any byte in that range is cast into the enum, even one
					// that names no member.
					GroupPermission = (AccessControlEntryPrivilegeEnum)Convert.ToByte(value);
					break;
			}
		}
		#endregion
	}
}
