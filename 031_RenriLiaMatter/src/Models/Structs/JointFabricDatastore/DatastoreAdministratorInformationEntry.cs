/*
 * Holds one administrator record: a node ID, a friendly name, a vendor ID and an ICAC string,
 * filled from JSON as a StructBase. The JObject constructor passes the JSON to the base class's
 * ParseAttributes, and SetAttribute converts each raw value by its numeric id into a typed
 * property. Every setter raises OnPropertyChanged for its own name. FriendlyName also raises
 * Summary, because Summary returns it.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Structs;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.JointFabricDatastore
{
	[Serializable]
	public class DatastoreAdministratorInformationEntry : StructBase
	{
		public DatastoreAdministratorInformationEntry(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public DatastoreAdministratorInformationEntry()
		{
		}

		public DatastoreAdministratorInformationEntry(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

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

		[NodeSetting(DisplayName = "Vendor ID", ReadOnly = true)]
		public ushort VendorID
		{
			get => vendorID;
			set
			{
				vendorID = value;
				OnPropertyChanged(nameof(VendorID));
			}
		}
		private ushort vendorID = 0;

		[NodeSetting(DisplayName = "ICAC", ReadOnly = true)]
		public string ICAC
		{
			get => icac;
			set
			{
				icac = value;
				OnPropertyChanged(nameof(ICAC));
			}
		}
		private string icac = string.Empty;

		#region Attribute Parsing
		/// <summary>
		/// Ids here start at 1, so an id of 0 matches no case and SetAttribute ignores it, as it
		/// does any other unlisted number.
		/// </summary>
		private enum AttributeId
		{
			NodeID = 1,
			FriendlyName = 2,
			VendorID = 3,
			ICAC = 4,
		}
		protected override void SetAttribute(uint attributeId, object value)
		{
			switch ((AttributeId)attributeId)
			{
				case AttributeId.NodeID:
					// Convert.ToUInt64 returns 0 for null and throws OverflowException for
					// negative values or values above the ulong range.
					NodeID = Convert.ToUInt64(value);
					break;
				case AttributeId.FriendlyName:
					// The ?? keeps FriendlyName non-null, so Summary never yields null.
					FriendlyName = Convert.ToString(value) ?? string.Empty;
					break;
				case AttributeId.VendorID:
					VendorID = Convert.ToUInt16(value);
					break;
				case AttributeId.ICAC:
					ICAC = Convert.ToString(value) ?? string.Empty;
					break;
			}
		}
		#endregion
	}
}
