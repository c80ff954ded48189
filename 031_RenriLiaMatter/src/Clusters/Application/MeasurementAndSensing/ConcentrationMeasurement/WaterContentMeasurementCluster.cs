/*
 * Stores the attributes of a Matter water content cluster, the percentage readings shared by the
 * relative humidity, soil moisture and leaf wetness subclasses. SetAttributeCore converts each
 * incoming value from an unsigned 16-bit count of hundredths of a percent into a float percentage
 * and assigns it through the matching property, whose setter raises a property-change
 * notification. Unlike the concentration base, it reads no feature flags; only Tolerance has a
 * filter property, which depends on whether that attribute is present.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ConcentrationMeasurement
{
    [Serializable]
    public abstract class WaterContentMeasurementCluster : ClusterBase
    {
        /// <summary>
        /// Declared protected, unlike the concentration cluster's private enum, so subclasses can
        /// refer to these ids.
        /// </summary>
        protected enum AttributeId : int
        {
            MeasuredValue = 0x0000,
            MinMeasuredValue = 0x0001,
            MaxMeasuredValue = 0x0002,
            Tolerance = 0x0003
        }

        /// <summary>
        /// Tolerance is non-nullable and starts at 0, while the three readings start null until a
        /// value arrives.
        /// </summary>
        private float tolerance = 0;
        private float? measuredValue = null;
        private float? minMeasuredValue = null;
        private float? maxMeasuredValue = null;

        protected WaterContentMeasurementCluster(ClusterId clusterId, string name, List<AttributeValueObject> attributeValueObjects) : base(clusterId, name, attributeValueObjects)
        {
        }

        protected WaterContentMeasurementCluster()
        {
        }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision
        {
            get => 0x0003;
        }

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType { get => ClusterType.Application; }

        /// <summary>
        /// Recomputed from HasAttribute on each read, with no feature bit involved.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsTolerance { get => HasAttribute((uint)AttributeId.Tolerance); }

        [NodeSetting(DisplayName = "Tolerance", ReadOnly = true, Description = "Represents the tolerance of measured water content in %.", FilterPropertyName = "ReportsTolerance", FilterPropertyValue = true)]
        public float Tolerance
        {
            get => tolerance;
            set
            {
                tolerance = value;
                OnPropertyChanged(nameof(Tolerance));
            }
        }

        [NodeValue(DisplayName = "Measured Value", ReadOnly = true, Description = "Represents the water content in %. Value is in the range 0 to 100.", Template = "Humidity [%]")]
        public float? MeasuredValue
        {
            get => measuredValue;
            set
            {
                measuredValue = value;
                OnPropertyChanged(nameof(MeasuredValue));
            }
        }

        [NodeSetting(DisplayName = "Min Measured Value", ReadOnly = true, Description = "Represents the minimal possible water content in %.")]
        public float? MinMeasuredValue
        {
            get => minMeasuredValue;
            set
            {
                minMeasuredValue = value;
                OnPropertyChanged(nameof(MinMeasuredValue));
            }
        }

        [NodeSetting(DisplayName = "Max Measured Value", ReadOnly = true, Description = "Represents the maximum possible water content in %.")]
        public float? MaxMeasuredValue
        {
            get => maxMeasuredValue;
            set
            {
                maxMeasuredValue = value;
                OnPropertyChanged(nameof(MaxMeasuredValue));
            }
        }

        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.MeasuredValue:
                    // Divides by 100f after conversion, so 4550 becomes 45.5; Convert.ToUInt16
                    // throws OverflowException for negative values or values above 65535, and null
                    // stays null.
                    MeasuredValue = value == null ? null : Convert.ToUInt16(value) / 100f;
                    break;
                case AttributeId.MinMeasuredValue:
                    MinMeasuredValue = value == null ? null : Convert.ToUInt16(value) / 100f;
                    break;
                case AttributeId.MaxMeasuredValue:
                    MaxMeasuredValue = value == null ? null : Convert.ToUInt16(value) / 100f;
                    break;
                case AttributeId.Tolerance:
                    // Tolerance has no null branch, so a null value converts to 0, giving a
                    // tolerance of 0 percent.
                    Tolerance = Convert.ToUInt16(value) / 100f;
                    break;
                default:
                    // Id 4 and above, or any other id outside the enum, throws instead of being
                    // ignored.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
