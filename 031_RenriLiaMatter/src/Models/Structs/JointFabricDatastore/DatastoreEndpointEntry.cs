/*
 * Describes one endpoint entry: an endpoint ID, a node ID, a friendly name, a status record, and
 * lists of group-ID and binding entries. JSON enters through the JObject constructor. SetAttribute
 * turns each numeric id into a property, building DatastoreStatusEntry, DatastoreGroupIDEntry and
 * DatastoreBindingEntry objects from the nested JSON. Only FriendlyName feeds Summary, so only its
 * setter raises the extra Summary notice.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Structs;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.JointFabricDatastore
{
	[Serializable]
	public class DatastoreEndpointEntry : StructBase
	{
		public DatastoreEndpointEntry(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public DatastoreEndpointEntry()
		{
		}

		public DatastoreEndpointEntry(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		protected override string Summary => FriendlyName;

		[NodeSetting(DisplayName = "Endpoint ID", ReadOnly = true)]
		public ushort EndpointID
		{
			get => endpointID;
			set
			{
				endpointID = value;
				OnPropertyChanged(nameof(EndpointID));
			}
		}
		private ushort endpointID = 0;

		[NodeSetting(DisplayName = "Node ID", ReadOnly = true)]
		public ulong NodeID
		{
			get => nodeID;
			set
			{
				nodeID = value;
				OnPropertyChanged(nameof(NodeID));
			}
		}
		private ulong nodeID = 0;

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

		[NodeSetting(DisplayName = "Group ID List", ReadOnly = true)]
		public List<DatastoreGroupIDEntry> GroupIDList
		{
			get => groupIDList;
			set
			{
				groupIDList = value;
				OnPropertyChanged(nameof(GroupIDList));
			}
		}
		private List<DatastoreGroupIDEntry> groupIDList = new List<DatastoreGroupIDEntry>();

		[NodeSetting(DisplayName = "Binding List", ReadOnly = true)]
		public List<DatastoreBindingEntry> BindingList
		{
			get => bindingList;
			set
			{
				bindingList = value;
				OnPropertyChanged(nameof(BindingList));
			}
		}
		private List<DatastoreBindingEntry> bindingList = new List<DatastoreBindingEntry>();

		#region Attribute Parsing
		/// <summary>
		/// Ids start at 0 here, unlike the administrator and node information entries, which start
		/// at 1.
		/// </summary>
		private enum AttributeId
		{
			EndpointID = 0,
			NodeID = 1,
			FriendlyName = 2,
			StatusEntry = 3,
			GroupIDList = 4,
			BindingList = 5,
		}
		protected override void SetAttribute(uint attributeId, object? value)
		{
			switch ((AttributeId)attributeId)
			{
				case AttributeId.EndpointID:
					// Convert.ToUInt16 throws OverflowException outside 0 to 65535; for example,
					// 70000 throws.
					EndpointID = Convert.ToUInt16(value);
					break;
				case AttributeId.NodeID:
					NodeID = Convert.ToUInt64(value);
					break;
				case AttributeId.FriendlyName:
					FriendlyName = Convert.ToString(value) ?? string.Empty;
					break;
				case AttributeId.StatusEntry:
					// The new DatastoreStatusEntry replaces any earlier one, and it parses its own
					// state and timestamp from the JObject.
					StatusEntry = new DatastoreStatusEntry((JObject)value!);
					break;
				case AttributeId.GroupIDList:
					// A null value becomes an empty JArray, so nothing is added. Otherwise each
					// element must be a JObject and is appended without clearing the list, so
					// applying this id twice holds each entry twice. Adding through the getter
					// bypasses the setter, so no GroupIDList notice is raised.
					foreach (var item in (JArray?)value ?? new JArray())
					{
						var entry = new DatastoreGroupIDEntry((JObject)item);
						GroupIDList.Add(entry);
					}
					break;
				case AttributeId.BindingList:
					// Follows the same rules as the group list: null adds nothing and items are
					// appended. Each DatastoreBindingEntry then parses its own TargetStruct and
					// status JSON.
					foreach (var item in (JArray?)value ?? new JArray())
					{
						var entry = new DatastoreBindingEntry((JObject)item);
						BindingList.Add(entry);
					}
					break;
			}
		}
		#endregion
	}
}
