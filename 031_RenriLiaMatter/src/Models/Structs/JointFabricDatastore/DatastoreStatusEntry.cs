/*
 * Holds a state value and a raw uint timestamp, serving as the status record for the binding,
 * endpoint, group-ID, key-set and node information entries. The timestamp is stored exactly as
 * parsed and is converted to a local DateTime only when UpdateTimestamp is read, through
 * MatterTimestampHelper.FromEpochSeconds.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.JointFabricDatastore;
using RenriLia.Matter.Models.Structs;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.JointFabricDatastore
{
	[Serializable]
	public class DatastoreStatusEntry : StructBase
	{
		public DatastoreStatusEntry(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public DatastoreStatusEntry()
		{
		}

		public DatastoreStatusEntry(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		/// <summary>
		/// An enum value that names no member prints as its number, so Summary always yields text.
		/// </summary>
		protected override string Summary => State.ToString();

		[NodeSetting(DisplayName = "State", ReadOnly = true)]
		public DatastoreStateEnum State
		{
			get => state;
			set
			{
				state = value;
				OnPropertyChanged(nameof(Summary));
				OnPropertyChanged(nameof(State));
			}
		}
		private DatastoreStateEnum state = 0;

		/// <summary>
		/// Hidden from browsing because UpdateTimestamp displays it. Its setter also raises
		/// UpdateTimestamp, since that property is computed from this field and has no setter.
		/// </summary>
		[NodeSetting(ReadOnly = true, Hidden = true)]
		[Browsable(false)]
		public uint UpdateTimestampRaw
		{
			get => updateTimestampRaw;
			set
			{
				updateTimestampRaw = value;
				OnPropertyChanged(nameof(UpdateTimestamp));
				OnPropertyChanged(nameof(UpdateTimestampRaw));
			}
		}
		private uint updateTimestampRaw = 0;

		/// <summary>
		/// When the helper returns null, the ?. skips ToLocalTime and the property is null.
		/// </summary>
		[NodeSetting(DisplayName = "Update Timestamp", ReadOnly = true)]
		public DateTime? UpdateTimestamp => MatterTimestampHelper.FromEpochSeconds(UpdateTimestampRaw)?.ToLocalTime();


		#region Attribute Parsing
		private enum AttributeId
		{
			State = 0,
			UpdateTimestamp = 1,
		}
		protected override void SetAttribute(uint attributeId, object? value)
		{
			switch ((AttributeId)attributeId)
			{
				case AttributeId.State:
					// Convert.ToByte accepts 0 to 255 and throws OverflowException above that. Any
					// accepted byte is cast into the enum, even one that names no member.
					State = (DatastoreStateEnum)Convert.ToByte(value);
					break;
				case AttributeId.UpdateTimestamp:
					UpdateTimestampRaw = Convert.ToUInt32(value);
					break;
			}
		}
		#endregion
	}
}
