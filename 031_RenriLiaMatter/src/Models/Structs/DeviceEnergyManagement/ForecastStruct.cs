/*
 * Models an energy forecast read from a JSON object, with SetAttribute mapping attribute ids 0 to
 * 8 onto properties. The four timestamps are stored as raw uint values and exposed as nullable
 * local DateTime values, which MatterTimestampHelper computes on each read. Every raw setter also
 * announces its derived property. The slots attribute arrives as a JSON array, and each of its
 * objects is parsed into a SlotStruct and appended to Slots. ForecastID feeds Summary, so its
 * setter announces both.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BOSCommon.Node.Attributes;
using System.Runtime.Serialization;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.DeviceEnergyManagement;

namespace RenriLia.Matter.Models.Structs.DeviceEnergyManagement
{
	[Serializable]
	public class ForecastStruct : StructBase
	{
		private uint forecastID;
		private ushort activeSlotNumber;
		private uint startTimeRaw;
		private uint endTimeRaw;
		private uint earliestStartTimeRaw;
		private uint latestEndTimeRaw;
		private bool isPausable;
		/// <summary>
		/// Starts empty rather than null, so SetAttribute can append parsed slots without creating
		/// the list first.
		/// </summary>
		private List<SlotStruct> slots = new List<SlotStruct>();
		private ForecastUpdateReasonEnum forecastUpdateReason;

		public ForecastStruct(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public ForecastStruct()
		{
		}

		public ForecastStruct(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Short label built from the id; for example, ForecastID 7 gives "Forecast 7".
		/// </summary>
		protected override string Summary => $"Forecast {ForecastID}";

		[NodeSetting(DisplayName = "ForecastID", ReadOnly = true)]
		public uint ForecastID
		{
			get => forecastID;
			set
			{
				forecastID = value;
				OnPropertyChanged(nameof(Summary));
				OnPropertyChanged(nameof(ForecastID));
			}
		}

		[NodeSetting(DisplayName = "Active Slot Number", ReadOnly = true)]
		public ushort ActiveSlotNumber
		{
			get => activeSlotNumber;
			set
			{
				activeSlotNumber = value;
				OnPropertyChanged(nameof(ActiveSlotNumber));
			}
		}

		[NodeSetting(ReadOnly = true, Hidden = true)]
		[Browsable(false)]
		public uint StartTimeRaw
		{
			get => startTimeRaw;
			set
			{
				startTimeRaw = value;
				OnPropertyChanged(nameof(StartTime));
				OnPropertyChanged(nameof(StartTimeRaw));
			}
		}

		[NodeSetting(DisplayName = "Start Time", ReadOnly = true)]
		public DateTime? StartTime => MatterTimestampHelper.FromEpochSeconds(StartTimeRaw)?.ToLocalTime();

		[NodeSetting(ReadOnly = true, Hidden = true)]
		[Browsable(false)]
		public uint EndTimeRaw
		{
			get => endTimeRaw;
			set
			{
				endTimeRaw = value;
				OnPropertyChanged(nameof(EndTime));
				OnPropertyChanged(nameof(EndTimeRaw));
			}
		}

		[NodeSetting(DisplayName = "End Time", ReadOnly = true)]
		public DateTime? EndTime => MatterTimestampHelper.FromEpochSeconds(EndTimeRaw)?.ToLocalTime();

		[NodeSetting(ReadOnly = true, Hidden = true)]
		[Browsable(false)]
		public uint EarliestStartTimeRaw
		{
			get => earliestStartTimeRaw;
			set
			{
				earliestStartTimeRaw = value;
				OnPropertyChanged(nameof(EarliestStartTime));
				OnPropertyChanged(nameof(EarliestStartTimeRaw));
			}
		}

		[NodeSetting(DisplayName = "Earliest Start Time", ReadOnly = true)]
		public DateTime? EarliestStartTime => MatterTimestampHelper.FromEpochSeconds(EarliestStartTimeRaw)?.ToLocalTime();

		[NodeSetting(ReadOnly = true, Hidden = true)]
		[Browsable(false)]
		public uint LatestEndTimeRaw
		{
			get => latestEndTimeRaw;
			set
			{
				latestEndTimeRaw = value;
				OnPropertyChanged(nameof(LatestEndTime));
				OnPropertyChanged(nameof(LatestEndTimeRaw));
			}
		}

		[NodeSetting(DisplayName = "Latest End Time", ReadOnly = true)]
		public DateTime? LatestEndTime => MatterTimestampHelper.FromEpochSeconds(LatestEndTimeRaw)?.ToLocalTime();

		[NodeSetting(DisplayName = "Is Pausable", ReadOnly = true)]
		public bool IsPausable
		{
			get => isPausable;
			set
			{
				isPausable = value;
				OnPropertyChanged(nameof(IsPausable));
			}
		}

		[NodeSetting(DisplayName = "Slots", ReadOnly = true)]
		public List<SlotStruct> Slots
		{
			get => slots;
			set
			{
				slots = value;
				OnPropertyChanged(nameof(Slots));
			}
		}

		[NodeSetting(DisplayName = "Forecast Update Reason", ReadOnly = true)]
		public ForecastUpdateReasonEnum ForecastUpdateReason
		{
			get => forecastUpdateReason;
			set
			{
				forecastUpdateReason = value;
				OnPropertyChanged(nameof(ForecastUpdateReason));
			}
		}

		protected override void SetAttribute(uint attributeId, object value)
		{
			// Unknown ids fall through the switch and are ignored. The four time ids store into
			// the Raw properties and leave conversion to the DateTime getters.
			var enumAttributeValue = (AttributeId)attributeId;
			switch (enumAttributeValue)
			{
				case AttributeId.ForecastID:
					ForecastID = Convert.ToUInt32(value);
					break;
				case AttributeId.ActiveSlotNumber:
					ActiveSlotNumber = Convert.ToUInt16(value);
					break;
				case AttributeId.StartTime:
					StartTimeRaw = Convert.ToUInt32(value);
					break;
				case AttributeId.EndTime:
					EndTimeRaw = Convert.ToUInt32(value);
					break;
				case AttributeId.EarliestStartTime:
					EarliestStartTimeRaw = Convert.ToUInt32(value);
					break;
				case AttributeId.LatestEndTime:
					LatestEndTimeRaw = Convert.ToUInt32(value);
					break;
				case AttributeId.IsPausable:
					IsPausable = Convert.ToBoolean(value);
					break;
				case AttributeId.Slots:
					// A null value becomes an empty array, so no slots are added. Any other value
					// must be a JArray whose elements are JObjects, or the casts throw. Parsed
					// slots are appended to the current list without clearing it first.
					foreach (JObject slotJson in (JArray)value ?? new JArray())
					{
						var slot = new SlotStruct(slotJson);
						Slots.Add(slot);
					}
					break;
				case AttributeId.ForecastUpdateReason:
					// The byte is cast to the enum without checking that it names a defined
					// member.
					ForecastUpdateReason = (ForecastUpdateReasonEnum)Convert.ToByte(value);
					break;
			}
		}

		/// <summary>
		/// Numeric ids matched against the attribute id passed to SetAttribute. StartTime through
		/// LatestEndTime feed the Raw properties rather than the DateTime ones.
		/// </summary>
		private enum AttributeId : uint
		{
			ForecastID = 0,
			ActiveSlotNumber = 1,
			StartTime = 2,
			EndTime = 3,
			EarliestStartTime = 4,
			LatestEndTime = 5,
			IsPausable = 6,
			Slots = 7,
			ForecastUpdateReason = 8
		}
	}
}
