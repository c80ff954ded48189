/*
 * Models one power adjustment range, a minimum and maximum power with a minimum and maximum
 * duration, read from a JSON object through SetAttribute for ids 0 to 3. Power arrives as an
 * integer that SetAttribute divides by 1000, so the properties hold watts as their descriptions
 * state. Durations are stored as received. Both power setters also announce Summary.
 */
using Newtonsoft.Json.Linq;
using System;
using BOSCommon.Node.Attributes;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.DeviceEnergyManagement
{
	[Serializable]
	public class PowerAdjustStruct : StructBase
	{
		private double minPower;
		private double maxPower;
		private uint minDuration;
		private uint maxDuration;

		public PowerAdjustStruct(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public PowerAdjustStruct()
		{
		}

		public PowerAdjustStruct(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// For example, MinPower 1.5 and MaxPower 2.5 render as "1.5 - 2.5 W".
		/// </summary>
		protected override string Summary => $"{MinPower} - {MaxPower} W";

		[NodeSetting(DisplayName = "Min Power", ReadOnly = true, Description = "Minimum power in Watts (W).")]
		public double MinPower
		{
			get => minPower;
			set
			{
				minPower = value;
				OnPropertyChanged(nameof(Summary));
				OnPropertyChanged(nameof(MinPower));
			}
		}

		[NodeSetting(DisplayName = "Max Power", ReadOnly = true, Description = "Maximum power in Watts (W).")]
		public double MaxPower
		{
			get => maxPower;
			set
			{
				maxPower = value;
				OnPropertyChanged(nameof(Summary));
				OnPropertyChanged(nameof(MaxPower));
			}
		}

		[NodeSetting(DisplayName = "Min Duration", ReadOnly = true)]
		public uint MinDuration
		{
			get => minDuration;
			set
			{
				minDuration = value;
				OnPropertyChanged(nameof(MinDuration));
			}
		}

		[NodeSetting(DisplayName = "Max Duration", ReadOnly = true)]
		public uint MaxDuration
		{
			get => maxDuration;
			set
			{
				maxDuration = value;
				OnPropertyChanged(nameof(MaxDuration));
			}
		}

		protected override void SetAttribute(uint attributeId, object value)
		{
			switch ((AttributeId)attributeId)
			{
				case AttributeId.MinPower:
					// Converts to long and then divides by 1000.0 so the result keeps its
					// fraction; for example, 2500 becomes 2.5 W. Dividing by an integer 1000 would
					// drop the fraction.
					MinPower = Convert.ToInt64(value) / 1000.0;
					break;
				case AttributeId.MaxPower:
					MaxPower = Convert.ToInt64(value) / 1000.0;
					break;
				case AttributeId.MinDuration:
					// Durations keep their raw value; no unit conversion is applied.
					MinDuration = Convert.ToUInt32(value);
					break;
				case AttributeId.MaxDuration:
					MaxDuration = Convert.ToUInt32(value);
					break;
			}
		}

		private enum AttributeId : uint
		{
			MinPower = 0,
			MaxPower = 1,
			MinDuration = 2,
			MaxDuration = 3
		}
	}
}
