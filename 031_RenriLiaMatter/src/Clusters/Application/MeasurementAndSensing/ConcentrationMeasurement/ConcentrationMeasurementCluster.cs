/*
 * Stores the attribute values of a Matter concentration measurement cluster as nullable floats,
 * enums and raw window seconds, and exposes them as node settings and values filtered by flags
 * from the feature map. Incoming attribute writes come through SetAttributeCore, which switches on
 * the numeric attribute id, converts the boxed value, and in most cases assigns it through the
 * matching property so the setter raises a property-change notification. The feature flags are
 * recomputed from FeatureMap on every access rather than cached, so each Supports property
 * reflects whatever FeatureMap returns at that moment. The concrete subclasses in this folder pass
 * their own cluster id and display name to the list constructor.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.ConcentrationMeasurement;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ConcentrationMeasurement
{
    [Serializable]
    public abstract class ConcentrationMeasurementCluster : ClusterBase
    {
        /// <summary>
        /// Attribute ids as they arrive in SetAttributeCore; an id with no member here reaches the
        /// default branch and throws.
        /// </summary>
        private enum AttributeId : int
        {
            MeasuredValue = 0x0000,
            MinMeasuredValue = 0x0001,
            MaxMeasuredValue = 0x0002,
            PeakMeasuredValue = 0x0003,
            PeakMeasuredValueWindow = 0x0004,
            AverageMeasuredValue = 0x0005,
            AverageMeasuredValueWindow = 0x0006,
            Uncertainty = 0x0007,
            MeasurementUnit = 0x0008,
            MeasurementMedium = 0x0009,
            LevelValue = 0x000A
        }

        /// <summary>
        /// Bit flags for the cluster's feature map, several of which can be set at once: a
        /// FeatureMap of 0x0011 yields MEA | PEA, so SupportsNumericMeasurement and
        /// SupportsPeakMeasurement are true and every other Supports property is false.
        /// </summary>
        [Flags]
        private enum Features : int
        {
            [Description("Numeric Measurement")]
            MEA = 0x0001,

            [Description("Level Indication")]
            LEV = 0x0002,

            [Description("Medium Level")]
            MED = 0x0004,

            [Description("Critical Level")]
            CRI = 0x0008,

            [Description("Peak Measurement")]
            PEA = 0x0010,

            [Description("Average Measurement")]
            AVG = 0x0020
        }

        /// <summary>
        /// Reinterprets FeatureMap as Features on each read; bits with no matching member stay in
        /// the value, but no Supports property tests them.
        /// </summary>
        private Features SupportedFeatures { get => (Features)FeatureMap; }

        private float? measuredValue;
        private float? minMeasuredValue;
        private float? maxMeasuredValue;
        private float? peakMeasuredValue;
        /// <summary>
        /// Raw window length in seconds as received; it has no property of its own and is shown
        /// only through the formatted PeakMeasuredValueWindow string.
        /// </summary>
        private uint _peakMeasuredValueWindowSeconds;
        private float? averageMeasuredValue;
        /// <summary>
        /// Raw average window in seconds, read only by AverageMeasuredValueWindow.
        /// </summary>
        private uint _averageMeasuredValueWindowSeconds;
        private float uncertainty;
        private MeasurementUnitEnum measurementUnitEnum;
        private MeasurementMediumEnum measurementMediumEnum;
        /// <summary>
        /// Created up front so that SetAttributeCore can set Mode on it directly for LevelValue
        /// without a null check.
        /// </summary>
        private BOSEnum levelValueEnum = new BOSEnum(typeof(LevelValueEnum));

        /// <summary>
        /// Passes the cluster id, display name and initial attribute list straight to ClusterBase;
        /// this constructor itself applies nothing.
        /// </summary>
        protected ConcentrationMeasurementCluster(ClusterId clusterId, string name, List<AttributeValueObject> attributeValueObjects) : base(clusterId, name, attributeValueObjects)
        {
        }

        /// <summary>
        /// Leaves all fields at their initial values: readings null, windows and uncertainty zero,
        /// and a fresh level enum.
        /// </summary>
        protected ConcentrationMeasurementCluster()
        {
        }

        /// <summary>
        /// Revision fixed at 3; each concrete subclass in this folder overrides it again with the
        /// same value.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision
        {
            get => 0x0003;
        }

        /// <summary>
        /// Text form of the feature flags, produced by EnumHelper from the current
        /// SupportedFeatures.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString
        {
            get => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);
        }

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType { get => ClusterType.Application; }

        [NodeSetting(Hidden = true)]
        public bool SupportsNumericMeasurement { get => SupportedFeatures.HasFlag(Features.MEA); }
        [NodeSetting(Hidden = true)]
        public bool SupportsLevelIndication { get => SupportedFeatures.HasFlag(Features.LEV); }
        [NodeSetting(Hidden = true)]
        public bool SupportsMediumLevel { get => SupportedFeatures.HasFlag(Features.MED); }
        [NodeSetting(Hidden = true)]
        public bool SupportsCriticalLevel { get => SupportedFeatures.HasFlag(Features.CRI); }
        [NodeSetting(Hidden = true)]
        public bool SupportsPeakMeasurement { get => SupportedFeatures.HasFlag(Features.PEA); }
        [NodeSetting(Hidden = true)]
        public bool SupportsAverageMeasurement { get => SupportedFeatures.HasFlag(Features.AVG); }
        /// <summary>
        /// True only when the MEA bit is set and HasAttribute reports the Uncertainty id, so a
        /// device that lists Uncertainty without MEA still yields false here.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsUncertainty { get => SupportsNumericMeasurement && HasAttribute((uint)ConcentrationMeasurementCluster.AttributeId.Uncertainty); }

        /// <summary>
        /// Null means the device reported null or no value has been set yet; the setter raises a
        /// change for this name on every assignment, even when the value is unchanged.
        /// </summary>
        [NodeValue(DisplayName = "Measured Value", Description = "Current measured concentration value.", ReadOnly = true, FilterPropertyName = "SupportsNumericMeasurement", FilterPropertyValue = true, Template = "Label")]
        public float? MeasuredValue
        {
            get => measuredValue;
            set
            {
                measuredValue = value;
                OnPropertyChanged(nameof(MeasuredValue));
            }
        }

        [NodeSetting(DisplayName = "Min Measured Value", Description = "Min concentration value sensor can measure.", ReadOnly = true, FilterPropertyName = "SupportsNumericMeasurement", FilterPropertyValue = true)]
        public float? MinMeasuredValue
        {
            get => minMeasuredValue;
            set
            {
                minMeasuredValue = value;
                OnPropertyChanged(nameof(MinMeasuredValue));
            }
        }

        [NodeSetting(DisplayName = "Max Measured Value", Description = "Max concentration value sensor can measure.", ReadOnly = true, FilterPropertyName = "SupportsNumericMeasurement", FilterPropertyValue = true)]
        public float? MaxMeasuredValue
        {
            get => maxMeasuredValue;
            set
            {
                maxMeasuredValue = value;
                OnPropertyChanged(nameof(MaxMeasuredValue));
            }
        }

        [NodeValue(DisplayName = "Peak Measured Value", Description = "Highest concentration observed during the peak measured value window.", ReadOnly = true, FilterPropertyName = "SupportsPeakMeasurement", FilterPropertyValue = true, Template = "Label")]
        public float? PeakMeasuredValue
        {
            get => peakMeasuredValue;
            set
            {
                peakMeasuredValue = value;
                OnPropertyChanged(nameof(PeakMeasuredValue));
            }
        }

        [NodeSetting(DisplayName = "Peak Measured Value Window", Description = "Time window the peak measured value is taken over.", ReadOnly = true, FilterPropertyName = "SupportsPeakMeasurement", FilterPropertyValue = true)]
        public string PeakMeasuredValueWindow => MatterTimestampHelper.ToFormattedString(TimeSpan.FromSeconds(_peakMeasuredValueWindowSeconds));

        [NodeValue(DisplayName = "Average Measured Value", Description = "Average concentration over the average measured value window.", ReadOnly = true, FilterPropertyName = "SupportsAverageMeasurement", FilterPropertyValue = true, Template = "Label")]
        public float? AverageMeasuredValue
        {
            get => averageMeasuredValue;
            set
            {
                averageMeasuredValue = value;
                OnPropertyChanged(nameof(AverageMeasuredValue));
            }
        }

        [NodeSetting(DisplayName = "Average Measured Value Window", Description = "Time window the average measured value is taken over.", ReadOnly = true, FilterPropertyName = "SupportsAverageMeasurement", FilterPropertyValue = true)]
        public string AverageMeasuredValueWindow => MatterTimestampHelper.ToFormattedString(TimeSpan.FromSeconds(_averageMeasuredValueWindowSeconds));

        /// <summary>
        /// Non-nullable, so a null attribute value arrives here as 0 through Convert.ToSingle.
        /// </summary>
        [NodeSetting(DisplayName = "Uncertainty", Description = "Measurement error.", ReadOnly = true, FilterPropertyName = "ReportsUncertainty", FilterPropertyValue = true)]
        public float Uncertainty
        {
            get => uncertainty;
            set
            {
                uncertainty = value;
                OnPropertyChanged(nameof(Uncertainty));
            }
        }

        [NodeSetting(DisplayName = "Measurement Unit", Description = "Unit of measured values.", ReadOnly = true, FilterPropertyName = "SupportsNumericMeasurement", FilterPropertyValue = true)]
        public MeasurementUnitEnum MeasurementUnitEnum
        {
            get => measurementUnitEnum;
            set
            {
                measurementUnitEnum = value;
                OnPropertyChanged(nameof(MeasurementUnitEnum));
            }
        }

        /// <summary>
        /// Unlike the numeric settings, this one has no filter property and so is not tied to any
        /// feature bit.
        /// </summary>
        [NodeSetting(DisplayName = "Measurement Medium", Description = "What medium the measurement is taken in.", ReadOnly = true)]
        public MeasurementMediumEnum MeasurementMediumEnum
        {
            get => measurementMediumEnum;
            set
            {
                measurementMediumEnum = value;
                OnPropertyChanged(nameof(MeasurementMediumEnum));
            }
        }

        /// <summary>
        /// SetAttributeCore changes Mode on the held instance instead of calling this setter, so
        /// this setter's notification runs only when a whole new BOSEnum is assigned.
        /// </summary>
        [NodeValue(DisplayName = "Level Value", Description = "Qualitative level for the concentration.", ReadOnly = true, FilterPropertyName = "SupportsLevelIndication", FilterPropertyValue = true)]
        public BOSEnum LevelValueEnum
        {
            get => levelValueEnum;
            set
            {
                levelValueEnum = value;
                OnPropertyChanged(nameof(LevelValueEnum));
            }
        }

        /// <summary>
        /// Handles one attribute write by id: converts the boxed value to the property's type and
        /// assigns it. Nullable readings map null to null, while for the non-nullable cases Convert
        /// turns a null into 0.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.MeasuredValue:
                    // Convert.ToSingle takes the numeric value without any scaling, so 42 becomes
                    // 42.0, unlike the water content cluster, which divides by 100.
                    MeasuredValue = value == null ? null : Convert.ToSingle(value);
                    break;
                case AttributeId.MinMeasuredValue:
                    MinMeasuredValue = value == null ? null : Convert.ToSingle(value);
                    break;
                case AttributeId.MaxMeasuredValue:
                    MaxMeasuredValue = value == null ? null : Convert.ToSingle(value);
                    break;
                case AttributeId.PeakMeasuredValue:
                    PeakMeasuredValue = value == null ? null : Convert.ToSingle(value);
                    break;
                case AttributeId.PeakMeasuredValueWindow:
                    // Convert.ToUInt32 maps null to 0 and throws OverflowException for a negative
                    // number, so a missing window reads as zero seconds.
                    _peakMeasuredValueWindowSeconds = Convert.ToUInt32(value);
                    // The window property is computed and has no setter, so without this call no
                    // change would be signalled for PeakMeasuredValueWindow.
                    ForcePropertyChange(nameof(PeakMeasuredValueWindow));
                    break;
                case AttributeId.AverageMeasuredValue:
                    AverageMeasuredValue = value == null ? null : Convert.ToSingle(value);
                    break;
                case AttributeId.AverageMeasuredValueWindow:
                    _averageMeasuredValueWindowSeconds = Convert.ToUInt32(value);
                    ForcePropertyChange(nameof(AverageMeasuredValueWindow));
                    break;
                case AttributeId.Uncertainty:
                    Uncertainty = Convert.ToSingle(value);
                    break;
                case AttributeId.MeasurementUnit:
                    // Convert.ToByte throws OverflowException for values outside 0 to 255 before
                    // the cast; any in-range byte is cast even if MeasurementUnitEnum has no
                    // member for it.
                    MeasurementUnitEnum = (MeasurementUnitEnum)Convert.ToByte(value);
                    break;
                case AttributeId.MeasurementMedium:
                    MeasurementMediumEnum = (MeasurementMediumEnum)Convert.ToByte(value);
                    break;
                case AttributeId.LevelValue:
                    // Setting Mode on the existing instance bypasses the LevelValueEnum setter, so
                    // ForcePropertyChange below supplies the notification.
                    LevelValueEnum.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(LevelValueEnum));
                    break;
                default:
                    // Any id outside the enum lands here (0x000B, for example) and throws rather
                    // than being ignored.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
