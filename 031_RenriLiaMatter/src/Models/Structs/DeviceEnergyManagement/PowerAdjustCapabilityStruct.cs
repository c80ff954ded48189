/*
 * Models a list of power adjustment ranges plus the reason they apply, read from a JSON object
 * through SetAttribute for ids 0 and 1. Each object in the capability array becomes a
 * PowerAdjustStruct appended to PowerAdjustCapability. Cause drives Summary, so its setter
 * announces both.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.DeviceEnergyManagement;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.DeviceEnergyManagement
{
	[Serializable]
	public class PowerAdjustCapabilityStruct : StructBase
	{
		private List<PowerAdjustStruct> powerAdjustCapability = new List<PowerAdjustStruct>();
		private PowerAdjustReasonEnum cause;

		public PowerAdjustCapabilityStruct(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public PowerAdjustCapabilityStruct()
		{
		}

		public PowerAdjustCapabilityStruct(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Shows the enum member name of Cause, or its number if the byte matched no defined
		/// member.
		/// </summary>
		protected override string Summary => Cause.ToString();

		[NodeSetting(DisplayName = "Power Adjust Capability", ReadOnly = true)]
		public List<PowerAdjustStruct> PowerAdjustCapability
		{
			get => powerAdjustCapability;
			set
			{
				powerAdjustCapability = value;
				OnPropertyChanged(nameof(PowerAdjustCapability));
			}
		}

		[NodeSetting(DisplayName = "Cause", ReadOnly = true)]
		public PowerAdjustReasonEnum Cause
		{
			get => cause;
			set
			{
				cause = value;
				OnPropertyChanged(nameof(Summary));
				OnPropertyChanged(nameof(Cause));
			}
		}

		protected override void SetAttribute(uint attributeId, object value)
		{
			var enumAttributeValue = (AttributeId)attributeId;
			switch (enumAttributeValue)
			{
				case AttributeId.PowerAdjustCapability:
					// A null value adds nothing; otherwise each element must be a JObject. Entries
					// are appended to the existing list, which starts empty.
					foreach (JObject pacJson in (JArray)value ?? new JArray())
					{
						var pac = new PowerAdjustStruct(pacJson);
						PowerAdjustCapability.Add(pac);
					}
					break;
				case AttributeId.Cause:
					Cause = (PowerAdjustReasonEnum)Convert.ToByte(value);
					break;
			}
		}

		private enum AttributeId : uint
		{
			PowerAdjustCapability = 0,
			Cause = 1
		}
	}
}
