/*
 * Records a group ID with an optional status record, filled from JSON by the base ParseAttributes
 * and the SetAttribute switch. It is the item type that DatastoreEndpointEntry builds for its
 * group-ID list.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Structs;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.JointFabricDatastore
{
	[Serializable]
	public class DatastoreGroupIDEntry : StructBase
	{
		public DatastoreGroupIDEntry(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public DatastoreGroupIDEntry()
		{
		}

		public DatastoreGroupIDEntry(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		/// <summary>
		/// GroupID 5 gives "Group 5", which is why the GroupID setter also raises Summary.
		/// </summary>
		protected override string Summary => $"Group {GroupID}";

		[NodeSetting(DisplayName = "Group ID", ReadOnly = true)]
		public ulong GroupID
		{
			get => groupID;
			set
			{
				groupID = value;
				OnPropertyChanged(nameof(Summary));
				OnPropertyChanged(nameof(GroupID));
			}
		}
		private ulong groupID = 0;

		[NodeSetting(DisplayName = "Status Entry", ReadOnly = true)]
		public DatastoreStatusEntry? StatusEntry
		{
			get => statusEntry;
			set
			{
				statusEntry = value;
				OnPropertyChanged(nameof(StatusEntry));
			}
		}
		private DatastoreStatusEntry? statusEntry = null;

		#region Attribute Parsing
		private enum AttributeId
		{
			GroupID = 0,
			StatusEntry = 1,
		}
		protected override void SetAttribute(uint attributeId, object? value)
		{
			switch ((AttributeId)attributeId)
			{
				case AttributeId.GroupID:
					// GroupID is a ulong, so the full 64-bit range is accepted. Only negative
					// values or values above that range throw OverflowException.
					GroupID = Convert.ToUInt64(value);
					break;
				case AttributeId.StatusEntry:
					StatusEntry = new DatastoreStatusEntry((JObject)value!);
					break;
			}
		}
		#endregion
	}
}
