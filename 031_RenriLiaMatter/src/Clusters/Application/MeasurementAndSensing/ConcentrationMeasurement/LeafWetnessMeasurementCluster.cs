/*
 * Ties the water content logic to the leaf wetness cluster id and name; readings arrive in
 * hundredths, which the base divides by 100, so 4550 becomes 45.5.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ConcentrationMeasurement
{
    [Serializable]
    public class LeafWetnessMeasurementCluster : WaterContentMeasurementCluster
    {
        /// <summary>
        /// Hands the id, name and attribute list to the water content base unchanged.
        /// </summary>
        public LeafWetnessMeasurementCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.LeafWetnessMeasurement, "Leaf Wetness Measurement", attributeValueObjects)
        {
        }

        public LeafWetnessMeasurementCluster()
        {
        }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision
        {
            get => 0x0003;
        }
    }
}
