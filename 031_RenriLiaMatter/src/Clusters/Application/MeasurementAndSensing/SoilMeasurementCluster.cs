/*
 * Holds a soil moisture sensor's latest reading and its measurable range. Both are updated when
 * SetAttributeCore receives attribute 0 or 1 and are written through the properties, so each
 * update raises a notification. A null report clears either value instead of converting it.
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
using RenriLia.Matter.Models.Structs.Measurement;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing
{
    /// <summary>
    /// Matter cluster representing support of the Soil Moisture Measurement cluster.
    /// </summary>
    /// <remarks>https://github.com/project-chip/connectedhomeip/blob/v1.4.2.0/data_model/1.4/clusters/SoilMeasurement.xml</remarks>
    [Serializable]
    public class SoilMeasurementCluster : ClusterBase
    {
        #region Nested types

        /// <summary>
        /// Values must match the reported attribute IDs. Any other ID reaches the default branch
        /// and throws MatterUnknownAttributeException.
        /// </summary>
        private enum AttributeId
        {
            SoilMoistureMeasurementLimits = 0b000,
            SoilMoistureMeasuredValue = 0b001,
        }

        #endregion

        #region Internal variables

        /// <summary>
        /// Null means no measurement has been made yet.
        /// </summary>
        private byte? soilMoistureMeasuredValue;
        private MeasurementAccuracyStruct soilMoistureMeasurementLimits;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs the cluster using Matter message attributes.
        /// </summary>
        public SoilMeasurementCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.Soil_Measurement, "Soil Measurement", attributeValueObjects)
        {
        }

        /// <summary>
        /// Constructs the cluster with empty data;
        /// </summary>
        public SoilMeasurementCluster()
        {
        }

        #endregion

        #region Public properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;


        /// <summary>
        /// The setter raises a notification on every write, even when the value is unchanged,
        /// because it does no equality check.
        /// </summary>
        [NodeValue(DisplayName = "Soil Moisture", ReadOnly = true, Description = "Water content of the soil in %, empty while no measurement was made.", Template = "Percent [%]")]
        public byte? SoilMoistureMeasuredValue
        {
            get => soilMoistureMeasuredValue;
            set
            {
                soilMoistureMeasuredValue = value;
                OnPropertyChanged(nameof(SoilMoistureMeasuredValue));
            }
        }

        [NodeSetting(DisplayName = "Soil Moisture Limits", ReadOnly = true, Description = "Minimum and maximum soil moisture the sensor can measure, and its accuracy.")]
        public MeasurementAccuracyStruct SoilMoistureMeasurementLimits
        {
            get => soilMoistureMeasurementLimits;
            set
            {
                soilMoistureMeasurementLimits = value;
                OnPropertyChanged(nameof(SoilMoistureMeasurementLimits));
            }
        }

        #endregion

        #region Protected methods

        /// <inheritdoc />
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.SoilMoistureMeasurementLimits:
                    // A non-null value must be a JSON object, from which MeasurementAccuracyStruct
                    // is built. Null stores null rather than an empty struct.
                    SoilMoistureMeasurementLimits = value != null ? new MeasurementAccuracyStruct((Newtonsoft.Json.Linq.JObject)value) : null;
                    break;

                case AttributeId.SoilMoistureMeasuredValue:
                    // A report of 42 stores 42. A value above 255 makes Convert.ToByte throw
                    // OverflowException.
                    SoilMoistureMeasuredValue = value != null ? Convert.ToByte(value) : null;
                    break;

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion
    }
}
