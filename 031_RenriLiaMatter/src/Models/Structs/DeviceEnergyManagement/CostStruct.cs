/*
 * Models one cost entry read from a JSON object. The JObject constructor hands the object to the
 * base class's ParseAttributes, and SetAttribute maps numeric attribute ids 0 to 3 onto properties
 * whose setters raise change notifications. Amount is not stored but computed from Value and
 * DecimalPoints, so both of those setters also announce Amount.
 */
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.DeviceEnergyManagement;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.DeviceEnergyManagement
{
	[Serializable]
	public class CostStruct : StructBase
	{
		private CostTypeEnum costType;
		private int value;
		private byte decimalPoints;
		private ushort currency;

		public CostStruct(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public CostStruct()
		{
		}

		public CostStruct(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		[NodeSetting(DisplayName = "Cost Type", ReadOnly = true)]
		public CostTypeEnum CostType
		{
			get => costType;
			set
			{
				costType = value;
				OnPropertyChanged(nameof(CostType));
			}
		}

		[NodeSetting(DisplayName = "Value", ReadOnly = true, Hidden = true)]
		[Browsable(false)]
		public int Value
		{
			get => value;
			set
			{
				this.value = value;
				// Amount is derived from this field, so anything bound to Amount must refresh too.
				OnPropertyChanged(nameof(Amount));
				OnPropertyChanged(nameof(Value));
			}
		}

		[NodeSetting(DisplayName = "Decimal Points", ReadOnly = true, Hidden = true)]
		[Browsable(false)]
		public byte DecimalPoints
		{
			get => decimalPoints;
			set
			{
				decimalPoints = value;
				OnPropertyChanged(nameof(Amount));
				OnPropertyChanged(nameof(DecimalPoints));
			}
		}

		[NodeSetting(DisplayName = "Currency", ReadOnly = true)]
		public ushort Currency
		{
			get => currency;
			set
			{
				currency = value;
				OnPropertyChanged(nameof(Currency));
			}
		}

		[NodeSetting(DisplayName = "Amount", ReadOnly = true, Description = "Value scaled by its decimal points; a negative amount is a benefit rather than a cost.")]
		public double Amount => Value / Math.Pow(10, DecimalPoints);

		protected override void SetAttribute(uint attributeId, object value)
		{
			// Ids outside the enum match no case and are ignored. Convert throws if a value does
			// not fit the target type, and the CostType cast accepts any byte without checking
			// that it is a defined enum member.
			switch ((AttributeId)attributeId)
			{
				case AttributeId.CostType:
					CostType = (CostTypeEnum)Convert.ToByte(value);
					break;
				case AttributeId.Value:
					Value = Convert.ToInt32(value);
					break;
				case AttributeId.DecimalPoints:
					DecimalPoints = Convert.ToByte(value);
					break;
				case AttributeId.Currency:
					Currency = Convert.ToUInt16(value);
					break;
			}
		}

		private enum AttributeId : uint
		{
			CostType = 0,
			Value = 1,
			DecimalPoints = 2,
			Currency = 3
		}
	}
}
