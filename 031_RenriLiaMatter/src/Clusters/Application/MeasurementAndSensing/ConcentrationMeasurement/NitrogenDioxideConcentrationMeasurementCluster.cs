/*
 * Ties the shared concentration measurement logic to the nitrogen dioxide cluster id under the
 * name "Nitrogen Dioxide Concentration", inheriting every attribute and feature flag from
 * ConcentrationMeasurementCluster.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ConcentrationMeasurement
{
    [Serializable]
    public class NitrogenDioxideConcentrationMeasurementCluster : ConcentrationMeasurementCluster
    {
        public NitrogenDioxideConcentrationMeasurementCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.NitrogenDioxideConcentrationMeasurement, "Nitrogen Dioxide Concentration", attributeValueObjects)
        {
        }

        public NitrogenDioxideConcentrationMeasurementCluster()
        {
        }

        /// <summary>
        /// Returns 3, the same value as the base override.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision
        {
            get => 0x0003;
        }
    }
}
