/*
 * Describes one accuracy range of a measurement: a minimum and maximum of raw values, plus
 * accuracy given both as percentages and as fixed amounts. Raw numbers live in hidden properties,
 * and the visible string properties format them on each read with TypeHelper.FormatMeasurement
 * according to MeasurementType. MeasurementType is not one of the parsed attributes; an owner such
 * as MeasurementAccuracyStruct assigns it after parsing, and its setter raises changes for every
 * formatted property so displays pick up the new unit. SetAttribute converts ids 0 to 7 into the
 * raw fields.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.Measurement;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Linq;

namespace RenriLia.Matter.Models.Structs.Measurement
{
    [Serializable]
    public class MeasurementAccuracyRangeStruct : StructBase
    {
        #region Properties

        /// <summary>
        /// Not set by SetAttribute, so until an owner assigns it the formatted strings use the
        /// enum's default value.
        /// </summary>
        private MeasurementTypeEnum _measurementType; //Not from attribute

        private long _rangeMin;
        private long _rangeMax;
        private double _percentMax;
        private double _percentMin;
        private double _percentTypical;
        private ulong _fixedMax;
        private ulong _fixedMin;
        private ulong _fixedTyp;

        /// <summary>
        /// Built from the formatted strings, so it depends on MeasurementType as well as on the raw
        /// range values.
        /// </summary>
        protected override string Summary => RangeMin + " - " + RangeMax;

        /// <summary>
        /// Hidden and not browsable; it exists to drive formatting of the raw values.
        /// </summary>
        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public MeasurementTypeEnum MeasurementType
        {
            get => _measurementType;
            set
            {
                _measurementType = value;
                OnPropertyChanged(nameof(RangeMin));
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(RangeMax));
                OnPropertyChanged(nameof(FixedMax));
                OnPropertyChanged(nameof(FixedMin));
                OnPropertyChanged(nameof(FixedTypical));
                OnPropertyChanged(nameof(MeasurementType));
            }
        }

        /// <summary>
        /// Raw signed range minimum; setting it also notifies RangeMin and Summary, which derive
        /// from it.
        /// </summary>
        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public long RangeMinRaw
        {
            get => _rangeMin;
            set
            {
                _rangeMin = value;
                OnPropertyChanged(nameof(RangeMin));
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(RangeMinRaw));
            }
        }

        /// <summary>
        /// Computed on every read with no cached value, so it follows any later change to
        /// RangeMinRaw or MeasurementType.
        /// </summary>
        [NodeSetting(DisplayName = "Range Minimum", ReadOnly = true)]
        public string RangeMin => TypeHelper.FormatMeasurement(RangeMinRaw, MeasurementType);

        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public long RangeMaxRaw
        {
            get => _rangeMax;
            set
            {
                _rangeMax = value;
                OnPropertyChanged(nameof(RangeMax));
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(RangeMaxRaw));
            }
        }

        /// <summary>
        /// Formatted the same way as RangeMin, from RangeMaxRaw and MeasurementType.
        /// </summary>
        [NodeSetting(DisplayName = "Range Maximum", ReadOnly = true)]
        public string RangeMax => TypeHelper.FormatMeasurement(RangeMaxRaw, MeasurementType);

        /// <summary>
        /// The percent properties hold the decoded percent value and are not formatted by
        /// measurement type, so the MeasurementType setter does not notify them.
        /// </summary>
        [NodeSetting(DisplayName = "Percent Maximum", ReadOnly = true, Description = "Accuracy as a maximum percentage (%) of the true value.")]
        public double PercentMax
        {
            get => _percentMax;
            set
            {
                _percentMax = value;
                OnPropertyChanged(nameof(PercentMax));
            }
        }

        [NodeSetting(DisplayName = "Percent Minimum", ReadOnly = true, Description = "Accuracy as a minimum percentage (%) of the true value.")]
        public double PercentMin
        {
            get => _percentMin;
            set
            {
                _percentMin = value;
                OnPropertyChanged(nameof(PercentMin));
            }
        }

        [NodeSetting(DisplayName = "Percent Typical", ReadOnly = true, Description = "Accuracy as a typical percentage (%) of the true value.")]
        public double PercentTypical
        {
            get => _percentTypical;
            set
            {
                _percentTypical = value;
                OnPropertyChanged(nameof(PercentTypical));
            }
        }

        /// <summary>
        /// Fixed accuracy amounts are stored unsigned, as parsed, but the formatted properties cast
        /// them to long to share the formatting call used for the signed range values.
        /// </summary>
        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public ulong FixedMaxRaw
        {
            get => _fixedMax;
            set
            {
                _fixedMax = value;
                OnPropertyChanged(nameof(FixedMax));
                OnPropertyChanged(nameof(FixedMaxRaw));
            }
        }

        [NodeSetting(DisplayName = "Fixed Maximum", ReadOnly = true)]
        public string FixedMax => TypeHelper.FormatMeasurement((long)FixedMaxRaw, MeasurementType);

        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public ulong FixedMinRaw
        {
            get => _fixedMin;
            set
            {
                _fixedMin = value;
                OnPropertyChanged(nameof(FixedMin));
                OnPropertyChanged(nameof(FixedMinRaw));
            }
        }

        [NodeSetting(DisplayName = "Fixed Minimum", ReadOnly = true)]
        public string FixedMin => TypeHelper.FormatMeasurement((long)FixedMinRaw, MeasurementType);

        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public ulong FixedTypicalRaw
        {
            get => _fixedTyp;
            set
            {
                _fixedTyp = value;
                OnPropertyChanged(nameof(FixedTypical));
                OnPropertyChanged(nameof(FixedTypicalRaw));
            }
        }

        [NodeSetting(DisplayName = "Fixed Typical", ReadOnly = true)]
        public string FixedTypical => TypeHelper.FormatMeasurement((long)FixedTypicalRaw, MeasurementType);

        #endregion Properties

        /// <summary>
        /// Builds the range from JSON; MeasurementType still has to be assigned afterwards by the
        /// caller for the formatted strings to use the right type.
        /// </summary>
        public MeasurementAccuracyRangeStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public MeasurementAccuracyRangeStruct() : base() { }

        public MeasurementAccuracyRangeStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        private enum AttributeId
        {
            RangeMin = 0,
            RangeMax = 1,
            PercentMax = 2,
            PercentMin = 3,
            PercentTypical = 4,
            FixedMax = 5,
            FixedMin = 6,
            FixedTypical = 7,
        }

        /// <summary>
        /// Ids 0 to 7 map onto the raw fields and any other id is ignored. Convert.ToUInt64 for the
        /// fixed amounts throws OverflowException on negative input.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            var attr = (AttributeId)attributeId;
            switch (attr)
            {
                case AttributeId.RangeMin:
                    RangeMinRaw = Convert.ToInt64(value);
                    break;
                case AttributeId.RangeMax:
                    RangeMaxRaw = Convert.ToInt64(value);
                    break;
                case AttributeId.PercentMax:
                    // The percentage arrives as an unsigned 16-bit count of hundredths of a
                    // percent; 250 becomes 2.5. Casting to double before dividing keeps the
                    // fraction, where integer division would give 2. Convert.ToUInt16 throws
                    // OverflowException outside 0 to 65535.
                    PercentMax = (double)Convert.ToUInt16(value) / 100;
                    break;
                case AttributeId.PercentMin:
                    PercentMin = (double)Convert.ToUInt16(value) / 100;
                    break;
                case AttributeId.PercentTypical:
                    PercentTypical = (double)Convert.ToUInt16(value) / 100;
                    break;
                case AttributeId.FixedMax:
                    FixedMaxRaw = Convert.ToUInt64(value);
                    break;
                case AttributeId.FixedMin:
                    FixedMinRaw = Convert.ToUInt64(value);
                    break;
                case AttributeId.FixedTypical:
                    FixedTypicalRaw = Convert.ToUInt64(value);
                    break;
                default:
                    break;
            }
        }
    }
}
