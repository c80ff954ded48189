/*
 * Models the record for one node: a node ID, a friendly name, a commissioning status, and lists of
 * key-set, ACL and endpoint entries. The JObject constructor feeds the base ParseAttributes, and
 * SetAttribute builds the nested types from the JSON. One parse can therefore descend through
 * DatastoreEndpointEntry into its group-ID and binding entries and each of their status records.
 * List items are appended through the getters, which raise no change notice; only replacing a
 * whole list through its setter does.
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
	public class DatastoreNodeInformationEntry : StructBase
	{
		public DatastoreNodeInformationEntry(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public DatastoreNodeInformationEntry()
		{
		}

		public DatastoreNodeInformationEntry(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		/// <summary>
		/// Summary returns FriendlyName, so the FriendlyName setter raises Summary as well.
		/// </summary>
		protected override string Summary => FriendlyName;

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

		[NodeSetting(DisplayName = "Commissioning Status Entry", ReadOnly = true)]
		public DatastoreStatusEntry? CommissioningStatusEntry
		{
			get => commissioningStatusEntry;
			set
			{
				commissioningStatusEntry = value;
				OnPropertyChanged(nameof(CommissioningStatusEntry));
			}
		}
		private DatastoreStatusEntry? commissioningStatusEntry = null;

		[NodeSetting(DisplayName = "Node Key Set List", ReadOnly = true)]
		public List<DatastoreNodeKeyEntry> NodeKeySetList
		{
			get => nodeKeySetList;
			set
			{
				nodeKeySetList = value;
				OnPropertyChanged(nameof(NodeKeySetList));
			}
		}
		private List<DatastoreNodeKeyEntry> nodeKeySetList = new List<DatastoreNodeKeyEntry>();

		[NodeSetting(DisplayName = "ACL List", ReadOnly = true)]
		public List<DatastoreACLEntry> ACLList
		{
			get => aclList;
			set
			{
				aclList = value;
				OnPropertyChanged(nameof(ACLList));
			}
		}
		private List<DatastoreACLEntry> aclList = new List<DatastoreACLEntry>();

		[NodeSetting(DisplayName = "Endpoint List", ReadOnly = true)]
		public List<DatastoreEndpointEntry> EndpointList
		{
			get => endpointList;
			set
			{
				endpointList = value;
				OnPropertyChanged(nameof(EndpointList));
			}
		}
		private List<DatastoreEndpointEntry> endpointList = new List<DatastoreEndpointEntry>();

		#region Attribute Parsing
		/// <summary>
		/// Numbering starts at 1, and the member is spelled NodeId while the property is NodeID. An
		/// id of 0 matches no case and is ignored.
		/// </summary>
		private enum AttributeId
		{
			NodeId = 1,
			FriendlyName = 2,
			CommissioningStatusEntry = 3,
			NodeKeySetList = 4,
			ACLList = 5,
			EndpointList = 6,
		}
		protected override void SetAttribute(uint attributeId, object? value)
		{
			switch ((AttributeId)attributeId)
			{
				case AttributeId.NodeId:
					NodeID = Convert.ToUInt64(value);
					break;
				case AttributeId.FriendlyName:
					FriendlyName = Convert.ToString(value) ?? string.Empty;
					break;
				case AttributeId.CommissioningStatusEntry:
					// Only a JObject is accepted here, and the new DatastoreStatusEntry replaces
					// any earlier one.
					CommissioningStatusEntry = new DatastoreStatusEntry((JObject)value!);
					break;
				case AttributeId.NodeKeySetList:
					// Null becomes an empty JArray, so nothing is added. Each element must be a
					// JObject, and entries are appended to what the list already holds, since the
					// list is not cleared first.
					foreach (var item in (JArray?)value ?? new JArray())
					{
						var entry = new DatastoreNodeKeyEntry((JObject)item);
						NodeKeySetList.Add(entry);
					}
					break;
				case AttributeId.ACLList:
					// If any array element is not a JObject, the cast throws InvalidCastException
					// partway through, and the elements before it stay added.
					foreach (var item in (JArray?)value ?? new JArray())
					{
						var entry = new DatastoreACLEntry((JObject)item);
						ACLList.Add(entry);
					}
					break;
				case AttributeId.EndpointList:
					// Each endpoint parses its own group-ID and binding lists, so this loop drives
					// the deepest nesting in the node record.
					foreach (var item in (JArray?)value ?? new JArray())
					{
						var entry = new DatastoreEndpointEntry((JObject)item);
						EndpointList.Add(entry);
					}
					break;
			}
		}
		#endregion
	}
}
