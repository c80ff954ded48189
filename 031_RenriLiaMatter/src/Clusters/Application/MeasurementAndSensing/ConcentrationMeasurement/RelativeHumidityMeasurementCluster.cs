/*
 * Ties the water content logic to the relative humidity cluster id under the name "Relative
 * Humidity"; readings in hundredths are divided by 100 in the base, so 5025 becomes 50.25.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ConcentrationMeasurement
{
    [Serializable]
    public class RelativeHumidityMeasurementCluster : WaterContentMeasurementCluster
    {
        /// <summary>
        /// Hands the id, name and attribute list to the water content base unchanged.
        /// </summary>
        public RelativeHumidityMeasurementCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.RelativeHumidityMeasurement, "Relative Humidity", attributeValueObjects)
        {
        }

        public RelativeHumidityMeasurementCluster()
        {
        }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision
        {
            get => 0x0003;
        }
    }
}
