/*
 * Models one slot of device energy management data as read-only node settings. It covers
 * durations, pause limits, a manufacturer state, power and energy figures, adjustment bounds and a
 * list of CostStruct entries. Values arrive through SetAttribute keyed by numeric ids 0 to 17.
 * There, power and energy figures are divided by 1000 into watts and watt-hours, and Costs is
 * built from a JSON array. Every setter notifies its own property; the three that feed Summary
 * (MinDuration, MaxDuration, NominalPower) also notify Summary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.DeviceEnergyManagement
{
    [Serializable]
    public class SlotStruct : StructBase
    {
        /// <summary>
        /// Numeric ids received by SetAttribute; an id outside 0 to 17 matches no case and is
        /// silently ignored.
        /// </summary>
        private enum AttributeId
        {
            MinDuration = 0,
            MaxDuration = 1,
            DefaultDuration = 2,
            ElapsedSlotTime = 3,
            RemainingSlotTime = 4,
            SlotIsPausable = 5,
            MinPauseDuration = 6,
            MaxPauseDuration = 7,
            ManufacturerESAState = 8,
            NominalPower = 9,
            MinPower = 10,
            MaxPower = 11,
            NominalEnergy = 12,
            Costs = 13,
            MinPowerAdjustment = 14,
            MaxPowerAdjustment = 15,
            MinDurationAdjustment = 16,
            MaxDurationAdjustment = 17
        }

        /// <summary>
        /// Durations and slot times are unsigned whole numbers; Summary labels the min and max
        /// durations in seconds.
        /// </summary>
        private uint _minDuration;
        private uint _maxDuration;
        private uint _defaultDuration;
        private uint _elapsedSlotTime;
        private uint _remainingSlotTime;
        private bool _slotIsPausable;
        private uint _minPauseDuration;
        private uint _maxPauseDuration;
        private ushort _manufacturerESAState;
        /// <summary>
        /// Power and energy fields hold watts and watt-hours after SetAttribute scales the raw
        /// milliunits.
        /// </summary>
        private double _nominalPower;
        private double _minPower;
        private double _maxPower;
        private double _nominalEnergy;
        /// <summary>
        /// Starts as an empty list so SetAttribute can append cost entries without the property
        /// having been set first.
        /// </summary>
        private List<CostStruct> _costs = new List<CostStruct>();
        private double _minPowerAdjustment;
        private double _maxPowerAdjustment;
        private uint _minDurationAdjustment;
        private uint _maxDurationAdjustment;

        /// <summary>
        /// Fills the slot from a JSON object through the base class's ParseAttributes.
        /// </summary>
        public SlotStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        /// <summary>
        /// Leaves every field at its default: zero, false, and an empty Costs list.
        /// </summary>
        public SlotStruct() : base()
        {
        }

        /// <summary>
        /// No fields are read here; any restoring is left to the base constructor.
        /// </summary>
        public SlotStruct(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// For example, NominalPower 1500, MinDuration 60 and MaxDuration 3600 produce "1500 W / 60
        /// - 3600 s". This is why those three setters also notify Summary.
        /// </summary>
        protected override string Summary => $"{NominalPower} W / {MinDuration} - {MaxDuration} s";

        [NodeSetting(DisplayName = "Min Duration", ReadOnly = true)]
        public uint MinDuration
        {
            get => _minDuration;
            set
            {
                _minDuration = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(MinDuration));
            }
        }

        [NodeSetting(DisplayName = "Max Duration", ReadOnly = true)]
        public uint MaxDuration
        {
            get => _maxDuration;
            set
            {
                _maxDuration = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(MaxDuration));
            }
        }

        [NodeSetting(DisplayName = "Default Duration", ReadOnly = true)]
        public uint DefaultDuration
        {
            get => _defaultDuration;
            set
            {
                _defaultDuration = value;
                OnPropertyChanged(nameof(DefaultDuration));
            }
        }

        [NodeSetting(DisplayName = "Elapsed Slot Time", ReadOnly = true)]
        public uint ElapsedSlotTime
        {
            get => _elapsedSlotTime;
            set
            {
                _elapsedSlotTime = value;
                OnPropertyChanged(nameof(ElapsedSlotTime));
            }
        }

        [NodeSetting(DisplayName = "Remaining Slot Time", ReadOnly = true)]
        public uint RemainingSlotTime
        {
            get => _remainingSlotTime;
            set
            {
                _remainingSlotTime = value;
                OnPropertyChanged(nameof(RemainingSlotTime));
            }
        }

        /// <summary>
        /// Nothing here ties MinPauseDuration or MaxPauseDuration to this flag; they are stored
        /// whatever its value.
        /// </summary>
        [NodeSetting(DisplayName = "Slot Is Pausable", ReadOnly = true)]
        public bool SlotIsPausable
        {
            get => _slotIsPausable;
            set
            {
                _slotIsPausable = value;
                OnPropertyChanged(nameof(SlotIsPausable));
            }
        }

        [NodeSetting(DisplayName = "Min Pause Duration", ReadOnly = true)]
        public uint MinPauseDuration
        {
            get => _minPauseDuration;
            set
            {
                _minPauseDuration = value;
                OnPropertyChanged(nameof(MinPauseDuration));
            }
        }

        [NodeSetting(DisplayName = "Max Pause Duration", ReadOnly = true)]
        public uint MaxPauseDuration
        {
            get => _maxPauseDuration;
            set
            {
                _maxPauseDuration = value;
                OnPropertyChanged(nameof(MaxPauseDuration));
            }
        }

        /// <summary>
        /// Stored as a raw 16-bit code with no mapping to names.
        /// </summary>
        [NodeSetting(DisplayName = "Manufacturer ESA State", ReadOnly = true)]
        public ushort ManufacturerESAState
        {
            get => _manufacturerESAState;
            set
            {
                _manufacturerESAState = value;
                OnPropertyChanged(nameof(ManufacturerESAState));
            }
        }

        [NodeSetting(DisplayName = "Nominal Power", ReadOnly = true, Description = "Nominal power in Watts (W).")]
        public double NominalPower
        {
            get => _nominalPower;
            set
            {
                // NominalPower feeds Summary, so its setter notifies Summary before itself.
                _nominalPower = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(NominalPower));
            }
        }

        [NodeSetting(DisplayName = "Min Power", ReadOnly = true, Description = "Minimum power in Watts (W).")]
        public double MinPower
        {
            get => _minPower;
            set
            {
                _minPower = value;
                OnPropertyChanged(nameof(MinPower));
            }
        }

        [NodeSetting(DisplayName = "Max Power", ReadOnly = true, Description = "Maximum power in Watts (W).")]
        public double MaxPower
        {
            get => _maxPower;
            set
            {
                _maxPower = value;
                OnPropertyChanged(nameof(MaxPower));
            }
        }

        [NodeSetting(DisplayName = "Nominal Energy", ReadOnly = true, Description = "Nominal energy in Watt-hours (Wh).")]
        public double NominalEnergy
        {
            get => _nominalEnergy;
            set
            {
                _nominalEnergy = value;
                OnPropertyChanged(nameof(NominalEnergy));
            }
        }

        /// <summary>
        /// The list is exposed directly, so items added to it change the contents without raising a
        /// Costs notification, as SetAttribute does. Only replacing the whole list raises one.
        /// </summary>
        [NodeSetting(DisplayName = "Costs", ReadOnly = true)]
        public List<CostStruct> Costs
        {
            get => _costs;
            set
            {
                _costs = value;
                OnPropertyChanged(nameof(Costs));
            }
        }

        /// <summary>
        /// Adjustment bounds are doubles in watts and may be negative, since the raw value is read
        /// as a signed long.
        /// </summary>
        [NodeSetting(DisplayName = "Min Power Adjustment", ReadOnly = true, Description = "Minimum power adjustment in Watts (W).")]
        public double MinPowerAdjustment
        {
            get => _minPowerAdjustment;
            set
            {
                _minPowerAdjustment = value;
                OnPropertyChanged(nameof(MinPowerAdjustment));
            }
        }

        [NodeSetting(DisplayName = "Max Power Adjustment", ReadOnly = true, Description = "Maximum power adjustment in Watts (W).")]
        public double MaxPowerAdjustment
        {
            get => _maxPowerAdjustment;
            set
            {
                _maxPowerAdjustment = value;
                OnPropertyChanged(nameof(MaxPowerAdjustment));
            }
        }

        [NodeSetting(DisplayName = "Min Duration Adjustment", ReadOnly = true)]
        public uint MinDurationAdjustment
        {
            get => _minDurationAdjustment;
            set
            {
                _minDurationAdjustment = value;
                OnPropertyChanged(nameof(MinDurationAdjustment));
            }
        }

        [NodeSetting(DisplayName = "Max Duration Adjustment", ReadOnly = true)]
        public uint MaxDurationAdjustment
        {
            get => _maxDurationAdjustment;
            set
            {
                _maxDurationAdjustment = value;
                OnPropertyChanged(nameof(MaxDurationAdjustment));
            }
        }

        /// <summary>
        /// Converts each raw value with System.Convert, which turns null into 0 or false for the
        /// numeric and boolean cases and throws OverflowException for out-of-range numbers. It then
        /// assigns through the property so change notifications fire.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            // Casting a uint to the private enum never fails, even for unknown ids; those simply
            // match no case.
            var attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.MinDuration:
                    // Negative numbers throw OverflowException when converted to uint.
                    MinDuration = Convert.ToUInt32(value);
                    break;
                case AttributeId.MaxDuration:
                    MaxDuration = Convert.ToUInt32(value);
                    break;
                case AttributeId.DefaultDuration:
                    DefaultDuration = Convert.ToUInt32(value);
                    break;
                case AttributeId.ElapsedSlotTime:
                    ElapsedSlotTime = Convert.ToUInt32(value);
                    break;
                case AttributeId.RemainingSlotTime:
                    RemainingSlotTime = Convert.ToUInt32(value);
                    break;
                case AttributeId.SlotIsPausable:
                    // Convert.ToBoolean accepts bool and numeric values, where any non-zero number
                    // gives true.
                    SlotIsPausable = Convert.ToBoolean(value);
                    break;
                case AttributeId.MinPauseDuration:
                    MinPauseDuration = Convert.ToUInt32(value);
                    break;
                case AttributeId.MaxPauseDuration:
                    MaxPauseDuration = Convert.ToUInt32(value);
                    break;
                case AttributeId.ManufacturerESAState:
                    // Values above 65535 throw OverflowException.
                    ManufacturerESAState = Convert.ToUInt16(value);
                    break;
                case AttributeId.NominalPower:
                    // Going through a signed long keeps negative readings; for example 1500000
                    // becomes 1500.0.
                    NominalPower = Convert.ToInt64(value) / 1000.0; // Convert from mW to W
                    break;
                case AttributeId.MinPower:
                    MinPower = Convert.ToInt64(value) / 1000.0; // Convert from mW to W
                    break;
                case AttributeId.MaxPower:
                    MaxPower = Convert.ToInt64(value) / 1000.0; // Convert from mW to W
                    break;
                case AttributeId.NominalEnergy:
                    // For example 2500 mWh becomes 2.5 Wh.
                    NominalEnergy = Convert.ToInt64(value) / 1000.0; // Convert from mWh to Wh
                    break;
                case AttributeId.Costs:
                {
                    // A null value casts to a null JArray, which the loop replaces with an empty
                    // array so nothing is added.
                    var costArray = (JArray) value;
                    foreach (var item in costArray ?? new JArray())
                    {
                        // Each array item must be a JSON object; the cast fails for any other
                        // token type.
                        var cost = new CostStruct((JObject) item);
                                    
                        // Entries are appended to whatever Costs already holds, so applying this
                        // id twice keeps the earlier entries.
                        Costs.Add(cost);
                    }

                    break;
                }
                case AttributeId.MinPowerAdjustment:
                    // Adjustments use the same milliwatt-to-watt scaling as the power figures; for
                    // example -500 becomes -0.5 W.
                    MinPowerAdjustment = Convert.ToInt64(value)/1000.0;
                    break;
                case AttributeId.MaxPowerAdjustment:
                    MaxPowerAdjustment = Convert.ToInt64(value)/1000.0;
                    break;
                case AttributeId.MinDurationAdjustment:
                    // Duration adjustments are stored as received, without scaling.
                    MinDurationAdjustment = Convert.ToUInt32(value);
                    break;
                case AttributeId.MaxDurationAdjustment:
                    MaxDurationAdjustment = Convert.ToUInt32(value);
                    break;
            }
        }
    }
}
