/*
 * Ties the shared concentration measurement logic to the PM2.5 cluster id under the name "PM2.5
 * Concentration", with all attribute handling inherited from ConcentrationMeasurementCluster.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ConcentrationMeasurement
{
    [Serializable]
    public class PM25ConcentrationMeasurementCluster : ConcentrationMeasurementCluster
    {
        /// <summary>
        /// Hands the id, name and attribute list to the concentration base unchanged.
        /// </summary>
        public PM25ConcentrationMeasurementCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.PM25ConcentrationMeasurement, "PM2.5 Concentration", attributeValueObjects)
        {
        }

        public PM25ConcentrationMeasurementCluster()
        {
        }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision
        {
            get => 0x0003;
        }
    }
}
