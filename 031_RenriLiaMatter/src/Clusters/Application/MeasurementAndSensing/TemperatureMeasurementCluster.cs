/*
 * Holds a temperature sensor's current, minimum and maximum readings plus its tolerance, filled
 * from attribute values that SetAttributeCore routes by ID. Readings pass through
 * TypeHelper.ConvertFromTemperature and are stored as nullable floats. Tolerance is kept raw and
 * exposed scaled by a derived property. Each write goes through a property setter, so listeners
 * are notified.
 */
using System;
using System.Collections.Generic;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing
{
    /// <summary>
    /// Matter cluster representing support of the Temperature Measurement cluster.
    /// </summary>
    /// <remarks>https://github.com/project-chip/connectedhomeip/blob/ae0da502e4e45e9f210ba33cee76d8362113a597/data_model/1.2/clusters/TemperatureMeasurement.xml</remarks>
    [Serializable]
    public class TemperatureMeasurementCluster : ClusterBase
    {
        #region Nested types

        /// <summary>
        /// IDs 0 to 3 must match the reported attribute IDs; any other ID throws
        /// MatterUnknownAttributeException.
        /// </summary>
        private enum AttributeId
        {
            MeasuredValue = 0b000,
            MinMeasuredValue = 0b001,
            MaxMeasuredValue = 0b010,
            Tolerance = 0b011
        }

        #endregion

        #region Internal variables

        private float? measuredValue;
        private float? minMeasuredValue;
        private float? maxMeasuredValue;
        /// <summary>
        /// Kept as reported; only ToleranceTemperature turns it into degrees by dividing by 100.
        /// </summary>
        private ushort toleranceRaw;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs the cluster using Matter message attributes.
        /// </summary>
        public TemperatureMeasurementCluster(List<AttributeValueObject> attributeValueObjects) :
            base(ClusterId.Temperature_Measurement, "Temperature Measurement", attributeValueObjects)
        { }

        /// <summary>
        /// Constructs the cluster with empty data;
        /// </summary>
        public TemperatureMeasurementCluster() { }

        #endregion

        #region Public properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 4;

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        [NodeValue(DisplayName = "Measured Value", ReadOnly = true, Description = "Represents the temperature in degrees Celsius.", Template = "Temperature [°C]")]
        public float? MeasuredValue
        {
            get => measuredValue;
            set
            {
                measuredValue = value;
                OnPropertyChanged(nameof(MeasuredValue));
            }
        }

        [NodeSetting(DisplayName = "Min Measured Value", ReadOnly = true, Description = "Represents the minimum measurable temperature in degrees Celsius.")]
        public float? MinMeasuredValue
        {
            get => minMeasuredValue;
            set
            {
                minMeasuredValue = value;
                OnPropertyChanged(nameof(MinMeasuredValue));
            }
        }

        [NodeSetting(DisplayName = "Max Measured Value", ReadOnly = true, Description = "Represents the maximum measurable temperature in degrees Celsius.")]
        public float? MaxMeasuredValue
        {
            get => maxMeasuredValue;
            set
            {
                maxMeasuredValue = value;
                OnPropertyChanged(nameof(MaxMeasuredValue));
            }
        }

        /// <summary>
        /// Tolerance is optional, so its display is filtered on whether the device lists attribute
        /// 3.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsTolerance => HasAttribute((uint)AttributeId.Tolerance);

        [NodeValue(DisplayName = "Tolerance", ReadOnly = true, Description = "Measurement tolerance in degrees Celsius", FilterPropertyName = nameof(ReportsTolerance), FilterPropertyValue = true, Template = "Temperature [°C]")]
        public float ToleranceTemperature => ToleranceRaw / 100f;

        [NodeSetting(DisplayName = "Tolerance Raw", ReadOnly = true, Hidden = true, Description = "Raw tolerance value")]
        public ushort ToleranceRaw
        {
            get { return toleranceRaw; }
            set
            {
                toleranceRaw = value;
                // ToleranceTemperature has no setter of its own, so this setter must announce it
                // whenever the raw value changes.
                OnPropertyChanged(nameof(ToleranceTemperature));
                OnPropertyChanged(nameof(ToleranceRaw));
            }
        }

        #endregion

        #region Protected methods

        /// <inheritdoc />
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.MeasuredValue:
                    // The unboxing cast needs value to be a boxed long or null. A boxed int or any
                    // other type throws InvalidCastException before conversion.
                    MeasuredValue = TypeHelper.ConvertFromTemperature((long?)value);
                    break;

                case AttributeId.MinMeasuredValue:
                    // Same cast rule as MeasuredValue; a null report is passed on to the helper as
                    // null.
                    MinMeasuredValue = TypeHelper.ConvertFromTemperature((long?)value);
                    break;

                case AttributeId.MaxMeasuredValue:
                    MaxMeasuredValue = TypeHelper.ConvertFromTemperature((long?)value);
                    break;

                case AttributeId.Tolerance:
                    // A null report becomes 0 through Convert.ToUInt16, and values outside 0 to
                    // 65535 throw OverflowException.
                    ToleranceRaw = Convert.ToUInt16(value);
                    // Pushes the derived value through ForcePropertyChange in addition to the
                    // notification already raised by the ToleranceRaw setter.
                    ForcePropertyChange(nameof(ToleranceTemperature));
                    break;

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion

    }
}
