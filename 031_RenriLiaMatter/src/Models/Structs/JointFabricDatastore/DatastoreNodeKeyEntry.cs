/*
 * Pairs a group key set ID with an optional status record, filled from JSON through the base
 * ParseAttributes and the SetAttribute switch. DatastoreNodeInformationEntry builds one of these
 * for each element of its key-set list.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Structs;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.JointFabricDatastore
{
	[Serializable]
	public class DatastoreNodeKeyEntry : StructBase
	{
		public DatastoreNodeKeyEntry(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public DatastoreNodeKeyEntry()
		{
		}

		public DatastoreNodeKeyEntry(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		/// <summary>
		/// Key set ID 42 gives "Key set 42", so the GroupKeySetID setter also raises Summary.
		/// </summary>
		protected override string Summary => $"Key set {GroupKeySetID}";

		[NodeSetting(DisplayName = "Group Key Set ID", ReadOnly = true)]
		public ushort GroupKeySetID
		{
			get => groupKeySetID;
			set
			{
				groupKeySetID = value;
				OnPropertyChanged(nameof(Summary));
				OnPropertyChanged(nameof(GroupKeySetID));
			}
		}
		private ushort groupKeySetID = 0;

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
			GroupKeySetID = 0,
			StatusEntry = 1,
		}
		protected override void SetAttribute(uint attributeId, object? value)
		{
			switch ((AttributeId)attributeId)
			{
				case AttributeId.GroupKeySetID:
					// The key set ID is 16-bit: Convert.ToUInt16 returns 0 for null and throws
					// OverflowException above 65535.
					GroupKeySetID = Convert.ToUInt16(value);
					break;
				case AttributeId.StatusEntry:
					StatusEntry = new DatastoreStatusEntry((JObject)value!);
					break;
			}
		}
		#endregion
	}
}
