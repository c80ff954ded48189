/*
 * Ties the water content logic to the soil moisture cluster id under the name "Soil Moisture
 * Measurement"; the base divides incoming hundredths by 100, so 3000 becomes 30.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ConcentrationMeasurement
{
    [Serializable]
    public class SoilMoistureMeasurementCluster : WaterContentMeasurementCluster
    {
        /// <summary>
        /// Hands the id, name and attribute list to the water content base unchanged.
        /// </summary>
        public SoilMoistureMeasurementCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.SoilMoistureMeasurement, "Soil Moisture Measurement", attributeValueObjects)
        {
        }

        public SoilMoistureMeasurementCluster()
        {
        }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision
        {
            get => 0x0003;
        }
    }
}
