/*
 * Models an adjustment for the slot at SlotIndex, with a nominal power and a duration, read from a
 * JSON object through SetAttribute for ids 0 to 2. Power is divided by 1000 on the way in, so
 * NominalPower holds watts. SlotIndex and NominalPower both feed Summary, so their setters
 * announce it.
 */
using Newtonsoft.Json.Linq;
using System;
using BOSCommon.Node.Attributes;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.DeviceEnergyManagement
{
	[Serializable]
	public class SlotAdjustmentStruct : StructBase
	{
		private byte slotIndex;
		private double nominalPower;
		private uint duration;

		public SlotAdjustmentStruct(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public SlotAdjustmentStruct()
		{
		}

		public SlotAdjustmentStruct(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// For example, SlotIndex 2 and NominalPower 1.2 render as "Slot 2 / 1.2 W".
		/// </summary>
		protected override string Summary => $"Slot {SlotIndex} / {NominalPower} W";

		[NodeSetting(DisplayName = "Slot Index", ReadOnly = true)]
		public byte SlotIndex
		{
			get => slotIndex;
			set
			{
				slotIndex = value;
				OnPropertyChanged(nameof(Summary));
				OnPropertyChanged(nameof(SlotIndex));
			}
		}

		[NodeSetting(DisplayName = "Nominal Power", ReadOnly = true, Description = "Nominal power in Watts (W).")]
		public double NominalPower
		{
			get => nominalPower;
			set
			{
				nominalPower = value;
				OnPropertyChanged(nameof(Summary));
				OnPropertyChanged(nameof(NominalPower));
			}
		}

		[NodeSetting(DisplayName = "Duration", ReadOnly = true)]
		public uint Duration
		{
			get => duration;
			set
			{
				duration = value;
				OnPropertyChanged(nameof(Duration));
			}
		}

		protected override void SetAttribute(uint attributeId, object value)
		{
			// Ids with no matching case are ignored.
			switch ((AttributeId)attributeId)
			{
				case AttributeId.SlotIndex:
					SlotIndex = Convert.ToByte(value);
					break;
				case AttributeId.NominalPower:
					// The raw integer is divided by 1000.0 to give fractional watts; for example,
					// 1200 becomes 1.2.
					NominalPower = Convert.ToInt64(value) / 1000.0;
					break;
				case AttributeId.Duration:
					Duration = Convert.ToUInt32(value);
					break;
			}
		}

		private enum AttributeId : uint
		{
			SlotIndex = 0,
			NominalPower = 1,
			Duration = 2
		}
	}
}
