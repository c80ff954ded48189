/*
 * Ties the shared concentration measurement logic to the ozone cluster id under the name "Ozone
 * Concentration"; attribute parsing and feature flags are inherited from
 * ConcentrationMeasurementCluster unchanged.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ConcentrationMeasurement
{
    [Serializable]
    public class OzoneConcentrationMeasurementCluster : ConcentrationMeasurementCluster
    {
        public OzoneConcentrationMeasurementCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.OzoneConcentrationMeasurement, "Ozone Concentration", attributeValueObjects)
        {
        }

        /// <summary>
        /// Unlike the list constructor, this form passes no cluster id or name to the base.
        /// </summary>
        public OzoneConcentrationMeasurementCluster()
        {
        }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision
        {
            get => 0x0003;
        }
    }
}
