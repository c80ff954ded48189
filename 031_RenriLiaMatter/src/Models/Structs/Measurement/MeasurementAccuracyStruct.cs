/*
 * Describes the accuracy of one measurement type: whether it is measured, the minimum and maximum
 * raw values formatted by that type, and a list of accuracy ranges. The JObject constructor runs
 * ParseAttributes, during which id 4 builds one MeasurementAccuracyRangeStruct per array element,
 * and then copies the parsed MeasurementType into every range so their formatted values use the
 * same type. Changing MeasurementType refreshes the formatted minimum and maximum strings, but it
 * does not update ranges already in the list.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.Measurement;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Models.Structs.Measurement
{
    [Serializable]
    public class MeasurementAccuracyStruct : StructBase
    {
        #region Properties

        private MeasurementTypeEnum _measurementType;
        private bool _measured;
        private long _minMeasuredValue;

        private long _maxMeasuredValue;
        /// <summary>
        /// Starts as an empty list so parsing can append to it directly; the setter accepts any
        /// list, including null.
        /// </summary>
        private List<MeasurementAccuracyRangeStruct> _accuracyRanges = new List<MeasurementAccuracyRangeStruct>();

        /// <summary>
        /// The summary is just the enum's name.
        /// </summary>
        protected override string Summary => MeasurementType.ToString();

        [NodeSetting(DisplayName = "Measurement Type", ReadOnly = true)]
        public MeasurementTypeEnum MeasurementType
        {
            get => _measurementType;
            set
            {
                _measurementType = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(MinMeasuredValue));
                OnPropertyChanged(nameof(MaxMeasuredValue));
                OnPropertyChanged(nameof(MeasurementType));
            }
        }

        [NodeSetting(DisplayName = "Measured", ReadOnly = true)]
        public bool Measured
        {
            get => _measured;
            set
            {
                _measured = value;
                OnPropertyChanged(nameof(Measured));
            }
        }

        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public long MinMeasuredValueRaw
        {
            get => _minMeasuredValue;
            set
            {
                _minMeasuredValue = value;
                OnPropertyChanged(nameof(MinMeasuredValue));
                OnPropertyChanged(nameof(MinMeasuredValueRaw));
            }
        }

        [NodeSetting(DisplayName = "Minimum Measured Value", ReadOnly = true)]
        public string MinMeasuredValue => Helpers.TypeHelper.FormatMeasurement(MinMeasuredValueRaw, MeasurementType);

        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public long MaxMeasuredValueRaw
        {
            get => _maxMeasuredValue;
            set
            {
                _maxMeasuredValue = value;
                OnPropertyChanged(nameof(MaxMeasuredValue));
                OnPropertyChanged(nameof(MaxMeasuredValueRaw));
            }
        }

        [NodeSetting(DisplayName = "Maximum Measured Value", ReadOnly = true)]
        public string MaxMeasuredValue => Helpers.TypeHelper.FormatMeasurement(MaxMeasuredValueRaw, MeasurementType);

        [NodeSetting(DisplayName = "AccuracyRanges", ReadOnly = true)]
        public List<MeasurementAccuracyRangeStruct> AccuracyRanges
        {
            get => _accuracyRanges;
            set
            {
                _accuracyRanges = value;
                OnPropertyChanged(nameof(AccuracyRanges));
            }
        }

        private enum AttributeId
        {
            MeasurementType = 0,
            Measured = 1,
            MinMeasuredValue = 2,
            MaxMeasuredValue = 3,
            AccuracyRanges = 4,
        }

        #endregion Properties

        /// <summary>
        /// Measured is set to false before parsing so that it reads false when the attribute is
        /// absent; a Measured attribute, if present, overrides it.
        /// </summary>
        public MeasurementAccuracyStruct(JObject jObject)
        {
            Measured = false;
            ParseAttributes(jObject);

            // Runs after parsing because the type attribute may be applied after the ranges are
            // created; copying it here gives every range the final type whatever the attribute
            // order.
            foreach (var item in AccuracyRanges)
            {
                item.MeasurementType = MeasurementType;
            }
        }

        /// <summary>
        /// With this constructor the list stays empty and no type is copied into ranges.
        /// </summary>
        public MeasurementAccuracyStruct() : base() { }

        public MeasurementAccuracyStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        protected override void SetAttribute(uint attributeId, object value)
        {
            var attr = (AttributeId)attributeId;
            switch (attr)
            {
                case AttributeId.MeasurementType:
                    // Converted through byte, so values above 255 throw OverflowException; the
                    // enum cast accepts any byte, even one that is not a named member.
                    var measTypeInt = Convert.ToByte(value);
                    MeasurementType = (MeasurementTypeEnum)measTypeInt;
                    break;
                case AttributeId.Measured:
                    Measured = Convert.ToBoolean(value);
                    break;
                case AttributeId.MinMeasuredValue:
                    MinMeasuredValueRaw = Convert.ToInt64(value);
                    break;
                case AttributeId.MaxMeasuredValue:
                    MaxMeasuredValueRaw = Convert.ToInt64(value);
                    break;
                case AttributeId.AccuracyRanges:
                    // A null array adds nothing. Elements are appended to the existing list, so a
                    // second ranges attribute adds to earlier ranges instead of replacing them.
                    // Each element must be a JObject or the cast throws.
                    foreach (var item in (JArray)value ?? new JArray())
                    {
                        var accRange = new MeasurementAccuracyRangeStruct((JObject)item);
                        AccuracyRanges.Add(accRange);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
