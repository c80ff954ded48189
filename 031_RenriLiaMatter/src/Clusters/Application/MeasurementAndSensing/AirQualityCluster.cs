/*
 * Turns raw Matter attribute updates from an air quality sensor into a single displayable enum
 * value, and exposes which quality levels the device supports. The base class hands each update to
 * SetAttributeCore as an attribute ID and a value. Only ID 0 is recognised: it changes the mode of
 * the existing enum object and then forces a change notification. Any other ID throws. The four
 * Supports properties and FeaturesString all read their bits from the shared FeatureMap.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BOSCommon.Drivers.Matter;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.AirQuality;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing
{
    /// <summary>
    /// This cluster provides an interface for indicating levels of Air Quality detected by the sensor.
    /// </summary>
    [Serializable]
    public class AirQualityCluster : ClusterBase
    {
        #region Interactive attribute

        #region AirQuality

        /// <summary>
        /// This attribute indicates the current quality of air reported by server device.
        /// </summary>
        [NodeValue(DisplayName = "Air Quality", ReadOnly = true, Description = "Indicates current quality of air.")]
        public BOSEnum AirQuality
        {
            get => airQuality;
            set
            {
                airQuality = value;
                OnPropertyChanged(nameof(AirQuality));
            }
        }
        /// <summary>
        /// Starts as an enum bound to AirQualityEnum, so later updates only need to change its Mode
        /// rather than build a new object.
        /// </summary>
        private BOSEnum airQuality = new BOSEnum(typeof(AirQualityEnum));
        #endregion

        #endregion

        private enum AttributeId
        {
            /// <summary>
            /// Implicitly 0, which is the ID SetAttributeCore matches after casting the incoming
            /// uint.
            /// </summary>
            AirQuality
        }

        /// <summary>
        /// Bit values combine, so a FeatureMap of 5 yields FAIR and VPOOR. That makes SupportsFair
        /// and SupportsVeryPoor true and the other two false.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Fair")]
            FAIR = 1,
            [Description("Moderate")]
            MOD = 2,
            [Description("Very Poor")]
            VPOOR = 4,
            [Description("Extremely Poor")]
            XPOOR = 8
        }

        /// <summary>
        /// Any bits above 8 stay in the cast value without a named flag, and the HasFlag checks
        /// below ignore them.
        /// </summary>
        private Features SupportedFeatures => (Features)(int)FeatureMap;

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;
        
        /// <summary>
        /// String representing the device features supported by the cluster.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        [NodeSetting(Hidden = true)]
        public bool SupportsFair => SupportedFeatures.HasFlag(Features.FAIR);

        [NodeSetting(Hidden = true)]
        public bool SupportsModerate => SupportedFeatures.HasFlag(Features.MOD);

        [NodeSetting(Hidden = true)]
        public bool SupportsVeryPoor => SupportedFeatures.HasFlag(Features.VPOOR);
        
        [NodeSetting(Hidden = true)]
        public bool SupportsExtremelyPoor => SupportedFeatures.HasFlag(Features.XPOOR);

        public AirQualityCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.AirQuality, "Air Quality", attributeValueObjects)
        {
        }
        
        /// <summary>
        /// Constructor for serialization and converter
        /// </summary>
        public AirQualityCluster() { }

        /// <inheritdoc cref="ClusterBase.SetAttributeCore" />
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // This cast accepts any uint, so IDs without a named member reach the default branch
            // rather than failing here.
            var attributeEnumValue = (AttributeId)attributeId;

            switch (attributeEnumValue)
            {
                case AttributeId.AirQuality:
                    // Convert.ToInt32 turns a null value into mode 0.
                    AirQuality.Mode = Convert.ToInt32(value);
                    // The Mode change goes around the AirQuality setter, so without this call
                    // listeners would never be notified.
                    ForcePropertyChange(nameof(AirQuality));
                    break;
                default:
                    // Unknown IDs throw instead of being silently dropped.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
